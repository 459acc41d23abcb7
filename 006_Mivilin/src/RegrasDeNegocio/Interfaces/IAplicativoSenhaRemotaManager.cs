/*
 * Declares the asynchronous add, update, query and delete contract for AplicativoSenhaRemota
 * records. Lookups are offered by expression filter, by the record's cod, by a codAplicativo, or
 * as a full list.
 */
using Mivilin.Entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface IAplicativoSenhaRemotaManager
    {
        Task AdicionarAsync(AplicativoSenhaRemota aplicativo);
        Task AtualizarAsync(AplicativoSenhaRemota aplicativo);
        Task<List<AplicativoSenhaRemota>> BuscarAsync(Expression<Func<AplicativoSenhaRemota, bool>> filtro);
        /// <summary>
        /// Keyed by codAplicativo, which is a different key from the cod taken by
        /// BuscarPorCodAsync.
        /// </summary>
        Task<AplicativoSenhaRemota> BuscarPorCodAplicativoAsync(int codAplicativo);
        Task<AplicativoSenhaRemota> BuscarPorCodAsync(int cod);
        Task<List<AplicativoSenhaRemota>> BuscarTodosAsync();
        Task ExcluirPorCodAsync(int cod);
        /// <summary>
        /// Unlike SalvarAplicativoAsync in IAplicativoManager, this save returns the resulting
        /// AplicativoSenhaRemota to the caller.
        /// </summary>
        Task<AplicativoSenhaRemota> SalvarAplicativoAsync(int cod, int codAplicativoPai, string versao, string local, string descricao, string portaHttp, string portaHttps, string arquivoCertificado, string senhaCertificado);
    }
}
