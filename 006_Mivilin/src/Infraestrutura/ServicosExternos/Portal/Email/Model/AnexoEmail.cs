/*
 * Email attachment given either as a file path or as raw bytes with a display name.
 */
namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Model
{
    public class AnexoEmail
    {
        public byte[] ConteudoEmBytes { get; set; }
        public string CaminhoArquivo { get; set; }
        public string NomeAnexo { get; set; }

        public AnexoEmail()
        { }

        public AnexoEmail(string path)
        {
            CaminhoArquivo = path;
        }

        /// <summary>
        /// NomeAnexo defaults to an empty string when only bytes are given.
        /// </summary>
        public AnexoEmail(byte[] conteudo, string nomeAnexo = "")
        {
            ConteudoEmBytes = conteudo;
            NomeAnexo = nomeAnexo;
        }
    }
}
