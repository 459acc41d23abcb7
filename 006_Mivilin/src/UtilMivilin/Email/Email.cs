/*
 * Sends HTML email through a fixed SMTP account. EnviarEmail checks the recipient input and the
 * account settings, then adds each cleaned address as To or Bcc. It attaches files or byte arrays
 * described by AnexoEmail, wraps the text in the layout built by MontaEmailHTML and sends with
 * explicit credentials. The account fields are set by their initializers, and only porta changes
 * later, when it is zero. Failures inside the sending block reach the caller as
 * RegraDeNegocioException carrying only the original message.
 */
using Ren9ve.Util.Forms.Menssagens;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Mivilin.UtilMivilin.Email
{
    /// <summary>
    /// Sends one HTML message per call through the SMTP settings held in the fields below; the
    /// password comes from the MIVILIN_SMTP_SENHA environment variable.
    /// </summary>
    public class Email
    {
        // O e-mail de origem normalmente o mesmo usuario do email.
        // Caso contrário, verificar as configurações do servidor de email.  
        private string email = "mail@empresa.example";
        /// <summary>
        /// Login sent in the credentials, kept apart from the sender address although both hold the
        /// same value here.
        /// </summary>
        private string usuario = "mail@empresa.example";
        /// <summary>
        /// Read once when the instance is created; when the variable is unset this is null and
        /// every send stops at the settings check.
        /// </summary>
        private string senha = Environment.GetEnvironmentVariable("MIVILIN_SMTP_SENHA");
        private string smtp = "smtp.empresa.example";
        /// <summary>
        /// Used as given unless it is zero, which EnviarEmail replaces with 587.
        /// </summary>
        private int porta = 587;

        /// <summary>
        /// Only switches SSL on the client; credentials are attached whether this is true or false.
        /// </summary>
        private bool servidorRequerAutenticacao = true;

        public Email()
        {
        }

        #region Enviar Email

        /// <summary>
        /// EmailDestinatario may hold several addresses separated by ';'. VariosDestinatarios is
        /// read only when EmailDestinatario is exactly empty. EnviarDestinatarioComoCopiaOculta
        /// puts every address in Bcc instead of To, so recipients do not see one another.
        /// </summary>
        public void EnviarEmail(string Titulo, string EmailDestinatario, string NomeDestinatario, string Texto, string Rodape
                                 , List<AnexoEmail> Anexos = null, List<string> VariosDestinatarios = null, bool EnviarDestinatarioComoCopiaOculta = false)
        {
            // Rejects only an empty single address with no list; an empty list passes this check
            // and leaves the message without recipients.
            if (EmailDestinatario == "" && VariosDestinatarios == null) throw new RegraDeNegocioException("Falha ao enviar email. Email do destinatário não informado!.");
            // These two checks sit outside the try, so their exceptions reach the caller
            // unchanged, while later ones are rewrapped.
            if(string.IsNullOrEmpty(email) || string.IsNullOrEmpty(usuario) || string.IsNullOrEmpty(senha) || string.IsNullOrEmpty(smtp))
                throw new RegraDeNegocioException("Para que possa ser enviado e-mail, o configurador de e-mail deve estar configurado corretamente. Verifique!");
            try
            {
                using MailMessage msg = new MailMessage();
                msg.From = new MailAddress(email);

                if (EmailDestinatario != "")
                {
                    string[] dados = EmailDestinatario.Split(';');
                    foreach (var item in dados)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            if (EnviarDestinatarioComoCopiaOculta)
                            {
                                msg.Bcc.Add(new MailAddress(item.Trim().Replace(Environment.NewLine, string.Empty).Replace("\r\n", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty)));
                            }
                            else
                            {
                                msg.To.Add(new MailAddress(item.Trim().Replace(Environment.NewLine, string.Empty).Replace("\r\n", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty)));
                            } 
                        }
                    }
                }
                else
                {
                    // Each list item can itself hold several ';'-separated addresses, cleaned the
                    // same way as in the single-address path.
                    foreach(var item1 in VariosDestinatarios)
                    {
                        var dados = item1.Split(';');
                        foreach (var item in dados)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                if (EnviarDestinatarioComoCopiaOculta)
                                {
                                    msg.Bcc.Add(new MailAddress(item.Trim().Replace(Environment.NewLine, string.Empty).Replace("\r\n", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty)));
                                }
                                else
                                {
                                    msg.To.Add(new MailAddress(item.Trim().Replace(Environment.NewLine, string.Empty).Replace("\r\n", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty)));
                                }
                            }
                        }
                    }
                }
                msg.Subject = Titulo;
                // The HTML body is supplied as an alternate view below, not through Body.
                msg.IsBodyHtml = true;
                msg.Priority = MailPriority.Normal;
                if (Anexos != null && Anexos.Count > 0)
                {
                    foreach (var item in Anexos)
                    {
                        // Bytes expects Anexo to be a byte[] and names the part from NomeAnexo and
                        // MediaType, which defaults to application/pdf. Any other kind is read as
                        // a file path, and the file's own name is used.
                        switch (item.TipoAnexo)
                        {
                            case TipoAnexo.Bytes:
                                // The message owns this stream from here on; disposing the message
                                // at the end releases it.
                                MemoryStream stream = new MemoryStream((byte[])item.Anexo);
                                msg.Attachments.Add(new System.Net.Mail.Attachment(stream, item.NomeAnexo, item.MediaType));
                                break;
                            case TipoAnexo.CaminhoAnexo:
                            default:
                                // A missing or unreadable file makes this constructor throw, which
                                // aborts the send before anything goes out.
                                msg.Attachments.Add(new System.Net.Mail.Attachment(item.Anexo.ToString()));
                                break;
                        }
                    }
                }

                // The layout is encoded as UTF-8, so accented text such as 'Olá' arrives intact.
                AlternateView view = AlternateView.CreateAlternateViewFromString(MontaEmailHTML(NomeDestinatario, Titulo, Texto, Rodape), Encoding.UTF8, "text/html");
                msg.AlternateViews.Add(view);

                // Zero falls back to 587, and the field keeps that value for later calls on the
                // same instance.
                if (porta == 0)
                    porta = 587;
                using SmtpClient client = new SmtpClient(smtp, porta);
                // Turning off default credentials makes the client log in with usuario and senha
                // rather than with the Windows account running the program.
                client.UseDefaultCredentials = false;
                NetworkCredential cred = new NetworkCredential();
                cred.UserName = usuario;
                cred.Password = senha;
                client.Credentials = cred;

                if (servidorRequerAutenticacao)
                {
                    // On port 587 this makes the client upgrade the connection with STARTTLS
                    // before logging in.
                    client.EnableSsl = true;
                }
                // Send blocks until the server accepts the message or throws. The handler below
                // keeps only the message text, so the original exception type and inner exception
                // are not passed on.
                client.Send(msg);
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException(e.Message);
            }
        }

        /// <summary>
        /// Returns one HTML fragment of nested tables with inline styles: greeting, title, text and
        /// optional footer, then a fixed notice and logo block. titulo, texto and rodape are
        /// inserted as they are, so callers may pass markup in them.
        /// </summary>
        private string MontaEmailHTML(string nomeDestinatario, string titulo, string texto, string rodape)
        {
            // Without a name, the greeting span stays empty rather than reading 'Olá '.
            if (!String.IsNullOrEmpty(nomeDestinatario))
            {
                nomeDestinatario = "Olá " + nomeDestinatario;
            }

            // Blank paragraph used as a vertical spacer. Repeating it sets the gap, e.g. four
            // before the card and two between sections.
            string espacoEmBranco = "<p style='line-height: 150%; margin: 0;'><span>&nbsp;</span></p>";

            string head = string.Empty;
            head += "<table border='0' cellpadding='0' cellspacing='0' style='font-family: Helvetica, sans-serif; font-size: 12px; color: #333; background-color: #EAF0F6; line-height: 1; width: 100%;'> ";
            head += "   <tr> ";
            head += "       <td> ";
            head += espacoEmBranco;
            head += espacoEmBranco;
            head += espacoEmBranco;
            head += espacoEmBranco;
            head += "           <table align='center' border='0' cellpadding='0' cellspacing='0' style='margin: auto;'> ";
            head += "               <tr> ";
            head += "                   <td> ";
            head += "                       <table border='0' cellpadding='0' cellspacing='0' style='background-color: #ffffff; width: 750px; border-radius: 2px; padding: 20px;'> ";
            head += "                           <tr> ";
            head += "                               <td> ";
            head += "                                   <table border='0' cellpadding='0' cellspacing='0' style='width: 100%; vertical-align: middle'> ";
            head += "                                       <tr> ";
            head += "                                           <td> ";
            head += "                                               <span style='font-size: 16.5pt; line-height: 150%; font-family: Arial,sans-serif; font-weight: 700; color: #444444;'>" + nomeDestinatario + "</span>  ";
            head += "                                           </td> ";
            head += "                                       </tr> ";
            head += "                                   </table> ";
            head += "                               </td> ";
            head += "                           </tr> ";
            head += "                           <tr> ";
            head += "                               <td> ";
            head += espacoEmBranco;
            head += espacoEmBranco;
            head += "                                  <table border='0' cellpadding='0' cellspacing='0' style='width: 100%;'> ";
            head += "                                      <tr> ";
            head += "                                          <td style='font-size: 12.5pt; font-weight: 700;'> ";
            head += titulo;
            head += "                                          </td> ";
            head += "                                      </tr> ";
            head += "                                      <tr> ";
            head += "                                          <td style='font-size: 10.5pt;'> ";
            head += espacoEmBranco;
            head += espacoEmBranco;
            head += texto;
            head += "                                          </td> ";
            head += "                                      </tr> ";
            // The footer row is added only when there is footer text, so an empty rodape leaves no
            // blank row.
            if (!String.IsNullOrEmpty(rodape))
            {
                head += "                            <tr> ";
                head += "                                 <td style='font-size: 9pt;'> ";
                head += espacoEmBranco;
                head += espacoEmBranco;
                head += rodape;
                head += "                                 </td> ";
                head += "                             </tr> ";
            }
            head += "                                 </table> ";
            head += espacoEmBranco;
            head += espacoEmBranco;
            head += "                              </td> ";
            head += "                          </tr> ";
            head += "                      </table> ";
            head += "                  </td> ";
            head += "              </tr> ";
            // Fixed notice row shown in every message, whatever the caller passes.
            head += "              <tr> ";
            head += "                  <td> ";
            head += "                      <table border='0' cellpadding='0' cellspacing='0' style='width: 100%; margin-top: 25px; margin-bottom: 25px; text-align: center;'> ";
            head += "                          <tr> ";
            head += "                              <td> ";
            head += "                                 Caso você não tenha se cadastrado, é possível que alguém esteja usando o seu email indevidamente,<br> ";
            head += "                                 ou se você não quer mais receber e-mails como este, entre em contato. ";
            head += "                              </td> ";
            head += "                          </tr> ";
            head += "                      </table> ";
            head += "                  </td> ";
            head += "              </tr> ";
            head += "              <tr> ";
            head += "                  <td> ";
            head += "                      <table border='0' cellpadding='0' cellspacing='0' style='width: 100%; border: 0px; text-align: center;'> ";
            head += "                          <tr> ";
            head += "                              <td> ";
            head += "                                  <img border='0' width='100px' style='border: 0px; max-width: 100px;' src='http://www.empresa.example/sistemas/logoempresa.png' />  ";
            head += "                                  &nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
            head += "                                  Tecnologia para a evolução dos negócios <a href='http://www.empresa.example' target='_blank' >&nbsp;&nbsp;www.empresa.example</a> ";
            head += "                              </td> ";
            head += "                          </tr> ";
            head += "                      </table> ";
            head += "                  </td> ";
            head += "              </tr> ";
            head += "              <tr>";
            head += "                  <td>";
            head += espacoEmBranco;
            head += espacoEmBranco;
            head += "                  </td>";
            head += "              </tr>";
            head += "          </table> ";
            head += "       </td> ";
            head += "   </tr> ";
            head += "</table> ";

            return head;
        }
        #endregion Enviar Email

    }
}
