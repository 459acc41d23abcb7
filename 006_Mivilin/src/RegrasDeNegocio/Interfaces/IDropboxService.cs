/*
 * Declares a Dropbox client contract. It has a read-only DropboxCredencial property and an
 * asynchronous credential load, and most file operations address a file by a pathName and a
 * fileName.
 */
using System.Threading.Tasks;
using Mivilin.Infraestrutura.ServicosExternos.Portal.DropboxCredencial.Model;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IDropboxService
    {
        DropboxCredencial DropboxCredencial { get; }

        Task CarregarCredenciais();

        /// <summary>
        /// CreateSharedLink, GetSharedLink and GetOrCreateSharedLink share this signature and all
        /// return a string.
        /// </summary>
        Task<string> CreateSharedLink(string pathName, string fileName);

        Task DeleteFile(string pathName, string fileName);

        Task Download(string pathName, string fileName, string localPathName);

        /// <summary>
        /// Same parameters as Download.
        /// </summary>
        Task DownloadChunk(string pathName, string fileName, string localPathName);

        Task<bool> FileExist(string pathName, string fileName);

        Task<string> GetOrCreateSharedLink(string pathName, string fileName);

        Task<string> GetSharedLink(string pathName, string fileName);

        /// <summary>
        /// Takes separate source and destination paths with one shared fileName.
        /// </summary>
        Task MoveFile(string fromPath, string toPath, string fileName);

        Task Upload(string pathName, string fileToUpload);
    }
}
