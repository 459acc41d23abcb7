/*
 * Email recipient address paired with its recipient kind.
 */
using Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Enums;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Model
{
    public class DestinatarioEmail
    {
        public string Email { get; set; }
        public TipoDestinatario TipoDestinatario { get; set; }


        /// <summary>
        /// Leaves TipoDestinatario at the enum's default value.
        /// </summary>
        public DestinatarioEmail()
        {
        }

        /// <summary>
        /// A recipient built from just an address is typed as Para.
        /// </summary>
        public DestinatarioEmail(string email)
        {
            Email = email;
            TipoDestinatario = TipoDestinatario.Para;
        }

        public DestinatarioEmail(string email, TipoDestinatario tipoDestinatario)
        {
            Email = email;
            TipoDestinatario = tipoDestinatario;
        }
    }
}
