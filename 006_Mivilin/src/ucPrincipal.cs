/*
 * Shows the saved data of the application picked in the combo and lets the user run manual
 * operations on it: online update, update from a zip file, database update, database backup, an
 * FTP test and a remote password server update. Three self-rearming System.Timers.Timer instances
 * run background monitoring cycles from the constructor onward. Most manual operations share one
 * protocol: set _operacaoManual, stop all three timers and disable the controls, then in finally
 * re-enable the controls, clear the flag and restart the timers. Load must be called after
 * construction to fill the combo and the tooltips. The fire-and-forget timer launches named tasks
 * that MonitorarTarefa keeps from overlapping through a shared HashSet.
 */
using Bunifu.Framework.UI;
using Evvavex.Util;
using Evvavex.Util.IO;
using Ren9ve.Util.Forms;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Entidades;
using Mivilin.Infraestrutura.Servicos;
using Mivilin.Infraestrutura.ServicosExternos.FTP.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal;
using Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Intefaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Model;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using Mivilin.UtilMivilin;
using Mivilin.UtilMivilin.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

namespace Mivilin
{
    public partial class ucPrincipal : UserControl
    {
        /// <summary>
        /// Clears or writes the on-screen log through MostrarLog, and writes failures of the
        /// background cycles to a file through SalvarArquivo.
        /// </summary>
        private readonly ILogService _logService;
        private IConfiguracaoServicoBancoManager _configuracaoServicoBancoManager;
        private readonly IAplicativoManager _aplicativoManager;
        private readonly IAtualizacaoAplicativoService _atualizacaoAplicativoService;
        private readonly IBackupDbService _backupDbService;
        private readonly IMonitoramentoWorker _monitoramentoWorker;
        private readonly IVerificaVersaoService _verificaVersaoService;
        private readonly IBackupService _backupService;
        private readonly IFTPService _ftpService;
        /// <summary>
        /// Fills cmbAplicativo in Load. The rest of this control reads the selected code through
        /// cmbAplicativo.SelectedValue.
        /// </summary>
        private readonly IComboBox _comboBox;
        private readonly ITaskService _taskService;

        /// <summary>
        /// Runs MonitorarBackupDB, the audit backup check and the auxiliary database backups in
        /// sequence.
        /// </summary>
        private System.Timers.Timer ServerTimer_Backup;
        /// <summary>
        /// Runs the portal, DevOps, update, cleanup and other periodic workers in sequence.
        /// </summary>
        private System.Timers.Timer ServerTimer_Tarefas;
        /// <summary>
        /// Launches three independent tasks on each tick and rearms without waiting for them.
        /// </summary>
        private System.Timers.Timer ServerTimer_FireAndForget;

        /// <summary>
        /// Holds the names of fire-and-forget tasks that are still running. Access is always under
        /// a lock on the set itself, because Elapsed handlers and task continuations run on thread
        /// pool threads.
        /// </summary>
        private readonly HashSet<string> _tarefasFireAndForgetProcessando = new HashSet<string>();

        // True while a manual operation has the timers paused, so a cycle that ends meanwhile
        // leaves its timer off.
        private volatile bool _operacaoManual;

