/*
 * Handles backup traffic with the portal. EnviarBackupSuporte asks permission through Iniciar and
 * then does one of two things. It either reschedules the send via ITarefaManager, or uploads the
 * file and reports completion through Finalizar. The upload goes to Dropbox when the client's
 * Dropbox credentials enable it, otherwise over FTP with credentials from CredencialFTP.
 * BackupFila, ArquivoCopiado, BackupExcluir and ArquivoExcluido use a token generated for code 0
 * to fetch work lists and report copied or deleted files. Each portal call checks Success and then
 * Erro (Iniciar lets Codigo 101 through) and rethrows failures as RegraDeNegocioException.
 */
using Evvavex.Http.Models;
using Evvavex.Http.Services;
using Evvavex.Serialization.Json;
using Evvavex.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Evvavex.Cryptography.Aes;
using Microsoft.Extensions.DependencyInjection;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Entidades;
using Mivilin.Infraestrutura.ServicosExternos.FTP.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Intefaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Model;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Models;
using Mivilin.RegrasDeNegocio.Interfaces;

namespace Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Services
{
    public class BackupService : IBackupService
    {
        #region Construtor
        private readonly HttpClientService _httpClient;
        private readonly PortalEndpoints _portalEndpoints;
        private readonly ILogService _logService;
        /// <summary>
        /// Builds an IDropboxService for a client code; EnviarBackupSuporte calls it with the
        /// application's CodCliente on each send.
        /// </summary>
        private readonly Func<int, IDropboxService> _dropboxFactory;
        /// <summary>
        /// Used only to resolve ITarefaManager inside EnviarBackupSuporte, at call time rather than
        /// at construction.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        private readonly IFTPService _ftpService;


        public BackupService(HttpClientService httpClient,
                             PortalEndpoints portalEndpoints,
                             ILogService logService,
                             Func<int, IDropboxService> dropboxFactory,
                             IServiceProvider serviceProvider,
                             IFTPService ftpService
            )
        {
            _httpClient = httpClient;
            _portalEndpoints = portalEndpoints;
            _logService = logService;
            _dropboxFactory = dropboxFactory;
            _serviceProvider = serviceProvider;
            _ftpService = ftpService;
        }
        #endregion

