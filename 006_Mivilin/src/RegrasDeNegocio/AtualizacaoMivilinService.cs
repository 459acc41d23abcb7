/*
 * Checks for a newer release and installs it in two passes, switching between the main folder and
 * an Old_Version copy of the program. From the main folder, VerificarAtualizacaoMivilin copies the
 * program into Old_Version, starts it there as MivilinTemp.exe and asks the running instance to
 * exit. That copy sees Old_Version in its own base directory, so it takes the other branch: it
 * downloads the release and unpacks it into the main folder, saves the new version number in the
 * configuration and restarts the main executable through AbreMivilin. A true result means no
 * update was started; false means control is passing to another instance.
 */
using Evvavex.Compression;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.ServicosExternos.Portal.TesteComunicacao.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.VerificaVersao.Model;
using Mivilin.RegrasDeNegocio.Interfaces;
using Mivilin.UtilMivilin;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Mivilin.RegrasDeNegocio
{
	public class AtualizacaoMivilinService : IAtualizacaoMivilinService
	{
		private readonly ILogService _logService;
		private readonly IConfiguracaoManager _configuracaoManager;
		private readonly IArquivoService _arquivoService;
		private readonly IDownloadService _downloadService;
		private readonly ITesteComunicacaoService _testeComunicacaoService;
		private readonly IVerificaVersaoService _verificaVersaoService;

		public AtualizacaoMivilinService(
			ILogService logService,
			IConfiguracaoManager configuracaoManager,
			IArquivoService arquivoService,
			IDownloadService downloadService,
			ITesteComunicacaoService testeComunicacaoService,
			IVerificaVersaoService verificaVersaoService)
		{
			_logService = logService;
			_configuracaoManager = configuracaoManager;
			_arquivoService = arquivoService;
			_downloadService = downloadService;
			_testeComunicacaoService = testeComunicacaoService;
			_verificaVersaoService = verificaVersaoService;
		}

		/// <summary>
		/// Starts the program in the main folder, then exits: called from a timer thread, whose
		/// work ends with the process once Application.Exit lets Main return.
		/// </summary>
		private void AbreMivilin()
		{
			Thread.Sleep(2000);

			Process abreMivilin = new Process();
			abreMivilin.StartInfo.FileName = FilePaths.DiretorioMivilinExe;
			abreMivilin.Start();
			Application.Exit();
		}

		/// <summary>
		/// Returns true, so the caller carries on, when the portal cannot be reached or
		/// VersaoAtualizar returns null; every path that starts an update returns false or throws.
		/// </summary>
		public async Task<bool> VerificarAtualizacaoMivilin()
		{
			if (!await _testeComunicacaoService.Testar())
				return true;

			_logService.MostrarLog("Verificando versão Mivilin...");
			VersaoAtualizar versaoAtualizar = await _verificaVersaoService.VersaoAtualizar(0, Aplicativo._Mivilin, string.Empty, _configuracaoManager.ConfiguracaoAtual.Versao);

			if (versaoAtualizar == null)
				return true;

			// Upper-casing the path lets this check match the Old_Version folder created below,
			// whatever case the path is written in.
			if (AppDomain.CurrentDomain.BaseDirectory.ToUpper().Contains("OLD_VERSION"))
			{
				_logService.MostrarLog("Baixando atualização...");
				await _downloadService.DownloadAsync(versaoAtualizar.Url, versaoAtualizar.NomeArquivo);

				string arquivoVersao = Path.Combine(FilePaths.DiretorioDownload, versaoAtualizar.NomeArquivo);
				await _arquivoService.ExcluirVersoesAnteriores(FilePaths.DiretorioDownload, arquivoVersao);

				_logService.MostrarLog("Descompactando versão...");
				Thread.Sleep(2000);

				try
				{
					new ZipFile_Ionic().DecompressFile(arquivoVersao, FilePaths.DiretorioMivilin);
				}
				catch (Exception ex)
				{
					// On a failed unpack the error is logged and the main executable is started
					// before the exception is raised, so the user gets the installed version back;
					// the configuration keeps its old version number, because the saving lines
					// below are never reached.
					await _logService.SalvarArquivo("Descompactando arquivo da versão", ex).ConfigureAwait(false);
					AbreMivilin();
					throw new RegraDeNegocioException(ex.Message, ex.InnerException);
				}

				_configuracaoManager.ConfiguracaoAtual.AtualizaFlagAvisoRegrasAtualizacaoPreco(false);
				_configuracaoManager.ConfiguracaoAtual.AtualizaVersao(versaoAtualizar.Versao);
				await _configuracaoManager.SalvarConfiguracaoAsync(_configuracaoManager.ConfiguracaoAtual);
				_logService.MostrarLog("Mivilin atualizado...");
				AbreMivilin();

				return false;
			}

			_logService.MostrarLog("Excluindo pasta da versão.");

			// The old copy is deleted with its contents and recreated, so afterwards it holds only
			// the files copied below.
			if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\"))
			{
				Directory.Delete(AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\", true);
			}

			Thread.Sleep(2000);
			_logService.MostrarLog(" Criando pasta da versão.");

			Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\");

			_logService.MostrarLog(" Copiando arquivos da versão.");
			DirectoryInfo dirO = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);

			// Only files at the top of the base directory are copied, because GetFiles does not
			// descend into subfolders, so Old_Version is never copied into itself.
			foreach (FileInfo file in dirO.GetFiles())
			{
				File.Copy(AppDomain.CurrentDomain.BaseDirectory + "\\" + file.Name, AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\" + file.Name, true);
			}

			Thread.Sleep(2000);

			// The executable and its config are duplicated under a new name because a .NET program
			// reads the .exe.config named after its own executable, so MivilinTemp.exe needs
			// MivilinTemp.exe.config.
			File.Copy(AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\Mivilin.exe", AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\MivilinTemp.exe");
			File.Copy(AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\Mivilin.exe.config", AppDomain.CurrentDomain.BaseDirectory + "\\Old_Version\\MivilinTemp.exe.config");

			// Application.Exit only asks the message loops to close and then returns, so the lines
			// after it still run and start the copy.
			Application.Exit();

			Process temp = new Process();
			// Combined, so that under Mono too the copy starts with Old_Version as its folder.
			temp.StartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Old_Version", "MivilinTemp.exe");
			temp.Start();

			return false;
		}
	}
}
