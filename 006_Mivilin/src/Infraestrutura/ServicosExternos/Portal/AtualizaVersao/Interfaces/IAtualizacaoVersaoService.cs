/*
 * Sends a version update for a client code and serial, tagged with a MotivoAtualizacao value.
 */
using Mivilin.UtilMivilin;
using System.Net.Http;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.AtualizaVersao.Interfaces
{
    public interface IAtualizacaoVersaoService
    {
        Task Atualizar(int codCliente, string serial, string versao, MotivoAtualizacao motivoAtualizacao);
    }
}
