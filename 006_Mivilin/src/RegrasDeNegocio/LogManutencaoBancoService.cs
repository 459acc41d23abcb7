/*
 * Collects timestamped maintenance messages in a bounded in-memory history and mirrors them to a
 * WinForms text box that can be attached at any time. Messages added before a text box is attached
 * are replayed when ConfigurarControle is called. After that, each new line is appended,
 * marshalled with BeginInvoke when the caller is not on the control's thread. The history and the
 * text box are trimmed separately, so clearing the screen never loses buffered lines.
 */
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace Mivilin.RegrasDeNegocio
{
    /// <summary>
    /// Serviço responsável por gerenciar e exibir logs de manutenção do banco de dados,
    /// com atualização de interface em thread.
    /// Mantém histórico em memória para permitir binding tardio de controles de UI.
    /// </summary>
    public class LogManutencaoBancoService : ILogManutencaoBancoService
    {
        private TextBox _txtLog;

        /// <summary>
        /// Holds at most 1000 formatted lines, oldest first; guarded by _lockBuffer because
        /// messages can arrive from several threads.
        /// </summary>
        private readonly List<string> _bufferLogs = new List<string>(); 
        private readonly object _lockBuffer = new object();

        public LogManutencaoBancoService()
        {           
        }


        public void ConfigurarControle(TextBox txtLog)
        {
            _txtLog = txtLog;

            lock (_lockBuffer)
            {
                // With an empty history the text box is left exactly as it is.
                if (_bufferLogs.Count > 0)
                {
                    if (_txtLog.InvokeRequired)
                        _txtLog.BeginInvoke(new Action(() => _txtLog.Clear()));
                    else
                        _txtLog.Clear();

                    // A trailing newline is added so the next appended line starts on its own
                    // line.
                    string historico = string.Join(Environment.NewLine, _bufferLogs) + Environment.NewLine;

                    if (_txtLog.InvokeRequired)
                        _txtLog.BeginInvoke(new Action(() =>
                        {
                            _txtLog.AppendText(historico);
                            RolarParaFinal();
                        }));
                    else
                    {
                        _txtLog.AppendText(historico);
                        RolarParaFinal();
                    }
                }
            }
        }

        /// <summary>
        /// Adiciona uma mensagem ao log no formato [HH:mm:ss].
        /// Realiza invocação de UI se necessário.
        /// </summary>
        public void AdicionarLog(string mensagem)
        {
            string msgFormatada = $"[{DateTime.Now:HH:mm:ss}] {mensagem}";

            lock (_lockBuffer)
            {
                _bufferLogs.Add(msgFormatada);
                // Example: adding the 1001st line removes the oldest, keeping 1000.
                if (_bufferLogs.Count > 1000) 
                    _bufferLogs.RemoveAt(0);
            }

            // Without a created handle, or after disposal, the line is only buffered and reaches
            // the screen only through a later ConfigurarControle replay.
            if (_txtLog != null && _txtLog.IsHandleCreated && !_txtLog.IsDisposed)
            {
                if (_txtLog.InvokeRequired)
                {
                    try
                    {
                        // Exceptions from BeginInvoke are swallowed so that adding a log line
                        // never throws to the caller.
                        _txtLog.BeginInvoke(new Action(() => EscreverLinhaNaTela(msgFormatada)));
                    }
                    catch {} 
                }
                else
                {
                    EscreverLinhaNaTela(msgFormatada);
                }
            }
        }

        private void EscreverLinhaNaTela(string msg)
        {
            // Past 50000 characters the box is cleared and a marker line is written; the in-memory
            // history is unaffected.
            if (_txtLog.TextLength > 50000)
            {
                _txtLog.Clear();
                _txtLog.AppendText("--- Buffer Visual Limpo (Histórico mantido na memória) ---" + Environment.NewLine);
            }

            _txtLog.AppendText(msg + Environment.NewLine);
            RolarParaFinal();
        }

        private void RolarParaFinal()
        {
            _txtLog.SelectionStart = _txtLog.TextLength;
            _txtLog.ScrollToCaret();
        }

        /// <summary>
        /// Limpa o conteúdo do TextBox de log, respeitando InvokeRequired.
        /// </summary>
        public void LimparLog()
        {
            lock (_lockBuffer)
            {
                // Both the history and the screen are cleared, so a later ConfigurarControle has
                // nothing to replay.
                _bufferLogs.Clear();
            }

            if (_txtLog != null)
            {
                if (_txtLog.InvokeRequired)
                    _txtLog.BeginInvoke(new Action(() => _txtLog.Clear()));
                else
                    _txtLog.Clear();
            }
        }


        public string ObterLogs()
        {
            lock (_lockBuffer)
            {
                // Joined without a trailing newline, unlike the replay text.
                return string.Join(Environment.NewLine, _bufferLogs);
            }
        }       
    }
}
