/*
 * Wraps Dropbox file operations in plain HttpClient calls. CarregarCredenciais must run first. It
 * loads the client's credentials from the portal, including the access token that Enviar puts on
 * each request and the refresh data used for renewal. Metadata calls go through Api with a JSON
 * body to the API host. Upload and download call Enviar directly with their arguments in the
 * Dropbox-API-Arg header, sent to the content host.
 */
using Mivilin.Infraestrutura.ServicosExternos.Portal.DropboxCredencial.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.DropboxCredencial.Model;
using Mivilin.RegrasDeNegocio.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ren9ve.Util.Forms.Menssagens;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    /// <summary>
    /// Dropbox HTTP API v2 with the credentials the portal hands out for a client. The setting
    /// MIVILIN_DROPBOX_URL (an environment variable) points both API hosts at another server, such
    /// as the stand-in on this machine.
    /// </summary>
    public class DropboxService : IDropboxService
    {
        /// <summary>
        /// The part size for DownloadChunk is 4,194,304 bytes.
        /// </summary>
        private const long TamanhoParte = 4 * 1024 * 1024;
        /// <summary>
        /// When the variable is set, both the API and the content calls go to that one host.
        /// </summary>
        private static readonly string UrlApi = Environment.GetEnvironmentVariable("MIVILIN_DROPBOX_URL") ?? "https://api.dropboxapi.com";
        private static readonly string UrlConteudo = Environment.GetEnvironmentVariable("MIVILIN_DROPBOX_URL") ?? "https://content.dropboxapi.com";

        private readonly int _codCliente;
        private readonly ILogService _logService;
        private readonly IDropboxCredencialService _dropboxCredencialService;
        /// <summary>
        /// Starts as the portal's token and is replaced by RenovarToken. All later calls on this
        /// instance share it.
        /// </summary>
        private string _accessToken;

        public DropboxService(int codCliente, ILogService logService, IDropboxCredencialService dropboxCredencialService)
        {
            _codCliente = codCliente;
            _logService = logService;
            _dropboxCredencialService = dropboxCredencialService;
        }

        public DropboxCredencial DropboxCredencial { get; private set; }

        public async Task CarregarCredenciais()
        {
            DropboxCredencial = await _dropboxCredencialService.Buscar(_codCliente);
            _accessToken = DropboxCredencial.DropboxAccessToken;
        }

        public async Task Upload(string pathName, string fileToUpload)
        {
            var caminho = Caminho(pathName, Path.GetFileName(fileToUpload));
            _logService.MostrarLog($"Enviando {Path.GetFileName(fileToUpload)} ao Dropbox...");
            // The content is a factory because a retry needs a fresh stream, so the file is
            // reopened for each attempt. The overwrite mode replaces a file of the same name.
            await Enviar(UrlConteudo + "/2/files/upload", new { path = caminho, mode = "overwrite" }, () => new StreamContent(File.OpenRead(fileToUpload)));
            _logService.MostrarLog($"Arquivo {Path.GetFileName(fileToUpload)} enviado ao Dropbox.");
        }

        public async Task<bool> FileExist(string pathName, string fileName)
        {
            // Success checking is off, so a missing file gives false instead of an exception.
            using (var resposta = await Api("/2/files/get_metadata", new { path = Caminho(pathName, fileName) }, false))
                return resposta.IsSuccessStatusCode;
        }

        public async Task MoveFile(string fromPath, string toPath, string fileName)
        {
            // The response is only disposed; a failure surfaces as the exception thrown by Enviar.
            using (await Api("/2/files/move_v2", new { from_path = Caminho(fromPath, fileName), to_path = Caminho(toPath, fileName), autorename = false })) { }
        }

        public async Task DeleteFile(string pathName, string fileName)
        {
            using (await Api("/2/files/delete_v2", new { path = Caminho(pathName, fileName) })) { }
        }

        public async Task<string> CreateSharedLink(string pathName, string fileName)
        {
            using (var resposta = await Api("/2/sharing/create_shared_link_with_settings", new { path = Caminho(pathName, fileName) }))
                return (string)JObject.Parse(await resposta.Content.ReadAsStringAsync())["url"];
        }

        /// <summary>The existing shared link, or null when the file has none.</summary>
        public async Task<string> GetSharedLink(string pathName, string fileName)
        {
            // No links, or no links property at all, gives null through the null-conditional
            // chain.
            using (var resposta = await Api("/2/sharing/list_shared_links", new { path = Caminho(pathName, fileName), direct_only = true }))
                return (string)JObject.Parse(await resposta.Content.ReadAsStringAsync())["links"]?.FirstOrDefault()?["url"];
        }

        /// <summary>
        /// An existing link is reused; a new one is created only when GetSharedLink returns null.
        /// </summary>
        public async Task<string> GetOrCreateSharedLink(string pathName, string fileName)
            => await GetSharedLink(pathName, fileName) ?? await CreateSharedLink(pathName, fileName);

        /// <summary>Downloads the file into the folder localPathName.</summary>
        public async Task Download(string pathName, string fileName, string localPathName)
        {
            // There is no request body here. The response is streamed into the file, because
            // Enviar returns as soon as the headers arrive.
            using (var resposta = await Enviar(UrlConteudo + "/2/files/download", new { path = Caminho(pathName, fileName) }, () => null))
            using (var destino = File.Create(Path.Combine(localPathName, fileName)))
                await resposta.Content.CopyToAsync(destino);
        }

        /// <summary>Downloads the file into the folder localPathName in parts of 4 MB.</summary>
        public async Task DownloadChunk(string pathName, string fileName, string localPathName)
        {
            using (var destino = File.Create(Path.Combine(localPathName, fileName)))
            {
                long inicio = 0, total;
                do
                {
                    // Each request asks for one inclusive byte range: 0–4194303, then
                    // 4194304–8388607, and so on.
                    var faixa = new RangeHeaderValue(inicio, inicio + TamanhoParte - 1);
                    using (var resposta = await Enviar(UrlConteudo + "/2/files/download", new { path = Caminho(pathName, fileName) }, () => null, faixa))
                    {
                        // The total comes from Content-Range. It comes from Content-Length when
                        // the server ignores the range and sends the whole file, in which case the
                        // first read already reaches the total. With neither header the total is
                        // 0, so one part is written.
                        total = resposta.Content.Headers.ContentRange?.Length ?? resposta.Content.Headers.ContentLength ?? 0;
                        var bytes = await resposta.Content.ReadAsByteArrayAsync();
                        await destino.WriteAsync(bytes, 0, bytes.Length);
                        // For a file of 10,485,760 bytes, the third request returns 2,097,152
                        // bytes, inicio reaches the total and the loop stops.
                        inicio += bytes.Length;
                        // An empty part also ends the loop, so a short answer cannot make it
                        // repeat without end.
                        if (bytes.Length == 0)
                            break;
                    }
                } while (inicio < total);
            }
        }

        /// <summary>
        /// Normalizes the folder to one leading and one trailing slash. "Versoes/" and "/Versoes"
        /// both give "/Versoes/a.zip", and null gives "/a.zip".
        /// </summary>
        private static string Caminho(string pasta, string arquivo) => ("/" + (pasta ?? "").Trim('/') + "/").Replace("//", "/") + arquivo;

        private Task<HttpResponseMessage> Api(string rota, object argumentos, bool garantirSucesso = true)
            => Enviar(UrlApi + rota, null, () => new StringContent(JsonConvert.SerializeObject(argumentos), Encoding.UTF8, "application/json"), null, garantirSucesso);

        /// <summary>
        /// Sends with the access token; an expired token is renewed once with the refresh token.
        /// </summary>
        private async Task<HttpResponseMessage> Enviar(string url, object argumentoCabecalho, Func<HttpContent> conteudo, RangeHeaderValue faixa = null, bool garantirSucesso = true)
        {
            // At most two sends happen. A 401 on the first attempt renews the token and loops
            // once; a 401 on the second is handled like any other status.
            for (int tentativa = 0; ; tentativa++)
            {
                var cliente = new HttpClient { Timeout = TimeSpan.FromHours(2) };
                var pedido = new HttpRequestMessage(HttpMethod.Post, url) { Content = conteudo() };
                pedido.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
                // Content endpoints take their arguments as JSON in a header. When such a request
                // also carries a body, the body is sent as octet-stream.
                if (argumentoCabecalho != null)
                {
                    pedido.Headers.Add("Dropbox-API-Arg", JsonConvert.SerializeObject(argumentoCabecalho));
                    if (pedido.Content != null)
                        pedido.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                }
                if (faixa != null)
                    pedido.Headers.Range = faixa;

                // ResponseHeadersRead returns before the body is read, so the caller owns the
                // response and must dispose it.
                var resposta = await cliente.SendAsync(pedido, HttpCompletionOption.ResponseHeadersRead);
                if (resposta.StatusCode == HttpStatusCode.Unauthorized && tentativa == 0)
                {
                    resposta.Dispose();
                    await RenovarToken();
                    continue;
                }
                // With garantirSucesso off, error responses are returned to the caller unchanged.
                if (garantirSucesso && !resposta.IsSuccessStatusCode)
                {
                    var erro = await resposta.Content.ReadAsStringAsync();
                    resposta.Dispose();
                    throw new RegraDeNegocioException($"Dropbox: {(int)resposta.StatusCode} {erro}");
                }
                return resposta;
            }
        }

        private async Task RenovarToken()
        {
            using (var cliente = new HttpClient())
            {
                // Uses the stored refresh token, app key and secret, so DropboxCredencial must
                // already be loaded. An error answer is thrown with its status and body.
                var resposta = await cliente.PostAsync(UrlApi + "/oauth2/token", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["grant_type"] = "refresh_token",
                    ["refresh_token"] = DropboxCredencial.DropboxRefreshToken,
                    ["client_id"] = DropboxCredencial.DropboxAppKey,
                    ["client_secret"] = DropboxCredencial.DropboxAppSecret
                }));
                var corpo = await resposta.Content.ReadAsStringAsync();
                if (!resposta.IsSuccessStatusCode)
                    throw new RegraDeNegocioException($"Dropbox: {(int)resposta.StatusCode} {corpo}");
                // Only the field is replaced; DropboxCredencial keeps the token it was loaded
                // with.
                _accessToken = (string)JObject.Parse(corpo)["access_token"];
            }
        }
    }
}
