/*
 * Checks three calls that go out to the portal. The first clicks the main screen's FTP test button
 * and waits for the success message in the log. The second edits the portal's FTP password and
 * expects the connection test to fail. The third expects the database update to post one call to
 * an installation's web service. Each test starts from Programa.Novo, which resets the data files
 * and portal.json and clears what was recorded as received.
 */
using Microsoft.Extensions.DependencyInjection;
using Mivilin.Entidades;
using Mivilin.Infraestrutura.ServicosExternos.FTP.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Intefaces;
using Mivilin.RegrasDeNegocio.Interfaces;
using Newtonsoft.Json.Linq;
using Ren9ve.Util.Forms.Menssagens;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Mivilin.Tests
{
    public class PortalTests
    {
        [Fact]
        public void TestarConexaoFtp_BuscaACredencialNoPortal_E_ListaAPasta() => Programa.NaTela(async () =>
        {
            using var provider = Programa.Novo();
            await provider.GetRequiredService<IConfiguracaoManager>().InitializeCacheAsync();
            var mensagens = new List<string>();
            // The handler and the check in Esperar both lock the list, so a log event raised on
            // another thread cannot change it while it is being searched.
            provider.GetRequiredService<ILogService>().OnLogAtualizado += m => { lock (mensagens) mensagens.Add(m); };
            var ucPrincipal = provider.GetRequiredService<ucPrincipal>();
            Programa.PararTimers(ucPrincipal);
            using var frm = provider.GetRequiredService<frmPrincipal>();
            frm.Show();

            Programa.Controle<Button>(ucPrincipal, "fblTestarConexaoFTP").PerformClick();
            // Esperar pumps the UI for up to 10 seconds and then asserts, so the test fails if the
            // message never comes.
            Programa.Esperar(() => { lock (mensagens) return mensagens.Contains("Conexão com o FTP realizada com sucesso!"); });
        });

        [Fact]
        public async Task TestarConexaoFtp_SenhaErradaNoPortal_DaErro()
        {
            using var provider = Programa.Novo();
            var arquivo = Path.Combine(Programa.DadosStubs, "portal", "portal.json");
            // The file's text is kept so that the finally block can write it back even when an
            // assertion fails.
            var original = File.ReadAllText(arquivo);
            try
            {
                var configuracao = JObject.Parse(original);
                configuracao["Ftp"]["Senha"] = "errada";
                File.WriteAllText(arquivo, configuracao.ToString());

                // Reading the credential back proves the service sees the edited portal file
                // before the connection is tried.
                var endereco = await provider.GetRequiredService<IBackupService>().CredencialFTP(1000);
                Assert.Equal("errada", endereco.Senha);
                var erro = await Assert.ThrowsAsync<RegraDeNegocioException>(() =>
                    provider.GetRequiredService<IFTPService>().TestarConexao(endereco.Endereco, endereco.Usuario, endereco.Senha));
                Assert.StartsWith("Erro ao testar conexão FTP", erro.Message);
            }
            finally
            {
                File.WriteAllText(arquivo, original);
            }
        }

        [Fact]
        public async Task AtualizarBanco_ChamaOWebServiceDaInstalacao()
        {
            using var provider = Programa.Novo();
            // The application exists only in memory, and its update URL points at the web service
            // on PORTAL_PORT.
            var aplicativo = new Aplicativo
            {
                Cod = 1, CodAplicativo = 1, Descricao = "ERP", BancoDados = "ERP",
                URLWebServiceAtualizacao = Programa.UrlWebService
            };

            await provider.GetRequiredService<IAtualizacaoAplicativoService>().AtualizarBancoDados(aplicativo, "2.1.0", false);

            // Recebido takes the last line of ws_atualizacao.jsonl. Novo deletes that folder, so
            // the line can only come from this test's call.
            var chamada = JObject.Parse(Programa.Recebido("ws_atualizacao"));
            Assert.Equal("AtualizarNew", (string)chamada["Operacao"]);
            Assert.Equal("2.1.0", (string)chamada["Parametros"]["VersaoAplicacao"]);
            Assert.Equal("<USUARIO_WS_ATUALIZACAO>", (string)chamada["UserName"]);
        }
    }
}
