/*
 * Tests communication with the portal and returns the result as a bool.
 */
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.TesteComunicacao.Interfaces
{
    public interface ITesteComunicacaoService
    {
        Task<bool> Testar();
    }
}
