/*
 * One queue item returned by BackupService.BackupFila: a file name, a Dropbox flag and three
 * directory paths (received, backup, copy).
 */
namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Model
{
    public class BackupFila
    {
        public int Cod { get; set; }
        public string NomeArquivo { get; set; }
        public bool Dropbox { get; set; }

        public string DiretorioBackupRecebido { get; set; }
        public string DiretorioBackup { get; set; }
        public string DiretorioBackupCopia { get; set; }

    }

}
