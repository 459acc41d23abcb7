/*
 * Declares a single asynchronous monitoring method that takes no arguments.
 */
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IDevOpsService
    {
        Task MonitorarDevOpsAsync();
    }
}
