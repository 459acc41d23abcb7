/*
 * Wraps DotNetZip to unpack an archive into a folder, to pack one file, or to pack a folder minus
 * the entries that match a ';'-separated exclusion list. Each operation opens or builds a ZipFile
 * inside a using block and hooks its progress event. Extraction progress and save progress both go
 * through Notificar, which raises ProgressChanged with a percentage string and byte counts.
 * Progress is counted per entry, not for the archive as a whole. Apart from the event the class
 * keeps no state between calls.
 */
using Ionic.Zip;
using Ionic.Zlib;
using System;
using System.Collections.Generic;
using System.IO;

namespace Evvavex.Compression
{
    /// <summary>
    /// Zip helpers over DotNetZip (Ionic.Zip): one file, one folder with exclusions, and
    /// extraction. Progress is reported through ProgressChanged.
    /// </summary>
    public class ZipFile_Ionic
    {
        /// <param name="formattedProgress">percentage as text, e.g. "42%"</param>
        /// <param name="remaining">bytes still to process</param>
        public delegate void ProgressChangedHandler(string formattedProgress, long bytesTransferred, long totalBytes, long remaining);

        /// <summary>
        /// Raised from inside ExtractAll or Save while they run, and only when there is a
        /// subscriber and the entry's total is above zero.
        /// </summary>
        public event ProgressChangedHandler ProgressChanged;

        ///<summary>
        /// Descompacta O Arquivo Passado como Parametro
        ///</summary>
        public void DecompressFile(string arquivo, string pastaDestino)
        {
            using (ZipFile zip = ZipFile.Read(arquivo))
            {
                zip.ExtractProgress += (s, e) =>
                {
                    // Only the per-entry byte events are passed on, so for an archive of two
                    // entries the percentage climbs from 0% to 100% once for each entry.
                    if (e.EventType == ZipProgressEventType.Extracting_EntryBytesWritten)
                        Notificar(e.BytesTransferred, e.TotalBytesToTransfer);
                };
                // Files that already exist in pastaDestino are replaced without asking.
                zip.ExtractAll(pastaDestino, ExtractExistingFileAction.OverwriteSilently);
            }
        }

        ///<summary>
        /// Compacta O Arquivo Passado como Parametro; an existing zip of that name is replaced.
        ///</summary>
        public void CompressFile(string arquivoOrigem, string arquivoDestino)
        {
            using (ZipFile zip = new ZipFile())
            {
                // Level3 trades ratio for speed here, against Level9 in CompressDirectory; a
                // threshold of -1 turns DotNetZip's parallel deflate off.
                zip.CompressionLevel = CompressionLevel.Level3;
                zip.ParallelDeflateThreshold = -1;
                // The empty archive path puts the file at the root of the zip, without the folders
                // of arquivoOrigem.
                zip.AddFile(arquivoOrigem, "");
                // Zip64 extensions are written only when sizes or entry counts exceed what plain
                // zip can hold.
                zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                zip.BufferSize = 774144;
                zip.CodecBufferSize = 131072;
                zip.SaveProgress += OnSaveProgress;
                zip.Save(arquivoDestino);
            }
        }

        ///<summary>
        /// Compacta O Diretorio Passado como Parametro. Exclusions are split on ";": "*.bak"
        /// matches by extension; any other item matches a file name or a folder at any depth.
        ///</summary>
        public void CompressDirectory(string pastaOrigem, string arquivoDestino, string excecao = "")
        {
            // Checked before any ZipFile is built, so a missing folder throws
            // DirectoryNotFoundException with the path and no archive is written.
            if (!Directory.Exists(pastaOrigem))
                throw new DirectoryNotFoundException(pastaOrigem);

            using (ZipFile zip = new ZipFile())
            {
                zip.CompressionLevel = CompressionLevel.Level9;
                zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                zip.BufferSize = 774144;
                zip.CodecBufferSize = 131072;
                // The folder's contents land at the root of the archive; entry names use '/' and
                // folder entries end with '/', which is the form that Excluido expects.
                zip.AddDirectory(pastaOrigem);

                if (!string.IsNullOrEmpty(excecao))
                {
                    // RemoveEmptyEntries matters: an empty item would reach the file branch of
                    // Excluido, where Contains("/") is true for every nested entry, and would drop
                    // them all.
                    string[] listaExcecao = excecao.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    var itensRemover = new List<ZipEntry>();

                    foreach (var entry in zip.Entries)
                    {
                        if (Excluido(entry.FileName, listaExcecao))
                            itensRemover.Add(entry);
                    }

                    // Removal happens after the loop rather than inside it, because that loop is
                    // enumerating zip.Entries.
                    foreach (var entry in itensRemover)
                        zip.RemoveEntry(entry);
                }

                zip.SaveProgress += OnSaveProgress;
                zip.Save(arquivoDestino);
            }
        }

        private static bool Excluido(string nomeEntrada, string[] listaExcecao)
        {
            foreach (var excessao in listaExcecao)
            {
                //Extensao
                if (excessao.Contains("*."))
                {
                    // For "*.bak" the part after the star, ".bak", is compared with the entry's
                    // text from its last dot: "logs/old.tar.bak" matches, while "logs/a.BAK" does
                    // not, because Equals is case-sensitive.
                    if (nomeEntrada.Contains(".") && nomeEntrada.Substring(nomeEntrada.LastIndexOf(".")).Equals(excessao.Substring(1)))
                        return true;
                }
                else //Arquivo
                {
                    // For the folder entry "src/obj/" the slash is trimmed and the last segment
                    // "obj" is kept; the Contains test on "obj/" then catches every entry beneath
                    // it too.
                    string nomeArquivo = nomeEntrada.TrimEnd('/');
                    nomeArquivo = nomeArquivo.Substring(nomeArquivo.LastIndexOf('/') + 1);

                    if (nomeArquivo.Equals(excessao) || nomeEntrada.Contains(string.Format("{0}/", excessao)))
                        return true;
                }
            }
            return false;
        }

        private void OnSaveProgress(object sender, SaveProgressEventArgs e)
        {
            if (e.EventType == ZipProgressEventType.Saving_EntryBytesRead)
                Notificar(e.BytesTransferred, e.TotalBytesToTransfer);
        }

        private void Notificar(long transferidos, long total)
        {
            // The total <= 0 guard also keeps the percentage from dividing by zero for an empty
            // entry.
            if (ProgressChanged == null || total <= 0)
                return;

            // Integer division truncates: 420 of 1000 bytes gives "42%" with 580 remaining, and
            // 999 of 1000 still gives "99%".
            ProgressChanged($"{transferidos * 100 / total}%", transferidos, total, total - transferidos);
        }
    }
}
