/*
 * Holds one application record (code, version, location, description, HTTP and HTTPS ports,
 * certificate file and its password) as a plain mutable object that XmlSerializer can read and
 * write. The full constructor and Atualiza assign the same eight fields. Neither of them touches
 * Cod, which changes only through SetCodigo or its own setter, so code that builds a new record
 * must assign Cod separately. Ports are kept as strings, so no numeric check happens here.
 */
using System.Xml.Serialization;

namespace Mivilin.Entidades
{
    [System.Serializable]
    public class AplicativoSenhaRemota
    {
        /// <summary>
        /// Codigo proprio do aplicativo
        /// </summary>
        [XmlElement("Cod")]
        public int Cod { get; set; }

        public int CodAplicativos { get; set; }

        public string Versao { get; set; }

        public string Local { get; set; }

        public string Descricao { get; set; }

        public string Porta { get; set; }

        public string PortaHttps { get; set; }

        public string ArquivoCertificado { get; set; }

        public string SenhaCertificado { get; set; }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to rebuild instances when it reads
        /// the file.
        /// </summary>
        public AplicativoSenhaRemota() { }

        public AplicativoSenhaRemota(
            int codAplicativos,
            string versao,
            string local,
            string descricao,
            string porta,
            string portaHttps,
            string arquivoCertificado,
            string senhaCertificado)
        {
            this.CodAplicativos = codAplicativos;
            this.Versao = versao;
            this.Local = local;
            this.Descricao = descricao;
            this.Porta = porta;
            this.PortaHttps = portaHttps;
            this.ArquivoCertificado = arquivoCertificado;
            this.SenhaCertificado = senhaCertificado;
        }

        public void SetCodigo(int cod)
        {
            Cod = cod;
        }

        public void SetDescricao(string descricao)
        {
            Descricao = descricao;
        }

        /// <summary>
        /// Overwrites every field except Cod, so the record keeps its identity across an update.
        /// Passing null for an argument clears that field.
        /// </summary>
        public void Atualiza(
            int codAplicativos,
            string versao,
            string local,
            string descricao,
            string porta,
            string portaHttps,
            string arquivoCertificado,
            string senhaCertificado)
        {
            this.CodAplicativos = codAplicativos;
            this.Versao = versao;
            this.Local = local;
            this.Descricao = descricao;
            this.Porta = porta;
            this.PortaHttps = portaHttps;
            this.ArquivoCertificado = arquivoCertificado;
            this.SenhaCertificado = senhaCertificado;
        }

        /// <summary>
        /// Changes only Versao and leaves ports and certificate data as they were.
        /// </summary>
        public void AtualizaVersao(string versao)
        {
            this.Versao = versao;
        }
    }
}
