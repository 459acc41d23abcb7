/*
 * Exposes the current Configuracao as a read-only property, next to asynchronous cache
 * initialization and saving.
 */
using Mivilin.Entidades;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IConfiguracaoManager
    {
        Configuracao ConfiguracaoAtual { get; }

        Task InitializeCacheAsync();

        /// <summary>
        /// Takes a whole Configuracao instance rather than separate fields.
        /// </summary>
        Task SalvarConfiguracaoAsync(Configuracao configuracao);
    }
}
