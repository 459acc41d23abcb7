/*
 * Tells the portal that database maintenance was done for a serial. Only the serial is posted as
 * the body, under a Basic token generated from the customer code, and the reply is read as a
 * PortalApiResponse envelope. Code 1000 is skipped. Transport failures and portal errors both
 * surface as RegraDeNegocioException with only the message.
 */
using Evvavex.Http.Models;
using Evvavex.Http.Services;
using Evvavex.Serialization.Json;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal;
using Mivilin.Infraestrutura.ServicosExternos.Portal.ManutencaoBanco.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.ManutencaoBanco.Services
{
    public class ManutencaoBancoService : IManutencaoBancoService
    {
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;
        public ManutencaoBancoService(HttpClientService httpClient, PortalEndpoints portalEndpoints)
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
        }
        public async Task ManutencaoRealizada(int CodCliente, string Serial)
        { 
            try
            {
                // Code 1000 returns at once with nothing sent.
                if (CodCliente == 1000)
                    return;

                string token = _portalEndpoints.GerarTokenPortal(CodCliente);

                // Unlike the other posts here, AsText is applied before posting, and the body is
                // the bare Serial string rather than a model object.
                ApiResponse<PortalApiResponse> response = await _httpClient.Request()
                                                                            .WithBasic(token)
                                                                            .AsText()
                                                                            .PostAsync<PortalApiResponse>(_portalEndpoints.UrlPortal_ManutencaoBancoBackup ?? "", Serial)
                                                                            .ConfigureAwait(false);
                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                // A non-empty Erro means the portal rejected the notice even though the HTTP call
                // succeeded.
                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro);
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }
    }
}
