/*
 * Wraps zip compression and extraction, along with the file and folder housekeeping used around
 * downloaded versions and updates. The three zip methods follow one pattern. Each call builds a
 * fresh zip utility, forwards its progress events as text to the log service's display event, and
 * runs the blocking work in a thread-pool task. Any failure is written to the error log and then
 * rethrown as a business-rule exception. The delete methods instead log and swallow errors, so
 * callers carry on after a partial cleanup. The copy method rethrows without logging.
 */
using Microsoft.Extensions.DependencyInjection;
using Mivilin.Entidades;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;


namespace Mivilin.RegrasDeNegocio
{
    public class ArquivoService : IArquivoService
    {
        /// <summary>
        /// Receives both progress text for display and error records for the persisted log.
        /// </summary>
        private readonly ILogService _logService;


        public ArquivoService(ILogService logService)
        {
            _logService = logService;
        }

        public async Task Descompacta(string arquivo, string pastaDestino, string mensagemLog)
        {
            try
            {
                var zipUtil = new Evvavex.Compression.ZipFile_Ionic();
                // Each progress report is prefixed with the caller's message, so the screen shows
                // which operation it belongs to.
                zipUtil.ProgressChanged += (formattedProgress, bytesTransferred, totalBytes, remaining) =>
                {
                    _logService.MostrarLog($"{mensagemLog} {formattedProgress}");
                };

                // Task.Run keeps the synchronous extraction off the caller's thread; exceptions
                // thrown inside it surface at this await and reach the catch below.
                await Task.Run(() => zipUtil.DecompressFile(arquivo, pastaDestino));
            }
            catch (Exception ex)
            {
                // The error is persisted before the rethrow, so it is recorded even if the caller
                // ignores the exception.
                await _logService.SalvarArquivo($"Descompactando arquivo {arquivo}", ex).ConfigureAwait(false);
                throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException($"Descompactando arquivo {arquivo} {ex.Message}", ex.InnerException);
            }
        }

        public async Task CompactaArquivo(string arquivoOrigem, string arquivoDestino, string mensagemLog)
        {
            try
            {
                var zipUtil = new Evvavex.Compression.ZipFile_Ionic();
                zipUtil.ProgressChanged += (formattedProgress, bytesTransferred, totalBytes, remaining) =>
                {
                    _logService.MostrarLog($"{mensagemLog} {formattedProgress}");
                };

                await Task.Run(() => zipUtil.CompressFile(arquivoOrigem, arquivoDestino));
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo($"Compactando Arquivo {arquivoOrigem}", ex).ConfigureAwait(false);
                throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException($"Compactando Arquivo {arquivoOrigem} {ex.Message}", ex.InnerException);
            }
        }

        public async Task CompactaDiretorio(string pastaOrigem, string arquivoDestino, string mensagemLog, string Excecao = "")
        {
            try
            {
                var zipUtil = new Evvavex.Compression.ZipFile_Ionic();
                zipUtil.ProgressChanged += (formattedProgress, bytesTransferred, totalBytes, remaining) =>
                {
                    _logService.MostrarLog($"{mensagemLog} {formattedProgress}");
                };

                // Excecao is passed unchanged to the zip utility; callers that omit it pass an
                // empty string.
                await Task.Run(() => zipUtil.CompressDirectory(pastaOrigem, arquivoDestino, Excecao));
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo($"Compactando Pasta {pastaOrigem}", ex).ConfigureAwait(false);
                throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException($"Compactando Pasta {pastaOrigem} {ex.Message}", ex.InnerException);
            }
        }

