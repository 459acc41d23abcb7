/*
 * Sends the local backup hours as text for a client code and serial.
 */
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.HorasBackupLocal.Interfaces
{
    public interface IHorasBackupLocalService
    {
        Task Enviar(int CodCliente, string Serial, string HorasBackupLocal);
    }
}
