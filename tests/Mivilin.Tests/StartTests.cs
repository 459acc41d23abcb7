/*
 * Checks startup and the main window end to end. The first test writes four legacy XML files and
 * runs the migrator. It then checks the migrated settings, servers, applications and remote-access
 * entries through their managers. Next it shows frmPrincipal and checks that every screen is
 * parented to it, then drives the Principal and Logs screens. The second test calls
 * frmPrincipal.AtualizarStatusSemaforo and ILogService.MostrarLog from other threads and waits for
 * the labels to change. Each test builds its own provider with Programa.Novo and stops
 * ucPrincipal's timers before finishing.
 */
using Evvavex.Cryptography.Aes;
using Microsoft.Extensions.DependencyInjection;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Mivilin.Tests
{
    public class StartTests
    {
        [Fact]
        public void Inicio_MigraArquivosAntigos_E_AbreJanelaPrincipalComAsSeisTelas() => Programa.NaTela(async () =>
        {
            using var provider = Programa.Novo();
            // The legacy settings file uses the element names as the migration reads them,
            // including HorasManutencalBancoDados, so the spelling must stay as written.
            File.WriteAllText(Path.Combine(Programa.Pasta, "Config.xml"),
                "<Config><Versao>1.2.3</Versao><NumeroBackupBancoDados>4</NumeroBackupBancoDados><HorasManutencalBancoDados>22:00</HorasManutencalBancoDados><MonitoraBackupServidorFTP>true</MonitoraBackupServidorFTP></Config>");
            // The SQL user and password are written AES-encrypted, as the legacy file stores them;
            // the assertion at 39 proves that the migrated record returns the password decrypted.
            File.WriteAllText(Path.Combine(Programa.Pasta, "ConfigServicoBanco.xml"),
                $"<ArrayOfConfigServicoBanco><ConfigServicoBanco><Cod>7</Cod><LocalBackup>/tmp/bk</LocalBackup><ServidorSQL>127.0.0.1,1433</ServidorSQL><UsuarioSQL>{AesHelper.EncryptText("sa")}</UsuarioSQL><SenhaSQL>{AesHelper.EncryptText("segredo")}</SenhaSQL></ConfigServicoBanco></ArrayOfConfigServicoBanco>");
            // This application points at server Cod 7 through CodConfiguracaoServicoBanco, so the
            // lookup at 42 can reach the server's ServidorSQL through the application.
            File.WriteAllText(Path.Combine(Programa.Pasta, "Aplicativos.xml"),
                "<ArrayOfAplic><Aplic><Cod>3</Cod><CodConfiguracaoServicoBanco>7</CodConfiguracaoServicoBanco><CodAplicativo>1</CodAplicativo><Serial>15-1</Serial><Descricao>ERP Loja</Descricao><VersaoSistema>2.0.0</VersaoSistema></Aplic></ArrayOfAplic>");
            // The remote-access entry refers to application Cod 3 through CodAplicativos, which
            // ties all three migrated records together.
            File.WriteAllText(Path.Combine(Programa.Pasta, "AplicativosSenhaRemota.xml"),
                "<ArrayOfAplicSenhaRemota><AplicSenhaRemota><Cod>5</Cod><CodAplicativos>3</CodAplicativos><Descricao>Servidor Loja</Descricao><Porta>8090</Porta></AplicSenhaRemota></ArrayOfAplicSenhaRemota>");

            // The migrations must run before InitializeCacheAsync, so that the cache is filled
            // from the migrated data rather than from defaults.
            await provider.GetRequiredService<IDataMigrator>().RunMigrations();
            var configuracao = provider.GetRequiredService<IConfiguracaoManager>();
            await configuracao.InitializeCacheAsync();

            // After migration the legacy Config.xml no longer exists, but its values are still
            // read back through ConfiguracaoAtual.
            Assert.False(File.Exists(Path.Combine(Programa.Pasta, "Config.xml")));
            Assert.Equal("1.2.3", configuracao.ConfiguracaoAtual.Versao);
            Assert.Equal(4, configuracao.ConfiguracaoAtual.NumeroBackupBancoDados);
            Assert.True(configuracao.ConfiguracaoAtual.MonitoraBackupServidorFTP);

            var servidor = await provider.GetRequiredService<IConfiguracaoServicoBancoManager>().BuscarPorCodAsync(7);
            Assert.Equal("segredo", servidor.SenhaSQL);
            var aplicativo = await provider.GetRequiredService<IAplicativoManager>().BuscarPorCodAsync(3);
            Assert.Equal("ERP Loja", aplicativo.Descricao);
            Assert.Equal("127.0.0.1,1433", aplicativo.ConfiguracaoServicoBanco.ServidorSQL);
            Assert.Equal("Servidor Loja", Assert.Single(await provider.GetRequiredService<IAplicativoSenhaRemotaManager>().BuscarTodosAsync()).Descricao);

            // frmPrincipal and every screen come from the same provider, so the ParentForm checks
            // compare against the single instance shown here.
            using var frm = provider.GetRequiredService<frmPrincipal>();
            var ucPrincipal = provider.GetRequiredService<ucPrincipal>();
            try
            {
                frm.Show();
                // ucPrincipal plus the five types in the array make up the six screens named in
                // the test; each must already sit inside frm once it is shown.
                Assert.Same(frm, ucPrincipal.ParentForm);
                foreach (var tela in new Type[] { typeof(ucManutencao), typeof(ucLogs), typeof(ucAplicativos), typeof(ucConfiguracao), typeof(ucServidorLiberacaoRemota) })
                    Assert.Same(frm, ((ContainerControl)provider.GetRequiredService(tela)).ParentForm);

                // Job: choosing the installation shows its version and dates.
                Programa.Escolher(ucPrincipal, 3);
                // The version label is expected to show 2.0.0, the VersaoSistema of migrated
                // application 3, once that application is chosen.
                Programa.Esperar(() => Programa.Controle<Label>(ucPrincipal, "lblVersaoAtual").Text == "2.0.0");

                // Job: the Logs screen, shown from the menu, lists Log.xml newest first.
                var log = provider.GetRequiredService<ILogService>();
                // Two entries are written in order so that the Logs screen's ordering can be
                // checked: "novo" is saved after "antigo".
                await log.SalvarArquivo("Primeiro", "antigo");
                await log.SalvarArquivo("Segundo", "novo");
                Programa.Controle<Button>(frm, "fblLogs").PerformClick();
                var txtLog = Programa.Controle<TextBox>(frm, "txtLog");
                Programa.Esperar(() => txtLog.Visible && txtLog.Text.Contains("novo"));
                // "novo" must appear before "antigo", which proves that the newest entry comes
                // first.
                Assert.True(txtLog.Text.IndexOf("novo") < txtLog.Text.IndexOf("antigo"));
                // Opening Logs from the menu hides the Principal screen.
                Assert.False(ucPrincipal.Visible);
            }
            finally
            {
                // The timers are stopped in finally, so they stop even when an assertion above
                // fails.
                Programa.PararTimers(ucPrincipal);
            }
        });

        [Fact]
        public void JanelaPrincipal_MostraEstadoDosTimers_E_MensagensDeLog() => Programa.NaTela(async () =>
        {
            using var provider = Programa.Novo();
            await provider.GetRequiredService<IConfiguracaoManager>().InitializeCacheAsync();
            using var frm = provider.GetRequiredService<frmPrincipal>();
            // The timers are stopped before the window is shown, so the status labels checked
            // below are driven by the explicit calls.
            Programa.PararTimers(provider.GetRequiredService<ucPrincipal>());
            frm.Show();
            var lblBackup = Programa.Controle<Label>(frm, "lblStatusBackup");

            // The timers and the jobs call from pool threads.
            Programa.EmOutraThread(() => frm.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Backup, true, "Monitorando Backup DB..."));
            Programa.Esperar(() => lblBackup.Text.Contains("Monitorando Backup DB..."));

            // An update marked as an error with "Sem espaço" is followed by an empty, non-error
            // update for the same process; the assertion at 92 requires the error text to still be
            // on the label afterwards.
            Programa.EmOutraThread(() => frm.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Backup, false, "Sem espaço", true));
            Programa.EmOutraThread(() => frm.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Backup, false, ""));
            // The Tarefas update is also a barrier: once its label changes, the earlier Backup
            // calls have been processed and 92 can read lblBackup.
            Programa.EmOutraThread(() => frm.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Tarefas, true, "Monitorando Tarefas Portal..."));
            Programa.Esperar(() => Programa.Controle<Label>(frm, "lblStatusTarefas").Text.Contains("Tarefas Portal"));
            Assert.Contains("Sem espaço", lblBackup.Text);

            // MostrarLog called off the UI thread must still set lblMensagem to exactly the given
            // text.
            Programa.EmOutraThread(() => provider.GetRequiredService<ILogService>().MostrarLog("Backup realizado com sucesso!"));
            Programa.Esperar(() => Programa.Controle<Label>(frm, "lblMensagem").Text == "Backup realizado com sucesso!");
        });
    }
}
