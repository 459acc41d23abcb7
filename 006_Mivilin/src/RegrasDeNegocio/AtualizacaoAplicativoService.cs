  /*
   * Updates an installed application and its remote release-password server: it resolves the
   * target version, unpacks the package into a Temp folder under the base directory, copies files
   * into the install directory and brings the database up to date. AtualizarAplicativo is the
   * entry point; it asks the user through message boxes before creating a database, backing up or
   * installing, then either lets the application migrate itself (TestaComunicacaoSistema) or calls
   * the SOAP update service (AtualizarBancoDados). It then records the version and chains into
   * AtualizarServidorSenhaRemotaOnline. Failures are logged and rethrown as
   * RegraDeNegocioException.
   */
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text.RegularExpressions;
  using Ren9ve.Util.Forms.Menssagens;
  using Mivilin.WS_Atualizacao;
  using System.IO;
  using System.ServiceModel;
  using System.Threading.Tasks;
  using System.Windows.Forms;
  using Mivilin.RegrasDeNegocio.Interfaces;
  using Mivilin.UtilMivilin;
  using Evvavex.Http.Services;
  using Evvavex.Http.Models;
  using Mivilin.Infraestrutura.Repositorio;
  using Mivilin.Infraestrutura.ServicosExternos.Portal.AtualizaVersao.Interfaces;
  using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Interfaces;
  using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Model;
  using Evvavex.Util;
  
  namespace Mivilin.RegrasDeNegocio
  {
      public class AtualizacaoAplicativoService : IAtualizacaoAplicativoService
      {
          /// <summary>
          /// Shared, mutable database handle; each method that uses it builds a new MOD_DB for the
          /// application's server and database first, so no state carries over between calls.
          /// </summary>
          private MOD_DB _modiDB;
          /// <summary>
          /// Used only by TestaComunicacaoSistema to call the application's communication-test
          /// endpoint.
          /// </summary>
          private readonly HttpClientService _httpClient;
          private readonly ILogService _logService;
          private readonly IConfiguracaoManager _configuracaoManager;
          private readonly IAplicativoManager _aplicativoManager;
          private readonly IAplicativoSenhaRemotaManager _aplicativoSenhaRemotaManager;
          private readonly IArquivoService _arquivoService;
          private readonly IBackupDbService _backupDbService;
          private readonly IVerificaVersaoService _verificaVersaoService;
          private readonly IAtualizacaoVersaoService _atualizacaoVersaoService;
          private readonly IInstalacaoService _instalacaoService;
          private readonly IDownloadService _downloadService;
  
          /// <summary>
          /// Stores the injected collaborators; no validation is done here, so a null dependency
          /// only fails when the method that needs it runs.
          /// </summary>
          public AtualizacaoAplicativoService(HttpClientService httpClient, ILogService logService, IConfiguracaoManager configuracaoManager, IAplicativoManager aplicativoManager, IAplicativoSenhaRemotaManager aplicativoSenhaRemotaManager, IArquivoService arquivoService, IBackupDbService backupDbService, IVerificaVersaoService verificaVersaoService, IAtualizacaoVersaoService atualizacaoVersaoService, IInstalacaoService instalacaoService, IDownloadService downloadService)
          {
              _httpClient = httpClient;
              _logService = logService;
              _configuracaoManager = configuracaoManager;
              _aplicativoManager = aplicativoManager;
              _aplicativoSenhaRemotaManager = aplicativoSenhaRemotaManager;
              _arquivoService = arquivoService;
              _backupDbService = backupDbService;
              _verificaVersaoService = verificaVersaoService;
              _atualizacaoVersaoService = atualizacaoVersaoService;
              _instalacaoService = instalacaoService;
              _downloadService = downloadService;
          }
  
          /// <summary>
          /// Either versaoAtualizar (a portal version, downloaded if not cached) or ArquivoLocal (a
          /// package already on disk whose name holds the version in brackets) supplies the
          /// package; versaoAtualizar wins when both are given. owner parents only the backup
          /// prompt; the other prompts have no owner.
          /// </summary>
          public async Task AtualizarAplicativo(
              int cod,
              VersaoAtualizar versaoAtualizar,
              bool solicitarBackupBancoUsuario,
              MotivoAtualizacao motivoAtualizacao,
              string ArquivoLocal = "",
              IWin32Window owner = null
          )
          {
              try
              {
                  // Every failure inside this try, including the user answering No to a prompt,
                  // ends in one of the catch blocks below, which log it to a file before
                  // rethrowing.
                  var aplicativo = await _aplicativoManager.BuscarPorCodAsync(cod);
                  if (aplicativo == null)
                      throw new RegraDeNegocioException(
                          "Aplicativo não encontrado, revise as configurações");
  
                  _logService.MostrarLog("Iniciando atualização do sistema: " + aplicativo.Descricao);
  
                  //Realizando atualização do sistema
                  string versao = string.Empty;
                  string arquivoVersao = string.Empty;
                  // Downloaded packages live in the shared download directory, so a package
                  // fetched earlier is reused instead of downloaded again.
                  string diretorioDownload = FilePaths.DiretorioDownload;
                  string diretorioTemp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp");
                  bool criarBancoDados = false;
  
                  // Built with an empty second argument instead of aplicativo.BancoDados because
                  // the database may not exist yet; the connection test throws if the server
                  // itself cannot be reached.
                  var modiDB = new MOD_DB(aplicativo.ConfiguracaoServicoBanco, string.Empty);
                  await modiDB.TesteConexao();
                  // Looks the configured database up in sys.databases; single quotes in the name
                  // are doubled so the name stays inside the SQL literal. An empty result means
                  // the database is missing.
                  string dbName = await modiDB.PegaCampoAsync("sys.databases", "name",
                      "", $"WHERE name = '{aplicativo.BancoDados?.Replace("'", "''")}'", "", "Cod");
                  if (string.IsNullOrEmpty(dbName))
                  {
                      // Answering Yes makes the database update create the database instead of
                      // updating it, and also suppresses the backup later on.
                      var msgResult = MessageBox.Show(
                          "Banco de dados não foi encontrado. Deseja criá-lo?",
                          "Atenção!",
                          MessageBoxButtons.YesNo,
                          MessageBoxIcon.Question);
                      if (msgResult == DialogResult.Yes)
                          criarBancoDados = true;
                      else
                          throw new RegraDeNegocioException(
                              "Não é possível prosseguir com a atualização, sem ter uma base de dados criada.");
                  }
  
                  // The backup is only offered when the caller asks for it; the prompt shows the
                  // date of the last recorded backup.
                  bool RealizaBackupBanco = false;
                  if (solicitarBackupBancoUsuario)
                  {
                      var msgResult = MessageBox.Show(owner,
                          $"Backup realizado dia {FormatHelper.DataHora(aplicativo.DataBackupDB, FormatHelper.FormatHoraMinuto.HoraMinuto)}. Deseja fazer o backup novamente?",
                          "Atenção!",
                          MessageBoxButtons.YesNo,
                          MessageBoxIcon.Question);
                      if (msgResult == DialogResult.Yes)
                          RealizaBackupBanco = true;
                  }
  
                  bool instalarSistema = false;
                  // A missing or completely empty install directory switches the run into install
                  // mode, which later writes the connection file and, on the legacy path, sets the
                  // serial instead of doing a plain copy.
                  if (!Directory.Exists(aplicativo.LocalSistema))
                  {
                      var msgResult = MessageBox.Show(
                          $"Diretório ({aplicativo.LocalSistema}) vazio ou não existe. Deseja instalar?",
                          "Atenção!",
                          MessageBoxButtons.YesNo,
                          MessageBoxIcon.Question);
                      if (msgResult == DialogResult.Yes)
                          instalarSistema = true;
                      else
                          throw new RegraDeNegocioException(
                              "Não é possível prosseguir com a atualização. Diretório do sistema está vazio.");
                  }
                  else
                  {
                      DirectoryInfo dirInfo = new DirectoryInfo(aplicativo.LocalSistema);
                      // Both files and subdirectories are checked, so a directory holding only
                      // empty folders does not count as empty.
                      if (
                          dirInfo.GetFiles().Length == 0 &&
                          dirInfo.GetDirectories().Length == 0
                      )
                      {
                          var msgResult = MessageBox.Show(
                              $"Diretório vazio. Deseja instalar?",
                              "Atenção!",
                              MessageBoxButtons.YesNo,
                              MessageBoxIcon.Question);
                          if (msgResult == DialogResult.Yes)
                              instalarSistema = true;
                          else
                              throw new RegraDeNegocioException(
                                  "Diretório vazio.");
                      }
                  }
  
                  if(versaoAtualizar != null)
                  {
                      arquivoVersao = Path.Combine(diretorioDownload, versaoAtualizar.NomeArquivo);
                      versao = versaoAtualizar.Versao;
                      // The download happens only when the package file is not already in the
                      // download directory; an empty version at that point means the portal has
                      // nothing newer.
                      if (!File.Exists(arquivoVersao))
                      {
                          if (string.IsNullOrEmpty(versao))
                              throw new RegraDeNegocioException($"Não há novas versões disponíveis para {aplicativo.Descricao}");
  
                          _logService.MostrarLog("Efetuando download da versão: " + versao);
                          await _downloadService.DownloadAsync(versaoAtualizar.Url, versaoAtualizar.NomeArquivo);
                      }
                  }   
                  else if(!string.IsNullOrEmpty(ArquivoLocal))
                  {
                      arquivoVersao = ArquivoLocal;
                      string fileName = Path.GetFileName(ArquivoLocal);
                      // The version is the text between the first '[' and the first ']' of the
                      // file name: "app[1.2.3].zip" gives start 3 and end 9, so Substring(4, 5)
                      // yields "1.2.3". A name without a bracket pair leaves versao empty and
                      // aborts.
                      int start = fileName.IndexOf('[');
                      int end = fileName.IndexOf(']');
                      
                      if(start >= 0 && end > start)
                          versao = fileName.Substring(start + 1, end - start - 1);
                      
                      if (string.IsNullOrEmpty(versao))
                          throw new RegraDeNegocioException($"Não foi possível identificar a versão do arquivo local.");
                  }
                  
                  
                  string mensagemLog = "Descompactando versão: " + versao;
                  _logService.MostrarLog(mensagemLog);
                  // The Temp folder is wiped and recreated so files left by an earlier extraction
                  // are not copied into the install directory along with the new package.
                  if(Directory.Exists(diretorioTemp)) 
                      Directory.Delete(diretorioTemp, true);
                  Directory.CreateDirectory(diretorioTemp);
                  await _arquivoService.Descompacta(arquivoVersao, diretorioTemp, mensagemLog);
  
                  // A new database has nothing to back up, so the backup runs only when the user
                  // asked for it and the database already existed.
                  if (RealizaBackupBanco && !criarBancoDados)
                  {
                      _logService.MostrarLog("Realizando Backup do banco de Dados: " + aplicativo.BancoDados);
                      await _backupDbService.GerarBackup(aplicativo.CodCliente, aplicativo.BancoDados, aplicativo.ConfiguracaoServicoBanco);
                  }
  
                  bool sistemaRealizaAtualizacaoBanco = false;
                  // Only a version with exactly seven dot-separated parts is read as a build
                  // timestamp: the first six parts become year, month, day, hour, minute and
                  // second, and the seventh is ignored. Out-of-range parts make the DateTime
                  // constructor throw, which the generic catch wraps.
                  string[] versaoPartes = versao.Split('.');
                  if (versaoPartes.Count() == 7)
                  {
                      var dataVersao = new DateTime(
                          ConversorHelper.Int(versaoPartes[0]),
                          ConversorHelper.Int(versaoPartes[1]),
                          ConversorHelper.Int(versaoPartes[2]),
                          ConversorHelper.Int(versaoPartes[3]),
                          ConversorHelper.Int(versaoPartes[4]),
                          ConversorHelper.Int(versaoPartes[5]));
                      
                      // Builds stamped after this fixed moment take the path where the application
                      // updates its own database; any other version, including one not in seven
                      // parts, takes the legacy web-service path.
                      sistemaRealizaAtualizacaoBanco = dataVersao > new DateTime(2023, 06, 06, 14, 0, 0);
                  }
                  
                  
                  if (sistemaRealizaAtualizacaoBanco)
                  {
                      _logService.MostrarLog("Copiando arquivos do sistema " + aplicativo.Descricao);
                      // On this path the whole package is copied first, because the database
                      // migration is carried out by the newly installed application and not by
                      // this program.
                      await _arquivoService.CopiarArquivos(diretorioTemp, aplicativo.LocalSistema);
                      var binSistema = Path.Combine(aplicativo.LocalSistema, "bin");
                      // The presence of an Evvavex.Trace* file in the installed bin decides
                      // whether the obsolete-file cleanup below is needed.
                      bool temElevolTrace = Directory.Exists(binSistema) && Directory.GetFiles(binSistema, "Evvavex.Trace*").Length > 0;
                      
                      // 'gambiarra': não deve olhar em versão tão específica,
                      // mas como não tem mais como regredir, aí tem que forçar a remoção de arquivos
                      // que estavam inclusos na versão antiga
                      if (!temElevolTrace)
                      {
                          _logService.MostrarLog("Removendo arquivos obsoletos do bin " + aplicativo.Descricao);
                          await _arquivoService.RemoverObsoletos(Path.Combine(diretorioTemp, "bin"), binSistema);
                      }
  
                      // Short pause after copying before the connection file is written and the
                      // application is called.
                      await Task.Delay(2000).ConfigureAwait(false);
  
                      if (instalarSistema)
                      {
                          //Gerando arquivo de conexão com o banco.
                          await _aplicativoManager.CriarArquivoConexaoBancoAsync(aplicativo);
                      }
                      
                      // caso seja instalação, não será mais 
                      // possível rodar a instalação de migrations "por baixo dos panos"
                      await TestaComunicacaoSistema(aplicativo);
                  }
                  else
                  {
                      // Legacy path: on install the whole package and the connection file are put
                      // in place before the web service creates the database.
                      if (instalarSistema)
                      {
                          await _arquivoService.CopiarArquivos(diretorioTemp, aplicativo.LocalSistema);
                          await _aplicativoManager.CriarArquivoConexaoBancoAsync(aplicativo);
                      }
                      else
                      {
                          //Copiando arquivo Atualização do banco de dados
                          _logService.MostrarLog("Copiando arquivo da versão do Banco de Dados " + aplicativo.BancoDados);
                          string binLocal = Path.Combine(aplicativo.LocalSistema, "Bin");
                          string binTemp = Path.Combine(diretorioTemp, "Bin");
                          
                          //removendo o arquivo existente
                          foreach (string file in Directory.GetFiles(binLocal, "*AtualizacaoDataBase.dll"))
                              File.Delete(file);
                          
                          //Removendo arquivo dll Jalritor.Util
                          foreach (string file in Directory.GetFiles(binLocal, "*Jalritor.Util.dll"))
                              File.Delete(file);
                          
                          // Waits after deleting so the old DLLs are released before the
                          // replacements are copied.
                          System.Threading.Thread.Sleep(3000);
                          
                          //Copia arquivos especificos da atualização do banco de dados para dentro do BIN
                          if(Directory.Exists(binTemp)) {
                              foreach (string file in Directory.GetFiles(binTemp, "*Jalritor.Util.dll"))
                                  File.Copy(file, Path.Combine(binLocal, Path.GetFileName(file)), true);
  
                              foreach (string file in Directory.GetFiles(binTemp, "*AtualizacaoDataBase.dll"))
                                  File.Copy(file, Path.Combine(binLocal, Path.GetFileName(file)), true);
                          }
                      }
                      
                      // dá um tempo para que o OS consiga um "respiro" e libere os arquivos recém copiados
                      System.Threading.Thread.Sleep(5000);
                      
                      //Realizando atualização de banco de dados;
                      await AtualizarBancoDados(aplicativo, versao, criarBancoDados);
                      
                      // The rest of the package is copied only after the database update
                      // succeeded; on install the files were already copied above.
                      if (!instalarSistema)
                      {                    
                          //Copiando arquivos do sistema
                          _logService.MostrarLog("Copiando arquivos do sistema " + aplicativo.Descricao);
                          await _arquivoService.CopiarArquivos(diretorioTemp, aplicativo.LocalSistema);
                      }
                      else
                      {
                          //Atualizando serial do configuradorGeral
                          _modiDB = new MOD_DB(aplicativo.ConfiguracaoServicoBanco, aplicativo.BancoDados);
                          // A serial starting with "1000-" is stored as just "1000"; any other
                          // serial is stored trimmed, with single quotes doubled for the SQL
                          // literal.
                          var serialClean = aplicativo.Serial.Trim().StartsWith("1000-") ? "1000" : aplicativo.Serial.Trim();
                          await _modiDB.ExecutaSQLAsync("Update TAB_ConfiguradorGeral Set Serial = '" + serialClean.Replace("'", "''") + "'");
                      }
                      
                  }
                  
  
                  // The new version is saved locally and then reported to the portal together with
                  // the update reason, only after files and database were both updated.
                  aplicativo.AtualizaVersao(versao);
                  await _aplicativoManager.AtualizarAsync(aplicativo);
  
                  // Reported with the client code and serial so the portal can tie the version to
                  // this installation.
                  await _atualizacaoVersaoService.Atualizar(aplicativo.CodCliente, aplicativo.Serial, versao, motivoAtualizacao);
  
                  //Excluir arquivos da versao anterior
                  _arquivoService.ExcluirVersoesAnteriores(diretorioDownload, arquivoVersao);
                  
                  // ERP installs get post-update housekeeping: WS_CRM.asmx under CRM is removed if
                  // present and the Arquivos\Temp and Arquivos\Envio folders are ensured, since
                  // CreateDirectory does nothing when a folder already exists.
                  if (aplicativo.AplicativoPortal == Aplicativo._ERP)
                  {
                      var wsCrm = Path.Combine(aplicativo.LocalSistema, "CRM", "WS_CRM.asmx");
                      if (File.Exists(wsCrm))
                          File.Delete(wsCrm);
                      
                      var tempArquivos = Path.Combine(aplicativo.LocalSistema, "Arquivos", "Temp");
                      Directory.CreateDirectory(tempArquivos);
                      
                      var envioArquivos = Path.Combine(aplicativo.LocalSistema, "Arquivos", "Envio");
                      Directory.CreateDirectory(envioArquivos);
                  }
                  
  
                  _logService.MostrarLog($"Atualização do Sistema {aplicativo.Descricao}. Concluída com Sucesso!");
  
                  // Called with gerarExcecoes left false, so a failure updating the remote
                  // release-password server is swallowed and does not undo or fail the completed
                  // application update.
                  await AtualizarServidorSenhaRemotaOnline(aplicativo);
              }
              catch (RegraDeNegocioException rex)
              {
                  // Business errors are logged and rethrown with the same message and inner
                  // exception, so callers only ever see RegraDeNegocioException from this method.
                  await _logService.SalvarArquivo("Atualização de Sistema", rex)
                      .ConfigureAwait(false);
                  throw new RegraDeNegocioException(rex.Message, rex.InnerException);
              }
              catch (Exception ex)
              {
                  // Any other exception, including I/O and SOAP faults, is converted to
                  // RegraDeNegocioException after being written to the log file.
                  await _logService.SalvarArquivo("Atualização de Sistema", ex)
                      .ConfigureAwait(false);
                  throw new RegraDeNegocioException(ex.Message, ex.InnerException);
              }
          }
  
          /// <summary>
          /// gerarExcecoes decides whether problems surface: with false every failure, from a
          /// non-ERP application to a failed download, is caught below and the method returns
          /// quietly; with true each becomes a RegraDeNegocioException.
          /// </summary>
          public async Task AtualizarServidorSenhaRemotaOnline(Mivilin.Entidades.Aplicativo aplicativo, bool gerarExcecoes = false)
          {
              try
              {
                  // Only ERP applications have a remote release-password server; other types
                  // return silently unless exceptions were requested.
                  if (aplicativo.AplicativoPortal != Aplicativo._ERP)
                  {
                      if (gerarExcecoes)
                          throw new RegraDeNegocioException("Não é possível atualizar o servidor pois o aplicativo selecionado não é do tipo ERP360.");
  
                      return;
                  }
                      
                  var aplicativoSenhaRemota = await _aplicativoSenhaRemotaManager.BuscarPorCodAplicativoAsync(aplicativo.Cod);
                  if (aplicativoSenhaRemota is null)
                  {
                      if (gerarExcecoes)
                          throw new RegraDeNegocioException("Servidor de liberação remota não configurado.");
  
                      return;
                  }
  
                  _modiDB = new MOD_DB(aplicativo.ConfiguracaoServicoBanco, aplicativo.BancoDados);
                  await _modiDB.TesteConexao();
  
                  // Reads the release-password control mode from the configuration row with Cod 1
                  // of the application's own database, converted with ConversorHelper.Int.
                  var UsarControleSenhaLiberacao = ConversorHelper.Int(await _modiDB.PegaCampoAsync(
                      "TAB_ConfiguradorGeral",
                      "UsarControleSenhaLiberacao",
                      "",
                      "",
                      "SELECT UsarControleSenhaLiberacao FROM TAB_ConfiguradorGeral WHERE Cod = 1",
                      "Cod"));
                  
                  // Only mode 3 leads to an update; any other value is reported as a configuration
                  // error, which is swallowed when gerarExcecoes is false.
                  if (UsarControleSenhaLiberacao == 3)
                  {
                      // Asks the portal for a newer server version than the one recorded for the
                      // remote release-password server.
                      var versaoAtualizar = await _verificaVersaoService.VersaoAtualizar(
                          aplicativo.CodCliente,
                          Aplicativo._ServidorLiberacaoRemota,
                          string.Empty,
                          aplicativoSenhaRemota.Versao);
  
                      if (versaoAtualizar is null)
                          throw new RegraDeNegocioException("Não existe versão disponível para atualizar o servidor de senha remota.");
  
                      // The same gerarExcecoes flag is passed on, so an empty version there is
                      // also silent or fatal in the same way.
                      await AtualizarAplicativoServidorLiberacaoRemota(aplicativoSenhaRemota, versaoAtualizar, gerarExcecoes);
                      _logService.MostrarLog("Servidor de liberação remota atualizado com sucesso.");
                      System.Threading.Thread.Sleep(1000);
                      _logService.MostrarLog("Verificando e instalando ferramentas necessárias para funcionamento do servidor de liberação remota.");
                      // Installs the supporting tools and the Windows service after the files are
                      // in place.
                      _instalacaoService.InstalarFerramentasEServicoWindowsServidorLiberacaoRemota(aplicativoSenhaRemota, "");
                  }
                  else
                  {
                      throw new RegraDeNegocioException("Controle de senha de liberação não está configurado para utilizar senha remota no ERP360.");
                  }
              }
              catch (RegraDeNegocioException rex)
              {
                  if (gerarExcecoes)
                      throw new RegraDeNegocioException(rex.Message);
              }
              catch (Exception ex)
              {
                  if (gerarExcecoes)
                      throw new RegraDeNegocioException(ex.Message);
              }
          }
  
          /// <summary>
          /// Calls the updated application's communication-test endpoint with a one-hour timeout;
          /// for the self-updating builds this call is what lets the application carry out its
          /// database work, so a failure here fails the whole update.
          /// </summary>
          private async Task TestaComunicacaoSistema(Mivilin.Entidades.Aplicativo aplicativo)
          {
              try
              {
                  _logService.MostrarLog("Testando comunicação com o sistema " + aplicativo.Descricao);
  
                  // The site root is derived from the update web-service address by lower-casing
                  // it and stripping the "/webservices" segment and the "ws_atualizacao.asmx" file
                  // name.
                  string baseUrl = aplicativo.URLWebServiceAtualizacao.ToLower()
                      .Replace("/webservices", "")
                      .Replace("ws_atualizacao.asmx", "");
  
                  string apiUrl;
                  // ERP and 1Clic use the v2 route, AppPortal the unversioned one; any other
                  // application type skips the test entirely.
                  switch (aplicativo.AplicativoPortal)
                  {
                      case Aplicativo._ERP:
                      case Aplicativo._1Clic:
                          apiUrl = "api/v2/testecomunicacao";
                          break;
                      case Aplicativo._AppPortal:
                          apiUrl = "api/testecomunicacao";
                          break;
                      default:
                          return;
                  }
                  
  
                  var response = await _httpClient
                      .Request()
                      .WithTimeout(TimeSpan.FromHours(1))
                      .GetAsync<bool>(baseUrl + "/" + apiUrl)
                      .ConfigureAwait(false);
  
                  // A response that is not successful is turned into an exception so the catch
                  // below can format its message.
                  if (!response.Success)
                  {
                      throw new Exception(response.ErrorMessage);
                  }
              }
              catch (Exception ex)
              {
                  // Error responses often carry a whole HTML page; when the message contains a
                  // <title> element, its HTML-decoded text becomes the message shown instead of
                  // the raw markup.
                  string titlePattern = @"<title>(.*?)</title>";
                  Match match = System.Text.RegularExpressions.Regex
                      .Match(ex.Message, titlePattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
  
                  if (match.Success)
                  {
                      string title = System.Web.HttpUtility.HtmlDecode(match.Groups[1].Value);
                      throw new RegraDeNegocioException(title);
                  }
  
                  throw new RegraDeNegocioException(ex.Message, ex.InnerException);
              }
          }
  
          /// <summary>
          /// Creates or updates the database through the SOAP update service at
          /// aplicativo.URLWebServiceAtualizacao; without that address it throws immediately. Any
          /// failure, including a message reporting an error, is rethrown as
          /// RegraDeNegocioException.
          /// </summary>
          public async Task AtualizarBancoDados(Mivilin.Entidades.Aplicativo aplicativo, string versao, bool criarBancoDados)
          {
              if (!string.IsNullOrEmpty(aplicativo.URLWebServiceAtualizacao))
              {
                  _logService.MostrarLog("Atualizando Banco de Dados " + aplicativo.BancoDados);
                  try
                  {
                      bool gravarVersaoBanco = false;
  
                      BasicHttpBinding binding = new BasicHttpBinding();
                      EndpointAddress address = new EndpointAddress(new Uri(aplicativo.URLWebServiceAtualizacao));
                      WS_AtualizacaoSoapClient ws = new WS_AtualizacaoSoapClient(binding, address);
                      // Two-hour operation timeout, because creating or migrating a database can
                      // take far longer than the default.
                      ws.InnerChannel.OperationTimeout = new TimeSpan(2, 0, 0);
  
                      Authentication credencial = new Authentication();
                      credencial.UserName = "<USUARIO_WS_ATUALIZACAO>";
                      credencial.Password = "<SENHA_WS_ATUALIZACAO>";
  
                      string mensagem = null;
                      // Mono's WCF can wait forever when a blocking call is made on the UI thread, so the calls run on a pool thread.
                      await Task.Run(() =>
                      {
                          // Each operation first tries the newer method that receives the version;
                          // if it throws for any reason, the older method without a version is
                          // called and gravarVersaoBanco is set so the version is written to the
                          // database here instead.
                          if (criarBancoDados)
                          {
                              try {
                                  mensagem = ws.CriarBancoDadosNew(credencial, aplicativo.BancoDados, versao);
                                  gravarVersaoBanco = false;
                              } catch (Exception ex) {
                                  gravarVersaoBanco = true;
                                  mensagem = ws.CriarBancoDados(credencial, aplicativo.BancoDados);
                              }
                          }
                          else
                          {
                              try {
                                  mensagem = ws.AtualizarNew(credencial, versao);
                                  gravarVersaoBanco = false;
                              } catch (Exception ex) {
                                  gravarVersaoBanco = true;
                                  mensagem = ws.Atualizar(credencial);
                              }
                          }
                      });
  
  
                      // The service reports failures in its returned text, so any message
                      // containing "Erro:" is treated as a failed update.
                      if (mensagem.Contains("Erro:"))
                      {
                          throw new RegraDeNegocioException(mensagem);
                      }
                      else
                      {
                          // Only after the older service methods ran does this code store the
                          // version itself: ERP updates VersaoAtual, 1Clic also inserts a
                          // TAB_Versao row with the current server time, and other application
                          // types store nothing.
                          if (gravarVersaoBanco)
                          {
                              _modiDB = new MOD_DB(aplicativo.ConfiguracaoServicoBanco, aplicativo.BancoDados);
                              // Single quotes are doubled so the version stays inside the SQL
                              // literals built below.
                              string versaoSql = versao?.Replace("'", "''");
                              if (aplicativo.AplicativoPortal == Aplicativo._ERP)
                              {
                                  await _modiDB.ExecutaSQLAsync("Update TAB_ConfiguradorGeral Set VersaoAtual = '" + versaoSql + "'");
                              }
                              else if (aplicativo.AplicativoPortal == Aplicativo._1Clic) // Loja Virtual
                              {
                                  List<string> sqls = new List<string>();
                                  sqls.Add("Insert Into TAB_Versao (DataAtualizacao, Versao) Values(GETDATE(), '" + versaoSql + "')");
                                  sqls.Add("Update TAB_ConfiguradorGeral Set VersaoAtual = '" + versaoSql + "'");
  
                                  // Both statements go through VariasEtapasSQLAsync together, in
                                  // the listed order.
                                  await _modiDB.VariasEtapasSQLAsync(sqls);
                              }
                          }
                          _logService.MostrarLog($"Atualização do Banco de Dados {aplicativo.Descricao}. Concluída com Sucesso!");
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
          }
  
          /// <summary>
          /// Updates the remote release-password server application in aplicSenhaRemota.Local from
          /// the package described by versaoAtualizar, then records the version in the
          /// remote-server record; it is reached from AtualizarServidorSenhaRemotaOnline with a
          /// non-null versaoAtualizar.
          /// </summary>
          public async Task AtualizarAplicativoServidorLiberacaoRemota(
              Mivilin.Entidades.AplicativoSenhaRemota aplicSenhaRemota,
              VersaoAtualizar versaoAtualizar,
              bool gerarExcecoes = false)
          {
              try
              {
                  // The main application is looked up through the remote server's CodAplicativos
                  // and must exist before anything else happens.
                  var aplicativo = await _aplicativoManager.BuscarPorCodAsync(aplicSenhaRemota.CodAplicativos);
                  if (aplicativo == null)
                      throw new RegraDeNegocioException(
                          "Aplicativo não encontrado, revise as configurações.");
                  if (aplicSenhaRemota == null)
                      throw new RegraDeNegocioException(
                          "Servidor de liberação remota não encontrado, revise as configurações.");
  
                  _logService.MostrarLog("Iniciando atualização do aplicativo de servidor de liberação remota: " + aplicSenhaRemota.Descricao);
  
                  //Realizando atualização do aplicativo do servidor de liberação remota
                  string versao = string.Empty;
                  string arquivoVersao = string.Empty;
                  // Unlike the main update, the download directory is built here from the base
                  // directory plus a Download subfolder.
                  string diretorioDownload = AppDomain.CurrentDomain.BaseDirectory + "\\Download\\";
  
                  var directoryInfoSistema = new DirectoryInfo(aplicSenhaRemota.Local);
                  // Answering Yes to either prompt just continues; unlike the main update there is
                  // no separate install mode, since the copy below creates the files either way.
                  if (!directoryInfoSistema.Exists)
                  {
                      var result = MessageBox.Show(
                          $"Diretório ({aplicSenhaRemota.Local}) da aplicação não foi encontrado. Deseja criar o diretório e fazer a instalação do aplicativo?",
                          "Atenção!",
                          MessageBoxButtons.YesNo,
                          MessageBoxIcon.Question);
                      if (result != DialogResult.Yes)
                          throw new RegraDeNegocioException(
                              "Não é possível prosseguir com a atualização. Diretório do aplicativo está vazio.");
                  }
                  else
                  {
                      if (
                          directoryInfoSistema.GetFiles().Count() == 0 &&
                          directoryInfoSistema.GetDirectories().Count() == 0
                      )
                      {
                          var result = MessageBox.Show(
                          "Diretório da aplicação está vazio. Deseja fazer a instalação do aplicativo?",
                          "Atenção!",
                          MessageBoxButtons.YesNo,
                          MessageBoxIcon.Question);
                          if (result != DialogResult.Yes)
                              throw new RegraDeNegocioException(
                                  "Não é possível prosseguir com a atualização. Diretório do aplicativo está vazio.");
                      }
                  }
  
                  if (versaoAtualizar != null)
                  {
                      versao = versaoAtualizar.Versao;
                      // A blank version means nothing newer exists: with gerarExcecoes it is
                      // logged and thrown, otherwise the method returns without touching the
                      // installed files.
                      if (string.IsNullOrWhiteSpace(versao))
                      {
                          if (gerarExcecoes)
                          {
                              _logService.MostrarLog($"Não há novas versões disponíveis para o aplicativo {aplicSenhaRemota.Descricao}");
                              throw new RegraDeNegocioException($"Não há novas versões disponíveis para o aplicativo {aplicSenhaRemota.Descricao}");
                          }
  
                          return;
                      }
                      
                      _logService.MostrarLog("Efetuando download da versão: " + versao);
                      // The package is always downloaded here, with no check for a copy already in
                      // the download directory.
                      await _downloadService.DownloadAsync(versaoAtualizar.Url, versaoAtualizar.NomeArquivo);
                      arquivoVersao = diretorioDownload + versaoAtualizar.NomeArquivo;
                  }
                  
  
                  string mensagemLog = "Descompactando versão: " + versao;
                  _logService.MostrarLog(mensagemLog);
                  // The Temp folder is recreated empty in both branches so only the new package's
                  // files are copied.
                  if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Temp"))
                  {
                      Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\Temp");
                  }
                  else
                  {
                      Directory.Delete(AppDomain.CurrentDomain.BaseDirectory + "\\Temp", true);
                      Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\Temp");
                  }
                  await _arquivoService.Descompacta(arquivoVersao, AppDomain.CurrentDomain.BaseDirectory + "\\Temp", mensagemLog);
                  
                  _logService.MostrarLog("Copiando arquivos do sistema " + aplicSenhaRemota.Descricao);
                  // The whole extracted package is copied over the remote server's install
                  // directory in one step.
                  await _arquivoService.CopiarArquivos(AppDomain.CurrentDomain.BaseDirectory + "\\Temp\\", aplicSenhaRemota.Local);
  
                  // The version is recorded only after the copy, so a failed copy leaves the
                  // stored version unchanged.
                  aplicSenhaRemota.AtualizaVersao(versao);
                  await _aplicativoSenhaRemotaManager.AtualizarAsync(aplicSenhaRemota);
                  
                  //Excluir arquivos da versao anterior
                  _arquivoService.ExcluirVersoesAnteriores(diretorioDownload, arquivoVersao);
                  
  
                  _logService.MostrarLog($"Atualização do aplicativo {aplicSenhaRemota.Descricao} concluída com sucesso.");
              }
              catch (RegraDeNegocioException rex)
              {
                  // Same logging and rethrow pattern as the main update, under its own log title.
                  await _logService.SalvarArquivo("Atualização de aplicativo de servidor de liberação remota", rex)
                      .ConfigureAwait(false);
                  throw new RegraDeNegocioException(rex.Message, rex.InnerException);
              }
              catch (Exception ex)
              {
                  await _logService.SalvarArquivo("Atualização de aplicativo de servidor de liberação remota", ex)
                      .ConfigureAwait(false);
                  throw new RegraDeNegocioException(ex.Message, ex.InnerException);
              }
          }
      }
  }
