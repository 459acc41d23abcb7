/*
 * Runs SQL Server maintenance for the application's databases: full backups to disk with pruning
 * of older archives, index rebuilds followed by a statistics update, shrinking of the log file,
 * and turning AUTO_CLOSE off. Each public maintenance method first checks the
 * ConfiguracaoServicoBanco. It then runs on the main database, and on the audit database when that
 * one is named and differs from the main one. Every statement goes through a MOD_DB built from the
 * configuration and a database name. Names are escaped by EscaparIdentificador or EscaparTexto
 * before they are spliced into SQL text, progress lines go to the maintenance log, and failures go
 * to the file log.
 */
using Evvavex.Util;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Entidades;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
	public class BackupDbService : IBackupDbService
	{
		private readonly IConfiguracaoManager _configuracaoManager;
		private readonly ILogService _logService;
		private readonly ILogManutencaoBancoService _logManutencaoBancoService;

		public BackupDbService(
			IConfiguracaoManager configuracaoManager,
			ILogService logService,
			ILogManutencaoBancoService logManutencaoBancoService)
		{
			_configuracaoManager = configuracaoManager;
			_logService = logService;
			_logManutencaoBancoService = logManutencaoBancoService;
		}

		/// <summary>
		/// Doubles each closing bracket so a name stays inside one [ ] delimited identifier, e.g.
		/// a]b becomes [a]]b]; null stays null.
		/// </summary>
		private static string EscaparIdentificador(string valor)
		{
			return valor?.Replace("]", "]]");
		}

		/// <summary>
		/// Doubles each single quote so the value stays inside one N'...' literal, e.g. it's
		/// becomes it''s; null stays null.
		/// </summary>
		private static string EscaparTexto(string valor)
		{
			return valor?.Replace("'", "''");
		}

		public async Task<string> GerarBackup(int codCliente, string bancoDados, ConfiguracaoServicoBanco configuracaoServicoBanco)
		{
			if (configuracaoServicoBanco == null)
				throw new InvalidOperationException("Não foi configurado a Configuração do Serviço de Banco no banco de dados " + bancoDados);

			MOD_DB modiDB = new MOD_DB(configuracaoServicoBanco, bancoDados);

			// The name ends with a timestamp to the minute. For example, client 12 and database
			// Loja give 12_DB_Loja_Backup_yyyyMMddHHmm.bak, and a client code of zero or below
			// drops the leading number. Two backups in the same minute get the same name.
			string backupName = string.Format("{0:yyyyMMddHHmm}", DateTime.Now);

			if (codCliente > 0)
			{
				backupName = string.Format("{0}_DB_{1}_Backup_{2}.bak", codCliente, bancoDados, backupName);
			}
			else
			{
				backupName = string.Format("DB_{0}_Backup_{1}.bak", bancoDados, backupName);
			}

			// WITH INIT overwrites any backup sets already in a file of that name instead of
			// appending to them.
			string Query = string.Format(
								"BACKUP DATABASE [{0}] TO DISK = N'{1}\\{2}' WITH INIT , NOUNLOAD , NAME = N'{3}', SKIP , STATS = 10, NOFORMAT", EscaparIdentificador(bancoDados), EscaparTexto(configuracaoServicoBanco.LocalBackup), EscaparTexto(backupName), EscaparTexto(backupName));

			await modiDB.ExecutaSQLAsync(Query);

			// Pruning runs only after the backup statement has finished, and its own failures are
			// only logged, so they never affect the returned name.
			await ExcluiArquivosBackup(backupName, configuracaoServicoBanco);

			return backupName;
		}

		public async Task VerificarIndicesFragmentados(Aplicativo aplicativo)
		{
			if (aplicativo.ConfiguracaoServicoBanco == null)
				throw new InvalidOperationException("Não foi configurado a Configuração do serviço de Banco no Aplicativo " + aplicativo.Descricao);

			// 1. Executa no Banco Principal
			await ExecutarManutencaoBancoAsync(aplicativo.BancoDados, aplicativo.ConfiguracaoServicoBanco);

			// 2. Verifica e Executa no Banco de Auditoria
			if (!string.IsNullOrWhiteSpace(aplicativo.BancoDadosAuditoria))
			{
				// The comparison ignores case, so an audit name that differs from the main one
				// only in case is not processed a second time.
				if (!aplicativo.BancoDadosAuditoria.Equals(aplicativo.BancoDados, StringComparison.OrdinalIgnoreCase))
				{
					await ExecutarManutencaoBancoAsync(aplicativo.BancoDadosAuditoria, aplicativo.ConfiguracaoServicoBanco);
				}
			}
		}

		// Método auxiliar que concentra a lógica de manutenção
		private async Task ExecutarManutencaoBancoAsync(string nomeBanco, ConfiguracaoServicoBanco config)
		{
			try
			{
				MOD_DB modiDB = new MOD_DB(config, nomeBanco);

				// --- Lógica de Execução e Logs ---
				DateTime inicioGeral = DateTime.Now;

				_logManutencaoBancoService.AdicionarLog($" --- Monitorando Índices Fragmentados {nomeBanco} --- ");
				_logManutencaoBancoService.AdicionarLog($"Início: {inicioGeral:dd/MM/yyyy HH:mm:ss.fff}");

				StringBuilder SQL = new StringBuilder();
				SQL.AppendLine("DECLARE @database_id INT = DB_ID();");
				SQL.AppendLine("SELECT DB_NAME(ddips.database_id) AS DatabaseName, ");
				SQL.AppendLine("       s.name as SchemaName, ");
				SQL.AppendLine("       t.name as TableName, ");
				SQL.AppendLine("       i.name AS IndexName, ");
				SQL.AppendLine("       ddips.avg_fragmentation_in_percent ");
				// LIMITED is the cheapest scan mode of sys.dm_db_index_physical_stats, and
				// index_id > 0 drops heaps. Rows are not filtered by fragmentation, so every index
				// found is rebuilt and the percentage is only logged.
				SQL.AppendLine("FROM sys.dm_db_index_physical_stats(@database_id, NULL, NULL, NULL, 'LIMITED') AS ddips ");
				SQL.AppendLine("INNER JOIN sys.indexes AS i ON ddips.index_id = i.index_id AND ddips.object_id = i.object_id ");
				SQL.AppendLine("INNER JOIN sys.tables AS t ON t.object_id = ddips.object_id ");
				SQL.AppendLine("INNER JOIN sys.schemas AS s ON s.schema_id = t.schema_id ");
				SQL.AppendLine("WHERE ddips.index_id > 0");
				SQL.AppendLine("ORDER BY s.name, t.name, i.name;");

				DataTable dt = await modiDB.GeraTabelaAsync(SQL.ToString(), null, "tab");

				if (dt.Rows.Count > 0)
				{
					_logManutencaoBancoService.AdicionarLog($"Encontrados {dt.Rows.Count} índices para manutenção.");

					int countProcessados = 0;
					Stopwatch swTotalRebuild = Stopwatch.StartNew();

					foreach (DataRow row in dt.Rows)
					{
						// The as string cast turns a DBNull into null, which the check below uses
						// to skip rows without an index or table name.
						string indexName = row["IndexName"] as string;
						string tableName = row["TableName"] as string;
						string schemaName = row["SchemaName"] as string;
						decimal fragmentation = ConversorHelper.Decimal(row["avg_fragmentation_in_percent"]);

						if (string.IsNullOrWhiteSpace(indexName) || string.IsNullOrWhiteSpace(tableName)) continue;

						string acao = "REBUILD";
						DateTime inicioIndice = DateTime.Now;

						// Columnstore indexes, which are types 5 and 6 in sys.indexes, get a plain
						// REBUILD; every other index is rebuilt with FILLFACTOR 90 and its sort
						// done in tempdb. The bracketed schema.table passed to OBJECT_ID sits
						// inside a string literal, so it is escaped twice: brackets first, then
						// quotes.
						string comandoSQL = "IF EXISTS (SELECT * FROM sys.indexes WHERE name = '" + EscaparTexto(indexName) + "' AND object_id = OBJECT_ID('" + EscaparTexto("[" + EscaparIdentificador(schemaName) + "].[" + EscaparIdentificador(tableName) + "]") + "') AND type IN (5,6)) ";
						comandoSQL += "ALTER INDEX [" + EscaparIdentificador(indexName) + "] ON [" + EscaparIdentificador(schemaName) + "].[" + EscaparIdentificador(tableName) + "] REBUILD; ";
						comandoSQL += "ELSE ALTER INDEX [" + EscaparIdentificador(indexName) + "] ON [" + EscaparIdentificador(schemaName) + "].[" + EscaparIdentificador(tableName) + "] REBUILD WITH (FILLFACTOR = 90, SORT_IN_TEMPDB = ON, STATISTICS_NORECOMPUTE = OFF);";

						Stopwatch sw = Stopwatch.StartNew();

						try
						{
							await modiDB.ExecutaSQLAsync(comandoSQL);
						}
						catch (Exception exIndex)
						{
							// A failed index is logged to both logs and the loop goes on to the
							// next one. countProcessados still counts it, so the summary shows
							// attempts rather than successes.
							_logManutencaoBancoService.AdicionarLog($"[ERRO] Falha no índice {indexName}: {exIndex.Message}");

							await _logService.SalvarArquivo("Erro na manutenção de indice no banco " + nomeBanco, $"[ERRO] Falha no índice {indexName}: {exIndex.Message}").ConfigureAwait(false);
						}

						sw.Stop();
						countProcessados++;

						// N0 rounds the percentage to a whole number, e.g. 37.6 is shown as 38.
						_logManutencaoBancoService.AdicionarLog(
							$"{acao} {nomeBanco}.{schemaName}.{tableName}.{indexName} ({fragmentation:N0}%) - Tempo: {sw.Elapsed:hh\\:mm\\:ss}");
					}

					swTotalRebuild.Stop();
					_logManutencaoBancoService.AdicionarLog("Atualizando estatísticas em " + nomeBanco);

					Stopwatch swStats = Stopwatch.StartNew();
					// Statistics are updated once for the whole database after all rebuilds, and
					// only when at least one index was found.
					await modiDB.ExecutaSQLAsync("EXEC sp_updatestats;");
					swStats.Stop();

					DateTime fimGeral = DateTime.Now;
					TimeSpan tempoTotal = fimGeral - inicioGeral;

					// Log Resumo Final
					StringBuilder resumo = new StringBuilder();
					resumo.AppendLine("--------------------------------------------------");
					resumo.AppendLine($"Resumo Manutenção: {nomeBanco}");
					resumo.AppendLine($"Índices Processados: {countProcessados}/{dt.Rows.Count}");
					resumo.AppendLine($"Tempo Rebuild:       {swTotalRebuild.Elapsed:hh\\:mm\\:ss}");
					resumo.AppendLine($"Tempo Estatísticas:  {swStats.Elapsed:hh\\:mm\\:ss}");
					resumo.AppendLine($"Tempo Total:         {tempoTotal:hh\\:mm\\:ss}");
					resumo.AppendLine("--------------------------------------------------");

					_logManutencaoBancoService.AdicionarLog(resumo.ToString());
				}
			}
			catch (Exception ex)
			{
				await _logService.SalvarArquivo("Erro na manutenção de indice no banco " + nomeBanco, ex).ConfigureAwait(false);
				// Logs the error, then rethrows with throw; so the caller receives the original
				// exception and its stack trace.
				throw;
			}
		}

		public async Task RedimensionarArquivoLog(Aplicativo aplicativo)
		{
			if (aplicativo.ConfiguracaoServicoBanco == null)
				throw new InvalidOperationException("Não foi configurado a Configuração do serviço de Banco no Aplicativo " + aplicativo.Descricao);

			// 1. Executa no Banco Principal
			await ExecutarRedimensionamentoLogAsync(aplicativo.BancoDados, aplicativo.ConfiguracaoServicoBanco);

			// 2. Verifica e Executa no Banco de Auditoria (se existir e for diferente)
			if (!string.IsNullOrWhiteSpace(aplicativo.BancoDadosAuditoria))
			{
				if (!aplicativo.BancoDadosAuditoria.Equals(aplicativo.BancoDados, StringComparison.OrdinalIgnoreCase))
				{
					await ExecutarRedimensionamentoLogAsync(aplicativo.BancoDadosAuditoria, aplicativo.ConfiguracaoServicoBanco);
				}
			}
		}

		private async Task ExecutarRedimensionamentoLogAsync(string nomeBanco, ConfiguracaoServicoBanco config)
		{
			try
			{
				MOD_DB modiDB = new MOD_DB(config, nomeBanco);

				DateTime inicioProcesso = DateTime.Now;

				_logManutencaoBancoService.AdicionarLog(
					$"[{inicioProcesso:HH:mm:ss.fff}] START | Redimensionando arquivo de log do banco [{nomeBanco}]");

				StringBuilder SQL = new StringBuilder();

				// USE switches the batch to the target database, so DB_ID() below identifies it
				// when reading sys.master_files.
				SQL.AppendLine(@"USE [" + EscaparIdentificador(nomeBanco) + "];");

				SQL.AppendLine(@"DECLARE @LogFileName NVARCHAR(128);");

				// type = 1 selects log files; if there is more than one, the variable keeps the
				// value from the last row read.
				SQL.AppendLine(@"SELECT @LogFileName = name FROM sys.master_files WHERE type = 1 AND database_id = DB_ID();");

				// The recovery model is switched to SIMPLE and left that way; the shrink then asks
				// for a 1 MB target size for the log file.
				SQL.AppendLine(@"ALTER DATABASE [" + EscaparIdentificador(nomeBanco) + "] SET RECOVERY SIMPLE;");
				SQL.AppendLine(@"DBCC SHRINKFILE (@LogFileName, 1);");

				Stopwatch sw = Stopwatch.StartNew();

				await modiDB.ExecutaSQLAsync(SQL.ToString());

				sw.Stop();

				DateTime fimProcesso = DateTime.Now;

				_logManutencaoBancoService.AdicionarLog(
					$"[{fimProcesso:HH:mm:ss.fff}] END   | Redimensionamento concluído no banco [{nomeBanco}] | Tempo total: {sw.Elapsed:hh\\:mm\\:ss\\.fff}");
			}
			catch (Exception ex)
			{
				await _logService.SalvarArquivo("Erro em redimencionar o arquivo de log no banco " + nomeBanco, ex).ConfigureAwait(false);
				// The error is logged and then raised as a RegraDeNegocioException carrying the
				// original message and inner exception.
				throw new RegraDeNegocioException(ex.Message, ex.InnerException);
			}
		}

		private async Task ExcluiArquivosBackup(string backupName, ConfiguracaoServicoBanco configuracaoServicoBanco)
		{
			// A configured count that converts to zero turns pruning off entirely.
			if (ConversorHelper.Int(_configuracaoManager.ConfiguracaoAtual.NumeroBackupBancoDados) == 0)
				return;

			// For example, 12_DB_Loja_Backup_yyyyMMddHHmm.bak gives the prefix 12_DB_Loja_Backup,
			// which is matched against .zip files only. One is subtracted from the configured
			// count: with a count of 3 and four matching zips, four minus two gives two deletions,
			// the two oldest.
			try
			{
				// Pega o prefixo do nome (exclui a data no final)
				string searchPattern = backupName.Substring(0, backupName.LastIndexOf("_"));

				// Quantidade de backups antigos desejados (ex: se deseja manter 2, e tem 3, exclui 1)
				int numeroDeBackupsDesejado = ConversorHelper.Int(_configuracaoManager.ConfiguracaoAtual.NumeroBackupBancoDados) - 1;

				// Lista os arquivos ZIP de backup
				string[] arquivosBackup = Directory.GetFiles(configuracaoServicoBanco.LocalBackup, searchPattern + "*.zip");

				// Ordena do mais antigo para o mais novo
				string[] arquivosOrdenados = arquivosBackup.OrderBy(f => ObterDataBackup(f)).ToArray();

				// Verifica se excede o número de backups
				if (arquivosOrdenados.Length > numeroDeBackupsDesejado)
				{
					// Calcula quantos apagar
					int quantidadeExcluir = arquivosOrdenados.Length - numeroDeBackupsDesejado;

					// The sorted array has the oldest first, so the loop deletes from the start; a
					// file that is already gone is skipped.
					for (int i = 0; i < quantidadeExcluir; i++)
					{
						string arquivoExcluir = arquivosOrdenados[i];
						if (File.Exists(arquivoExcluir))
							File.Delete(arquivoExcluir);
					}
				}
			}
			catch (Exception ex)
			{
				await _logService.SalvarArquivo("Falha ao excluir backup antigo", ex).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Takes the part after the last underscore and removes its .zip and .bak endings, leaving
		/// the digits for TryParseExact. The null provider means the current culture is used.
		/// </summary>
		private DateTime ObterDataBackup(string nomeArquivo)
		{
			// Exemplo: DB_MivilinTeste_Backup_202603021044.bak.zip
			// O formato da parte final é "yyyyMMddHHmm"

			// Extrai apenas o trecho numérico de data/hora
			string dataStr = nomeArquivo.Split('_').LastOrDefault()?.Replace(".zip", "")?.Replace(".bak", "");

			// Tenta converter para DateTime (formato 12 dígitos)
			if (DateTime.TryParseExact(dataStr, "yyyyMMddHHmm", null, System.Globalization.DateTimeStyles.None, out DateTime data))
			{
				return data;
			}

			// Retorna mínimo se seu nome fugir do padrão (faz ir para exclusão primeiro)
			return DateTime.MinValue;
		}

		public async Task AtualizaOpcaoFechamentoAutomaticoBancoDados(Aplicativo aplicativo)
		{
			if (aplicativo.ConfiguracaoServicoBanco == null)
				throw new InvalidOperationException("Não foi configurado a Configuração do serviço de Banco no Aplicativo " + aplicativo.Descricao);

			// 1. Executa no Banco Principal
			await ExecutarAtualizacaoFechamentoAsync(aplicativo.BancoDados, aplicativo.ConfiguracaoServicoBanco);

			// 2. Verifica e Executa no Banco de Auditoria
			if (!string.IsNullOrWhiteSpace(aplicativo.BancoDadosAuditoria))
			{
				if (!aplicativo.BancoDadosAuditoria.Equals(aplicativo.BancoDados, StringComparison.OrdinalIgnoreCase))
				{
					await ExecutarAtualizacaoFechamentoAsync(aplicativo.BancoDadosAuditoria, aplicativo.ConfiguracaoServicoBanco);
				}
			}
		}

		// Método auxiliar privado
		private async Task ExecutarAtualizacaoFechamentoAsync(string nomeBanco, ConfiguracaoServicoBanco config)
		{
			try
			{
				MOD_DB modiDB = new MOD_DB(config, nomeBanco);

				DateTime inicioProcesso = DateTime.Now;

				_logManutencaoBancoService.AdicionarLog(
					$"[{inicioProcesso:HH:mm:ss.fff}] START | Verificando opção de fechamento automático no banco [{nomeBanco}]");
				// Verifica se a opção está ativada
				string sql = @"
                    SELECT name, is_auto_close_on 
                    FROM sys.databases 
                    WHERE is_auto_close_on = 1 
                      AND name = @BancoNome";

				// The database name is passed as the @BancoNome parameter instead of being spliced
				// into the query text.
				var parametros = new { BancoNome = nomeBanco };

				DataTable dt = await modiDB.GeraTabelaAsync(sql, parametros, "tab");

				// ALTER DATABASE runs only when the query found this database with AUTO_CLOSE on;
				// otherwise only the START line is logged.
				if (dt != null && dt.Rows.Count > 0)
				{
					DateTime inicioAtualizacao = DateTime.Now;

					_logManutencaoBancoService.AdicionarLog(
						$"[{inicioAtualizacao:HH:mm:ss.fff}] START | Atualizando opção AUTO_CLOSE para OFF no banco [{nomeBanco}]");

					Stopwatch sw = Stopwatch.StartNew();

					await modiDB.ExecutaSQLAsync($"ALTER DATABASE [{EscaparIdentificador(nomeBanco)}] SET AUTO_CLOSE OFF");

					sw.Stop();

					DateTime fimAtualizacao = DateTime.Now;

					_logManutencaoBancoService.AdicionarLog(
						$"[{fimAtualizacao:HH:mm:ss.fff}] END   | Atualização concluída no banco [{nomeBanco}] | Tempo da operação: {sw.Elapsed:hh\\:mm\\:ss\\.fff} | Tempo total: {fimAtualizacao - inicioProcesso:hh\\:mm\\:ss\\.fff}");
				}
			}
			catch (Exception ex)
			{
				await _logService.SalvarArquivo("Erro na atualização da opção \"fechamento automático\" no banco " + nomeBanco, ex).ConfigureAwait(false);
				throw new RegraDeNegocioException(ex.Message, ex.InnerException);
			}
		}
	}
}
