/*
 * Declares a log contract with an event that carries a string, a synchronous display method, three
 * overloads that save to a file, and asynchronous removal and reading of file logs.
 */
using System;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface ILogService
    {
        /// <summary>
        /// Subscribers receive a single string argument.
        /// </summary>
        event Action<string> OnLogAtualizado;

        void MostrarLog(string mensagem);

        Task SalvarArquivo(string Acao, Exception ex);

        Task SalvarArquivo(string Acao, string Mensagem);

        /// <summary>
        /// This overload takes the inner exception and stack trace as strings, whereas the first
        /// overload takes an Exception.
        /// </summary>
        Task SalvarArquivo(string Acao, string Mensagem, string InnerException, string StackTrace);

        Task RemoverLogsArquivo();

        Task<string> ObterLogsArquivo();
    }
}
