/*
 * Edits the single general settings object and the list of SQL server entries on one screen. The
 * settings come from ConfiguracaoAtual into the top controls and are written back into that same
 * object before SalvarConfiguracaoAsync. The server entries use a list-and-form pattern in which
 * _codServidor holds the selected entry's code, or 0 for a new one. Saving or deleting a server
 * calls Load, which rereads both parts and clears the server form.
 */
using Bunifu.Framework.UI;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Entidades;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mivilin
{
    /// <summary>
    /// General settings (Configuracao.xml) and the SQL server entries (ConfiguracaoServicoBanco.xml).
    /// </summary>
    public partial class ucConfiguracao : UserControl
    {
        private readonly ILogService _logService;
        private readonly IConfiguracaoManager _configuracaoManager;
        private readonly IConfiguracaoServicoBancoManager _configuracaoServicoBancoManager;

        /// <summary>Code of the SQL server entry being edited; 0 for a new one.</summary>
        private int _codServidor;

        public ucConfiguracao(
            ILogService logService,
            IConfiguracaoManager configuracaoManager,
            IConfiguracaoServicoBancoManager configuracaoServicoBancoManager)
        {
            InitializeComponent();
            _logService = logService;
            _configuracaoManager = configuracaoManager;
            _configuracaoServicoBancoManager = configuracaoServicoBancoManager;
        }

        /// <summary>
        /// The host calls this each time the screen is shown.
        /// </summary>
        public async Task Load()
        {
            var configuracao = _configuracaoManager.ConfiguracaoAtual;
            // A stored null shows as 0; a value outside 0 to 999, the control's range, makes this
            // assignment throw ArgumentOutOfRangeException.
            nudNumeroBackup.Value = configuracao.NumeroBackupBancoDados ?? 0;
            txtHorasManutencao.Text = configuracao.HorasManutencalBancoDados;
            chkGeraVersaoTFS.Checked = configuracao.GeraVersaoTFS;
            chkMonitoraBackupServidorFTP.Checked = configuracao.MonitoraBackupServidorFTP;

            lstServidores.DisplayMember = "ServidorSQL";
            // Binding can select the first entry and fill the fields; LimparServidor then clears
            // that selection and the fields.
            lstServidores.DataSource = await _configuracaoServicoBancoManager.BuscarTodosAsync();
            LimparServidor();
        }

        private void LimparServidor()
        {
            _codServidor = 0;
            lstServidores.ClearSelected();
            // The password box is cleared too, so a new entry never starts with the previous
            // entry's password.
            foreach (var campo in new[] { txtLocalBackup, txtServidorSQL, txtUsuarioSQL, txtSenhaSQL })
                campo.Clear();
        }

        #region | Eventos

        private async void fblSalvarConfiguracao_Click(object sender, EventArgs e)
        {
            var configuracao = _configuracaoManager.ConfiguracaoAtual;
            // The settings object is changed in place and then saved as a whole. The decimal count
            // holds whole numbers because no decimal places are set. The hours are trimmed, so "
            // 02:00|03:00 " is stored as "02:00|03:00".
            configuracao.AtualizaConfiguracao((int)nudNumeroBackup.Value, txtHorasManutencao.Text.Trim());
            configuracao.GeraVersaoTFS = chkGeraVersaoTFS.Checked;
            configuracao.MonitoraBackupServidorFTP = chkMonitoraBackupServidorFTP.Checked;
            await _configuracaoManager.SalvarConfiguracaoAsync(configuracao);
            _logService.MostrarLog("Configuração salva com sucesso!");
        }

        private void lstServidores_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection, as after ClearSelected, leaves the fields untouched.
            if (!(lstServidores.SelectedItem is ConfiguracaoServicoBanco servidor))
                return;

            _codServidor = servidor.Cod;
            txtLocalBackup.Text = servidor.LocalBackup;
            txtServidorSQL.Text = servidor.ServidorSQL;
            txtUsuarioSQL.Text = servidor.UsuarioSQL;
            // The stored password is copied into the masked box, so saving again without retyping
            // it keeps the same value.
            txtSenhaSQL.Text = servidor.SenhaSQL;
        }

        private void fblNovoServidor_Click(object sender, EventArgs e)
        {
            LimparServidor();
        }

        /// <summary>
        /// The manager tests the connection first, so a wrong login saves nothing.
        /// </summary>
        private async void fblSalvarServidor_Click(object sender, EventArgs e)
        {
            try
            {
                // A _codServidor of 0 asks for a new entry; any other value names the one being
                // edited.
                await _configuracaoServicoBancoManager.SalvarConfiguracaoBancoAsync(_codServidor, txtLocalBackup.Text, txtServidorSQL.Text, txtUsuarioSQL.Text, txtSenhaSQL.Text);
                _logService.MostrarLog($"Servidor {txtServidorSQL.Text} salvo com sucesso!");
                // Load also rereads the general settings, so unsaved edits in the top controls are
                // replaced by the stored values.
                await Load();
            }
            catch (RegraDeNegocioException ex)
            {
                new Notificator().asButtonOK().notification(ex);
            }
        }

        private async void fblExcluirServidor_Click(object sender, EventArgs e)
        {
            // With no entry selected there is nothing to delete, so no question is asked.
            if (_codServidor == 0)
                return;

            if (MessageBox.Show($"Deseja excluir o servidor {txtServidorSQL.Text}?", "Atenção!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                await _configuracaoServicoBancoManager.ExcluirPorCodAsync(_codServidor);
                await Load();
            }
        }

        #endregion
    }
}
