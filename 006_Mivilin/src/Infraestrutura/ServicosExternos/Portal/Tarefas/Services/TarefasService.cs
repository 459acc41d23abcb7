/*
 * Reads, concludes and updates tasks on the portal's task endpoint over HTTP, using a basic token
 * built per call from a client code. Each public method runs its request inside a wrapper that
 * turns any exception other than RegraDeNegocioException into one, so callers see a single
 * exception type. Every response goes through HandleApiResponse before its data is used. Buscar
 * sends app serials in groups and merges the tasks returned for each group.
 */
using Evvavex.Http.Services;
using Evvavex.Serialization.Json;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Tarefas.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Tarefas.Model;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Tarefas.Services
{
    public class TarefasService : ITarefasService
    {
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;
        private readonly IAplicativoManager _aplicativoManager;
        private readonly ILogService _logService;

        public TarefasService(HttpClientService httpClient, PortalEndpoints portalEndpoints,
            IAplicativoManager aplicativoManager, ILogService logService)
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
            _aplicativoManager = aplicativoManager;
            _logService = logService;
        }

        #region Métodos auxiliares

        /// <summary>
        /// When codCliente is 1000 the call is skipped and the task completes without contacting
        /// the portal. Otherwise failures are rewrapped, keeping the message and the original as
        /// inner exception.
        /// </summary>
        private async Task ExecuteApiActionAsync(int codCliente, Func<Task> apiCall)
        {
            if (codCliente == 1000) return;

            try { await apiCall(); }
            catch (Exception ex) when (ex is not RegraDeNegocioException)
            { throw new RegraDeNegocioException(ex.Message, ex); }
        }

        /// <summary>
        /// Same wrapping as ExecuteApiActionAsync but returns the call's result and has no
        /// client-code check.
        /// </summary>
        private async Task<T> ExecuteApiFuncAsync<T>(Func<Task<T>> apiCall)
        {
            try { return await apiCall(); }
            catch (Exception ex) when (ex is not RegraDeNegocioException)
            { throw new RegraDeNegocioException(ex.Message, ex); }
        }

        /// <summary>
        /// Transport failure is checked first and thrown as a plain Exception, which the wrappers
        /// then convert; an error text in the body is thrown directly as RegraDeNegocioException
        /// and passes the wrappers' filter unchanged.
        /// </summary>
        private void HandleApiResponse(dynamic response)
        {
            if (!response.Success)
                throw new Exception(response.ErrorMessage ?? "Erro desconhecido na requisição HTTP.");

            if (response.Data != null && !string.IsNullOrEmpty(response.Data.Erro))
                throw new RegraDeNegocioException(response.Data.Erro);
        }

        #endregion

        public async Task<List<ClienteAplicativoTarefa>> Buscar() => await ExecuteApiFuncAsync(async () =>
        {
            var aplicativos = await _aplicativoManager.BuscarTodosAsync();
            // No apps means no HTTP call and an empty list.
            if (aplicativos == null || aplicativos.Count == 0)
                return new();

            // Only apps with a positive code other than 1000 are sent, and only their Serial.
            var listAplicativo = aplicativos.Where(app => app.CodAplicativo > 0 && app.CodAplicativo != 1000)
                                           .Select(app => new ClienteAplicativoTarefa { Serial = app.Serial }).ToList();
            if (!listAplicativo.Any())
                return new();

            // A single token from the first app's CodCliente, taken from the unfiltered list,
            // authenticates every batch.
            var token = _portalEndpoints.GerarTokenPortal(aplicativos.Select(x => x.CodCliente).FirstOrDefault());
            var clienteAplicativoTarefas = new List<ClienteAplicativoTarefa>();
            var numeroRegistrosEnvio = 10;
            // Groups of ten: for 23 serials, i takes 0, 10 and 20, sending 10, 10 and 3 serials.
            for (int i = 0; i < listAplicativo.Count; i += numeroRegistrosEnvio)
            {
                var batch = listAplicativo.Skip(i).Take(numeroRegistrosEnvio);
                // The batch is serialized to JSON and placed in the dados query parameter of a
                // GET.
                var jsonString = $"{_portalEndpoints.UrlPortal_Tarefa}?dados={JsonHelper.SerializeObject(batch)}";

                var response = await _httpClient.Request()
                                                .WithBasic(token)
                                                .GetAsync<PortalApiResponse>(jsonString)
                                                .ConfigureAwait(false);
                // A failing batch throws, and tasks gathered from earlier batches are lost.
                HandleApiResponse(response);

                // A null or empty result for a batch adds nothing.
                var dados = JsonHelper.DeserializeObjectList<ClienteAplicativoTarefa>(response.Data.Objeto);
                if (dados != null && dados.Count > 0)
                    clienteAplicativoTarefas.AddRange(dados);
            }

            return clienteAplicativoTarefas;
        });

        public async Task Concluir(long cod, int codCliente) => await ExecuteApiActionAsync(codCliente, async () =>
        {
            var token = _portalEndpoints.GerarTokenPortal(codCliente);
            // The task code is appended to the endpoint path and a DELETE with no body marks it
            // concluded.
            var url = $"{_portalEndpoints.UrlPortal_Tarefa}/{cod}";
            var response = await _httpClient.Request()
                                            .WithBasic(token)
                                            .DeleteAsync<PortalApiResponse>(url, null)
                                            .ConfigureAwait(false);
            HandleApiResponse(response);
        });

        public async Task Alterar(ClienteAplicativoTarefa aplicativoTarefa, int codCliente) => await ExecuteApiActionAsync(codCliente, async () =>
        {
            var token = _portalEndpoints.GerarTokenPortal(codCliente);
            // The whole task object is sent as the PUT body to the base endpoint, without a code
            // in the path.
            var url = _portalEndpoints.UrlPortal_Tarefa;
            var response = await _httpClient.Request()
                                            .WithBasic(token)
                                            .PutAsync<PortalApiResponse>(url, aplicativoTarefa)
                                            .ConfigureAwait(false);
            HandleApiResponse(response);
        });
    }
}
