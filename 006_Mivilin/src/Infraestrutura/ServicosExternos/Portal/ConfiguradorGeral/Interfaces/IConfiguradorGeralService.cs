/*
 * Fetches the general configuration from the portal as one ConfiguradorGeral model, with no client
 * or serial argument.
 */
using Mivilin.Infraestrutura.ServicosExternos.Portal.ConfiguradorGeral.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.ConfiguradorGeral.Interfaces
{
    public interface IConfiguradorGeralService
    {
        Task<Model.ConfiguradorGeral> Buscar();
    }
}
