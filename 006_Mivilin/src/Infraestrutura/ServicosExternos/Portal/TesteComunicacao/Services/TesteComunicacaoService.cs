/*
 * Asks the portal's test endpoint whether communication works and returns the boolean it sends
 * back. Any failure along the way yields false instead of an exception.
 */
using System;
using Evvavex.Http.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.TesteComunicacao.Interfaces;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.TesteComunicacao.Services
{
    public class TesteComunicacaoService : ITesteComunicacaoService
    {
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;

        public TesteComunicacaoService(HttpClientService httpClient, PortalEndpoints portalEndpoints)
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
        }

        public async Task<bool> Testar()
        {
            try
            {
                var response = await _httpClient.Request().GetAsync<bool>(_portalEndpoints.UrlPortal_Teste).ConfigureAwait(false);

                // Throwing here sends an unsuccessful response into the catch below, so it ends as
                // false like any other failure.
                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                return response.Data;
            }
            catch (Exception)
            {
                // Every exception, network errors included, collapses to false, so callers cannot
                // tell a refusal from an unreachable portal.
                return false;
            }
        }
    }
}
