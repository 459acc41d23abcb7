/*
 * Runs SQL Server maintenance for the databases of the applications in Aplicativo.listAplicativo:
 * scheduled and on-demand backups, index defragmentation, log-file shrinking and switching off
 * auto-close. Most public operations have overloads that take every application, an application
 * code, or a database name, and the first two forms resolve to the name-based one. Each operation
 * creates its own MOD_DB, points it at the target database with CriaStrConexao, and runs T-SQL
 * built with NomeSQL and TextoSQL quoting. Progress is appended to a Label or TextBox, followed by
 * Application.DoEvents so the form repaints while the call blocks. GeraBackup writes the file
 * through GerarBackupBancoDados, then either zips it and sends it to support or queues a zip task,
 * and stamps aplic.DataBackupDB, which Monitorar reads to decide whether a scheduled hour is still
 * owed. Failures are logged through LogHelper and rethrown as RegraDeNegocioException, except in
 * GeraBackupBancoAuxiliar and ExcluiArquivosBackup.
 */
using Jalritor.Util;
using Jalritor.Util.Forms.Menssagens;
using Mivilin.RegrasDeNegocio.Entidades;
using Mivilin.RegrasDeNegocio.Servicos;
using Mivilin.Repositorio;
using System;
using System.Data;
using System.IO;
using System.Linq;
using TextBox = System.Windows.Forms.TextBox;

namespace Mivilin.RegrasDeNegocio
{
    public class BancoDados
    {
        /// <summary>
        /// Status label shared with Arquivo (passed by ref) for progress text; never null after
        /// construction, so every later msn.Text write can skip a null check.
        /// </summary>
        private System.Windows.Forms.Label msn;

        /// <summary>
        /// A null label is replaced by a private, unattached Label, so callers without a form still
        /// work and the messages are simply not shown.
        /// </summary>
        public BancoDados(ref System.Windows.Forms.Label msn)
        {
            if (msn == null)
                this.msn = new System.Windows.Forms.Label();
            else
                this.msn = msn;
        }

