/*
 * Declares synchronous clearing, adding and reading of log text, plus ConfigurarControle, which
 * receives a WinForms TextBox.
 */
using System.Windows.Forms;

namespace Mivilin.RegrasDeNegocio.Interfaces
{
    public interface ILogManutencaoBancoService
    {
        void LimparLog();

        void AdicionarLog(string mensagem);

        string ObterLogs();

        void ConfigurarControle(TextBox txtLog);
    }
}
