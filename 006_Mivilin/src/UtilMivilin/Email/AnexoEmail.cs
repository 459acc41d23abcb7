namespace Mivilin.UtilMivilin.Email
{
    public class AnexoEmail
    {
        /// <summary>
        /// MediaType defaults to PDF. It is only passed on for Bytes attachments; path attachments
        /// ignore it.
        /// </summary>
        public AnexoEmail()
        {
            this.MediaType = "application/pdf";
        }
        /// <summary>
        /// Pode ser string com o caminho do anexo ou de tipo byte[] dependendo do tipo de anexo.
        /// </summary>
        public object Anexo { get; set; }
        /// <summary>
        /// Nome do anexo. Ex: Arquivo.pdf
        /// </summary>
        public string NomeAnexo { get; set; }
        /// <summary>
        /// Tipo do anexo. Ex: application/pdf
        /// </summary>
        public string MediaType { get; set; }
        public TipoAnexo TipoAnexo { get; set; }
    }
}
