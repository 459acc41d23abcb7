/*
 * Declares asynchronous add, update, query and delete operations for ConfiguracaoServicoBanco
 * records. It also declares a synchronous bool check and an asynchronous backup operation, each
 * taking one configuration.
 */
using Mivilin.Entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    public interface IConfiguracaoServicoBancoManager
    {
        Task AdicionarAsync(ConfiguracaoServicoBanco configServicoBanco);
        Task AtualizarAsync(ConfiguracaoServicoBanco configServicoBanco);
        Task<List<ConfiguracaoServicoBanco>> BuscarAsync(Expression<Func<ConfiguracaoServicoBanco, bool>> filtro);
        Task<ConfiguracaoServicoBanco> BuscarPorCodAsync(int cod);
        Task<List<ConfiguracaoServicoBanco>> BuscarTodosAsync();
        bool DeveFazerBackupAuxiliar(ConfiguracaoServicoBanco configServicoBanco);
        Task ExcluirPorCodAsync(int cod);
        Task GerarBackupBancosAuxiliaresAsync(ConfiguracaoServicoBanco configServicoBanco);
        /// <summary>
        /// Receives cod and the record's values as separate strings rather than a
        /// ConfiguracaoServicoBanco instance.
        /// </summary>
        Task SalvarConfiguracaoBancoAsync(int cod, string localBackup, string servidorSql, string usuarioSql, string senhaSql);
    }
}
