/*
 * Updates the Mivilin launcher itself and installs or updates the applications it manages.
 * VerificarAtualizacaoMivilin works in two runs: from the main folder it copies its own files into
 * Old_Version and starts a temporary copy there. That copy, whose base directory contains
 * Old_Version, downloads the package, unzips it over the main folder, saves the new version and
 * restarts Mivilin.exe. AtualizarAplicativo checks the database and install folder, then gets a
 * package by download or from a local file and unzips it into Temp. It then copies files, asks the
 * update web service to build or update the database, and records the version. Both methods share
 * the status label and modiDB, whose connection target is switched by CriaStrConexao before each
 * group of queries.
 */
using Ren9ve.Util;
using Ren9ve.Util.AppPortal;
using Ren9ve.Util.Conn;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Repositorio;
using Mivilin.WS_Atualizacao;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;

namespace Mivilin.RegrasDeNegocio
{
    public class Atualizacao
    {
        /// <summary>
        /// Status label written before every long step, followed by Application.DoEvents so the
        /// text is painted while the UI thread stays busy.
        /// </summary>
        private Label msn;
        /// <summary>
        /// Holds one connection string at a time; every PegaCampo or ExecutaSQL runs against
        /// whichever database the last CriaStrConexao selected, either master or the application's
        /// own database.
        /// </summary>
        private MOD_DB modiDB;
        private Arquivo arquivo;
        private BancoDados bancoDados;

        /// <summary>
        /// A null label is swapped for a detached Label so every later Text assignment works
        /// without null checks. The same instance is passed by ref to Arquivo and BancoDados, so
        /// all three objects hold one label.
        /// </summary>
        public Atualizacao(ref Label msn) 
        {
            if (msn == null) this.msn = new Label();
            else this.msn = msn;            
            modiDB = new MOD_DB();
            arquivo = new Arquivo(ref this.msn);
            bancoDados = new BancoDados(ref this.msn);
        }

