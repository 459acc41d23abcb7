using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    /// <summary>
    /// Runs a monitoring pass over company activity at clients.
    /// </summary>
    public interface IEmpresaMovimentoClienteService
    {
        Task MonitorarMovimentoAsync();
    }
}
