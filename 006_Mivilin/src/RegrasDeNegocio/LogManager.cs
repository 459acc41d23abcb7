/*
 * Persists log entries through an XML-backed repository, newest first and capped at 100. Each
 * write reads the whole list, edits it and writes it back. Writes go through one semaphore held by
 * this instance, so concurrent adds and clears on it do not interleave their read-modify-write
 * cycles. Reads go straight to the repository without taking it.
 */
using Mivilin.Entidades;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.RegrasDeNegocio.Interfaces;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    /// <summary>
    /// Gerenciador de logs com acesso serializado ao repositório.
    /// Mantém apenas os 100 logs mais recentes.
    /// </summary>
    public class LogManager : ILogManager
    {
        private readonly IGenericXmlRepository<Log> _repository;

        /// <summary>
        /// A single slot used as an async lock; the Release in each finally means a failing save
        /// does not leave it taken.
        /// </summary>
        private readonly SemaphoreSlim _logManagerMutex = new SemaphoreSlim(1, 1); 

        public LogManager(IGenericXmlRepository<Log> repository)
        {
            _repository = repository;
        }

        public async Task AdicionarLogAsync(Log log)
        {
            await _logManagerMutex.WaitAsync().ConfigureAwait(false);
            try
            {
                // A null result from the repository is treated as an empty log.
                var logs = await _repository.BuscarTodosAsync().ConfigureAwait(false) ?? new List<Log>();

                logs.Insert(0, log);

                if (logs.Count > 100)
                {
                    // Example: 100 stored entries plus the new one make 101, and the single oldest
                    // entry, at index 100, is dropped.
                    logs.RemoveRange(100, logs.Count - 100);
                }

                await _repository.SalvarAsync(logs).ConfigureAwait(false);
            }
            finally
            {
                _logManagerMutex.Release();
            }
        }

        public async Task<List<Log>> BuscarTodosAsync()
        {
            return await _repository.BuscarTodosAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Takes the same semaphore as an add, so an add in progress cannot undo the clear.
        /// </summary>
        public async Task LimparLogsAsync()
        {
            await _logManagerMutex.WaitAsync().ConfigureAwait(false);
            try
            {
                await _repository.SalvarAsync(new List<Log>()).ConfigureAwait(false);
            }
            finally
            {
                _logManagerMutex.Release();
            }
        }
    }
}
