using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    /// <summary>
    /// Runs a monitoring pass over tasks that come from the portal.
    /// </summary>
    public interface ITarefasPortalService
    {
        Task MonitorarTarefasAsync();
    }
}
