/*
 * Declares fourteen parameterless asynchronous monitoring routines, covering update checks,
 * several kinds of backup, client contacts, monthly sales, indexes, temporary cleanup, internal
 * and portal tasks, price-rule usage and an identity cache. Each implementation must therefore
 * obtain its settings from its own dependencies.
 */
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.Servicos
{
    public interface IMonitoramentoWorker
    {
        Task MonitorarAtualizacaoMivilinWorkerAsync();
        Task MonitorarBackupBancosAuxiliaresAsync();
        Task MonitorarBackupDBAuditoriaWorkerAsync();
        Task MonitorarBackupDBWorkerAsync();
        Task MonitorarContatosClienteWorkerAsync();
        Task MonitorarDevOpsWorkerAsync();
        Task MonitorarEmpresasVendaMensalWorkerAsync();
        Task MonitorarFilaBackupClientesWorkerAsync();
        Task MonitorarIndicesWorkerAsync();
        Task MonitorarLimpezaTemporariosWorkerAsync();
        Task MonitorarTarefasInternasWorkerAsync();
        Task MonitorarTarefasPortalWorkerAsync();
        Task MonitorarClientesUtilizamRegrasAtualizacaoTempAsync();
        Task MonitorarIdentityCacheWorkerAsync();
    }
}
