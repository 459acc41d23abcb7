/*
 * Sends an e-mail for a client code and application serial, either to one address with its name or
 * to a list of DestinatarioEmail entries. The footer, attachments, header logo and read-receipt
 * address are optional and default to empty or null.
 */
using Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Interfaces
{
    public interface IEmailService
    {
        Task EnviarAsync(int codigoCliente, string serialAplicativo, string titulo, string destinatario, string nomeDestinatario, string texto, 
            string textoRodape = "", List<AnexoEmail> anexos = null, byte[] logoHeader = null, string emailConfirmacaoLeitura = "");

        /// <summary>
        /// This overload still takes a single nomeDestinatario next to the recipient list.
        /// </summary>
        Task EnviarAsync(int codigoCliente, string serialAplicativo, string titulo, List<DestinatarioEmail> destinatarios, 
            string nomeDestinatario, string texto, string textoRodape = "", List<AnexoEmail> anexos = null, byte[] logoHeader = null, string emailConfirmacaoLeitura = "");
    }
}