        /// <summary>
        /// Sends a local backup file to support, with Iniciar's answer choosing the path. Code 101
        /// reschedules the same send five minutes later. Code 100 reschedules it for the date
        /// returned in Objeto, with ForcarEnvio cleared. Any other code uploads now and then calls
        /// Finalizar.
        /// </summary>
        public async Task EnviarBackupSuporte(Aplicativo aplicativo, string Arquivo, bool ForcarEnvio)
        {
            // A null or empty path returns at once; nothing is logged or rescheduled.
            if (string.IsNullOrEmpty(Arquivo))
                return;

            // Resolved before the try block because both catch handlers use it to reschedule the
            // send.
            var tarefaManager = _serviceProvider.GetRequiredService<ITarefaManager>();

            try
            {
                // Client code 1000 skips the whole exchange: there is no permission request,
                // upload or Finalizar for it.
                if (aplicativo.CodCliente != 1000)
                {
                    _logService.MostrarLog($"Solicitando permissão para enviar o backup ao Suporte... [{aplicativo.Descricao}]");
                    // Only the file name, not its directory, goes to the portal. Iniciar does not
                    // throw for code 101 even when Erro is set, which is what lets the branch
                    // below see that code.
                    var retornoPermissao = await Iniciar(aplicativo.CodCliente, aplicativo.Serial, Path.GetFileName(Arquivo), ForcarEnvio).ConfigureAwait(false);
                    if (retornoPermissao.Codigo == 101)//cliente com backup em liberação.
                    {
                        await tarefaManager.AdicionarTarefaEnviarBackupSuporteAsync(aplicativo, Arquivo, DateTime.Now.AddMinutes(5), ForcarEnvio).ConfigureAwait(false);
                    }
                    else if (retornoPermissao.Codigo == 100)
                    {
                        // Objeto is turned into a date through its string form. Passing false
                        // means the rescheduled attempt does not force the send.
                        await tarefaManager.AdicionarTarefaEnviarBackupSuporteAsync(aplicativo, Arquivo, ConversorHelper.Date(retornoPermissao.Objeto.ToString()), false).ConfigureAwait(false);
                    }
                    else
                    {
                        //cliente sem restrição
                        var enviadoPorDropbox = false;
                        var dropboxService = _dropboxFactory.Invoke(aplicativo.CodCliente);
                        // Credentials must be loaded before DropboxCredencial is read; its
                        // DropboxEnviarBackupClientes flag picks Dropbox over FTP.
                        await dropboxService.CarregarCredenciais();
                        if (dropboxService.DropboxCredencial.DropboxEnviarBackupClientes)
                        {
                            // The file goes into the configured queue folder, and the flag set
                            // next is what Finalizar reports as EnviadoDropbox.
                            await dropboxService.Upload(dropboxService.DropboxCredencial.DropboxFolderBackupFila, Arquivo);
                            enviadoPorDropbox = true;
                        }
                        else
                        {
                            _logService.MostrarLog($"Enviando backup suporte [{aplicativo.Descricao}]");
                            // FTP credentials are fetched from the portal on every send.
                            var enderecoFTP = await CredencialFTP(aplicativo.CodCliente);
                            await _ftpService.UploadFile(Arquivo, enderecoFTP.Endereco, Path.GetFileName(Arquivo), enderecoFTP.Usuario, enderecoFTP.Senha).ConfigureAwait(false);
                            // Blocks the calling thread for two seconds between the FTP upload and
                            // Finalizar.
                            Thread.Sleep(2000);
                        }
                        // Reached by both upload paths but not by the rescheduling codes.
                        await Finalizar(aplicativo.CodCliente, aplicativo.Serial, enviadoPorDropbox);
                    }
                    // Writes an empty log line after the permission round, whichever branch ran.
                    _logService.MostrarLog(string.Empty);
                }

            }
            catch (RegraDeNegocioException rnEx)
            {
                // On failure the error is logged to file and the send is queued again five minutes
                // later with the same ForcarEnvio. It is then rethrown as RegraDeNegocioException,
                // keeping the message and inner exception. If the logging or rescheduling call
                // throws, that exception replaces this one.
                await _logService.SalvarArquivo($"Erro banckup do banco de dados {aplicativo.BancoDados}", rnEx).ConfigureAwait(false);
                await tarefaManager.AdicionarTarefaEnviarBackupSuporteAsync(aplicativo, Arquivo, DateTime.Now.AddMinutes(5), ForcarEnvio).ConfigureAwait(false);
                throw new RegraDeNegocioException(rnEx.Message, rnEx.InnerException);
            }
            catch (Exception ex)
            {
                // Same handling for every other exception type, so any failure inside the try gets
                // the same retry.
                await _logService.SalvarArquivo($"Erro banckup do banco de dados {aplicativo.BancoDados}", ex).ConfigureAwait(false);
                await tarefaManager.AdicionarTarefaEnviarBackupSuporteAsync(aplicativo, Arquivo, DateTime.Now.AddMinutes(5), ForcarEnvio).ConfigureAwait(false);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Asks the portal whether this client may send a backup now and returns the portal's
        /// response body, so the caller can branch on Codigo.
        /// </summary>
        public async Task<PortalApiResponse> Iniciar(int CodCliente, string Serial, string Arquivo, bool ForcarEnvio)
        {
            try
            {
                var token = _portalEndpoints.GerarTokenPortal(CodCliente);

                // The serial and file name are escaped for the query string.
                var url = $"{_portalEndpoints.UrlPortal_BackupIniciar}?serial={Uri.EscapeDataString(Serial)}&arquivo={Uri.EscapeDataString(Arquivo)}&forcarEnvio={ForcarEnvio}";

                var response = await _httpClient.Request()
                    .WithBasic(token)
                    .GetAsync<PortalApiResponse>(url)
                    .ConfigureAwait(false);

                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                // A non-empty Erro is tolerated only when Codigo is 101. With Codigo 101 and Erro
                // set, the response returns normally; Erro with any other code throws.
                if (!string.IsNullOrEmpty(response.Data.Erro) && !(response.Data.Codigo == 101))
                    throw new RegraDeNegocioException(response.Data.Erro);

                return response.Data;
            }
            catch (Exception ex)
            {
                throw new RegraDeNegocioException(ex.Message);
            }
        }

        /// <summary>
        /// Reports to the portal that the upload ended and whether it went through Dropbox.
        /// </summary>
        public async Task<PortalApiResponse> Finalizar(int CodCliente, string Serial, bool EnviadoDropbox) // Post
        {
            try
            {
                // Client code 1000 returns null without any request, so a caller that uses the
                // result must handle null.
                if (CodCliente == 1000)
                    return null;

                var token = _portalEndpoints.GerarTokenPortal(CodCliente);
                var backup = new FinalizarBackup();
                backup.Serial = Serial;
                backup.Dropbox = EnviadoDropbox;

                var response = await _httpClient.Request()
                    .WithBasic(token)
                    .PostAsync<PortalApiResponse>(_portalEndpoints.UrlPortal_BackupFinalizar ?? "", backup)
                    .ConfigureAwait(false); // Post

                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro);

                return response.Data;
            }
            catch (Exception ex)
            {
                throw new RegraDeNegocioException(ex.Message);
            }
        }

        /// <summary>
        /// Fetches the client's FTP credentials. The body arrives as a string and is decrypted with
        /// AesHelper, then parsed as a PortalApiResponse; the EnderecoFTP is read from its Objeto.
        /// </summary>
        public async Task<EnderecoFTP> CredencialFTP(int CodCliente)
        {
            try
            {
                var token = _portalEndpoints.GerarTokenPortal(CodCliente);

                var response = await _httpClient.Request()
                    .WithBasic(token)
                    .GetAsync<string>(_portalEndpoints.UrlPortal_CredencialBackup ?? "")
                    .ConfigureAwait(false);

                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                // Decryption comes before the Erro check because the portal's Erro is only
                // available inside the decrypted payload.
                var resultDecrypted = AesHelper.DecryptText(response.Data);

                var retorno = JsonHelper.DeserializeObject<PortalApiResponse>(resultDecrypted);
                if (!string.IsNullOrEmpty(retorno.Erro))
                    throw new RegraDeNegocioException(retorno.Erro);

                return JsonHelper.DeserializeObject<EnderecoFTP>(retorno.Objeto);
            }
            catch (Exception ex)
            {
                throw new RegraDeNegocioException(ex.Message);
            }
        }
        /// <summary>
        /// Fetches the queued backups as a list deserialized from Objeto.
        /// </summary>
        public async Task<List<BackupFila>> BackupFila()//Get
        {
            try
            {
                var token = _portalEndpoints.GerarTokenPortal(0);

                var response = await _httpClient.Request()
                    .WithBasic(token)
                    .GetAsync<PortalApiResponse>(_portalEndpoints.UrlPortal_BackupFila ?? "")
                    .ConfigureAwait(false);

                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro);

                return JsonHelper.DeserializeObjectList<BackupFila>(response.Data.Objeto);

            }
            catch (Exception ex)
            {
                throw new RegraDeNegocioException(ex.Message);
            }
        }

