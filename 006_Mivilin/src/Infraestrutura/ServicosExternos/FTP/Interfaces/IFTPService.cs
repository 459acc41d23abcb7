/*
 * Declares an asynchronous FTP upload and a connection test; both take the address and credentials
 * on every call.
 */
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.FTP.Interfaces
{
    public interface IFTPService
    {
        Task UploadFile(string localFile, string ftpAddress, string remoteFileName, string username, string password);

        Task TestarConexao(string url, string username, string password);
    }
}
