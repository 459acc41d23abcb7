/*
 * Holds the result of an HTTP or SOAP call: a success flag, the deserialized payload, error text,
 * any caught exception, the status code and the response headers.
 */
using System.Collections.Generic;
using System.Net;

namespace Evvavex.Http.Models
{
    public class ApiResponse<T>
    {
        public bool Success { get; set; }
        public T Data { get; set; }
        public string? ErrorMessage { get; set; }
        public System.Exception? Exception { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public Dictionary<string, IEnumerable<string>>? Headers { get; set; }
    }
}
