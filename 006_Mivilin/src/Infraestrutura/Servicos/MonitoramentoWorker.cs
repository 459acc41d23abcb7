/*
 * Runs a set of periodic maintenance jobs (database backups, index maintenance, client backup
 * queues, update checks, portal and internal tasks, cleanup and SQL Server setup), each exposed as
 * a public method meant to be called repeatedly by an outside scheduler. Most methods first ask
 * DeveExecutar whether their own in-memory timestamp plus a fixed interval has passed and return
 * at once if not; some are also switched off by a configuration flag. The real work is delegated
 * to the injected managers and services, and exceptions are caught and written through _logService
 * instead of propagating. A timestamp is stamped with MarcarExecutado only after the method's main
 * block finishes, so a run that fails early is retried on the next call rather than a full
 * interval later. Three jobs also hold a semaphore so overlapping calls of the same job skip
 * instead of running twice.
 */
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Intefaces;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.Servicos
{
    public class MonitoramentoWorker : IMonitoramentoWorker
    {
        /// <summary>
        /// The constructor only stores these collaborators. The Monitorar methods below call them,
        /// and most also use _logService, both for progress messages (MostrarLog) and for recording
        /// exceptions (SalvarArquivo).
        /// </summary>
        private readonly IAplicativoManager _aplicativoManager;
        private readonly ILogService _logService;
        private readonly IConfiguracaoManager _configuracaoManager;
        private readonly IConfiguracaoServicoBancoManager _configuracaoServicoBancoManager;
        private readonly IBackupService _backupService;
        private readonly IBackupClientesService _backupClientesService;
        private readonly IBackupExcluirService _backupExcluirService;
        private readonly IAtualizacaoMivilinService _atualizacaoMivilinService;
        private readonly IDevOpsService _devOpsService;
        private readonly ITarefasPortalService _tarefasPortalService;
        private readonly IArquivosTemporariosService _arquivosTemporariosService;
        private readonly ITarefaManager _tarefaManager;
        private readonly IContatoClienteService _contatoClienteService;
        private readonly IAvisoUtilizacaoRegrasAtualizacaoPrecoService _avisoUtilizacaoRegrasAtualizacaoPrecoService;
        private readonly IEmpresaMovimentoClienteService _empresaMovimentoClienteService;

        // Semáforos para evitar execução concorrente da mesma tarefa
        private readonly SemaphoreSlim _mutexMonitorarIndices = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Only index maintenance, internal tasks and the FTP client-backup queue have a semaphore.
        /// Each starts with one free slot and is tried with WaitAsync(0), which returns false
        /// immediately when the slot is taken, so a second concurrent call of the same job returns
        /// without waiting behind the first.
        /// </summary>
        private readonly SemaphoreSlim _mutexMonitorarTarefasInternas = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim _mutexMonitorarBackupClientes = new SemaphoreSlim(1, 1);

        // Variáveis para controle de intervalos
        private DateTime _dataVerificarBackupBancos = DateTime.MinValue;
        /// <summary>
        /// Every timestamp starts at DateTime.MinValue, so the first call of each timed method
        /// after this worker is created always runs. The values live only in this instance, so a
        /// new worker starts every interval over from the beginning.
        /// </summary>
        private DateTime _dataVerificarBackupBancosAuditoria = DateTime.MinValue;
        private DateTime _dataVerificarBackupBancosAuxiliares = DateTime.MinValue;
        private DateTime _dataVerificarIndicesBancos = DateTime.MinValue;
        private DateTime _dataVerificarAtualizacaoMivilin = DateTime.MinValue;
        private DateTime _dataVerificarBackupClientes = DateTime.MinValue;
        private DateTime _dataVerificarBackupExcluir = DateTime.MinValue;
        private DateTime _dataVerificarDevOps = DateTime.MinValue;
        private DateTime _dataVerificarTarefas = DateTime.MinValue;
        private DateTime _dataVerificarTarefasPortal = DateTime.MinValue;
        private DateTime _dataVerificarArquivosTemporarios = DateTime.MinValue;
        private DateTime _dataUltimaVerificacaoContatosCliente = DateTime.MinValue;
        private DateTime _dataUltimaVerificacaoMovimentoCliente = DateTime.MinValue;
        private DateTime _dataVerificarIdentityCache = DateTime.MinValue;

        /// <summary>
        /// Nothing is called here, so no I/O happens until one of the Monitorar methods runs.
        /// </summary>
        public MonitoramentoWorker(
            IAplicativoManager aplicativoManager,
            ILogService logService,
            IConfiguracaoManager configuracaoManager,
            IConfiguracaoServicoBancoManager configuracaoServicoBancoManager,
            IBackupService backupService,
            IBackupClientesService backupClientesService,
            IBackupExcluirService backupExcluirService,
            IAtualizacaoMivilinService atualizacaoMivilinService,
            IDevOpsService devOpsService,
            ITarefasPortalService tarefasPortalService,
            IArquivosTemporariosService arquivosTemporariosService,
            ITarefaManager tarefaManager,
            IContatoClienteService contatoClienteService,
            IEmpresaMovimentoClienteService empresaMovimentoClienteService,
            IAvisoUtilizacaoRegrasAtualizacaoPrecoService avisoUtilizacaoRegrasAtualizacaoPrecoService)
        {
            _aplicativoManager = aplicativoManager;
            _logService = logService;
            _configuracaoManager = configuracaoManager;
            _configuracaoServicoBancoManager = configuracaoServicoBancoManager;
            _backupService = backupService;
            _backupClientesService = backupClientesService;
            _backupExcluirService = backupExcluirService;
            _atualizacaoMivilinService = atualizacaoMivilinService;
            _devOpsService = devOpsService;
            _tarefasPortalService = tarefasPortalService;
            _arquivosTemporariosService = arquivosTemporariosService;
            _tarefaManager = tarefaManager;
            _contatoClienteService = contatoClienteService;
            _empresaMovimentoClienteService = empresaMovimentoClienteService;
            _avisoUtilizacaoRegrasAtualizacaoPrecoService = avisoUtilizacaoRegrasAtualizacaoPrecoService;
        }

        /// <summary>
        /// Returns true once intervalo has fully passed since ultimaExecucao, measured in local
        /// time. With a last run at 10:00 and five minutes, a call at 10:04 gets false and a call
        /// at 10:05 gets true. It only reads the timestamp. Callers record a run separately with
        /// MarcarExecutado after the work, so a run that fails before that point is retried on the
        /// next call.
        /// </summary>
        private bool DeveExecutar(ref DateTime ultimaExecucao, TimeSpan intervalo)
        {
            if (ultimaExecucao.Add(intervalo) > DateTime.Now) return false;
            return true;
        }

        /// <summary>
        /// Writes the current local time into the caller's own field through ref, so one helper
        /// serves all fourteen timestamps.
        /// </summary>
        private void MarcarExecutado(ref DateTime ultimaExecucao)
        {
            ultimaExecucao = DateTime.Now;
        }

        // --- MÉTODOS ---

        // 1. Backup Bancos
        public async Task MonitorarBackupDBWorkerAsync()
        {
            // The five-minute gate only limits how often the application list is scanned. Whether
            // a given database is due for backup is decided by DeveFazerBackup for each
            // application.
            if (!DeveExecutar(ref _dataVerificarBackupBancos, TimeSpan.FromMinutes(5))) return;

            _logService.MostrarLog("Iniciando monitoramento de backups agendados...");
            try
            {
                var aplicativos = await _aplicativoManager.BuscarTodosAsync().ConfigureAwait(false);
                foreach (var aplicativo in aplicativos)
                {
                    if (_aplicativoManager.DeveFazerBackup(aplicativo))
                    {
                        // A failure for one database is logged and the loop moves on, so one bad
                        // backup neither blocks the rest nor keeps the timestamp below from being
                        // set.
                        try
                        {
                            _logService.MostrarLog($"Efetuando backup do banco {aplicativo.BancoDados}. Aguarde...");

                            await _aplicativoManager.GerarBackupDBAsync(aplicativo, false, true).ConfigureAwait(false);

                            _logService.MostrarLog($"Backup concluído para {aplicativo.BancoDados}.");
                        }
                        catch (Exception exErro)
                        {
                            await _logService.SalvarArquivo($"Falha no backup de {aplicativo.BancoDados}", exErro).ConfigureAwait(false);
                        }
                    }
                }
                // This is reached only when BuscarTodosAsync succeeded. If the listing throws, the
                // timestamp stays old and the next call scans again.
                MarcarExecutado(ref _dataVerificarBackupBancos);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop de Monitoramento de Backup.", ex).ConfigureAwait(false);
            }
        }

        // 2. Backup Auditoria
        public async Task MonitorarBackupDBAuditoriaWorkerAsync()
        {
            // Same flow as the main backup, using the auditoria-specific due check and backup
            // call. The outer error text in the catch below matches the one in
            // MonitorarBackupDBWorkerAsync, so that log line alone does not tell the two jobs
            // apart.
            if (!DeveExecutar(ref _dataVerificarBackupBancosAuditoria, TimeSpan.FromMinutes(5))) return;

            _logService.MostrarLog("Iniciando monitoramento de backups de auditoria agendados...");
            try
            {
                var aplicativos = await _aplicativoManager.BuscarTodosAsync().ConfigureAwait(false);
                foreach (var aplicativo in aplicativos)
                {
                    if (_aplicativoManager.DeveFazerBackupAuditoria(aplicativo))
                    {
                        try
                        {
                            _logService.MostrarLog($"Efetuando backup do banco de auditoria {aplicativo.BancoDados}. Aguarde...");

                            await _aplicativoManager.GerarBackupDBAuditoriaAsync(aplicativo).ConfigureAwait(false);

                            _logService.MostrarLog($"Backup concluído para {aplicativo.BancoDados}.");
                        }
                        catch (Exception exErro)
                        {
                            await _logService.SalvarArquivo($"Falha no backup de {aplicativo.BancoDados}", exErro).ConfigureAwait(false);
                        }
                    }
                }
                MarcarExecutado(ref _dataVerificarBackupBancosAuditoria);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop de Monitoramento de Backup.", ex).ConfigureAwait(false);
            }
        }

        // 3. Backup Clientes (FTP)
        public async Task MonitorarFilaBackupClientesWorkerAsync()
        {
            // MonitoraBackupServidorFTP is read on every call, so turning it on or off takes
            // effect on the next call without restarting the worker.
            if (!_configuracaoManager.ConfiguracaoAtual.MonitoraBackupServidorFTP) return;
            if (!DeveExecutar(ref _dataVerificarBackupClientes, TimeSpan.FromMinutes(1))) return;

            // Lock para Backup Clientes
            if (!await _mutexMonitorarBackupClientes.WaitAsync(0).ConfigureAwait(false)) return;

            // Deletions are processed before the queue; the lock is released whatever they throw.
            try
            {
                await MonitorarBackupExcluirWorkerAsync().ConfigureAwait(false);
                await MonitorarBackupClientesWorkerAsync().ConfigureAwait(false);
                // Both inner methods catch and log their own exceptions, so this timestamp is
                // normally set even when deletion or queue processing failed, and the next pass
                // then waits the full minute.
                MarcarExecutado(ref _dataVerificarBackupClientes);
            }
            finally
            {
                _mutexMonitorarBackupClientes.Release();
            }
        }

        /// <summary>
        /// Fetches the pending queue from _backupService and hands it to _backupClientesService. A
        /// null or empty queue skips the processing step. It is called only from
        /// MonitorarFilaBackupClientesWorkerAsync, which holds its semaphore.
        /// </summary>
        private async Task MonitorarBackupClientesWorkerAsync()
        {
            _logService.MostrarLog("Iniciando monitoramento de backups de clientes no Portal.");
            try
            {
                var listBackupFila = await _backupService.BackupFila().ConfigureAwait(false);

                if (listBackupFila != null && listBackupFila.Count > 0)
                    await _backupClientesService.ProcessarFila(listBackupFila).ConfigureAwait(false);

                _logService.MostrarLog(string.Empty);
            }
            catch (Exception ex)
            {
                _logService.MostrarLog("Erro ao copiar arquivos de backup portal: " + ex.Message);
                await _logService.SalvarArquivo("Erro ao copiar arquivos de backup portal.", ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Errors here are logged and swallowed, so the queue step that the caller runs next still
        /// happens after a failed deletion pass.
        /// </summary>
        private async Task MonitorarBackupExcluirWorkerAsync()
        {
            try
            {
                await _backupExcluirService.ProcessarExclusaoBackupsAsync().ConfigureAwait(false);
                MarcarExecutado(ref _dataVerificarBackupExcluir);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop de Exclusão de Backups.", ex).ConfigureAwait(false);
            }
        }

        // 4. Índices
        public async Task MonitorarIndicesWorkerAsync()
        {
            // The timing check comes before the lock, and the lock is taken outside the try. The
            // finally below therefore releases the semaphore only when this call actually acquired
            // it.
            if (!DeveExecutar(ref _dataVerificarIndicesBancos, TimeSpan.FromMinutes(5))) return;

            if (!await _mutexMonitorarIndices.WaitAsync(0).ConfigureAwait(false)) return;

            _logService.MostrarLog("Iniciando monitoramento de manutenção de índices...");
            try
            {
                // A blank HorasManutencalBancoDados turns the job off. Nothing is marked in that
                // case, so once five minutes have passed the setting is read again on every call.
                if (!string.IsNullOrWhiteSpace(_configuracaoManager.ConfiguracaoAtual.HorasManutencalBancoDados))
                {
                    // A value with three pipe-separated entries yields a three-element array, and
                    // a value with no pipe yields one entry. DeveFazerManutencaoIndices receives
                    // the pieces as they are, untrimmed.
                    var horasManutencaoBanco = _configuracaoManager.ConfiguracaoAtual.HorasManutencalBancoDados.Split('|');
                    var aplicativos = await _aplicativoManager.BuscarTodosAsync().ConfigureAwait(false);

                    if (aplicativos != null && aplicativos.Count > 0)
                    {
                        foreach (var aplicativo in aplicativos)
                        {
                            if (_aplicativoManager.DeveFazerManutencaoIndices(aplicativo, horasManutencaoBanco))
                            {
                                try
                                {
                                    _logService.MostrarLog($"Efetuando manutenção de índices do banco {aplicativo.BancoDados}.");
                                    await _aplicativoManager.ExecutarManutencaoIndicesAsync(aplicativo).ConfigureAwait(false);
                                    _logService.MostrarLog($"Manutenção concluída para {aplicativo.BancoDados}.");
                                }
                                catch (Exception exErro)
                                {
                                    await _logService.SalvarArquivo($"Falha na manutenção de {aplicativo.BancoDados}", exErro).ConfigureAwait(false);
                                }
                            }
                        }
                        // The timestamp is set only when at least one application exists, so an
                        // empty list makes the scan repeat on every call.
                        MarcarExecutado(ref _dataVerificarIndicesBancos);
                        _logService.MostrarLog(string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop de Monitoramento de Índices.", ex).ConfigureAwait(false);
            }
            finally
            {
                _mutexMonitorarIndices.Release();
            }
        }

        // 5. Backup Bancos Auxiliares (4 em 4 horas)
        public async Task MonitorarBackupBancosAuxiliaresAsync()
        {
            // Four-hour gate. Whether a given server configuration is due is decided by
            // DeveFazerBackupAuxiliar.
            if (!DeveExecutar(ref _dataVerificarBackupBancosAuxiliares, TimeSpan.FromHours(4))) return;

            _logService.MostrarLog("Iniciando monitoramento de backups de bancos auxiliares (master, msdb)...");
            try
            {
                var configuracoesServicoBancos = await _configuracaoServicoBancoManager.BuscarTodosAsync().ConfigureAwait(false);

                // Só faz backup se existir algum banco (para validação da config)
                var aplicativos = await _aplicativoManager.BuscarTodosAsync().ConfigureAwait(false);
                // Returning here skips MarcarExecutado, so with no applications registered both
                // lookups repeat on every call instead of every four hours. The configurations
                // were already fetched above but go unused on this path.
                if (aplicativos.Count == 0) return;

                foreach (var configServicoBanco in configuracoesServicoBancos)
                {
                    if (_configuracaoServicoBancoManager.DeveFazerBackupAuxiliar(configServicoBanco))
                    {
                        try
                        {
                            _logService.MostrarLog($"Iniciando backup de bancos auxiliares para a configuração Cód: {configServicoBanco.Cod}...");

                            await _configuracaoServicoBancoManager.GerarBackupBancosAuxiliaresAsync(configServicoBanco).ConfigureAwait(false);

                            _logService.MostrarLog($"Backup de bancos auxiliares concluído para a Cód: {configServicoBanco.Cod}.");
                        }
                        catch (Exception exErro)
                        {
                            await _logService.SalvarArquivo($"Falha no backup de bancos auxiliares (Cód: {configServicoBanco.Cod})", exErro).ConfigureAwait(false);
                        }
                    }
                }
                MarcarExecutado(ref _dataVerificarBackupBancosAuxiliares);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop de Monitoramento de Backups Auxiliares.", ex).ConfigureAwait(false);
            }
        }

        // 6. Atualização Mivilin
        public async Task MonitorarAtualizacaoMivilinWorkerAsync()
        {
            // Daily gate. If the check throws, the timestamp stays unset, so the check is retried
            // on every later call until one succeeds.
            if (!DeveExecutar(ref _dataVerificarAtualizacaoMivilin, TimeSpan.FromDays(1))) return;

            _logService.MostrarLog("Iniciando monitoramento da versão do Mivilin...");
            try
            {
                await _atualizacaoMivilinService.VerificarAtualizacaoMivilin().ConfigureAwait(false);
                MarcarExecutado(ref _dataVerificarAtualizacaoMivilin);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop de Monitoramento de Atualização do Mivilin.", ex).ConfigureAwait(false);
            }
        }

        // 7. DevOps
        public async Task MonitorarDevOpsWorkerAsync()
        {
            // The GeraVersaoTFS setting must be on and a minute must have passed since the last
            // successful run.
            if (!_configuracaoManager.ConfiguracaoAtual.GeraVersaoTFS) return;
            if (!DeveExecutar(ref _dataVerificarDevOps, TimeSpan.FromMinutes(1))) return;

            try
            {
                await _devOpsService.MonitorarDevOpsAsync().ConfigureAwait(false);
                MarcarExecutado(ref _dataVerificarDevOps);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop do DevOps Service.", ex).ConfigureAwait(false);
            }
        }

        // 8. Tarefas Internas
        public async Task MonitorarTarefasInternasWorkerAsync()
        {
            if (!DeveExecutar(ref _dataVerificarTarefas, TimeSpan.FromMinutes(5))) return;

            // Lock para evitar execução concorrente
            if (!await _mutexMonitorarTarefasInternas.WaitAsync(0).ConfigureAwait(false)) return;

            // The lock is taken after the timing check and released only in this try's finally,
            // following the same pattern as the index job.
            try
            {
                await _tarefaManager.ProcessarTarefasPendentesAsync().ConfigureAwait(false);
                MarcarExecutado(ref _dataVerificarTarefas);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop de Tarefas.", ex).ConfigureAwait(false);
            }
            finally
            {
                _mutexMonitorarTarefasInternas.Release();
            }
        }

        // 9. Tarefas Portal
        public async Task MonitorarTarefasPortalWorkerAsync()
        {
            // Ten-minute gate with no semaphore. A failing run leaves the timestamp unset and is
            // retried on the next call.
            if (!DeveExecutar(ref _dataVerificarTarefasPortal, TimeSpan.FromMinutes(10))) return;

            try
            {
                await _tarefasPortalService.MonitorarTarefasAsync().ConfigureAwait(false);
                MarcarExecutado(ref _dataVerificarTarefasPortal);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop de Tarefas do Portal.", ex).ConfigureAwait(false);
            }
        }

        // 10. Limpeza
        public async Task MonitorarLimpezaTemporariosWorkerAsync()
        {
            // Daily cleanup. The same retry-on-failure rule applies, because MarcarExecutado
            // follows the awaited call.
            if (!DeveExecutar(ref _dataVerificarArquivosTemporarios, TimeSpan.FromDays(1))) return;

            try
            {
                await _arquivosTemporariosService.ExecutarLimpezaAsync().ConfigureAwait(false);
                MarcarExecutado(ref _dataVerificarArquivosTemporarios);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop de Limpeza de Arquivos Temporários.", ex).ConfigureAwait(false);
            }
        }

        // 11. Outros
        public async Task MonitorarContatosClienteWorkerAsync()
        {
            // Contacts and monthly movement each keep their own four-hour timestamp, so they run
            // independently even though both use the same interval.
            if (!DeveExecutar(ref _dataUltimaVerificacaoContatosCliente, TimeSpan.FromHours(4))) return;
            try
            {
                await _contatoClienteService.MonitorarContatosAsync().ConfigureAwait(false);
                MarcarExecutado(ref _dataUltimaVerificacaoContatosCliente);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop de tarefas*.", ex).ConfigureAwait(false);
            }
        }

        public async Task MonitorarEmpresasVendaMensalWorkerAsync()
        {
            if (!DeveExecutar(ref _dataUltimaVerificacaoMovimentoCliente, TimeSpan.FromHours(4))) return;
            try
            {
                await _empresaMovimentoClienteService.MonitorarMovimentoAsync().ConfigureAwait(false);
                MarcarExecutado(ref _dataUltimaVerificacaoMovimentoCliente);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop de Movimento Mensal.", ex).ConfigureAwait(false);
            }
        }

        public async Task MonitorarClientesUtilizamRegrasAtualizacaoTempAsync()
        {
            // This job is gated by a persisted configuration flag instead of a timestamp. It runs
            // on every call until it succeeds once and is skipped after that.
            if (_configuracaoManager.ConfiguracaoAtual.EnviouAvisoRegrasAtualizacaoPreco) return;
            try
            {
                await _avisoUtilizacaoRegrasAtualizacaoPrecoService.MonitorarClientesUtilizamRegrasAtualizacaoPrecoAsync().ConfigureAwait(false);
                // The flag is set and saved only after the service call returns. If that call
                // throws, the catch logs it and the flag is left unset, so the next call runs the
                // service again.
                _configuracaoManager.ConfiguracaoAtual.AtualizaFlagAvisoRegrasAtualizacaoPreco(true);
                await _configuracaoManager.SalvarConfiguracaoAsync(_configuracaoManager.ConfiguracaoAtual);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop de Monitoramento.", ex).ConfigureAwait(false);
            }
        }

        public async Task MonitorarIdentityCacheWorkerAsync()
        {
            // Thirty-day gate. Because timestamps are held in memory, the job also runs on the
            // first call after each new worker instance.
            if (!DeveExecutar(ref _dataVerificarIdentityCache, TimeSpan.FromDays(30))) return;
            try
            {
                var configuracoesServicoBancos = await _configuracaoServicoBancoManager.BuscarTodosAsync().ConfigureAwait(false);
                foreach (var config in configuracoesServicoBancos)
                {
                    // Each instance has its own try, so an unreachable server is logged and the
                    // loop continues. The timestamp is still set after the loop, so a failed
                    // instance is not retried until the next pass.
                    try
                    {
                        var db = new MOD_DB(config, "master");
                        // The lookup in the master database's sys.procedures decides whether the
                        // procedure already exists. A null or empty result from PegaCampoAsync is
                        // taken as absent and leads to creation.
                        var existe = await db.PegaCampoAsync("sys.procedures", "name", "", "WHERE name = 'DisableIdentityCache'", "", "Cod");

                        if (string.IsNullOrEmpty(existe))
                        {
                            _logService.MostrarLog("Criando procedure DisableIdentityCache na instância " + config.ServidorSQL);
                            // The procedure has to exist before sp_procoption can reference it by
                            // name. The STARTUP option then has SQL Server run it automatically
                            // each time the instance starts.
                            await db.ExecutaSQLAsync("CREATE PROCEDURE DisableIdentityCache AS DBCC TRACEON (272, -1);");
                            await db.ExecutaSQLAsync("EXEC sp_procoption @ProcName = 'DisableIdentityCache', @OptionName = 'STARTUP', @OptionValue = 'ON'");
                            _logService.MostrarLog("Procedure DisableIdentityCache configurada com sucesso em " + config.ServidorSQL);
                        }
                    }
                    catch (Exception ex)
                    {
                        await _logService.SalvarArquivo("Erro ao configurar DisableIdentityCache (" + config.ServidorSQL + ")", ex).ConfigureAwait(false);
                    }
                }
                MarcarExecutado(ref _dataVerificarIdentityCache);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro fatal no loop de Identity Cache.", ex).ConfigureAwait(false);
            }
        }
    }
}
