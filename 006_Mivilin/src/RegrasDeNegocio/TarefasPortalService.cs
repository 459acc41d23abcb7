/*
 * Fetches pending tasks from the portal and runs each one against the local application whose
 * serial matches. Supported tasks trigger a backup, database maintenance, an application update, a
 * check for Mivilin updates or a change of backup schedule. After the work the task is marked
 * complete on the portal. On failure, the exception message is written back onto the portal task
 * and logged locally, and processing moves on to the next task. Tasks run one at a time, in the
 * order the portal returns them.
 */
using Mivilin.Infraestrutura.ServicosExternos.Portal.Tarefas.Model;
using Mivilin.Entidades;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Tarefas.Interfaces;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MotivoAtualizacao = Mivilin.UtilMivilin.MotivoAtualizacao;


namespace Mivilin.RegrasDeNegocio
{
    public class TarefasPortalService : ITarefasPortalService
    {
        private readonly ILogService _logService;
        private readonly ITarefasService _tarefasService;
        private readonly IAplicativoManager _aplicativoManager;
        private readonly IBackupDbService _backupDbService;
        private readonly IAtualizacaoMivilinService _atualizacaoMivilinService;
        private readonly IAtualizacaoAplicativoService _atualizacaoAplicativoService;

        public TarefasPortalService(
            ILogService logService,
            ITarefasService tarefasService,
            IAplicativoManager aplicativoManager,
            IBackupDbService backupDbService,
            IAtualizacaoMivilinService atualizacaoMivilinService,
            IAtualizacaoAplicativoService atualizacaoAplicativoService)
        {
            _logService = logService;
            _tarefasService = tarefasService;
            _aplicativoManager = aplicativoManager;
            _backupDbService = backupDbService;
            _atualizacaoMivilinService = atualizacaoMivilinService;
            _atualizacaoAplicativoService = atualizacaoAplicativoService;
        }

        public async Task MonitorarTarefasAsync()
        {
            try
            {
                var listTarefas = await _tarefasService.Buscar();
                // A null or empty list ends the pass before any applications are loaded.
                if (listTarefas == null || listTarefas.Count == 0) return;

                // Applications are loaded once and shared by every task in this pass.
                var aplicativos = await _aplicativoManager.BuscarTodosAsync();

                foreach (var tarefa in listTarefas)
                {
                    await ProcessarTarefaUnicaAsync(tarefa, aplicativos);
                }
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro geral ao monitorar tarefas do Portal", ex).ConfigureAwait(false);
            }
        }

        private async Task ProcessarTarefaUnicaAsync(ClienteAplicativoTarefa tarefa, List<Aplicativo> aplicativos)
        {
            var aplicativo = aplicativos.FirstOrDefault(x => x.Serial == tarefa.Serial);
            // A task whose serial matches no application is skipped without completing or
            // reporting it, so it stays pending on the portal.
            int codCliente = aplicativo?.CodCliente ?? 0;
            if (aplicativo == null) return;

            try
            {
                switch (tarefa.Tarefa)
                {
                    case "FazerBackup":
                        await _aplicativoManager.GerarBackupDBAsync(aplicativo, true, false);
                        break;

                    case "FazerManutencaoBanco":
                        await ExecutarManutencaoCompleta(aplicativo);
                        break;

                    case "Atualizar":
                        // A task without a version does not run an update but still reaches
                        // Concluir below, so it is marked complete.
                        if (tarefa.VersaoAtualizar == null)
                            break;

                        // CodigoMotivoAtualizacao must have a value here; if it is null, .Value
                        // throws and the task takes the failure path.
                        await _atualizacaoAplicativoService.AtualizarAplicativo(aplicativo.Cod, tarefa.VersaoAtualizar, false, (MotivoAtualizacao)tarefa.CodigoMotivoAtualizacao.Value, "", null);
                        break;

                    case "AtualizarSmuf":
                        await _atualizacaoMivilinService.VerificarAtualizacaoMivilin();
                        break;

                    case "PeriodicidadeBackup":
                        // The portal's Mensagem text is applied as the new backup schedule and
                        // saved through the application manager.
                        aplicativo.SetHorasBackupBancoDados(tarefa.Mensagem);
                        await _aplicativoManager.AtualizarAsync(aplicativo);
                        break;

                    default:
                        // Unknown tasks are only shown on screen, then concluded like the others.
                        _logService.MostrarLog($"Tarefa desconhecida recebida: {tarefa.Tarefa}");
                        break;
                }

                await _tarefasService.Concluir(tarefa.Cod, codCliente);
            }
            catch (Exception ex)
            {
                // Reporting the error to the portal is best effort; a failure there is swallowed
                // so the local log entry is still written.
                try
                {
                    tarefa.Mensagem = ex.Message;
                    await _tarefasService.Alterar(tarefa, codCliente);
                }
                catch { }

                await _logService.SalvarArquivo($"Erro ao executar tarefa '{tarefa.Tarefa}' do Portal", ex).ConfigureAwait(false);
            }
        }

        private async Task ExecutarManutencaoCompleta(Aplicativo aplicativo)
        {
            // The steps run in this order; a failure skips the remaining ones, and the task is
            // reported as failed.
            await _backupDbService.AtualizaOpcaoFechamentoAutomaticoBancoDados(aplicativo);
            await _backupDbService.VerificarIndicesFragmentados(aplicativo);
            await _backupDbService.RedimensionarArquivoLog(aplicativo);
        }
    }
}
