using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    public class ContatoClienteService : IContatoClienteService
    {
        public Task MonitorarContatosAsync() => throw new NotImplementedException();
    }
}
