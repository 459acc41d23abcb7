/*
 * Fetches the general settings from the portal with a GET that attaches no Basic token. The reply
 * is an encrypted string. It is AES-decrypted, parsed as a PortalApiResponse envelope and checked
 * for a portal error, and then its Objeto is deserialized into ConfiguradorGeral. Every failure
 * along the way, whether transport, decryption, parsing or a portal error, is rethrown as
 * RegraDeNegocioException carrying only the message.
 */
using Evvavex.Cryptography.Aes;
using Evvavex.Http.Models;
using Evvavex.Http.Services;
using Evvavex.Serialization.Json; 
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal.ConfiguradorGeral.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.ConfiguradorGeral.Model; 
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using System;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.ConfiguradorGeral.Services
{
    public class ConfiguradorGeralService : IConfiguradorGeralService
    {
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;
        public ConfiguradorGeralService(
            HttpClientService httpClient,
            PortalEndpoints portalEndpoints)
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
        }

        public async Task<Model.ConfiguradorGeral> Buscar()
        {
            try
            {
                // A null endpoint URL becomes an empty string. The body is read as raw text
                // because it arrives encrypted.
                ApiResponse<string> response = await _httpClient.Request()
                                                                .GetAsync<string>(_portalEndpoints.UrlPortal_ConfiguradorGeral ?? "")
                                                                .ConfigureAwait(false);

                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                // Decryption must come before parsing, because the envelope is only readable JSON
                // after this step.
                string data = AesHelper.DecryptText(response.Data);

                PortalApiResponse portalApiResponse = data.DeserializeObject<PortalApiResponse>();

                if (!string.IsNullOrEmpty(portalApiResponse.Erro))
                    throw new RegraDeNegocioException(portalApiResponse.Erro);

                // Objeto holds the payload inside the envelope and is deserialized a second time
                // into the model type.
                return portalApiResponse.Objeto.DeserializeObject<Model.ConfiguradorGeral>();
            }
            catch (Exception e)
            {
                // Wraps every exception, including the RegraDeNegocioException thrown above, so
                // callers see one exception type; the original stack trace and inner exception are
                // not kept.
                throw new RegraDeNegocioException(e.Message);
            }
        }
    }
}
