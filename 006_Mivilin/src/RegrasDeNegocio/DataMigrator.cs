using Evvavex.Util;
using Evvavex.Cryptography.Aes;
using Mivilin.Entidades;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Mivilin.RegrasDeNegocio
{
    /// <summary>
    /// Moves settings from older file and tag formats at startup; every step is skipped when its
    /// target already exists, so running it again does nothing.
    /// </summary>
    public class DataMigrator : IDataMigrator
    {
        private readonly IConfiguracaoManager _configuracaoManager;

        public DataMigrator(IConfiguracaoManager configuracaoManager) { _configuracaoManager = configuracaoManager; }

        /// <summary>
        /// Order matters: the configuration file is migrated before the database settings, and the
        /// tag renames edit files in place.
        /// </summary>
        public async Task RunMigrations()
        {
            await MigrateSingleConfig();
            await MigrateRenomearArquivoConfigBanco();
            MigrateRenomearTagsAplicativosSenhaRemotaRapido();
            MigrateRenomearTagsAplicativosRapido();
            RemoveTempFile();
        }

        /// <summary>
        /// Removes leftover update files and the Old_Version folder; it does nothing while the
        /// process runs as TEMP.EXE, and each delete ignores its own failure so one locked file
        /// doesn't stop the rest.
        /// </summary>
        private void RemoveTempFile()
        {
            string nomeExecutavel = Path.GetFileName(System.Windows.Forms.Application.ExecutablePath);

            if (nomeExecutavel.Equals("TEMP.EXE", StringComparison.OrdinalIgnoreCase))
                return;

            string baseDir = AppDomain.CurrentDomain.BaseDirectory;

            string[] arquivos =
            {
                Path.Combine(baseDir, "MivilinTemp.exe"),
                Path.Combine(baseDir, "MivilinTemp.exe.config"),
                Path.Combine(baseDir, "Ren9ve.Util.API.dll"),
                Path.Combine(baseDir, "Ren9ve.Util.AppPortal.dll"),
                Path.Combine(baseDir, "Ren9ve.Util.dll"),
                Path.Combine(baseDir, "ICSharpCode.SharpZipLib.dll")
            };

            foreach (string arquivo in arquivos)
            {
                try
                {
                    if (File.Exists(arquivo))
                        File.Delete(arquivo);
                }
                catch
                {
                    // ignora falha
                }
            }

            string oldVersionDir = Path.Combine(baseDir, "Old_Version");

            try
            {
                if (Directory.Exists(oldVersionDir))
                    Directory.Delete(oldVersionDir, true);
            }
            catch
            {
                // ignora falha
            }
        }

        /// <summary>
        /// Copies the file into a Backup_Migracao folder beside it before migration; a missing file
        /// is skipped, and a failed copy only prints a warning.
        /// </summary>
        private void FazerBackupArquivo(string caminhoArquivoOriginal)
        {
            if (!File.Exists(caminhoArquivoOriginal)) return;

            try
            {
                string diretorio = Path.GetDirectoryName(caminhoArquivoOriginal);
                string pastaBackup = Path.Combine(diretorio, "Backup_Migracao");
                if (!Directory.Exists(pastaBackup)) Directory.CreateDirectory(pastaBackup);

                string nomeArquivo = Path.GetFileName(caminhoArquivoOriginal);
                string destinoFinal = Path.Combine(pastaBackup, nomeArquivo);

                // O 'true' indica para sobrescrever caso ele seja executado mais de uma vez por engano
                File.Copy(caminhoArquivoOriginal, destinoFinal, true);
            }
            catch (Exception ex)
            {
                // Apenas loga se falhar o backup, mas não para o processo principal
                Console.WriteLine($"[AVISO] Falha ao criar backup de {caminhoArquivoOriginal}: {ex.Message}");
            }
        }

        /// <summary>
        /// Reads the old single-object Config.xml and writes it as a one-item list to
        /// Configuracao.xml, then deletes the old file.
        /// </summary>
        private async Task MigrateSingleConfig()
        {
            string diretorioBase = AppDomain.CurrentDomain.BaseDirectory;
            string arquivoAntigo = Path.Combine(diretorioBase, "Config.xml");
            string arquivoNovo = Path.Combine(diretorioBase, "Configuracao.xml");

            // Se o arquivo já existe (já configurado), não migra de novo do arquivo antigo
            if (File.Exists(arquivoNovo))
                return;

            // Se não existe o antigo, não tem nada para migrar
            if (!File.Exists(arquivoAntigo))
                return;

            FazerBackupArquivo(arquivoAntigo);

            try
            {
                Console.WriteLine("[MIGRAÇÃO] Iniciando migração de Config.xml (Single -> List)...");

                XDocument doc = XDocument.Load(arquivoAntigo);
                XElement root = doc.Element("Config");

                if (root != null)
                {
                    // --- MAPEAMENTO MANUAL ---
                    // Cria a nova entidade pegando os valores do XML antigo
                    Configuracao novaConfig = new Configuracao
                    {
                        SistemasDiasBackup = root.Element("SistemasDiasBackup")?.Value ?? string.Empty,
                        Versao = root.Element("Versao")?.Value ?? string.Empty,

                        // Tratamento de booleanos/nulos se necessário
                        GeraVersaoTFS = ConversorHelper.Bool(root.Element("GeraVersaoTFS")?.Value),
                        MonitoraBackupServidorFTP = ConversorHelper.Bool(root.Element("MonitoraBackupServidorFTP")?.Value)
                    };

                    // An empty or missing backup count leaves the default in place instead of
                    // converting to 0.
                    string numBackup = root.Element("NumeroBackupBancoDados")?.Value;

                    if (!string.IsNullOrEmpty(numBackup))
                        novaConfig.NumeroBackupBancoDados = ConversorHelper.Int(numBackup);

                    string horas = root.Element("HorasManutencalBancoDados")?.Value;

                    novaConfig.HorasManutencalBancoDados = horas;

                    // Cria a lista e adiciona a configuração migrada
                    List<Configuracao> listaConfig = new List<Configuracao> { novaConfig };

                    // The repository is built directly on the new file because the injected one
                    // may point elsewhere or not exist yet.
                    var repoEscrita = new GenericXmlRepository<Configuracao>(arquivoNovo, "ArrayOfConfiguracao");

                    // Salva no formato novo (ArrayOfConfiguracao)
                    await repoEscrita.SalvarAsync(listaConfig);

                    Console.WriteLine("[MIGRAÇÃO] Configuração migrada com sucesso.");
                    // The old file is deleted only after the new file was written, so a failed
                    // write keeps the source for the next start.
                    File.Delete(arquivoAntigo);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"[MIGRAÇÃO] Erro crítico ao migrar Config.xml: {ex.Message}");
            }

            // Tenta carregar como "Single Object" (que é o formato antigo)
            string oldPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.xml");

            // The old file still exists only when the manual mapping failed or its root was not
            // Config; this second attempt deserializes it as a whole object and saves it through
            // the manager.
            if (File.Exists(oldPath))
            {
                try
                {
                    Configuracao singleConfig = UtilMivilin.XmlConverter.DeserializeSingleObject<Configuracao>(oldPath);

                    await _configuracaoManager.SalvarConfiguracaoAsync(singleConfig);

                    Console.WriteLine("[MIGRAÇÃO] Config.xml migrado com sucesso para o formato ArrayOfConfig.");
                }
                catch (InvalidOperationException)
                {
                    // Se der erro aqui, é porque o arquivo já está no formato NOVO (ArrayOfConfig)
                    // Então apenas ignoramos, pois já está tudo certo.
                }
                catch (FileNotFoundException)
                {
                    // Ignora se não achou
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[MIGRAÇÃO] Erro FATAL durante a migração de Config.xml: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Reads each ConfigServicoBanco node from the raw XML, decrypts user and password, and
        /// saves them as a list to ConfiguracaoServicoBanco.xml.
        /// </summary>
        public async Task MigrateRenomearArquivoConfigBanco()
        {
            string diretorioBase = AppDomain.CurrentDomain.BaseDirectory;
            string arquivoAntigo = Path.Combine(diretorioBase, "ConfigServicoBanco.xml");
            string arquivoNovo = Path.Combine(diretorioBase, "ConfiguracaoServicoBanco.xml");

            // 1. Verificações prévias
            if (File.Exists(arquivoNovo)) return; // Já migrado
            if (!File.Exists(arquivoAntigo)) return; // Nada para migrar

            FazerBackupArquivo(arquivoAntigo);

            try
            {
                // 2. Leitura Manual do Arquivo Antigo (O segredo da migração)
                // Não estamos usando o repositório aqui, estamos lendo o XML cru.
                Console.WriteLine("[MIGRAÇÃO] Iniciando leitura manual de ConfigServicoBanco...");

                XDocument doc = XDocument.Load(arquivoAntigo);

                // Pega todos os elementos que parecem configurações
                var nosAntigos = doc.Descendants("ConfigServicoBanco");

                var listaMigrada = new List<ConfiguracaoServicoBanco>();

                foreach (var no in nosAntigos)
                {
                    // CRIAÇÃO DA NOVA ENTIDADE
                    ConfiguracaoServicoBanco novaEntidade = new ConfiguracaoServicoBanco(
                        localBackup: no.Element("LocalBackup")?.Value ?? string.Empty,
                        servidorSQL: no.Element("ServidorSQL")?.Value ?? string.Empty,
                        usuarioSQL: AesHelper.DecryptText(no.Element("UsuarioSQL")?.Value) ?? string.Empty,
                        senhaSQL: AesHelper.DecryptText(no.Element("SenhaSQL")?.Value) ?? string.Empty
                    );

                    // The old code is kept so existing references still match; a missing or
                    // invalid Cod becomes 0.
                    novaEntidade.SetCodigo(ConversorHelper.Int(no.Element("Cod")?.Value ?? string.Empty));

                    listaMigrada.Add(novaEntidade);
                }

                // 3. Salvar no Novo Formato (ArrayOfConfiguracaoServicoBanco)
                if (listaMigrada.Count > 0)
                {
                    // Instancia um repositório temporário apenas para fazer o "Save" no arquivo novo
                    // Note que o construtor aceita o nome do arquivo novo diretamente
                    var repoEscrita = new GenericXmlRepository<ConfiguracaoServicoBanco>(arquivoNovo, "ArrayOfConfiguracaoServicoBanco");

                    // Nothing is written and the old file is kept when no nodes were found.
                    await repoEscrita.SalvarAsync(listaMigrada);

                    // 4. Finalização: Excluir o arquivo antigo
                    File.Delete(arquivoAntigo);
                    Console.WriteLine($"[MIGRAÇÃO] Sucesso! {listaMigrada.Count} registros migrados.");
                }
            }
            catch (Exception ex)
            {
                // Log de erro específico da migração
                Console.WriteLine($"[MIGRAÇÃO] Falha crítica ao migrar manualmente ConfigServicoBanco: {ex.Message}");
                // Não lance o erro para cima se não quiser travar o app principal no startup
            }
        }

        /// <summary>
        /// Renames the old list and item tags by text replacement in place; a file already
        /// containing the new list tag is left unchanged.
        /// </summary>
        public void MigrateRenomearTagsAplicativosSenhaRemotaRapido()
        {
            string diretorioBase = AppDomain.CurrentDomain.BaseDirectory;
            string arquivoNovo = Path.Combine(diretorioBase, "AplicativosSenhaRemota.xml");

            // Verifica existência
            if (!File.Exists(arquivoNovo))
                return;

            try
            {
                // 1. Lê todo o conteúdo do arquivo na memória
                string xmlContent = File.ReadAllText(arquivoNovo);

                // 2. Verifica se já não existe a tag nova (para não fazer desnecessariamente)
                if (xmlContent.Contains("<ArrayOfAplicativoSenhaRemota>"))
                    return;

                // Backup only before a real migration, so a later start keeps the original copy.
                FazerBackupArquivo(arquivoNovo);

                Console.WriteLine("[MIGRAÇÃO] Renomeando tags de AplicativosSenhaRemota (Modo Rápido)...");

                string conteudoCorrigido = xmlContent
                    // --- 1. Correção da Classe Pai (Lista) ---
                    .Replace("<ArrayOfAplicSenhaRemota>", "<ArrayOfAplicativoSenhaRemota>")
                    .Replace("</ArrayOfAplicSenhaRemota>", "</ArrayOfAplicativoSenhaRemota>")
                    .Replace("<ArrayOfAplicSenhaRemota ", "<ArrayOfAplicativoSenhaRemota ") // Fallback para atributos

                    // --- 2. Correção da Classe Filha (Item) ---
                    .Replace("<AplicSenhaRemota>", "<AplicativoSenhaRemota>")
                    .Replace("</AplicSenhaRemota>", "</AplicativoSenhaRemota>");

                // 3. Salva o arquivo corrigido de volta no disco
                File.WriteAllText(arquivoNovo, conteudoCorrigido);

                Console.WriteLine("[MIGRAÇÃO] Concluída.");
            }
            catch (Exception ex)
            {
                // Loga o erro, mas não interrompe as demais migrações
                Console.WriteLine($"Erro na migração rápida AplicativosSenhaRemota:  {ex.Message}");
            }

        }

        /// <summary>
        /// Same text rename for Aplicativos.xml, from Aplic tags to Aplicativo tags.
        /// </summary>
        public void MigrateRenomearTagsAplicativosRapido()
        {
            string diretorioBase = AppDomain.CurrentDomain.BaseDirectory;
            string arquivoNovo = Path.Combine(diretorioBase, "Aplicativos.xml");

            if (!File.Exists(arquivoNovo))
                return;

            try
            {
                string xmlContent = File.ReadAllText(arquivoNovo);

                if (xmlContent.Contains("<ArrayOfAplicativo>"))
                    return;

                // Backup only before a real migration, so a later start keeps the original copy.
                FazerBackupArquivo(arquivoNovo);

                Console.WriteLine("[MIGRAÇÃO] Renomeando tags de Aplicativos (Modo Rápido)...");

                // The item replacements include the angle brackets so that elements whose names
                // merely start with "Aplic" are not touched.
                string conteudoCorrigido = xmlContent
                    .Replace("<ArrayOfAplic>", "<ArrayOfAplicativo>")
                    .Replace("</ArrayOfAplic>", "</ArrayOfAplicativo>")
                    .Replace("<ArrayOfAplic ", "<ArrayOfAplicativo ")
                    .Replace("<Aplic>", "<Aplicativo>")
                    .Replace("</Aplic>", "</Aplicativo>");

                File.WriteAllText(arquivoNovo, conteudoCorrigido);

                Console.WriteLine("[MIGRAÇÃO] Concluída.");
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro na migração rápida: " + ex.Message);
            }

        }
    }
}
