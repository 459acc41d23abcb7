/*
 * Holds per-request settings that HttpClientService reads when it creates a client and builds a
 * request message. The fluent setters change this instance and return it, so calls can be chained
 * and a later call overwrites an earlier one. Bearer and both Basic forms share the scheme and
 * token fields, so only the last of them takes effect. Digest credentials are kept separately and
 * go to the handler, not to a header.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Evvavex.Http.Models
{
    public class HttpRequestOptions
    {
        public TimeSpan? Timeout { get; set; }
        public Dictionary<string, string>? Headers { get; set; } = null;
        public string MediaType { get; set; } = "application/json";
        public Encoding Encoding { get; set; } = Encoding.UTF8;
        public bool UseCookies { get; set; } = true;

        /// <summary>
        /// These are set only through the With methods. BuildRequest adds an Authorization header
        /// only when both are non-empty.
        /// </summary>
        internal string? AuthScheme { get; set; } = null;
        internal string? AuthToken { get; set; } = null;
        internal NetworkCredential? DigestCredentials { get; set; } = null;

        public HttpRequestOptions WithBearer(string token)
        {
            AuthScheme = "Bearer";
            AuthToken = token;
            return this;
        }

        /// <summary>
        /// Takes a credential that is already encoded and sends it exactly as given.
        /// </summary>
        public HttpRequestOptions WithBasic(string token)
        {
            AuthScheme = "Basic";
            AuthToken = token;
            return this;
        }

        public HttpRequestOptions WithBasic(string username, string password)
        {
            // Encodes "user:pass" as UTF-8 and then as Base64, so username "a" with password "b"
            // gives "YTpi".
            var base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes($"{username}:{password}"));
            AuthScheme = "Basic";
            AuthToken = base64;
            return this;
        }

        public HttpRequestOptions WithDigest(string username, string password)
        {
            // These are applied to a handler only when the service builds its own client; an
            // injected HttpClient never receives them.
            DigestCredentials = new NetworkCredential(username, password);
            return this;
        }

        public HttpRequestOptions AddHeader(string key, string value)
        {
            // Headers starts as null, so the dictionary is created on first use. A repeated key
            // replaces the earlier value.
            if (Headers == null)
                Headers = new Dictionary<string, string>();

            Headers[key] = value;
            return this;
        }

        public HttpRequestOptions WithTimeout(TimeSpan timeout)
        {
            Timeout = timeout;
            return this;
        }

        public HttpRequestOptions WithMediaType(string mediaType)
        {
            MediaType = mediaType;
            return this;
        }

        public HttpRequestOptions WithEncoding(Encoding encoding)
        {
            Encoding = encoding;
            return this;
        }
    }
}
