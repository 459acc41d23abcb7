/*
 * Tests the settings and applications screens through the main window's menu, and the business
 * rules behind them through the managers. The screen tests click menu buttons, fill controls and
 * then wait on the saved XML, on list contents or on requests received by the portal. The rule
 * tests call IConfiguracaoServicoBancoManager and IAplicativoManager directly and assert the exact
 * RegraDeNegocioException messages. Any test that saves an application first saves a SQL server,
 * because an application must refer to an existing server. Each test builds its own provider with
 * Programa.Novo.
 */
using Microsoft.Extensions.DependencyInjection;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using Ren9ve.Util.Forms.Menssagens;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace Mivilin.Tests
{
    /// <summary>ucConfiguracao and ucAplicativos, through the main window's menu.</summary>
    public class TelasCadastroTests
    {
        /// <summary>
        /// Sets the Text of the TextBox with the given name on the given screen, as typing into it
        /// would.
        /// </summary>
        private static void Digitar(Control tela, string nome, string texto) => Programa.Controle<TextBox>(tela, nome).Text = texto;

        [Fact]
        public void Configuracao_SalvaOsAjustes_E_OServidorSqlQueConecta() => Programa.NaTela(async () =>
        {
            using var provider = Programa.Novo();
            await provider.GetRequiredService<IConfiguracaoManager>().InitializeCacheAsync();
            Programa.PararTimers(provider.GetRequiredService<ucPrincipal>());
            using var frm = provider.GetRequiredService<frmPrincipal>();
            frm.Show();
            var tela = provider.GetRequiredService<ucConfiguracao>();
            Programa.Controle<Button>(frm, "fblConfiguracao").PerformClick();
            Programa.Esperar(() => tela.Visible);

            // Three backups, two maintenance times separated by "|", and FTP monitoring enabled.
            Programa.Controle<NumericUpDown>(tela, "nudNumeroBackup").Value = 3;
            Digitar(tela, "txtHorasManutencao", "22:00|02:00");
            Programa.Controle<CheckBox>(tela, "chkMonitoraBackupServidorFTP").Checked = true;
            Programa.Controle<Button>(tela, "fblSalvarConfiguracao").PerformClick();
            // The test waits until the save reaches Configuracao.xml, then checks that
            // ConfiguracaoAtual holds the same three values.
            Programa.Esperar(() => Programa.Ler("Configuracao.xml").Contains("<HorasManutencalBancoDados>22:00|02:00<"));
            var configuracao = provider.GetRequiredService<IConfiguracaoManager>().ConfiguracaoAtual;
            Assert.Equal(3, configuracao.NumeroBackupBancoDados);
            Assert.Equal("22:00|02:00", configuracao.HorasManutencalBancoDados);
            Assert.True(configuracao.MonitoraBackupServidorFTP);

            Digitar(tela, "txtLocalBackup", "/tmp/backups");
            Digitar(tela, "txtServidorSQL", Programa.ServidorSql);
            Digitar(tela, "txtUsuarioSQL", Programa.UsuarioSql);
            Digitar(tela, "txtSenhaSQL", Programa.SenhaSql);
            // A server saved through the screen must show up as the single entry in lstServidores.
            Programa.Controle<Button>(tela, "fblSalvarServidor").PerformClick();
            Programa.Esperar(() => Programa.Controle<ListBox>(tela, "lstServidores").Items.Count == 1, 20);

            // The connection is tested before saving: a wrong password or an empty field saves nothing.
            var servidores = provider.GetRequiredService<IConfiguracaoServicoBancoManager>();
            // Code 0 asks for a new record; a wrong password is rejected with a connection-failure
            // message.
            var erro = await Assert.ThrowsAsync<RegraDeNegocioException>(() => servidores.SalvarConfiguracaoBancoAsync(0, "/tmp/backups", Programa.ServidorSql, Programa.UsuarioSql, "errada"));
            Assert.StartsWith("Falha ao conectar no banco de dados", erro.Message);
            // A password that is only a space counts as not given and gets its own message,
            // distinct from the connection failure.
            erro = await Assert.ThrowsAsync<RegraDeNegocioException>(() => servidores.SalvarConfiguracaoBancoAsync(0, "/tmp/backups", Programa.ServidorSql, Programa.UsuarioSql, " "));
            Assert.Equal("Senha do SQL não informada.", erro.Message);
            // Neither rejected attempt added a record, and the one that was saved returns the same
            // password it was given.
            var salvos = await servidores.BuscarTodosAsync();
            Assert.Single(salvos);
            Assert.Equal(Programa.SenhaSql, salvos[0].SenhaSQL);
        });

        [Fact]
        public void Aplicativos_CadastraEditaEExclui_E_EnviaAsHorasDeBackupAoPortal() => Programa.NaTela(async () =>
        {
            using var provider = Programa.Novo();
            await provider.GetRequiredService<IConfiguracaoManager>().InitializeCacheAsync();
            await provider.GetRequiredService<IConfiguracaoServicoBancoManager>().SalvarConfiguracaoBancoAsync(0, "/tmp/backups", Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql);
            var ucPrincipal = provider.GetRequiredService<ucPrincipal>();
            Programa.PararTimers(ucPrincipal);
            using var frm = provider.GetRequiredService<frmPrincipal>();
            frm.Show();
            var tela = provider.GetRequiredService<ucAplicativos>();
            Programa.Controle<Button>(frm, "fblAplicativos").PerformClick();
            // With one server saved, cmbServidorSQL holds two items; index 1, chosen at 176, is
            // that server.
            Programa.Esperar(() => tela.Visible && Programa.Controle<ComboBox>(tela, "cmbServidorSQL").Items.Count == 2 && Programa.Controle<ListBox>(tela, "lstAplicativos").DataSource != null);

            // Ticks modulo 100 plus 2 gives a number from 2 to 101; for example, ticks ending in
            // 37 give "15-39".
            var serial = "15-" + (System.DateTime.Now.Ticks % 100 + 2);
            Digitar(tela, "txtSerial", serial);
            Digitar(tela, "txtDescricao", "Loja Virtual");
            Digitar(tela, "txtVersao", "1.0.0");
            Digitar(tela, "txtLocalSistema", "/srv/loja");
            Programa.Controle<ComboBox>(tela, "cmbServidorSQL").SelectedIndex = 1;
            Digitar(tela, "txtBancoDados", "LOJA");
            Digitar(tela, "txtBancoAuditoria", "LOJA_AUDIT");
            Digitar(tela, "txtHorasBackup", "08:00|20:00");
            Programa.Controle<Button>(tela, "fblSalvar").PerformClick();
            var lista = Programa.Controle<ListBox>(tela, "lstAplicativos");
            Programa.Esperar(() => lista.Items.Count == 1);

            var aplicativos = provider.GetRequiredService<IAplicativoManager>();
            var salvo = (await aplicativos.BuscarTodosAsync()).Single();
            // Although LOJA_AUDIT was typed, the stored audit database is empty for this serial;
            // compare the ERP serial at 232, whose audit database is kept.
            Assert.Equal("", salvo.BancoDadosAuditoria);
            // Saving sends the serial and the backup hours to the portal's horasbackuplocal
            // endpoint as JSON, with the key spelled HorasBakcupLocal.
            Assert.Contains($"\"Serial\":\"{serial}\",\"HorasBakcupLocal\":\"08:00|20:00\"",
                Programa.Recebido("horasbackuplocal"));

            // Edit the one chosen in the list.
            lista.SelectedIndex = 0;
            Digitar(tela, "txtDescricao", "Loja Virtual Centro");
            Programa.Controle<Button>(tela, "fblSalvar").PerformClick();
            // Saving with a list item selected updates that record in place: the list shows the
            // new description and the Cod at 195 is unchanged.
            Programa.Esperar(() => ((Entidades.Aplicativo)lista.Items[0]).Descricao == "Loja Virtual Centro");
            Assert.Equal(salvo.Cod, (await aplicativos.BuscarTodosAsync()).Single().Cod);

            // The main screen lists it when shown again.
            Programa.Controle<Button>(frm, "fblPrincipal").PerformClick();
            // The main screen's combo holds two items with one application saved.
            Programa.Esperar(() => Programa.Controle<ComboBox>(ucPrincipal, "cmbAplicativo").Items.Count == 2);

            // Deleting by Cod leaves no applications.
            await aplicativos.ExcluirPorCodAsync(salvo.Cod);
            Assert.Empty(await aplicativos.BuscarTodosAsync());
        });

        /// <summary>
        /// Each invalid serial is rejected by SalvarAplicativoAsync with exactly the message given,
        /// before any record is written.
        /// </summary>
        [Theory]
        [InlineData("", "Serial não informado.")]
        [InlineData("151", "Serial informado é inválido")]
        [InlineData("15-1-2", "Serial informado é inválido")]
        [InlineData("X15-0123-A-B-C-D", "Serial inválido (DV zero).")]
        public async Task Aplicativos_RegrasDoSerial(string serial, string mensagem)
        {
            using var provider = Programa.Novo();
            await provider.GetRequiredService<IConfiguracaoServicoBancoManager>().SalvarConfiguracaoBancoAsync(0, "/tmp/backups", Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql);
            var erro = await Assert.ThrowsAsync<RegraDeNegocioException>(() => provider.GetRequiredService<IAplicativoManager>()
                .SalvarAplicativoAsync(0, serial, "ERP", "1.0", "/srv/erp", 1, "ERP", "ERP_AUDIT", "08:00", ""));
            Assert.Equal(mensagem, erro.Message);
        }

        [Fact]
        public async Task Aplicativos_SerialDeSeisGrupos_AuditoriaDoErp_E_ServidorDesconhecido()
        {
            using var provider = Programa.Novo();
            await provider.GetRequiredService<IConfiguracaoServicoBancoManager>().SalvarConfiguracaoBancoAsync(0, "/tmp/backups", Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql);
            var aplicativos = provider.GetRequiredService<IAplicativoManager>();

            // Only one server has been saved, so server code 9 does not exist and is rejected.
            var erro = await Assert.ThrowsAsync<RegraDeNegocioException>(() => aplicativos.SalvarAplicativoAsync(0, "1000-1", "ERP", "1.0", "/srv/erp", 9, "ERP", "ERP_AUDIT", "08:00", ""));
            Assert.Equal("Servidor do banco de dados não informado ou inválido.", erro.Message);
            // "X1000-2002-…": client 1000, application 002/2 = 1 (ERP), which needs the audit database.
            erro = await Assert.ThrowsAsync<RegraDeNegocioException>(() => aplicativos.SalvarAplicativoAsync(0, "X1000-2002-A-B-C-D", "ERP", "1.0", "/srv/erp", 1, "ERP", "", "08:00", ""));
            Assert.Equal("Banco de dados da auditoria não informado.", erro.Message);

            // The valid save splits the serial into CodCliente 1000 and CodAplicativo 1 and keeps
            // the audit database name.
            await aplicativos.SalvarAplicativoAsync(0, "X1000-2002-A-B-C-D", "ERP", "1.0", "/srv/erp", 1, "ERP", "ERP_AUDIT", "08:00", "");
            var salvo = (await aplicativos.BuscarTodosAsync()).Single();
            Assert.Equal(1000, salvo.CodCliente);
            Assert.Equal(1, salvo.CodAplicativo);
            Assert.Equal("ERP_AUDIT", salvo.BancoDadosAuditoria);

            // An unreadable file is an error, and a new entry does not replace its records.
            var arquivo = Path.Combine(Programa.Pasta, "Aplicativos.xml");
            // Removing the closing root tag leaves Aplicativos.xml unreadable.
            File.WriteAllText(arquivo, File.ReadAllText(arquivo).Replace("</ArrayOfAplicativo>", ""));
            var conteudo = File.ReadAllText(arquivo);
            // The save must fail on the broken file and leave it byte-for-byte unchanged, as the
            // check at 243 confirms.
            await Assert.ThrowsAnyAsync<System.Exception>(() => aplicativos.SalvarAplicativoAsync(0, "1000-1", "ERP 2", "1.0", "/srv/erp2", 1, "ERP2", "ERP2_AUDIT", "08:00", ""));
            Assert.Equal(conteudo, File.ReadAllText(arquivo));
        }
    }
}
