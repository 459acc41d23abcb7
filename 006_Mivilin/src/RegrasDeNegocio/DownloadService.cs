/*
 * Runs the download synchronously inside a modal frmDownloadFile and reports failure by exception.
 * The returned Task is already complete, because all the work happens before the return.
 */
using Mivilin.RegrasDeNegocio.Interfaces;
using Ren9ve.Util.Forms.Menssagens;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mivilin.RegrasDeNegocio
{
    /// <summary>
    /// Downloads a version into the Download folder with the progress screen frmDownloadFile,
    /// shown on the UI thread also when a background job asks.
    /// </summary>
    public class DownloadService : IDownloadService
    {
        private readonly ILogService _logService;

        public DownloadService(ILogService logService)
        {
            _logService = logService;
        }

        public Task DownloadAsync(string url, string fileName)
        {
            // With no open form, the dialog runs on the calling thread.
            var principal = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            string erro = null;
            void Baixar()
            {
                using (var frm = new frmDownloadFile(url, fileName, _logService))
                {
                    // Any result other than OK counts as failure. The form's own message is used,
                    // or a fallback naming the URL.
                    if (frm.ShowDialog() != DialogResult.OK)
                        erro = frm.MensagemRetorno ?? "Download não concluído: " + url;
                }
            }

            if (principal != null && principal.InvokeRequired)
                principal.Invoke(new Action(Baixar));
            else
                Baixar();

            // erro is set inside the closure. It is read only after Invoke has returned, and
            // Invoke waits for the dialog to close.
            if (erro != null)
                throw new RegraDeNegocioException(erro);
            return Task.CompletedTask;
        }
    }
}
