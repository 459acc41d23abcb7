/*
 * Works through a queue of client backup files and reports each file it handles back to the backup
 * service. An entry flagged for Dropbox is moved from the queue folder to the backup folder and
 * reported with a shared link, provided the loaded credentials allow Dropbox sending. Every other
 * entry is copied from the received folder on disk and reported with an empty link. Each entry has
 * its own error handling, so a failure is logged and the loop moves on to the next file.
 */
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Intefaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Model;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
	public class BackupClientesService : IBackupClientesService
	{
		private readonly ILogService _logService;
		private readonly IBackupService _backupService;
		private readonly Func<int, IDropboxService> _dropboxFactory;
		public BackupClientesService(
			ILogService logService,
			IBackupService backupService,
			Func<int, IDropboxService> dropboxFactory)
		{
			_logService = logService;
			_backupService = backupService;
			_dropboxFactory = dropboxFactory;
		}

		public async Task ProcessarFila(List<BackupFila> backups)
		{
			// Credentials are loaded once, before the loop, and every entry that follows reads
			// them.
			IDropboxService dropboxService = _dropboxFactory(0);
			await dropboxService.CarregarCredenciais();

			int total = backups.Count;
			int atual = 0;

			foreach (BackupFila backup in backups)
			{
				atual++;

				// Progress is counted before the entry is handled. With 3 entries the first shows
				// 1/3 (33.33%), and the last shows 100% while it is still being copied. An empty
				// list never enters the loop, so total is never zero when dividing.
				double percentual = Math.Round(((double)atual / total) * 100, 2);

				_logService.MostrarLog($"Copiando backup {atual}/{total} ({percentual}%) - {backup.NomeArquivo}");

				try
				{
					if (dropboxService.DropboxCredencial.DropboxEnviarBackupClientes && backup.Dropbox)
					{
						bool arquivoExiste = await dropboxService.FileExist(dropboxService.DropboxCredencial.DropboxFolderBackupFila, backup.NomeArquivo);
						if (arquivoExiste)
						{
							await dropboxService.MoveFile(dropboxService.DropboxCredencial.DropboxFolderBackupFila, dropboxService.DropboxCredencial.DropboxFolderBackup, backup.NomeArquivo);
							string link = await dropboxService.CreateSharedLink(dropboxService.DropboxCredencial.DropboxFolderBackup, backup.NomeArquivo);
							await _backupService.ArquivoCopiado(new BackupArquivoCopiado() { Cod = backup.Cod, DropboxSharedLink = link });
							await Task.Delay(200);
						}
						else
						{
							// A file that is no longer in the queue folder but is already in the
							// backup folder is still reported, with a link from
							// GetOrCreateSharedLink; a file found in neither folder is only logged
							// and stays unreported.
							arquivoExiste = await dropboxService.FileExist(dropboxService.DropboxCredencial.DropboxFolderBackup, backup.NomeArquivo);
							if (arquivoExiste)
							{
								string link = await dropboxService.GetOrCreateSharedLink(dropboxService.DropboxCredencial.DropboxFolderBackup, backup.NomeArquivo);
								await _backupService.ArquivoCopiado(new BackupArquivoCopiado() { Cod = backup.Cod, DropboxSharedLink = link });
							}
							else
							{
								_logService.MostrarLog("Arquivo não encontrado backups blientes. " + backup.NomeArquivo);
								await _logService.SalvarArquivo("Arquivo não encontrado backups clientes.", "Arquivo: " + backup.NomeArquivo).ConfigureAwait(false);
							}
						}
					}
					else
					{
						// Trim applies to the whole joined path, not to the folder or the file
						// name on its own.
						string ArquivoRecido = $"{backup.DiretorioBackupRecebido}\\{backup.NomeArquivo}".Trim();

						if (File.Exists(ArquivoRecido))
						{
							string Arquivo = $"{backup.DiretorioBackup}\\{backup.NomeArquivo}";
							// Copies overwrite existing targets. The received file is deleted only
							// after every copy has succeeded, so a copy that throws leaves it in
							// place and the entry unreported.
							File.Copy(ArquivoRecido, Arquivo, true);

							if (!string.IsNullOrEmpty(backup.DiretorioBackupCopia))
							{
								Arquivo = $"{backup.DiretorioBackupCopia}\\{backup.NomeArquivo}";
								File.Copy(ArquivoRecido, Arquivo, true);
							}

							await Task.Delay(2000);

							File.Delete(ArquivoRecido);
							await _backupService.ArquivoCopiado(new BackupArquivoCopiado() { Cod = backup.Cod, DropboxSharedLink = string.Empty });
						}
						else
						{
							_logService.MostrarLog("Arquivo não encontrado backups clientes. " + ArquivoRecido);
							await _logService.SalvarArquivo("Arquivo não encontrado backups clientes.", "Arquivo: " + ArquivoRecido).ConfigureAwait(false);
						}
					}
				}
				catch (RegraDeNegocioException rnEx)
				{
					_logService.MostrarLog($"Erro ao copiar arquivos de backup portal: {rnEx.Message}");
					await _logService.SalvarArquivo("Erro ao copiar arquivos de backup portal " + backup.NomeArquivo, rnEx).ConfigureAwait(false);
				}
				catch (Exception ex)
				{
					_logService.MostrarLog($"Erro ao copiar arquivos de backup portal: {ex.Message}");
					await _logService.SalvarArquivo("Erro ao copiar arquivos de backup portal " + backup.NomeArquivo, ex).ConfigureAwait(false);
				}
			}
		}
	}
}
