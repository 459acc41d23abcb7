/*
 * Queries the portal for the update to apply and for the list of available builds, each GET
 * authenticated with a Basic token generated from the client code. Both methods pass the response
 * through HandleApiResponse, then deserialize the string form of Data.Objeto, returning null when
 * Objeto is null. Errors reach callers as RegraDeNegocioException: VersaoAtualizar goes through
 * ExecuteApiFuncAsync, which keeps the inner exception, while VersoesDisponiveis rewraps in its
 * own catch and passes on only the message.
 */
using System;
using Evvavex.Http.Services;
using Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Model;
using Mivilin.UtilMivilin;
using Evvavex.Serialization.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ren9ve.Util.Forms.Menssagens;
using Evvavex.Http.Models;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Services
{
    public class VerificaVersaoService : IVerificaVersaoService
    {
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;

        public VerificaVersaoService(HttpClientService httpClient, PortalEndpoints portalEndpoints)
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
        }

        /// <summary>
        /// Wraps any exception except RegraDeNegocioException, so business errors raised inside
        /// keep their type and are not wrapped twice.
        /// </summary>
        private async Task<T> ExecuteApiFuncAsync<T>(Func<Task<T>> apiCall)
        {
            try
            {
                return await apiCall();
            }
            catch (Exception ex) when (!(ex is RegraDeNegocioException))
            {
                throw new RegraDeNegocioException(ex.Message, ex);
            }
        }

        /// <summary>
        /// The response is dynamic, so Success, ErrorMessage, Data and Erro are resolved at run
        /// time rather than checked when compiling.
        /// </summary>
        private void HandleApiResponse(dynamic response)
        {
            if (!response.Success)
            {
                throw new Exception(response.ErrorMessage ?? "Erro desconhecido na requisição HTTP.");
            }

            // A successful transport can still carry a portal error in Data.Erro, which is turned
            // into a business exception.
            if (response.Data != null && !string.IsNullOrEmpty(response.Data.Erro))
            {
                throw new RegraDeNegocioException(response.Data.Erro);
            }
        }

        public async Task<VersaoAtualizar> VersaoAtualizar(int codigoCliente, Aplicativo aplicativo, string versao, string versaoAtual)
        {
            return await ExecuteApiFuncAsync(async () =>
            {
                string token = _portalEndpoints.GerarTokenPortal(codigoCliente);
                // The application enum goes into the query as its integer value.
                string url = $"{_portalEndpoints.UrlPortal_VersaoV5}?codAplicativo={(int)aplicativo}&versao={versao}&versaoAtual={versaoAtual}";

                var response = await _httpClient.Request()
                    .WithBasic(token)
                    .GetAsync<PortalApiResponse>(url).ConfigureAwait(false);

                HandleApiResponse(response);

                // A null Objeto means no update is offered, and the caller receives null.
                if ((response).Data.Objeto == null)
                    return null;

                return JsonHelper.DeserializeObject<VersaoAtualizar>((response).Data.Objeto.ToString());
            });
        }

        public async Task<List<AplicativoBuildVersao>> VersoesDisponiveis(int codigoCliente, string serial, string versaoAtual)
        {
            try
            {
                string token = _portalEndpoints.GerarTokenPortal(codigoCliente);
                string url = _portalEndpoints.UrlPortal_VersaoAplicativoBuild + "?serial=" + serial + "&versao=" + versaoAtual;

                var response = await _httpClient.Request()
                    .WithBasic(token)
                    .GetAsync<PortalApiResponse>(url).ConfigureAwait(false);

                HandleApiResponse(response);

                if ((response).Data.Objeto == null)
                    return null;

                return JsonHelper.DeserializeObjectList<AplicativoBuildVersao>((response).Data.Objeto.ToString());
            }
            catch (Exception ex)
            {
                // Every exception, RegraDeNegocioException included, is rewrapped with only its
                // message, so the original stack and inner exception are lost.
                throw new RegraDeNegocioException(ex.Message);
            }

        }
    }
}
