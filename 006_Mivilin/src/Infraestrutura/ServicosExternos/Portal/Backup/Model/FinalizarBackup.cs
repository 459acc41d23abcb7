/*
 * Body posted by Finalizar; Dropbox is true only when the upload went through Dropbox.
 */
namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Model
{
    public class FinalizarBackup
    {
        public string Serial { get; set; }
        public bool Dropbox { get; set; }
    }
}
