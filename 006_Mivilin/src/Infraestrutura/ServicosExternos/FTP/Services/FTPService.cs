using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.FTP.Interfaces;
using Mivilin.Entidades;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Net;
using System.IO;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.ServicosExternos.FTP.Services
{
    public class FTPService : IFTPService
    {
        private readonly ILogService _logService;

        public FTPService(ILogService logService)
        {
            _logService = logService;
        }

        public async Task TestarConexao(string url, string username, string password)
        {
            if (!url.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase))
                url = "ftp://" + url;

            FtpWebRequest ftpWebRequest = null;

            try
            {
                ftpWebRequest = (FtpWebRequest)WebRequest.Create(new Uri(url));
                ftpWebRequest.Credentials = new NetworkCredential(username, password);
                // A directory listing makes the server accept the login before answering; the
                // response body is not read, only disposed.
                ftpWebRequest.Method = WebRequestMethods.Ftp.ListDirectory;
                // KeepAlive false closes the control connection after this one request, and
                // UsePassive makes the client open the data connection.
                ftpWebRequest.KeepAlive = false;
                ftpWebRequest.UsePassive = true;

                using (var ftpResponse = (FtpWebResponse)await ftpWebRequest.GetResponseAsync())
                {
                    _logService.MostrarLog($"Conexão com o FTP realizada com sucesso!");
                }
            }
            catch (WebException webex)
            {
                string errorMessage = $"Erro ao testar conexão FTP: {webex.Message}";
                _logService.MostrarLog(errorMessage);
                // The thrown exception carries the WebException's inner exception as its cause,
                // not the WebException itself, which may leave the cause null.
                throw new RegraDeNegocioException(errorMessage, webex.InnerException);
            }
            catch (Exception ex)
            {
                string errorMessage = $"Erro ao testar conexão FTP: {ex.Message}";
                _logService.MostrarLog(errorMessage);
                throw new RegraDeNegocioException(errorMessage, ex.InnerException);
            }
        }

        public async Task UploadFile(string localFile, string ftpAddress, string remoteFileName, string username, string password)
        {
            if (!ftpAddress.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase))
                ftpAddress = $"ftp://{ftpAddress}";

            if (!ftpAddress.EndsWith("/"))
                ftpAddress = $"{ftpAddress}/";

            Uri uri = new Uri(new Uri(ftpAddress), remoteFileName);

            // These hold the outcome of the catch blocks. An empty errorMessage after the try
            // means success, and logging and rethrowing happen only after finally has run.
            string errorMessage = string.Empty;
            string errorAction = string.Empty;
            Exception innerException = null;
            FtpWebRequest arquivoRequisitado = null;

            try
            {
                arquivoRequisitado = (FtpWebRequest)WebRequest.Create(uri);
                arquivoRequisitado.Credentials = new NetworkCredential(username, password);
                arquivoRequisitado.KeepAlive = false;
                arquivoRequisitado.UseBinary = true;
                // Proxy null sends the request straight to the server, and UseBinary transfers the
                // bytes without text conversion.
                arquivoRequisitado.Proxy = null;
                arquivoRequisitado.Method = WebRequestMethods.Ftp.UploadFile;

                int bufferSize = 4096;
                byte[] readBuffer = new byte[bufferSize];

                // The file is opened read-only with FileShare.Read, so the open fails with an
                // IOException if another process holds it open for writing.
                using (FileStream arquivoSaida = new FileStream(localFile, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize, useAsync: true))
                {
                    int contador = 0;
                    long upados = 0;
                    // The progress tracker gets the total size and start time once. BytesEnviados
                    // is updated after each write, so the values read from it reflect bytes
                    // already written to the request stream.
                    ProgressoArquivo progresso = new ProgressoArquivo(arquivoSaida.Length, DateTime.Now);

                    using (Stream requestStream = await arquivoRequisitado.GetRequestStreamAsync().ConfigureAwait(false))
                    {
                        do
                        {
                            // ReadAsync returns 0 only at end of file, which ends the do-while; a
                            // shorter read just sends fewer bytes in that pass.
                            contador = await arquivoSaida.ReadAsync(readBuffer, 0, readBuffer.Length).ConfigureAwait(false);
                            if (contador > 0)
                            {
                                await requestStream.WriteAsync(readBuffer, 0, contador).ConfigureAwait(false);

                                upados += contador;
                                progresso.BytesEnviados = upados;

                                // When Progress reaches 100 the message is fixed text. Below that
                                // it shows the percent with two decimals, the sent and total
                                // sizes, the speed and the remaining time.
                                string message = progresso.Progress >= 100.0
                                    ? "100% concluído."
                                    : $"{progresso.Progress:0.00}% - {progresso.FormatBytes(progresso.BytesEnviados)} de {progresso.FormatBytes(progresso.TotalBytes)} " +
                                      $"- Velocidade: {progresso.TransferSpeedToString()} - Tempo Restante: {progresso.FormatTime(progresso.ETA)}";

                                _logService.MostrarLog($"Upload FTP arquivo {remoteFileName} - {message}");
                            } 
                        }
                        while (contador > 0);
                    }
                    
                }
            }
            catch (WebException webEx)
            {
                // WebException and IOException are caught before the general handler. Each handler
                // sets a label that is used both in the message and as the log file action.
                errorAction = "Erro FTP";
                errorMessage = $"{errorAction}: {webEx.Message}";
                innerException = webEx.InnerException;
            }
            catch (IOException ioEx)
            {
                errorAction = "Erro de E/S";
                errorMessage = $"{errorAction}: {ioEx.Message}";
                innerException = ioEx.InnerException;
            }
            catch (Exception ex)
            {
                errorAction = "Erro inesperado";
                errorMessage = $"{errorAction}: {ex.Message}";
                innerException = ex.InnerException;
            }
            finally
            {
                // The request is aborted only when the caught exception had an inner exception,
                // and any error from Abort is ignored.
                if (innerException != null && arquivoRequisitado != null)
                {
                    try { arquivoRequisitado.Abort(); }
                    catch { }
                }
            }

            if (string.IsNullOrEmpty(errorMessage))
            {
                _logService.MostrarLog($"Upload concluído com sucesso.");
            }
            else
            {
                _logService.MostrarLog($"{errorMessage}");
                // The saved text appends the remote file name when it is not null.
                await _logService.SalvarArquivo(errorAction, $"{errorMessage}{(remoteFileName != null ? $" Arquivo Remoto: {remoteFileName}" : "")}").ConfigureAwait(false);
                // The cause passed on is the caught exception's inner exception, which may be
                // null.
                throw new RegraDeNegocioException(errorMessage, innerException);
            }
        }


    }
}
