/*
 * Runs SQL Server commands using one connection string that the constructor builds from the
 * server, login, password and an optional database name. Each public method opens its own
 * SqlConnection, runs a single command or batch, and disposes both before returning, so calls
 * share no open connection or state beyond that string. Callers can load rows into a DataTable,
 * run a statement, read one scalar or one column value as text, or run several statements as one
 * transaction. TesteConexao differs from the rest only in using a 15-second connect timeout
 * instead of the 200 seconds set at construction.
 */
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace Mivilin.Infraestrutura.Repositorio
{
    public class MOD_DB
    {
        /// <summary>
        /// Set once in the constructor and read by every method; CriarConexao uses it as the base
        /// for a variant with a different connect timeout.
        /// </summary>
        private readonly string _connectionString;

        public MOD_DB(ConfiguracaoServicoBanco config, string baseDados)
            : this(config.ServidorSQL, config.UsuarioSQL, config.SenhaSQL, baseDados) { }

        public MOD_DB(string servidor, string usuario, string senha, string baseDados = "")
        {
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = servidor,
                UserID = usuario,
                Password = senha,
                PersistSecurityInfo = false,
                ConnectTimeout = 200
            };

            // When baseDados is empty or whitespace, InitialCatalog stays unset and the server
            // opens the login's default database.
            if (!string.IsNullOrWhiteSpace(baseDados))
            {
                builder.InitialCatalog = baseDados;
            }

            _connectionString = builder.ConnectionString;
        }

        private SqlConnection CriarConexao(int timeout)
        {
            // Copies the stored settings and changes only ConnectTimeout, so server, login and
            // database stay the same as in the other methods.
            var builder = new SqlConnectionStringBuilder(_connectionString)
            {
                ConnectTimeout = timeout
            };

            return new SqlConnection(builder.ConnectionString);
        }

        public async Task TesteConexao()
        {
            using (var c = CriarConexao(15))
            {
                try
                {
                    await c.OpenAsync();
                }
                catch (Exception)
                {
                    // Any failure to open, including running past the 15-second timeout, reaches
                    // the caller as this RegraDeNegocioException rather than the original
                    // exception type.
                    throw new RegraDeNegocioException("Não foi possível validar a conexão com o banco de dados. Revise as configurações e tente novamente.");
                }
            }
        }

        public async Task<DataTable> GeraTabelaAsync(string query, object parametros = null, string tabela = "tab")
        {
            var dt = new DataTable(tabela);
            using (var c = new SqlConnection(_connectionString))
            {
                await c.OpenAsync();
                using (var cmd = new SqlCommand(query, c))
                {
                    // 9999 seconds; the same value is used in ExecutaSQLAsync and
                    // VariasEtapasSQLAsync.
                    cmd.CommandTimeout = 9999;

                    if (parametros != null)
                    {
                        // Each public instance property becomes a parameter named "@" plus the
                        // property name, so names in the query must match exactly. For example,
                        // new { Cod = 5, Nome = (string)null } binds @Cod = 5 and @Nome = NULL.
                        foreach (var prop in parametros.GetType().GetProperties())
                        {
                            var valor = prop.GetValue(parametros) ?? DBNull.Value;
                            cmd.Parameters.AddWithValue("@" + prop.Name, valor);
                        }
                    }

                    using (var reader = await cmd.ExecuteReaderAsync())
                    {
                        // The DataTable takes the name given in tabela, which is "tab" by default.
                        dt.Load(reader);
                    }
                }
            }
            return dt;
        }

        public async Task<string> ExecutaSQLAsync(string query)
        {
            using (var c = new SqlConnection(_connectionString))
            {
                await c.OpenAsync();
                using (var cmd = new SqlCommand(query, c))
                {
                    cmd.CommandTimeout = 9999;
                    await cmd.ExecuteNonQueryAsync();
                }
            }
            // Failures surface only as exceptions; a completed run always returns an empty string.
            return string.Empty;
        }
        public async Task<string> ExecutaSQLCommandScalarAsync(string query)
        {
            using (var c = new SqlConnection(_connectionString))
            {
                await c.OpenAsync();
                using (var cmd = new SqlCommand(query, c))
                {
                    // A timeout of 0 lets the command run with no time limit.
                    cmd.CommandTimeout = 0;
                    var result = await cmd.ExecuteScalarAsync();

                    // ExecuteScalarAsync yields null when there are no rows and DBNull when the
                    // first cell is NULL. Both become an empty string, so callers cannot tell them
                    // apart from a stored empty text.
                    if (result == null || result == DBNull.Value)
                        return string.Empty;

                    return result.ToString();
                }
            }
        }

        public async Task<string> PegaCampoAsync(string tabela, string campo, string chave, string filtroAdicional = "", string consultaSQL = "", string campoChave = "Cod")
        {
            string sql;
            bool usaChave = false;

            // The SQL is chosen in this order: consultaSQL as given; otherwise a SELECT of campo
            // from tabela plus filtroAdicional; otherwise a key filter. Only the key filter binds
            // a parameter, with a null chave sent as ''. For example, tabela "Cliente", campo
            // "Nome" and chave "10" give "SELECT Nome FROM Cliente  WHERE Cod = @chave" with
            // @chave = "10".
            if (!string.IsNullOrEmpty(consultaSQL))
                sql = consultaSQL;
            else
            {
                sql = "SELECT " + campo + " FROM " + tabela + " ";
                if (!string.IsNullOrEmpty(filtroAdicional))
                    sql = sql + " " + filtroAdicional;
                else
                {
                    sql = sql + " WHERE " + campoChave + " = @chave";
                    usaChave = true;
                }
            }

            using (var c = new SqlConnection(_connectionString))
            {
                await c.OpenAsync();
                using (var cmd = new SqlCommand(sql, c))
                {
                    cmd.CommandTimeout = 0;
                    if (usaChave)
                        cmd.Parameters.AddWithValue("@chave", chave ?? string.Empty);
                    using (var reader = await cmd.ExecuteReaderAsync(CommandBehavior.SingleRow))
                    {
                        if (await reader.ReadAsync())
                        {
                            try
                            {
                                // The column is looked up by the name in campo even when
                                // consultaSQL was supplied, so that query must return a column
                                // with that name. If it does not, the IndexOutOfRangeException
                                // below turns the result into an empty string.
                                var valor = reader[campo];
                                if (valor != null && !Convert.IsDBNull(valor))
                                    return valor.ToString();
                            }
                            catch (IndexOutOfRangeException)
                            {
                                return string.Empty;
                            }
                        }
                    }
                }
            }

            // Also reached when no row matches or the value is NULL.
            return string.Empty;
        }
        /// <summary>
        /// Joins the non-blank statements into one batch and runs it in a single ReadCommitted
        /// transaction. It returns the first column of the first row of the first result set as
        /// text, or an empty string.
        /// </summary>
        public async Task<string> VariasEtapasSQLAsync(List<string> SQLs)
        {
            string retorno = string.Empty;
            StringBuilder queryBuilder = new StringBuilder();

            foreach (var sql in SQLs)
            {
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    // A separator is appended so statements don't run together, on a new line so a
                    // trailing line comment ends there. For example, ["A", "B;"] becomes "A;\nB;\n".
                    queryBuilder.Append(sql);
                    // Add semicolon if the query doesn't already end with one
                    if (!sql.TrimEnd().EndsWith(";"))
                        queryBuilder.Append(";\n");
                    else
                        queryBuilder.Append("\n");
                }
            }

            string finalQuery = queryBuilder.ToString();

            // A null or all-blank entry list returns here without opening a connection.
            if (string.IsNullOrWhiteSpace(finalQuery))
            {
                return string.Empty;
            }

            using (var c = new SqlConnection(this._connectionString))
            {
                await c.OpenAsync();

                using (var trans = c.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    try
                    {
                        using (var cmd = c.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            cmd.CommandTimeout = 9999;
                            cmd.CommandText = finalQuery;

                            // Every result set is read, so an error from a later statement is thrown
                            // here and the transaction is rolled back.
                            using (var reader = await cmd.ExecuteReaderAsync())
                            {
                                // A NULL first cell or an empty first result leaves retorno empty.
                                // Values from later result sets are skipped and never returned.
                                if (await reader.ReadAsync() && !reader.IsDBNull(0))
                                    retorno = reader[0].ToString();
                                while (await reader.NextResultAsync()) { }
                            }
                        }

                        // The commit is reached only after the loop above has drained every result
                        // set without an exception.
                        trans.Commit();
                    }
                    catch (Exception)
                    {
                        try
                        {
                            // An error raised by Rollback is swallowed so that the exception from
                            // the batch is the one rethrown.
                            trans.Rollback();
                        }
                        catch
                        {
                            /* Falha ao desfazer a transação após erro */
                        }

                        throw; // Relance a exceção reutilizando a stack-trace original
                    }
                }
            }

            return retorno;
        }
    }
}
