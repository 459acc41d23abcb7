/*
 * Fetches the Dropbox credentials for one customer from the portal. A Basic token is generated
 * from the customer code, and the GET response is parsed as a PortalApiResponse envelope. Its
 * Objeto is then deserialized into DropboxCredencial. No customer code is exempted, so code 1000
 * also makes a request. Any failure surfaces as a RegraDeNegocioException with the original
 * message.
 */
using Evvavex.Http.Models;
using Evvavex.Http.Services;
using Evvavex.Serialization.Json;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal.DropboxCredencial.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.DropboxCredencial.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using System;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.DropboxCredencial.Services
{
    public class DropboxCredencialService : IDropboxCredencialService
    {
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;
        public DropboxCredencialService(HttpClientService httpClient, PortalEndpoints portalEndpoints)
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
        }
        public async Task<Model.DropboxCredencial> Buscar(int CodCliente)
        {
            try
            {
                string token = _portalEndpoints.GerarTokenPortal(CodCliente);

                ApiResponse<PortalApiResponse> response = await _httpClient.Request()
                                                                    .WithBasic(token)
                                                                    .GetAsync<PortalApiResponse>(_portalEndpoints.UrlPortal_DropboxCredencial ?? "")
                                                                    .ConfigureAwait(false);
                // Success here only means the HTTP exchange worked; the envelope's Erro field is
                // checked next.
                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro);

                // Objeto is the payload and is deserialized a second time into the model.
                return response.Data.Objeto.DeserializeObject<Model.DropboxCredencial>();
            }
            catch (Exception e)
            {
                // Flattens every failure into one exception type and keeps only the message.
                throw new RegraDeNegocioException(e.Message);
            }
        }
    }
}
