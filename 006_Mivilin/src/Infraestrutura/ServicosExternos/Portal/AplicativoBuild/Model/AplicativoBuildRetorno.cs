/*
 * Request body that PortalAplicativoBuildService.Atualizar posts to the portal, filled one-to-one
 * from that method's parameters.
 */
using System;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Model
{
    public class AplicativoBuildRetorno
    {
        public int CodAplicativoBuild { get; set; }
        public string Versao { get; set; }
        public int Build { get; set; }
        public DateTime Data { get; set; }
        public string DopboxSharedLink { get; set; }
    }
}
