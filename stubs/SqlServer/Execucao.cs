// Stand-in for SQL Server (see Program.cs): runs a session's T-SQL. SQL-Server-only commands act
// on the catalog; other statements run on the database's SQLite file after a few T-SQL forms are
// rewritten (TOP n, GETDATE(), ISNULL, MONTH/YEAR/DAY, CONVERT(datetime, 'dd/MM/yyyy', 103),
// schema prefixes, N'' literals, IF EXISTS … BEGIN … END).
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SqlServerStub
{
    public class ErroSql : Exception
    {
        public readonly int Numero;
        public readonly byte Classe;

        public ErroSql(int numero, string mensagem, byte classe = 16) : base(mensagem)
        {
            Numero = numero;
            Classe = classe;
        }
    }

    public class Execucao : IDisposable
    {
        private const RegexOptions Opcoes = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private readonly Catalogo _catalogo;
        private SqliteConnection _conexao;
        public string Banco { get; private set; }

        public Execucao(Catalogo catalogo, string banco)
        {
            _catalogo = catalogo;
            Usar(banco);
        }

        public void Usar(string banco)
        {
            if (string.Equals(banco, Banco, StringComparison.OrdinalIgnoreCase) && _conexao != null)
                return;
            _conexao?.Dispose();
            Banco = banco;
            _conexao = new SqliteConnection($"Data Source={_catalogo.Arquivo(banco)}");
            _conexao.Open();
        }

        public void Sql(string sql) => new SqliteCommand(sql, _conexao).ExecuteNonQuery();

        public void Dispose() => _conexao?.Dispose();

        /// <summary>Runs a batch (or sp_executesql's statement); errors become ERROR tokens.</summary>
        public bool Executar(TdsResposta r, string sql, IDictionary<string, object> parametros, bool emProcedimento)
        {
            byte done = emProcedimento ? (byte)0xFF : (byte)0xFD;
            try
            {
                Lote(r, sql, parametros, done);
                if (!emProcedimento)
                    r.Done(0, 0);
                return true;
            }
            catch (ErroSql e)
            {
                r.Erro(e.Numero, e.Classe, e.Message);
            }
            catch (SqliteException e)
            {
                var mensagem = e.Message.Replace("\r", " ").Replace("\n", " ");
                var tabela = Regex.Match(mensagem, @"no such table: ([\w.]+)");
                var coluna = Regex.Match(mensagem, @"no such column: ([\w.]+)");
                // Unlike SQL Server, every constraint failure reports 2627, not just a duplicate
                // key. Any other SQLite error reports 102, the syntax-error number.
                if (tabela.Success) r.Erro(208, 16, $"Invalid object name '{tabela.Groups[1].Value}'.");
                else if (coluna.Success) r.Erro(207, 16, $"Invalid column name '{coluna.Groups[1].Value}'.");
                else if (mensagem.Contains("constraint")) r.Erro(2627, 14, mensagem);
                else r.Erro(102, 15, mensagem);
            }
            catch (IOException e)
            {
                r.Erro(3201, 16, e.Message);
            }
            r.Done(TdsResposta.DoneError, 0, done);
            return false;
        }

        private void Lote(TdsResposta r, string sql, IDictionary<string, object> parametros, byte done)
        {
            sql = sql.Trim();
            Match m;

            if ((m = Regex.Match(sql, @"^USE\s+\[?([^\];\s]+)\]?\s*;?", Opcoes)).Success)
            {
                var banco = m.Groups[1].Value;
                if (!_catalogo.Existe(banco))
                    throw new ErroSql(911, $"Database '{banco}' does not exist. Make sure that the name is entered correctly.");
                var anterior = Banco;
                Usar(banco);
                r.EnvChange(1, banco, anterior);
                sql = sql.Substring(m.Length).Trim();
                if (sql.Length == 0)
                    return;
            }

            if ((m = Regex.Match(sql, @"^BACKUP\s+DATABASE\s+\[?([^\]\s]+)\]?\s+TO\s+DISK\s*=\s*N?'([^']+)'", Opcoes)).Success)
            {
                Backup(m.Groups[1].Value, m.Groups[2].Value);
                r.Done(TdsResposta.DoneMore, 0, done);
                return;
            }

            if (Regex.IsMatch(sql, @"sys\.dm_db_index_physical_stats", Opcoes))
            {
                EstatisticasIndices(r, done);
                return;
            }

            if ((m = Regex.Match(sql, @"ALTER\s+INDEX\s+\[([^\]]+)\]\s+ON\s+\[([^\]]+)\]\.\[([^\]]+)\]\s+REBUILD", Opcoes)).Success)
            {
                // The rebuild runs SQLite's REINDEX on the index name alone, ignoring the schema
                // and table, and then records zero fragmentation for that index.
                Sql($"REINDEX \"{m.Groups[1].Value}\"");
                _catalogo.Executar("INSERT OR REPLACE INTO index_stats (db, name, fragmentation) VALUES (@db, @n, 0)", Par(("@db", Banco), ("@n", m.Groups[1].Value)));
                r.Done(TdsResposta.DoneMore, 0, done);
                return;
            }

            if (Regex.IsMatch(sql, @"^EXEC(UTE)?\s+sp_updatestats", Opcoes))
            {
                // sp_updatestats only runs SQLite's ANALYZE on the current database.
                Sql("ANALYZE");
                r.Done(TdsResposta.DoneMore, 0, done);
                return;
            }

            if ((m = Regex.Match(sql, @"ALTER\s+DATABASE\s+\[?([^\]\s]+)\]?\s+SET\s+RECOVERY\s+(\w+)", Opcoes)).Success)
            {
                // Any word is stored, upper-cased, as the recovery model, where SQL Server accepts
                // only FULL, SIMPLE and BULK_LOGGED. A DBCC SHRINKFILE in the same batch becomes a
                // VACUUM of the current database, not a shrink of a named file.
                AlterarBanco(m.Groups[1].Value, "recovery_model_desc", m.Groups[2].Value.ToUpperInvariant());
                if (Regex.IsMatch(sql, @"DBCC\s+SHRINKFILE", Opcoes))
                    Sql("VACUUM");
                r.Done(TdsResposta.DoneMore, 0, done);
                return;
            }

            if ((m = Regex.Match(sql, @"^ALTER\s+DATABASE\s+\[?([^\]\s]+)\]?\s+SET\s+AUTO_CLOSE\s+(ON|OFF)", Opcoes)).Success)
            {
                // AUTO_CLOSE is only recorded in the catalog; the database file is not closed.
                AlterarBanco(m.Groups[1].Value, "is_auto_close_on", m.Groups[2].Value.ToUpperInvariant() == "ON" ? 1 : 0);
                r.Done(TdsResposta.DoneMore, 0, done);
                return;
            }

            if ((m = Regex.Match(sql, @"^CREATE\s+PROC(EDURE)?\s+\[?(\w+)\]?", Opcoes)).Success)
            {
                if (Convert.ToInt32(_catalogo.Valor("SELECT COUNT(*) FROM sys_procedures WHERE db = @db AND name = @n", Par(("@db", Banco), ("@n", m.Groups[2].Value)))) > 0)
                    throw new ErroSql(2714, $"There is already an object named '{m.Groups[2].Value}' in the database.");
                // Only the procedure's name is recorded; its body is neither checked nor kept.
                _catalogo.Executar("INSERT INTO sys_procedures (db, name) VALUES (@db, @n)", Par(("@db", Banco), ("@n", m.Groups[2].Value)));
                r.Done(TdsResposta.DoneMore, 0, done);
                return;
            }

            if ((m = Regex.Match(sql, @"sp_procoption\s+@ProcName\s*=\s*N?'(\w+)'\s*,\s*@OptionName\s*=\s*N?'STARTUP'\s*,\s*@OptionValue\s*=\s*N?'(\w+)'", Opcoes)).Success)
            {
                var ligado = Regex.IsMatch(m.Groups[2].Value, "^(ON|TRUE|1)$", RegexOptions.IgnoreCase) ? 1 : 0;
                // The startup option is only stored; nothing runs the procedure when the server
                // starts.
                if (_catalogo.Executar("UPDATE sys_procedures SET startup = @s WHERE db = @db AND name = @n", Par(("@s", ligado), ("@db", Banco), ("@n", m.Groups[1].Value))) == 0)
                    throw new ErroSql(15165, $"Could not find object '{m.Groups[1].Value}' or you do not have permission.");
                r.Done(TdsResposta.DoneMore, 0, done);
                return;
            }

            if ((m = Regex.Match(sql, @"^IF\s+(NOT\s+)?EXISTS\s*(\((?>[^()]+|\((?<n>)|\)(?<-n>))*(?(n)(?!))\))\s*BEGIN(.*?)END\s*(ELSE\s+BEGIN(.*)END)?\s*;?\s*$", Opcoes)).Success)
            {
                var existe = Convert.ToInt64(Consultar($"SELECT CASE WHEN EXISTS {m.Groups[2].Value} THEN 1 ELSE 0 END", parametros).Item2.First()[0]) == 1;
                if (m.Groups[1].Success)
                    existe = !existe;
                var corpo = existe ? m.Groups[3].Value : m.Groups[5].Value;
                if (!string.IsNullOrWhiteSpace(corpo))
                    Lote(r, corpo, parametros, done);
                return;
            }

            Comum(r, sql, parametros, done);
        }

        /// <summary>Ordinary statements: on the catalog when they read sys.*, else on the database.</summary>
        private void Comum(TdsResposta r, string sql, IDictionary<string, object> parametros, byte done)
        {
            var traduzido = Traduzir(sql);
            bool catalogo = Regex.IsMatch(traduzido, @"\bsys_(databases|procedures)\b", Opcoes);
            if (catalogo)
            {
                _catalogo.AtualizarBancos();
                traduzido = Regex.Replace(traduzido, @"\bsys_procedures\b", $"(SELECT name, startup FROM sys_procedures WHERE db = '{Banco.Replace("'", "''")}')", Opcoes);
            }

            using (var conexao = catalogo ? _catalogo.AbrirCatalogo() : null)
            using (var comando = new SqliteCommand(traduzido, conexao ?? _conexao).ComParametros(Usados(traduzido, parametros)))
            using (var leitor = comando.ExecuteReader())
            {
                do
                {
                    if (leitor.FieldCount > 0)
                    {
                        var linhas = Linhas(leitor);
                        var colunas = Enumerable.Range(0, leitor.FieldCount)
                            .Select(i => Coluna.Para(leitor.GetName(i), leitor.GetDataTypeName(i), linhas.Select(l => l[i]).FirstOrDefault(v => v != null && !(v is DBNull))))
                            .ToList();
                        r.Tabela(colunas, linhas);
                        r.Done((ushort)(TdsResposta.DoneMore | TdsResposta.DoneCount), linhas.Count, done);
                    }
                } while (leitor.NextResult());

                if (leitor.RecordsAffected >= 0)
                    r.Done((ushort)(TdsResposta.DoneMore | TdsResposta.DoneCount), leitor.RecordsAffected, done);
            }
        }

        private Tuple<List<string>, List<object[]>> Consultar(string sql, IDictionary<string, object> parametros)
        {
            var traduzido = Traduzir(sql);
            using (var comando = new SqliteCommand(traduzido, _conexao).ComParametros(Usados(traduzido, parametros)))
            using (var leitor = comando.ExecuteReader())
                return Tuple.Create(Enumerable.Range(0, leitor.FieldCount).Select(leitor.GetName).ToList(), Linhas(leitor));
        }

        /// <summary>The rows of the reader's current result set.</summary>
        private static List<object[]> Linhas(SqliteDataReader leitor)
        {
            var linhas = new List<object[]>();
            while (leitor.Read())
            {
                var linha = new object[leitor.FieldCount];
                leitor.GetValues(linha);
                linhas.Add(linha);
            }
            return linhas;
        }

        private static IEnumerable<KeyValuePair<string, object>> Usados(string sql, IDictionary<string, object> parametros)
            => parametros.Where(p => Regex.IsMatch(sql, Regex.Escape(p.Key) + @"\b", RegexOptions.IgnoreCase));

        private static IEnumerable<KeyValuePair<string, object>> Par(params (string, object)[] pares)
            => pares.Select(p => new KeyValuePair<string, object>(p.Item1, p.Item2));

        /// <summary>The T-SQL forms the program sends, in SQLite's dialect.</summary>
        public static string Traduzir(string sql)
        {
            sql = SemPrefixoN(sql);
            sql = Regex.Replace(sql, @"\bsys\.(databases|procedures)\b", "sys_$1", Opcoes);
            sql = Regex.Replace(sql, @"\bINFORMATION_SCHEMA\.COLUMNS\b",
                "(SELECT m.name AS TABLE_NAME, p.name AS COLUMN_NAME, 'dbo' AS TABLE_SCHEMA, p.type AS DATA_TYPE FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type = 'table')", Opcoes);
            sql = Regex.Replace(sql, @"\bINFORMATION_SCHEMA\.TABLES\b", "(SELECT name AS TABLE_NAME, 'dbo' AS TABLE_SCHEMA FROM sqlite_master WHERE type = 'table')", Opcoes);
            // Only the dbo, est and build schema prefixes are dropped, and only after FROM, JOIN,
            // UPDATE or INTO, so tables of different schemas share one name space.
            sql = Regex.Replace(sql, @"\b(FROM|JOIN|UPDATE|INTO)\s+\[?(dbo|est|build)\]?\.", "$1 ", Opcoes);
            sql = Regex.Replace(sql, @"\bGETDATE\s*\(\s*\)", "datetime('now','localtime')", Opcoes);
            sql = Regex.Replace(sql, @"\bISNULL\s*\(", "IFNULL(", Opcoes);
            sql = Regex.Replace(sql, @"\bWITH\s*\(\s*NOLOCK\s*\)", "", Opcoes);
            sql = Regex.Replace(sql, @"\b(MONTH|YEAR|DAY)\s*\(([^()]+)\)", m =>
                $"CAST(strftime('{(m.Groups[1].Value.ToUpperInvariant() == "MONTH" ? "%m" : m.Groups[1].Value.ToUpperInvariant() == "YEAR" ? "%Y" : "%d")}', {m.Groups[2].Value}) AS INTEGER)", Opcoes);
            sql = Regex.Replace(sql, @"\bCONVERT\s*\(\s*(small)?datetime\s*,\s*'([^']*)'\s*,\s*103\s*\)", m =>
                DateTime.TryParseExact(m.Groups[2].Value.Trim(), new[] { "dd/MM/yyyy", "dd/MM/yyyy HH:mm", "dd/MM/yyyy HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var data)
                    ? $"'{data:yyyy-MM-dd HH:mm:ss}'" : m.Value, Opcoes);

            // SELECT TOP n … becomes SELECT … LIMIT n, at the end of its statement or subquery.
            foreach (Match top in Regex.Matches(sql, @"\bSELECT\s+(DISTINCT\s+)?TOP\s*\(?\s*(\d+)\s*\)?", Opcoes).Cast<Match>().Reverse())
            {
                int fim = top.Index + top.Length, nivel = 0;
                for (; fim < sql.Length; fim++)
                {
                    if (sql[fim] == '(') nivel++;
                    else if (sql[fim] == ')' && nivel-- == 0) break;
                    else if (sql[fim] == ';' && nivel == 0) break;
                }
                sql = sql.Insert(fim, " LIMIT " + top.Groups[2].Value + " ");
                sql = sql.Remove(top.Index, top.Length).Insert(top.Index, "SELECT " + top.Groups[1].Value);
            }
            return sql;
        }

        /// <summary>N'texto' becomes 'texto'; an N inside a literal is kept.</summary>
        private static string SemPrefixoN(string sql)
        {
            var saida = new System.Text.StringBuilder(sql.Length);
            bool literal = false;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (!literal && (c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\'' && (i == 0 || !char.IsLetterOrDigit(sql[i - 1]) && sql[i - 1] != '_'))
                    continue;
                if (c == '\'')
                    literal = !literal;
                saida.Append(c);
            }
            return saida.ToString();
        }

        private void AlterarBanco(string banco, string coluna, object valor)
        {
            if (!_catalogo.Existe(banco))
                throw new ErroSql(5011, $"User does not have permission to alter database '{banco}', the database does not exist, or the database is not in a state that allows access checks.", 14);
            _catalogo.AtualizarBancos();
            _catalogo.Executar($"UPDATE sys_databases SET {coluna} = @v WHERE name = @n", Par(("@v", valor), ("@n", banco)));
        }

        /// <summary>BACKUP DATABASE … TO DISK: a copy of the database's file at that path.</summary>
        private void Backup(string banco, string destino)
        {
            if (!_catalogo.Existe(banco))
                throw new ErroSql(911, $"Database '{banco}' does not exist. Make sure that the name is entered correctly.");
            var pasta = Path.GetDirectoryName(destino);
            if (string.IsNullOrEmpty(pasta) || !Directory.Exists(pasta))
                throw new ErroSql(3271, $"A nonrecoverable I/O error occurred on file \"{destino}:\" 3(The system cannot find the path specified.).");
            // espaco_livre.txt in the data folder, when present, gives the disk's free bytes.
            var espacoLivre = Path.Combine(_catalogo.Pasta, "espaco_livre.txt");
            var livre = File.Exists(espacoLivre) ? long.Parse(File.ReadAllText(espacoLivre).Trim()) : new DriveInfo(Path.GetPathRoot(Path.GetFullPath(pasta))).AvailableFreeSpace;
            if (livre < new FileInfo(_catalogo.Arquivo(banco)).Length)
                throw new ErroSql(112, "There is not enough space on the disk.");
            using (var origem = new SqliteConnection($"Data Source={_catalogo.Arquivo(banco)}"))
            {
                origem.Open();
                new SqliteCommand("PRAGMA wal_checkpoint", origem).ExecuteNonQuery();
            }
            // The backup is a copy of the SQLite file taken after a WAL checkpoint, not a file in
            // SQL Server's backup format. It overwrites any file at the destination, where SQL
            // Server by default appends to it.
            File.Copy(_catalogo.Arquivo(banco), destino, true);
        }

        /// <summary>sys.dm_db_index_physical_stats: the database's named indexes and their fragmentation.</summary>
        private void EstatisticasIndices(TdsResposta r, byte done)
        {
            // Fragmentation is never measured: an index reads 30 until a rebuild stores 0, where
            // SQL Server computes it from the index's pages. Only indexes with SQL text are
            // listed, so SQLite's automatic ones are left out.
            var indices = Consultar("SELECT name, tbl_name FROM sqlite_master WHERE type = 'index' AND sql IS NOT NULL ORDER BY tbl_name, name", new Dictionary<string, object>()).Item2;
            var linhas = indices.Select(i => new object[]
            {
                Banco, "dbo", i[1], i[0],
                _catalogo.Valor("SELECT fragmentation FROM index_stats WHERE db = @db AND name = @n", Par(("@db", Banco), ("@n", i[0]))) ?? 30.0
            }).ToList();

            var colunas = new List<Coluna>
            {
                Coluna.Para("DatabaseName", "nvarchar", null), Coluna.Para("SchemaName", "nvarchar", null), Coluna.Para("TableName", "nvarchar", null),
                Coluna.Para("IndexName", "nvarchar", null), Coluna.Para("avg_fragmentation_in_percent", "float", null)
            };
            r.Tabela(colunas, linhas);
            r.Done((ushort)(TdsResposta.DoneMore | TdsResposta.DoneCount), linhas.Count, done);
        }
    }
}
