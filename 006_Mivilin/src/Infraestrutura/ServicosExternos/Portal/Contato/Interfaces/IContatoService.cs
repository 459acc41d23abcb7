/*
 * Sends a list of contacts to the portal for one client code in a single call.
 */
using Mivilin.Infraestrutura.ServicosExternos.Portal.Contato.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Contato.Interfaces
{
    public interface IContatoService
    {
        Task Enviar(int CodCliente, List<ContatoCliente> contatoClientes);
    }
}
