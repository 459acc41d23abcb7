/*
 * Request body that EmailService posts to the portal, holding the message, its recipients, its
 * attachments and a header logo.
 */
using System.Collections.Generic;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Model
{
    public class EnvioEmail
    {
        public string SerialAplicativo { get; set; }
        public string Titulo { get; set; }
        public List<DestinatarioEmail> DestinatariosEmail { get; set; }
        /// <summary>
        /// Name used in the greeting; EmailService fills it from nomeDestinatario.
        /// </summary>
        public string NomeDestinatarioSaudacao { get; set; }
        public string Texto { get; set; }
        public string TextoRodape { get; set; }
        public List<AnexoEmail> Anexos { get; set; }
        public byte[] LogoHeader { get; set; }
        public string EmailConfirmacaoLeitura { get; set; }

        public EnvioEmail() 
        { }
    }
}
