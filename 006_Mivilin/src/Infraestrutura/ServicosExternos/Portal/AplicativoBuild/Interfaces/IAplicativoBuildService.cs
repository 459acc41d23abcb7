/*
 * Fetches the list of application builds from the portal, and updates one build by its code with a
 * version, build number, date and Dropbox shared link.
 */
using Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Interfaces
{
    public interface IAplicativoBuildService
    {
        Task<List<Model.AplicativoBuild>> Buscar();

        Task Atualizar(int codAplicativoBuild, string versao, int build, DateTime data, string dropboxSharedLink);
    }
}
