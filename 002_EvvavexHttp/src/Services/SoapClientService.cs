/*
 * Posts a SOAP envelope with HttpWebRequest and returns the reply parsed as XML inside an
 * ApiResponse. SendInternalAsync validates the options, configures the request from them, writes
 * the body's InnerXml as UTF-8, and loads the response text into an XmlDocument. A timer-based
 * cancellation aborts the request when the timeout passes. WebExceptions become failed responses,
 * carrying the server's body when a response came back. The helper extension copies
 * WebHeaderCollection entries into a case-insensitive dictionary.
 */
using Evvavex.Http.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;

namespace Evvavex.Http.Services
{
    public class SoapClientService
    {
        /// <summary>
        /// Each builder gets its own options, so requests started from different builders share no
        /// settings.
        /// </summary>
        public SoapRequestBuilder Request() => new SoapRequestBuilder(this);

        /// <summary>
        /// Envia requisição SOAP
        /// </summary>
        internal async Task<ApiResponse<XmlDocument>> SendInternalAsync(
            SoapRequestOptions options,
            CancellationToken cancellationToken = default)
        {
            // A missing options object, URL or body throws an exception instead of producing a
            // failed response, unlike the network errors handled below.
            if (options == null)
                throw new ArgumentNullException(nameof(options));
            if (string.IsNullOrWhiteSpace(options.Url))
                throw new ArgumentException("SOAP URL é obrigatória.");
            if (options.Body == null)
                throw new ArgumentException("O corpo da requisição (Body) é obrigatório.");

            // This assignment changes a process-wide setting, so every later
            // ServicePointManager-based connection in the process uses TLS 1.2 only.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            var request = (HttpWebRequest)WebRequest.Create(options.Url);
            request.Method = "POST";
            // The value is in milliseconds, as set by the builder's WithTimeout.
            request.Timeout = options.Timeout;
            request.ContentType = options.ContentType;
            // The header is always sent and is empty when no action was given.
            request.Headers.Add("SOAPAction", options.SoapAction ?? "");

            // Custom headers are set through the indexer after SOAPAction, so a SOAPAction entry
            // in Headers replaces it.
            if (options.Headers?.Count > 0)
            {
                foreach (var header in options.Headers)
                    request.Headers[header.Key] = header.Value;
            }

            if (options.Certificate != null)
                request.ClientCertificates.Add(options.Certificate);

            if (options.Proxy != null)
                request.Proxy = options.Proxy;

            // Payload SOAP
            var payload = Encoding.UTF8.GetBytes(options.Body.InnerXml);

            // HttpWebRequest.Timeout only applies to synchronous calls, so the request is aborted
            // when the timeout passes.
            using var timeout = new CancellationTokenSource(options.Timeout);
            // Registering Abort on the timer token makes a pending request fail with a
            // WebException once the timeout elapses. Disposing the registration when the method
            // exits removes the callback.
            using var abortar = timeout.Token.Register(request.Abort);
            try
            {
                using (var stream = await request.GetRequestStreamAsync().ConfigureAwait(false))
                {
                    // The caller's token covers only this write. The wait for the response is
                    // bounded only by the abort timer.
                    await stream.WriteAsync(payload, 0, payload.Length, cancellationToken).ConfigureAwait(false);
                }

                using (var response = (HttpWebResponse)await request.GetResponseAsync().ConfigureAwait(false))
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    var result = await reader.ReadToEndAsync().ConfigureAwait(false);

                    var xmlResponse = new XmlDocument();
                    // If the reply is not well-formed XML, an XmlException is thrown. The
                    // WebException handler does not catch it, so it reaches the caller.
                    xmlResponse.LoadXml(result);

                    // Headers are copied with the extension method defined below.
                    return new ApiResponse<XmlDocument>
                    {
                        Success = true,
                        Data = xmlResponse,
                        StatusCode = response.StatusCode,
                        Headers = response.Headers.ToDictionary()
                    };
                }
            }
            catch (WebException ex)
            {
                // Se tiver resposta HTTP do serviço, devolvemos o corpo da resposta
                if (ex.Response is HttpWebResponse errorResponse)
                {
                    // An HTTP error response such as a SOAP fault returns its body as the message,
                    // with the response's status.
                    string errorMessage = ex.Message;
                    if (ex.Response != null)
                    {
                        using (var respReader = new StreamReader(ex.Response.GetResponseStream()))
                        {
                            var respText = await respReader.ReadToEndAsync().ConfigureAwait(false);
                            // A body that is empty or only whitespace keeps the exception's own
                            // message.
                            if (!string.IsNullOrWhiteSpace(respText))
                                errorMessage = respText;
                        }
                    }

                    // The HTTP status is kept exactly as the server sent it, without mapping.
                    return new ApiResponse<XmlDocument>
                    {
                        Success = false,
                        StatusCode = errorResponse.StatusCode,
                        ErrorMessage = errorMessage,
                        Exception = ex
                    };
                }

                // Erros de conexão, DNS, timeout etc.
                switch (timeout.IsCancellationRequested ? WebExceptionStatus.Timeout : ex.Status)
                {
                    // The timer source is checked first because an aborted request reports
                    // RequestCanceled, not Timeout. In both cases the result is 408.
                    case WebExceptionStatus.Timeout:
                        return new ApiResponse<XmlDocument>
                        {
                            Success = false,
                            StatusCode = HttpStatusCode.RequestTimeout,
                            ErrorMessage = "Timeout ao chamar o serviço SOAP.",
                            Exception = ex
                        };
                    case WebExceptionStatus.NameResolutionFailure:
                        return new ApiResponse<XmlDocument>
                        {
                            Success = false,
                            StatusCode = HttpStatusCode.ServiceUnavailable,
                            ErrorMessage = "Falha de DNS ao acessar o serviço SOAP.",
                            Exception = ex
                        };
                    // TLS trust failures are grouped with connection and receive failures and all
                    // return 503.
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.ReceiveFailure:
                    case WebExceptionStatus.TrustFailure:
                        return new ApiResponse<XmlDocument>
                        {
                            Success = false,
                            StatusCode = HttpStatusCode.ServiceUnavailable,
                            ErrorMessage = "Não foi possível conectar ao serviço SOAP.",
                            Exception = ex
                        };
                    // Any other status returns the exception's own message with 500.
                    default:
                        return new ApiResponse<XmlDocument>
                        {
                            Success = false,
                            StatusCode = HttpStatusCode.InternalServerError,
                            ErrorMessage = ex.Message,
                            Exception = ex
                        };
                }
            }
        }
    }

    // -------------------------------
    // Helpers
    // -------------------------------
    internal static class WebHeaderCollectionExtensions
    {
        /// <summary>
        /// Keys are compared ignoring case, and each key maps to the values returned by GetValues.
        /// </summary>
        public static Dictionary<string, IEnumerable<string>> ToDictionary(this WebHeaderCollection headers)
        {
            var dict = new Dictionary<string, IEnumerable<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (string key in headers)
                dict[key] = headers.GetValues(key);
            return dict;
        }
    }
}
