using Ren9ve.Util.Forms.Menssagens;
using Mivilin.RegrasDeNegocio;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Mivilin.Repositorio
{
    /// <summary>
    /// Runs SQL Server queries from plain SQL text. StrSQL must be set by CriaStrConexao or
    /// TesteConexao before any query method is called. Each call opens and closes its own
    /// connection.
    /// </summary>
    public class MOD_DB
    {
        /// <summary>
        /// Placeholders: {0} user, {1} password, {2} database, {3} server. The 200 seconds apply to
        /// opening the connection, not to the commands.
        /// </summary>
        private string _StrSQL = "Persist Security Info=False;User ID={0};Password={1};Initial Catalog={2};Data Source={3};Connection TimeOut=200";

        // String de conexão chamada em todos os módulos da aplicação
        private string StrSQL;
        
        /// <summary>
        /// Cria a StrSQL para ser usada nos métodos abaixo.
        /// </summary>
        /// <param name="dataBase">Banco de dados que se deseja efetuar a consulta</param>
        public void CriaStrConexao(string dataBase)
        {
            // Every later call on this instance targets dataBase on Configuracao.ServidorSQL until
            // StrSQL is built again.
            StrSQL = string.Format(_StrSQL,Configuracao.UsuarioSQL, Configuracao.SenhaSQL, dataBase, Configuracao.ServidorSQL);
        }

        #region Métodos Gerais


        /// <summary>
        /// Este método permite teste de conexão com os dados da configuração.
        /// </summary>
        /// <param name="BaseDados">Nome da base de dados</param>
        public void TesteConexao(string BaseDados)
        {
            TesteConexao(Configuracao.ServidorSQL, Configuracao.UsuarioSQL, Configuracao.SenhaSQL, BaseDados);
        }
        /// <summary>
        /// Este método permite teste de conexão com informações passadas por parâmetro.
        /// </summary>
        /// <param name="Servidor">Endereço que hospeda o Banco de Dados a ser testado.</param>
        /// <param name="Usuario">Nome de usuário que a aplicação utilizará para acesso ao Banco de Dados.</param>
        /// <param name="Senha">Senha do usuário que irá acessar o Banco de Dados.</param>
        /// <param name="BaseDados">Nome da Base de Dados</param>
        public void TesteConexao(string Servidor, string Usuario, string Senha, string BaseDados)
        {
            // This also replaces StrSQL, so after a test every later query on this instance uses
            // the tested server, credentials and database.
            StrSQL = string.Format(_StrSQL, Usuario, Senha, BaseDados, Servidor);
            SqlConnection MyConnection = new SqlConnection(StrSQL);
            try
            {
                // Any failure to open is reported with a generic message, and the cause is not
                // passed on.
                MyConnection.Open();
            }
            catch (Exception) { throw new RegraDeNegocioException("Não foi possível validar a conexão com o banco de dados! Revise as configurações e tente novamente."); }
            finally
            {
                // Close only when Open succeeded.
                if (MyConnection.State == System.Data.ConnectionState.Open)
                {
                    MyConnection.Close();
                }
            }
        }
        /// <summary>
        /// Este método realiza consultas em Banco de Dados SQL e retorna como DataTable.
        /// </summary>
        /// <param name="Query">Instrução SQL.</param>
        /// <param name="Tabela">Nome da tabela temporária resultada da instrução SQL. (Opcional)</param>
        /// <returns>System.Data.DataTable</returns>
        public DataTable GeraTabela(string Query, string Tabela = "tab")
        {
            // Tabela only names the returned DataTable and has no effect on the query.
            DataTable MyTable = new DataTable(Tabela);
            SqlConnection MyConnection = new SqlConnection(StrSQL);
            // Open runs outside the try, so a connection failure reaches the caller as the
            // original SqlException.
            MyConnection.Open();
            SqlCommand cmd = new SqlCommand(Query, MyConnection);
            // 9999 seconds, about 2.8 hours (9999 / 3600), per command.
            cmd.CommandTimeout = 9999;
            SqlDataAdapter adaptador = new SqlDataAdapter(cmd);
            try
            {
                // Errors from Fill reach the caller, so a failed query is not taken for no data.
                adaptador.Fill(MyTable);
            }
            finally
            {
                if (MyConnection.State == System.Data.ConnectionState.Open)
                {
                    MyConnection.Close();
                }
            }
            return MyTable;
        }
        /// <summary>
        /// Este método executa instruções SQL.
        /// </summary>
        /// <param name="Query">Instrução SQL.</param>
        public string ExecutaSQL(string Query)
        {
            string Msn = string.Empty;
            SqlConnection MyConnection = new SqlConnection(StrSQL);
            MyConnection.Open();
            SqlCommand cmd = new SqlCommand(Query, MyConnection);
            cmd.CommandTimeout = 9999;
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // A plain Exception is thrown with the same message and the original's
                // InnerException, not the original exception itself.
                throw new Exception(e.Message,e.InnerException);
            }
            finally
            {
                if (MyConnection.State == System.Data.ConnectionState.Open)
                {
                    MyConnection.Close();
                }
            }
            return Msn;
        }
        /// <summary>
        /// Método para retorno de valor unico
        /// </summary>
        /// <param name="Query">Instrução SQL</param>
        public string ExecutaSQLCommandScalar(string Query)
        {
            string Msn = string.Empty;
            SqlConnection MyConnection = new SqlConnection(StrSQL);
            MyConnection.Open();
            SqlCommand cmd = new SqlCommand(Query, MyConnection);
            cmd.CommandTimeout = 9999;
            try
            {
                object objSave = null;
                objSave = cmd.ExecuteScalar();

                // Both DBNull (a NULL in the first column) and null (no rows) map to an empty
                // string, so callers cannot tell them apart.
                if (Convert.IsDBNull(objSave))
                {
                    Msn = string.Empty;
                }
                else
                {
                    if (objSave == null)
                    {
                        Msn = string.Empty;
                    }
                    else
                    {
                        Msn = objSave.ToString();
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message,e.InnerException);
            }
            finally
            {
                if (MyConnection.State == System.Data.ConnectionState.Open)
                {
                    MyConnection.Close();
                }
            }
            return Msn;
        }

        /// <summary>
        /// Método generico para pegar um campo de uma tabela
        /// </summary>
        /// <param name="CampoChave">Caso precise usar outro campo como chave</param>
        public string PegaCampo(string Tabela, string Campo, string Chave, string FiltroAdicional = "", string ConsultaSQL = "", string CampoChave = "Cod")
        {
            string Valor = string.Empty;
            string ConstruaSQL = null;

            // Example: PegaCampo("Cliente", "Nome", "7") builds " SELECT Nome From Cliente Where
            // Cod = '7'".
            ConstruaSQL = ConstruaSQL + " SELECT " + Campo + " From " + Tabela;
            // FiltroAdicional replaces the key filter entirely, so it must carry its own WHERE;
            // Chave and CampoChave are then ignored.
            if (!string.IsNullOrEmpty(FiltroAdicional))
            {
                ConstruaSQL = ConstruaSQL + " " + FiltroAdicional;
            }
            else
            {
                // Single quotes in Chave are doubled so it stays inside the string literal. A null
                // key compares against ''.
                ConstruaSQL = ConstruaSQL + " Where " + CampoChave + " = '" + (Chave ?? string.Empty).Replace("'", "''") + "'";
            }

            // ConsultaSQL overrides everything built above. Only the Campo column of its first row
            // is read, by name, so Campo must be a column of its result.
            if (!string.IsNullOrEmpty(ConsultaSQL))
            {
                ConstruaSQL = ConsultaSQL;
                //Obtenção dos dados
                SqlConnection con = new SqlConnection(StrSQL);
                con.Open();
                SqlCommand cmd = new SqlCommand(ConstruaSQL, con);
                cmd.CommandTimeout = 9999;
                try
                {
                    // CloseConnection closes con when the reader is disposed; the explicit Close
                    // calls below repeat that.
                    using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {

                        if (dr.Read())
                        {
                            if (!Convert.IsDBNull(dr[Campo]))
                            {
                                Valor = dr[Campo].ToString();
                            }
                            else
                            {
                                Valor = string.Empty;
                            }
                        }
                        else
                        {
                            Valor = string.Empty;
                        }
                        if (con.State == System.Data.ConnectionState.Open)
                        {
                            con.Close();
                        }
                        if (!dr.IsClosed)
                        {
                            dr.Close();
                        }

                    }
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message,e.InnerException);
                }
                finally
                {
                    if (con.State == System.Data.ConnectionState.Open)
                    {
                        con.Close();
                    }
                }
            }
            else
            {
                // Without ConsultaSQL the first column of the first row is returned, or an empty
                // string when there is no row or the value is NULL.
                Valor = ExecutaSQLCommandScalar(ConstruaSQL);
            }
            
            return Valor;
        }

        /// <summary>
        /// Este método permite que em uma transação sejam executadas várias instruções SQL.
        /// </summary>
        /// <param name="SQLs">Lista contendo instruções SQL separadas por ponto e vírgula.</param>
        public string VariasEtapasSQL(List<string> SQLs)
        {
            string Valor = string.Empty;
            string SQL = string.Empty;
            // Blank entries are dropped and a ';' is added where missing. Example: ["UPDATE A SET
            // x=1", "", "SELECT 2;"] becomes "UPDATE A SET x=1;SELECT 2;".
            foreach (var item in SQLs)
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    SQL += item;
                    if (!item.Substring(item.Length - 1, 1).Equals(";"))
                        SQL += ";"; 
                }
            }
            // When no statement remains, nothing runs and an empty string is returned.
            if (!string.IsNullOrEmpty(SQL))
            {
                SqlConnection connection = new SqlConnection(StrSQL);
                connection.Open();
                SqlCommand command = connection.CreateCommand();
                // All statements go as one batch inside one ReadCommitted transaction, so they
                // commit or roll back together.
                SqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadCommitted);
                command.Transaction = transaction;
                command.CommandTimeout = 9999;
                try
                {
                    command.CommandText = SQL;

                    object objSave = null;
                    // The value comes from the first column of the first row of the first result
                    // set in the batch, which is not necessarily from the last statement.
                    objSave = command.ExecuteScalar();

                    if (Convert.IsDBNull(objSave)) Valor = string.Empty;
                    else if (objSave == null)            Valor = string.Empty;
                    else Valor = objSave.ToString();
                    transaction.Commit();                    
                }
                catch (Exception e)
                {
                    // The rollback runs before the rethrow, so no part of the batch stays applied.
                    transaction.Rollback();
                    throw new Exception(e.Message,e.InnerException);
                }
                finally
                {
                    if (connection.State == System.Data.ConnectionState.Open) connection.Close();
                }
            }
            return Valor;
        }


        
        #endregion
        
    }
}
