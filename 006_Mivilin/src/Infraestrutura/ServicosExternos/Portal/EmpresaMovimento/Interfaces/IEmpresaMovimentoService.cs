/*
 * Sends one client's list of company monthly sales to the portal in a single call, keyed by client
 * code.
 */
using Mivilin.Infraestrutura.ServicosExternos.Portal.EmpresaMovimento.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.EmpresaMovimento.Interfaces
{
    public interface IEmpresaMovimentoService
    {
        Task Enviar(int CodCliente, List<EmpresaClienteVendaMensal> empresasClienteVendaMensal);
    }
}
