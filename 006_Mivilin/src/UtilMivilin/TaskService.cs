/*
 * Adds a continuation that runs only when the given task faults and records its flattened
 * AggregateException under the task name, so failures of unawaited tasks still reach the log.
 */
using System;
using System.Threading.Tasks;
using Mivilin.RegrasDeNegocio.Interfaces;
using Mivilin.UtilMivilin.Interfaces;

namespace Mivilin.UtilMivilin;

public class TaskService : ITaskService
{
    private readonly ILogService _logService;

    public TaskService(ILogService logService)
    {
        _logService = logService;
    }

    public void FireAndForget(Task task, string nomeTarefa = "")
    {
        // Tasks that succeed or are cancelled skip this continuation.
        task.ContinueWith(async t =>
        {
            if (t.Exception != null)
            {
                // Loga o erro agregado
                await _logService.SalvarArquivo(
                    "Erro na tarefa FireAndForget " + nomeTarefa,
                    t.Exception.Flatten()
                ).ConfigureAwait(false);
            }
        }, TaskContinuationOptions.OnlyOnFaulted);
    }
}
