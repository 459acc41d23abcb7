/*
 * Declares one asynchronous download that takes a url and a fileName.
 */
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IDownloadService
    {
        Task DownloadAsync(string url, string fileName);
    }
}
