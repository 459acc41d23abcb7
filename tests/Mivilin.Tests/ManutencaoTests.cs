/*
 * Tests database maintenance: the maintenance screen, multi-step SQL that must be undone as a
 * whole, the index and identity-cache workers, tasks sent by the portal and the cleanup of
 * temporary files. Most tests build a provider with Programa.Novo and install the ERP application.
 * They then check the ERP database through MOD_DB queries, portal calls through Programa.Recebido,
 * and dates read back through IAplicativoManager.
 */
using Microsoft.Extensions.DependencyInjection;
using Mivilin.Infraestrutura.Repositorio;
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
    public class ManutencaoTests
    {
        /// <summary>
        /// A new MOD_DB for the ERP database on each read, using the same server and login as the
        /// installation.
        /// </summary>
        private static MOD_DB Erp => new MOD_DB(Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql, "ERP");

        /// <summary>
        /// Turns AUTO_CLOSE on for ERP, runs maintenance from the screen, and checks that it is off
        /// again, that no index is fragmented, that the portal got the serial and that the date was
        /// saved. It then checks the clear button and the error dialog for a missing SQL server
        /// entry.
        /// </summary>
        [Fact]
        public void TelaDeManutencao_DesligaAutoClose_RecriaIndices_ReduzLog_E_AvisaOPortal() => Programa.NaTela(async () =>
        {
            using var provider = Programa.Novo();
            await provider.GetRequiredService<IConfiguracaoManager>().InitializeCacheAsync();
            var aplicativo = await Programa.InstalacaoErp(provider);
            // AUTO_CLOSE is turned on first, so the assert below can only pass if the maintenance
            // turns it off.
            await Erp.ExecutaSQLAsync("ALTER DATABASE [ERP] SET AUTO_CLOSE ON");
            Programa.PararTimers(provider.GetRequiredService<ucPrincipal>());
            using var frm = provider.GetRequiredService<frmPrincipal>();
            frm.Show();
            var tela = provider.GetRequiredService<ucManutencao>();
            // The maintenance screen is opened through the main form's button before its
            // application is chosen.
            Programa.Controle<Button>(frm, "fblManutencao").PerformClick();
            Programa.Escolher(tela, aplicativo.Cod);

            Programa.Controle<Button>(tela, "fblIniciar").PerformClick();
            var log = Programa.Controle<TextBox>(tela, "txtLogManutencaoBanco");
            Programa.Esperar(() => log.Text.Contains("Processo concluído com sucesso"), 30);

            Assert.Equal(0, (await Erp.GeraTabelaAsync("SELECT name, is_auto_close_on FROM sys.databases WHERE is_auto_close_on = 1 AND name = @BancoNome", new { BancoNome = "ERP" })).Rows.Count);
            var indices = await Erp.GeraTabelaAsync("SELECT * FROM sys.dm_db_index_physical_stats(DB_ID(), NULL, NULL, NULL, 'LIMITED')");
            // Every index row from the LIMITED scan must report 0 fragmentation after maintenance.
            Assert.All(indices.Rows.Cast<System.Data.DataRow>(), r => Assert.Equal(0.0, Convert.ToDouble(r["avg_fragmentation_in_percent"])));
            Assert.Equal("15-1", Programa.Recebido("manutencaobanco"));
            Assert.Equal(DateTime.Today, (await provider.GetRequiredService<IAplicativoManager>().BuscarPorCodAsync(aplicativo.Cod)).DataManutencaoDB.Date);

            Programa.Controle<Button>(tela, "fblLimpar").PerformClick();
            Programa.Esperar(() => log.Text.Length == 0);

            // An error that is no business rule (the installation's SQL server entry is gone) is shown.
            await provider.GetRequiredService<IConfiguracaoServicoBancoManager>().ExcluirPorCodAsync(aplicativo.CodConfiguracaoServicoBanco);
            string mensagem = null;
            using (Programa.Responder(f =>
            {
                if (f.GetType().Name != "MessageBoxForm") return;
                // The caption and the dialog's private msgbox_text field are joined with a colon.
                // If the field is absent, ?. gives null and only the caption and colon remain.
                mensagem = f.Text + ": " + f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(f);
                Programa.Clicar(f, DialogResult.OK);
            }))
            {
                Programa.Controle<Button>(tela, "fblIniciar").PerformClick();
                Programa.Esperar(() => mensagem != null);
            }
            Assert.StartsWith("Erro: Não foi configurado a Configuração do serviço de Banco", mensagem);
        });

        /// <summary>
        /// The first step succeeds and the second names a missing table. The exception must come
        /// out, and VersaoAtual must be unchanged, so the first step's change is undone along with
        /// the second.
        /// </summary>
        [Fact]
        public async Task VariasEtapas_UmaEtapaQueFalhaDesfazTodas()
        {
            var antes = await Erp.PegaCampoAsync("TAB_ConfiguradorGeral", "VersaoAtual", "1");
            await Assert.ThrowsAsync<SqlException>(() => Erp.VariasEtapasSQLAsync(new List<string> { "Update TAB_ConfiguradorGeral Set VersaoAtual = 'x'", "Update TabelaQueNaoExiste Set A = 1" }));
            Assert.Equal(antes, await Erp.PegaCampoAsync("TAB_ConfiguradorGeral", "VersaoAtual", "1"));
            // The error of a step after one that returns rows, and a step after a line comment.
            await Assert.ThrowsAsync<SqlException>(() => Erp.VariasEtapasSQLAsync(new List<string> { "Update TAB_ConfiguradorGeral Set VersaoAtual = 'x'", "Select VersaoAtual From TAB_ConfiguradorGeral", "Update TabelaQueNaoExiste Set A = 1" }));
            // Here the first step ends in a -- comment, and the failing step after it must still
            // run and fail rather than be swallowed by that comment.
            await Assert.ThrowsAsync<SqlException>(() => Erp.VariasEtapasSQLAsync(new List<string> { "Update TAB_ConfiguradorGeral Set VersaoAtual = 'x' -- versão", "Update TabelaQueNaoExiste Set A = 1" }));
            // After the two other failing runs, the value is still the one read at the start.
            Assert.Equal(antes, await Erp.PegaCampoAsync("TAB_ConfiguradorGeral", "VersaoAtual", "1"));
        }

        [Fact]
        public async Task TimerDeIndices_ManutencaoNaHoraConfigurada_E_ProcedimentoDeIdentityCache()
        {
            using var provider = Programa.Novo();
            var configuracao = provider.GetRequiredService<IConfiguracaoManager>();
            await configuracao.InitializeCacheAsync();
            // The maintenance hour is set to one hour before now, so the worker finds maintenance
            // due on this run.
            configuracao.ConfiguracaoAtual.AtualizaConfiguracao(null, DateTime.Now.AddHours(-1).ToString("HH:mm"));
            var aplicativo = await Programa.InstalacaoErp(provider);
            var worker = provider.GetRequiredService<IMonitoramentoWorker>();

            await worker.MonitorarIndicesWorkerAsync();
            Assert.Equal(DateTime.Today, (await provider.GetRequiredService<IAplicativoManager>().BuscarPorCodAsync(aplicativo.Cod)).DataManutencaoDB.Date);
            Assert.Equal("15-1", Programa.Recebido("manutencaobanco"));

            // The identity cache worker must leave a procedure named DisableIdentityCache in
            // master.
            await worker.MonitorarIdentityCacheWorkerAsync();
            var master = new MOD_DB(Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql, "master");
            Assert.Equal("DisableIdentityCache", await master.PegaCampoAsync("sys.procedures", "name", "", "WHERE name = 'DisableIdentityCache'"));
        }

        /// <summary>
        /// Runs the portal task worker over five tasks and checks what each one left behind.
        /// </summary>
        [Fact]
        public async Task TarefasDoPortal_CadaTipoExecutado_E_ConcluidoOuAlteradoComOErro()
        {
            using var provider = Programa.Novo();
            await provider.GetRequiredService<IConfiguracaoManager>().InitializeCacheAsync();
            var aplicativo = await Programa.InstalacaoErp(provider);
            var fila = Path.Combine(Programa.DadosStubs, "portal", "tarefas.json");
            // Tasks 1 to 4 are for serial 15-1 (backup, maintenance, backup hours and an update to
            // 2.1.0), and task 5 is for serial 99-1.
            File.WriteAllText(fila, new JArray(
                new JObject { ["Cod"] = 1, ["Serial"] = "15-1", ["Tarefa"] = "FazerBackup" },
                new JObject { ["Cod"] = 2, ["Serial"] = "15-1", ["Tarefa"] = "FazerManutencaoBanco" },
                new JObject { ["Cod"] = 3, ["Serial"] = "15-1", ["Tarefa"] = "PeriodicidadeBackup", ["Mensagem"] = "09:00|21:00" },
                new JObject { ["Cod"] = 4, ["Serial"] = "15-1", ["Tarefa"] = "Atualizar", ["VersaoAtualizar"] = new JObject { ["Versao"] = "2.1.0" } },
                new JObject { ["Cod"] = 5, ["Serial"] = "99-1", ["Tarefa"] = "FazerBackup" }).ToString());

            await provider.GetRequiredService<IMonitoramentoWorker>().MonitorarTarefasPortalWorkerAsync();

            // Done tasks are concluded; the update without a reason fails and is altered with the error.
            var restantes = JArray.Parse(File.ReadAllText(fila));
            // Only tasks 4 and 5 remain, in that order, so task 5, for the other serial, is left
            // as it was written. Task 4 now carries text in Mensagem.
            Assert.Equal(new long[] { 4, 5 }, restantes.Select(t => (long)t["Cod"]));
            Assert.False(string.IsNullOrEmpty((string)restantes[0]["Mensagem"]));
            var salvo = await provider.GetRequiredService<IAplicativoManager>().BuscarPorCodAsync(aplicativo.Cod);
            // The backup hours from task 3 are saved, and task 1's backup is zipped and found in
            // the ftp folder.
            Assert.Equal("09:00|21:00", salvo.HorasBackupBancoDados);
            var zip = Directory.GetFiles(aplicativo.LocalSistema, "15_DB_ERP_Backup_*.zip").Single();
            Assert.True(File.Exists(Path.Combine(Programa.DadosStubs, "ftp", Path.GetFileName(zip))));
            // Empties the queue file so other tests start without these tasks.
            File.WriteAllText(fila, "[]");
        }

        /// <summary>
        /// Builds an installation tree in a temporary folder, runs the cleanup, and checks what is
        /// removed and what is kept.
        /// </summary>
        [Fact]
        public async Task LimpezaDeTemporarios_ApagaOsAntigos_E_GuardaOMesAtual()
        {
            using var provider = Programa.Novo();
            var raiz = Path.Combine(Path.GetTempPath(), "inst-" + Guid.NewGuid().ToString("N"));
            var sistema = Path.Combine(raiz, "erp");
            var consulta = Path.Combine(raiz, "NFe", "Assinadas", "Lotes", "StatusServico", "Consulta");
            // Consulta gets an old month folder, the current month's folder and a folder whose
            // name is not a month. The system folder gets a temp subtree, and Download gets a
            // folder and a versioned zip.
            foreach (var pasta in new[] { Path.Combine(consulta, "202001"), Path.Combine(consulta, DateTime.Now.ToString("yyyyMM")), Path.Combine(consulta, "outros"),
                Path.Combine(sistema, "arquivos", "temp", "sub"), Path.Combine(raiz, "Download", "velha") })
                Directory.CreateDirectory(pasta);
            File.WriteAllText(Path.Combine(raiz, "NFe", "lote.zip"), "z");
            File.WriteAllText(Path.Combine(sistema, "arquivos", "temp", "a.txt"), "t");
            File.WriteAllText(Path.Combine(raiz, "Download", "[2.0]ERP.zip"), "v");
            File.WriteAllText(Path.Combine(sistema, "Web.config"), "c");
            // The SQL server entry takes raiz as its folder, and the second save gives the
            // application sistema as its system folder, so both roots of the tree are known to the
            // cleanup.
            await provider.GetRequiredService<IConfiguracaoServicoBancoManager>().SalvarConfiguracaoBancoAsync(0, raiz, Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql);
            await provider.GetRequiredService<IAplicativoManager>().SalvarAplicativoAsync(0, "16-1", "ERP 2", "2.0.0", sistema, 1, "ERP", "ERP", "", "");

            await provider.GetRequiredService<IArquivosTemporariosService>().ExecutarLimpezaAsync();

            // Folder 202001 is removed while the current month and outros stay. The zip in NFe
            // goes, temp and Download are emptied, and Web.config is kept.
            Assert.False(Directory.Exists(Path.Combine(consulta, "202001")), "202001");
            Assert.True(Directory.Exists(Path.Combine(consulta, DateTime.Now.ToString("yyyyMM"))));
            Assert.True(Directory.Exists(Path.Combine(consulta, "outros")));
            Assert.False(File.Exists(Path.Combine(raiz, "NFe", "lote.zip")), "lote.zip");
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(sistema, "arquivos", "temp")));
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(raiz, "Download")));
            Assert.True(File.Exists(Path.Combine(sistema, "Web.config")));
            // Deletes the temporary tree.
            Directory.Delete(raiz, true);
        }
    }
}
