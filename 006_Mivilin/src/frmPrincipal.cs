/*
 * Takes the log service and six screen controls through its constructor, docks all of them into
 * one panel and keeps just one visible at a time. The Shown event and the menu clicks all go
 * through MostrarTela, which switches visibility and then awaits that screen's Load. Log messages
 * and status updates from the timers can arrive on other threads and are posted to the UI thread.
 * The log subscription made in the constructor is removed when the form closes.
 */
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mivilin
{
    /// <summary>
    /// Main window: a side menu that switches between the six screens, the state of the three
    /// background timers and the last log message.
    /// </summary>
    public partial class frmPrincipal : Form
    {
        /// <summary>
        /// Picks which label and icon pair AtualizarStatusSemaforo writes; any value other than
        /// Backup or Tarefas lands on the FireAndForget pair.
        /// </summary>
        public enum TipoProcesso { Backup, Tarefas, FireAndForget }

        private readonly ILogService _logService;
        private readonly ucPrincipal _ucPrincipal;
        private readonly ucManutencao _ucManutencao;
        private readonly ucLogs _ucLogs;
        private readonly ucAplicativos _ucAplicativos;
        private readonly ucConfiguracao _ucConfiguracao;
        private readonly ucServidorLiberacaoRemota _ucServidorLiberacaoRemota;

        public frmPrincipal(
            ILogService logService,
            ucPrincipal ucPrincipal,
            ucManutencao ucManutencao,
            ucLogs ucLogs,
            ucAplicativos ucAplicativos,
            ucConfiguracao ucConfiguracao,
            ucServidorLiberacaoRemota ucServidorLiberacaoRemota)
        {
            InitializeComponent();
            _logService = logService;
            _ucPrincipal = ucPrincipal;
            _ucManutencao = ucManutencao;
            _ucLogs = ucLogs;
            _ucAplicativos = ucAplicativos;
            _ucConfiguracao = ucConfiguracao;
            _ucServidorLiberacaoRemota = ucServidorLiberacaoRemota;

            // ucPrincipal sits on the form from the start: its timers cast ParentForm to this form.
            foreach (var tela in new Control[] { _ucPrincipal, _ucManutencao, _ucLogs, _ucAplicativos, _ucConfiguracao, _ucServidorLiberacaoRemota })
            {
                tela.Visible = tela == _ucPrincipal;
                tela.Dock = DockStyle.Fill;
                pnlConteudo.Controls.Add(tela);
            }

            // From here on the log service holds a reference to this form, until FormClosed
            // removes the handler.
            _logService.OnLogAtualizado += LogService_OnLogAtualizado;
        }

        /// <summary>
        /// Shows a process's state; called from the timers' threads, so it marshals to the UI
        /// thread. An error stays on screen until the process starts again.
        /// </summary>
        public void AtualizarStatusSemaforo(TipoProcesso tipo, bool ativo, string texto, bool erro = false)
        {
            // BeginInvoke needs a live window handle, so updates that arrive before the handle
            // exists or after disposal are dropped.
            if (IsDisposed || !IsHandleCreated)
                return;

            if (InvokeRequired)
            {
                // Posting without waiting keeps the timer thread from blocking on the UI; the
                // repeated call checks disposal again on the UI thread.
                BeginInvoke(new Action(() => AtualizarStatusSemaforo(tipo, ativo, texto, erro)));
                return;
            }

            Label label = tipo == TipoProcesso.Backup ? lblStatusBackup : tipo == TipoProcesso.Tarefas ? lblStatusTarefas : lblStatusFireAndForget;
            PictureBox icone = tipo == TipoProcesso.Backup ? picStatusBackup : tipo == TipoProcesso.Tarefas ? picStatusTarefas : picStatusFireAndForget;

            // A plain idle update leaves an error on screen: after an error, a call with ativo
            // false, erro false and empty text keeps the red label. Only an active, error or
            // non-empty update replaces it.
            if (!ativo && !erro && string.IsNullOrEmpty(texto) && label.ForeColor == Color.Red)
                return;

            icone.Image = ativo ? Properties.Resources.icoOnLine : Properties.Resources.icoOffLine;
            label.ForeColor = erro ? Color.Red : ativo ? Color.DarkGreen : Color.DimGray;
            // Empty text becomes a placeholder; for example Backup with "" shows "Backup:
            // aguardando".
            label.Text = $"{tipo}: {(string.IsNullOrEmpty(texto) ? "aguardando" : texto)}";
        }

        private void LogService_OnLogAtualizado(string mensagem)
        {
            if (IsDisposed || !IsHandleCreated)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(LogService_OnLogAtualizado), mensagem);
                return;
            }

            lblMensagem.Text = mensagem;
        }

        /// <summary>
        /// Shows one screen and hides the others; the screens that read data reload it each time.
        /// </summary>
        private async Task MostrarTela(Control tela)
        {
            // Every control in the panel is hidden except the requested one, before any loading
            // starts.
            foreach (Control controle in pnlConteudo.Controls)
                controle.Visible = controle == tela;

            try
            {
                // Load runs on every visit, so returning to a screen reloads its data; if Load
                // throws, the screen is already visible.
                if (tela == _ucPrincipal) await _ucPrincipal.Load();
                else if (tela == _ucManutencao) await _ucManutencao.Load();
                else if (tela == _ucLogs) await _ucLogs.Load();
                else if (tela == _ucAplicativos) await _ucAplicativos.Load();
                else if (tela == _ucConfiguracao) await _ucConfiguracao.Load();
                else if (tela == _ucServidorLiberacaoRemota) await _ucServidorLiberacaoRemota.Load();
            }
            catch (RegraDeNegocioException ex)
            {
                // Business-rule errors are shown without being written to the log.
                new Notificator().asButtonOK().asError().notification(ex);
            }
            catch (Exception ex)
            {
                // Other failures are saved with the screen's Name before the message is shown.
                await _logService.SalvarArquivo("Carregando tela " + tela.Name, ex);
                new Notificator().asButtonOK().asError().notification(ex.Message);
            }
        }

        /// <summary>
        /// The main screen's first load waits until the form is on screen.
        /// </summary>
        private async void frmPrincipal_Shown(object sender, EventArgs e) => await MostrarTela(_ucPrincipal);

        private async void fblPrincipal_Click(object sender, EventArgs e) => await MostrarTela(_ucPrincipal);

        private async void fblManutencao_Click(object sender, EventArgs e) => await MostrarTela(_ucManutencao);

        private async void fblLogs_Click(object sender, EventArgs e) => await MostrarTela(_ucLogs);

        private async void fblAplicativos_Click(object sender, EventArgs e) => await MostrarTela(_ucAplicativos);

        private async void fblConfiguracao_Click(object sender, EventArgs e) => await MostrarTela(_ucConfiguracao);

        private async void fblServidorLiberacaoRemota_Click(object sender, EventArgs e) => await MostrarTela(_ucServidorLiberacaoRemota);

        /// <summary>
        /// Double-clicking the title shows or hides the remote password server's update button on
        /// the main screen.
        /// </summary>
        private void lblTitulo_DoubleClick(object sender, EventArgs e) => _ucPrincipal.MostrarSenhaRemota();

        /// <summary>
        /// Unsubscribing keeps the log service from calling into a closed form.
        /// </summary>
        private void frmPrincipal_FormClosed(object sender, FormClosedEventArgs e) => _logService.OnLogAtualizado -= LogService_OnLogAtualizado;
    }
}
