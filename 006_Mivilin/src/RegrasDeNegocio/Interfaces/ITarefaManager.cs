/*
 * Declares asynchronous management of Tarefa records. It also declares helpers that schedule
 * backup-related tasks for an Aplicativo at a given DateTime, and processing of pending tasks.
 */
using System.Threading.Tasks;
using Mivilin.Entidades;
using System.Collections.Generic;
using System;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface ITarefaManager
    {
        Task AdicionarAsync(Tarefa tarefa);

        /// <summary>
        /// Receives the Aplicativo, a file path, the DateTime to execute and a forcarEnvio flag;
        /// unlike the zip variant, it has no default value.
        /// </summary>
        Task AdicionarTarefaEnviarBackupSuporteAsync(Aplicativo aplicativo, string arquivo, DateTime dataExecutar, bool forcarEnvio);

        Task AdicionarTarefaZiparBackupAsync(Aplicativo aplicativo, string arquivo, DateTime dataExecutar);

        Task AtualizarAsync(Tarefa tarefa);

        Task ExcluirPorCodAsync(int cod);

        Task<List<Tarefa>> BuscarTodosAsync();

        Task ProcessarTarefasPendentesAsync();

        /// <summary>
        /// Takes codAplicativo rather than an Aplicativo instance.
        /// </summary>
        Task RemoverTarefasEnviarBackupSuporteAsync(int codAplicativo);
    }
}
