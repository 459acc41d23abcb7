/*
 * Lets the user list, create, edit and delete the records held by IAplicativoSenhaRemotaManager,
 * each tied to one installation chosen from the items of IAplicativoManager whose AplicativoPortal
 * is _ERP. Load fills the installation combo and the record list and then calls Limpar, so both
 * lists stay empty until the host has run it. The field _cod carries the current record between
 * handlers: selecting a list item sets it, Limpar resets it to 0, and Salvar and Excluir pass it
 * as the key. After each successful save or delete, Load runs again, which reloads both lists and
 * blanks the form.
 */
using Evvavex.Util;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mivilin
{
    /// <summary>
    /// The remote password-release servers of AplicativosSenhaRemota.xml: add, edit and delete.
    /// </summary>
    public partial class ucServidorLiberacaoRemota : UserControl
    {
        /// <summary>
        /// Set once by the constructor and only read afterwards; none is checked for null, so a
        /// null service throws NullReferenceException when it is first used.
        /// </summary>
        private readonly ILogService _logService;
        private readonly IAplicativoManager _aplicativoManager;
        private readonly IAplicativoSenhaRemotaManager _aplicativoSenhaRemotaManager;
        private readonly IInstalacaoService _instalacaoService;

        /// <summary>Code of the server being edited; 0 for a new one.</summary>
        private int _cod;

        public ucServidorLiberacaoRemota(
            ILogService logService,
            IAplicativoManager aplicativoManager,
            IAplicativoSenhaRemotaManager aplicativoSenhaRemotaManager,
            IInstalacaoService instalacaoService)
        {
            // Must run before the fields are used, since it creates the list, combo and text boxes
            // and attaches the click and selection handlers.
            InitializeComponent();
            _logService = logService;
            _aplicativoManager = aplicativoManager;
            _aplicativoSenhaRemotaManager = aplicativoSenhaRemotaManager;
            _instalacaoService = instalacaoService;
        }

        /// <summary>
        /// The host calls this each time the screen is shown: the servers and the ERP installations
        /// are read again.
        /// </summary>
        public async Task Load()
        {
            // DisplayMember and ValueMember are set before DataSource, so the combo binds with
            // them from the start; SelectedValue then yields an installation's Cod, which the
            // selection handler matches against CodAplicativos.
            cmbAplicativo.DisplayMember = "Descricao";
            cmbAplicativo.ValueMember = "Cod";
            // ToList turns the filtered query into an IList, which a combo needs as DataSource;
            // only installations whose AplicativoPortal is _ERP are offered.
            cmbAplicativo.DataSource = (await _aplicativoManager.BuscarTodosAsync())
                .Where(a => a.AplicativoPortal == UtilMivilin.Aplicativo._ERP).ToList();
            lstServidores.DisplayMember = "Descricao";
            // Binding the list selects its first item and fills the form with that record, so the
            // Limpar call that follows is needed to leave the form blank.
            lstServidores.DataSource = await _aplicativoSenhaRemotaManager.BuscarTodosAsync();
            Limpar();
        }

        private void Limpar()
        {
            _cod = 0;
            lstServidores.ClearSelected();
            foreach (var campo in new[] { txtVersao, txtDescricao, txtLocal, txtPortaHttp, txtPortaHttps, txtArquivoCertificado, txtSenhaCertificado })
                campo.Clear();
            // Picks the first installation, or -1 when the filter left none.
            cmbAplicativo.SelectedIndex = cmbAplicativo.Items.Count > 0 ? 0 : -1;
        }

        #region | Eventos

        private void lstServidores_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The pattern also catches a null SelectedItem, which occurs when Limpar calls
            // ClearSelected, so clearing the list leaves the blank form untouched.
            if (!(lstServidores.SelectedItem is Entidades.AplicativoSenhaRemota servidor))
                return;

            _cod = servidor.Cod;
            cmbAplicativo.SelectedValue = servidor.CodAplicativos;
            txtVersao.Text = servidor.Versao;
            txtDescricao.Text = servidor.Descricao;
            txtLocal.Text = servidor.Local;
            txtPortaHttp.Text = servidor.Porta;
            txtPortaHttps.Text = servidor.PortaHttps;
            txtArquivoCertificado.Text = servidor.ArquivoCertificado;
            txtSenhaCertificado.Text = servidor.SenhaCertificado;
        }

        private void fblNovo_Click(object sender, EventArgs e)
        {
            Limpar();
        }

        private async void fblSalvar_Click(object sender, EventArgs e)
        {
            try
            {
                // _cod is 0 after Novo or a reload, or the Cod of the selected record, and goes to
                // the manager as the key together with the text of every field.
                await _aplicativoSenhaRemotaManager.SalvarAplicativoAsync(_cod, ConversorHelper.Int(cmbAplicativo.SelectedValue), txtVersao.Text, txtLocal.Text,
                    txtDescricao.Text, txtPortaHttp.Text, txtPortaHttps.Text, txtArquivoCertificado.Text, txtSenhaCertificado.Text);
                // Runs only if the save returned without an exception; the description is trimmed
                // for the message only, not for the saved value.
                _logService.MostrarLog($"Servidor de liberação remota {txtDescricao.Text.Trim()} salvo com sucesso!");
                await Load();
            }
            catch (RegraDeNegocioException ex)
            {
                new Notificator().asButtonOK().notification(ex);
            }
        }

        private async void fblExcluir_Click(object sender, EventArgs e)
        {
            if (_cod == 0)
                return;

            if (MessageBox.Show($"Deseja excluir o servidor {txtDescricao.Text}?", "Atenção!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                try
                {
                    // The service removal runs before the delete, so if it throws a
                    // RegraDeNegocioException the record is not deleted and the list is not
                    // reloaded.
                    _instalacaoService.RemoverServicoWindowsServidorLiberacaoRemota(await _aplicativoSenhaRemotaManager.BuscarPorCodAsync(_cod));
                    await _aplicativoSenhaRemotaManager.ExcluirPorCodAsync(_cod);
                    await Load();
                }
                catch (RegraDeNegocioException ex)
                {
                    new Notificator().asButtonOK().notification(ex);
                }
            }
        }

        #endregion
    }
}
