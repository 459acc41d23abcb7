/*
 * Asks the backup service for the backup files to remove, deletes each one from its main directory
 * and, when one is set, from its copy directory, then reports each item back to the service by its
 * backup code. Progress and errors go through ILogService. An exception ends the loop and is
 * logged but not rethrown, so items after the failing one are left for a later call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Intefaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Model;
using Mivilin.RegrasDeNegocio.Interfaces;

namespace Mivilin.RegrasDeNegocio
{
    public class BackupExcluirService : IBackupExcluirService
    {
        private readonly ILogService _logService;
        private readonly IBackupService _backupService;

        public BackupExcluirService(ILogService logService, IBackupService backupService)
        {
            _logService = logService;
            _backupService = backupService;
        } //Construtor

        public async Task ProcessarExclusaoBackupsAsync()
        {
            try
            {
                _logService.MostrarLog("Verificando Backups a Serem Excluidos no FTP...");
                List<BackupExcluir> lstBackupExcluir;
                // A null list and an empty list take the same path: nothing is deleted and only
                // the start line and the blank line are logged.
                lstBackupExcluir = await _backupService.BackupExcluir();
                
                if (lstBackupExcluir != null)
                {
                    if (lstBackupExcluir.Count > 0)
                    {
                        String arquivo;
                        foreach (BackupExcluir itemBkpExcluir in lstBackupExcluir)
                        {
                            _logService.MostrarLog("Excluindo Backup Clientes FTP. " + itemBkpExcluir.NomeArquivo);

                            // Diretorio
                            arquivo = string.Format("{0}\\{1}", itemBkpExcluir.DiretorioBackup, itemBkpExcluir.NomeArquivo).Trim();
                            // A file that is already gone is not an error, so the item is still
                            // reported as deleted. This path is trimmed, but the copy-directory
                            // path below is not.
                            if (File.Exists(arquivo)) File.Delete(arquivo);

                            // Diretorio Copia
                            if (!string.IsNullOrEmpty(itemBkpExcluir.DiretorioBackupCopia))
                            {
                                arquivo = string.Format("{0}\\{1}", itemBkpExcluir.DiretorioBackupCopia, itemBkpExcluir.NomeArquivo);
                                if (File.Exists(arquivo)) File.Delete(arquivo);
                            }

                            // Marca que excluiu
                            await _backupService.ArquivoExcluido(itemBkpExcluir.CodClienteAplicativoBackup);
                        }
                    }
                }
                // Logs an empty line to end this run's block in the log.
                _logService.MostrarLog("");
            }
            catch (Exception ex)
            {
                _logService.MostrarLog("Erro ao excluir arquivos de backup FTP: " + ex.Message);
                // The error is logged and saved but not rethrown, so the caller sees the task
                // complete normally.
                await _logService.SalvarArquivo("Erro ao excluir arquivos de backup FTP", ex).ConfigureAwait(false);
            } //Fim
        } //ProcessarExclusaoBackupsAsync
    }
}
