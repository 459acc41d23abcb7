/*
 * Reads and updates application build records on the portal over HTTP, using the one endpoint
 * UrlPortal_AplicativoBuild for a GET (Buscar) and a POST (Atualizar). Both methods check the
 * transport result first and then the portal's Erro field. Any failure, including those two
 * checks, leaves as a RegraDeNegocioException carrying only the original message. Neither request
 * carries an authentication token.
 */
using Evvavex.Http.Models;
using Evvavex.Http.Services;
using Evvavex.Serialization.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Services
{
    public class PortalAplicativoBuildService : IAplicativoBuildService
    {
        #region Construtor
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;

        public PortalAplicativoBuildService(HttpClientService httpClient,
                                            PortalEndpoints portalEndpoints)
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
        }
        #endregion

        /// <summary>
        /// The result comes from deserializing the JSON list held in response.Data.Objeto into
        /// AplicativoBuild items.
        /// </summary>
        public async Task<List<Model.AplicativoBuild>> Buscar()
        {
            try
            {
                var response = await _httpClient.Request()
                    .GetAsync<PortalApiResponse>(_portalEndpoints.UrlPortal_AplicativoBuild ?? "")
                        .ConfigureAwait(false);

                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro);

                return JsonHelper.DeserializeObjectList<Model.AplicativoBuild>(response.Data.Objeto);
            }
            catch (Exception ex)
            {
                // Both the plain Exception and the RegraDeNegocioException thrown above land here
                // and are rewrapped, so callers only ever see RegraDeNegocioException.
                throw new RegraDeNegocioException(ex.Message);
            }
        }

        /// <summary>
        /// Builds an AplicativoBuildRetorno from the arguments and posts it. Nothing is returned,
        /// so success shows only as the absence of an exception.
        /// </summary>
        public async Task Atualizar(int codAplicativoBuild, string versao, int build, DateTime data, string dropboxSharedLink) //Post
        {
            try
            {
                var buildRetorno = new AplicativoBuildRetorno
                {
                    CodAplicativoBuild = codAplicativoBuild,
                    Versao = versao,
                    Build = build,
                    Data = data,
                    DopboxSharedLink = dropboxSharedLink
                };

                var response = await _httpClient.Request()
                    .PostAsync<PortalApiResponse>(_portalEndpoints.UrlPortal_AplicativoBuild ?? "", buildRetorno)
                    .ConfigureAwait(false); // Post

                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro);
            }
            catch (Exception ex)
            {
                throw new RegraDeNegocioException(ex.Message);
            }
        }
    }
}
