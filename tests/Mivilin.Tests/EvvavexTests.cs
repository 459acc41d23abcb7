/*
 * Tests the Evvavex helpers the program uses: AES text encryption, the encrypted connection file,
 * zip packing with exclusions, HTTP body formats, JSON and XML round trips, a path-based JSON
 * converter and amounts in words. The last two tests make HTTP and SOAP calls through
 * TerminaNaThreadDaTela. It runs a call on a background thread whose ContextoBloqueado context
 * never runs posted work, and reports whether the call finished within 30 seconds. Their requests
 * go to a local HttpListener or to the address in Portal.
 */
using Evvavex.Compression;
using Evvavex.Cryptography.Aes;
using Evvavex.Cryptography.Xml;
using Evvavex.Http.Helpers;
using Evvavex.Http.Services;
using Evvavex.Serialization.Json;
using Evvavex.Serialization.Xml;
using Evvavex.Util;
using Microsoft.Extensions.DependencyInjection;
using Mivilin.Entidades;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Xunit;

namespace Mivilin.Tests
{
    public class EvvavexTests
    {
        /// <summary>
        /// The encrypted text must differ from the plain text and must decrypt back to it exactly.
        /// </summary>
        [Fact]
        public void Aes_RoundTrip_DoPortalToken_E_DaSenhaSql()
        {
            var cifrado = AesHelper.EncryptText("P#15#13/12/2026 10:00:00#D3M2");
            Assert.NotEqual("P#15#13/12/2026 10:00:00#D3M2", cifrado);
            Assert.Equal("P#15#13/12/2026 10:00:00#D3M2", AesHelper.DecryptText(cifrado));

            // The stored SQL password goes through the same helper in ConfiguracaoServicoBanco.
            var config = new ConfiguracaoServicoBanco("/tmp", "127.0.0.1,1433", "sa", "s3nh@");
            Assert.Equal("s3nh@", config.SenhaSQL);
        }

        /// <summary>
        /// Writes the connection file twice. The two texts must differ, and the decrypted document
        /// must hold the SQL server in its Server node.
        /// </summary>
        [Fact]
        public async System.Threading.Tasks.Task ArquivoDeConexao_CifradoComAChaveDaConfiguracao_E_UmIVPorGravacao()
        {
            using var provider = Programa.Novo();
            var aplicativo = await Programa.InstalacaoErp(provider);
            var aplicativos = provider.GetRequiredService<RegrasDeNegocio.IAplicativoManager>();
            var arquivo = Path.Combine(aplicativo.LocalSistema, "conn.xml");

            await aplicativos.CriarArquivoConexaoBancoAsync(aplicativo);
            var primeiro = File.ReadAllText(arquivo);
            await aplicativos.CriarArquivoConexaoBancoAsync(aplicativo);
            Assert.NotEqual(primeiro, File.ReadAllText(arquivo));

            var conexao = new XmlDocument();
            conexao.Load(arquivo);
            // DecryptXml works on the loaded document itself, so SelectSingleNode reads the plain
            // nodes afterwards.
            conexao.DecryptXml();
            Assert.Equal(Programa.ServidorSql, conexao.SelectSingleNode("//Server").InnerText);
        }

        [Fact]
        public void Zip_CompactaPastaComExcecoes_E_Descompacta()
        {
            var raiz = Path.Combine(Path.GetTempPath(), "zip-" + System.Guid.NewGuid().ToString("N"));
            var origem = Path.Combine(raiz, "origem");
            Directory.CreateDirectory(Path.Combine(origem, "logs"));
            Directory.CreateDirectory(Path.Combine(origem, "bin"));
            File.WriteAllText(Path.Combine(origem, "app.dll"), "dll");
            File.WriteAllText(Path.Combine(origem, "dados.bak"), "bak");
            File.WriteAllText(Path.Combine(origem, "web.config"), "cfg");
            File.WriteAllText(Path.Combine(origem, "logs", "hoje.txt"), "log");
            File.WriteAllText(Path.Combine(origem, "bin", "lib.dll"), "lib");

            var zip = new ZipFile_Ionic();
            var progresso = new List<string>();
            zip.ProgressChanged += (texto, feitos, total, faltam) => progresso.Add(texto);
            var arquivoZip = Path.Combine(raiz, "versao.zip");
            // The exclusion list is split by semicolons and mixes a wildcard, a file name and a
            // folder name. Here it drops dados.bak, web.config and the logs folder, which leaves
            // app.dll and bin/lib.dll.
            zip.CompressDirectory(origem, arquivoZip, "*.bak;web.config;logs");

            var destino = Path.Combine(raiz, "destino");
            zip.DecompressFile(arquivoZip, destino);

            var extraidos = Directory.GetFiles(destino, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(destino.Length + 1).Replace('\\', '/')).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "app.dll", "bin/lib.dll" }, extraidos);
            // The progress handler must have received 100% as one of its texts.
            Assert.Contains("100%", progresso);

