using Microsoft.Extensions.DependencyInjection;
using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Interfaces;
using Mivilin.RegrasDeNegocio;
using Mivilin.RegrasDeNegocio.Interfaces;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Mivilin.Tests
{
    public class AtualizacaoTests
    {
        [Fact]
        public async Task AtualizarBanco_SoAOperacaoAntigaResponde_OProgramaGravaAVersao()
        {
            using var provider = Programa.Novo();
            var aplicativo = await Programa.InstalacaoErp(provider);
            aplicativo.URLWebServiceAtualizacao = $"http://127.0.0.1:{Environment.GetEnvironmentVariable("PORTAL_PORT") ?? "8085"}/ws/WS_Atualizacao.asmx";
            var versao = "3." + DateTime.Now.Ticks % 1000;
            var servico = provider.GetRequiredService<IAtualizacaoAplicativoService>();

            using (Programa.Portal(p => p["SoapSomenteAntigo"] = true))
                await servico.AtualizarBancoDados(aplicativo, versao, false);

            var chamadas = Programa.Recebidos("ws_atualizacao").Reverse().Take(2).Select(JObject.Parse).ToList();
            Assert.Equal(new[] { "Atualizar", "AtualizarNew" }, chamadas.Select(c => (string)c["Operacao"]));
            var erp = new Infraestrutura.Repositorio.MOD_DB(Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql, "ERP");
            Assert.Equal(versao, await erp.PegaCampoAsync("TAB_ConfiguradorGeral", "VersaoAtual", "1"));

            aplicativo.URLWebServiceAtualizacao = "";
            var erro = await Assert.ThrowsAsync<Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException>(() => servico.AtualizarBancoDados(aplicativo, versao, false));
            Assert.Equal("WebService de Atualização não configurado.", erro.Message);
        }

        [Fact]
        public async Task AtualizacaoPorArquivo_SemVersaoNoNome_DaAMensagem()
        {
            using var provider = Programa.Novo();
            var aplicativo = await Programa.InstalacaoErp(provider);
            File.WriteAllText(Path.Combine(aplicativo.LocalSistema, "Web.config"), "c");
            var arquivo = Path.Combine(Path.GetTempPath(), "ERP-sem-versao.zip");
            File.WriteAllText(arquivo, "");
            var erro = await Assert.ThrowsAnyAsync<Exception>(() => provider.GetRequiredService<IAtualizacaoAplicativoService>()
                .AtualizarAplicativo(aplicativo.Cod, null, false, UtilMivilin.MotivoAtualizacao.AtualizacaoPorDemanda, arquivo));
            Assert.Contains("Não foi possível identificar a versão do arquivo local.", erro.Message);
        }

        [Fact]
        public void AtualizacaoOnline_BaixaDescompactaInstalaEInformaOPortal() => Programa.NaTela(async () =>
        {
            using var provider = Programa.Novo();
            await provider.GetRequiredService<IConfiguracaoManager>().InitializeCacheAsync();
            var aplicativo = await Programa.InstalacaoErp(provider);
            var aplicativos = provider.GetRequiredService<IAplicativoManager>();
            var sistema = Path.Combine(Path.GetTempPath(), "erp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(sistema, "Bin"));
            File.WriteAllText(Path.Combine(sistema, "Web.config"), "antigo");
            await aplicativos.SalvarAplicativoAsync(aplicativo.Cod, "15-1", "ERP Loja", "2.0.0", sistema, aplicativo.CodConfiguracaoServicoBanco, "ERP", "ERP", "08:00",
                $"http://127.0.0.1:{Environment.GetEnvironmentVariable("PORTAL_PORT") ?? "8085"}/ws/WS_Atualizacao.asmx");
            Programa.PararTimers(provider.GetRequiredService<ucPrincipal>());
            using var frm = provider.GetRequiredService<frmPrincipal>();
            frm.Show();
            File.Delete(Path.Combine(UtilMivilin.FilePaths.DiretorioDownload, "[2.1.0]ERP.zip"));

            var versao = await provider.GetRequiredService<IVerificaVersaoService>().VersaoAtualizar(15, UtilMivilin.Aplicativo._ERP, "", "2.0.0");
            Assert.Equal("2.1.0", versao.Versao);
            await provider.GetRequiredService<IAtualizacaoAplicativoService>().AtualizarAplicativo(aplicativo.Cod, versao, false, UtilMivilin.MotivoAtualizacao.AtualizacaoPorDemanda);

            Assert.Equal("ERP 2.1.0", File.ReadAllText(Path.Combine(sistema, "bin", "ERP.dll")));
            Assert.Equal("2.1.0", (await aplicativos.BuscarPorCodAsync(aplicativo.Cod)).VersaoSistema);
            var informado = JArray.Parse(Programa.Recebido("versao"))[0];
            Assert.Equal("15-1", (string)informado["Serial"]);
            Assert.Equal("2.1.0", (string)informado["Versao"]);
            Directory.Delete(sistema, true);
        });
    }
}
