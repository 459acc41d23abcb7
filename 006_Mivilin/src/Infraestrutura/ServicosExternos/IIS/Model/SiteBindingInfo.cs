/*
 * Describes one site binding: its protocol, port and host name, and for https the certificate
 * hash, the store name and a display name.
 */
namespace Mivilin.Infraestrutura.ServicosExternos.IIS.Model
{
    public class SiteBindingInfo
    {
        public string Protocolo { get; set; } // http ou https
        public int Porta { get; set; }
        public string HostName { get; set; }
        public byte[] CertificateHash { get; set; }
        public string CertificateStoreName { get; set; }
        public string NomeCertificadoAmigavel { get; set; }
    }
}
