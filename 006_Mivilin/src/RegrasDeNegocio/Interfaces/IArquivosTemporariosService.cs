/*
 * Declares a single asynchronous cleanup entry point that takes no arguments.
 */
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IArquivosTemporariosService
    {
        Task ExecutarLimpezaAsync();
    }
}
