/*
 * Internal body pairing a serial with its local backup hours text.
 */
namespace Mivilin.Infraestrutura.ServicosExternos.Portal.HorasBackupLocal.Model
{
    class HorasBackup
    {
        public string Serial { get; set; }
        public string HorasBakcupLocal { get; set; }
    }
}
