/*
 * Declares one asynchronous RunMigrations method that takes no arguments.
 */
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IDataMigrator
    {
        Task RunMigrations();
    }
}
