/*
 * Declares each HTTP verb twice with the same parameters, once returning a Task and once blocking.
 * GET takes no body, while DELETE, POST, PUT and PATCH take an optional one.
 */
using Evvavex.Http.Models;
using System.Threading.Tasks;

namespace Evvavex.Http.Interfaces
{
    /// <summary>
    /// HTTP verbs of HttpClientService, async and blocking, each answered as an ApiResponse.
    /// </summary>
    public interface IHttpClientService
    {
        Task<ApiResponse<T>> GetAsync<T>(string url, HttpRequestOptions options = null);
        /// <summary>
        /// Delete accepts an optional body like the writing verbs; null is the default.
        /// </summary>
        Task<ApiResponse<T>> DeleteAsync<T>(string url, object body = null, HttpRequestOptions options = null);
        Task<ApiResponse<T>> PostAsync<T>(string url, object body = null, HttpRequestOptions options = null);
        Task<ApiResponse<T>> PutAsync<T>(string url, object body = null, HttpRequestOptions options = null);
        Task<ApiResponse<T>> PatchAsync<T>(string url, object body = null, HttpRequestOptions options = null);

        /// <summary>
        /// Blocking twins of the async methods above, parameter for parameter, each giving the same
        /// ApiResponse&lt;T&gt; directly.
        /// </summary>
        ApiResponse<T> Get<T>(string url, HttpRequestOptions options = null);
        ApiResponse<T> Delete<T>(string url, object body = null, HttpRequestOptions options = null);
        ApiResponse<T> Post<T>(string url, object body = null, HttpRequestOptions options = null);
        ApiResponse<T> Put<T>(string url, object body = null, HttpRequestOptions options = null);
        ApiResponse<T> Patch<T>(string url, object body = null, HttpRequestOptions options = null);
    }
}
