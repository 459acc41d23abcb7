/*
 * Version report entry posted by AtualizaVersaoService; MotivoAtualizacao holds the reason enum's
 * id as a short.
 */
namespace Mivilin.Infraestrutura.ServicosExternos.Portal.AtualizaVersao.Model
{
    public class AplicativoVersao
    {
        public string Serial { get; set; }
        public string Versao { get; set; }
        public short MotivoAtualizacao { get; set; }
    }
}
