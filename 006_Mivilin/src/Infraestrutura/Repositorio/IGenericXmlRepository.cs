using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.Repositorio
{
    /// <summary>
    /// Every item of type T lives in one XML file that is read and rewritten as a whole.
    /// </summary>
    public interface IGenericXmlRepository<T> where T : class
    {
        /// <summary>
        /// Deserializa o conteúdo do arquivo retornando uma lista de itens
        /// </summary>
        Task<List<T>> BuscarTodosAsync();

        /// <summary>
        /// Deserializa o conteúdo do arquivo e, com base no filtro, retorna uma lista de itens
        /// </summary>
        Task<List<T>> BuscarAsync(Expression<System.Func<T, bool>> filtro);

        /// <summary>
        /// Substitui todos os itens do arquivo. Caso o arquivo não exista, ele será criado.
        /// </summary>
        Task SalvarAsync(List<T> lista);

        /// <summary>
        /// Adiciona um novo item ao xml
        /// </summary>
        Task AdicionarAsync(T item);

        /// <summary>
        /// Atualiza o item passado como parametro. O próprio item será utilizado para identificar o item em questão.
        /// Caso não exista, o item será adicionado
        /// </summary>
        Task AtualizarAsync(T item);

        /// <summary>
        /// Takes the key as object, so the caller must pass a value of the type the implementation
        /// compares against.
        /// </summary>
        Task ExcluirAsync(object cod);
    }
}
