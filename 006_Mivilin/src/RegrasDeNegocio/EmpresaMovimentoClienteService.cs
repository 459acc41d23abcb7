using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    public class EmpresaMovimentoClienteService : IEmpresaMovimentoClienteService
    {
        public Task MonitorarMovimentoAsync() => throw new NotImplementedException();
    }
}
