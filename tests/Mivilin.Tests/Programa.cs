using Microsoft.Extensions.DependencyInjection;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mivilin.Tests
{
    /// <summary>
    /// Joins the program's classes with Program.ConfigureServices, as Main does, over the data
    /// files beside the test assembly (the program's own folder rule).
    /// </summary>
    public static class Programa
    {
        public static string Pasta => AppDomain.CurrentDomain.BaseDirectory;

        private static readonly string[] ArquivosDados =
        {
            "Config.xml", "Configuracao.xml", "ConfigServicoBanco.xml", "ConfiguracaoServicoBanco.xml", "Aplicativos.xml",
            "AplicativosSenhaRemota.xml", "Tarefas.xml", "Log.xml"
        };

        /// <summary>The stand-ins' data folder (stubs/servers.sh).</summary>
        public static string DadosStubs => Environment.GetEnvironmentVariable("STUBS_DADOS") ?? "/tmp/mivilin-stubs";

        /// <summary>The update web service of an installation, on the portal stand-in.</summary>
        public static string UrlWebService => $"http://127.0.0.1:{Environment.GetEnvironmentVariable("PORTAL_PORT") ?? "8085"}/ws/WS_Atualizacao.asmx";

        /// <summary>The SQL Server stand-in's address and login (stubs/servers.sh).</summary>
        public static string ServidorSql => $"127.0.0.1,{Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "14330"}";
        public const string UsuarioSql = "sa";
        public const string SenhaSql = "Mivilin@123";

        /// <summary>Empties the data files and builds the container, pointed at the portal stand-in.</summary>
        public static ServiceProvider Novo()
        {
            Environment.SetEnvironmentVariable("MIVILIN_PORTAL_URL", $"http://127.0.0.1:{Environment.GetEnvironmentVariable("PORTAL_PORT") ?? "8085"}/Portal");
            Environment.SetEnvironmentVariable("MIVILIN_DROPBOX_URL", $"http://127.0.0.1:{Environment.GetEnvironmentVariable("PORTAL_PORT") ?? "8085"}/dropbox");
            // The key of the installations' conn.xml, as stubs/start.sh gives it.
            Environment.SetEnvironmentVariable("EVVAVEX_CHAVE_TRIPLEDES", "AQIDBAUGBwgJCgsMDQ4PEA==");
            // The service manager's command sc is the stand-in in stubs/sc.
            var sc = Path.GetFullPath(Path.Combine(Pasta, "..", "..", "..", "..", "..", "stubs", "sc"));
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(sc))
                Environment.SetEnvironmentVariable("PATH", sc + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            foreach (var arquivo in ArquivosDados)
                File.Delete(Path.Combine(Pasta, arquivo));
            // The portal stand-in's settings start from the sample each time.
            File.Copy(Path.Combine(Pasta, "..", "..", "..", "..", "..", "stubs", "Portal", "dados", "portal.json"), Path.Combine(DadosStubs, "portal", "portal.json"), true);
            // Each test sees only what the program sent during it.
            if (Directory.Exists(Path.Combine(DadosStubs, "portal", "recebido")))
                Directory.Delete(Path.Combine(DadosStubs, "portal", "recebido"), true);
            if (Directory.Exists(Path.Combine(Pasta, "Backup_Migracao")))
                Directory.Delete(Path.Combine(Pasta, "Backup_Migracao"), true);

            var services = new ServiceCollection();
            typeof(frmPrincipal).Assembly.GetType("Mivilin.Program")
                .GetMethod("ConfigureServices", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { services });
            return services.BuildServiceProvider();
        }

        /// <summary>
        /// A SQL server entry on the stand-in, backing up into a new folder, and the ERP
        /// installation on the sample database ERP.
        /// </summary>
        public static async Task<Entidades.Aplicativo> InstalacaoErp(ServiceProvider provider, string serial = "15-1")
        {
            var pasta = Path.Combine(Path.GetTempPath(), "backups-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            await provider.GetRequiredService<RegrasDeNegocio.IConfiguracaoServicoBancoManager>().SalvarConfiguracaoBancoAsync(0, pasta, ServidorSql, UsuarioSql, SenhaSql);
            var aplicativos = provider.GetRequiredService<RegrasDeNegocio.IAplicativoManager>();
            await aplicativos.SalvarAplicativoAsync(0, serial, "ERP Loja", "2.0.0", pasta, 1, "ERP", "ERP", "08:00|20:00", "");
            return (await aplicativos.BuscarTodosAsync()).Single();
        }

        /// <summary>Edits the portal stand-in's portal.json for the test and puts it back after.</summary>
        public static IDisposable Portal(Action<Newtonsoft.Json.Linq.JObject> alterar)
        {
            var arquivo = Path.Combine(DadosStubs, "portal", "portal.json");
            var original = File.ReadAllText(arquivo);
            var configuracao = Newtonsoft.Json.Linq.JObject.Parse(original);
            alterar(configuracao);
            File.WriteAllText(arquivo, configuracao.ToString());
            return new Desfazer(() => File.WriteAllText(arquivo, original));
        }

        private sealed class Desfazer : IDisposable
        {
            private readonly Action _acao;
            public Desfazer(Action acao) => _acao = acao;
            public void Dispose() => _acao();
        }

        /// <summary>
        /// Stops ucPrincipal's timers so no background cycle runs into the next test; as the screen's
        /// actions turn them back on when they end, their interval becomes longer than any run.
        /// </summary>
        public static void PararTimers(ucPrincipal uc)
        {
            foreach (var nome in new[] { "ServerTimer_Backup", "ServerTimer_Tarefas", "ServerTimer_FireAndForget" })
            {
                var timer = (System.Timers.Timer)typeof(ucPrincipal).GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(uc);
                timer.Enabled = false;
                timer.Interval = int.MaxValue;
            }
        }

        /// <summary>
        /// One UI thread for every screen test, with its message loop, as the program has: Mono's
        /// Windows Forms keeps to the first thread that pumps.
        /// </summary>
        private static readonly Lazy<Control> _threadTela = new Lazy<Control>(() =>
        {
            Control controle = null;
            var pronto = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                controle = new Control();
                controle.CreateControl();
                pronto.Set();
                Application.Run();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            pronto.Wait();
            return controle;
        });

        /// <summary>Runs a screen test on the UI thread and waits for it.</summary>
        public static void NaTela(Func<Task> corpo)
        {
            var fim = new TaskCompletionSource<bool>();
            _threadTela.Value.BeginInvoke(new Action(async () =>
            {
                try
                {
                    await corpo();
                    fim.SetResult(true);
                }
                catch (Exception ex)
                {
                    fim.SetException(ex);
                }
            }));
            if (!fim.Task.Wait(TimeSpan.FromMinutes(2)))
            {
                // Names and closes the windows still open (a message box, say), so the next test runs.
                var abertas = "";
                _threadTela.Value.BeginInvoke(new Action(() =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        abertas += $" [{form.GetType().Name}: {form.Text} {string.Join(" ", form.Controls.Cast<Control>().Select(c => c.Text))}]";
                        form.Close();
                    }
                })).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(10));
                throw new TimeoutException("A tela não terminou:" + abertas);
            }
            fim.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Answers each window that comes on top (a dialog, a message box) once, from a UI timer,
        /// as the user would.
        /// </summary>
        public static IDisposable Responder(Action<Form> resposta)
        {
            var respondidas = new System.Collections.Generic.HashSet<Form>();
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var topo = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (topo != null && respondidas.Add(topo))
                    topo.BeginInvoke(new Action(() => resposta(topo)));
            };
            timer.Start();
            return new Desfazer(timer.Dispose);
        }

        /// <summary>Clicks a message box's button (Mono's are named as the result).</summary>
        public static void Clicar(Form mensagem, DialogResult botao) => mensagem.Controls.OfType<Button>().First(b => b.Text == botao.ToString()).PerformClick();

        /// <summary>Waits, with the UI pumping, until the condition holds or the time runs out.</summary>
        public static void Esperar(Func<bool> condicao, int segundos = 10)
        {
            var relogio = Stopwatch.StartNew();
            while (!condicao() && relogio.Elapsed.TotalSeconds < segundos)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condicao());
        }

        /// <summary>What the program sent to the portal stand-in on that route, one JSON text a call.</summary>
        public static System.Collections.Generic.IEnumerable<string> Recebidos(string nome) => File.ReadLines(Path.Combine(DadosStubs, "portal", "recebido", nome + ".jsonl"));

        /// <summary>The last body the program sent on that route.</summary>
        public static string Recebido(string nome) => Recebidos(nome).Last();

        /// <summary>A data file's text, or "" while it is missing or being written.</summary>
        public static string Ler(string arquivo)
        {
            try
            {
                return File.ReadAllText(Path.Combine(Pasta, arquivo));
            }
            catch (IOException)
            {
                return "";
            }
        }

        /// <summary>Calls from a pool thread, as the timers and the jobs do.</summary>
        public static void EmOutraThread(Action acao) => Task.Run(acao).Wait();

        /// <summary>Waits for the screen to list the one installation, and chooses it.</summary>
        public static void Escolher(Control tela, int cod)
        {
            Esperar(() => tela.Visible && Controle<ComboBox>(tela, "cmbAplicativo").Items.Count == 2);
            Controle<ComboBox>(tela, "cmbAplicativo").SelectedValue = cod.ToString();
        }

        public static T Controle<T>(Control pai, string nome) where T : Control => (T)pai.Controls.Find(nome, true)[0];
    }
}
