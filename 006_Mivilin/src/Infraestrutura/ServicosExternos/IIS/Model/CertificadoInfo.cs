/*
 * Describes a certificate from the local machine store: display name, issuer, thumbprint, raw hash
 * and expiry date.
 */
using System;

namespace Mivilin.Infraestrutura.ServicosExternos.IIS.Model
{
    public class CertificadoInfo
    {
        public string NomeAmigavel { get; set; }
        public string Issuer { get; set; }
        public string Thumbprint { get; set; }
        public byte[] Hash { get; set; }
        public DateTime DataVencimento { get; set; }
    }
}
