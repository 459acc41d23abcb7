/*
 * Sends email through the portal on behalf of a customer. The single-address overload wraps
 * destinatario in a one-item list typed Para and forwards everything to the list overload. The
 * list overload builds an EnvioEmail and posts it with a Basic token generated from the customer
 * code. Code 1000 sends nothing. Only the HTTP outcome is checked, because the response body is
 * not read as an envelope, and any failure is rethrown as RegraDeNegocioException with just the
 * message.
 */
using Evvavex.Http.Models;
using Evvavex.Http.Services;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Services
{
    public class EmailService : IEmailService
    {
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;
        public EmailService(
            HttpClientService httpClient, 
            PortalEndpoints portalEndpoints)
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
        }

        public async Task EnviarAsync(int codigoCliente, string serialAplicativo, string titulo, string destinatario, string nomeDestinatario, string texto, string textoRodape = "", List<AnexoEmail> anexos = null, byte[] logoHeader = null, string emailConfirmacaoLeitura = "")
        {
            // A single address always goes out as a Para recipient; to use another kind, call the
            // list overload.
            List<DestinatarioEmail> destinatarios = new List<DestinatarioEmail>() { new DestinatarioEmail(destinatario, Enums.TipoDestinatario.Para) };
            // This overload does no customer-code check of its own; the overload it calls skips
            // code 1000.
            await this.EnviarAsync(codigoCliente, serialAplicativo, titulo, destinatarios, nomeDestinatario, texto, textoRodape, anexos, logoHeader, emailConfirmacaoLeitura);
        }


        /// <summary>
        /// Enviar emails usando portal 
        /// </summary>
        /// <param name="codigoCliente">Código cliente na licença</param>
        /// <param name="serialAplicativo">Serial cliente da licença</param>
        /// <param name="destinatarios">Lista destinatários</param>
        /// <param name="nomeDestinatario">Nome destinatário</param>
        /// <param name="titulo">titulo email</param>
        /// <param name="texto">conteudo email html</param>
        /// <param name="textoRodape">rodape feito em html</param>
        /// <param name="anexos">lista de anexos</param>
        /// <param name="logoHeader">imagem no topo do email</param>
        /// <param name="emailConfirmacaoLeitura">Email de confirmação de leitura</param>
        /// <returns></returns>
        public async Task EnviarAsync(int codigoCliente, string serialAplicativo, string titulo, List<DestinatarioEmail> destinatarios, string nomeDestinatario, string texto, string textoRodape = "", List<AnexoEmail> anexos = null, byte[] logoHeader = null, string emailConfirmacaoLeitura = "")
        {
            // The check sits before the try, so code 1000 returns without creating a token or a
            // request.
            if (codigoCliente == 1000)
                return;

            try
            {
                string token = _portalEndpoints.GerarTokenPortal(codigoCliente);
                // Parameters are copied as given; null anexos and logoHeader stay null in the
                // posted body.
                EnvioEmail email = new EnvioEmail()
                {
                    SerialAplicativo = serialAplicativo,
                    Titulo = titulo,
                    DestinatariosEmail = destinatarios,
                    NomeDestinatarioSaudacao = nomeDestinatario,
                    Texto = texto,
                    TextoRodape = textoRodape,
                    Anexos = anexos,
                    LogoHeader = logoHeader,
                    EmailConfirmacaoLeitura = emailConfirmacaoLeitura
                };
                // The response is taken as a plain string, so unlike the other portal calls no
                // Erro field is inspected.
                ApiResponse<string> response = await _httpClient.Request()
                                                                .WithBasic(token)
                                                                .PostAsync<string>(_portalEndpoints.UrlPortal_EmailEnviar ?? "", email)
                                                                .ConfigureAwait(false);
                if (!response.Success)
                    throw new Exception(response.ErrorMessage);
            }
            catch (Exception e)
            {
                // Wraps any failure, so callers catch a single exception type carrying only the
                // message.
                throw new RegraDeNegocioException(e.Message);
            }
        }


    }
}
