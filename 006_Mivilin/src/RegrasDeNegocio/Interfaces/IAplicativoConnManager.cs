/*
 * Declares asynchronous reading and saving of an AplicativoConn, plus saving one into a
 * caller-given destination directory.
 */
using System.Threading.Tasks;
using Mivilin.Entidades;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IAplicativoConnManager
    {
        Task<AplicativoConn> GetConnectionAsync();
        Task SalvarConexaoExternaAsync(string diretorioDestino, AplicativoConn aplicativoConn);
        Task SaveConnectionAsync(AplicativoConn connection);
    }
}