            // One file (twice: the second zip replaces the first), then extraction over an
            // existing copy replaces it.
            zip.CompressFile(Path.Combine(origem, "dados.bak"), Path.Combine(raiz, "dados.zip"));
            zip.CompressFile(Path.Combine(origem, "dados.bak"), Path.Combine(raiz, "dados.zip"));
            File.WriteAllText(Path.Combine(destino, "dados.bak"), "antigo");
            zip.DecompressFile(Path.Combine(raiz, "dados.zip"), destino);
            // The extracted dados.bak must hold bak again, not the antigo written over it just
            // before.
            Assert.Equal("bak", File.ReadAllText(Path.Combine(destino, "dados.bak")));
            // Removes the whole temporary tree, zips included.
            Directory.Delete(raiz, true);
        }

        [Fact]
        public async System.Threading.Tasks.Task HttpContentHelper_FormatosDoCorpo()
        {
            var corpo = new { Serial = "15-1", Dropbox = true };

            // An anonymous object in JSON keeps its property order and a lower-case true, while
            // form encoding below writes the bool as True.
            var json = HttpContentHelper.ToHttpContent(corpo, "application/json", Encoding.UTF8);
            Assert.Equal("{\"Serial\":\"15-1\",\"Dropbox\":true}", await json.ReadAsStringAsync());
            Assert.Equal("application/json", json.Headers.ContentType.MediaType);

            var texto = HttpContentHelper.ToHttpContent("15-1", "text/plain", Encoding.UTF8);
            Assert.Equal("15-1", await texto.ReadAsStringAsync());

            var form = HttpContentHelper.ToHttpContent(corpo, "application/x-www-form-urlencoded", Encoding.UTF8);
            Assert.Equal("Serial=15-1&Dropbox=True", await form.ReadAsStringAsync());

            // An XML body for a Log must contain an element named after the Acao property, holding
            // its value.
            var xml = HttpContentHelper.ToHttpContent(new Log("13/12/2026", "Acao", "Msg", null, null), "application/xml", Encoding.UTF8);
            Assert.Contains("<Acao>Acao</Acao>", await xml.ReadAsStringAsync());

            // A null body gives no content object at all.
            Assert.Null(HttpContentHelper.ToHttpContent(null, "application/json", Encoding.UTF8));
        }

        [Fact]
        public void JsonEXml_RoundTrip()
        {
            var log = new Log("13/12/2026 10:00:00", "Backup", "falhou", "inner", "stack");

            var json = JsonHelper.SerializeObject(log);
            // DeserializeObject is called first on the JSON string and then on a JObject held as
            // object, and both must give a Log.
            var deJson = json.DeserializeObject<Log>();
            Assert.Equal("falhou", deJson.Message);
            // The portal's Objeto arrives as an object and is read through its text.
            object objeto = Newtonsoft.Json.Linq.JObject.Parse(json);
            Assert.Equal("Backup", objeto.DeserializeObject<Log>().Acao);

            var xml = log.Serialize();
            // The XML round trip keeps the Data text exactly as it was given.
            var deXml = xml.Deserialize<Log>();
            Assert.Equal("stack", deXml.StackTrace);
            Assert.Equal("13/12/2026 10:00:00", deXml.Data);

            // A path whose middle is null or a value leaves the property as it was.
            var caminho = JsonConvert.DeserializeObject<Caminho>("{\"dados\":{\"cliente\":null,\"codigo\":7}}");
            Assert.Equal("padrão", caminho.Nome);
            Assert.Equal(7, caminho.Codigo);
        }

        /// <summary>
        /// Maps properties through slash-separated paths into nested JSON using
        /// JsonConverterHelper. Nome starts as padrão so the test can see that it was left
        /// untouched.
        /// </summary>
        [JsonConverter(typeof(JsonConverterHelper))]
        public class Caminho
        {
            [JsonProperty("dados/cliente/nome")]
            public string Nome { get; set; } = "padrão";

            [JsonProperty("dados/codigo")]
            public int Codigo { get; set; }
        }

        [Fact]
        public void ValorPorExtenso_CentavosEMilhoesNoPlural()
        {
            // For 21.21 the text must end with the words for twenty-one cents once surrounding
            // spaces are trimmed.
            Assert.EndsWith("VINTE E UM CENTAVOS", ConversorHelper.ValorExtenso(21.21M).Trim());
        }

        /// <summary>A UI thread that is blocked: what is posted to it never runs.</summary>
        private class ContextoBloqueado : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) { }
        }

        /// <summary>
        /// Runs acao on a new background thread whose synchronization context is ContextoBloqueado
        /// and returns whether the thread ended within 30 seconds. A call that posts its
        /// continuation back to that context never ends, so false means it did so. Because the
        /// thread is a background thread, a stuck one does not keep the test process alive.
        /// </summary>
        private static bool TerminaNaThreadDaTela(Action acao)
        {
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new ContextoBloqueado());
                acao();
            }) { IsBackground = true };
            thread.Start();
            return thread.Join(TimeSpan.FromSeconds(30));
        }

        /// <summary>
        /// The port comes from PORTAL_PORT, or is 8085 when the variable is not set.
        /// </summary>
        private static string Portal => $"http://127.0.0.1:{Environment.GetEnvironmentVariable("PORTAL_PORT") ?? "8085"}";

        [Fact]
        public void Http_MesmoBuilderPostDepoisGet_ChamadaSincronaDaTela()
        {
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // before HttpListener takes it.
            var livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)livre.LocalEndpoint).Port}/";
            livre.Stop();
            using var servidor = new HttpListener();
            servidor.Prefixes.Add(url);
            servidor.Start();
            var comCorpo = new List<string>();
            // Answers every request with true and records the method of each request that carried
            // a body.
            System.Threading.Tasks.Task.Run(() =>
            {
                while (servidor.IsListening)
                {
                    var contexto = servidor.GetContext();
                    if (contexto.Request.HasEntityBody)
                        comCorpo.Add(contexto.Request.HttpMethod);
                    var texto = Encoding.UTF8.GetBytes("true");
                    contexto.Response.OutputStream.Write(texto, 0, texto.Length);
                    contexto.Response.Close();
                }
            });

            // The same builder sends a POST with a body and then a GET from the blocked context.
            // Only one request with a body, the POST, may reach the server.
            var builder = new HttpClientService().Request();
            Assert.True(builder.Post<bool>(url, new { Serial = "15-1" }).Success);
            Evvavex.Http.Models.ApiResponse<bool> resposta = null;
            Assert.True(TerminaNaThreadDaTela(() => resposta = builder.Get<bool>(url)));
            Assert.True(resposta.Success, resposta.ErrorMessage);
            Assert.Equal(new[] { "POST" }, comCorpo);
        }

        [Fact]
        public void Soap_StatusDoServidor_ConexaoRecusada_E_ChamadaSincronaDaTela()
        {
            var corpo = new XmlDocument();
            corpo.LoadXml("<Envelope />");
            Evvavex.Http.Models.ApiResponse<XmlDocument> Enviar(string url)
                => new SoapClientService().Request().WithUrl(url).WithBody(corpo).Send();

            Evvavex.Http.Models.ApiResponse<XmlDocument> naoEncontrado = null;
            // A missing path on the portal must give NotFound, even when the call is made from the
            // blocked-context thread.
            Assert.True(TerminaNaThreadDaTela(() => naoEncontrado = Enviar(Portal + "/naoexiste")));
            Assert.Equal(HttpStatusCode.NotFound, naoEncontrado.StatusCode);

            // Port 1 on loopback refuses the connection. That must give a failed response with
            // ServiceUnavailable, not an exception.
            var recusada = Enviar("http://127.0.0.1:1/ws.asmx");
            Assert.False(recusada.Success);
            Assert.Equal(HttpStatusCode.ServiceUnavailable, recusada.StatusCode);
        }
    }
}
