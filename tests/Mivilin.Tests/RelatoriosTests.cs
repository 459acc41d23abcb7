using Microsoft.Extensions.DependencyInjection;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.Infraestrutura.Servicos;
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
    /// <summary>The background reports to the portal, with the sample ERP database.</summary>
    public class RelatoriosTests
    {
        private static MOD_DB Erp => new MOD_DB(Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql, "ERP");

        private static JArray UltimoEnvio(string nome) => JArray.Parse(File.ReadLines(Path.Combine(Programa.DadosStubs, "portal", "recebido", nome + ".jsonl")).Last());

        [Fact]
        public async Task Contatos_TrintaPorVez_MarcadosComoEnviados()
        {
            await Erp.ExecutaSQLAsync("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'TAB_Clientes' AND COLUMN_NAME = 'JalritorEnvioContato') BEGIN Update TAB_Clientes Set JalritorEnvioContato = NULL END");
            using var provider = Programa.Novo();
            await Programa.InstalacaoErp(provider);
            var servico = provider.GetRequiredService<IContatoClienteService>();
            var arquivo = Path.Combine(Programa.DadosStubs, "portal", "recebido", "contato.jsonl");
            int Envios() => File.Exists(arquivo) ? File.ReadLines(arquivo).Count() : 0;

            await servico.MonitorarContatosAsync();
            var primeiro = UltimoEnvio("contato");
            Assert.Equal(30, primeiro.Count);
            var cliente = primeiro.First(c => (string)c["RazaoSocial"] == "Cliente 1 Ltda");
            Assert.Equal(15, (int)cliente["CodCliente"]);
            Assert.Equal("INS1", (string)cliente["InscricaoEstadual"]);
            Assert.Equal("Curitiba", (string)cliente["Cidade"]);
            Assert.Equal("41 3000-0001", (string)cliente["Telefone"]);
            Assert.True((bool)cliente["OptanteSimplesNacional"]);

            await servico.MonitorarContatosAsync();
            Assert.Equal(5, UltimoEnvio("contato").Count);
            var envios = Envios();
            await servico.MonitorarContatosAsync();
            Assert.Equal(envios, Envios());
        }

        [Fact]
        public async Task MovimentoMensal_PrimeiroEnvioCompleto_E_Intervalo15Dias()
        {
            using var provider = Programa.Novo();
            var aplicativo = await Programa.InstalacaoErp(provider);
            var servico = provider.GetRequiredService<IEmpresaMovimentoClienteService>();

            await servico.MonitorarMovimentoAsync();
            var meses = UltimoEnvio("empresasclientemovimento");
            Assert.Equal(2, meses.Count);
            var janeiro = meses.Single(m => (int)m["CodigoEmpresaCliente"] == 1 && ((DateTime)m["Data"]).Month == 1);
            Assert.Equal(140m, (decimal)janeiro["ValorVenda"]);
            Assert.Equal(new DateTime(2026, 1, 31), ((DateTime)janeiro["Data"]).Date);
            Assert.Equal("15-1", (string)janeiro["Serial"]);
            var aplicativos = provider.GetRequiredService<IAplicativoManager>();
            var salvo = await aplicativos.BuscarPorCodAsync(aplicativo.Cod);
            Assert.Equal(DateTime.Today, salvo.DataEnvioMovimento.Date);

            // Within 15 days nothing is sent; after, the send goes back two months from the last one.
            var arquivo = Path.Combine(Programa.DadosStubs, "portal", "recebido", "empresasclientemovimento.jsonl");
            var envios = File.ReadLines(arquivo).Count();
            await servico.MonitorarMovimentoAsync();
            Assert.Equal(envios, File.ReadLines(arquivo).Count());

            salvo.DataEnvioMovimento = new DateTime(2026, 4, 10);
            await aplicativos.AtualizarAsync(salvo);
            await servico.MonitorarMovimentoAsync();
            Assert.Equal(new[] { 2 }, UltimoEnvio("empresasclientemovimento").Select(m => ((DateTime)m["Data"]).Month).Distinct());
        }
    }
}
