/*
 * Turns the newest finished TFS builds into released versions. For each application build the
 * portal lists, it finds the latest finished build of a definition whose name starts with
 * BuildName. When that build's id is above the one encoded in VersaoAtual, it zips the drop folder
 * and copies the zip to the shared version folder. It then uploads the zip to Dropbox when the
 * credentials allow, reports the new version to the portal, and deletes the local zip and the drop
 * folder.
 */
using Evvavex.Util;
using Ren9ve.Util.Forms.Menssagens;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.Infraestrutura.ServicosExternos.Portal.AplicativoBuild.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.ConfiguradorGeral.Interfaces;
using Mivilin.RegrasDeNegocio.Interfaces;
using Mivilin.UtilMivilin;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    public class DevOpsService : IDevOpsService
    {
        private const String baseDadosTFS = "TFS_Jalritor";
        private readonly ILogService _logService;
        private readonly IAplicativoBuildService _aplicativoBuildService;
        private readonly IConfiguradorGeralService _configuradorGeralService;
        private readonly IArquivoService _arquivoService;
        private readonly IConfiguracaoServicoBancoManager _configuracaoServicoBancoManager;
        /// <summary>
        /// Builds a Dropbox service for a client code; it is called here only with 0.
        /// </summary>
        private readonly Func<int, IDropboxService> _dropboxFactory;

        public DevOpsService(
            ILogService logService,
            IAplicativoBuildService aplicativoBuildService,
            IConfiguradorGeralService configuradorGeralService,
            IArquivoService arquivoService,
            IConfiguracaoServicoBancoManager configuracaoServicoBancoManager,
            Func<int, IDropboxService> dropboxFactory)
        {
            _logService = logService;
            _aplicativoBuildService = aplicativoBuildService;
            _configuradorGeralService = configuradorGeralService;
            _arquivoService = arquivoService;
            _configuracaoServicoBancoManager = configuracaoServicoBancoManager;
            _dropboxFactory = dropboxFactory;
        }

        /// <summary>
        /// The worker calls this only while GeraVersaoTFS is on. The build database is read on the
        /// first SQL server entry of ConfiguracaoServicoBanco.xml.
        /// </summary>
        public async Task MonitorarDevOpsAsync()
        {
            _logService.MostrarLog("Verificando TFS...");
            var AplicativoVersaoBuild = await _aplicativoBuildService.Buscar();
            var servidor = (await _configuracaoServicoBancoManager.BuscarTodosAsync()).FirstOrDefault();
            // Nothing is done, and the portal's general configuration is not fetched, unless the
            // portal lists an application build and a SQL server entry exists.
            if (AplicativoVersaoBuild.Count() > 0 && servidor != null)
            {
                // One connection object serves every build in the loop.
                var modiDB = new MOD_DB(servidor, baseDadosTFS);
                var configGeralPortal = await _configuradorGeralService.Buscar();
                // Credentials are loaded before the loop because DropboxCredencial is read later
                // to decide whether to upload, and its token is used by each Dropbox call.
                var dropbox = _dropboxFactory(0);
                await dropbox.CarregarCredenciais();

                String consulta;
                DataTable tabela;
                String localDropBuildsTFS;
                String localDropBuildsTFSVersao;
                String versaoBuild;
                int numVersaoBuildCorrente;
                int numVersaoBuildTFS;
                // The local staging folder for the zip is wiped and recreated for each build that
                // gets packaged.
                String diretorioVersoesLocal = FilePaths.DiretorioVersao;

                foreach (var g in AplicativoVersaoBuild)
                {
                    if (String.IsNullOrEmpty(g.BuildName))
                        continue;

                    // The match is by prefix, with quotes doubled, so BuildName "App" also matches
                    // a definition named "AppX". Only the most recently finished, non-deleted
                    // build with status 2 is taken.
                    consulta = @" Select top 1 defi.DefinitionName, build.BuildId, build.BuildNumber " +
                                      " From build.tbl_Build build " +
                                      " inner join build.tbl_definition defi on build.DefinitionId = defi.DefinitionId " +
                                      " where defi.DefinitionName Like '" + g.BuildName.Replace("'", "''") + "%' " +
                                      " and defi.Deleted = 0 " +
                                      " and build.FinishTime Is Not null " +
                                      " And build.Status = 2 " +
                                      " Order By build.FinishTime desc ";

                    tabela = await modiDB.GeraTabelaAsync(consulta);

                    if (tabela.Rows.Count > 0)
                    {
                        versaoBuild = g.VersaoAtual;
                        numVersaoBuildCorrente = 0;

                        // VersaoAtual has the form yyyy.MM.dd.HH.mm.ss.NNNNN that is built below.
                        // Skipping the 20 timestamp characters turns "…ss.00123" into 123. A value
                        // of 20 characters or fewer leaves 0, so any finished TFS build counts as
                        // newer.
                        if (versaoBuild.Length > 20)
                            numVersaoBuildCorrente = ConversorHelper.Int(versaoBuild.Substring(20));

                        numVersaoBuildTFS = ConversorHelper.Int(tabela.Rows[0]["BuildId"].ToString());

                        // Nothing happens unless the TFS build id is strictly greater, so a cycle
                        // with no new build does no work.
                        if (numVersaoBuildCorrente < numVersaoBuildTFS)
                        {
                            localDropBuildsTFS = string.Format(@"\\srv\DropBuilds\{0}", tabela.Rows[0]["DefinitionName"]);
                            // The drop root, BuildNumber and FolderPublished are joined as they
                            // are, with no separator added between them.
                            localDropBuildsTFSVersao = string.Format(@"{0}{1}{2}", localDropBuildsTFS, tabela.Rows[0]["BuildNumber"], g.FolderPublished);

                            // A missing folder skips the build without a message. The portal keeps
                            // its old version and the check repeats next cycle.
                            if (Directory.Exists(localDropBuildsTFSVersao))
                            {
                                if (Directory.Exists(diretorioVersoesLocal))
                                    Directory.Delete(diretorioVersoesLocal, true);

                                String excecoesCompactar = g.ExcecaoCompactarVersao;

                                if (!String.IsNullOrEmpty(excecoesCompactar))
                                    excecoesCompactar += ";";

                                // The exclusions form a semicolon list that always ends with the
                                // two connection files: "log.txt" becomes
                                // "log.txt;conn.webinfo;conn.xml", and an empty value becomes
                                // "conn.webinfo;conn.xml".
                                excecoesCompactar += "conn.webinfo;conn.xml";

                                Directory.CreateDirectory(diretorioVersoesLocal);

                                // The new version is the current timestamp plus the build id
                                // padded to five digits, so build 123 gives "…ss.00123". This is
                                // the same shape that Substring(20) reads back; ids above 99999
                                // simply add digits.
                                versaoBuild = string.Format("{0:yyyy.MM.dd.HH.mm.ss.}", DateTime.Now);
                                versaoBuild += string.Format("{0:00000}", numVersaoBuildTFS);

                                String nomeVersao = string.Format(@"[{0}]{1}.zip", versaoBuild, g.Aplicativo);
                                String localArquivoCompactado = string.Format(@"{0}\{1}", diretorioVersoesLocal, nomeVersao);

                                try
                                {
                                    await _arquivoService.CompactaDiretorio(localDropBuildsTFSVersao, localArquivoCompactado, "Empacotando o Sistema...", excecoesCompactar);
                                }
                                catch (RegraDeNegocioException)
                                {
                                    // A failed zip stops here, before anything is copied,
                                    // published or deleted; the worker logs the error.
                                    throw;
                                }

                                // File.Copy without the overwrite flag throws if a zip of that
                                // name already exists in the shared folder.
                                _logService.MostrarLog("Copiando versão para o servidor...");

                                /*Sobe a versao para server de versoes*/
                                File.Copy(localArquivoCompactado, string.Format(@"{0}\{1}", configGeralPortal.DiretorioVersaoCompartilhada, nomeVersao));

                                // The cloud copy goes to Dropbox, with a shared link, when the
                                // portal's Dropbox credentials say so.
                                string link = string.Empty;
                                // Only a RegraDeNegocioException from Dropbox is swallowed here.
                                // In that case the link stays empty and the portal is still
                                // updated. Other exception types escape.
                                try
                                {
                                    /*Sobe a versao para a nuvem*/
                                    if (dropbox.DropboxCredencial.DropboxEnviarVersao)
                                    {
                                        _logService.MostrarLog("Copiando versão para a nuvem...");
                                        await dropbox.Upload(dropbox.DropboxCredencial.DropboxFolderVersion, localArquivoCompactado);
                                        link = await dropbox.CreateSharedLink(dropbox.DropboxCredencial.DropboxFolderVersion, nomeVersao);
                                    }
                                }
                                catch (RegraDeNegocioException)
                                {
                                }
                                // The portal is updated before the local cleanup, so a failing
                                // update leaves the zip and the drop folder in place.
                                _logService.MostrarLog("Transmitindo Informações da Versão para o Portal...");
                                /* Atualiza o portal com a nova versão  do build*/
                                await _aplicativoBuildService.Atualizar(g.CodAplicativoBuild, versaoBuild, numVersaoBuildTFS, DateTime.Now, link);
                                File.Delete(localArquivoCompactado); /*Exclui o arquivo temporário*/
                                // This deletes the whole definition folder under DropBuilds, with
                                // every build in it, not only the one just packaged.
                                Directory.Delete(localDropBuildsTFS, true); /* O fonte é enviado e excluido da maquina*/

                                _logService.MostrarLog(string.Format("Versão do sistema {0} gerada com cusesso!", g.Aplicativo));
                            }
                        }
                    }
                }
            }
        }
    }
}
