/*
 * Collects options through chained calls and then sends one request through the HttpClientService
 * that created it. Configuration methods write into a single options instance. Each verb method
 * records the method, URL and body in fields, and SendInternalAsync then passes all of them to the
 * service. The service serializes the body using the media type and encoding current at that
 * moment.
 */
using Evvavex.Http.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Evvavex.Http.Services
{
    /// <summary>
    /// Fluent builder holding one options instance; state persists, so reusing a builder carries
    /// over headers and auth, and each call sets its own body.
    /// </summary>
    public class HttpRequestBuilder
    {
        private readonly HttpClientService _client;
        /// <summary>
        /// Every verb call overwrites these three fields, and they are read right afterwards, in
        /// the same call, by SendInternalAsync.
        /// </summary>
        private string _url;
        private object? _body;
        private HttpMethod _method;
        /// <summary>
        /// The service takes cookies, digest credentials and timeout from these options when it
        /// creates its own client. When the service has an injected client, those settings have no
        /// effect.
        /// </summary>
        private readonly HttpRequestOptions _options = new HttpRequestOptions();

        internal HttpRequestBuilder(HttpClientService client) => _client = client;

        // ===============================
        // AUTH
        // ===============================
        public HttpRequestBuilder WithBearer(string token)
        {
            // Bearer and both Basic forms write the same scheme and token fields, so the last one
            // called wins.
            _options.WithBearer(token);
            return this;
        }

        public HttpRequestBuilder WithBasic(string token)
        {
            _options.WithBasic(token);
            return this;
        }

        public HttpRequestBuilder WithBasic(string username, string password)
        {
            _options.WithBasic(username, password);
            return this;
        }

        public HttpRequestBuilder WithDigest(string username, string password)
        {
            // Digest credentials are stored separately, so they can be set alongside a Bearer or
            // Basic header.
            _options.WithDigest(username, password);
            return this;
        }

        // ===============================
        // CONFIGURAÇÃO
        // ===============================
        public HttpRequestBuilder AddHeader(string key, string value)
        {
            // A repeated key replaces the earlier value.
            _options.AddHeader(key, value);
            return this;
        }

        public HttpRequestBuilder WithTimeout(TimeSpan timeout)
        {
            // Sets the property directly, with the same effect as calling WithTimeout on the
            // options.
            _options.Timeout = timeout;
            return this;
        }

        public HttpRequestBuilder AsJson()
        {
            // Each As method only sets the media type string. That string becomes the Accept
            // header and is passed, together with the body, to the content helper.
            _options.MediaType = "application/json";
            return this;
        }

        public HttpRequestBuilder AsXml()
        {
            _options.MediaType = "application/xml";
            return this;
        }

        public HttpRequestBuilder AsText()
        {
            _options.MediaType = "text/plain";
            return this;
        }

        public HttpRequestBuilder AsFormUrl()
        {
            _options.MediaType = "application/x-www-form-urlencoded";
            return this;
        }

        // ===============================
        // REQUISIÇÕES ASSÍNCRONAS
        // ===============================
        public Task<ApiResponse<T>> GetAsync<T>(string url)
        {
            _method = HttpMethod.Get;
            _url = url;
            // Clearing the body stops a body left over from an earlier call on this builder from
            // being sent with the GET.
            _body = null;
            return SendInternalAsync<T>();
        }

        public Task<ApiResponse<T>> DeleteAsync<T>(string url, object? body = null)
        {
            _method = HttpMethod.Delete;
            _url = url;
            _body = body;
            return SendInternalAsync<T>();
        }

        public Task<ApiResponse<T>> PostAsync<T>(string url, object? body = null)
        {
            _method = HttpMethod.Post;
            _url = url;
            _body = body;
            return SendInternalAsync<T>();
        }

        public Task<ApiResponse<T>> PutAsync<T>(string url, object? body = null)
        {
            _method = HttpMethod.Put;
            _url = url;
            _body = body;
            return SendInternalAsync<T>();
        }

        
        public Task<ApiResponse<T>> PatchAsync<T>(string url, object? body = null)
        {
            // PATCH is created from its name rather than taken from a predefined HttpMethod value.
            _method = new HttpMethod("PATCH");
            _url = url;
            _body = body;
            return SendInternalAsync<T>();
        }

        // ===============================
        // REQUISIÇÕES SÍNCRONAS
        // ===============================
        public ApiResponse<T> Get<T>(string url)
            => GetAsync<T>(url).GetAwaiter().GetResult();

        /// <summary>
        /// Blocks the calling thread until the async version completes.
        /// </summary>
        public ApiResponse<T> Delete<T>(string url, object? body = null)
            => DeleteAsync<T>(url, body).GetAwaiter().GetResult();

        public ApiResponse<T> Post<T>(string url, object? body = null)
            => PostAsync<T>(url, body).GetAwaiter().GetResult();

        public ApiResponse<T> Put<T>(string url, object? body = null)
            => PutAsync<T>(url, body).GetAwaiter().GetResult();

        public ApiResponse<T> Patch<T>(string url, object? body = null)
            => PatchAsync<T>(url, body).GetAwaiter().GetResult();

        // ===============================
        // MÉTODO INTERNO
        // ===============================
        private Task<ApiResponse<T>> SendInternalAsync<T>()
            => _client.SendInternalAsync<T>(_url, _options, _method, _body);
    }
}
