using Mivilin.Infraestrutura.Repositorio;
using Ren9ve.Util.Forms.Menssagens;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Mivilin.Tests
{
    /// <summary>The program's own MOD_DB against the SQL Server stand-in.</summary>
    public class SqlServerTests
    {
        [Fact]
        public async Task ModDb_ConectaConsultaTransacaoEBackup()
        {
            await new MOD_DB(Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql).TesteConexao();
            await Assert.ThrowsAsync<RegraDeNegocioException>(() => new MOD_DB(Programa.ServidorSql, Programa.UsuarioSql, "errada").TesteConexao());
            var erro = await Assert.ThrowsAsync<SqlException>(() => new MOD_DB(Programa.ServidorSql, Programa.UsuarioSql, "errada", "ERP").ExecutaSQLAsync("SELECT 1"));
            Assert.Equal(18456, erro.Number);

            var master = new MOD_DB(Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql);
            var bancos = await master.GeraTabelaAsync("SELECT name FROM sys.databases  WHERE name = 'ERP'");
            Assert.Equal("ERP", bancos.Rows[0]["name"]);

            var erp = new MOD_DB(Programa.ServidorSql, Programa.UsuarioSql, Programa.SenhaSql, "ERP");
            await erp.ExecutaSQLAsync("ALTER DATABASE [ERP] SET AUTO_CLOSE ON");
            var autoClose = await erp.GeraTabelaAsync("SELECT name, is_auto_close_on FROM sys.databases WHERE is_auto_close_on = 1 AND name = @BancoNome", new { BancoNome = "ERP" });
            Assert.Equal(true, autoClose.Rows[0]["is_auto_close_on"]);
            await erp.ExecutaSQLAsync("ALTER DATABASE [ERP] SET AUTO_CLOSE OFF");
            Assert.Equal(0, (await erp.GeraTabelaAsync("SELECT name, is_auto_close_on FROM sys.databases WHERE is_auto_close_on = 1 AND name = @BancoNome", new { BancoNome = "ERP" })).Rows.Count);

            var versao = "9." + DateTime.Now.Ticks % 1000;
            await erp.VariasEtapasSQLAsync(new List<string>
            {
                $"Insert Into TAB_Versao (DataAtualizacao, Versao) Values(GETDATE(), '{versao}')",
                $"Update TAB_ConfiguradorGeral Set VersaoAtual = '{versao}'"
            });
            Assert.Equal(versao, await erp.PegaCampoAsync("TAB_ConfiguradorGeral", "VersaoAtual", "1"));
            var inserida = await erp.GeraTabelaAsync($"SELECT TOP 1 DataAtualizacao FROM TAB_Versao WHERE Versao = '{versao}'");
            Assert.Equal(DateTime.Today, ((DateTime)inserida.Rows[0]["DataAtualizacao"]).Date);

            // A failing statement rolls the whole transaction back.
            await Assert.ThrowsAsync<SqlException>(() => erp.VariasEtapasSQLAsync(new List<string> { "Update TAB_ConfiguradorGeral Set VersaoAtual = 'x'", "Update TabelaQueNaoExiste Set A = 1" }));
            Assert.Equal(versao, await erp.PegaCampoAsync("TAB_ConfiguradorGeral", "VersaoAtual", "1"));

            var pasta = Path.Combine(Path.GetTempPath(), "bk-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            await erp.ExecutaSQLAsync($"BACKUP DATABASE [ERP] TO DISK = N'{pasta}\\1_DB_ERP_Backup.bak' WITH INIT , NOUNLOAD , NAME = N'x', SKIP , STATS = 10, NOFORMAT");
            Assert.True(new FileInfo(Path.Combine(pasta, "1_DB_ERP_Backup.bak")).Length > 0);
            var semPasta = await Assert.ThrowsAsync<SqlException>(() => erp.ExecutaSQLAsync($"BACKUP DATABASE [ERP] TO DISK = N'{pasta}/nao/x.bak'"));
            Assert.Equal(3271, semPasta.Number);
            Directory.Delete(pasta, true);
        }
    }
}
