/*
 * Declares one asynchronous method that receives a list of BackupFila items from the portal backup
 * model.
 */
using System.Threading.Tasks;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Model;
using System.Collections.Generic;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IBackupClientesService
    {
        Task ProcessarFila(List<BackupFila> backups);
    }
}
