/*
 * Checks the background reports against the sample ERP database on SQL Server: contacts sent in
 * batches, the newest build published as a zip, monthly sales movement, and a single support email
 * about price-update rules. Each test builds a fresh container with Programa.Novo and registers
 * the server and the installation with InstalacaoErp. It then calls the service directly and reads
 * the results back from the JSON lines recorded under the portal's recebido folder, from the
 * database, or from files. Novo clears that folder, so the recorded sends hold only the current
 * test's calls.
 */
using Microsoft.Extensions.DependencyInjection;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.Infraestrutura.Servicos;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Mivilin.Tests
{
    /// <summary>The background reports to the portal, with the sample ERP database.</summary>
    public class RelatoriosTests
    {
        /// <summary>
        /// A new MOD_DB is built on each access, always on database ERP with Programa's server and
        /// login.
        /// </summary>
        private static MOD_DB Erp => new MOD_DB(Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql, "ERP");

        /// <summary>
        /// Parses the last body sent on the route as a JSON array. Recebido throws if the route got
        /// no call during the test.
        /// </summary>
        private static JArray UltimoEnvio(string nome) => JArray.Parse(Programa.Recebido(nome));

        [Fact]
        public async Task Contatos_TrintaPorVez_MarcadosComoEnviados()
        {
            // Clears the sent mark on every client, but only when the column exists. It runs
            // before Novo, so each client starts unsent.
            await Erp.ExecutaSQLAsync("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'TAB_Clientes' AND COLUMN_NAME = 'JalritorEnvioContato') BEGIN Update TAB_Clientes Set JalritorEnvioContato = NULL END");
            using var provider = Programa.Novo();
            await Programa.InstalacaoErp(provider);
            var servico = provider.GetRequiredService<IContatoClienteService>();
            var arquivo = Path.Combine(Programa.DadosStubs, "portal", "recebido", "contato.jsonl");
            // Counts the recorded calls, and gives 0 while the file is missing because no call has
            // been made yet.
            int Envios() => File.Exists(arquivo) ? File.ReadLines(arquivo).Count() : 0;

            await servico.MonitorarContatosAsync();
            var primeiro = UltimoEnvio("contato");
            // A batch holds at most 30 clients, so the first pass sends exactly 30.
            Assert.Equal(30, primeiro.Count);
            var cliente = primeiro.First(c => (string)c["RazaoSocial"] == "Cliente 1 Ltda");
            Assert.Equal(15, (int)cliente["CodCliente"]);
            Assert.Equal("INS1", (string)cliente["InscricaoEstadual"]);
            Assert.Equal("Curitiba", (string)cliente["Cidade"]);
            Assert.Equal("41 3000-0001", (string)cliente["Telefone"]);
            Assert.True((bool)cliente["OptanteSimplesNacional"]);

            await servico.MonitorarContatosAsync();
            // The second pass sends the remaining 5, so the sample has 35 unsent clients (30 + 5).
            Assert.Equal(5, UltimoEnvio("contato").Count);
            var envios = Envios();
            await servico.MonitorarContatosAsync();
            // The third pass adds no line, which shows that sent clients are marked and an empty
            // batch is not posted.
            Assert.Equal(envios, Envios());
        }

        [Fact]
        public async Task DevOps_BuildMaisNovoViraVersaoPublicada_E_InformadaAoPortal()
        {
            using var provider = Programa.Novo();
            await Programa.InstalacaoErp(provider);
            // The folder is built from the portal row's BuildName and FolderPublished under
            // /srv/DropBuilds. The build folder holds a dll, conn.xml and a pdb.
            var drop = "/srv/DropBuilds/ERP_CI/20261213.1/publicado";
            Directory.CreateDirectory(Path.Combine(drop, "bin"));
            File.WriteAllText(Path.Combine(drop, "bin", "ERP.dll"), "build 41");
            File.WriteAllText(Path.Combine(drop, "conn.xml"), "segredo");
            File.WriteAllText(Path.Combine(drop, "ERP.pdb"), "simbolos");
            var compartilhada = Path.Combine(Path.GetTempPath(), "versoes-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(compartilhada);
            var builds = Path.Combine(Programa.DadosStubs, "portal", "aplicativo_build.json");
            // Builds the portal's one-row build list; only VersaoAtual changes between the two
            // passes.
            JArray Build(string versaoAtual) => new JArray(new JObject
            {
                ["CodAplicativo"] = 1, ["Aplicativo"] = "ERP", ["CodAplicativoBuild"] = 5, ["VersaoAtual"] = versaoAtual,
                ["BuildName"] = "ERP_CI", ["FolderPublished"] = "\\publicado", ["ExcecaoCompactarVersao"] = "*.pdb"
            });
            var servico = provider.GetRequiredService<IDevOpsService>();
            try
            {
                // The published version ends in build 40, so this drop counts as newer.
                File.WriteAllText(builds, Build("2026.12.01.10.00.00.00040").ToString());
                // The shared versions folder points at a new temp folder only for this pass.
                // Disposing the handle writes the original portal.json back.
                using (Programa.Portal(p => p["ConfiguradorGeral"]["DiretorioVersaoCompartilhada"] = compartilhada))
                    await servico.MonitorarDevOpsAsync();

                var zip = Directory.GetFiles(compartilhada, "*ERP.zip").Single();
                Assert.EndsWith(".00041]ERP.zip", zip);
                using (var arquivo = Ionic.Zip.ZipFile.Read(zip))
                    Assert.Equal(new[] { "bin/ERP.dll" }, arquivo.Entries.Where(e => !e.IsDirectory).Select(e => e.FileName).ToArray());
                var informado = JObject.Parse(Programa.Recebido("aplicativobuild"));
                Assert.Equal(5, (int)informado["CodAplicativoBuild"]);
                Assert.Equal(41, (int)informado["Build"]);
                // After publishing, the pass is expected to delete the whole drop tree of that
                // build.
                Assert.False(Directory.Exists("/srv/DropBuilds/ERP_CI"));

                // A build not newer than the published one makes nothing.
                Directory.CreateDirectory(drop);
                // The zip is removed so that the empty-folder check below sees only what the
                // second pass writes.
                File.Delete(zip);
                // The published version now ends in build 41, the same as the drop, so it is not
                // newer.
                File.WriteAllText(builds, Build("2026.12.13.11.00.00.00041").ToString());
                using (Programa.Portal(p => p["ConfiguradorGeral"]["DiretorioVersaoCompartilhada"] = compartilhada))
                    await servico.MonitorarDevOpsAsync();
                Assert.Empty(Directory.GetFiles(compartilhada));
            }
            finally
            {
                // Later passes find no build, because the list is reset to an empty array and the
                // drop root is removed.
                File.WriteAllText(builds, "[]");
                if (Directory.Exists("/srv/DropBuilds")) Directory.Delete("/srv/DropBuilds", true);
            }
        }

        [Fact]
        public async Task MovimentoMensal_PrimeiroEnvioCompleto_E_Intervalo15Dias()
        {
            using var provider = Programa.Novo();
            var aplicativo = await Programa.InstalacaoErp(provider);
            var servico = provider.GetRequiredService<IEmpresaMovimentoClienteService>();

            await servico.MonitorarMovimentoAsync();
            var meses = UltimoEnvio("empresasclientemovimento");
            // The first send covers the full history, expected as two month rows.
            Assert.Equal(2, meses.Count);
            var janeiro = meses.Single(m => (int)m["CodigoEmpresaCliente"] == 1 && ((DateTime)m["Data"]).Month == 1);
            // Company client 1's January row totals 140 and carries the serial "15-1", the default
            // in InstalacaoErp.
            Assert.Equal(140m, (decimal)janeiro["ValorVenda"]);
            Assert.Equal(new DateTime(2026, 1, 31), ((DateTime)janeiro["Data"]).Date);
            Assert.Equal("15-1", (string)janeiro["Serial"]);
            var aplicativos = provider.GetRequiredService<IAplicativoManager>();
            var salvo = await aplicativos.BuscarPorCodAsync(aplicativo.Cod);
            // The send date is stored on the installation, and it drives the 15-day interval.
            Assert.Equal(DateTime.Today, salvo.DataEnvioMovimento.Date);

            // Within 15 days nothing is sent; after, the send goes back two months from the last one.
            var arquivo = Path.Combine(Programa.DadosStubs, "portal", "recebido", "empresasclientemovimento.jsonl");
            var envios = File.ReadLines(arquivo).Count();
            await servico.MonitorarMovimentoAsync();
            // A second pass on the same day adds no line.
            Assert.Equal(envios, File.ReadLines(arquivo).Count());

            salvo.DataEnvioMovimento = new DateTime(2026, 4, 10);
            await aplicativos.AtualizarAsync(salvo);
            await servico.MonitorarMovimentoAsync();
            // The stored month is 4, so the send starts two months back, at month 2, and covers
            // only month 2.
            Assert.Equal(new[] { 2 }, UltimoEnvio("empresasclientemovimento").Select(m => ((DateTime)m["Data"]).Month).Distinct());
        }

        [Fact]
        public async Task AvisoRegrasAtualizacaoPreco_EmailAoSuporteSoComRegras_E_UmaVezSo()
        {
            using var provider = Programa.Novo();
            var configuracao = provider.GetRequiredService<IConfiguracaoManager>();
            // The cache is loaded first, because the flag being checked lives in
            // ConfiguracaoAtual.
            await configuracao.InitializeCacheAsync();
            await Programa.InstalacaoErp(provider);
            var worker = provider.GetRequiredService<IMonitoramentoWorker>();
            var caixa = Path.Combine(Programa.DadosStubs, "portal", "email");
            string[] Emails() => Directory.Exists(caixa) ? Directory.GetFiles(caixa) : new string[0];
            // The email folder is not cleared by Novo, so only the files added after this snapshot
            // count.
            var antes = Emails();

            // Without the rules table the pass sends nothing, and the flag ends the monitor.
            await worker.MonitorarClientesUtilizamRegrasAtualizacaoTempAsync();
            Assert.Equal(antes.Length, Emails().Length);
            Assert.True(configuracao.ConfiguracaoAtual.EnviouAvisoRegrasAtualizacaoPreco);

            // The flag is reset so that the monitor runs again.
            configuracao.ConfiguracaoAtual.AtualizaFlagAvisoRegrasAtualizacaoPreco(false);
            // One rule row is created. The table is dropped in finally, so other tests never see
            // it.
            await Erp.ExecutaSQLAsync("CREATE TABLE TAB_RegrasAtualizacaoPreco (Cod INT PRIMARY KEY, Descricao NVARCHAR(50)); INSERT INTO TAB_RegrasAtualizacaoPreco VALUES (1, 'Custo + 10%')");
            try
            {
                await worker.MonitorarClientesUtilizamRegrasAtualizacaoTempAsync();
                // A second pass runs, but Single below expects one new email. After the first
                // send, the flag stops further sends.
                await worker.MonitorarClientesUtilizamRegrasAtualizacaoTempAsync();
            }
            finally
            {
                await Erp.ExecutaSQLAsync("DROP TABLE TAB_RegrasAtualizacaoPreco");
            }
            var email = JObject.Parse(File.ReadAllText(Emails().Except(antes).Single()));
            Assert.Equal("15-1", (string)email["SerialAplicativo"]);
            Assert.Contains("utiliza 1 regra(s) de atualização de preço no banco ERP", (string)email["Texto"]);
            // The flag is expected to be saved to Configuracao.xml, not only held in memory.
            Assert.Contains("EnviouAvisoRegrasAtualizacaoPreco>true", Programa.Ler("Configuracao.xml"));
        }
    }
}