        /// <summary>
        /// Stores the injected services and creates the timers. Every background and manual path in
        /// this control depends on these dependencies.
        /// </summary>
        public ucPrincipal(
            ILogService logService,
            IConfiguracaoServicoBancoManager configuracaoServicoBancoManager,
            IAplicativoManager aplicativoManager,
            IAtualizacaoAplicativoService atualizacaoAplicativoService,
            IBackupDbService backupDbService,
            IMonitoramentoWorker monitoramentoWorker,
            IVerificaVersaoService verificaVersaoService,
            IBackupService backupService,
            IFTPService ftpService,
            IComboBox comboBox,
            ITaskService taskService)
        {
            // Must come first so the Designer controls exist before any handler or timer can touch
            // them.
            InitializeComponent();
            _logService = logService;
            _configuracaoServicoBancoManager = configuracaoServicoBancoManager;
            _aplicativoManager = aplicativoManager;
            _atualizacaoAplicativoService = atualizacaoAplicativoService;
            _backupDbService = backupDbService;
            _monitoramentoWorker = monitoramentoWorker;
            _verificaVersaoService = verificaVersaoService;
            _backupService = backupService;
            _ftpService = ftpService;
            _comboBox = comboBox;

            // All three timers use AutoReset = false with a 30000 ms (30 s) interval and start
            // counting here, before Load runs. Each Elapsed handler sets Enabled back to true when
            // it ends, unless a manual operation has paused the timers. So a Backup or Tarefas
            // cycle never overlaps itself, and the next one starts 30 s after the previous one
            // finishes.
            ServerTimer_Backup = new System.Timers.Timer();
            ServerTimer_Backup.Interval = 30000D;
            ServerTimer_Backup.Elapsed += new ElapsedEventHandler(ServerTimer_Backup_Elapsed);
            ServerTimer_Backup.AutoReset = false;
            ServerTimer_Backup.Enabled = true;

            ServerTimer_Tarefas = new System.Timers.Timer();
            ServerTimer_Tarefas.Interval = 30000D;
            ServerTimer_Tarefas.Elapsed += new ElapsedEventHandler(ServerTimerTarefas_Elapsed);
            ServerTimer_Tarefas.AutoReset = false;
            ServerTimer_Tarefas.Enabled = true;

            ServerTimer_FireAndForget = new System.Timers.Timer();
            ServerTimer_FireAndForget.Interval = 30000D;
            ServerTimer_FireAndForget.Elapsed += new ElapsedEventHandler(ServerTimer_FireAndForget_Elapsed);
            ServerTimer_FireAndForget.AutoReset = false;
            ServerTimer_FireAndForget.Enabled = true;

            _taskService = taskService;
        }

        /// <summary>
        /// Re-entrant refresh of the combo and info labels. It can be called again later because it
        /// saves the current selection before MontaComboAplicativos rebuilds the list and restores
        /// it afterwards. On the first call SelectedValue is null, so nothing is reselected.
        /// </summary>
        public async Task Load()
        {

            var codAplicativo = cmbAplicativo.SelectedValue;
            await _comboBox.MontaComboAplicativos(cmbAplicativo, true);

            if (codAplicativo != null)
                ComboBoxHelper.MostraCombo(cmbAplicativo, codAplicativo.ToString());

            // This is an async void call, so Load does not wait for the labels to be filled before
            // it sets the tooltips.
            CarregaInformacoesAplicativo();

            ToolTipHelper.SetToolTip(lblAjudaAtualizarAplicao, "Realiza a atualização da aplicação e do banco de dados, baixando uma nova versão.");
            ToolTipHelper.SetToolTip(lblAjudaAtualizarAplicaoArquivo, "Realiza a atualização da aplicação e do banco de dados, carregando um arquivo de versão.");
            ToolTipHelper.SetToolTip(lblAjudaAtualizarBanco, "Realiza a atualização do banco de dados com base nos arquivos existentes da aplicação.");
            ToolTipHelper.SetToolTip(lblAjudaAtualizarServidorSenhaRemota, "Realiza a atualização da aplicação do servidor de senha de liberação remota, baixando uma nova versão.");
        }
        /// <summary>
        /// Runs after a modal dialog and its fade background close, and brings the host form back
        /// to the front with focus.
        /// </summary>
        void AtivaFormPrincipal()
        {
            //Focus na tela principal
            var form = this.FindForm();
            form.Activate();
            form.BringToFront();
            form.Focus();
        }

        /// <summary>
        /// Each change of the selected application refreshes the labels. The refresh is not
        /// awaited, so quick successive changes can have overlapping lookups.
        /// </summary>
        private void cmbAplicativo_SelectedIndexChanged(object sender, EventArgs e)
        {
            CarregaInformacoesAplicativo();
        }

