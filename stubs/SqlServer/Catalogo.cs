// Stand-in for SQL Server (see Program.cs): the server's catalog. Each database is <name>.db in
// the data folder (master and msdb are created empty). What SQL Server keeps beside the data is
// kept in _catalogo.sqlite3: sys_databases (is_auto_close_on, recovery_model_desc),
// sys_procedures (name, startup) and index_stats (each index's fragmentation, 30% until rebuilt).
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SqlServerStub
{
    public class Catalogo
    {
        public readonly string Pasta;
        private readonly object _trava = new object();

        public Catalogo(string pasta)
        {
            Pasta = pasta;
            Directory.CreateDirectory(pasta);
            foreach (var banco in new[] { "master", "msdb" })
                if (!Existe(banco))
                    SqliteConnection.CreateFile(Arquivo(banco));

            Executar(@"CREATE TABLE IF NOT EXISTS sys_databases (name TEXT PRIMARY KEY COLLATE NOCASE, database_id INTEGER, is_auto_close_on BIT DEFAULT 0, recovery_model_desc TEXT DEFAULT 'FULL');
                       CREATE TABLE IF NOT EXISTS sys_procedures (db TEXT COLLATE NOCASE, name TEXT COLLATE NOCASE, startup BIT DEFAULT 0, PRIMARY KEY (db, name));
                       CREATE TABLE IF NOT EXISTS index_stats (db TEXT COLLATE NOCASE, name TEXT COLLATE NOCASE, fragmentation REAL, PRIMARY KEY (db, name));", null);
        }

        public string Arquivo(string banco) => Path.Combine(Pasta, banco + ".db");

        public bool Existe(string banco) => File.Exists(Arquivo(banco));

        /// <summary>logins.txt: one "user=password" a line.</summary>
        public bool LoginValido(string usuario, string senha)
        {
            // Logins come only from this text file, not from SQL Server's own logins. The user
            // name matches case-insensitively and the password matches exactly. When the file is
            // absent, every login fails.
            var arquivo = Path.Combine(Pasta, "logins.txt");
            if (!File.Exists(arquivo))
                return false;
            return File.ReadAllLines(arquivo)
                .Where(l => !l.TrimStart().StartsWith("#") && l.Contains("="))
                .Any(l => string.Equals(l.Substring(0, l.IndexOf('=')).Trim(), usuario, StringComparison.OrdinalIgnoreCase) && l.Substring(l.IndexOf('=') + 1) == senha);
        }

        public SqliteConnection AbrirCatalogo()
        {
            var conexao = new SqliteConnection($"Data Source={Path.Combine(Pasta, "_catalogo.sqlite3")}");
            conexao.Open();
            return conexao;
        }

        /// <summary>Brings sys_databases in line with the .db files of the folder.</summary>
        public void AtualizarBancos()
        {
            lock (_trava)
            {
                var bancos = Directory.GetFiles(Pasta, "*.db").Select(Path.GetFileNameWithoutExtension).OrderBy(b => b).ToList();
                using (var conexao = AbrirCatalogo())
                {
                    new SqliteCommand("DELETE FROM sys_databases WHERE name NOT IN (" + string.Join(",", bancos.Select((b, i) => "@b" + i)) + ")", conexao)
                        .ComParametros(bancos.Select((b, i) => new KeyValuePair<string, object>("@b" + i, b))).ExecuteNonQuery();
                    // A database gets the next id when its file is first seen, and files are taken
                    // in name order. Ids therefore depend on which files exist, not the fixed ids
                    // SQL Server gives master and msdb.
                    foreach (var banco in bancos)
                        new SqliteCommand("INSERT OR IGNORE INTO sys_databases (name, database_id) VALUES (@n, (SELECT IFNULL(MAX(database_id), 0) + 1 FROM sys_databases))", conexao)
                            .ComParametros(new[] { new KeyValuePair<string, object>("@n", banco) }).ExecuteNonQuery();
                }
            }
        }

        public int Executar(string sql, IEnumerable<KeyValuePair<string, object>> parametros)
        {
            lock (_trava)
            {
                using (var conexao = AbrirCatalogo())
                    return new SqliteCommand(sql, conexao).ComParametros(parametros).ExecuteNonQuery();
            }
        }

        public object Valor(string sql, IEnumerable<KeyValuePair<string, object>> parametros)
        {
            lock (_trava)
            {
                using (var conexao = AbrirCatalogo())
                    return new SqliteCommand(sql, conexao).ComParametros(parametros).ExecuteScalar();
            }
        }
    }

    public static class SqliteExtensoes
    {
        public static SqliteCommand ComParametros(this SqliteCommand comando, IEnumerable<KeyValuePair<string, object>> parametros)
        {
            foreach (var p in parametros ?? Enumerable.Empty<KeyValuePair<string, object>>())
                comando.Parameters.AddWithValue(p.Key, p.Value);
            return comando;
        }
    }
}
