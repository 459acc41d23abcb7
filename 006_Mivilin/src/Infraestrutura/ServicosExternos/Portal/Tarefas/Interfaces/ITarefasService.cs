/*
 * Lists client application tasks, changes one, or concludes one by its long code; each change is
 * scoped by client code.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Tarefas.Interfaces
{
    public interface ITarefasService
    {
        Task Alterar(Model.ClienteAplicativoTarefa aplicativoTarefa, int codCliente);

        Task<List<Model.ClienteAplicativoTarefa>> Buscar();

        Task Concluir(long cod, int codCliente);
    }
}