        /// <summary>
        /// Tells the portal that a queued backup file was copied, posting the record code with its
        /// shared link.
        /// </summary>
        public async Task ArquivoCopiado(BackupArquivoCopiado backupArquivoCopiado) //Post
        {
            try
            {
                var token = _portalEndpoints.GerarTokenPortal(0);

                var response = await _httpClient.Request()
                    .WithBasic(token)
                    .PostAsync<PortalApiResponse>(_portalEndpoints.UrlPortal_BackupArquivoCopiado ?? "", backupArquivoCopiado)
                    .ConfigureAwait(false); // Post

                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro);
            }
            catch (Exception ex)
            {
                throw new RegraDeNegocioException(ex.Message);
            }
        }
        /// <summary>
        /// Fetches the backups the portal lists for deletion.
        /// </summary>
        public async Task<List<BackupExcluir>> BackupExcluir()//Get
        {
            try
            {
                var token = _portalEndpoints.GerarTokenPortal(0);

                var response = await _httpClient.Request()
                    .WithBasic(token)
                    .GetAsync<PortalApiResponse>(_portalEndpoints.UrlPortal_BackupExcluir ?? "")
                    .ConfigureAwait(false);

                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro);

                // A missing Objeto yields null, not an empty list, so callers must check for null
                // before iterating.
                if (response.Data.Objeto == null)
                    return null;

                return JsonHelper.DeserializeObjectList<BackupExcluir>(response.Data.Objeto);

            }
            catch (Exception ex)
            {
                throw new RegraDeNegocioException(ex.Message);
            }
        }
        /// <summary>
        /// Tells the portal that a backup was deleted. The code goes as its decimal string as the
        /// request body, for example 42 becomes "42".
        /// </summary>
        public async Task ArquivoExcluido(long Cod) //Post
        {
            try
            {
                var token = _portalEndpoints.GerarTokenPortal(0);

                var response = await _httpClient.Request()
                    .WithBasic(token)
                    .PostAsync<PortalApiResponse>(_portalEndpoints.UrlPortal_BackupArquivoExcluido ?? "", Cod.ToString())
                    .ConfigureAwait(false); // Post

                if (!response.Success)
                    throw new Exception(response.ErrorMessage);

                if (!string.IsNullOrEmpty(response.Data.Erro))
                    throw new RegraDeNegocioException(response.Data.Erro);
            }
            catch (Exception ex)
            {
                throw new RegraDeNegocioException(ex.Message);
            }
        }
    }
}
