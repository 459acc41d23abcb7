/*
 * Checks the remote password-release server. It is registered on its own screen, the main screen's
 * update button installs it into the IIS config file and as a service, and deleting it removes
 * that service. The manager's save rules and the HTTPS install with a PFX are checked too. Pasta
 * gives each test its own install folder holding an existing Web.config. Iis points
 * MIVILIN_IIS_CONFIG at a new file before anything is installed, and the service state is read
 * back from servicos.json in the data folder.
 */
using Microsoft.Extensions.DependencyInjection;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using Newtonsoft.Json.Linq;
using Ren9ve.Util.Forms.Menssagens;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace Mivilin.Tests
{
    /// <summary>The remote password-release server: its screen, its update and what is installed for it.</summary>
    public class ServidorSenhaRemotaTests
    {
        private static string Pasta()
        {
            // A GUID in the name keeps each call's folder apart, so runs never share an install
            // folder.
            var pasta = Path.Combine(Path.GetTempPath(), "senha-remota-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            File.WriteAllText(Path.Combine(pasta, "Web.config"), "antigo");
            return pasta;
        }

        /// <summary>A new, empty IIS stand-in file.</summary>
        private static void Iis() => Environment.SetEnvironmentVariable("MIVILIN_IIS_CONFIG", Path.Combine(Path.GetTempPath(), "iis-" + Guid.NewGuid().ToString("N") + ".xml"));

        /// <summary>
        /// Re-reads the file on each call and throws if it is missing. The waits below check
        /// File.Exists before calling it.
        /// </summary>
        private static JObject Servicos() => JObject.Parse(File.ReadAllText(Path.Combine(Programa.DadosStubs, "servicos.json")));

        private static Infraestrutura.Repositorio.MOD_DB Erp => new Infraestrutura.Repositorio.MOD_DB(Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql, "ERP");

        [Fact]
        public void Tela_CadastraOServidor_E_OBotaoAtualizaInstalaNoIisEComoServico() => Programa.NaTela(async () =>
        {
            using var provider = Programa.Novo();
            await provider.GetRequiredService<IConfiguracaoManager>().InitializeCacheAsync();
            // The installation is saved before the screens open, so this screen's combo is
            // expected to list just that one item.
            var aplicativo = await Programa.InstalacaoErp(provider);
            Iis();
            var pasta = Pasta();
            // Stops the background timers before the form is shown.
            Programa.PararTimers(provider.GetRequiredService<ucPrincipal>());
            using var frm = provider.GetRequiredService<frmPrincipal>();
            frm.Show();
            var tela = provider.GetRequiredService<ucServidorLiberacaoRemota>();
            Programa.Controle<Button>(frm, "fblServidorLiberacaoRemota").PerformClick();
            // Waits until the combo is filled and the server list is bound, so the fields and the
            // save button work on loaded data.
            Programa.Esperar(() => tela.Visible && Programa.Controle<ComboBox>(tela, "cmbAplicativo").Items.Count == 1 && Programa.Controle<ListBox>(tela, "lstServidores").DataSource != null);

            Programa.Controle<TextBox>(tela, "txtVersao").Text = "1.0.0";
            Programa.Controle<TextBox>(tela, "txtDescricao").Text = "Liberação Loja";
            Programa.Controle<TextBox>(tela, "txtLocal").Text = pasta;
            // The HTTP port entered here comes back below as the IIS binding "http *:8095:".
            Programa.Controle<TextBox>(tela, "txtPortaHttp").Text = "8095";
            Programa.Controle<Button>(tela, "fblSalvar").PerformClick();
            Programa.Esperar(() => Programa.Controle<ListBox>(tela, "lstServidores").Items.Count == 1);
            var servidor = (await provider.GetRequiredService<IAplicativoSenhaRemotaManager>().BuscarTodosAsync()).Single();
            Assert.Equal(aplicativo.Cod, servidor.CodAplicativos);

            // The main screen's button, for an ERP whose database uses the remote server.
            await Erp.ExecutaSQLAsync("Update TAB_ConfiguradorGeral Set UsarControleSenhaLiberacao = 3");
            try
            {
                var principal = provider.GetRequiredService<ucPrincipal>();
                Programa.Controle<Button>(frm, "fblPrincipal").PerformClick();
                // Escolher waits for two combo items on the main screen, then selects the
                // installation by its Cod.
                Programa.Escolher(principal, aplicativo.Cod);
                principal.MostrarSenhaRemota();
                Programa.Controle<Button>(principal, "fblAtualizarServidorSenhaRemota").PerformClick();
                // Waits up to 30 seconds for the executable in the folder and for a service entry
                // named after the server's Cod.
                Programa.Esperar(() => File.Exists(Path.Combine(pasta, "ServidorLiberacaoRemota.exe")) && File.Exists(Path.Combine(Programa.DadosStubs, "servicos.json"))
                    && Servicos()["ServidorLiberacaoRemota" + servidor.Cod] != null, 30);
            }
            finally
            {
                await Erp.ExecutaSQLAsync("Update TAB_ConfiguradorGeral Set UsarControleSenhaLiberacao = 0");
            }
            // Ler returns "" while the file is missing or being written, so the wait retries until
            // version 1.1.0 is saved.
            Programa.Esperar(() => Programa.Ler("AplicativosSenhaRemota.xml").Contains("<Versao>1.1.0</Versao>"));

            // The IIS file is new, so it holds exactly one site, named ServidorLiberacaoRemota
            // plus the server's Cod.
            var site = XDocument.Load(Environment.GetEnvironmentVariable("MIVILIN_IIS_CONFIG")).Descendants("site").Single();
            Assert.Equal("ServidorLiberacaoRemota" + servidor.Cod, (string)site.Attribute("name"));
            Assert.Equal(new[] { "http *:8095:" }, site.Descendants("binding").Select(b => $"{b.Attribute("protocol").Value} {b.Attribute("bindingInformation").Value}"));
            var servico = Servicos()["ServidorLiberacaoRemota" + servidor.Cod];
            // The service is expected to be running, with its binPath at the installed executable.
            Assert.Equal("RUNNING", (string)servico["estado"]);
            Assert.EndsWith("ServidorLiberacaoRemota.exe", (string)servico["binPath"]);

            // Deleting the server, after the user says yes, removes it and its service.
            var lista = Programa.Controle<ListBox>(tela, "lstServidores");
            // Clearing the DataSource empties Items, so the wait below can only pass once the
            // screen binds the list again.
            lista.DataSource = null;
            Programa.Controle<Button>(frm, "fblServidorLiberacaoRemota").PerformClick();
            Programa.Esperar(() => tela.Visible && lista.Items.Count == 1);
            lista.SelectedIndex = 0;
            // Only the message box is answered, with Yes. Disposing the handle stops the answering
            // timer.
            using (Programa.Responder(mensagem => { if (mensagem.GetType().Name == "MessageBoxForm") Programa.Clicar(mensagem, DialogResult.Yes); }))
            {
                Programa.Controle<Button>(tela, "fblExcluir").PerformClick();
                Programa.Esperar(() => lista.Items.Count == 0);
            }
            Assert.Null(Servicos()["ServidorLiberacaoRemota" + servidor.Cod]);
            // The folder is deleted only when every assertion before it passes.
            Directory.Delete(pasta, true);
        });

        [Fact]
        public async Task RegrasDoCadastro_E_OQueSeInstalaParaHttps()
        {
            using var provider = Programa.Novo();
            var aplicativo = await Programa.InstalacaoErp(provider);
            var servidores = provider.GetRequiredService<IAplicativoSenhaRemotaManager>();
            var pasta = Pasta();
            // The PFX is read from the test's own folder, both for the save and for the hash
            // compared below.
            var pfx = Path.Combine(Programa.Pasta, "servidor.pfx");
            Task Salvar(string http, string https, string certificado, string senha, string descricao = "Servidor")
                => servidores.SalvarAplicativoAsync(0, aplicativo.Cod, "1.0.0", pasta, descricao, http, https, certificado, senha);

            // An HTTPS value "x" with no HTTP port still fails as a missing port.
            Assert.Equal("Porta não informada, é obrigatório utilizar HTTP e/ou HTTPS.", (await Assert.ThrowsAsync<RegraDeNegocioException>(() => Salvar("", "x", "", ""))).Message);
            // HTTPS without a certificate path is refused.
            Assert.Equal("É obrigatório informar o certificado caso utilizado HTTPS.", (await Assert.ThrowsAsync<RegraDeNegocioException>(() => Salvar("", "8443", "", ""))).Message);
            await Salvar("", "8443", pfx, "senha123");
            // A second server for the same installation and folder is refused, even with another
            // port and description.
            Assert.Equal("Sevidor de liberação remota já cadastrado para as configurações informadas.", (await Assert.ThrowsAsync<RegraDeNegocioException>(() => Salvar("8096", "", "", "", "Outro"))).Message);

            // The main screen's update refuses an ERP that does not use the remote server, and any other application.
            var atualizacao = provider.GetRequiredService<IAtualizacaoAplicativoService>();
            Assert.Equal("Controle de senha de liberação não está configurado para utilizar senha remota no ERP360.",
                (await Assert.ThrowsAsync<RegraDeNegocioException>(() => atualizacao.AtualizarServidorSenhaRemotaOnline(aplicativo, true))).Message);
            // The type code is changed only in memory, so the type check fails before the database
            // setting is looked at.
            aplicativo.CodAplicativo = 15;
            Assert.Equal("Não é possível atualizar o servidor pois o aplicativo selecionado não é do tipo ERP360.",
                (await Assert.ThrowsAsync<RegraDeNegocioException>(() => atualizacao.AtualizarServidorSenhaRemotaOnline(aplicativo, true))).Message);

            // HTTPS: the PFX is imported and the binding carries its hash; a folder without an executable is an error after IIS.
            Iis();
            // The one server saved above, with HTTPS on 8443 and the PFX.
            var servidor = (await servidores.BuscarTodosAsync()).Single();
            var instalacao = provider.GetRequiredService<IInstalacaoService>();
            // Runs synchronously. The folder holds only Web.config, so the executable check fails,
            // but the IIS binding has already been written.
            var erro = Assert.Throws<RegraDeNegocioException>(() => instalacao.InstalarFerramentasEServicoWindowsServidorLiberacaoRemota(servidor));
            Assert.StartsWith("Executável do servidor de liberação remota não encontrado", erro.Message);
            var binding = XDocument.Load(Environment.GetEnvironmentVariable("MIVILIN_IIS_CONFIG")).Descendants("binding").Single();
            Assert.Equal("https", (string)binding.Attribute("protocol"));
            // The hash is computed from the same PFX and password, so a match shows the imported
            // certificate is the one bound.
            var hash = new System.Security.Cryptography.X509Certificates.X509Certificate2(pfx, "senha123").GetCertHash();
            Assert.Contains(provider.GetRequiredService<Infraestrutura.ServicosExternos.IIS.Interfaces.IIISService>().ListarSites().Result.Single().Bindings,
                b => b.Protocolo == "https" && b.CertificateHash.SequenceEqual(hash));
            // Removes the install folder created by Pasta.
            Directory.Delete(pasta, true);
        }
    }
}
