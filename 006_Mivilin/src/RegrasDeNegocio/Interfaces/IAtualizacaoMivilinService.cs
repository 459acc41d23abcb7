/*
 * Declares one asynchronous check, VerificarAtualizacaoMivilin, that returns a bool.
 */
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IAtualizacaoMivilinService
    {
        Task<bool> VerificarAtualizacaoMivilin();
    }
}
