/*
 * Tests database backups made from the screen, through the internal task queue, by the timer
 * workers and by the scheduling helper, and tests the queue of client backups. Each test builds
 * its own provider with Programa.Novo and installs the ERP application with
 * Programa.InstalacaoErp. Results are checked as files in the application's system folder and
 * under Programa.DadosStubs, as text recorded by Programa.Recebido, and as dates read back through
 * the managers. Screen tests run inside Programa.NaTela and drive controls found by name, and
 * portal settings are changed inside Programa.Portal using blocks.
 */
using Microsoft.Extensions.DependencyInjection;
using Mivilin.Infraestrutura.Servicos;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Mivilin.Tests
{
    public class BackupTests
    {
        /// <summary>
        /// Runs a manual backup from the main screen twice: first to the ftp folder, then, with the
        /// portal setting on, to the Dropbox queue folder. It then checks that a failing backup
        /// shows a dialog captioned Erro.
        /// </summary>
        [Fact]
        public void BackupManual_EnviaAoSuportePorFtpOuDropbox() => Programa.NaTela(async () =>
        {
            using var provider = Programa.Novo();
            await provider.GetRequiredService<IConfiguracaoManager>().InitializeCacheAsync();
            var aplicativo = await Programa.InstalacaoErp(provider);
            var mensagens = new List<string>();
            // The handler adds log entries to the list under a lock, because Backup below clears
            // and searches the same list while entries keep arriving; the lock keeps Clear, Add
            // and Contains from overlapping.
            provider.GetRequiredService<ILogService>().OnLogAtualizado += m => { lock (mensagens) mensagens.Add(m); };
            var ucPrincipal = provider.GetRequiredService<ucPrincipal>();
            // The main control's timers are stopped before the form is shown, so the backups
            // checked here are the ones started by the clicks.
            Programa.PararTimers(ucPrincipal);
            using var frm = provider.GetRequiredService<frmPrincipal>();
            frm.Show();
            Programa.Escolher(ucPrincipal, aplicativo.Cod);

            // Clearing first means the wait can only end on this run's success message, not on one
            // left from an earlier backup. The send-to-support box is ticked before the click, and
            // the wait has a limit of 30.
            void Backup()
            {
                lock (mensagens) mensagens.Clear();
                Programa.Controle<CheckBox>(ucPrincipal, "chkEnviarBackupSuporte").Checked = true;
                Programa.Controle<Button>(ucPrincipal, "fblIniciarBackupBanco").PerformClick();
                Programa.Esperar(() => { lock (mensagens) return mensagens.Contains("Backup realizado com sucesso!"); }, 30);
            }

            Backup();
            // Single requires exactly one zip with the application's prefix in the system folder,
            // and the next line requires that no .bak is left beside it.
            var zip = Directory.GetFiles(aplicativo.LocalSistema, "15_DB_ERP_Backup_*.zip").Single();
            Assert.Empty(Directory.GetFiles(aplicativo.LocalSistema, "*.bak"));
            // A backup sent to support is expected under the ftp folder of Programa.DadosStubs.
            // Its name must be in the backup_iniciar record, and the Dropbox flag must be false in
            // backup_fim.
            Assert.True(File.Exists(Path.Combine(Programa.DadosStubs, "ftp", Path.GetFileName(zip))));
            Assert.Contains(Path.GetFileName(zip), Programa.Recebido("backup_iniciar"));
            Assert.Equal(false, (bool)JObject.Parse(Programa.Recebido("backup_fim"))["Dropbox"]);
            // The label's text must start with today's date in day/month/year form.
            Programa.Esperar(() => Programa.Controle<Label>(ucPrincipal, "lblDataBackupDB").Text.StartsWith(DateTime.Now.ToString("dd/MM/yyyy")));

            // Inside this block the portal answers with DropboxEnviarBackupClientes set. The same
            // click then puts the zip into portal/dropbox/BackupsFila, and backup_fim reports
            // Dropbox as true.
            using (Programa.Portal(p => p["Dropbox"]["DropboxEnviarBackupClientes"] = true))
            {
                // The zip's name carries the minute: the first goes, so the one left is the second backup's.
                File.Delete(zip);
                Backup();
                zip = Directory.GetFiles(aplicativo.LocalSistema, "15_DB_ERP_Backup_*.zip").Single();
                Assert.True(File.Exists(Path.Combine(Programa.DadosStubs, "portal", "dropbox", "BackupsFila", Path.GetFileName(zip))));
                Assert.Equal(true, (bool)JObject.Parse(Programa.Recebido("backup_fim"))["Dropbox"]);
            }

            // A server error (the database is not there) is shown as a message.
            await provider.GetRequiredService<IAplicativoManager>().SalvarAplicativoAsync(aplicativo.Cod, "15-1", "ERP Loja", "2.0.0", aplicativo.LocalSistema, aplicativo.CodConfiguracaoServicoBanco, "NaoExiste", "ERP", "08:00|20:00", "");
            string mensagem = null;
            // The handler acts only on forms whose type name is MessageBoxForm: it keeps their
            // caption and answers OK so the dialog closes. mensagem stays null until then, and
            // that is what the wait below polls.
            using (Programa.Responder(f => { if (f.GetType().Name == "MessageBoxForm") { mensagem = f.Text; Programa.Clicar(f, DialogResult.OK); } }))
            {
                Programa.Controle<Button>(ucPrincipal, "fblIniciarBackupBanco").PerformClick();
                Programa.Esperar(() => mensagem != null, 30);
            }
            Assert.Equal("Erro", mensagem);
        });

        /// <summary>
        /// Backs up without zipping or sending, then checks three things. Old zips are pruned to
        /// the configured count, the .bak is queued as a task, and two rounds of the task queue
        /// first zip it and then send it.
        /// </summary>
        [Fact]
        public async Task BackupSemEnvio_GuardaOsZipsConfigurados_E_ATarefaInternaZipaEEnvia()
        {
            using var provider = Programa.Novo();
            var configuracao = provider.GetRequiredService<IConfiguracaoManager>();
            await configuracao.InitializeCacheAsync();
            // Sets 2 as the number of backups to keep, before the application is installed.
            configuracao.ConfiguracaoAtual.AtualizaConfiguracao(2, "");
            var aplicativo = await Programa.InstalacaoErp(provider);
            // Three old zips share the application's prefix, and their names sort in time order,
            // so the keep rule has an order to go by.
            foreach (var data in new[] { "202001010000", "202101010000", "202201010000" })
                File.WriteAllText(Path.Combine(aplicativo.LocalSistema, $"15_DB_ERP_Backup_{data}.zip"), "antigo");

            // With both flags false, the backup is left as a .bak and handed to the task queue
            // instead of being zipped here.
            await provider.GetRequiredService<IAplicativoManager>().GerarBackupDBAsync(aplicativo, false, false);

            // With 2 to keep, one old zip stays beside the new backup.
            Assert.Equal(new[] { "15_DB_ERP_Backup_202201010000.zip" }, Directory.GetFiles(aplicativo.LocalSistema, "*.zip").Select(Path.GetFileName));
            // Only the newest of the three old zips remains, so the new backup counts as one of
            // the 2. The backup itself is a single .bak, and some queued task must point at a file
            // of the same name.
            var bak = Directory.GetFiles(aplicativo.LocalSistema, "*.bak").Single();
            var tarefas = provider.GetRequiredService<ITarefaManager>();
            Assert.Contains(await tarefas.BuscarTodosAsync(), t => Path.GetFileName(t.Arquivo) == Path.GetFileName(bak));

            // The internal queue zips it, then sends it when due.
            await tarefas.ProcessarTarefasPendentesAsync();
            // After the first round the .bak is gone and a zip with the same base name exists. A
            // task named EnviarBackupBancoDadosSuporte is then waiting in the queue.
            Assert.False(File.Exists(bak));
            var zip = Path.ChangeExtension(bak, ".zip");
            Assert.True(File.Exists(zip));
            Assert.Contains(await tarefas.BuscarTodosAsync(), t => t.Funcao == "EnviarBackupBancoDadosSuporte");
            // The second round puts the zip in the ftp folder and leaves no task in the list.
            await tarefas.ProcessarTarefasPendentesAsync();
            Assert.True(File.Exists(Path.Combine(Programa.DadosStubs, "ftp", Path.GetFileName(zip))));
            Assert.Empty(await tarefas.BuscarTodosAsync());
        }

        /// <summary>
        /// Runs the three backup workers once on a freshly installed application and checks the
        /// zips, the sent file and the three saved dates. It then checks that a failing auxiliary
        /// backup leaves its date unset.
        /// </summary>
        [Fact]
        public async Task TimerDeBackup_FazOsBackupsDevidos_DaAuditoria_E_DosBancosAuxiliares()
        {
            using var provider = Programa.Novo();
            await provider.GetRequiredService<IConfiguracaoManager>().InitializeCacheAsync();
            var aplicativo = await Programa.InstalacaoErp(provider);
            var worker = provider.GetRequiredService<IMonitoramentoWorker>();

            // Never backed up: due at once (a backup over 48 hours old is forced).
            await worker.MonitorarBackupDBWorkerAsync();
            await worker.MonitorarBackupDBAuditoriaWorkerAsync();
            await worker.MonitorarBackupBancosAuxiliaresAsync();

            // The application backup and the msdb and master backups all end as zips in the
            // application's system folder.
            var zips = Directory.GetFiles(aplicativo.LocalSistema, "*.zip").Select(Path.GetFileName).ToList();
            Assert.Contains(zips, z => z.StartsWith("15_DB_ERP_Backup_"));
            Assert.Contains(zips, z => z.StartsWith("DB_msdb_Backup_"));
            Assert.Contains(zips, z => z.StartsWith("DB_master_Backup_"));
            Assert.True(File.Exists(Path.Combine(Programa.DadosStubs, "ftp", zips.First(z => z.StartsWith("15_DB_ERP_Backup_")))));
            // The dates are read back through BuscarPorCodAsync, so they must have been saved, not
            // only set on an object in memory.
            var salvo = await provider.GetRequiredService<IAplicativoManager>().BuscarPorCodAsync(aplicativo.Cod);
            Assert.Equal(DateTime.Today, salvo.DataBackupDB.Date);
            Assert.Equal(DateTime.Today, salvo.DataBackupDBAuditoria.Date);
            Assert.Equal(DateTime.Today, (await provider.GetRequiredService<IConfiguracaoServicoBancoManager>().BuscarPorCodAsync(salvo.CodConfiguracaoServicoBanco)).DataBackupBancosAux.Date);

            // Both auxiliary backups failing leaves them due.
            var semPasta = new Entidades.ConfiguracaoServicoBanco("/tmp/nao-existe-" + Guid.NewGuid().ToString("N"), Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql);
            await provider.GetRequiredService<IConfiguracaoServicoBancoManager>().GerarBackupBancosAuxiliaresAsync(semPasta);
            Assert.Equal(DateTime.MinValue, semPasta.DataBackupBancosAux);
        }

        /// <summary>
        /// Checks AgendamentoHelper.DeveExecutarTarefaAgendada with hours placed relative to now, a
        /// last run date, a limit in hours and a window in hours.
        /// </summary>
        [Fact]
        public void Agendamento_BackupNaJanelaDaHora_ForcadoApos48Horas_ManutencaoNunca()
        {
            // Hora gives the clock time a number of hours from now in HH:mm, so each case is
            // placed relative to the current time.
            string Hora(int horas) => DateTime.Now.AddHours(horas).ToString("HH:mm");
            var agora = DateTime.Now;

            // The slot one hour ago came after the run three hours ago and lies inside the 6-hour
            // window, so a run is due even though the other slot is 5 hours ahead.
            Assert.True(UtilMivilin.AgendamentoHelper.DeveExecutarTarefaAgendada(new[] { Hora(5), Hora(-1) }, agora.AddHours(-3), 48, 6));
            // The slot one hour ago was already covered by the run ten minutes ago, so nothing is
            // due.
            Assert.False(UtilMivilin.AgendamentoHelper.DeveExecutarTarefaAgendada(new[] { Hora(-1) }, agora.AddMinutes(-10), 48, 6));
            // The slot seven hours ago came after the run ten hours ago but lies outside the
            // 6-hour window, so it is not due.
            Assert.False(UtilMivilin.AgendamentoHelper.DeveExecutarTarefaAgendada(new[] { Hora(-7) }, agora.AddHours(-10), 48, 6));
            // No slot has been reached, but 49 hours since the last run is over the 48-hour limit,
            // so the run is forced.
            Assert.True(UtilMivilin.AgendamentoHelper.DeveExecutarTarefaAgendada(new[] { Hora(2) }, agora.AddHours(-49), 48, 6));
            // With 0 as the limit, 30 days without a run force nothing, and the slot 2 hours ahead
            // is not due yet, so the result is false.
            Assert.False(UtilMivilin.AgendamentoHelper.DeveExecutarTarefaAgendada(new[] { Hora(2) }, agora.AddDays(-30), 0, 6));
            Assert.False(UtilMivilin.AgendamentoHelper.DeveExecutarTarefaAgendada(new[] { "" }, DateTime.MinValue, 48, 6));
        }

        /// <summary>
        /// Makes the backup fail for lack of space and checks that the first failure sends one
        /// email and a second failure sends none.
        /// </summary>
        [Fact]
        public async Task BackupSemEspaco_AvisaOSuporteUmaVezPorEmail()
        {
            using var provider = Programa.Novo();
            await provider.GetRequiredService<IConfiguracaoManager>().InitializeCacheAsync();
            var aplicativo = await Programa.InstalacaoErp(provider);
            var caixa = Path.Combine(Programa.DadosStubs, "portal", "email");
            // Counts the files in the email folder and takes a missing folder as zero, so the
            // count taken before the test is valid either way.
            int Emails() => Directory.Exists(caixa) ? Directory.GetFiles(caixa).Length : 0;
            var antes = Emails();
            var espaco = Path.Combine(Programa.DadosStubs, "sqlserver", "espaco_livre.txt");
            // Writing 1 into espaco_livre.txt is what makes the backup fail here. The finally
            // block deletes the file so that later tests back up normally.
            File.WriteAllText(espaco, "1");
            try
            {
                var aplicativos = provider.GetRequiredService<IAplicativoManager>();
                // The failure reaches the caller as a SqlException with error number 112.
                var erro = await Assert.ThrowsAsync<SqlException>(() => aplicativos.GerarBackupDBAsync(aplicativo, false, false));
                Assert.Equal(112, erro.Number);
                Assert.Equal(antes + 1, Emails());
                // The newest email is taken to be the last file by name, and it must name the
                // support address.
                Assert.Contains("suporte@suporte.example", File.ReadAllText(Directory.GetFiles(caixa).OrderBy(f => f).Last()));

                // A second failure throws again but leaves the count at one more than before, so
                // the notice goes out only once.
                await Assert.ThrowsAsync<SqlException>(() => aplicativos.GerarBackupDBAsync(aplicativo, false, false));
                Assert.Equal(antes + 1, Emails());
            }
            finally
            {
                File.Delete(espaco);
            }
        }

        /// <summary>
        /// Processes the portal's queue of client backups. The Dropbox entry is moved within
        /// Dropbox and gets a shared link, and the folder entry is moved from the received folder
        /// to the backup folder and copied to the copy folder. The expired entry is deleted and
        /// reported, and the queue file ends empty.
        /// </summary>
        [Fact]
        public async Task FilaDeBackupsDosClientes_MoveNoDropbox_CopiaLocal_E_ExcluiOsVencidos()
        {
            using var provider = Programa.Novo();
            var configuracao = provider.GetRequiredService<IConfiguracaoManager>();
            await configuracao.InitializeCacheAsync();
            configuracao.ConfiguracaoAtual.MonitoraBackupServidorFTP = true;
            var portal = Path.Combine(Programa.DadosStubs, "portal");
            // A GUID names this run's own temporary folder, which gets received, backup and copy
            // subfolders.
            var pasta = Path.Combine(Path.GetTempPath(), "fila-" + Guid.NewGuid().ToString("N"));
            foreach (var sub in new[] { "recebido", "backup", "copia" })
                Directory.CreateDirectory(Path.Combine(pasta, sub));
            Directory.CreateDirectory(Path.Combine(portal, "dropbox", "BackupsFila"));
            File.WriteAllText(Path.Combine(portal, "dropbox", "BackupsFila", "7_DB.zip"), "dropbox");
            File.WriteAllText(Path.Combine(pasta, "recebido", "8_DB.zip"), "ftp");
            File.WriteAllText(Path.Combine(pasta, "backup", "9_DB.zip"), "vencido");
            // The queue file lists entry 7 in Dropbox and entry 8 with folder paths.
            // backup_excluir.json lists entry 9, with a date, to be deleted from its backup
            // folder.
            File.WriteAllText(Path.Combine(portal, "backup_fila.json"), new JArray(
                new JObject { ["Cod"] = 7, ["NomeArquivo"] = "7_DB.zip", ["Dropbox"] = true },
                new JObject { ["Cod"] = 8, ["NomeArquivo"] = "8_DB.zip", ["Dropbox"] = false, ["DiretorioBackupRecebido"] = pasta + "/recebido", ["DiretorioBackup"] = pasta + "/backup", ["DiretorioBackupCopia"] = pasta + "/copia" }).ToString());
            File.WriteAllText(Path.Combine(portal, "backup_excluir.json"), new JArray(
                new JObject { ["CodClienteAplicativoBackup"] = 9, ["NomeArquivo"] = "9_DB.zip", ["DiretorioBackup"] = pasta + "/backup", ["Data"] = "2026-01-01T00:00:00" }).ToString());

            using (Programa.Portal(p => p["Dropbox"]["DropboxEnviarBackupClientes"] = true))
                await provider.GetRequiredService<IMonitoramentoWorker>().MonitorarFilaBackupClientesWorkerAsync();

            Assert.True(File.Exists(Path.Combine(portal, "dropbox", "Backups", "7_DB.zip")));
            // The last two backup_arquivo_copiado records are taken, and Single on each code
            // requires one record for 7 and one for 8 among them. Entry 8, which is not in
            // Dropbox, has an empty shared link.
            var copiados = Programa.Recebidos("backup_arquivo_copiado").Reverse().Take(2).Select(JObject.Parse).ToList();
            var copiado = copiados.Single(c => (int)c["Cod"] == 7);
            Assert.Equal("", (string)copiados.Single(c => (int)c["Cod"] == 8)["DropboxSharedLink"]);
            // The shared link of entry 7 is fetched over HTTP and must serve the text written into
            // that zip, dropbox.
            Assert.Equal("dropbox", await new System.Net.Http.HttpClient().GetStringAsync((string)copiado["DropboxSharedLink"]));
            Assert.True(File.Exists(Path.Combine(pasta, "backup", "8_DB.zip")) && File.Exists(Path.Combine(pasta, "copia", "8_DB.zip")));
            Assert.False(File.Exists(Path.Combine(pasta, "recebido", "8_DB.zip")));
            Assert.False(File.Exists(Path.Combine(pasta, "backup", "9_DB.zip")));
            Assert.Equal("9", Programa.Recebido("backup_arquivo_excluido").Trim('"'));
            // Line breaks and spaces are removed, so only the empty array is compared and not the
            // file's formatting.
            Assert.Equal("[]", File.ReadAllText(Path.Combine(portal, "backup_fila.json")).Replace("\n", "").Replace(" ", ""));

            // The queue is looked at once a minute.
            File.WriteAllText(Path.Combine(pasta, "recebido", "10_DB.zip"), "ftp");
            File.WriteAllText(Path.Combine(portal, "backup_fila.json"), new JArray(
                new JObject { ["Cod"] = 10, ["NomeArquivo"] = "10_DB.zip", ["Dropbox"] = false, ["DiretorioBackupRecebido"] = pasta + "/recebido", ["DiretorioBackup"] = pasta + "/backup", ["DiretorioBackupCopia"] = pasta + "/copia" }).ToString());
            // A new folder entry written right after the first run stays in the received folder
            // when the worker is run again at once.
            await provider.GetRequiredService<IMonitoramentoWorker>().MonitorarFilaBackupClientesWorkerAsync();
            Assert.True(File.Exists(Path.Combine(pasta, "recebido", "10_DB.zip")));
        }
    }
}