        /// <summary>
        /// Returns OK when no update applies, either because the communication test fails or
        /// because no newer version URL comes back, so the caller can go on starting. Returns
        /// Cancel once another process has been started and this one has asked to exit. Errors from
        /// the download or unzip surface as RegraDeNegocioException.
        /// </summary>
        public DialogResult VerificarAtualizacaoMivilin()
        {
            if (new Servicos.TesteComunicacao().Testar(""))
            {
                this.msn.Text = "Verificando Atualizações...";
                Application.DoEvents();
                VerificaVersao verificaVersao = new VerificaVersao();
                // An empty URL means the service found no version newer than Configuracao.Versao
                // for the ZDK application.
                string URLVersao = verificaVersao.UrlVersao(0, Ren9ve.Util.AppPortal.Aplicativo.ZDK, Configuracao.Versao);
                if (!string.IsNullOrEmpty(URLVersao))
                {
                    // ToUpper makes the test case-insensitive against the "Old_Version" folder
                    // created in the else branch, so only the temporary copy takes this branch.
                    if (AppDomain.CurrentDomain.BaseDirectory.ToUpper().Contains("OLD_VERSION"))
                    {
                        this.msn.Text = "Baixando Atualização...";
                        Application.DoEvents();
                        // The version is the text between the last '[' and the last ']'. For
                        // "…/Mivilin[2.1.0].zip", the first Substring gives "2.1.0].zip" and the
                        // second cuts it to "2.1.0".
                        string novaVersao = URLVersao.Substring(URLVersao.LastIndexOf('[') + 1);
                        novaVersao = novaVersao.Substring(0, novaVersao.LastIndexOf(']'));

                        frmDownloadFile frmDownload = new frmDownloadFile(URLVersao, "", "", "", "", "");
                        frmDownload.ShowDialog();
                        // Any result other than OK, such as a cancelled or failed download, aborts
                        // with the form's own message.
                        if (frmDownload.DialogResult != DialogResult.OK) throw new RegraDeNegocioException(frmDownload.MensagemRetorno);

                        // The package path is built from the Download subfolder of
                        // _diretorioMivilin plus the URL's file name, so it must match where
                        // frmDownloadFile saved it.
                        string diretorioDownload = Configuracao._diretorioMivilin + @"\Download\";
                        string arquivoVersao = string.Format("{0}{1}", diretorioDownload, Path.GetFileName(URLVersao));

                        ExcluiArquivosVersaoAnteriores(diretorioDownload, arquivoVersao);

                        this.msn.Text = "Descompactando versão...";
                        Application.DoEvents();
                        Thread.Sleep(2000);

                        try
                        {
                            // Extracts straight over the main Mivilin folder, which this process
                            // is not running from. A failure is logged, then rethrown keeping its
                            // message and inner exception.
                            ArquivosHelper.UnzipFile(arquivoVersao, Configuracao._diretorioMivilin);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Salvar("Descompactando arquivo da versão", ex);
                            throw new RegraDeNegocioException(ex.Message, ex.InnerException);
                        }

                        // Runs only when all three SQL settings are filled. For application code 1
                        // with no audit database recorded, it looks in master for
                        // "<BancoDados>Auditoria" and stores that name if it exists. Errors are
                        // only logged, so this step never stops the update.
                        if (!string.IsNullOrEmpty(Configuracao.ServidorSQL) && !string.IsNullOrEmpty(Configuracao.UsuarioSQL) && !string.IsNullOrEmpty(Configuracao.SenhaSQL))
                        {
                            //Verifica se o Banco de Dados de Auditoria existe
                            try
                            {
                                modiDB.CriaStrConexao("master");
                                foreach (Entidades.Aplic aplic in Aplicativo.listAplicativo)
                                {
                                    if (aplic.CodAplicativo == 1 && string.IsNullOrEmpty(aplic.BancoDadosAuditoria))
                                    {
                                        // With BancoDados "Loja" the query looks for name =
                                        // 'LojaAuditoria'. Any single quote is doubled, so "O'X"
                                        // becomes 'O''XAuditoria'.
                                        string databaseName = modiDB.PegaCampo("", "Name", "", "", "SELECT name FROM sys.databases Where name = '" + (aplic.BancoDados ?? string.Empty).Replace("'", "''") + "Auditoria'", "Cod");
                                        if (!string.IsNullOrEmpty(databaseName))
                                        {
                                            aplic.BancoDadosAuditoria = aplic.BancoDados + "Auditoria";
                                            Aplicativo.Save();
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Salvar("Verificando existencia do banco da auditoria", ex);
                            }
                        }

                        // The new version is saved before restarting, so the next
                        // VerificarAtualizacaoMivilin call compares against it.
                        Configuracao.Versao = novaVersao;
                        Configuracao.Save();
                        this.msn.Text = "Mivilin atualizado...";
                        Application.DoEvents();
                        // Application.Exit only asks the message loops to close and does not end
                        // the method. Execution goes on to start the updated Mivilin.exe and
                        // return Cancel so the caller stops its own startup.
                        Application.Exit();
                        Thread.Sleep(2000);
                        Process pc = new Process();
                        pc.StartInfo.FileName = Configuracao._diretorioMivilin + "Mivilin.exe";
                        pc.Start();
                        return DialogResult.Cancel;
                    }
                    else
                    {
                        // Main-folder branch: the previous Old_Version is removed recursively so
                        // no stale files from an earlier run stay there.
                        this.msn.Text = " Excluindo pasta da versão.";
                        Application.DoEvents();
                        if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\"))
                        {
                            //Pasta Local
                            Directory.Delete(AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\", true);
                        }

                        Thread.Sleep(2000);
                        this.msn.Text = " Criando pasta da versão.";
                        Application.DoEvents();
                        Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\");

                        this.msn.Text = " Copiando arquivos da versão.";
                        Application.DoEvents();
                        DirectoryInfo arquivos = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                        // Only top-level files of the base directory are copied; subfolders are
                        // not.
                        foreach (var info in arquivos.GetFiles())
                        {
                            File.Copy(AppDomain.CurrentDomain.BaseDirectory + "\\" + info.Name, AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\" + info.Name, true);
                        }

                        Thread.Sleep(2000);
                        // Copies without overwrite are fine here because Old_Version was just
                        // recreated. The .config copy is renamed along with the exe because .NET
                        // loads the config named after the executable; the source
                        // Mivilin.exe.config must exist or File.Copy throws.
                        System.IO.File.Copy(AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\Mivilin.exe", AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\MivilinTemp.exe");
                        System.IO.File.Copy(AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\Mivilin.exe.config", AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\MivilinTemp.exe.config");

                        // The started MivilinTemp.exe has Old_Version in its base directory, so on
                        // its own check it takes the download branch above.
                        Application.Exit();
                        Process pc = new Process();
                        pc.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\MivilinTemp.exe";
                        pc.Start();
                        return DialogResult.Cancel;
                    }
                }
                else return DialogResult.OK;
            }
            else
            {
                return DialogResult.OK;
            }
        }

        /// <summary>
        /// Cod selects the entry in Aplicativo.listAplicativo. UrlVersao downloads a package; a
        /// non-empty ArquivoLocal is used instead even when a URL was also given. If both are
        /// empty, no package path is set and the unzip receives an empty path. Any failure is
        /// logged and rethrown as RegraDeNegocioException.
        /// </summary>
        public void AtualizarAplicativo(int Cod, string UrlVersao, bool SolicitarBackupBancoUsuario, string ArquivoLocal = "")
        {
            try
            {
                // Matches on Cod, not CodAplicativo, which later picks the application type (1 or
                // 15); the first match wins.
                Entidades.Aplic aplic = Aplicativo.listAplicativo.Where(x => x.Cod == Cod).FirstOrDefault();
                if (aplic == null) throw new RegraDeNegocioException("Aplicativo não encontrado, revise as configurações");

                this.msn.Text = "Iniciando atualização do sitema: " + aplic.Descricao;
                Application.DoEvents();

                string versao = string.Empty;
                string arquivoVersao = string.Empty;
                string diretorioDownload = AppDomain.CurrentDomain.BaseDirectory + "\\Download\\";

                bool criarBanco = false;
                // Connection is tested and set to master first, because the application's own
                // database may not exist yet.
                modiDB.TesteConexao("master");
                modiDB.CriaStrConexao("master");
                DialogResult result;
                string databaseName = modiDB.PegaCampo("", "Name", "", "", "SELECT name FROM sys.databases Where name = '" + (aplic.BancoDados ?? string.Empty).Replace("'", "''") + "'", "Cod");
                // An empty name means the database is missing. The user must agree to have the web
                // service create it, or the update aborts.
                if (string.IsNullOrEmpty(databaseName))
                {
                    result = MessageBox.Show("Banco de dados não foi encontrado. Deseja criá-lo?", "Atenção!", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        criarBanco = true;
                    }
                    else
                    {
                        throw new RegraDeNegocioException("Não é possível proceguir com a atualização, sem ter uma base de dados criada.");                        
                    }
                }

                // From here modiDB points at the application database, which is used for the
                // backup and for the later serial and version writes.
                modiDB.CriaStrConexao(aplic.BancoDados);

                bool fazerBackup = false;
                if (SolicitarBackupBancoUsuario)
                {
                    result = MessageBox.Show("Backup realizado dia " + FormatHelper.DataHora(aplic.DataBackupDB) + ". Deseja fazer o backup novamente?", "Atenção!", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes) fazerBackup = true;
                }

                bool copiarArquivos = false;
                // copiarArquivos true means a fresh install: the whole package is copied first and
                // a connection file is written. False means an update: only the database-update
                // DLLs are swapped first, and the full copy waits until the web service succeeds.
                DirectoryInfo dirDestino = new DirectoryInfo(aplic.LocalSistema);
                if (!dirDestino.Exists)
                {
                    result = MessageBox.Show("Diretório (" + aplic.LocalSistema + ") da aplicação não foi encontrado. Deseja criar o diretório e fazer a instalação do sistema?", "Atenção!", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        copiarArquivos = true;
                    }
                    else
                    {
                        throw new RegraDeNegocioException("Não é possível proceguir com a atualização. Diretório do sistema esta vazio.");
                    }
                }
                else
                {
                    // A folder counts as empty only when it has neither files nor subfolders.
                    if (dirDestino.GetFiles().Count() == 0 && dirDestino.GetDirectories().Count() == 0)
                    {
                        result = MessageBox.Show("Diretório da aplicação esta vazio. Deseja fazer a instalação do sistema?", "Atenção!", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if (result == DialogResult.Yes)
                        { 
                            copiarArquivos = true;
                        }
                        else
                        {
                            throw new RegraDeNegocioException("Não é possível proceguir com a atualização. Diretório do sistema esta vazio.");
                        }
                    }
                }

                if (!string.IsNullOrEmpty(UrlVersao))
                {
                    // Here the version is between the first '[' and the first ']'. In
                    // "…/ZDK[3.4.2].zip" that is "3.4.2", while "…/ZDK[].zip" yields an empty
                    // string and stops with the no-new-version message.
                    versao = UrlVersao.Substring(UrlVersao.IndexOf('[') + 1, UrlVersao.IndexOf(']') - UrlVersao.IndexOf('[') - 1);
                    if (string.IsNullOrEmpty(versao))
                    {
                        this.msn.Text = "Não há novas versões disponíveis para o sistema " + aplic.Descricao;
                        Application.DoEvents();
                        throw new RegraDeNegocioException(this.msn.Text);
                    }

                    this.msn.Text = "Efetuando download da versão: " + versao;
                    Application.DoEvents();

                    using frmDownloadFile frmDownload = new frmDownloadFile(UrlVersao, "", "", "", "", "");
                    frmDownload.ShowDialog();
                    if (frmDownload.DialogResult != DialogResult.OK) throw new RegraDeNegocioException(frmDownload.MensagemRetorno);

                    // The path assumes the download is saved under its URL file name in the
                    // Download folder of the base directory.
                    arquivoVersao = Path.GetFileName(UrlVersao);
                    arquivoVersao = diretorioDownload + arquivoVersao;
                }
                //Forçar Atualizacao
                if (!string.IsNullOrEmpty(ArquivoLocal))
                {
                    arquivoVersao = Path.GetFileName(ArquivoLocal);
                    // The local file name must carry the version in brackets the same way, e.g.
                    // "ZDK[3.4.2].zip" gives "3.4.2".
                    versao = arquivoVersao.Substring(arquivoVersao.IndexOf('[') + 1, arquivoVersao.IndexOf(']') - arquivoVersao.IndexOf('[') - 1);
                    if (string.IsNullOrEmpty(versao))
                    {
                        this.msn.Text = "Não há novas versões disponíveis para o sistema " + aplic.Descricao;
                        Application.DoEvents();
                        throw new RegraDeNegocioException(this.msn.Text);
                    }

                    arquivoVersao = ArquivoLocal;
                }

                this.msn.Text = "Descompactando versão: " + versao;
                Application.DoEvents();

                // Temp is always recreated empty so files from an earlier package cannot mix with
                // this one; all later copies read from Temp.
                if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Temp"))
                {
                    Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\Temp");
                }
                else
                {
                    Directory.Delete(AppDomain.CurrentDomain.BaseDirectory + "\\Temp", true);
                    Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\Temp");
                }

                // Extraction goes through Arquivo, which shares the status label.
                arquivo.Descompacta(arquivoVersao, AppDomain.CurrentDomain.BaseDirectory + "\\Temp");

                // No backup is taken when the database is about to be created.
                if (fazerBackup && !criarBanco)
                {
                    this.msn.Text = "Realizando Backup do banco de Dados: " + aplic.BancoDados;
                    Application.DoEvents();
                    bancoDados.GeraBackup(aplic, false);
                }

                if (copiarArquivos)
                {
                    CopiaArquivosVersao(AppDomain.CurrentDomain.BaseDirectory + "\\Temp\\", aplic.LocalSistema);
                    CriarArquivoConexaoBanco(aplic);
                }
                else
                {
                    this.msn.Text = "Copiando arquivo da versão do Banco de Dados " + aplic.BancoDados;
                    Application.DoEvents();

                    string nomeArquivo;

                    // Only DLLs already present in the target Bin whose names end in
                    // AtualizacaoDataBase.dll are deleted and then recopied from Temp\Bin by the
                    // same names. A DLL that exists only in the package arrives later with the
                    // full copy.
                    string[] arquivos = Directory.GetFiles(aplic.LocalSistema + "\\Bin", "*AtualizacaoDataBase.dll");
                    foreach (string arquivo in arquivos)
                    {
                        if (System.IO.File.Exists(arquivo)) System.IO.File.Delete(arquivo);
                    }

                    //Caso ZDK, verifica se o Conn já foi atualizado
                    if (aplic.CodAplicativo == 1)
                    {
                        // For application code 1 with conn.webinfo present, the Ren9ve.Util DLLs
                        // in Bin are replaced the same way. Each name found in the target must
                        // also exist in Temp\Bin or File.Copy throws.
                        if (File.Exists(aplic.LocalSistema + "\\conn.webinfo"))
                        {
                            string[] dlls1 = Directory.GetFiles(aplic.LocalSistema + "\\Bin", "*Ren9ve.Util.dll");
                            foreach (string arquivo in dlls1)
                            {
                                if (System.IO.File.Exists(arquivo)) System.IO.File.Delete(arquivo);
                            }

                            Thread.Sleep(5000);
                            foreach (string arquivo in dlls1)
                            {
                                nomeArquivo = Path.GetFileName(arquivo);
                                File.Copy(AppDomain.CurrentDomain.BaseDirectory + "\\Temp\\Bin\\" + nomeArquivo, aplic.LocalSistema + "\\Bin\\" + nomeArquivo, true);
                            }
                        }
                    }

                    Thread.Sleep(5000);
                    foreach (string arquivo in arquivos)
                    {
                        nomeArquivo = Path.GetFileName(arquivo);
                        File.Copy(AppDomain.CurrentDomain.BaseDirectory + "\\Temp\\Bin\\" + nomeArquivo, aplic.LocalSistema + "\\Bin\\" + nomeArquivo, true);
                    }
                }

                Thread.Sleep(5000);
                this.msn.Text = "Atualizando Banco de Dados " + aplic.BancoDados;
                Application.DoEvents();

                //Variavel para marcar a InvokeMethod da primeira versao do ws
                bool webserviceAtualizacaoInvokeMethod = false;
                //Atualizar Base de Dados
                if (!string.IsNullOrEmpty(aplic.URLWebServiceAtualizacao))
                {
                    try
                    {
                        // Plain HTTP binding with a one-hour operation timeout, since creating or
                        // updating a database can run long.
                        BasicHttpBinding basicHttpBinding = new BasicHttpBinding();
                        EndpointAddress endpointAddress = new EndpointAddress(new Uri(aplic.URLWebServiceAtualizacao));
                        WS_AtualizacaoSoapClient soapClient = new WS_AtualizacaoSoapClient(basicHttpBinding, endpointAddress);
                        soapClient.InnerChannel.OperationTimeout = new TimeSpan(1, 0, 0);
                        Authentication auth = new Authentication();
                        auth.UserName = "usuario.exemplo";
                        auth.Password = "<SENHA_WEBSERVICE>";

                        string retorno;

                        // The versioned methods (CriarBancoDadosNew, AtualizarNew) are tried
                        // first. Any exception from them falls back to the older unversioned
                        // methods and sets the flag, so the version is later written to the
                        // database by this class instead.
                        if (criarBanco)
                        {
                            try
                            {
                                retorno = soapClient.CriarBancoDadosNew(auth, aplic.BancoDados, versao);
                                webserviceAtualizacaoInvokeMethod = false;
                            }
                            catch (Exception)
                            {
                                webserviceAtualizacaoInvokeMethod = true;
                                //Compatibilidade com Webservice antigo
                                retorno = soapClient.CriarBancoDados(auth, aplic.BancoDados);
                            }
                        }
                        else
                        {
                            try
                            {
                                retorno = soapClient.AtualizarNew(auth, versao);
                                webserviceAtualizacaoInvokeMethod = false;
                            }
                            catch (Exception)
                            {
                                webserviceAtualizacaoInvokeMethod = true;
                                //Compatibilidade com Webservice antigo
                                retorno = soapClient.Atualizar(auth);
                            }
                        }

                        soapClient.Close();
                        // The service reports failure as text; any reply containing "Erro:"
                        // aborts. The outer catch rewraps every error, this one included, keeping
                        // only message and inner exception.
                        if (retorno.Contains("Erro:"))
                        {
                            throw new RegraDeNegocioException(retorno);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new RegraDeNegocioException(ex.Message, ex.InnerException);
                    }
                }
                else
                {
                    throw new RegraDeNegocioException("WebService de Atualização não configurado.");
                }

                // On an update, the full package is copied only after the database step succeeded.
                // On an install the files are already in place, so the serial is written instead
                // so that logins work.
                if (!copiarArquivos)
                {
                    this.msn.Text = "Copiando arquivos do sistema " + aplic.Descricao;
                    Application.DoEvents();
                    CopiaArquivosVersao(AppDomain.CurrentDomain.BaseDirectory + "\\Temp\\", aplic.LocalSistema);
                }
                else
                {
                    //Atualizar o Serial slq para poder fazer o login
                    modiDB.CriaStrConexao(aplic.BancoDados);
                    // The serial is trimmed, and if its first dash-separated part converts to 1000
                    // it is replaced by "1000". For example "1000-AB-7" becomes "1000", while
                    // "2345-XY" is kept as is. Only application code 1 stores it.
                    string serial = aplic.Serial.Trim();
                    string[] codSerial = aplic.Serial.Split('-');
                    //Serial demo
                    if (ConversorHelper.Int(codSerial[0]) == 1000) serial = "1000";
                    //Zdk
                    if (aplic.CodAplicativo == 1) modiDB.ExecutaSQL("Update TAB_ConfiguradorGeral Set Serial = '" + serial.Replace("'", "''") + "'");
                }

                // The version and update time are saved to the local configuration before the
                // database and remote version records are written.
                aplic.VersaoSistema = versao;
                aplic.DataAtualizacao = DateTime.Now;
                Aplicativo.Save();

                //Na versao antiga a atualização das versões estavam na webservice de atualizacao
                if(webserviceAtualizacaoInvokeMethod)
                {
                    if(aplic.CodAplicativo == 1)
                    {
                        modiDB.ExecutaSQL("Update TAB_ConfiguradorGeral Set VersaoAtual = '" + versao.Replace("'", "''") + "'");
                    }
                    else if(aplic.CodAplicativo == 15)
                    {
                        List<string> listSQL = new List<string>();
                        listSQL.Add("Insert Into TAB_Versao (DataAtualizacao, Versao) Values(GETDATE(), '" + versao.Replace("'", "''") + "')");
                        listSQL.Add("Update TAB_ConfiguradorGeral Set VersaoAtual = '" + versao.Replace("'", "''") + "'");
                        modiDB.VariasEtapasSQL(listSQL);
                    }
                }

                //Atualizar Versões
                Servicos.AtualizaVersao _versao = new Servicos.AtualizaVersao();
                // Reports client, serial and new version through the versions service.
                _versao.Atualizar(aplic.CodCliente, aplic.Serial, versao);

                // When ArquivoLocal was used, arquivoVersao is that local path, so its suffix
                // still decides which files in Download are removed.
                ExcluiArquivosVersaoAnteriores(diretorioDownload, arquivoVersao);

                this.msn.Text = "Atualização do Sistema " + aplic.Descricao + ". Concluída com Sucesso!";
                Application.DoEvents();
            }
            catch (RegraDeNegocioException ex)
            {
                LogHelper.Salvar("Atualização de Sistema", ex);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
            catch (Exception ex)
            {
                LogHelper.Salvar("Atualização de Sistema", ex);
                throw new RegraDeNegocioException(ex.Message, ex.InnerException);
            }
        }

        //Exclui apenas o backup, o dump fica de todas as versões realizadas para caso a atualização falhe possa fazer o backup
        private void ExcluiArquivosVersaoAnteriores(string diretorioDownload, string arquivoVersao)
        {
            // Does nothing unless the configuration asks to keep only the latest package.
            if (!Configuracao.ManterApenasUltimoBackupBancoDados) return;
            try
            {
                // The suffix after the first ']' becomes the search pattern. For
                // "…\Download\ZDK[3.4.2].zip" the pattern is "*.zip", and every matching file
                // whose name does not contain "ZDK[3.4.2].zip" is deleted. Errors are swallowed so
                // this cleanup never stops an update.
                string extensaoDumpBackup = arquivoVersao.Substring(arquivoVersao.IndexOf(']') + 1);
                //Procura apenas por backup
                string[] files = Directory.GetFiles(diretorioDownload, "*" + extensaoDumpBackup);
                if (files != null && files.Length > 0)
                {
                    string dumpAtualClient = Path.GetFileName(arquivoVersao);
                    foreach (string file in files)
                    {
                        //Caso seja diferente do dump atual, pode exclui-lo
                        if (!Path.GetFileName(file).Contains(dumpAtualClient))
                        {
                            File.Delete(file);
                        }
                    }
                }
            }
            catch (Exception)
            { }

        }

        /// <summary>
        /// diretorioOrigem must end with a backslash because names are appended directly.
        /// Subfolders are copied recursively, then top-level files, overwriting files of the same
        /// name. Destination files absent from the package are left in place.
        /// </summary>
        private void CopiaArquivosVersao(string diretorioOrigem, string diretorioDestino)
        {
            try
            {
                DirectoryInfo dirOrigem = new DirectoryInfo(diretorioOrigem);
                foreach (var dir in dirOrigem.GetDirectories())
                {
                    CriarDiretorios(diretorioOrigem + dir.Name + @"\", Path.Combine(diretorioDestino, dir.Name) + @"\");
                }

                foreach (var file in dirOrigem.GetFiles())
                {
                    File.Copy(diretorioOrigem + file.Name, Path.Combine(diretorioDestino, file.Name), true);
                }
            }
            catch (Exception ex)
            {
                throw new RegraDeNegocioException("Erro copiando arquivos. " + ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Both paths must end with a backslash. The destination folder is created if needed before
        /// its subfolders are recursed and its files are copied with overwrite. Failures at each
        /// level are wrapped in RegraDeNegocioException.
        /// </summary>
        private void CriarDiretorios(string DirOrigem, string DirDestino)
        {
            try
            {
                if (!Directory.Exists(DirDestino))
                    Directory.CreateDirectory(DirDestino);

                DirectoryInfo dirOrigem = new DirectoryInfo(DirOrigem);
                foreach (var dir in dirOrigem.GetDirectories())
                {
                    CriarDiretorios(DirOrigem + dir.Name + @"\", DirDestino + dir.Name + @"\");
                }

                foreach (var file in dirOrigem.GetFiles())
                {
                    File.Copy(DirOrigem + file.Name, DirDestino + file.Name, true);
                }
            }
            catch (Exception ex)
            {
                throw new RegraDeNegocioException("Erro copiando arquivos. " + ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Writes the connection settings the installed system needs, in a format chosen by
        /// application code: conn.webinfo XML for code 1, or a Connection object for code 15. Any
        /// other code gets no file.
        /// </summary>
        private void CriarArquivoConexaoBanco(Entidades.Aplic aplic)
        {
            if(aplic.CodAplicativo == 1)
            {
                string serial = aplic.Serial.Trim();
                string[] codSerial = aplic.Serial.Split('-');
                //Serial demo
                if (ConversorHelper.Int(codSerial[0]) == 1000) serial = "1000";

                //Zdk
                DataSet ds = new DataSet();
                // A single-row table with eight columns named "0" to "7", filled by position:
                // server, database, audit database, user, password, two empty values and serial.
                // Each value goes through EncryptText before DataSet.WriteXml saves it as
                // conn.webinfo in LocalSistema.
                DataTable dt = new DataTable();
                dt.Columns.Add("0");
                dt.Columns.Add("1");
                dt.Columns.Add("2");
                dt.Columns.Add("3");
                dt.Columns.Add("4");
                dt.Columns.Add("5");
                dt.Columns.Add("6");
                dt.Columns.Add("7");
                DataRow dr = dt.NewRow();
                dr[0] = CriptografiaHelper.EncryptText(Configuracao.ServidorSQL);
                dr[1] = CriptografiaHelper.EncryptText(aplic.BancoDados);
                dr[2] = CriptografiaHelper.EncryptText(aplic.BancoDadosAuditoria);
                dr[3] = CriptografiaHelper.EncryptText(Configuracao.UsuarioSQL);
                dr[4] = CriptografiaHelper.EncryptText(Configuracao.SenhaSQL);
                dr[5] = CriptografiaHelper.EncryptText(string.Empty);
                dr[6] = CriptografiaHelper.EncryptText(string.Empty);
                dr[7] = CriptografiaHelper.EncryptText(serial);
                dt.Rows.Add(dr);
                ds.Tables.Add(dt);
                ds.WriteXml(string.Format(@"{0}\conn.webinfo", aplic.LocalSistema));
            }
            else if (aplic.CodAplicativo == 15)
            {
                //ORNA
                Connection conn = new Connection();
                // Writes one database entry with Cod 1, no audit database and automatic routines
                // off, alongside the shared SQL server and credentials.
                conn.DiretorioConn = aplic.LocalSistema;
                conn.Server = Configuracao.ServidorSQL;
                conn.User = Configuracao.UsuarioSQL;
                conn.Password = Configuracao.SenhaSQL;
                conn.DataBase = new System.Collections.Generic.List<DataBase>();
                conn.DataBase.Add(new DataBase() { Cod = 1, CodigoCliente = aplic.CodCliente, DataBaseName = aplic.BancoDados, DataBaseAuditName = string.Empty, Serial = aplic.Serial , UtilizarRotinasAutomaticas = false });
                conn.Write();
            }
        }
    }
}
