/*
 * Declares asynchronous database maintenance operations on an Aplicativo. It also declares a
 * backup method that returns a string.
 */
using Mivilin.Entidades;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IBackupDbService
    {
        Task AtualizaOpcaoFechamentoAutomaticoBancoDados(Aplicativo aplicativo);

        /// <summary>
        /// Takes the client code, the database name and a ConfiguracaoServicoBanco, and returns a
        /// string.
        /// </summary>
        Task<string> GerarBackup(int codCliente, string bancoDados, ConfiguracaoServicoBanco configuracaoServicoBanco);

        Task RedimensionarArquivoLog(Aplicativo aplicativo);

        Task VerificarIndicesFragmentados(Aplicativo aplicativo);
    }
}
