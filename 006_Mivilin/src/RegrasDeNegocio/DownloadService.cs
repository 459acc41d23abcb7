using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    public class DownloadService : IDownloadService
    {
        public Task DownloadAsync(string url, string fileName) => throw new NotImplementedException();
    }
}
