using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    public class AvisoUtilizacaoRegrasAtualizacaoPrecoService : IAvisoUtilizacaoRegrasAtualizacaoPrecoService
    {
        public Task MonitorarClientesUtilizamRegrasAtualizacaoPrecoAsync() => throw new NotImplementedException();
    }
}
