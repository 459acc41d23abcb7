/*
 * Declares asynchronous adding, listing and clearing of Log entities.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mivilin.Entidades;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface ILogManager
    {
        Task AdicionarLogAsync(Log log);

        Task<List<Log>> BuscarTodosAsync();

        Task LimparLogsAsync();
    }
}
