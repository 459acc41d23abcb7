using Microsoft.Extensions.DependencyInjection;
using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Interfaces;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Mivilin.Tests
{
    public class AtualizacaoTests
    {
        /// <summary>
        /// The ERP installation, on the sample database, in a folder of its own that holds a system
        /// (Web.config and Bin), with its update web service on the portal stand-in.
        /// </summary>
        private static async Task<(Entidades.Aplicativo, string)> InstalacaoComSistema(ServiceProvider provider)
        {
            await provider.GetRequiredService<IConfiguracaoManager>().InitializeCacheAsync();
            var aplicativo = await Programa.InstalacaoErp(provider);
            // A new GUID-named temp folder per call, so runs never share a system folder; the
            // tests that use it delete it at their end.
            var sistema = Path.Combine(Path.GetTempPath(), "erp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(sistema, "Bin"));
            File.WriteAllText(Path.Combine(sistema, "Web.config"), "antigo");
            // Serial 15-1 and version 2.0.0 matter later: the online test expects 15-1 in the
            // portal's version notice, and 2.0.0 sits below the 2.1.0 the portal offers.
            await provider.GetRequiredService<IAplicativoManager>().SalvarAplicativoAsync(aplicativo.Cod, "15-1", "ERP Loja", "2.0.0", sistema,
                aplicativo.CodConfiguracaoServicoBanco, "ERP", "ERP", "08:00", Programa.UrlWebService);
            return (aplicativo, sistema);
        }

        /// <summary>The user's reason for an update: on demand.</summary>
        private static void PorDemanda(frmMotivoAtualizacao motivo)
        {
            Programa.Controle<RadioButton>(motivo, "rblAtualizacaoDemanda").Checked = true;
            Programa.Controle<Button>(motivo, "fblOK").PerformClick();
        }

        [Fact]
        public async Task AtualizarBanco_SoAOperacaoAntigaResponde_OProgramaGravaAVersao()
        {
            using var provider = Programa.Novo();
            var aplicativo = await Programa.InstalacaoErp(provider);
            aplicativo.URLWebServiceAtualizacao = Programa.UrlWebService;
            // Ticks modulo 1000 gives "3.0" to "3.999" (ticks ending in 427 give "3.427"), so the
            // stored VersaoAtual most likely differs from any earlier run's and proves this run
            // wrote it.
            var versao = "3." + DateTime.Now.Ticks % 1000;
            var servico = provider.GetRequiredService<IAtualizacaoAplicativoService>();

            // The portal option holds only inside this using block, so only this call meets a
            // service that lacks the newer operation.
            using (Programa.Portal(p => p["SoapSomenteAntigo"] = true))
                await servico.AtualizarBancoDados(aplicativo, versao, false);

            // Reverse then Take(2) yields the last two recorded calls, newest first. The expected
            // order therefore means AtualizarNew was tried first and Atualizar was the fallback
            // that answered.
            var chamadas = Programa.Recebidos("ws_atualizacao").Reverse().Take(2).Select(JObject.Parse).ToList();
            Assert.Equal(new[] { "Atualizar", "AtualizarNew" }, chamadas.Select(c => (string)c["Operacao"]));
            var erp = new Infraestrutura.Repositorio.MOD_DB(Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql, "ERP");
            // The version is read straight from the ERP database's configuration row with key "1",
            // not through the service, to show the program itself stored it.
            Assert.Equal(versao, await erp.PegaCampoAsync("TAB_ConfiguradorGeral", "VersaoAtual", "1"));

            aplicativo.URLWebServiceAtualizacao = "";
            // With the URL blanked, the same call must fail with a business-rule exception before
            // any web service is reached.
            var erro = await Assert.ThrowsAsync<Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException>(() => servico.AtualizarBancoDados(aplicativo, versao, false));
            Assert.Equal("WebService de Atualização não configurado.", erro.Message);
        }

        [Fact]
        public void AtualizacaoPorArquivo_VersaoDoNome_E_DataNovaSemOWebServiceDoBanco() => Programa.NaTela(async () =>
        {
            using var provider = Programa.Novo();
            var (aplicativo, sistema) = await InstalacaoComSistema(provider);
            var aplicativos = provider.GetRequiredService<IAplicativoManager>();
            var servico = provider.GetRequiredService<IAtualizacaoAplicativoService>();

            var semVersao = Path.Combine(Path.GetTempPath(), "ERP-sem-versao.zip");
            // The 2.1.0 zip under a name with no bracketed version, so only the name can make the
            // update fail.
            File.Copy(Path.Combine(Programa.DadosStubs, "portal", "versoes", "1", "[2.1.0]ERP.zip"), semVersao, true);
            var erro = await Assert.ThrowsAnyAsync<Exception>(() => servico.AtualizarAplicativo(aplicativo.Cod, null, false, UtilMivilin.MotivoAtualizacao.AtualizacaoPorDemanda, semVersao));
            Assert.Contains("Não foi possível identificar a versão do arquivo local.", erro.Message);

            // A seven-part version dated after 2023-06-06 14:00: the files are copied and the system
            // updates its own database, so the update web service is not called.
            var arquivo = Path.Combine(Path.GetTempPath(), "[2024.01.10.10.00.00.00001]ERP.zip");
            // Same content under a seven-part version name: the files installed are 2.1.0's, yet
            // the version recorded must be the one in the name.
            File.Copy(semVersao, arquivo, true);
            // Counts as zero while the portal has written no call file yet, so the counts before
            // and after can be compared.
            int ChamadasWebService() => File.Exists(Path.Combine(Programa.DadosStubs, "portal", "recebido", "ws_atualizacao.jsonl")) ? Programa.Recebidos("ws_atualizacao").Count() : 0;
            var chamadas = ChamadasWebService();
            var principal = provider.GetRequiredService<ucPrincipal>();
            Programa.PararTimers(principal);
            using var frm = provider.GetRequiredService<frmPrincipal>();
            frm.Show();
            Programa.Escolher(principal, aplicativo.Cod);
            // The user picks the zip in the file dialog (Mono's), gives the reason and does not back up again.
            using (Programa.Responder(tela =>
            {
                // Mono's file dialog is found by its full type name. The path goes into the plain
                // ComboBox (exact type, still empty) and Open is clicked.
                if (tela.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm")
                {
                    tela.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = arquivo;
                    tela.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                }
                else if (tela is frmMotivoAtualizacao motivo)
                    PorDemanda(motivo);
                else if (tela.GetType().Name == "MessageBoxForm")
                    Programa.Clicar(tela, DialogResult.No);
            }))
            {
                Programa.Controle<Button>(principal, "fblAtualizarAplicacaoArquivo").PerformClick();
                // The label change is the signal that the whole update, run from the button click,
                // has finished.
                Programa.Esperar(() => Programa.Controle<Label>(principal, "lblVersaoAtual").Text == "2024.01.10.10.00.00.00001", 60);
            }

            Assert.Equal("ERP 2.1.0", File.ReadAllText(Path.Combine(sistema, "bin", "ERP.dll")));
            Assert.Equal("2024.01.10.10.00.00.00001", (await aplicativos.BuscarPorCodAsync(aplicativo.Cod)).VersaoSistema);
            // An unchanged count shows the update web service was never called for a version dated
            // after the cut-off.
            Assert.Equal(chamadas, ChamadasWebService());
            Directory.Delete(sistema, true);
        });

        [Fact]
        public void AtualizacaoOnline_PelaTela_EscolheVersaoEMotivo_BaixaDescompactaInstalaEInformaOPortal() => Programa.NaTela(async () =>
        {
            using var provider = Programa.Novo();
            var (aplicativo, sistema) = await InstalacaoComSistema(provider);
            var aplicativos = provider.GetRequiredService<IAplicativoManager>();
            var principal = provider.GetRequiredService<ucPrincipal>();
            Programa.PararTimers(principal);
            using var frm = provider.GetRequiredService<frmPrincipal>();
            frm.Show();
            // Removing an earlier download forces this run to download the zip from the portal
            // again.
            if (File.Exists(Path.Combine(UtilMivilin.FilePaths.DiretorioDownload, "[2.1.0]ERP.zip")))
                File.Delete(Path.Combine(UtilMivilin.FilePaths.DiretorioDownload, "[2.1.0]ERP.zip"));
            Programa.Escolher(principal, aplicativo.Cod);

            // The user picks the offered version, gives the reason and does not back up again.
            using (Programa.Responder(tela =>
            {
                if (tela is frmAplicativoVersoes versoes)
                {
                    var grade = Programa.Controle<DataGridView>(versoes, "dgdVersoes");
                    // The portal must offer exactly one version, 2.1.0, which is then selected and
                    // installed.
                    Assert.Equal("2.1.0", grade.Rows.Cast<DataGridViewRow>().Single().Cells[0].Value);
                    grade.Rows[0].Selected = true;
                    Programa.Controle<Button>(versoes, "fblAtualizar").PerformClick();
                }
                else if (tela is frmMotivoAtualizacao motivo)
                    PorDemanda(motivo);
                else if (!(tela is frmPrincipal || tela is frmDownloadFile))
                    Programa.Clicar(tela, DialogResult.No);
            }))
            {
                Programa.Controle<Button>(principal, "fblAtualizarAplicacao").PerformClick();
                Programa.Esperar(() => Programa.Controle<Label>(principal, "lblVersaoAtual").Text == "2.1.0", 60);
            }

            Assert.Equal("ERP 2.1.0", File.ReadAllText(Path.Combine(sistema, "bin", "ERP.dll")));
            Assert.Equal("2.1.0", (await aplicativos.BuscarPorCodAsync(aplicativo.Cod)).VersaoSistema);
            // The portal's version notice must carry the serial and version that
            // InstalacaoComSistema saved.
            var informado = JArray.Parse(Programa.Recebido("versao"))[0];
            Assert.Equal("15-1", (string)informado["Serial"]);
            Assert.Equal("2.1.0", (string)informado["Versao"]);
            Directory.Delete(sistema, true);
        });

        /// <summary>The processes running an executable of that folder, by their command line.</summary>
        private static int[] Processos(string pasta) => Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(p => p.All(char.IsDigit))
            .Where(p => { try { return File.ReadAllText($"/proc/{p}/cmdline").Contains(pasta + "/"); } catch (IOException) { return false; } })
            .Select(int.Parse).ToArray();

        [Fact]
        public void AutoAtualizacao_ReiniciaDaCopiaEmOldVersion_DescompactaAVersaoNova_E_ReiniciaOPrograma()
        {
            using var provider = Programa.Novo();
            var pasta = Path.Combine(Path.GetTempPath(), "mivilin-auto-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            // Works on a private copy of the built Mivilin output, so the self-update may
            // overwrite and restart it freely.
            foreach (var arquivo in Directory.GetFiles(Path.Combine(Programa.Pasta, "..", "..", "..", "..", "..", "006_Mivilin", "bin", "Debug", "net48")))
                File.Copy(arquivo, Path.Combine(pasta, Path.GetFileName(arquivo)));
            // Version 9.9.9 for application 11 holds only novo.txt; that file appearing in the
            // folder proves the zip was unpacked there.
            var versao = Path.Combine(Programa.DadosStubs, "portal", "versoes", "11", "[9.9.9]Mivilin.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(versao));
            using (var zip = new Ionic.Zip.ZipFile())
            {
                zip.AddEntry("novo.txt", "9.9.9");
                zip.Save(versao);
            }
            try
            {
                var primeiro = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", $"\"{pasta}/Mivilin.exe\"") { UseShellExecute = false, WorkingDirectory = pasta });
                // The tasks timer's first cycle (30 s) finds 9.9.9: the copy in Old_Version takes over, unzips into the folder and starts Mivilin.exe again.
                Programa.Esperar(() => File.Exists(Path.Combine(pasta, "novo.txt")) && Processos(pasta).Any(p => p != primeiro.Id && File.ReadAllText($"/proc/{p}/cmdline").Contains("Mivilin.exe")), 150);
                // The first process must have ended, handing over to the Old_Version copy.
                Assert.True(primeiro.HasExited);
                // The restarted program's Configuracao.xml must now hold the new version.
                Assert.Contains("<Versao>9.9.9</Versao>", File.ReadAllText(Path.Combine(pasta, "Configuracao.xml")));
            }
            finally
            {
                // Runs even on failure, killing every process still started from the folder and
                // removing the 9.9.9 zip so later tests are not offered it.
                foreach (var processo in Processos(pasta))
                    System.Diagnostics.Process.GetProcessById(processo).Kill();
                File.Delete(versao);
            }
        }
    }
}
