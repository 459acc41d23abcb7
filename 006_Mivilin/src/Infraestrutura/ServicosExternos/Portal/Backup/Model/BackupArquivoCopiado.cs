/*
 * Body that ArquivoCopiado posts to the portal, pairing a record code with its Dropbox shared
 * link.
 */
namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Model
{
    public class BackupArquivoCopiado
    {
        public int Cod { get; set; }
        public string DropboxSharedLink { get; set; }
    }
}
