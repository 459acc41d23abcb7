/*
 * Asks the portal which version a client's application should update to, given a target version
 * and the current one. It also lists the build versions available for a client and serial, given
 * the current version.
 */
using Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Model;
using Mivilin.UtilMivilin;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Interfaces
{
    public interface IVerificaVersaoService
    {
        Task<VersaoAtualizar> VersaoAtualizar(int codigoCliente, Aplicativo aplicativo, string versao, string versaoAtual);

        Task<List<AplicativoBuildVersao>> VersoesDisponiveis(int codigoCliente, string serial, string versaoAtual);
    }
}
