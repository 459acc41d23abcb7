/*
 * Posts a customer's list of monthly company sales to the portal under a Basic token generated
 * from the customer code. Code 1000 is skipped without a request. Transport failures and a
 * non-empty Erro in the returned envelope both surface as RegraDeNegocioException carrying only
 * the message.
 */
using Evvavex.Http.Models;
using Evvavex.Http.Services;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal.EmpresaMovimento.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.EmpresaMovimento.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.EmpresaMovimento.Services
{
    public class EmpresaMovimentoService : IEmpresaMovimentoService
    {
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;
        public EmpresaMovimentoService(HttpClientService httpClient, PortalEndpoints portalEndpoints)
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
        }
        public async Task Enviar(int CodCliente, List<EmpresaClienteVendaMensal> empresasClienteVendaMensal)
        {
            try
            {
                // Code 1000 returns a completed task without sending anything; the list is not
                // inspected.
                if (CodCliente == 1000)
                    return;
                string token = _portalEndpoints.GerarTokenPortal(CodCliente);

                ApiResponse<PortalApiResponse> response = await _httpClient.Request()
                                                    .WithBasic(token)
                                                    .PostAsync<PortalApiResponse>(_portalEndpoints.UrlPortal_EmpresasClienteMovimento ?? "", empresasClienteVendaMensal)
                                                    .ConfigureAwait(false);

                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                // An HTTP success can still carry a portal error in Erro.
                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro);
            }
            catch (Exception e)
            {
                // Every failure, including the exception thrown just above, is rewrapped and keeps
                // only its message.
                throw new RegraDeNegocioException(e.Message);
            }
        }
    }
}
