/*
 * Holds the settings of one SOAP call: endpoint, XML body, action, content type, client
 * certificate, proxy, extra headers and timeout. Content type, headers and timeout have defaults.
 */
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

namespace Evvavex.Http.Models
{
    /// <summary>
    /// What SoapRequestBuilder collects for one SOAP call.
    /// </summary>
    public class SoapRequestOptions
    {
        public string Url { get; set; }
        public XmlDocument Body { get; set; }
        public string SoapAction { get; set; }
        public string ContentType { get; set; } = "text/xml; charset=utf-8";
        public X509Certificate2 Certificate { get; set; }
        public WebProxy Proxy { get; set; }
        /// <summary>
        /// Starts as an empty dictionary, so headers can be added without creating one first.
        /// </summary>
        public Dictionary<string, string> Headers { get; set; } = new Dictionary<string, string>();
        public int Timeout { get; set; } = 100000;
    }
}
