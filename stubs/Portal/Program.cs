// Stand-in for the maker's portal (REST, under /Portal) and for an installation's update web
// service (SOAP WS_Atualizacao, under /ws), which cannot be had here. It listens on 127.0.0.1 at
// the port of the setting PORTAL_PORT (default 8085) and keeps its state in a data folder (first
// argument or PORTAL_DADOS):
//   portal.json             FTP, Dropbox and ConfiguradorGeral credentials, and switches
//   versoes/<codAplicativo>/[versao]nome.zip   the versions offered, served at /Portal/download/...
//   tarefas.json            the portal's task queue (GET lists, DELETE concludes, PUT alters)
//   backup_fila.json, backup_excluir.json, aplicativo_build.json   lists the program reads
//   recebido/<rota>.jsonl   every body the program sent, one JSON line a call
//   email/                  each mail sent through /api/Email/Enviar
// It also stands in for Dropbox's HTTP API v2 under /dropbox (MIVILIN_DROPBOX_URL points the
// program there): the files live in dropbox/, the access and refresh tokens are those of
// portal.json's "Dropbox", and a shared link /dropbox/s/<path> serves the stored file.
using Evvavex.Cryptography.Aes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace PortalStub
{
    /// <summary>
    /// Runs an HttpListener loop that copies each request body on its own thread and then, under
    /// one lock, routes the request by method and lower-cased path to the Dropbox, SOAP or portal
    /// handler. Every handler re-reads portal.json and the list files from the data folder on each
    /// call. Most portal answers are wrapped in the Codigo/Erro/Objeto/Resultado envelope, and the
    /// credential routes encrypt that envelope through AesHelper. Every reply goes through
    /// Responder, which sets the status, type and length and then closes the output.
    /// </summary>
    public static class Program
    {
        private static string _dados;
        private static int _porta;
        /// <summary>Requests are handled one at a time, so the data files need no other lock.</summary>
        private static readonly object _atendimento = new object();

        public static void Main(string[] args)
        {
            _dados = Path.GetFullPath(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PORTAL_DADOS") ?? "dados");
            _porta = int.TryParse(Environment.GetEnvironmentVariable("PORTAL_PORT"), out var porta) ? porta : 8085;

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{_porta}/");
            listener.Start();
            Console.WriteLine($"Portal stand-in em http://127.0.0.1:{_porta}/Portal, dados em {_dados}");

            while (true)
            {
                var contexto = listener.GetContext();
                // Each request on its own thread, handled one at a time once its body is in: a slow client holds up no other.
                new Thread(() =>
                {
                    try
                    {
                        var bytes = new MemoryStream();
                        contexto.Request.InputStream.CopyTo(bytes);
                        lock (_atendimento)
                            Atender(contexto, bytes);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                        Responder(contexto, 500, "text/plain", ex.Message);
                    }
                }) { IsBackground = true }.Start();
            }
        }

        private static void Atender(HttpListenerContext contexto, MemoryStream bytes)
        {
            var req = contexto.Request;
            var caminho = req.Url.AbsolutePath.TrimEnd('/');
            var rota = caminho.ToLowerInvariant();
            var corpo = Encoding.UTF8.GetString(bytes.ToArray());
            Console.WriteLine($"{req.HttpMethod} {req.Url.PathAndQuery}");

            if (rota.StartsWith("/dropbox/"))
            {
                Dropbox(contexto, caminho.Substring("/dropbox".Length), bytes.ToArray(), corpo);
                return;
            }

            // The installation's update web service and its REST check.
            if (rota.EndsWith(".asmx"))
            {
                Soap(contexto, corpo);
                return;
            }
            if (rota.EndsWith("/api/v2/testecomunicacao") || rota.EndsWith("/api/testecomunicacao"))
            {
                Json(contexto, true);
                return;
            }

            if (!rota.StartsWith("/portal"))
            {
                Responder(contexto, 404, "text/plain", "não encontrado");
                return;
            }
            rota = rota.Substring("/portal".Length);
            var query = req.QueryString;

            switch (req.HttpMethod + " " + rota)
            {
                case "GET /api/v5/versao":
                    Envelope(contexto, VersaoMaisNova(ConversorInt(query["codAplicativo"]), query["versao"], query["versaoAtual"]));
                    return;
                case "POST /api/v5/versao":
                    Registrar("versao", corpo);
                    Envelope(contexto, null);
                    return;
                case "GET /api/v1/versaoaplicativobuild":
                    Envelope(contexto, VersoesDisponiveis(query["serial"], query["versao"]));
                    return;
                case "GET /api/v2/tarefa":
                    Envelope(contexto, Tarefas(query["dados"]));
                    return;
                case "PUT /api/v2/tarefa":
                    AlterarTarefa(corpo);
                    Envelope(contexto, null);
                    return;
                case "GET /api/v2/backup/iniciar":
                    Registrar("backup_iniciar", JsonConvert.SerializeObject(new { Serial = query["serial"], Arquivo = query["arquivo"], ForcarEnvio = query["forcarEnvio"] }));
                    var iniciar = Configuracao()["BackupIniciar"] as JObject ?? new JObject();
                    Json(contexto, new { Codigo = (int?)iniciar["Codigo"] ?? 0, Erro = (string)iniciar["Erro"], Objeto = (string)iniciar["Objeto"], Resultado = new object[0] });
                    return;
                case "POST /api/v2/backup/fim":
                    Registrar("backup_fim", corpo);
                    Envelope(contexto, null);
                    return;
                case "GET /api/v2/backup/filaconcluida":
                    Envelope(contexto, Lista("backup_fila.json"));
                    return;
                case "POST /api/v2/backup/arquivocopiado":
                    Registrar("backup_arquivo_copiado", corpo);
                    Remover("backup_fila.json", "Cod", (long?)JObject.Parse(corpo)["Cod"]);
                    Envelope(contexto, null);
                    return;
                case "GET /api/v2/backup/backupexcluir":
                    Envelope(contexto, Lista("backup_excluir.json"));
                    return;
                case "POST /api/v2/backup/arquivoexcluido":
                    Registrar("backup_arquivo_excluido", corpo);
                    Remover("backup_excluir.json", "CodClienteAplicativoBackup", ConversorInt(JToken.Parse(corpo).ToString()));
                    Envelope(contexto, null);
                    return;
                case "GET /api/v2/ftp/credencialbackup":
                    Json(contexto, Cifrado(Configuracao()["Ftp"]));
                    return;
                case "GET /api/v2/configuradorgeral":
                    // A relative shared version folder lies in the data folder, made on demand.
                    var geral = Configuracao()["ConfiguradorGeral"];
                    geral["DiretorioVersaoCompartilhada"] = Directory.CreateDirectory(Path.Combine(_dados, (string)geral["DiretorioVersaoCompartilhada"])).FullName;
                    Json(contexto, Cifrado(geral));
                    return;
                case "GET /api/v2/dropboxcredencial":
                    Envelope(contexto, Configuracao()["Dropbox"]);
                    return;
                case "GET /api/v2/manutencaobanco":
                    Envelope(contexto, $"{query["codCliente"]}-{query["codAplicativo"]}");
                    return;
                case "GET /api/aplicativobuild":
                    Envelope(contexto, Lista("aplicativo_build.json"));
                    return;
                case "GET /api/testecomunicacao":
                    Json(contexto, true);
                    return;
                case "POST /api/email/enviar":
                    Directory.CreateDirectory(Path.Combine(_dados, "email"));
                    File.WriteAllText(Path.Combine(_dados, "email", DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".json"), corpo);
                    Json(contexto, "Enviado");
                    return;
                case "POST /api/contato":
                case "POST /api/v2/empresasclientemovimento":
                case "POST /api/v2/manutencaobanco":
                case "POST /api/v2/horasbackuplocal":
                case "POST /api/aplicativobuild":
                    Registrar(rota.Substring(rota.LastIndexOf('/') + 1), corpo);
                    Envelope(contexto, null);
                    return;
            }

            var tarefa = Regex.Match(rota, @"^/api/v2/tarefa/(\d+)$");
            if (req.HttpMethod == "DELETE" && tarefa.Success)
            {
                Registrar("tarefa_concluida", tarefa.Groups[1].Value);
                Remover("tarefas.json", "Cod", long.Parse(tarefa.Groups[1].Value));
                Envelope(contexto, null);
                return;
            }

            var download = Regex.Match(caminho, @"^/Portal/download/(\d+)/(.+)$", RegexOptions.IgnoreCase);
            if (req.HttpMethod == "GET" && download.Success)
            {
                var arquivo = Path.Combine(_dados, "versoes", download.Groups[1].Value, Uri.UnescapeDataString(download.Groups[2].Value));
                if (File.Exists(arquivo))
                {
                    Responder(contexto, 200, "application/zip", File.ReadAllBytes(arquivo));
                    return;
                }
            }

            Responder(contexto, 404, "text/plain", "não encontrado");
        }

        #region Versões

        /// <summary>[1.2.3]Nome.zip gives 1.2.3.</summary>
        private static Version VersaoDoArquivo(string arquivo)
        {
            var m = Regex.Match(Path.GetFileName(arquivo), @"\[(.*?)\]");
            return m.Success && Version.TryParse(m.Groups[1].Value, out var v) ? v : null;
        }

        private static Version Versao(string texto) => Version.TryParse(texto ?? "", out var v) ? v : new Version(0, 0);

        private static IEnumerable<string> Versoes(int codAplicativo)
        {
            var pasta = Path.Combine(_dados, "versoes", codAplicativo.ToString());
            return Directory.Exists(pasta)
                ? Directory.GetFiles(pasta, "*.zip").Where(f => VersaoDoArquivo(f) != null).OrderByDescending(VersaoDoArquivo)
                : Enumerable.Empty<string>();
        }

        /// <summary>The asked version, or else the newest one above the current; null when none.</summary>
        private static object VersaoMaisNova(int codAplicativo, string versao, string versaoAtual)
        {
            var arquivo = string.IsNullOrEmpty(versao)
                ? Versoes(codAplicativo).FirstOrDefault(f => VersaoDoArquivo(f) > Versao(versaoAtual))
                : Versoes(codAplicativo).FirstOrDefault(f => VersaoDoArquivo(f).ToString() == versao);
            if (arquivo == null)
                return null;

            var nome = Path.GetFileName(arquivo);
            return new { Versao = VersaoDoArquivo(arquivo).ToString(), Url = $"http://127.0.0.1:{_porta}/Portal/download/{codAplicativo}/{Uri.EscapeDataString(nome)}", NomeArquivo = nome };
        }

        private static object VersoesDisponiveis(string serial, string versaoAtual)
        {
            var codAplicativo = CodAplicativoDoSerial(serial);
            return Versoes(codAplicativo)
                .Where(f => VersaoDoArquivo(f) > Versao(versaoAtual))
                .Select(f => new { Aplicativo = Path.GetFileNameWithoutExtension(f).Substring(Path.GetFileName(f).IndexOf(']') + 1), Versao = VersaoDoArquivo(f).ToString(), Data = File.GetLastWriteTime(f), AplicativosTiveramAVersao = 0, AplicativosNaVersao = 0, Erros = 0, Confiavel = 1 })
                .ToList();
        }

        /// <summary>"cliente-aplicativo", or the six-group form whose second group holds the code.</summary>
        private static int CodAplicativoDoSerial(string serial)
        {
            var grupos = (serial ?? "").Split('-');
            if (grupos.Length == 2)
                return ConversorInt(grupos[1]);
            if (grupos.Length == 6 && grupos[1].Length >= 2 && grupos[1][0] != '0')
                return ConversorInt(grupos[1].Substring(1)) / (grupos[1][0] - '0');
            return 0;
        }

        #endregion

        #region Tarefas

        private static object Tarefas(string dados)
        {
            var seriais = JArray.Parse(string.IsNullOrEmpty(dados) ? "[]" : dados).Select(t => (string)t["Serial"]).ToList();
            return Lista("tarefas.json").Where(t => seriais.Contains((string)t["Serial"])).ToList();
        }

        private static void AlterarTarefa(string corpo)
        {
            Registrar("tarefa_alterada", corpo);
            var alterada = JObject.Parse(corpo);
            var tarefas = Lista("tarefas.json");
            foreach (var tarefa in tarefas.Where(t => (long?)t["Cod"] == (long?)alterada["Cod"]))
                tarefa["Mensagem"] = alterada["Mensagem"];
            File.WriteAllText(Path.Combine(_dados, "tarefas.json"), tarefas.ToString());
        }

        #endregion

        #region Dropbox

        private static void Dropbox(HttpListenerContext contexto, string rota, byte[] bytes, string corpo)
        {
            var credencial = Configuracao()["Dropbox"] as JObject ?? new JObject();
            var pasta = Path.Combine(_dados, "dropbox");
            Directory.CreateDirectory(pasta);
            string Local(string caminho) => Path.Combine(pasta, caminho.TrimStart('/'));

            if (rota.StartsWith("/s/"))
            {
                var arquivo = Local(Uri.UnescapeDataString(rota.Substring(2)));
                if (File.Exists(arquivo))
                    Responder(contexto, 200, "application/octet-stream", File.ReadAllBytes(arquivo));
                else
                    Responder(contexto, 404, "text/plain", "não encontrado");
                return;
            }

            if (rota == "/oauth2/token")
            {
                var form = System.Web.HttpUtility.ParseQueryString(corpo);
                // Only refresh_token and client_id are compared here. grant_type and client_secret
                // are never checked, whereas Dropbox requires grant_type=refresh_token.
                if (form["refresh_token"] == (string)credencial["DropboxRefreshToken"] && form["client_id"] == (string)credencial["DropboxAppKey"])
                    Json(contexto, new { access_token = (string)credencial["DropboxAccessToken"], token_type = "bearer", expires_in = 14400 });
                else
                    Responder(contexto, 400, "application/json", "{\"error\": \"invalid_grant\"}");
                return;
            }

            // Any token other than the one in portal.json gets expired_access_token here. Dropbox
            // gives that code only for an expired token and answers invalid_access_token for an
            // unknown one.
            if (contexto.Request.Headers["Authorization"] != "Bearer " + (string)credencial["DropboxAccessToken"])
            {
                Responder(contexto, 401, "application/json", "{\"error_summary\": \"expired_access_token/\"}");
                return;
            }

            var argumento = JObject.Parse(contexto.Request.Headers["Dropbox-API-Arg"] ?? (corpo.Length > 0 ? corpo : "{}"));
            var caminho = (string)argumento["path"];
            object NaoEncontrado() => new { error_summary = "path/not_found/", error = new { tag = "path" } };
            // The metadata names its kind "tag", whereas Dropbox names that field ".tag". It also
            // omits fields such as id, path_lower and the modification times.
            object Metadados(string c) => new { tag = "file", name = Path.GetFileName(c), path_display = c, size = new FileInfo(Local(c)).Length };
            var links = Path.Combine(pasta, "_links.txt");
            var compartilhados = File.Exists(links) ? File.ReadAllLines(links).ToList() : new List<string>();
            string Link(string c) => $"http://127.0.0.1:{_porta}/dropbox/s{string.Join("/", c.Split('/').Select(Uri.EscapeDataString))}";
            // A link belongs to the file: replacing, moving or deleting it drops the link.
            void SemLink(params string[] caminhos) => File.WriteAllLines(links, compartilhados.Except(caminhos).ToArray());

            switch (rota)
            {
                // The mode argument is ignored, so an existing file is overwritten. Dropbox's
                // default mode, add, answers a path conflict instead when autorename is not set.
                case "/2/files/upload":
                    Directory.CreateDirectory(Path.GetDirectoryName(Local(caminho)));
                    File.WriteAllBytes(Local(caminho), bytes);
                    SemLink(caminho);
                    Registrar("dropbox", JsonConvert.SerializeObject(new { Operacao = "upload", Caminho = caminho, Bytes = bytes.Length }));
                    Json(contexto, Metadados(caminho));
                    return;
                // Only files are found here, so a folder path gives path/not_found, whereas
                // Dropbox returns folder metadata.
                case "/2/files/get_metadata":
                    if (File.Exists(Local(caminho))) Json(contexto, Metadados(caminho));
                    else Responder(contexto, 409, "application/json", JsonConvert.SerializeObject(NaoEncontrado()));
                    return;
                case "/2/files/move_v2":
                    var de = (string)argumento["from_path"];
                    var para = (string)argumento["to_path"];
                    if (!File.Exists(Local(de)))
                    {
                        Responder(contexto, 409, "application/json", JsonConvert.SerializeObject(NaoEncontrado()));
                        return;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(Local(para)));
                    // An existing destination is deleted first, so the move replaces it. Dropbox's
                    // move_v2 fails with a to/conflict error instead.
                    File.Delete(Local(para));
                    File.Move(Local(de), Local(para));
                    SemLink(de, para);
                    Registrar("dropbox", JsonConvert.SerializeObject(new { Operacao = "move", De = de, Para = para }));
                    Json(contexto, new { metadata = Metadados(para) });
                    return;
                // Only files can be deleted here, whereas Dropbox's delete_v2 also removes
                // folders.
                case "/2/files/delete_v2":
                    if (!File.Exists(Local(caminho)))
                    {
                        Responder(contexto, 409, "application/json", JsonConvert.SerializeObject(NaoEncontrado()));
                        return;
                    }
                    var metadados = Metadados(caminho);
                    File.Delete(Local(caminho));
                    SemLink(caminho);
                    Registrar("dropbox", JsonConvert.SerializeObject(new { Operacao = "delete", Caminho = caminho }));
                    Json(contexto, new { metadata = metadados });
                    return;
                case "/2/files/download":
                    if (!File.Exists(Local(caminho)))
                    {
                        Responder(contexto, 409, "application/json", JsonConvert.SerializeObject(NaoEncontrado()));
                        return;
                    }
                    var conteudo = File.ReadAllBytes(Local(caminho));
                    var faixa = Regex.Match(contexto.Request.Headers["Range"] ?? "", @"bytes=(\d+)-(\d*)");
                    if (faixa.Success)
                    {
                        var inicio = (int)Math.Min(long.Parse(faixa.Groups[1].Value), conteudo.Length);
                        var fim = faixa.Groups[2].Value.Length > 0 ? (int)Math.Min(long.Parse(faixa.Groups[2].Value), conteudo.Length - 1) : conteudo.Length - 1;
                        contexto.Response.Headers["Content-Range"] = $"bytes {inicio}-{fim}/{conteudo.Length}";
                        Responder(contexto, 206, "application/octet-stream", conteudo.Skip(inicio).Take(Math.Max(0, fim - inicio + 1)).ToArray());
                    }
                    else
                    {
                        Responder(contexto, 200, "application/octet-stream", conteudo);
                    }
                    return;
                case "/2/sharing/create_shared_link_with_settings":
                    if (!File.Exists(Local(caminho)))
                        Responder(contexto, 409, "application/json", JsonConvert.SerializeObject(NaoEncontrado()));
                    else if (compartilhados.Contains(caminho))
                        Responder(contexto, 409, "application/json", "{\"error_summary\": \"shared_link_already_exists/\"}");
                    else
                    {
                        File.AppendAllLines(links, new[] { caminho });
                        Json(contexto, new { url = Link(caminho), name = Path.GetFileName(caminho), path_lower = caminho.ToLowerInvariant() });
                    }
                    return;
                case "/2/sharing/list_shared_links":
                    // Dropbox lists every shared link of the account when no path is given. Here
                    // only links whose path equals the argument are listed, so a missing path
                    // gives an empty list, and each link carries only its url.
                    Json(contexto, new { links = compartilhados.Where(c => c == caminho).Select(c => new { url = Link(c) }).ToArray(), has_more = false });
                    return;
            }
            Responder(contexto, 404, "text/plain", "não encontrado");
        }

        #endregion

        #region SOAP

        /// <summary>
        /// WS_Atualizacao: AtualizarNew, Atualizar, CriarBancoDadosNew and CriarBancoDados, SOAP
        /// 1.1 with the Authentication header. With "SoapSomenteAntigo" the New operations answer
        /// a fault, as an older web service does.
        /// </summary>
        private static void Soap(HttpListenerContext contexto, string corpo)
        {
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            XNamespace tempuri = "http://tempuri.org/";
            var envelope = XDocument.Parse(corpo);
            var operacao = envelope.Root.Element(soap + "Body").Elements().First();
            var nome = operacao.Name.LocalName;
            var autenticacao = envelope.Root.Element(soap + "Header")?.Element(tempuri + "Authentication");

            Registrar("ws_atualizacao", JsonConvert.SerializeObject(new
            {
                Operacao = nome,
                UserName = (string)autenticacao?.Element(tempuri + "UserName"),
                Parametros = operacao.Elements().ToDictionary(e => e.Name.LocalName, e => e.Value)
            }));

            string resposta;
            int status = 200;
            if (nome.EndsWith("New") && (bool?)Configuracao()["SoapSomenteAntigo"] == true)
            {
                status = 500;
                resposta = new XElement(soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", $"Operação {nome} não existe.")).ToString();
            }
            else
            {
                resposta = new XElement(tempuri + nome + "Response", new XElement(tempuri + nome + "Result", $"{nome} concluído com sucesso.")).ToString();
            }

            Responder(contexto, status, "text/xml; charset=utf-8",
                $"<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>{resposta}</soap:Body></soap:Envelope>");
        }

        #endregion

        #region Dados e respostas

        private static JObject Configuracao()
        {
            var arquivo = Path.Combine(_dados, "portal.json");
            return File.Exists(arquivo) ? JObject.Parse(File.ReadAllText(arquivo)) : new JObject();
        }

        private static JArray Lista(string nome)
        {
            var arquivo = Path.Combine(_dados, nome);
            return File.Exists(arquivo) ? JArray.Parse(File.ReadAllText(arquivo)) : new JArray();
        }

        private static void Remover(string nome, string campo, long? valor)
        {
            var lista = Lista(nome);
            foreach (var item in lista.Where(i => (long?)i[campo] == valor).ToList())
                item.Remove();
            File.WriteAllText(Path.Combine(_dados, nome), lista.ToString());
        }

        private static void Registrar(string nome, string corpo)
        {
            Directory.CreateDirectory(Path.Combine(_dados, "recebido"));
            File.AppendAllText(Path.Combine(_dados, "recebido", nome + ".jsonl"), corpo.Replace("\r", "").Replace("\n", " ") + Environment.NewLine);
        }

        private static int ConversorInt(string texto) => int.TryParse((texto ?? "").Trim('"'), out var n) ? n : 0;

        /// <summary>The envelope encrypted as the portal sends credentials: a JSON string.</summary>
        private static string Cifrado(JToken objeto)
            => AesHelper.EncryptText(JsonConvert.SerializeObject(new { Codigo = 0, Erro = (string)null, Objeto = objeto, Resultado = new object[0] }));

        private static void Envelope(HttpListenerContext contexto, object objeto)
            => Json(contexto, new { Codigo = 0, Erro = (string)null, Objeto = objeto, Resultado = new object[0] });

        private static void Json(HttpListenerContext contexto, object valor)
            => Responder(contexto, 200, "application/json; charset=utf-8", JsonConvert.SerializeObject(valor));

        private static void Responder(HttpListenerContext contexto, int status, string tipo, string texto)
            => Responder(contexto, status, tipo, Encoding.UTF8.GetBytes(texto));

        private static void Responder(HttpListenerContext contexto, int status, string tipo, byte[] conteudo)
        {
            contexto.Response.StatusCode = status;
            contexto.Response.ContentType = tipo;
            contexto.Response.ContentLength64 = conteudo.Length;
            contexto.Response.OutputStream.Write(conteudo, 0, conteudo.Length);
            contexto.Response.OutputStream.Close();
        }

        #endregion
    }
}
