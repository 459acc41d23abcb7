/*
 * Posts a customer's contact list to the portal under a Basic token generated for that customer
 * code. Customer codes 1000 and 604 return at once without any request. A failed HTTP call or a
 * non-empty Erro in the returned envelope ends up as a RegraDeNegocioException carrying only the
 * message.
 */
using Evvavex.Http.Models;
using Evvavex.Http.Services;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Contato.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Contato.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Contato.Services
{
    public class ContatoService : IContatoService
    {
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;
        public ContatoService(HttpClientService httpClient, PortalEndpoints portalEndpoints)
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
        }
        public async Task Enviar(int CodCliente, List<ContatoCliente> contatoClientes)
        {
            try
            { 
                // Codes 1000 and 604 are skipped without notice, so the caller gets a completed
                // task with nothing sent.
                if (CodCliente == 1000 || CodCliente == 604)
                    return;

                string token = _portalEndpoints.GerarTokenPortal(CodCliente);

                ApiResponse<PortalApiResponse> response = await _httpClient.Request()
                                                    .WithBasic(token)
                                                    .PostAsync<PortalApiResponse>(_portalEndpoints.UrlPortal_Contato ?? "", contatoClientes)
                                                    .ConfigureAwait(false);
                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                // A successful HTTP response can still carry a portal-side error in the envelope's
                // Erro field.
                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro);

            }
            catch (Exception e)
            {
                // Flattens every failure, including the portal error above, into one exception
                // type that keeps only the message.
                throw new RegraDeNegocioException(e.Message);
            }
        }
    }
}
