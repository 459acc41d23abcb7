/*
 * Sends HTTP requests and wraps every outcome, failures included, in an ApiResponse instead of
 * throwing. Each public verb method, and the builder's path through SendInternalAsync, prepares
 * the content first. It then hands SendAsync a delegate that builds the HttpRequestMessage from
 * the options and sends it. SendAsync gets one client per call: either the client injected at
 * construction, which is reused and never disposed here, or a new client configured from the
 * options and disposed when the call ends. The synchronous methods block on the async ones.
 */
using Evvavex.Http.Helpers;
using Evvavex.Http.Interfaces;
using Evvavex.Http.Models;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Evvavex.Http.Services
{
    public class HttpClientService : IHttpClientService
    {
        private readonly HttpClient _httpClientProvided;
        /// <summary>
        /// This is true only after the injecting constructor runs. In that case, per-request
        /// timeout, cookie and digest settings are never applied to the client.
        /// </summary>
        private readonly bool _clientProvided;

        public HttpClientService()
        {
            _clientProvided = false;
            _httpClientProvided = null;
        }

        public HttpClientService(HttpClient httpClient)
        {
            _httpClientProvided = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            _clientProvided = true;
        }

        /// <summary>
        /// Each call returns a new builder with its own options, bound to this service.
        /// </summary>
        public HttpRequestBuilder Request() => new HttpRequestBuilder(this);

        // -----------------------
        // Send interno para builder com suporte a async real
        // -----------------------
        internal Task<ApiResponse<T>> SendInternalAsync<T>(
            string url,
            HttpRequestOptions options,
            HttpMethod method,
            object body)
        {
            // Content is built only when the body is not null, as in DeleteAsync.
            var content = body != null
                ? HttpContentHelper.ToHttpContent(body, options.MediaType, options.Encoding)
                : null;

            // The message is built inside the delegate, so it is created only after SendAsync has
            // obtained a client.
            return SendAsync<T>(async (client, token) =>
            {
                var request = BuildRequest(method, url, options, content);
                return await client.SendAsync(request, token).ConfigureAwait(false);
            }, options);
        }

        // -----------------------
        // Métodos privados
        // -----------------------
        private HttpClient CreateClientForOptions(HttpRequestOptions options)
        {
            // An injected client is returned unchanged, so none of the options below reach it.
            if (_clientProvided) return _httpClientProvided;

            // Cookies stay on when options is null.
            var handler = new HttpClientHandler
            {
                UseCookies = options?.UseCookies ?? true
            };

            if (options?.DigestCredentials != null)
            {
                handler.Credentials = options.DigestCredentials;
                // The handler answers authentication challenges with these credentials.
                // PreAuthenticate makes it send them with requests after the first one without
                // waiting for a challenge.
                handler.PreAuthenticate = true;
            }

            // With disposeHandler set to true, disposing the client in SendAsync also releases
            // this handler.
            var newClient = new HttpClient(handler, disposeHandler: true);
            // Without a timeout option, the HttpClient default timeout applies.
            if (options?.Timeout.HasValue == true)
                newClient.Timeout = options.Timeout.Value;

            return newClient;
        }

        /// <summary>
        /// A success status deserializes the body as JSON into T. Any other status leaves Data at
        /// its default and puts the raw body in ErrorMessage. Exceptions become failed responses:
        /// cancellation maps to 408, HttpRequestException and WebException map to 503, and anything
        /// else maps to 500, including a JSON parse error thrown while deserializing.
        /// </summary>
        private async Task<ApiResponse<T>> SendAsync<T>(
            Func<HttpClient, CancellationToken, Task<HttpResponseMessage>> action,
            HttpRequestOptions options)
        {
            var client = CreateClientForOptions(options);

            try
            {
                // No cancellation token is passed, so only the client's Timeout can cancel the
                // call.
                var response = await action(client, CancellationToken.None).ConfigureAwait(false);

                // The body is read for every status because it also becomes the error message.
                var stringContent = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                // Only response.Headers is copied, so content headers such as Content-Type are not
                // in the result.
                return new ApiResponse<T>
                {
                    Success = response.IsSuccessStatusCode,
                    Data = response.IsSuccessStatusCode
                        ? JsonConvert.DeserializeObject<T>(stringContent)
                        : default,
                    ErrorMessage = response.IsSuccessStatusCode ? null : stringContent,
                    StatusCode = response.StatusCode,
                    Headers = response.Headers.ToDictionary(h => h.Key, h => h.Value)
                };
            }
            catch (OperationCanceledException ex)
            {
                // HttpClient reports its own timeout as a TaskCanceledException, which derives
                // from OperationCanceledException, so a timeout ends up in this branch.
                return new ApiResponse<T>
                {
                    Success = false,
                    StatusCode = HttpStatusCode.RequestTimeout,
                    ErrorMessage = "Timeout ao chamar o serviço: " + ex.Message,
                    Exception = ex
                };
            }
            catch (HttpRequestException ex)
            {
                return new ApiResponse<T>
                {
                    Success = false,
                    StatusCode = HttpStatusCode.ServiceUnavailable,
                    ErrorMessage = "Erro request: " + ex.Message,
                    Exception = ex
                };
            }
            catch (WebException ex)
            {
                // Erros de rede de baixo nível
                string message = ex.Status switch
                {
                    WebExceptionStatus.Timeout => "Timeout da requisição.",
                    WebExceptionStatus.NameResolutionFailure => "Erro de DNS (host inválido).",
                    WebExceptionStatus.ConnectFailure => "Falha ao conectar ao servidor.",
                    WebExceptionStatus.ReceiveFailure => "Resposta truncada ou servidor não enviou dados.",
                    _ => "Erro de rede: " + ex.Message
                };

                return new ApiResponse<T>
                {
                    Success = false,
                    StatusCode = HttpStatusCode.ServiceUnavailable,
                    ErrorMessage = message,
                    Exception = ex
                };
            }
            catch (Exception ex)
            {
                return new ApiResponse<T>
                {
                    Success = false,
                    StatusCode = HttpStatusCode.InternalServerError,
                    ErrorMessage = "Erro inesperado: " + ex.Message,
                    Exception = ex
                };
            }
            finally
            {
                // Only a client created in this call is disposed. An injected client stays open
                // for later calls.
                if (!_clientProvided)
                    client.Dispose();
            }
        }


        /// <summary>
        /// Custom headers are added first, then Accept and Authorization. As a result, the last two
        /// override a same-named entry in Headers.
        /// </summary>
        private HttpRequestMessage BuildRequest(
            HttpMethod method,
            string url,
            HttpRequestOptions options,
            HttpContent? content = null)
        {
            var request = new HttpRequestMessage(method, url) { Content = content };

            // Headers
            if (options.Headers != null)
            {
                foreach (var header in options.Headers)
                {
                    // The request collection rejects content-only headers such as Content-Type.
                    // Those headers fall back to the content, and they are dropped when there is
                    // no body.
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    {
                        // fallback para content headers
                        if (request.Content != null)
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
            }

            // Accept
            if (!string.IsNullOrEmpty(options.MediaType))
            {
                // Accept always mirrors MediaType, which defaults to application/json.
                request.Headers.Accept.Clear();
                request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(options.MediaType));
            }

            // Authorization
            if (!string.IsNullOrEmpty(options.AuthScheme) && !string.IsNullOrEmpty(options.AuthToken))
            {
                // Both the scheme and the token must be set. Digest credentials never produce a
                // header here.
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(
                    options.AuthScheme, options.AuthToken);
            }

            return request;
        }


        // -----------------------
        // Async HTTP methods
        // -----------------------
        public Task<ApiResponse<T>> GetAsync<T>(string url, HttpRequestOptions options = null)
        {
            // A null options argument is replaced with defaults, so BuildRequest and SendAsync
            // never receive null.
            options ??= new HttpRequestOptions();

            return SendAsync<T>(async (client, token) =>
            {
                var request = BuildRequest(HttpMethod.Get, url, options);
                return await client.SendAsync(request, token).ConfigureAwait(false);
            }, options);
        }

        // DELETE
        public Task<ApiResponse<T>> DeleteAsync<T>(string url, object? body = null, HttpRequestOptions? options = null)
        {
            options ??= new HttpRequestOptions();

            // No content is created for a null body, so a DELETE without a body is sent with no
            // content.
            var content = body != null
                ? HttpContentHelper.ToHttpContent(body, options.MediaType, options.Encoding)
                : null;

            return SendAsync<T>(async (client, token) =>
            {
                var request = BuildRequest(HttpMethod.Delete, url, options, content);
                return await client.SendAsync(request, token).ConfigureAwait(false);
            }, options);
        }
        public Task<ApiResponse<T>> PostAsync<T>(string url, object? body = null, HttpRequestOptions options = null)
        {
            options ??= new HttpRequestOptions();
            // Unlike DeleteAsync, the helper is called even when body is null.
            var content = HttpContentHelper.ToHttpContent(body, options.MediaType, options.Encoding);

            return SendAsync<T>(async (client, token) =>
            {
                var request = BuildRequest(HttpMethod.Post, url, options, content);
                return await client.SendAsync(request, token).ConfigureAwait(false);
            }, options);
        }
        public Task<ApiResponse<T>> PutAsync<T>(string url, object? body = null, HttpRequestOptions options = null)
        {
            options ??= new HttpRequestOptions();
            var content = HttpContentHelper.ToHttpContent(body, options.MediaType, options.Encoding);

            return SendAsync<T>(async (client, token) =>
            {
                var request = BuildRequest(HttpMethod.Put, url, options, content);
                return await client.SendAsync(request, token).ConfigureAwait(false);
            }, options);
        }
        public Task<ApiResponse<T>> PatchAsync<T>(string url, object? body = null, HttpRequestOptions options = null)
        {
            options ??= new HttpRequestOptions();
            var content = HttpContentHelper.ToHttpContent(body, options.MediaType, options.Encoding);

            return SendAsync<T>(async (client, token) =>
            {
                // The method is created from its name rather than taken from a predefined
                // HttpMethod value.
                var request = BuildRequest(new HttpMethod("PATCH"), url, options, content);
                return await client.SendAsync(request, token).ConfigureAwait(false);
            }, options);
        }


        // -----------------------
        // Métodos síncronos (IHttpClientService)
        // -----------------------
        public ApiResponse<T> Get<T>(string url, HttpRequestOptions? options = null)
            => GetAsync<T>(url, options).GetAwaiter().GetResult();

        /// <summary>
        /// Each synchronous method blocks the calling thread until the async call finishes. The
        /// awaits in SendAsync use ConfigureAwait(false), so they do not resume on the caller's
        /// context.
        /// </summary>
        public ApiResponse<T> Delete<T>(string url, object? body = null, HttpRequestOptions options = null)
            => DeleteAsync<T>(url, body, options).GetAwaiter().GetResult();

        public ApiResponse<T> Post<T>(string url, object? body = null, HttpRequestOptions options = null)
            => PostAsync<T>(url, body, options).GetAwaiter().GetResult();

        public ApiResponse<T> Put<T>(string url, object? body = null, HttpRequestOptions options = null)
            => PutAsync<T>(url, body, options).GetAwaiter().GetResult();

        public ApiResponse<T> Patch<T>(string url, object? body = null, HttpRequestOptions options = null)
            => PatchAsync<T>(url, body, options).GetAwaiter().GetResult();
    }
}
