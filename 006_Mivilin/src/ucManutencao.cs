/*
 * Runs database maintenance for an application picked in a combo box and shows its progress in a
 * text box. The constructor hands that box to the maintenance log service, and Load must be
 * awaited to fill the combo before a run is started. Iniciar looks up the application by the
 * selected code and updates its automatic-close option. It then runs the ticked steps and, when
 * indexes were processed, records the maintenance remotely and locally. Errors are reported
 * through notifications.
 */
using Bunifu.Framework.UI;
using Evvavex.Util;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using Mivilin.UtilMivilin.Interfaces;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mivilin.Infraestrutura.ServicosExternos.Portal.ManutencaoBanco.Interfaces;
using Mivilin.Entidades;

namespace Mivilin
{
    public partial class ucManutencao : UserControl
    {
        private readonly ILogManutencaoBancoService _logManutencaoBancoService;
        private readonly IConfiguracaoManager _configuracaoManager;
        private readonly IAplicativoManager _aplicativoManager;
        private readonly IBackupDbService _backupDbService;
        private readonly IComboBox _comboBox;
        private readonly IManutencaoBancoService _manutencaoBancoService;
        public ucManutencao(
            ILogManutencaoBancoService logManutencaoBancoService,
            IConfiguracaoManager configuracaoManager,
            IAplicativoManager aplicativoManager,
            IBackupDbService backdbService,
            IComboBox comboBox,
            IManutencaoBancoService manutencaoBancoService
            )
        {
            InitializeComponent();
            _logManutencaoBancoService = logManutencaoBancoService;
            _configuracaoManager = configuracaoManager;
            _aplicativoManager = aplicativoManager;
            _backupDbService = backdbService;
            _comboBox = comboBox;
            _manutencaoBancoService = manutencaoBancoService;
            // This must follow InitializeComponent, because txtLogManutencaoBanco only exists
            // after that call.
            _logManutencaoBancoService.ConfigurarControle(txtLogManutencaoBanco);
        }

        public async Task Load()
        {
            await _comboBox.MontaComboAplicativos(cmbAplicativo, true);
        }

        private void fblIniciar_Click(object sender, EventArgs e)
        {
            Iniciar();
        }

        private void txtLogManutencaoBanco_TextChanged(object sender, EventArgs e)
        {
            // Putting the caret at the end and scrolling keeps the newest log line in view as text
            // is appended.
            txtLogManutencaoBanco.SelectionStart = txtLogManutencaoBanco.Text.Length;
            txtLogManutencaoBanco.ScrollToCaret();
        }

        /// <summary>
        /// This is async void, so all failures are handled here. The button stays disabled during
        /// the run so that a second click cannot start an overlapping run, and finally re-enables
        /// it on both success and error.
        /// </summary>
        private async void Iniciar()
        {
            try
            {
                fblIniciar.Enabled = false;
                _logManutencaoBancoService.LimparLog();
                int codAplicativo = ConversorHelper.Int(cmbAplicativo.SelectedValue);
                Aplicativo aplicativo = await _aplicativoManager.BuscarPorCodAsync(codAplicativo);
                // Only the index step sets this flag, so a run that only resizes the log file
                // updates no maintenance record.
                bool manutencaoRealizada = false;
                await _backupDbService.AtualizaOpcaoFechamentoAutomaticoBancoDados(aplicativo);

                if (chkFragmentedIndices.Checked)
                {
                    await _backupDbService.VerificarIndicesFragmentados(aplicativo);
                    manutencaoRealizada = true;
                }

                if (chkResizeTheLogFile.Checked)
                    await _backupDbService.RedimensionarArquivoLog(aplicativo);

                if (manutencaoRealizada)
                {
                    // For client code 1000 the remote call is skipped, but the local record below
                    // is still updated.
                    if (aplicativo.CodCliente != 1000)
                        await _manutencaoBancoService.ManutencaoRealizada(aplicativo.CodCliente, aplicativo.Serial);

                    aplicativo.AtualizaManutencaoDB();
                    await _aplicativoManager.AtualizarAsync(aplicativo);
                }
                _logManutencaoBancoService.AdicionarLog("Processo concluído com sucesso");
                Application.DoEvents();
            }
            catch (RegraDeNegocioException reg)
            {
                // Business-rule exceptions get a plain notification, while any other exception is
                // shown as an error with only its Message.
                new Notificator().asButtonOK().notification(reg);
            }
            catch (Exception ex)
            {
                new Notificator().asButtonOK().asError().notification(ex.Message);
            }
            finally
            {
                fblIniciar.Enabled = true;
            }          
        }

        private void fblLimpar_Click(object sender, EventArgs e)
        {
            _logManutencaoBancoService.LimparLog();
        }
    }
}
