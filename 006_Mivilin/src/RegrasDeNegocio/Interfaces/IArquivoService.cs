/*
 * Declares asynchronous file operations on path strings: compressing, decompressing, copying,
 * removing and deleting. The compress and decompress members also take a log message.
 */
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IArquivoService
    {
        Task CompactaArquivo(string arquivoOrigem, string arquivoDestino, string mensagemLog);

        Task CompactaDiretorio(string pastaOrigem, string arquivoDestino, string mensagemLog, string Excecao = "");

        Task CopiarArquivos(string origem, string destino);

        Task Descompacta(string arquivo, string pastaDestino, string mensagemLog);

        Task ExcluirVersoesAnteriores(string diretorioDownload, string arquivoVersao);

        /// <summary>
        /// The wait time is passed as an int in milliseconds.
        /// </summary>
        Task ExcluirPasta(string diretorioPasta, int tempoAguardarMilisegundos);

        Task RemoverObsoletos(string origem, string destino);
    }
}
