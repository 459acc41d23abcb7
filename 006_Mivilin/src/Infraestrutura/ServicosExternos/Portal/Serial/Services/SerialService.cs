/*
 * Looks up the serial of a customer's application from the portal. A Basic token is built from the
 * customer code, both codes go as query parameters on a GET, and Objeto from the returned envelope
 * is turned into a string. Unlike the other portal services, it never throws: code 1000 and every
 * failure give an empty string.
 */
using Evvavex.Cryptography.Aes;
using Evvavex.Http.Models;
using Evvavex.Http.Services;
using Evvavex.Serialization.Json;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Serial.Interfaces;
using System;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Serial.Services
{
    public class SerialService : ISerialService
    {
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;
        public SerialService(HttpClientService httpClient, PortalEndpoints portalEndpoints)
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
        }
        public async Task<string> Buscar(int codCliente, int codAplicativo)
        {
            try
            {
                // Code 1000 gets an empty string, which callers cannot tell apart from a failed
                // lookup.
                if (codCliente == 1000)
                    return string.Empty;

                string token = _portalEndpoints.GerarTokenPortal(codCliente);
                // Uses the serial endpoint with codCliente and codAplicativo as query parameters.
                string url = $"{_portalEndpoints.UrlPortal_Serial}?codCliente={codCliente}&codAplicativo={codAplicativo}";

                ApiResponse<PortalApiResponse> response = await _httpClient.Request()
                                                                    .WithBasic(token)
                                                                    .GetAsync<PortalApiResponse>(url)
                                                                    .ConfigureAwait(false);
                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro);

                // A null Objeto makes ToString throw here, and that case also ends as an empty
                // string.
                return response.Data.Objeto.ToString();
            }
            catch (Exception)
            {
                // Every exception is swallowed, portal errors included, so an empty result is the
                // only sign of failure.
                return string.Empty;
            }
        }
    }
}
