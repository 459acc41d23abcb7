/*
 * Downloads one URL into the application's download folder behind a borderless, shadowed progress
 * dialog, then reports the outcome through DialogResult and MensagemRetorno. Once the form is
 * shown, DownloadViaHTTP starts an asynchronous WebClient transfer and pumps messages until
 * Wc_DownloadFileCompleted sets DownloadConcluido, while the progress handler updates the bar and
 * label. Errors thrown while starting, and errors reported at completion through erroDownload, are
 * logged, turned into a message and close the form with Abort; success closes it with OK.
 */
using Ren9ve.Util.Forms;
using Mivilin.RegrasDeNegocio.Interfaces;
using Mivilin.UtilMivilin;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace Mivilin
{
    public partial class frmDownloadFile : Form
    {
        private Dropshadow shadow;
        private string arquivo;
        private string ServidorProxy;
        private string PortaProxy;
        private string UserProxy;
        private string SenhaProxy;
        private string DominioProxy;
        private string nomeArquivo;
        private ILogService logService;

        /// <summary>
        /// Set only on failure, as the error text for the caller to show; stays null after a
        /// successful download.
        /// </summary>
        public string MensagemRetorno { get; private set; }

        /// <param name="nomeArquivo">name of the file in the Download folder; the URL's file name when empty</param>
        public frmDownloadFile(string arquivo, string nomeArquivo, ILogService logService, string ServidorProxy = "", string PortaProxy = "", string UserProxy = "", string SenhaProxy = "", string DominioProxy = "")
        {
            InitializeComponent();

            this.arquivo = arquivo;
            this.nomeArquivo = string.IsNullOrEmpty(nomeArquivo) ? Path.GetFileName(arquivo) : nomeArquivo;
            this.logService = logService;
            this.ServidorProxy = ServidorProxy;
            this.PortaProxy = PortaProxy;
            this.UserProxy = UserProxy;
            this.SenhaProxy = SenhaProxy;
            this.DominioProxy = DominioProxy;
        }

        /// <summary>
        /// Answering every WM_NCHITTEST with HTCAPTION makes any point of the borderless window act
        /// as its title bar, so the user can drag it from anywhere.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // Trap WM_NCHITTEST and pretend it returns HTCAPTION:
            if (m.Msg == 0x84)
                m.Result = (IntPtr)2;  // HTCAPTION
            else
                base.WndProc(ref m);
        }

        private void frmDownloadFile_Load(object sender, EventArgs e)
        {
            // Rounds the corners with a radius of 15; the drop shadow below is skipped in the
            // designer.
            BorderHelper.BorderRadius(this, 15, Width, Height);
            if (!DesignMode)
            {
                shadow = new Dropshadow(this);
                shadow.ShadowBlur = 20;
                shadow.ShadowSpread = -10;
                shadow.ShadowColor = Color.DarkGray;
                shadow.RefreshShadow(true);
            }
        }

        private void frmDownloadFile_Shown(object sender, EventArgs e)
        {
            DownloadViaHTTP();
        }

        /// <summary>
        /// Both are reset by DownloadViaHTTP before each start; DownloadEmProcesso turns true at
        /// the first progress report and DownloadConcluido at completion.
        /// </summary>
        public bool DownloadEmProcesso = false;
        public bool DownloadConcluido = false;

        private WebClient wc;

        public void DownloadViaHTTP()
        {
            string destPath = FilePaths.DiretorioDownload;
            if (!Directory.Exists(destPath))
            { 
                Directory.CreateDirectory(destPath);
            }
            
            destPath = Path.Combine(destPath, nomeArquivo);

            try
            {
                wc = new WebClient();
                if (!string.IsNullOrEmpty(ServidorProxy))
                {
                    // The proxy address is built as "server:port", so "proxy" and "8080" give
                    // "proxy:8080"; the second argument makes local addresses bypass the proxy.
                    WebProxy wp = new WebProxy(ServidorProxy + ":" + PortaProxy, true);
                    wp.Credentials = new NetworkCredential(UserProxy, SenhaProxy, DominioProxy);
                    wc.Proxy = wp;
                }

                // A malformed URL throws here and takes the catch path below.
                Uri uri = new Uri(arquivo);
                DownloadEmProcesso = false;
                DownloadConcluido = false;

                wc.DownloadFileAsync(uri, destPath);
                wc.DownloadProgressChanged += Wc_DownloadProgressChanged;
                wc.DownloadFileCompleted += Wc_DownloadFileCompleted;
            }
            catch (Exception ex)
            {
                wc?.Dispose();
                DownloadEmProcesso = false;
                logService.SalvarArquivo("Download de Arquivo", ex);
                MensagemRetorno =string.Format("Erro durante a realização do Download: {0}", ex.Message);
                this.DialogResult = System.Windows.Forms.DialogResult.Abort;
                this.Close();
                return;
            }

            // Keeps the form responsive and waits for completion.
            while (true)
            {
                // Processing queued messages lets the WebClient events and progress updates run on
                // this UI thread while the loop spins; the loop exits only after the completion
                // handler has run.
                Application.DoEvents();
                if (DownloadConcluido)
                {
                    break;
                }
            }
            wc.Dispose();

            if (erroDownload != null)
            {
                logService.SalvarArquivo("Download de Arquivo", erroDownload);
                MensagemRetorno = string.Format("Erro durante a realização do Download: {0}", erroDownload.Message);
                this.DialogResult = System.Windows.Forms.DialogResult.Abort;
                this.Close();
                return;
            }

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void Wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            DownloadEmProcesso = true;
            this.progressBar1.Value = e.ProgressPercentage;

            // Both counts stay 0 when WebClient reports no positive value, as with an unknown
            // total length.
            long downloadedBytes = 0;
            long totalBytes = 0;
            if (e.BytesReceived > 0)
            {
                downloadedBytes = e.BytesReceived / 1024;
            }
            if (e.TotalBytesToReceive > 0)
            {
                totalBytes = e.TotalBytesToReceive / 1024;
            }

            // The "###,###" format groups thousands and prints nothing for 0: 2,621,440 bytes
            // received give 2560 KB, shown as "2,560" with a comma group separator.
            this.msn.Text = String.Format("{0:###,###}", downloadedBytes) + " / " + String.Format("{0:###,###}", totalBytes) + " KB   (" + e.ProgressPercentage.ToString() + "%)";
        }

        private void Wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Detaching both handlers before setting the flag leaves no further callbacks once the
            // waiting loop has moved on.
            wc.DownloadProgressChanged -= Wc_DownloadProgressChanged;
            wc.DownloadFileCompleted -= Wc_DownloadFileCompleted;
            // A failed download (an error status, a refused connection) also ends the wait.
            erroDownload = e.Error;
            DownloadConcluido = true;
        }

        /// <summary>
        /// Error of the completed transfer, null on success, read by DownloadViaHTTP after its wait
        /// ends.
        /// </summary>
        private Exception erroDownload;

    }
}
