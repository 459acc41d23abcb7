/*
 * Wraps zip and FTP work for the business layer and reports progress and errors through a WinForms
 * Label given to the constructor. Descompacta and CompactaDiretorio log failures and rethrow them
 * as RegraDeNegocioException, while CompactaArquivo lets exceptions pass unchanged.
 * CompactaDiretorio archives a whole folder and then, in a second pass, reopens the archive to
 * strip entries that match a ';'-separated list of extensions or names. The FTP methods set the
 * label's text and call Application.DoEvents so the form repaints while the UI thread is busy with
 * the transfer.
 */
using System;
using Ionic.Zip;
using Jalritor.Util;
using Jalritor.Util.Forms.Menssagens;
using Ionic.Zlib;

namespace Mivilin.RegrasDeNegocio
{
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Windows.Forms;

    public class Arquivo
    {
        private Label lblMSN;

        public Arquivo(ref Label lblMSN)
        {
            // A null label is replaced by a new Label that is not placed on any form, so the
            // methods can set Text without null checks and the messages are simply not shown.
            if (lblMSN == null)
                this.lblMSN = new Label();
            else
                this.lblMSN = lblMSN;
        }

        ///<summary>
        /// Descompacta O Arquivo Passado como Parametro
        ///</summary>
        public void Descompacta(string arquivo, string pastaDestino)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(arquivo))
                {
                    // The zip library's progress messages go to the console output.
                    zip.StatusMessageTextWriter = Console.Out;
                    // Files that already exist are replaced.
                    zip.ExtractAll(pastaDestino, ExtractExistingFileAction.OverwriteSilently);
                }
            }
            catch (Exception ex)
            {
                // The failure is logged with the archive path before it is wrapped, so a caller
                // that swallows the exception still leaves a trace.
                LogHelper.Salvar("Descompactando arquivo " + arquivo, ex);

                throw new RegraDeNegocioException("Descompactando arquivo " + arquivo + " " + ex.Message, ex.InnerException);
            }
        }

        ///<summary>
        /// Compacta O Arquivo Passado como Parametro
        ///</summary>
        public void CompactaArquivo(string arquivoOrigem, string arquivoDestino)
        {
            // A new archive each time; an existing file at the destination is replaced on Save.
            using (ZipFile zip = new ZipFile())
            {
                // Level3 trades ratio for speed, and a threshold of -1 turns off the library's
                // parallel deflate, so compression runs on one thread.
                zip.CompressionLevel = CompressionLevel.Level3;
                zip.ParallelDeflateThreshold = -1;
                // An empty directory path inside the archive puts the file at the root, without
                // the folders of arquivoOrigem.
                zip.AddFile(arquivoOrigem, "");
                // Zip64 extensions are written only when sizes or the entry count exceed what the
                // classic zip format can hold.
                zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                zip.BufferSize = 774144;
                zip.CodecBufferSize = 131072;
                zip.Save(arquivoDestino);
            }
        }

        ///<summary>
        /// Compacta O Diretorio Passado como Parametro
        ///</summary>
        public void CompactaDiretorio(string PastaOrigem, string ArquivoDestino, string Excecao = "")
        {
            try
            {
                // When the source folder does not exist, the method returns without creating an
                // archive and without raising an error.
                if (Directory.Exists(PastaOrigem))
                {
                    using (ZipFile zip = new ZipFile())
                    {
                        zip.CompressionLevel = CompressionLevel.Level9;
                        zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                        zip.BufferSize = 774144;
                        zip.CodecBufferSize = 131072;
                        zip.AddDirectory(PastaOrigem);
                        zip.Save(ArquivoDestino);
                    }

                    // Exclusions are applied after the archive is written: it is reopened,
                    // matching entries are removed, and it is saved again only if something was
                    // removed.
                    if (!string.IsNullOrEmpty(Excecao))
                    {
                        using (var zipFile = ZipFile.Read(ArquivoDestino))
                        {
                            bool ArquivoValido = true;

                            List<ZipEntry> itensRemover = new List<ZipEntry>();

                            // Each item is either an extension pattern such as *.bak or a bare
                            // file or folder name such as logs.
                            string[] listaExcecao = Excecao.Split(';');

                            foreach (var entry in zipFile.Entries)
                            {
                                // Despite its name, ArquivoValido being true means the entry
                                // matched an exclusion and will be removed.
                                ArquivoValido = false;

                                foreach (var Excessao in listaExcecao)
                                {
                                    //Extensao
                                    if (Excessao.Contains("*."))
                                    {
                                        if (entry.FileName.Contains("."))
                                        {
                                            // The extension is taken from the last dot of the
                                            // whole entry path and compared case-sensitively. For
                                            // example, entry dados/copia.bak gives .bak, which
                                            // equals "*.bak".Substring(1), while copia.BAK does
                                            // not match.
                                            string extensao = entry.FileName.Substring(entry.FileName.LastIndexOf("."));

                                            if (extensao.Equals(Excessao.Substring(1)))
                                            {
                                                ArquivoValido = true;
                                                break;
                                            }
                                        }
                                    }
                                    else //Arquivo
                                    {
                                        string NomeArquivo = entry.FileName;

                                        if (NomeArquivo.Contains("/"))
                                        {
                                            // Keeps only the last path segment, so dados/logs
                                            // becomes logs before it is compared with the
                                            // exclusion name.
                                            NomeArquivo = NomeArquivo.Substring(NomeArquivo.LastIndexOf('/') + 1);
                                        }

                                        // Entry names use "/" as separator; "logs" matches a file
                                        // named logs or anything under a folder named exactly "logs"
                                        // at any depth.
                                        if (NomeArquivo.Equals(Excessao) || ("/" + entry.FileName).Contains(string.Format("/{0}/", Excessao)))
                                        {
                                            ArquivoValido = true;
                                            break;
                                        }
                                    }
                                }

                                if (ArquivoValido)
                                {
                                    itensRemover.Add(entry);
                                }
                            }

                            if (itensRemover.Count > 0)
                            {
                                // Matches are collected during the scan and removed only
                                // afterwards, so the entry collection is not changed while it is
                                // being enumerated.
                                for (int i = itensRemover.Count - 1; i >= 0; i--)
                                {
                                    zipFile.RemoveEntry(itensRemover[i]);
                                }

                                zipFile.Save();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Salvar("Compactando Pasta " + PastaOrigem, ex);

                throw new RegraDeNegocioException("Compactando Pasta " + PastaOrigem + " " + ex.Message, ex.InnerException);
            }
        }

        ///<summary>
        /// Passa o endereco no formato de Url ftp:ftp://2000.1000.1000/diretorio/arquivo.rar <br />Nome do usuario<br />Senha do usuario.
        ///</summary>
        public void TesteConexaoFTP(string url, string userName, string password)
        {
            // Clears the previous message so a stale success or error is not shown while the test
            // runs.
            lblMSN.Text = string.Empty;
            FtpWebRequest ftpRequest = null;
            // The request is built outside the try, so an invalid URL raises its own exception
            // without the label update or the wrapping below.
            ftpRequest = (FtpWebRequest)WebRequest.Create(new Uri(url));
            ftpRequest.Credentials = new NetworkCredential(userName.Normalize(), password.Normalize());
            // NLST asks for a listing of the URL's directory; receiving any response is taken as a
            // working connection and login.
            ftpRequest.Method = "NLST";

            try
            {
                using (ftpRequest.GetResponse())
                {
                    lblMSN.Text = "Conexão com o FTP realizada com sucesso!";
                }
            }
            catch (WebException web)
            {
                lblMSN.Text = " Erro: " + web.Message;
                // DoEvents lets the form repaint the error text before the exception unwinds the
                // caller.
                Application.DoEvents();
                throw new RegraDeNegocioException("Erro ao testar conexão FTP:" + web.Message, web.InnerException);
            }
            catch (Exception ex)
            {
                lblMSN.Text = " Erro: " + ex.Message;
                Application.DoEvents();
                throw new RegraDeNegocioException("Erro ao testar conexão FTP:" + ex.Message, ex.InnerException);
            }
            finally
            {
                ftpRequest = null;
            }
        }

        /// <summary>
        /// Upload de Arquivo via FTP
        /// </summary>
        public void UploadViaFTP(string arquivoLocal, string arquivoRemoto, string userName, string password)
        {
            FileStream localFile = null;
            FtpWebRequest ftpRequest = null;

            try
            {
                byte[] buffer = new byte[4096];
                int bytesRead = 0;
                int bytesEnviados = 0;
                int bytesTotal = 0;

                lblMSN.Text = " [Upando... Aguarde]";
                Application.DoEvents();

                ftpRequest = (FtpWebRequest)WebRequest.Create(new Uri(arquivoRemoto));
                ftpRequest.Credentials = new NetworkCredential(userName.Normalize(), password.Normalize());
                // KeepAlive false closes the control connection after this request, UseBinary
                // sends the bytes unchanged, and a null Proxy sends the request directly.
                ftpRequest.KeepAlive = false;
                ftpRequest.UseBinary = true;
                ftpRequest.Proxy = null;
                ftpRequest.Method = "STOR";

                localFile = new FileStream(arquivoLocal, FileMode.Open, FileAccess.Read);
                // Sizes are shown in whole KiB because the long length is divided first; for
                // example, a 10000-byte file shows as 9.
                bytesTotal = ConversorHelper.Int(localFile.Length / 1024);

                Stream strFtp = ftpRequest.GetRequestStream();

                do
                {
                    // Progress is shown before each read, so the last update happens before the
                    // final zero-byte read that ends the loop.
                    lblMSN.Text = " [" + bytesEnviados.ToString() + "/" + bytesTotal.ToString() + "]";
                    Application.DoEvents();

                    bytesRead = localFile.Read(buffer, 0, buffer.Length);
                    // Each chunk's KiB count is truncated on its own. A full 4096-byte read adds 4
                    // and a final 1000-byte read adds 0, so the shown count can stay below the
                    // total.
                    bytesEnviados += bytesRead / 1024;

                    strFtp.Write(buffer, 0, bytesRead);
                } while (bytesRead > 0);

                strFtp.Close();

                // The upload is complete once the server answers after the stream is closed.
                ftpRequest.GetResponse().Close();

                lblMSN.Text = " Upload Concluído";
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                lblMSN.Text = " Erro: " + ex.Message;
                Application.DoEvents();
                // Releases the request stream and its data connection.
                ftpRequest?.Abort();

                // The log entry is built from the exception message and the remote path.
                LogHelper.Salvar("Upload de Arquivo", ex.Message + " Arquivo Remoto: " + arquivoRemoto);

                throw new RegraDeNegocioException("Erro durante a realização do FTP: " + ex.Message, ex.InnerException);
            }
            finally
            {
                if (localFile != null)
                {
                    // The local file is only read, so closing it here releases the handle whether
                    // or not the upload succeeded.
                    localFile.Flush();
                    localFile.Close();
                    localFile.Dispose();
                }

                ftpRequest = null;
            }
        }
    }
}