        /// <summary>
        /// Hides the caption labels and blanks the values first, so data from the previously
        /// selected application never stays on screen. They are shown again only when a record is
        /// found. For example, with no selection ConversorHelper.Int gives a value that is not
        /// above 0 here, so all four labels stay hidden and empty.
        /// </summary>
        private async void CarregaInformacoesAplicativo()
        {
            lblVersaoAtualDescricao.Visible = false;
            lblDataAtualizacaoDescricao.Visible = false;
            lblDataBackupDescricao.Visible = false;
            lblDataManutencaoDescricao.Visible = false;
            lblVersaoAtual.Text = string.Empty;
            lblDataAtualizacao.Text = string.Empty;
            lblDataBackupDB.Text = string.Empty;
            lblDataManutencao.Text = string.Empty;

            var Cod = ConversorHelper.Int(cmbAplicativo.SelectedValue);
            if (Cod > 0)
            {
                var aplicativo = await _aplicativoManager.BuscarPorCodAsync(Cod);
                if (aplicativo != null)
                {
                    lblVersaoAtualDescricao.Visible = true;
                    lblDataAtualizacaoDescricao.Visible = true;
                    lblDataBackupDescricao.Visible = true;
                    lblDataManutencaoDescricao.Visible = true;
                    lblVersaoAtual.Text = aplicativo.VersaoSistema;
                    lblDataAtualizacao.Text = FormatHelper.DataHora(aplicativo.DataAtualizacao);
                    lblDataBackupDB.Text = FormatHelper.DataHora(aplicativo.DataBackupDB);
                    lblDataManutencao.Text = FormatHelper.DataHora(aplicativo.DataManutencaoDB);
                    // Pumps pending window messages so the new texts paint at once, even while a
                    // long manual operation is still holding the UI thread between awaits.
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Toggles the remote password button and its help label, which the Designer creates
        /// hidden. Each call flips both, so two calls return them to their earlier state.
        /// </summary>
        public void MostrarSenhaRemota()
        {
            fblAtualizarServidorSenhaRemota.Visible = !fblAtualizarServidorSenhaRemota.Visible;
            lblAjudaAtualizarServidorSenhaRemota.Visible = !lblAjudaAtualizarServidorSenhaRemota.Visible;
        }

        private async void fblAtualizarAplicacao_Click(object sender, EventArgs e)
        {
            await AtualizarOnline();
        }

        /// <summary>
        /// AtualizarArquivoLocal is async void and catches its own exceptions, so this handler does
        /// not await it.
        /// </summary>
        private void fblAtualizarAplicacaoArquivo_Click(object sender, EventArgs e)
        {
            AtualizarArquivoLocal();
        }

        /// <summary>
        /// The flag is set before the timers stop. A background cycle that is already running
        /// therefore sees it in its finally and leaves its timer off, instead of restarting in the
        /// middle of the update.
        /// </summary>
        private async void fblAtualizarBanco_Click(object sender, EventArgs e)
        {
            try
            {
                _operacaoManual = true;
                ServerTimer_Backup.Enabled = false;
                ServerTimer_Tarefas.Enabled = false;
                ServerTimer_FireAndForget.Enabled = false;
                this.ControlsEnabled(false);

                _logService.MostrarLog(string.Empty);
                var Cod = ConversorHelper.Int(cmbAplicativo.SelectedValue);
                var aplicativo = await _aplicativoManager.BuscarPorCodAsync(Cod);
                if (aplicativo == null) throw new RegraDeNegocioException("Aplicativo não selecionado!");

                // Reapplies the database scripts for the version the application already has,
                // using its VersaoSistema as the target, with false as the third argument.
                await _atualizacaoAplicativoService.AtualizarBancoDados(aplicativo, aplicativo.VersaoSistema, false);
            }
            catch (RegraDeNegocioException rex)
            {
                new Notificator().asButtonOK().asError().notification(rex);
            }
            catch (Exception ex)
            {
                new Notificator().asButtonOK().asError().notification(ex.Message);
            }
            finally
            {
                // In reverse order: the flag is cleared before the timers are re-enabled. Enabling
                // a timer restarts its full 30 s countdown, so the next background cycle begins
                // about 30 s after the manual operation ends.
                this.ControlsEnabled(true);
                _operacaoManual = false;
                ServerTimer_Backup.Enabled = true;
                ServerTimer_Tarefas.Enabled = true;
                ServerTimer_FireAndForget.Enabled = true;
            }
        }

        /// <summary>
        /// Unlike the other manual operations, this one does not pause the timers and does not
        /// disable the controls while it runs.
        /// </summary>
        private async void fblAtualizarServidorSenhaRemota_Click(object sender, EventArgs e)
        {
            try
            {
                var cod = ConversorHelper.Int(cmbAplicativo.SelectedValue);
                var aplicativo = await _aplicativoManager.BuscarPorCodAsync(cod);
                if (aplicativo == null) throw new RegraDeNegocioException("Aplicativo não selecionado.");

                await _atualizacaoAplicativoService.AtualizarServidorSenhaRemotaOnline(aplicativo, true);
            }
            catch (RegraDeNegocioException rex)
            {
                new Notificator().asButtonOK().asError().notification(rex);
            }
            catch (Exception ex)
            {
                new Notificator().asButtonOK().asError().notification(ex.Message);
            }
        }


        /// <summary>
        /// Reads the available builds for the application's client, serial and current version. If
        /// there are none (null or empty), it only shows an info notice. Otherwise the user picks a
        /// build in a modal over a fade background. A result other than OK changes nothing. With
        /// OK, it resolves the chosen version to a concrete build and updates the application.
        /// </summary>
        private async Task AtualizarOnline()
        {
            try
            {
                _operacaoManual = true;
                ServerTimer_Backup.Enabled = false;
                ServerTimer_Tarefas.Enabled = false;
                ServerTimer_FireAndForget.Enabled = false;
                this.ControlsEnabled(false);

                var Cod = ConversorHelper.Int(cmbAplicativo.SelectedValue);
                var aplicativo = await _aplicativoManager.BuscarPorCodAsync(Cod);
                if (aplicativo == null) throw new RegraDeNegocioException("Aplicativo não selecionado!");

                var aplicativoBuildVersao = await _verificaVersaoService.VersoesDisponiveis(aplicativo.CodCliente, aplicativo.Serial, aplicativo.VersaoSistema);

                if (aplicativoBuildVersao != null && aplicativoBuildVersao.Count > 0)
                {
                    using (var frmAplicativoVersoes = new frmAplicativoVersoes(aplicativoBuildVersao))
                    {
                        var formBackground = new BackgroundFade(this.ParentForm, frmAplicativoVersoes, 15);

                        var result = frmAplicativoVersoes.ShowDialog(this.FindForm());

                        // The fade must be disposed and the host form reactivated before any
                        // further work, so any later notification appears over a normal main
                        // window.
                        formBackground.Dispose();
                        AtivaFormPrincipal();

                        if (result == DialogResult.OK)
                        {
                            // An exception thrown here leaves the using block, so the dialog is
                            // disposed, and the RegraDeNegocioException catch below shows the
                            // message.
                            if (!frmAplicativoVersoes.MotivoAtualizacao.HasValue) throw new RegraDeNegocioException("Motivo de atualização do aplicativo não foi informado.");

                            _logService.MostrarLog(string.Empty);

                            // CodAplicativo is converted to the UtilMivilin.Aplicativo enum
                            // because VersaoAtualizar takes the typed application rather than the
                            // numeric code.
                            var versaoAtualizar = await _verificaVersaoService.VersaoAtualizar(aplicativo.CodCliente, EnumHelper.RetornaEnum<UtilMivilin.Aplicativo>(aplicativo.CodAplicativo), frmAplicativoVersoes.VersaoAtualizar, aplicativo.VersaoSistema);

                            // Passes the resolved build and string.Empty as the file path. The
                            // file-based path passes null for the build and a file name instead.
                            await _atualizacaoAplicativoService.AtualizarAplicativo(Cod, versaoAtualizar, true, frmAplicativoVersoes.MotivoAtualizacao.Value, string.Empty, this);

                            _logService.MostrarLog("Sistema Atualizado com Sucesso!");

                            // Reloads the labels so the new version and update date from the
                            // stored record are shown.
                            CarregaInformacoesAplicativo();
                        };
                    }
                }
                else
                {
                    new Notificator().asButtonOK().asInfo().notification("Não existem versões disponíveis.");
                }

            }
            catch (RegraDeNegocioException rex)
            {
                new Notificator().asButtonOK().asError().notification(rex);
            }
            catch (Exception ex)
            {
                new Notificator().asButtonOK().asError().notification(ex.Message);
            }
            finally
            {
                this.ControlsEnabled(true);
                _operacaoManual = false;
                ServerTimer_Backup.Enabled = true;
                ServerTimer_Tarefas.Enabled = true;
                ServerTimer_FireAndForget.Enabled = true;
            }
        }

        /// <summary>
        /// Same pause and restore protocol as the online update. The application is validated
        /// before the file dialog opens. Cancelling the file dialog or the reason dialog ends
        /// without changes, and the finally still restores the timers and controls.
        /// </summary>
        private async void AtualizarArquivoLocal()
        {
            try
            {
                _operacaoManual = true;
                ServerTimer_Backup.Enabled = false;
                ServerTimer_Tarefas.Enabled = false;
                ServerTimer_FireAndForget.Enabled = false;
                this.ControlsEnabled(false);

                var Cod = ConversorHelper.Int(cmbAplicativo.SelectedValue);
                var aplicativo = await _aplicativoManager.BuscarPorCodAsync(Cod);
                if (aplicativo == null) throw new RegraDeNegocioException("Aplicativo não selecionado!");

                OpenFileDialog objOpenFileDialog = new OpenFileDialog();
                objOpenFileDialog.Title = "Selecione o arquivo da versão";
                // Only .zip files are offered. The selected path goes unchanged to
                // AtualizarAplicativo.
                objOpenFileDialog.Filter = "backup files|*.zip";
                objOpenFileDialog.RestoreDirectory = true;

                if (objOpenFileDialog.ShowDialog(this.FindForm()) == DialogResult.OK)
                {
                    // The log is cleared only after a file is chosen, so cancelling the dialog
                    // keeps the previous log text.
                    _logService.MostrarLog(string.Empty);

                    using (var frmMotivoAtualizacao = new frmMotivoAtualizacao())
                    {
                        var formBackground = new BackgroundFade(this.ParentForm, frmMotivoAtualizacao, 0);

                        var result = frmMotivoAtualizacao.ShowDialog(this.FindForm());

                        formBackground.Dispose();
                        AtivaFormPrincipal();

                        if (result == DialogResult.OK)
                        {
                            if (!frmMotivoAtualizacao.MotivoAtualizacao.HasValue) throw new RegraDeNegocioException("Motivo de atualização do aplicativo não foi informado.");
                            // The null build argument, together with a non-empty file name, sends
                            // AtualizarAplicativo down the local file route instead of a download.
                            await _atualizacaoAplicativoService.AtualizarAplicativo(Cod, null, true, frmMotivoAtualizacao.MotivoAtualizacao.Value, objOpenFileDialog.FileName, this);
                            _logService.MostrarLog("Sistema Atualizado com Sucesso!");

                            CarregaInformacoesAplicativo();
                        }
                    }
                }
            }
            catch (RegraDeNegocioException ex)
            {
                new Notificator().asButtonOK().asError().notification(ex);
            }
            catch (Exception ex)
            {
                new Notificator().asButtonOK().asError().notification(ex.Message);
            }
            finally
            {
                this.ControlsEnabled(true);
                _operacaoManual = false;
                ServerTimer_Backup.Enabled = true;
                ServerTimer_Tarefas.Enabled = true;
                ServerTimer_FireAndForget.Enabled = true;
            }
        }

        /// <summary>
        /// Backs up the selected application's database. The support checkbox value is read at the
        /// moment of the call.
        /// </summary>
        private async void fblIniciarBackup_Click(object sender, EventArgs e)
        {
            try
            {
                _operacaoManual = true;
                ServerTimer_Backup.Enabled = false;
                ServerTimer_Tarefas.Enabled = false;
                ServerTimer_FireAndForget.Enabled = false;
                ControlsEnabled(false);

                var Cod = ConversorHelper.Int(cmbAplicativo.SelectedValue);
                var aplicativo = await _aplicativoManager.BuscarPorCodAsync(Cod);
                if (aplicativo == null) throw new RegraDeNegocioException("Aplicativo não selecionado!");

                _logService.MostrarLog("Gerando backup do banco de dados [" + aplicativo.BancoDados + "] ");

                // CarregaInformacoesAplicativo runs only after the backup succeeds, so the backup
                // date label shows the new value. After a failure it keeps the old one.
                await _aplicativoManager.GerarBackupDBAsync(aplicativo, chkEnviarBackupSuporte.Checked, false);
                CarregaInformacoesAplicativo();
                _logService.MostrarLog("Backup realizado com sucesso!");
            }
            catch (RegraDeNegocioException ex)
            {
                new Notificator().asButtonOK().asError().notification(ex);
            }
            catch (Exception ex)
            {
                new Notificator().asButtonOK().asError().notification(ex.Message);
            }
            finally
            {
                // The checkbox is always unchecked, even when the backup fails, so sending to
                // support has to be chosen again for each backup.
                chkEnviarBackupSuporte.Checked = false;
                ControlsEnabled(true);
                _operacaoManual = false;
                ServerTimer_Backup.Enabled = true;
                ServerTimer_Tarefas.Enabled = true;
                ServerTimer_FireAndForget.Enabled = true;
            }
        }

        /// <summary>
        /// Runs on a thread pool thread, because no SynchronizingObject is set on the timer.
        /// ConfigureAwait(false) keeps the continuations off the UI thread. The three checks run in
        /// order, and a failure in one skips the rest for this cycle. The next cycle starts again
        /// from the first check.
        /// </summary>
        private async void ServerTimer_Backup_Elapsed(object sender, ElapsedEventArgs e)
        {

            var frm = (frmPrincipal)this.ParentForm;

            try
            {

                try

                {
                    frm?.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Backup, true, "Iniciando ciclo de Backups...");
                    _logService.MostrarLog(string.Empty);

                    frm?.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Backup, true, "Monitorando Backup DB...");
                    await _monitoramentoWorker.MonitorarBackupDBWorkerAsync().ConfigureAwait(false);

                    frm?.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Backup, true, "Verificando Backup DB Auditorio...");
                    await _monitoramentoWorker.MonitorarBackupDBAuditoriaWorkerAsync().ConfigureAwait(false);

                    frm?.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Backup, true, "Verificando Backup DB Auxiliares...");
                    await _monitoramentoWorker.MonitorarBackupBancosAuxiliaresAsync().ConfigureAwait(false);

                    _logService.MostrarLog(string.Empty);
                }
                catch (RegraDeNegocioException)
                {
                }
                catch (Exception ex)
                {
                    // Shows the message in the status indicator with the fourth argument true, as
                    // every failure path in this file does, and then writes the exception to the
                    // log file.
                    frm?.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Backup, false, ex.Message, true);
                    await _logService.SalvarArquivo("Falha no momitoramento", ex).ConfigureAwait(false);
                }
            }
            finally
            {
                // Clears the Backup status text whatever the outcome. Then it rearms the timer
                // only if no manual operation is in progress.
                frm?.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Backup, false, "");
                ServerTimer_Backup.Enabled = !_operacaoManual;
            }
        }

        /// <summary>
        /// Runs eight workers in a fixed order. Only the first four update the status text, so the
        /// last four run while "Limpando Temporários..." is still displayed. Any failure skips the
        /// remaining workers until the next cycle.
        /// </summary>
        private async void ServerTimerTarefas_Elapsed(object sender, ElapsedEventArgs e)
        {
            var frm = (frmPrincipal)this.ParentForm;

            try
            {

                try
                {
                    _logService.MostrarLog(string.Empty);

                    frm?.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Tarefas, true, "Monitorando Tarefas Portal...");
                    await _monitoramentoWorker.MonitorarTarefasPortalWorkerAsync().ConfigureAwait(false);

                    frm?.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Tarefas, true, "Monitorando Versão DevOps...");
                    await _monitoramentoWorker.MonitorarDevOpsWorkerAsync().ConfigureAwait(false);

                    frm?.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Tarefas, true, "Monitorando Atualização Mivilin...");
                    await _monitoramentoWorker.MonitorarAtualizacaoMivilinWorkerAsync().ConfigureAwait(false);

                    frm?.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Tarefas, true, "Limpando Temporários...");
                    await _monitoramentoWorker.MonitorarLimpezaTemporariosWorkerAsync().ConfigureAwait(false);

                    await _monitoramentoWorker.MonitorarContatosClienteWorkerAsync().ConfigureAwait(false);

                    await _monitoramentoWorker.MonitorarEmpresasVendaMensalWorkerAsync().ConfigureAwait(false);

                    await _monitoramentoWorker.MonitorarIdentityCacheWorkerAsync().ConfigureAwait(false);

                    await _monitoramentoWorker.MonitorarClientesUtilizamRegrasAtualizacaoTempAsync().ConfigureAwait(false);


                    _logService.MostrarLog(string.Empty);
                }
                catch (RegraDeNegocioException)
                {
                }
                catch (Exception ex)
                {
                    frm?.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Tarefas, false, ex.Message, true);
                    await _logService.SalvarArquivo("Falha no momitoramento", ex).ConfigureAwait(false);
                }
            }
            finally
            {
                frm?.AtualizarStatusSemaforo(frmPrincipal.TipoProcesso.Tarefas, false, "");
                // Same rearm rule as the backup cycle. A manual operation that is running when the
                // cycle ends keeps this timer stopped until the operation's finally enables it.
                ServerTimer_Tarefas.Enabled = !_operacaoManual;
            }
        }

        /// <summary>
        /// Not async. MonitorarTarefa runs synchronously up to its first await, and the resulting
        /// tasks go to FireAndForget. The timer is rearmed right away, so ticks come every 30 s
        /// whether or not the tasks have finished.
        /// </summary>
        private void ServerTimer_FireAndForget_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The duplicate check uses the second argument of MonitorarTarefa ("Monitorar
            // Índices"), not the label passed to FireAndForget.
            _taskService.FireAndForget(
                MonitorarTarefa(
                    frmPrincipal.TipoProcesso.FireAndForget,
                    "Monitorar Índices",
                    () => _monitoramentoWorker.MonitorarIndicesWorkerAsync()
                ),
                "MonitorarIndices"
            );

            _taskService.FireAndForget(
                MonitorarTarefa(
                    frmPrincipal.TipoProcesso.FireAndForget,
                    "Tarefas Internas",
                    () => _monitoramentoWorker.MonitorarTarefasInternasWorkerAsync()
                ),
                "MonitorarTarefasInternas"
            );

            _taskService.FireAndForget(
                MonitorarTarefa(
                    frmPrincipal.TipoProcesso.FireAndForget,
                    "Fila de Backup Clientes",
                    () => _monitoramentoWorker.MonitorarFilaBackupClientesWorkerAsync()
                ),
                "MonitorarBackupClientes"
            );

            ServerTimer_FireAndForget.Enabled = !_operacaoManual;
        }

        /// <summary>
        /// Skips a task whose name is still running. For example, if Monitorar Índices has not
        /// finished by the next 30 s tick, Contains is true and the method returns a completed task
        /// with no status update. The check and the add share one lock, so two ticks on different
        /// threads cannot both start the same task.
        /// </summary>
        private async Task MonitorarTarefa(
            frmPrincipal.TipoProcesso tipo,
            string nome,
            Func<Task> acao)
        {
            lock (_tarefasFireAndForgetProcessando)
            {
                // This return comes before the try, so the finally does not run and the name stays
                // owned by the instance that is still running.
                if (_tarefasFireAndForgetProcessando.Contains(nome))
                    return;

                _tarefasFireAndForgetProcessando.Add(nome);
            }

            var frm = (frmPrincipal)this.ParentForm;

            try
            {
                frm?.AtualizarStatusSemaforo(
                    tipo,
                    true,
                    nome);

                await acao();
            }
            catch (Exception ex)
            {
                frm?.AtualizarStatusSemaforo(
                    tipo,
                    false,
                    $"Erro em {nome}: {ex.Message}",
                    true);
            }
            finally
            {
                // The name is removed even after a failure, so the next tick can start this task
                // again.
                lock (_tarefasFireAndForgetProcessando)
                {
                    _tarefasFireAndForgetProcessando.Remove(nome);
                }

                frm?.AtualizarStatusSemaforo(
                    tipo,
                    false,
                    nome);
            }
        }

        /// <summary>
        /// Tests the FTP connection using credentials fetched from the backup service. Only the
        /// buttons are disabled here; the timers keep running. A RegraDeNegocioException is shown
        /// without asError, unlike the other handlers.
        /// </summary>
        private async void fblTestarConexaoFTP_Click(object sender, EventArgs e)
        {
            try
            {
                ControlsEnabled(false);

                var enderecoFTP = await _backupService.CredencialFTP(1000);
                await _ftpService.TestarConexao(enderecoFTP.Endereco, enderecoFTP.Usuario, enderecoFTP.Senha);
            }
            catch (RegraDeNegocioException ex)
            {
                new Notificator().asButtonOK().notification(ex);
            }
            catch (Exception ex)
            {
                new Notificator().asButtonOK().asError().notification(ex.Message);
            }
            finally
            {
                ControlsEnabled(true);
            }
        }

        /// <summary>
        /// Toggles every interactive control, including the hidden remote password button, but not
        /// the "?" help labels or the info labels. A new action control that is not added here
        /// stays clickable during manual operations.
        /// </summary>
        private void ControlsEnabled(bool enabled)
        {

            cmbAplicativo.Enabled = enabled;
            fblAtualizarAplicacao.Enabled = enabled;
            fblAtualizarAplicacaoArquivo.Enabled = enabled;
            fblAtualizarBanco.Enabled = enabled;
            fblAtualizarServidorSenhaRemota.Enabled = enabled;

            fblIniciarBackupBanco.Enabled = enabled;
            chkEnviarBackupSuporte.Enabled = enabled;

            fblTestarConexaoFTP.Enabled = enabled;
        }





    }



}
