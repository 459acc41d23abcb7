/*
 * Declares the asynchronous contract for adding, updating, querying and deleting Aplicativo
 * records, alongside synchronous bool checks and asynchronous backup and index operations that
 * each take an Aplicativo. Records can be queried by an expression filter, by integer cod, or all
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Mivilin.Entidades;

namespace Mivilin.RegrasDeNegocio
{
    public interface IAplicativoManager
    {
        Task AdicionarAsync(Aplicativo aplicativo);
        Task AtualizarAsync(Aplicativo aplicativo);
        /// <summary>
        /// The filter is an Expression tree rather than a plain delegate, so an implementation can
        /// inspect or translate it instead of only invoking it.
        /// </summary>
        Task<List<Aplicativo>> BuscarAsync(Expression<Func<Aplicativo, bool>> filtro);
        Task<Aplicativo> BuscarPorCodAsync(int cod);
        Task<List<Aplicativo>> BuscarTodosAsync();
        Task CriarArquivoConexaoBancoAsync(Aplicativo aplicativo);
        bool DeveFazerBackup(Aplicativo aplicativo);
        bool DeveFazerBackupAuditoria(Aplicativo aplicativo);
        bool DeveFazerManutencaoIndices(Aplicativo aplicativo, string[] horasManutencaoBanco);
        Task ExcluirPorCodAsync(int cod);
        Task ExecutarManutencaoIndicesAsync(Aplicativo aplicativo);
        /// <summary>
        /// Both flags default to false, so a call with only the Aplicativo leaves them off.
        /// </summary>
        Task GerarBackupDBAsync(Aplicativo aplicativo, bool forcarEnvioBackupSuporte = false, bool ziparBackupAofazerBackup = false);
        Task GerarBackupDBAuditoriaAsync(Aplicativo aplicativo);
        Task SalvarAplicativoAsync(int cod, string serial, string descricao, string versao, string localSistema, int codServicoBanco, string bancoDados, string bancoAuditoria, string horasBackup, string urlWebService);
    }
}
