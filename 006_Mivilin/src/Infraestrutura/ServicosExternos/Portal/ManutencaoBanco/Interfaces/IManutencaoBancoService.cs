/*
 * Reports to the portal that database maintenance was done for a client code and serial.
 */
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.ManutencaoBanco.Interfaces
{
    public interface IManutencaoBancoService
    {
        Task ManutencaoRealizada(int CodCliente, string Serial);
    }
}