        /// <summary>
        /// Meant to be polled: for each application with backup hours it decides whether a
        /// scheduled time has passed since the last backup and, if so, runs GeraBackup, which
        /// updates DataBackupDB so the same hour does not fire again.
        /// </summary>
        public void Monitorar()
        {
            try
            {
                if (Aplicativo.listAplicativo.Count > 0)
                {
                    bool executou;
                    DateTime dtHoraBackup;
                    foreach (Entidades.Aplic app in Aplicativo.listAplicativo)
                    {
                        // Applications without configured hours are never backed up by the
                        // monitor.
                        if (string.IsNullOrEmpty(app.HorasBackupBancoDados)) { continue; }

                        executou = false;
                        // Hours are '|'-separated times without seconds, e.g. "08:00|18:00"; ":00"
                        // is appended below to complete each one.
                        var listHorapoints = app.HorasBackupBancoDados.Split('|');
                        foreach (var hora in listHorapoints)
                        {
                            // Builds the full date-time of this hour on the date given by
                            // FormatHelper.Data() and parses it with the Data extension.
                            dtHoraBackup = (FormatHelper.Data() + " " + hora + ":00").Data();
                            // Example: hours "08:00|18:00", now 19:00, last backup today at 08:05:
                            // 08:00 is not after 08:05, but 18:00 is past and after 08:05, so the
                            // backup runs; at 17:00 neither qualifies.
                            if (DateTime.Now >= dtHoraBackup)
                            {
                                if (dtHoraBackup > app.DataBackupDB) //Ja passou da hora e o backup nao foi executado
                                {
                                    executou = true;
                                    break;
                                }
                            }
                        }

                        // Checks yesterday's times without the DateTime.Now test, since all of
                        // them are already past; e.g. last backup yesterday 07:00 and hour "23:00"
                        // at 00:30 today, so yesterday 23:00 is still owed.
                        if (!executou) //Algum caso de ter virado o dia o backup nao realizar
                        {
                            var executouOntem = false;
                            foreach (var hora in listHorapoints)
                            {
                                dtHoraBackup = (FormatHelper.Data(DateTime.Now.AddDays(-1)) + " " + hora + ":00").Data();
                                if (dtHoraBackup > app.DataBackupDB) //Ontem a hora ja teria passado e o backup nao foi executado
                                {
                                    executouOntem = true;
                                    break;
                                }
                            }

                            if (executouOntem)
                                executou = true;
                        }

                        if (executou)
                        {
                            msn.Text += "Efetuando Backup do Banco de Dados " + app.BancoDados + " Aguarde...";
                            // Lets the label repaint before GeraBackup blocks the UI thread.
                            System.Windows.Forms.Application.DoEvents();
                            GeraBackup(app);
                        }
                    }
                }
            }
            catch (RegraDeNegocioException ex)
            {
                LogHelper.Salvar("Backup do banco de dados", ex);
                // The new exception carries the original's message and its inner exception, not
                // the caught exception itself.
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
            catch (Exception ex)
            {
                LogHelper.Salvar("Backup do banco de dados", ex);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Runs the index check for every application in turn; an exception from one database stops
        /// the loop for the rest.
        /// </summary>
        public void VerificarIndicesFragmentados(TextBox txt = null)
        {
            foreach (Entidades.Aplic app in Aplicativo.listAplicativo)
            {
                VerificarIndicesFragmentados(app.BancoDados, txt);
            }
        }

        /// <summary>
        /// An unknown code does nothing and raises no error.
        /// </summary>
        public void VerificarIndicesFragmentados(int Cod, TextBox txt = null)
        {
            if (txt == null)
                txt = new TextBox();

            var app = Aplicativo.listAplicativo.Where(x => x.Cod == Cod).FirstOrDefault();
            if (app != null)
                VerificarIndicesFragmentados(app.BancoDados, txt);
        }

        /// <summary>
        /// Works on the database named by BancoDados: lists indexes over 5% fragmentation in that
        /// connection's database, rebuilds those over 30% and reorganizes the rest, then refreshes
        /// statistics.
        /// </summary>
        public void VerificarIndicesFragmentados(string BancoDados, TextBox txt = null)
        {
            try
            {
                if (txt == null)
                    txt = new TextBox();

                // The connection's target database is what DB_ID() resolves to in the query below.
                MOD_DB conn = new MOD_DB();
                conn.CriaStrConexao(BancoDados);
                string strSQL = "";

                txt.Text += " --- Verificando Indices Fragmentados --- " + Environment.NewLine;
                System.Windows.Forms.Application.DoEvents();

                // Passing NULL for object, index, partition and mode to dm_db_index_physical_stats
                // scans every index of the database in its default mode.
                strSQL = "  DECLARE ";
                strSQL += " @database_id INT = DB_ID();";
                strSQL += " SELECT DB_NAME(ddips.database_id) AS DatabaseName, ";
                strSQL += " s.name as SchemaName, ";
                strSQL += " t.name as TableName, ";
                strSQL += " i.name AS IndexName, ";
                strSQL += " ddips.avg_fragmentation_in_percent ";
                strSQL += " FROM sys.dm_db_index_physical_stats(@database_id, NULL, NULL, NULL, NULL) AS ddips ";
                strSQL += " INNER JOIN sys.indexes AS i ON ddips.index_id = i.index_id and ddips.object_id = i.object_id ";
                strSQL += " INNER JOIN sys.tables AS t ON t.object_id = ddips.object_id ";
                strSQL += " INNER JOIN sys.schemas AS s ON s.schema_id = t.schema_id ";
                strSQL += " Where  ddips.avg_fragmentation_in_percent > 5 ";
                strSQL += " Order By OBJECT_NAME(ddips.object_id) ";
                DataTable dt = new DataTable();
                dt = conn.GeraTabela(strSQL, "tab");
                // With no fragmented index, nothing is executed, including the statistics update.
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Rows whose index name is null (heaps) or whose table name is null are
                        // skipped; both operands are evaluated because of the non-short-circuit
                        // '&'.
                        if (!Convert.IsDBNull(dr["IndexName"]) & !Convert.IsDBNull(dr["TableName"]))
                        {
                            // The percentage goes through its string form and the Int extension;
                            // strictly over 30 rebuilds, e.g. 45 rebuilds while 30 or 20
                            // reorganize.
                            if (dr["avg_fragmentation_in_percent"].ToString().Int() > 30)
                            {
                                // Appends to the existing text with the percentage formatted by
                                // Valor(2, 2).
                                txt.Text = string.Format("{0}Rebuild Indices [{1}] Table [{2}.{3}] --- %_frag... [{4}]{5}", txt.Text, dr["IndexName"], dr["SchemaName"], dr["TableName"], dr["avg_fragmentation_in_percent"].ToString().Valor(2, 2), Environment.NewLine);
                                System.Windows.Forms.Application.DoEvents();

                                //Verifica primeiramente se o indice é column store;
                                //Caso seja, não consegue dar o rebuild pois não existe a palvras reservada FILLFACTOR para indices column store;

                                strSQL = " IF EXISTS (Select * from sys.indexes ";
                                // Types 5 and 6 are columnstore indexes, which get a plain rebuild
                                // without the options in the other branch. The lookup filters by
                                // name and table.
                                strSQL += "            Where name = '" + TextoSQL(dr["IndexName"]?.ToString()) + "' And object_id = OBJECT_ID('" + TextoSQL(NomeSQL(dr["SchemaName"]?.ToString()) + "." + NomeSQL(dr["TableName"]?.ToString())) + "') And type in(5,6)) ";
                                // NomeSQL brackets each part, so names containing spaces or ']'
                                // still produce a valid statement.
                                strSQL += " 	Alter index " + NomeSQL(dr["IndexName"]?.ToString()) + " on " + NomeSQL(dr["SchemaName"]?.ToString()) + "." + NomeSQL(dr["TableName"]?.ToString()) + " rebuild ";
                                strSQL += " Else ";
                                strSQL += " 	Alter index " + NomeSQL(dr["IndexName"]?.ToString()) + " on " + NomeSQL(dr["SchemaName"]?.ToString()) + "." + NomeSQL(dr["TableName"]?.ToString()) + " rebuild WITH (FILLFACTOR = 95, SORT_IN_TEMPDB = ON, STATISTICS_NORECOMPUTE = OFF) ";
                            }
                            else
                            {
                                txt.Text = string.Format("{0}Reorganize Indices [{1}] Table [{2}.{3}] --- %_frag... [{4}]{5}", txt.Text, dr["IndexName"], dr["SchemaName"], dr["TableName"], dr["avg_fragmentation_in_percent"].ToString().Valor(2, 2), Environment.NewLine);
                                System.Windows.Forms.Application.DoEvents();
                                // Reorganize is used for the 5–30% range and takes no options.
                                strSQL = string.Format("Alter index {0} on {1}.{2} reorganize", NomeSQL(dr["IndexName"]?.ToString()), NomeSQL(dr["SchemaName"]?.ToString()), NomeSQL(dr["TableName"]?.ToString()));
                            }
                            // Runs the statement for this row before moving on; the rebuild or
                            // reorganize blocks this thread until the server finishes it.
                            conn.ExecutaSQL(strSQL);
                        }
                    }
                    // Reached only after every row has been processed.
                    txt.Text = string.Format("{0}updating statistics{1}", txt.Text, Environment.NewLine);
                    System.Windows.Forms.Application.DoEvents();
                    // sp_updatestats refreshes statistics for every table in the connected
                    // database.
                    conn.ExecutaSQL("SP_UPDATESTATS");
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Salvar("Erro na reorganização de indices no banco " + BancoDados, ex);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Shrinks the log of every application's database in turn; the first failure stops the
        /// loop.
        /// </summary>
        public void RedimencionarArquivoLog(TextBox txt)
        {
            foreach (Entidades.Aplic app in Aplicativo.listAplicativo)
            {
                RedimencionarArquivoLog(app.BancoDados, txt);
            }
        }

        /// <summary>
        /// An unknown code does nothing; a null txt is replaced inside the name-based overload.
        /// </summary>
        public void RedimencionarArquivoLog(int Cod, TextBox txt = null)
        {
            var app = Aplicativo.listAplicativo.Where(x => x.Cod == Cod).FirstOrDefault();
            if (app != null)
                RedimencionarArquivoLog(app.BancoDados, txt);
        }

        /// <summary>
        /// Switches the database to the SIMPLE recovery model and shrinks its log file to a target
        /// of 1 MB, all as one batch.
        /// </summary>
        public void RedimencionarArquivoLog(string BancoDados, TextBox txt = null)
        {
            try
            {
                if (txt == null)
                    txt = new TextBox();

                MOD_DB conn = new MOD_DB();
                conn.CriaStrConexao(BancoDados);
                string strSQL = "";

                txt.Text += " --- Redimencionando Arquivo de Log ---" + Environment.NewLine;
                System.Windows.Forms.Application.DoEvents();

                // USE makes the following sysfiles lookup read this database's files.
                strSQL = " USE " + NomeSQL(BancoDados);
                strSQL += " Declare @BancoName varchar(100); ";
                // The log file is found by logical name ending in "Log" per the LIKE pattern, in
                // which '_' also matches any single character.
                strSQL += " Select @BancoName = (SELECT Name FROM sysfiles Where Name Like '%_Log') ";
                strSQL += " ALTER DATABASE " + NomeSQL(BancoDados);
                strSQL += " SET RECOVERY SIMPLE ";
                // SHRINKFILE's target size is in megabytes.
                strSQL += " DBCC SHRINKFILE (@BancoName, 1) ";

                conn.ExecutaSQL(strSQL);

                txt.Text += " --- Processo Concluido com Sucesso! --- " + Environment.NewLine;
                System.Windows.Forms.Application.DoEvents();
            }
            catch (Exception ex)
            {
                LogHelper.Salvar("Erro em redimencionar o arquivo de log no banco " + BancoDados, ex);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// An unknown code does nothing.
        /// </summary>
        public void AtualizaOpcaoFechamentoAutomaticoBancoDados(int cod, TextBox txt = null)
        {
            if (txt == null)
                txt = new TextBox();

            var app = Aplicativo.listAplicativo.Where(x => x.Cod == cod).FirstOrDefault();
            if (app != null)
                AtualizaOpcaoFechamentoAutomaticoBancoDados(app.BancoDados, txt);
        }

        /// <summary>
        /// Turns AUTO_CLOSE off for the named database, and only when it is currently on; otherwise
        /// it writes nothing to txt.
        /// </summary>
        public void AtualizaOpcaoFechamentoAutomaticoBancoDados(string bancoDados, TextBox txt = null)
        {
            try
            {
                if (txt == null)
                    txt = new TextBox();

                MOD_DB conn = new MOD_DB();
                conn.CriaStrConexao(bancoDados);
                string strSQL = string.Empty;

                //Verifica se o banco está com a opção "fechamento automático" ativa;
                //Caso positivo, atualiza a opção de fechamento automático para false
                strSQL += "SELECT name, is_auto_close_on FROM sys.databases ";
                // The filter keeps at most the one row for this database, and only if auto-close
                // is on.
                strSQL += "WHERE is_auto_close_on = 1 ";
                strSQL += "AND name = '" + TextoSQL(bancoDados) + "'";
                DataTable dtAutoClose = new DataTable();
                dtAutoClose = conn.GeraTabela(strSQL, "tab");
                if (dtAutoClose.Rows.Count > 0)
                {
                    txt.Text += " --- Atualizando Opção de \"Fechamento Automático\" --- " + Environment.NewLine;
                    System.Windows.Forms.Application.DoEvents();

                    // NomeSQL brackets the name here, while the query above used TextoSQL because
                    // there it is a string literal.
                    conn.ExecutaSQL("ALTER DATABASE " + NomeSQL(bancoDados) + " SET AUTO_CLOSE OFF");

                    txt.Text += " --- Processo Concluído com Sucesso! --- " + Environment.NewLine;
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Salvar("Erro na atualização da opção \"fechamento automático\" no banco " + bancoDados, ex);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Backs up every application in turn; an exception from one stops the loop for the rest.
        /// </summary>
        public void GeraBackup(bool ForcarEnvioBackupSuporte = false)
        {
            foreach (Entidades.Aplic aplic in Aplicativo.listAplicativo)
            {
                GeraBackup(aplic, ForcarEnvioBackupSuporte);
            }
        }

        /// <summary>
        /// Unlike the other code-based overloads, an unknown code throws.
        /// </summary>
        public void GeraBackup(int Cod, bool ForcarEnvioBackupSuporte = false)
        {
            var app = Aplicativo.listAplicativo.Where(x => x.Cod == Cod).FirstOrDefault();
            if (app != null)
                GeraBackup(app, ForcarEnvioBackupSuporte);
            else
                throw new RegraDeNegocioException("Banco de Dados não informado para gerar o backup");
        }

        /// <summary>
        /// Checks the database name and backup folder first, so GerarBackupBancoDados is never
        /// reached without a usable target folder.
        /// </summary>
        public void GeraBackup(Aplic aplic, bool ForcarEnvioBackupSuporte = false)
        {
            try
            {
                // Each check throws inside the try, so it is also logged and rethrown by the catch
                // below.
                if (string.IsNullOrEmpty(aplic.BancoDados))
                    throw new RegraDeNegocioException("Banco de dados não informado para gerar o backup.");

                if (string.IsNullOrEmpty(Configuracao.LocalBackup))
                    throw new RegraDeNegocioException("Local do backup não foi configurado.");

                if (!Directory.Exists(Configuracao.LocalBackup))
                    throw new RegraDeNegocioException("Local especificado para backup não existe.");

                //Gera o Backup
                GerarBackupBancoDados(aplic.CodCliente, aplic.BancoDados, out string nomeBackup);

                //Envia o arquivo para o servidor de Backup preventivo e a empresa responsável recebe um aviso onde é possivel validar e dar download do backup
                if (ForcarEnvioBackupSuporte)
                {
                    msn.Text = $"Compactando backup... [{aplic.BancoDados}]";
                    System.Windows.Forms.Application.DoEvents();
                    // nomeBackup came back as a bare file name; it is made into a full path inside
                    // LocalBackup.
                    nomeBackup = $"{Configuracao.LocalBackup}\\{nomeBackup}";
                    string backupZip = $"{nomeBackup}.zip";
                    // Zips the .bak to the same path plus ".zip", sets permissions on it, and
                    // deletes the .bak, so only the zip remains to be sent.
                    new Arquivo(ref msn).CompactaArquivo(nomeBackup, backupZip);
                    ArquivosHelper.GravaPermissao(backupZip);
                    File.Delete(nomeBackup);
                    // Passes the flag along, which EnviarBackupSuporte forwards to the service and
                    // to any retry task it schedules.
                    EnviarBackupSuporte(aplic, backupZip, ForcarEnvioBackupSuporte);
                }
                else
                {
                    //Caso exista alguem esperando o envio do backup para o suporte, exclui essas tarefas para realizar apenas o backup para local definido
                    var tarefas = Tarefas.listTarefa.Where(x => x.Funcao.Equals("EnviarBackupBancoDadosSuporte") && x.Cod == aplic.Cod).ToList();
                    if (tarefas.Count > 0)
                    {
                        foreach (var tarefa in tarefas)
                        {
                            // Saves after each removal, so the task list on disk reflects every
                            // deletion made so far.
                            Tarefas.listTarefa.Remove(tarefa);
                            Tarefas.Save();
                        }
                    }
                    //Adiciona a tarefa de compactar o backup gerado
                    Tarefas.AdicionarTarefaZiparBackup(aplic, $"{Configuracao.LocalBackup}\\{nomeBackup}", DateTime.Now);
                }
                // Stamped only after the backup and the send or queueing succeeded; an exception
                // skips it, so Monitorar will try the same hour again.
                aplic.DataBackupDB = DateTime.Now;
                Aplicativo.Save();
            }
            catch (Exception ex)
            {
                LogHelper.Salvar("Erro banckup do banco de dados " + aplic.BancoDados, ex);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Backs up the msdb and master system databases, each zipped right away; this runs only
        /// when at least one application is registered.
        /// </summary>
        public void GeraBackupBancoAuxiliar()
        {
            if (Aplicativo.listAplicativo.Count > 0)
            {
                var lstBancos = new System.Collections.Generic.List<string>();
                lstBancos.Add("msdb");
                lstBancos.Add("master");
                foreach (var b in lstBancos)
                {
                    // The try is per database, so a failure in msdb is only logged and master is
                    // still attempted.
                    try
                    {
                        if (string.IsNullOrEmpty(Configuracao.LocalBackup))
                            throw new RegraDeNegocioException("Local do backup não foi configurado.");

                        if (!Directory.Exists(Configuracao.LocalBackup))
                            throw new RegraDeNegocioException("Local especificado para backup não existe.");

                        string strBackupName = string.Empty;
                        // Client code 0 yields names without a client prefix, e.g.
                        // "DB_master_Backup_<yyyyMMddHHmm>".
                        GerarBackupBancoDados(0, b, out strBackupName);

                        msn.Text = $"Compactando backup... [{b}]";
                        System.Windows.Forms.Application.DoEvents();
                        strBackupName = $"{Configuracao.LocalBackup}\\{strBackupName}";
                        string backupZip = $"{strBackupName}.zip";
                        new Arquivo(ref msn).CompactaArquivo(strBackupName, backupZip);
                        ArquivosHelper.GravaPermissao(backupZip);
                        File.Delete(strBackupName);
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged and not rethrown, so callers see no failure.
                        LogHelper.Salvar("Erro no backup do banco de dados " + b + ".", ex);
                    }
                }
            }

            // Updated even when the list is empty or both backups failed.
            Configuracao.DataBackupBancosAux = DateTime.Now;
            Configuracao.Save();
        }

        /// <summary>
        /// Realiza o Backup do banco de dados do database informado
        /// </summary>
        /// <param name="codCliente">Código do Hospede.</param>
        /// <param name="bancoDados">Nome do banco de dados.</param>
        /// <param name="backupName">Nome do Arquivo que foi gerado o backup</param>
        public void GerarBackupBancoDados(int codCliente, string bancoDados, out string backupName)
        {
            // The connection targets bancoDados itself, which BACKUP DATABASE then names
            // explicitly.
            MOD_DB conn = new MOD_DB();
            conn.CriaStrConexao(bancoDados);

            // A timestamp to the minute; two backups of the same database in the same minute get
            // the same name.
            backupName = string.Format("{0:yyyyMMddHHmm}", DateTime.Now);
            if (codCliente > 0)
            {
                // Example: client 12, database "Loja" gives "12_DB_Loja_Backup_<yyyyMMddHHmm>",
                // with no file extension.
                backupName = string.Format("{0}_DB_{1}_Backup_{2}", codCliente, bancoDados, backupName);
            }
            else
            {
                backupName = string.Format("DB_{0}_Backup_{1}", bancoDados, backupName);
            }

            // INIT overwrites any existing backup sets in that file, and STATS = 10 reports
            // progress every 10 percent; the path is LocalBackup on the SQL Server machine.
            string strSQL = string.Format("BACKUP DATABASE {0} TO  DISK = N'{1}\\{2}' WITH  INIT ,  NOUNLOAD ,  NAME = N'{3}',  SKIP ,  STATS = 10,  NOFORMAT", NomeSQL(bancoDados), TextoSQL(Configuracao.LocalBackup), TextoSQL(backupName), TextoSQL(backupName));
            conn.ExecutaSQL(strSQL);

            // Runs after the new backup succeeded, so older files are removed only once a newer
            // one exists.
            ExcluiArquivosBackup(backupName);
        }

        /// <summary>
        /// When ManterApenasUltimoBackupBancoDados is set, deletes older backups of the same
        /// database from LocalBackup; any error is swallowed, so it never fails the backup.
        /// </summary>
        private void ExcluiArquivosBackup(string backupName)
        {
            if (!Configuracao.ManterApenasUltimoBackupBancoDados)
                return;

            try
            {
                // Cuts at the last underscore to drop the timestamp, e.g.
                // "12_DB_Loja_Backup_<stamp>" becomes "12_DB_Loja_Backup".
                var nomeFileWithoutDate = backupName.Substring(0, backupName.LastIndexOf("_"));
                // The wildcard picks up both .bak and .zip files of every timestamp for this
                // database.
                var files = Directory.GetFiles(Configuracao.LocalBackup, nomeFileWithoutDate + "*");
                if (files == null || files.Length == 0)
                    return;

                foreach (string s in files)
                {
                    // Keeps any file whose path contains the current name, e.g. the new backup and
                    // a zip made from it.
                    if (!s.Contains(backupName))
                    {
                        File.Delete(s);
                    }
                }
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Solicita permissão ao serviço de backup e envia o arquivo ao suporte via FTP.
        /// Caso não haja comunicação ou ocorra algum erro, é adicionada uma tarefa para tentar novamente mais tarde.
        /// </summary>
        public void EnviarBackupSuporte(Aplic aplic, string arquivo, bool ForcarEnvio)
        {
            // An empty path does nothing, not even a retry task.
            if (!string.IsNullOrEmpty(arquivo))
            {
                try
                {
                    // Client code 1000 returns without sending or scheduling.
                    if (aplic.CodCliente == 1000)
                        return;

                    TesteComunicacao teste = new TesteComunicacao();
                    // When there is no connection, a retry task is queued for five minutes later
                    // instead.
                    if (teste.Testar(""))
                    {
                        msn.Text = "Solicitando permissão para enviar o backup ao Suporte... [" + aplic.Descricao + "]";
                        System.Windows.Forms.Application.DoEvents();

                        Backup b = new Backup();
                        // Only the file name, not the local path, goes to the service.
                        var Retorno = b.Iniciar(aplic.CodCliente, aplic.Serial, Path.GetFileName(arquivo), ForcarEnvio);
                        if (Retorno.Codigo.Int() == 101)
                        {
                            //Não tem autorização no momento para realizar o envio
                        }
                        else if (Retorno.Codigo.Int() == 100)
                        {
                            //Está em processo de envio de outro backup, adiciona um agendamento para tentar o envio de novo
                            Tarefas.AdicionarTarefaEnviarBackupSuporte(aplic, arquivo, ((object)Retorno.Objeto).ToString().Data(), false);
                        }
                        else
                        {
                            msn.Text = "Enviando backup suporte... [" + aplic.Descricao + "]";
                            System.Windows.Forms.Application.DoEvents();

                            //Recupera o endereço do servidor de backup e as credenciais de acesso
                            EnderecoFTP enderecoFTP = b.CredencialFTP(aplic.CodCliente);

                            // The remote path is the server's base address plus the local file
                            // name.
                            string endFTP = enderecoFTP.Endereco + "/" + Path.GetFileName(arquivo);
                            new Arquivo(ref msn).UploadViaFTP(arquivo, endFTP, enderecoFTP.Usuario, enderecoFTP.Senha);
                            // Waits two seconds after the upload before calling Finalizar.
                            System.Threading.Thread.Sleep(2000);
                            b.Finalizar(aplic.CodCliente, aplic.Serial);
                            // Stamped only after a completed upload, unlike DataBackupDB in
                            // GeraBackup.
                            aplic.DataBackupDBEnvioSuporte = DateTime.Now;
                            Aplicativo.Save();
                        }
                    }
                    else
                    {
                        Tarefas.AdicionarTarefaEnviarBackupSuporte(aplic, arquivo, DateTime.Now.AddMinutes(5), ForcarEnvio);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Salvar("Erro banckup do banco de dados " + aplic.BancoDados, ex);
                    // Queues a retry before rethrowing, so the caller gets the error and the send
                    // is still attempted again in five minutes.
                    Tarefas.AdicionarTarefaEnviarBackupSuporte(aplic, arquivo, DateTime.Now.AddMinutes(5), ForcarEnvio);
                    throw new RegraDeNegocioException(ex.Message, ex.InnerException);
                }
            }
        }

        /// <summary>
        /// Quotes an identifier for T-SQL: wraps it in brackets and doubles ']', e.g. "a]b" becomes
        /// "[a]]b]"; null gives "[]".
        /// </summary>
        private static string NomeSQL(string nome)
        {
            return "[" + (nome ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Escapes text for a single-quoted T-SQL literal by doubling quotes, e.g. "O'Neil" becomes
        /// "O''Neil"; null gives an empty string.
        /// </summary>
        private static string TextoSQL(string texto)
        {
            return (texto ?? string.Empty).Replace("'", "''");
        }
    }
}
