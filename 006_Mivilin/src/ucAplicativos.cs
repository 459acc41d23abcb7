/*
 * Lets the user list, create, edit and delete installation records through a list box, a SQL
 * server combo and a set of text fields. Load fills the combo and the list, then clears the form.
 * Picking an item copies its fields into the form and keeps its code in _cod, and Novo resets _cod
 * to 0. Save and delete pass _cod to the manager and then call Load again, so the list and form
 * show the stored state.
 */
using Bunifu.Framework.UI;
using Evvavex.Util;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using Mivilin.UtilMivilin.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mivilin
{
    /// <summary>
    /// The installations of Aplicativos.xml: add, edit and delete.
    /// </summary>
    public partial class ucAplicativos : UserControl
    {
        private readonly ILogService _logService;
        private readonly IAplicativoManager _aplicativoManager;
        private readonly IComboBox _comboBox;

        /// <summary>Code of the installation being edited; 0 for a new one.</summary>
        private int _cod;

        public ucAplicativos(
            ILogService logService,
            IAplicativoManager aplicativoManager,
            IComboBox comboBox)
        {
            InitializeComponent();
            _logService = logService;
            _aplicativoManager = aplicativoManager;
            _comboBox = comboBox;
        }

        /// <summary>
        /// The host calls this each time the screen is shown: the list and the SQL servers are
        /// read again.
        /// </summary>
        public async Task Load()
        {
            // The combo is filled before the list is bound, because binding can select an item
            // whose handler sets the combo's server.
            await _comboBox.MontaComboServidorSQL(cmbServidorSQL, true);
            lstAplicativos.DisplayMember = "Descricao";
            // Binding can select the first item and fill the form through
            // lstAplicativos_SelectedIndexChanged; Limpar afterwards clears that selection and the
            // fields.
            lstAplicativos.DataSource = await _aplicativoManager.BuscarTodosAsync();
            Limpar();
        }

        private void Limpar()
        {
            _cod = 0;
            lstAplicativos.ClearSelected();
            foreach (var campo in new[] { txtSerial, txtDescricao, txtVersao, txtLocalSistema, txtBancoDados, txtBancoAuditoria, txtHorasBackup, txtUrlWebService })
                campo.Clear();
            // Falls back to the first server when there is one; an empty combo gets -1, since
            // index 0 would be out of range.
            cmbServidorSQL.SelectedIndex = cmbServidorSQL.Items.Count > 0 ? 0 : -1;
        }

        #region | Eventos

        private void lstAplicativos_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection, as after ClearSelected, returns here, so the fields stay as Limpar
            // left them.
            if (!(lstAplicativos.SelectedItem is Entidades.Aplicativo aplicativo))
                return;

            _cod = aplicativo.Cod;
            txtSerial.Text = aplicativo.Serial;
            txtDescricao.Text = aplicativo.Descricao;
            txtVersao.Text = aplicativo.VersaoSistema;
            txtLocalSistema.Text = aplicativo.LocalSistema;
            // The server is matched by the code's string form, so it is found only if the combo's
            // values are those strings.
            cmbServidorSQL.SelectedValue = aplicativo.CodConfiguracaoServicoBanco.ToString();
            txtBancoDados.Text = aplicativo.BancoDados;
            txtBancoAuditoria.Text = aplicativo.BancoDadosAuditoria;
            txtHorasBackup.Text = aplicativo.HorasBackupBancoDados;
            txtUrlWebService.Text = aplicativo.URLWebServiceAtualizacao;
        }

        private void fblNovo_Click(object sender, EventArgs e)
        {
            Limpar();
        }

        private async void fblSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                // A _cod of 0 asks for a new record, and any other value names the one being
                // edited; the text fields are passed untrimmed.
                await _aplicativoManager.SalvarAplicativoAsync(_cod, txtSerial.Text, txtDescricao.Text, txtVersao.Text, txtLocalSistema.Text,
                    ConversorHelper.Int(cmbServidorSQL.SelectedValue), txtBancoDados.Text, txtBancoAuditoria.Text, txtHorasBackup.Text, txtUrlWebService.Text);
                _logService.MostrarLog($"Aplicativo {txtDescricao.Text.Trim()} salvo com sucesso!");
                // Reloading also resets _cod to 0, so a second save creates a new record instead
                // of editing the same one.
                await Load();
            }
            catch (RegraDeNegocioException ex)
            {
                // The form keeps the typed values, so the user can correct them and save again.
                new Notificator().asButtonOK().notification(ex);
            }
        }

        private async void fblExcluir_Click(object sender, EventArgs e)
        {
            // With nothing selected there is nothing to delete, so no question is asked.
            if (_cod == 0)
                return;

            if (MessageBox.Show($"Deseja excluir o aplicativo {txtDescricao.Text}?", "Atenção!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                await _aplicativoManager.ExcluirPorCodAsync(_cod);
                await Load();
            }
        }

        #endregion
    }
}
