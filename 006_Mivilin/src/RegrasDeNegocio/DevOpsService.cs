using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    public class DevOpsService : IDevOpsService
    {
        public Task MonitorarDevOpsAsync() => throw new NotImplementedException();
    }
}
