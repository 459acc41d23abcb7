/*
 * Declares a single asynchronous exclusion-processing method that takes no arguments.
 */
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IBackupExcluirService
    {
        Task ProcessarExclusaoBackupsAsync();
    }
}
