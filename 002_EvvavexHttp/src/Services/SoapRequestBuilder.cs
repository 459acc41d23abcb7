/*
 * Fills a single SoapRequestOptions instance through chained setters and hands it to
 * SoapClientService to send. Each setter stores its value and returns the builder. Nothing is
 * checked until the send, where a missing URL or body throws an exception. Because the options are
 * kept, repeated sends from one builder reuse every setting, including the body.
 */
using Evvavex.Http.Models;
using System.Net;
using System.Threading.Tasks;
using System.Xml;

namespace Evvavex.Http.Services
{
    public class SoapRequestBuilder
    {
        private readonly SoapClientService _client;
        private readonly SoapRequestOptions _options = new SoapRequestOptions();

        internal SoapRequestBuilder(SoapClientService client) => _client = client;

        // Seta a URL do serviço SOAP
        public SoapRequestBuilder WithUrl(string url)
        {
            _options.Url = url;
            return this;
        }

        // Define o corpo SOAP
        public SoapRequestBuilder WithBody(XmlDocument body)
        {
            _options.Body = body;
            return this;
        }

        // SOAPAction obrigatória pelo serviço
        public SoapRequestBuilder WithSoapAction(string action)
        {
            _options.SoapAction = action;
            return this;
        }

        // Tipo de conteúdo
        public SoapRequestBuilder WithContentType(string type)
        {
            _options.ContentType = type;
            return this;
        }

        // Certificado SSL/mTLS
        public SoapRequestBuilder WithCertificate(System.Security.Cryptography.X509Certificates.X509Certificate2 cert)
        {
            _options.Certificate = cert;
            return this;
        }

        // Proxy, se necessário
        public SoapRequestBuilder WithProxy(WebProxy proxy)
        {
            _options.Proxy = proxy;
            return this;
        }

        // Headers adicionais
        public SoapRequestBuilder AddHeader(string key, string value)
        {
            // A repeated key replaces the earlier value. These entries are applied after
            // SOAPAction, so they can replace it.
            _options.Headers[key] = value;
            return this;
        }

        // Timeout customizado
        public SoapRequestBuilder WithTimeout(int ms)
        {
            // The value is in milliseconds and drives both the request's Timeout and the timer
            // that aborts the request.
            _options.Timeout = ms;
            return this;
        }

        // Envia a requisição SOAP de forma assíncrona
        public Task<ApiResponse<XmlDocument>> SendAsync()
            => _client.SendInternalAsync(_options);

        // Envia de forma síncrona (bloqueante)
        public ApiResponse<XmlDocument> Send()
            => SendAsync().GetAwaiter().GetResult();
    }
}
