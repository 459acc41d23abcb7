using Jalritor.Util;
using Jalritor.Util.Forms;
using Mivilin.Repositorio;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Mivilin.RegrasDeNegocio
{
    /// <summary>
    /// Scans the build database for builds newer than the version the portal holds for each
    /// application, then zips, publishes and reports each one.
    /// </summary>
    public class TFS
    {
        private Label msn;
        private const String baseDadosTFS = "TFS_Jalritor";
        MOD_DB modiDB;

        /// <summary>
        /// A null label is replaced by a private Label so progress text can always be written
        /// without null checks.
        /// </summary>
        public TFS(ref Label msn)
        {
            if (msn != null)
                this.msn = msn;
            else
                this.msn = new Label();

            modiDB = new MOD_DB();
            modiDB.CriaStrConexao(baseDadosTFS);
        }

        public void Monitorar()
        {
            // Does nothing unless version generation is switched on in the configuration.
            if (!Configuracao.GeraVersaoTFS)
                return;

            msn.Text = "Verificando TFS...";
            // DoEvents lets the form repaint the status text while this long loop runs on the UI
            // thread.
            Application.DoEvents();

            Servicos.AplicativoVersaoPortal servAplicativoVersaoPortal = new Servicos.AplicativoVersaoPortal();
            List<Servicos.AplicativoVersaoPortal.AplicativoVersaoBuild> AplicativoVersaoBuild = servAplicativoVersaoPortal.Buscar();
            // The general portal configuration is only fetched when at least one application is
            // listed.
            if (AplicativoVersaoBuild.Count() > 0)
            {
                Servicos.ConfiguradorGeralPortal servConfGeralPortal = new Servicos.ConfiguradorGeralPortal();
                Servicos.ConfiguradorGeralPortal.ConfGeralPortal configGeralPortal = servConfGeralPortal.Buscar();

                String consulta;
                DataTable tabela;
                String localDropBuildsTFS;
                String localDropBuildsTFSVersao;
                String versaoBuild;
                int numVersaoBuildCorrente;
                int numVersaoBuildTFS;
                String diretorioVersoesLocal = string.Format(@"{0}\Versao", AppDomain.CurrentDomain.BaseDirectory);
                Arquivo arquivo = new Arquivo(ref msn);

                foreach (Servicos.AplicativoVersaoPortal.AplicativoVersaoBuild g in AplicativoVersaoBuild)
                {
                    // Applications without a build name have nothing to match in the build
                    // database and are skipped.
                    if (String.IsNullOrEmpty(g.BuildName))
                        continue;

                    // Quotes are doubled so a build name containing an apostrophe stays inside the
                    // LIKE literal; the trailing % matches any definition starting with the name.
                    // Only finished builds with status 2 count, newest first.
                    consulta = @" Select top 1 defi.DefinitionName, build.BuildId, build.BuildNumber " +
                                      " From build.tbl_Build build " +
                                      " inner join build.tbl_definition defi on build.DefinitionId = defi.DefinitionId " +
                                      " where defi.DefinitionName Like '" + g.BuildName.Replace("'", "''") + "%' " +
                                      " and defi.Deleted = 0 " +
                                      " and build.FinishTime Is Not null " +
                                      " And build.Status = 2 " +
                                      " Order By build.FinishTime desc ";

                    tabela = modiDB.GeraTabela(consulta, "tab");

                    if (tabela.Rows.Count > 0)
                    {
                        versaoBuild = g.VersaoAtual;
                        numVersaoBuildCorrente = 0;

                        // VersaoAtual is built below as "yyyy.MM.dd.HH.mm.ss." (20 characters)
                        // plus the build id, so the text after position 20 is the last published
                        // build id. A shorter or empty value leaves 0, which makes any build
                        // newer.
                        if (versaoBuild.Length > 20)
                            numVersaoBuildCorrente = ConversorHelper.Int(versaoBuild.Substring(20));

                        numVersaoBuildTFS = ConversorHelper.Int(tabela.Rows[0]["BuildId"].ToString());

                        // Only a build id greater than the published one triggers a new package.
                        if (numVersaoBuildCorrente < numVersaoBuildTFS)
                        {
                            localDropBuildsTFS = string.Format(@"\\srv\DropBuilds\{0}", tabela.Rows[0]["DefinitionName"]);
                            // Definition name, build number and published folder are joined with
                            // no separator, so FolderPublished must supply its own leading
                            // backslash.
                            localDropBuildsTFSVersao = string.Format(@"{0}{1}{2}", localDropBuildsTFS, tabela.Rows[0]["BuildNumber"], g.FolderPublished);

                            if (Directory.Exists(localDropBuildsTFSVersao))
                            {
                                // The local Versao folder is emptied first so only the zip of this
                                // build sits there.
                                if (Directory.Exists(diretorioVersoesLocal))
                                    Directory.Delete(diretorioVersoesLocal, true);

                                String excecoesCompactar = g.ExcecaoCompactarVersao;

                                if (!String.IsNullOrEmpty(excecoesCompactar))
                                    excecoesCompactar += ";";

                                // Connection files are always excluded from the zip, appended
                                // after any per-application exceptions separated by ";".
                                excecoesCompactar += "conn.webinfo;conn.xml";

                                Directory.CreateDirectory(diretorioVersoesLocal);

                                // Example: a run at 2:05:09 PM on 3 Jan 2020 for build 4321 gives
                                // "2020.01.03.14.05.09.04321"; the fixed 20-character prefix is
                                // what the Substring(20) above relies on.
                                versaoBuild = string.Format("{0:yyyy.MM.dd.HH.mm.ss.}", DateTime.Now);
                                versaoBuild += string.Format("{0:00000}", numVersaoBuildTFS);

                                String nomeVersao = string.Format(@"[{0}]{1}.zip", versaoBuild, g.Descricao);
                                String localArquivoCompactado = string.Format(@"{0}\{1}", diretorioVersoesLocal, nomeVersao);

                                try
                                {
                                    msn.Text = "Empacotando o Sistema...";
                                    Application.DoEvents();

                                    // A business error while zipping is swallowed and the steps
                                    // below still run.
                                    arquivo.CompactaDiretorio(localDropBuildsTFSVersao, localArquivoCompactado, excecoesCompactar);
                                }
                                catch (Menssagens.RegraDeNegocioException)
                                {
                                }

                                msn.Text = "Copiando versão para o servidor...";
                                Application.DoEvents();

                                /*Sobe a versao para server de versoes*/
                                File.Copy(localArquivoCompactado, string.Format(@"{0}\{1}", configGeralPortal.DiretorioVersaoCompartilhada, nomeVersao));

                                // Pauses three seconds after copying to the shared folder before
                                // the FTP step.
                                System.Threading.Thread.Sleep(3000);

                                try
                                {
                                    /*Sobe a versao para a nuvem*/
                                    if (!String.IsNullOrEmpty(configGeralPortal.EnderecoVersaoNuvemFTP.ToString()))
                                    {
                                        msn.Text = "Copiando versão para a nuvem...";
                                        Application.DoEvents();

                                        arquivo.UploadViaFTP(localArquivoCompactado, string.Format(@"{0}/{1}", configGeralPortal.EnderecoVersaoNuvemFTP, nomeVersao),
                                                                                 configGeralPortal.UsuarioFTPNuvem.ToString(),
                                                                                 configGeralPortal.SenhaFTPNuvem.ToString());

                                        System.Threading.Thread.Sleep(3000);
                                    }
                                }
                                catch (Menssagens.RegraDeNegocioException)
                                {
                                }

                                msn.Text = "Transmitindo Informações da Versão para o Portal...";
                                Application.DoEvents();

                                /* Atualiza o portal com a nova versão  do build*/
                                servAplicativoVersaoPortal.Atualizar(g.Cod, versaoBuild);

                                File.Delete(localArquivoCompactado); /*Exclui o arquivo temporário*/
                                // Deletes the whole drop folder of the definition, not only this
                                // build's folder.
                                Directory.Delete(localDropBuildsTFS, true); /* O fonte é enviado e excluido da maquina*/

                                msn.Text = string.Format("Versão do sistema {0} gerada com cusesso!", g.Descricao);
                                Application.DoEvents();
                            }
                        }
                    }
                }
            }
        }
    }
}
