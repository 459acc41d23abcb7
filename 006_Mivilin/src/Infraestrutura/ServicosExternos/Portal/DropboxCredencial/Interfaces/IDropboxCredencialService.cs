/*
 * Fetches the Dropbox credential model for one client code; no serial is passed.
 */
using Mivilin.Infraestrutura.ServicosExternos.Portal.DropboxCredencial.Model;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.DropboxCredencial.Interfaces
{
    public interface IDropboxCredencialService
    {
        Task<Model.DropboxCredencial> Buscar(int CodCliente);
    }
}
