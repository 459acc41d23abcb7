/*
 * When backup monitoring is enabled in the configuration, this moves received client backups into
 * place. It reads a queue of backup files, copies each from its received directory to the backup
 * directory, and also to a copy directory when one is set. It then pauses, deletes the received
 * file, and marks the queue item copied by its code. Missing files are logged and left unmarked.
 * Any exception shows on the label and is logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Jalritor.Util;
using Jalritor.Util.Forms.Menssagens;
using Mivilin.Repositorio;
using Mivilin.RegrasDeNegocio.Servicos;

namespace Mivilin.RegrasDeNegocio
{
    public class MonitoraBackup
    {
        private Label msn = null;

        /// <summary>
        /// The ref parameter is only read. A null label is replaced by an unattached Label so
        /// status writes need no checks.
        /// </summary>
        public MonitoraBackup(ref Label msn)
        {
            if (msn != null) this.msn = msn;
            else this.msn = new Label();
        } //Construtor

        public void Monitorar()
        {
            try
            {
                // When monitoring is off, the method returns before touching the label or the
                // queue.
                if (!Configuracao.MonitoraBackupServidorFTP) return;

                msn.Text = "Verificando Backups de Clientes no FTP...";
                Application.DoEvents();
                Backup objR9 = new Backup();
                List<BackupFila> lstBackup;
                lstBackup = objR9.BackupFila();
                
                if (lstBackup != null)
                {
                    if (lstBackup.Count > 0)
                    {
                        String arquivoOrigem, arquivoDestino;
                        foreach (BackupFila itemBkp in lstBackup)
                        {
                            msn.Text = "Copiando Backups Clientes FTP. " + itemBkp.NomeArquivo;
                            Application.DoEvents();

                            // Only the source path is trimmed. The destinations use the
                            // directories as given.
                            arquivoOrigem = string.Format("{0}\\{1}", itemBkp.DiretorioBackupRecebido, itemBkp.NomeArquivo).Trim();
                            if (File.Exists(arquivoOrigem))
                            {
                                arquivoDestino = string.Format("{0}\\{1}", itemBkp.DiretorioBackup, itemBkp.NomeArquivo);
                                // Overwrite is set, so a file left by an earlier run that failed
                                // before marking the item is replaced rather than causing an
                                // error.
                                File.Copy(arquivoOrigem, arquivoDestino, true);

                                // Copia caso tenha sido informado o diretorio.
                                if (!string.IsNullOrEmpty(itemBkp.DiretorioBackupCopia))
                                {
                                    arquivoDestino = string.Format("{0}\\{1}", itemBkp.DiretorioBackupCopia, itemBkp.NomeArquivo);
                                    File.Copy(arquivoOrigem, arquivoDestino, true);
                                }
                                // Both copies finish, then a two-second pause, then the source is
                                // deleted, and only then is the item marked. An exception at any
                                // step ends the whole loop.
                                Thread.Sleep(2000);

                                // Exclui antigo.
                                File.Delete(arquivoOrigem);

                                // Marca que foi copiado.
                                objR9.ArquivoCopiado(itemBkp.Cod);
                            }
                            else
                            {
                                // The item is not marked as copied in this case. Its missing path
                                // is shown and saved to the log.
                                msn.Text = "Arquivo não Encontrado Backups Clientes FTP. " + arquivoOrigem;
                                Application.DoEvents();
                                LogHelper.Salvar("Arquivo não Encontrado Backups Clientes FTP.", "Arquivo: " + arquivoOrigem);
                            }




                        }
                    }
                }
                msn.Text = "";
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                // The error is shown on the label and logged. Nothing is rethrown, so the label
                // keeps the error text until the next run.
                msn.Text = "Erro ao copiar arquivos de backup FTP: " + ex.Message;
                Application.DoEvents();
                LogHelper.Salvar("Erro ao copiar arquivos de backup FTP", ex);
            } //Fim
        } //Monitorar
    }
}
