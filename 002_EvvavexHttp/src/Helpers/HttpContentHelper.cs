/*
 * Picks a serializer from the media type string and wraps the result in HttpContent. The form case
 * goes through ToPares and the two XML cases through ToXml. text/plain uses ToString, and every
 * other value is serialized as JSON by Newtonsoft.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Evvavex.Http.Helpers
{
    /// <summary>
    /// Turns a request body into HttpContent in the format that HttpRequestOptions.MediaType names:
    /// JSON (default), XML, plain text or a url-encoded form.
    /// </summary>
    public static class HttpContentHelper
    {
        public static HttpContent ToHttpContent(object body, string mediaType, Encoding encoding)
        {
            // A null body gives null instead of an empty content object.
            if (body == null)
                return null;

            encoding ??= Encoding.UTF8;
            mediaType = string.IsNullOrEmpty(mediaType) ? "application/json" : mediaType;

            // The match is exact after lowercasing, so "TEXT/XML" reaches the XML case. A value
            // with parameters, such as "text/xml; charset=utf-8", falls through to JSON, and the
            // content keeps the caller's original spelling.
            switch (mediaType.ToLowerInvariant())
            {
                case "application/x-www-form-urlencoded":
                    // The encoding argument plays no part in the form case.
                    return new FormUrlEncodedContent(ToPares(body));
                case "text/plain":
                    return new StringContent(body.ToString(), encoding, mediaType);
                case "application/xml":
                case "text/xml":
                    return new StringContent(ToXml(body), encoding, mediaType);
                default:
                    return new StringContent(JsonConvert.SerializeObject(body), encoding, mediaType);
            }
        }

        private static IEnumerable<KeyValuePair<string, string>> ToPares(object body)
        {
            // A ready list of pairs, such as a Dictionary<string, string>, is used as it is.
            if (body is IEnumerable<KeyValuePair<string, string>> pares)
                return pares;

            // Otherwise each top-level property becomes one pair. new { Nome = "A", Qtd = 3, Obs =
            // (string)null } gives Nome=A, Qtd=3 and Obs with an empty value, and nested objects
            // arrive as their JSON text.
            return JObject.FromObject(body).Properties()
                .Select(p => new KeyValuePair<string, string>(p.Name, p.Value.Type == JTokenType.Null ? "" : p.Value.ToString()));
        }

        private static string ToXml(object body)
        {
            // An XML node or a ready string is sent unchanged. Any other object goes through
            // XmlSerializer for its runtime type.
            if (body is XmlNode node)
                return node.OuterXml;
            if (body is string texto)
                return texto;

            var serializer = new XmlSerializer(body.GetType());
            using var writer = new StringWriter();
            serializer.Serialize(writer, body);
            return writer.ToString();
        }
    }
}
