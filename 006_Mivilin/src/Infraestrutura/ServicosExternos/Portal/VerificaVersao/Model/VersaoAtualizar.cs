/*
 * Plain data object that VerificaVersaoService fills by deserializing the portal's update answer.
 */
namespace Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Model
{
    public class VersaoAtualizar
    {
        public string Versao { get; set; }
        public string Url { get; set; }
        public string NomeArquivo { get; set; }
    }
}
