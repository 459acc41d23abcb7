/*
 * One item of the list BackupService.BackupExcluir fetches, carrying the client and application
 * codes, backup file name, date, Dropbox link, deletion flag and directories.
 * CodClienteAplicativoBackup is a long, the type ArquivoExcluido takes.
 */
using System;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Model
{
    public class BackupExcluir
    {
        public int CodCliente { get; set; }
        public int CodAplicativo { get; set; }
        public long CodClienteAplicativoBackup { get; set; }
        public string NomeArquivo { get; set; }
        public DateTime Data { get; set; }

        public string DropboxSharedLink { get; set; }

        public bool Excluido { get; set; }
        public string DiretorioBackup { get; set; }
        public string DiretorioBackupCopia { get; set; }
    }
}
