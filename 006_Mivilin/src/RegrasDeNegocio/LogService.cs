/*
 * Front for the application's logging. MostrarLog raises an event carrying transient status text.
 * The SalvarArquivo overloads build a timestamped Log and hand it to the log manager for
 * persistence. Every SalvarArquivo overload ends in the four-string version, which swallows
 * storage failures, so writing an error log never throws back into the caller's own error
 * handling. ObterLogsArquivo renders the persisted entries as readable text.
 */
using Evvavex.Util;
using Mivilin.Entidades;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Text;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    public class LogService : ILogService
    {
        private readonly ILogManager _logManager;
        public event Action<string> OnLogAtualizado;

        public LogService(ILogManager logManager)
        {
            _logManager = logManager;
        }

        public void MostrarLog(string mensagem)
        {
            // With no subscribers the message is dropped.
            OnLogAtualizado?.Invoke(mensagem);
        }


        //Metodos
        public async Task SalvarArquivo(string Acao, Exception ex)
        {
            // A null exception writes nothing.
            if (ex == null) return;

            // The full text of the inner exception goes into the InnerException field; a missing
            // inner exception or a blank stack trace becomes an empty string.
            string InnerException = ex.InnerException?.ToString() ?? string.Empty;
            string StackTrace = !string.IsNullOrWhiteSpace(ex.StackTrace) ? ex.StackTrace : string.Empty;
            await SalvarArquivo(Acao, ex.Message, InnerException, StackTrace).ConfigureAwait(false);
        }

        public async Task SalvarArquivo(string Acao, string Mensagem)
        {
            await SalvarArquivo(Acao, Mensagem, string.Empty, string.Empty).ConfigureAwait(false);
        }

        public async Task SalvarArquivo(string Acao, string Mensagem, string InnerException, string StackTrace)
        {
            // The timestamp is taken when the entry is built, before the log manager is called.
            var novoLog = new Log(FormatHelper.DataHora(FormatHelper.FormatHoraMinuto.FormatDiaHora), Acao, Mensagem, InnerException, StackTrace);
            try
            {
                await _logManager.AdicionarLogAsync(novoLog).ConfigureAwait(false);
            }
            catch
            {
            }
        }

        public async Task RemoverLogsArquivo()
        {
            // Unlike SalvarArquivo, failures here propagate to the caller.
            await _logManager.LimparLogsAsync().ConfigureAwait(false);
        }

        public async Task<string> ObterLogsArquivo()
        {
            try
            {
                var logs = await _logManager.BuscarTodosAsync().ConfigureAwait(false);
                // A null or empty list yields an empty string, which is also what any read or
                // formatting error returns.
                if (logs == null || logs.Count == 0) return string.Empty;

                var retorno = new StringBuilder();
                foreach (var log in logs)
                {
                    retorno.AppendLine("Data: " + log.Data + "            Ação: " + log.Acao);
                    retorno.AppendLine("Mensagem: " + log.Message);
                    retorno.AppendLine("Exceção: " + log.InnerException);
                    // Entries come out in the order the manager returns them, each followed by a
                    // blank line; the trace line is left out when it is blank.
                    if (!string.IsNullOrWhiteSpace(log.StackTrace)) 
                        retorno.AppendLine("Rastreamento: " + log.StackTrace);
                    retorno.AppendLine();
                }
                return retorno.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
