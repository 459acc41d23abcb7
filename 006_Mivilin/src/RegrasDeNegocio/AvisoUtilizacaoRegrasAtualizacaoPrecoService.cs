/*
 * Walks each registered ERP installation that names a database and checks that
 * TAB_RegrasAtualizacaoPreco exists there. Where it does, it counts the table's rows. For each
 * database with at least one row, it sends one e-mail to the support address from the current
 * configuration. Nothing is kept about earlier runs, so every run mails again for each database
 * that still has rules.
 */
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Interfaces;
using Mivilin.RegrasDeNegocio.Interfaces;
using System.Linq;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    /// <summary>
    /// Tells support, by e-mail, which ERP installations have price update rules in their database
    /// (rows in TAB_RegrasAtualizacaoPreco). An error reaches the worker, which then tries again.
    /// </summary>
    public class AvisoUtilizacaoRegrasAtualizacaoPrecoService : IAvisoUtilizacaoRegrasAtualizacaoPrecoService
    {
        private readonly ILogService _logService;
        private readonly IAplicativoManager _aplicativoManager;
        private readonly IConfiguracaoManager _configuracaoManager;
        private readonly IEmailService _emailService;

        public AvisoUtilizacaoRegrasAtualizacaoPrecoService(ILogService logService, IAplicativoManager aplicativoManager, IConfiguracaoManager configuracaoManager, IEmailService emailService)
        {
            _logService = logService;
            _aplicativoManager = aplicativoManager;
            _configuracaoManager = configuracaoManager;
            _emailService = emailService;
        }

        public async Task MonitorarClientesUtilizamRegrasAtualizacaoPrecoAsync()
        {
            // Only entries whose CodAplicativo equals the ERP code and whose BancoDados is not
            // empty are checked; the rest are ignored.
            var aplicativos = (await _aplicativoManager.BuscarTodosAsync().ConfigureAwait(false))
                .Where(a => a.CodAplicativo == (int)UtilMivilin.Aplicativo._ERP && !string.IsNullOrEmpty(a.BancoDados));
            foreach (var aplicativo in aplicativos)
            {
                _logService.MostrarLog($"Verificando regras de atualização de preço [{aplicativo.BancoDados}]...");
                // A new connection object for each installation, built from that installation's
                // server configuration and database name.
                var db = new MOD_DB(aplicativo.ConfiguracaoServicoBanco, aplicativo.BancoDados);
                var tabela = await db.ExecutaSQLCommandScalarAsync("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'TAB_RegrasAtualizacaoPreco'").ConfigureAwait(false);
                // The scalar comes back as text, so the count is compared with the string "0".
                // Checking for the table first keeps the count query from failing on databases
                // that lack it.
                if (tabela == "0") continue;
                var regras = await db.ExecutaSQLCommandScalarAsync("SELECT COUNT(*) FROM TAB_RegrasAtualizacaoPreco").ConfigureAwait(false);
                if (regras == "0") continue;

                var config = _configuracaoManager.ConfiguracaoAtual;
                var corpo = $"O cliente {aplicativo.CodCliente} ({aplicativo.Descricao}, serial {aplicativo.Serial}) utiliza {regras} regra(s) de atualização de preço no banco {aplicativo.BancoDados}.";
                // The count text goes straight into the message, as in "utiliza 12 regra(s)".
                // There is no try/catch, so a failed query or send ends the run for the
                // installations still left.
                await _emailService.EnviarAsync(aplicativo.CodCliente, aplicativo.Serial, "Cliente utiliza regras de atualização de preço", config.EmailSuporte, config.NomeSuporte, corpo).ConfigureAwait(false);
            }
        }
    }
}
