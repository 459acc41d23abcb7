/*
 * Looks up the serial text for a client code and application code.
 */
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Serial.Interfaces
{
    public interface ISerialService
    {
        Task<string> Buscar(int codCliente, int codAplicativo);
    }
}
