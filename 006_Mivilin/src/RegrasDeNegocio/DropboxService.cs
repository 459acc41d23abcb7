using Mivilin.Infraestrutura.ServicosExternos.Portal.DropboxCredencial.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.DropboxCredencial.Model;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    public class DropboxService : IDropboxService
    {
        public DropboxService(int codCliente, ILogService logService, IDropboxCredencialService dropboxCredencialService) { }

        public DropboxCredencial DropboxCredencial => throw new NotImplementedException();
        public Task CarregarCredenciais() => throw new NotImplementedException();
        public Task<string> CreadeSharedLink(string pathName, string fileName) => throw new NotImplementedException();
        public Task DeleteFile(string pathName, string fileName) => throw new NotImplementedException();
        public Task Download(string pathName, string fileName, string localPathName) => throw new NotImplementedException();
        public Task DownloadChunk(string pathName, string fileName, string localPathName) => throw new NotImplementedException();
        public Task<bool> FileExist(string pathName, string fileName) => throw new NotImplementedException();
        public Task<string> GetOrCreadeSharedLink(string pathName, string fileName) => throw new NotImplementedException();
        public Task<string> GetSharedLink(string pathName, string fileName) => throw new NotImplementedException();
        public Task MoveFile(string fromPath, string toPath, string fileName) => throw new NotImplementedException();
        public Task Upload(string pathName, string fileToUpload) => throw new NotImplementedException();
    }
}