        public async Task ExcluirVersoesAnteriores(string diretorioDownload, string arquivoVersao)
        {
            try
            {
                // Keeps only the text after the first ']'. When there is none, IndexOf returns -1
                // and Substring(0) keeps the whole string. Example: "C:\dl\[2.0]Setup.exe" gives
                // "Setup.exe", and the pattern "*Setup.exe" finds both "[1.9]Setup.exe" and
                // "[2.0]Setup.exe" in the folder.
                var searchPattern = arquivoVersao.Substring(arquivoVersao.IndexOf(']') + 1);
                var files = Directory.GetFiles(diretorioDownload, "*" + searchPattern);

                if (files != null && files.Length > 0)
                {
                    var arquivoVersaoName = Path.GetFileName(arquivoVersao);
                    foreach (var file in files)
                    {
                        // A file survives only if its name contains the current version's file
                        // name; in the example, "[2.0]Setup.exe" is kept and "[1.9]Setup.exe" is
                        // deleted.
                        if (!Path.GetFileName(file).Contains(arquivoVersaoName))
                            File.Delete(file);
                    }
                }
            }
            catch (Exception ex)
            {
                // Not rethrown, so a failure midway leaves some old versions deleted and the rest
                // in place.
                await _logService.SalvarArquivo("Erro ao excluir versões anteriores", ex).ConfigureAwait(false);
            }
        }

        public async Task ExcluirPasta(string diretorioPasta, int tempoAguardarMilisegundos)
        {
            try
            {
                if (Directory.Exists(diretorioPasta))
                {
                    Directory.Delete(diretorioPasta, true);
                    // The wait only follows an actual delete; a folder that does not exist returns
                    // at once with no delay.
                    await Task.Delay(tempoAguardarMilisegundos).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro ao excluir pasta", ex).ConfigureAwait(false);
            }
        }

        //Copiar e remover arquivos de update
        public async Task CopiarArquivos(string origem, string destino)
        {
            try
            {
                // Errors reach the caller wrapped, with the original exception as inner, but
                // unlike the other methods here they are not written to the log.
                await CopiarDiretorioRecursivoAsync(origem, destino);
            }
            catch (Exception ex)
            {
                throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Erro copiando arquivos da versão: " + ex.Message, ex);
            }
        }

        private async Task CopiarDiretorioRecursivoAsync(string origem, string destino)
        {
            if (!Directory.Exists(origem))
                throw new DirectoryNotFoundException("Diretório de origem não encontrado: " + origem);

            // CreateDirectory also builds any missing parent folders of the destination.
            if (!Directory.Exists(destino))
                Directory.CreateDirectory(destino);

            foreach (var arquivoOrigem in Directory.GetFiles(origem))
            {
                string nomeArquivo = Path.GetFileName(arquivoOrigem);
                string destinoArquivo = Path.Combine(destino, nomeArquivo);

                using (var origemStream = File.OpenRead(arquivoOrigem))
                using (var destinoStream = File.Create(destinoArquivo))
                {
                    await origemStream.CopyToAsync(destinoStream);
                }
            }

            // A level's files are copied before descending into its subfolders, depth first, and
            // each subfolder is mirrored under the same name.
            foreach (var subDiretorioOrigem in Directory.GetDirectories(origem))
            {
                string nomeSubdir = Path.GetFileName(subDiretorioOrigem);
                string destinoSubdir = Path.Combine(destino, nomeSubdir);

                await CopiarDiretorioRecursivoAsync(subDiretorioOrigem, destinoSubdir);
            }
        }

        public async Task RemoverObsoletos(string origem, string destino)
        {
            try
            {
                if (Directory.Exists(origem) && Directory.Exists(destino))
                {
                    // Only top-level file names are compared, ignoring case, and subfolders of
                    // destino are never touched. Example: origem holds "A.dll" and destino holds
                    // "a.dll" and "b.dll"; only "b.dll" is deleted.
                    var arquivosOrigem = new HashSet<string>(
                        Directory.GetFiles(origem).Select(f => Path.GetFileName(f)),
                        StringComparer.OrdinalIgnoreCase);

                    foreach (var arquivoDestino in Directory.GetFiles(destino))
                    {
                        string nomeArquivo = Path.GetFileName(arquivoDestino);

                        if (!arquivosOrigem.Contains(nomeArquivo))
                        {
                            // A file that cannot be deleted is skipped silently, so the remaining
                            // files are still processed.
                            try { File.Delete(arquivoDestino); } catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro ao remover arquivos obsoletos do bin", ex).ConfigureAwait(false);
            }
        }
    }
}
