/*
 * Says how an e-mail recipient is addressed: directly, as a copy or as a blind copy, with the
 * fixed values 0, 1 and 2.
 */
using System.ComponentModel;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Enums
{
    public enum TipoDestinatario
    {
        [Description("Destinatário do e-mail")]
        Para = 0,
        [Description("Destinatário para cópia do e-mail")]
        CopiaPara = 1,
        [Description("Destinatário para cópia oculta do e-mail")]
        CopiaOcultaPara = 2
    }
}
