using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Jalritor.Util;
using Jalritor.Util.Forms.Menssagens;
using Mivilin.Repositorio;
using Mivilin.RegrasDeNegocio.Servicos;

namespace Mivilin.RegrasDeNegocio
{
    /// <summary>
    /// Deletes expired backups from the main and copy folders and reports each deletion.
    /// </summary>
    public class MonitoraBackupExcluir
    {
        private Label msn = null;

        public MonitoraBackupExcluir(ref Label msn)
        {
            if (msn != null) this.msn = msn;
            else this.msn = new Label();
        } //Construtor

        public void Monitorar()
        {
            try
            {
                // Does nothing unless backup monitoring is switched on.
                if (!Configuracao.MonitoraBackupServidorFTP) return;

                msn.Text = "Verificando Backups a Serem Excluidos no FTP...";
                Application.DoEvents();
                Backup objR9 = new Backup();
                List<BackupExcluir> lstBackupExcluir;
                lstBackupExcluir = objR9.BackupExcluir();
                
                if (lstBackupExcluir != null)
                {
                    if (lstBackupExcluir.Count > 0)
                    {
                        String arquivo;
                        foreach (BackupExcluir itemBkpExcluir in lstBackupExcluir)
                        {
                            msn.Text = "Excluindo Backup Clientes FTP. " + itemBkpExcluir.NomeArquivo;
                            Application.DoEvents();

                            // Diretorio
                            arquivo = string.Format("{0}\\{1}", itemBkpExcluir.DiretorioBackup, itemBkpExcluir.NomeArquivo).Trim();
                            // A file already gone is not an error; the item is still marked
                            // deleted.
                            if (File.Exists(arquivo)) File.Delete(arquivo);

                            // Diretorio Copia
                            if (!string.IsNullOrEmpty(itemBkpExcluir.DiretorioBackupCopia))
                            {
                                arquivo = string.Format("{0}\\{1}", itemBkpExcluir.DiretorioBackupCopia, itemBkpExcluir.NomeArquivo);
                                if (File.Exists(arquivo)) File.Delete(arquivo);
                            }

                            // Marca que excluiu
                            objR9.ArquivoExcluido(itemBkpExcluir.CodClienteAplicativoBackup);
                        }
                    }
                }
                msn.Text = "";
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                // Errors are logged and shown but not rethrown, unlike the data monitors.
                msn.Text = "Erro ao excluir arquivos de backup FTP: " + ex.Message;
                Application.DoEvents();
                LogHelper.Salvar("Erro ao excluir arquivos de backup FTP", ex);
            } //Fim
        } //Monitorar
    }
}
