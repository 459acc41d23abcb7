/*
 * Registers client applications, each with its serial, database names and backup hours. It
 * enriches them with their database-server configuration and schedules and runs database backups,
 * index maintenance and connection-file creation. Reads go through the Aplicativo repository and
 * then EnrichAplicativos, which attaches the matching ConfiguracaoServicoBanco that the backup and
 * connection methods depend on. Backups go through GerarArquivoBackupCoreAsync, which validates
 * paths, calls the backup service, stamps the last-run date and persists the entity. The caller
 * then compresses the file, sends it to support or queues a task to do so. Entities are mutated in
 * place and saved back through AtualizarAsync after each state change.
 */
using Evvavex.Util;
using Evvavex.Util.IO;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Intefaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Email.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.HorasBackupLocal.Interfaces;
using Mivilin.Infraestrutura.ServicosExternos.Portal.ManutencaoBanco.Interfaces;
using Mivilin.RegrasDeNegocio.Interfaces;
using Mivilin.UtilMivilin;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    public class AplicativoManager : IAplicativoManager
    {
        /// <summary>
        /// Single store for Aplicativo entities; every persisted change here, including backup
        /// dates and warning flags, ends in a call on this repository.
        /// </summary>
        private readonly IGenericXmlRepository<Entidades.Aplicativo> _repository;
        private readonly IGenericXmlRepository<Entidades.Tarefa> _repositoryTarefa;
        private readonly IConfiguracaoManager _configuracaoManager;
        private readonly IConfiguracaoServicoBancoManager _configuracaoServicoBancoManager;
        private readonly IAplicativoConnManager _aplicativoConnManager;
        private readonly ILogService _logService;
        private readonly IBackupDbService _backupDbService;
        private readonly IArquivoService _arquivoService;
        private readonly ITarefaManager _tarefaManager;
        private readonly IEmailService _emailService;
        private readonly IBackupService _backupService;
        private readonly IHorasBackupLocalService _horasBackupLocalService;
        private readonly IManutencaoBancoService _manutencaoBancoService;

        public AplicativoManager(
            ILogService logService,
            IGenericXmlRepository<Entidades.Aplicativo> repository,
            IGenericXmlRepository<Entidades.Tarefa> repositoryTarefa,
            IConfiguracaoManager configuracaoManager,
            IConfiguracaoServicoBancoManager configuracaoServicoBancoManager,
            IAplicativoConnManager aplicativoConnManager,
            IBackupDbService backupDbService,
            IArquivoService arquivoService,
            ITarefaManager tarefaManager,
            IEmailService emailService,
            IBackupService backupService,
            IHorasBackupLocalService horasBackupLocalService,
            IManutencaoBancoService manutencaoBancoService)
        {
            _logService = logService;
            _repository = repository;
            _repositoryTarefa = repositoryTarefa;
            _configuracaoManager = configuracaoManager;
            _configuracaoServicoBancoManager = configuracaoServicoBancoManager;
            _aplicativoConnManager = aplicativoConnManager;
            _backupDbService = backupDbService;
            _arquivoService = arquivoService;
            _backupService = backupService;
            _tarefaManager = tarefaManager;
            _emailService = emailService;
            _horasBackupLocalService = horasBackupLocalService;
            _manutencaoBancoService = manutencaoBancoService;
        }

        /// <summary>
        /// Returns every stored application with its server configuration attached, so callers can
        /// use ConfiguracaoServicoBanco without a second lookup.
        /// </summary>
        public async Task<List<Entidades.Aplicativo>> BuscarTodosAsync()
        {
            var aplicativos = await _repository.BuscarTodosAsync();
            return await EnrichAplicativos(aplicativos);
        }

        /// <summary>
        /// Returns null when no entity has the code; the enrichment result is ignored because it
        /// mutates the same instance that is returned.
        /// </summary>
        public async Task<Entidades.Aplicativo> BuscarPorCodAsync(int cod)
        {
            var resultado = await _repository.BuscarAsync(a => a.Cod == cod);
            var app = resultado.FirstOrDefault();
            if (app != null) await EnrichAplicativos(new List<Entidades.Aplicativo> { app });
            return app;
        }

        public async Task<List<Entidades.Aplicativo>> BuscarAsync(System.Linq.Expressions.Expression<Func<Entidades.Aplicativo, bool>> filtro)
        {
            var aplicativos = await _repository.BuscarAsync(filtro);
            return await EnrichAplicativos(aplicativos);
        }

        /// <summary>
        /// Loads all server configurations once and matches each application by
        /// CodConfiguracaoServicoBanco, avoiding one lookup per application. An application whose
        /// code matches nothing gets a null configuration, which later makes
        /// GerarArquivoBackupCoreAsync fail with its "Local do backup" error.
        /// </summary>
        private async Task<List<Entidades.Aplicativo>> EnrichAplicativos(List<Entidades.Aplicativo> aplicativos)
        {
            var configsBanco = await _configuracaoServicoBancoManager.BuscarTodosAsync();
            foreach (var app in aplicativos)
            {
                var config = configsBanco.FirstOrDefault(c => c.Cod == app.CodConfiguracaoServicoBanco);
                app.SetConfiguracaoServicoBanco(config);
            }
            return aplicativos;
        }

        /// <summary>
        /// Assigns the next code as the highest existing code plus one, or 1 on an empty store;
        /// with codes 1 and 4 stored, the new entity gets 5. Gaps left by deletions are not reused.
        /// </summary>
        public async Task AdicionarAsync(Entidades.Aplicativo aplicativo)
        {
            var todos = await _repository.BuscarTodosAsync();
            int proximoCod = todos.Any() ? todos.Max(a => a.Cod) + 1 : 1;
            aplicativo.SetCodigo(proximoCod);
            await _repository.AdicionarAsync(aplicativo);
        }

        public async Task AtualizarAsync(Entidades.Aplicativo aplicativo)
        {
            await _repository.AtualizarAsync(aplicativo);
        }

        public async Task ExcluirPorCodAsync(int cod)
        {
            await _repository.ExcluirAsync(cod);
        }

        /// <summary>
        /// Validates the form input, derives client and application codes from the serial, then
        /// updates the entity with code cod or creates a new one. A new entity gets its code from
        /// AdicionarAsync, so cod is only used to find an existing record.
        /// </summary>
        public async Task SalvarAplicativoAsync(int cod, string serial, string descricao, string versao, string localSistema, int codServicoBanco, string bancoDados, string bancoAuditoria, string horasBackup, string urlWebService)
        {
            serial = serial?.Trim();
            descricao = descricao?.Trim();

            if (string.IsNullOrEmpty(serial)) throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Serial não informado.");
            if (string.IsNullOrEmpty(descricao)) throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Descrição do aplicativo não informada.");
            if (string.IsNullOrEmpty(versao)) throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Versão do aplicativo não informada.");
            if (string.IsNullOrEmpty(localSistema)) throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Local do aplicativo não informado.");
            // A trailing backslash is appended, so "C:\Sis" is stored as "C:\Sis\" and later path
            // joins on LocalSistema see a directory.
            if (!localSistema.EndsWith("\\"))
                localSistema += "\\";

            if (string.IsNullOrEmpty(bancoDados)) throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Banco de dados do aplicativo não informado.");

            var servicoBanco = await _configuracaoServicoBancoManager.BuscarPorCodAsync(codServicoBanco);
            if (servicoBanco == null) throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Servidor do banco de dados não informado ou inválido.");

            if (!serial.Contains("-")) throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Serial informado é inválido");
            string[] serialArray = serial.Split('-');
            int codCliente = 0;
            int codAplicativo = 0;

            // Two-part serial: both parts are read directly, so "12-5" gives client 12 and
            // application 5.
            if (serialArray.Length == 2)
            {
                codCliente = ConversorHelper.Int(serialArray[0]);
                codAplicativo = ConversorHelper.Int(serialArray[1]);
            }
            else if (serialArray.Length == 6)
            {
                // Six-part serial: the first part's leading character is dropped to get the
                // client. The second part's first digit divides the rest of that part, so
                // "A123-3015-..." gives client 123, divisor 3 and application 015/3 = 5. The
                // division is integer, and a zero divisor is rejected before it.
                if (serialArray[0].Length < 2 || serialArray[1].Length < 2) throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Serial informado é inválido");
                codCliente = ConversorHelper.Int(serialArray[0].Substring(1));
                int digitoVerificador = ConversorHelper.Int(serialArray[1].Substring(0, 1));
                if (digitoVerificador == 0) throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Serial inválido (DV zero).");
                codAplicativo = ConversorHelper.Int(serialArray[1].Substring(1)) / digitoVerificador;
            }
            else
            {
                throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Serial informado é inválido");
            }

            // Only the ERP application keeps an audit database; for any other application a
            // supplied value is discarded so no audit backup is scheduled for it.
            if (codAplicativo == (int)Aplicativo._ERP)
            {
                if (string.IsNullOrEmpty(bancoAuditoria)) throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Banco de dados da auditoria não informado.");
            }
            else
            {
                bancoAuditoria = string.Empty;
            }

            Entidades.Aplicativo aplicativo = null;
            if (cod > 0)
            {
                aplicativo = await BuscarPorCodAsync(cod);
            }

            if (aplicativo != null)
            {
                aplicativo.Atualiza(codAplicativo, codCliente, serial, descricao, versao, localSistema, codServicoBanco, bancoDados, bancoAuditoria, horasBackup, urlWebService);
                await AtualizarAsync(aplicativo);
            }
            else
            {
                aplicativo = new Entidades.Aplicativo(codAplicativo, codCliente, serial, descricao, versao, localSistema, codServicoBanco, bancoDados, bancoAuditoria, horasBackup, urlWebService);
                await AdicionarAsync(aplicativo);
            }

            // Backup hours are sent to the portal only for a client code other than 1000 and a
            // non-zero application code, checked on the saved entity's values.
            if (aplicativo.CodCliente != 1000 && aplicativo.CodAplicativo != 0)
            {
                await _horasBackupLocalService.Enviar(aplicativo.CodCliente, aplicativo.Serial, aplicativo.HorasBackupBancoDados);
            }
        }

        /// <summary>
        /// Splits the '|'-separated hour list and asks the shared scheduler whether a run is due
        /// since DataBackupDB.
        /// </summary>
        public bool DeveFazerBackup(Entidades.Aplicativo aplicativo)
        {
            return VerificarHorarioBackup(aplicativo.HorasBackupBancoDados.Split('|'), aplicativo.DataBackupDB);
        }

        /// <summary>
        /// An application without an audit database never needs an audit backup. Otherwise it uses
        /// the same hour list as the main backup but its own last-run date.
        /// </summary>
        public bool DeveFazerBackupAuditoria(Entidades.Aplicativo aplicativo)
        {
            if (string.IsNullOrWhiteSpace(aplicativo.BancoDadosAuditoria))
                return false;

            return VerificarHorarioBackup(aplicativo.HorasBackupBancoDados.Split('|'), aplicativo.DataBackupDBAuditoria);
        }

        /// <summary>
        /// The maintenance hours come from the caller rather than the entity; only the last-run
        /// date is per application.
        /// </summary>
        public bool DeveFazerManutencaoIndices(Entidades.Aplicativo aplicativo, string[] horasManutencaoBanco)
        {
            return AgendamentoHelper.DeveExecutarTarefaAgendada(horasManutencaoBanco, aplicativo.DataManutencaoDB, 0, 6);
        }

        /// <summary>
        /// Both backup checks share these scheduler parameters, so changing them alters main and
        /// audit scheduling together.
        /// </summary>
        private bool VerificarHorarioBackup(string[] horasBackup, DateTime ultimaExecucao)
        {
            return AgendamentoHelper.DeveExecutarTarefaAgendada(horasBackup, ultimaExecucao, 48, 6);
        }

        /// <summary>
        /// The maintenance date is stamped and persisted only after the index check and the portal
        /// notice succeed, so a failed run stays due on the next check.
        /// </summary>
        public async Task ExecutarManutencaoIndicesAsync(Entidades.Aplicativo aplicativo)
        {
            try
            {
                await _backupDbService.VerificarIndicesFragmentados(aplicativo);
                if (aplicativo.CodCliente != 1000)
                {
                    await _manutencaoBancoService.ManutencaoRealizada(aplicativo.CodCliente, aplicativo.Serial);
                }
                aplicativo.AtualizaManutencaoDB();
                await AtualizarAsync(aplicativo);
            }
            catch (Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException rex)
            {
                // Business-rule failures are logged and rethrown unchanged, keeping their message
                // for the caller.
                await _logService.SalvarArquivo($"Falha de regra de negócio na manutenção de {aplicativo.BancoDados}", rex).ConfigureAwait(false);
                throw;
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo($"Erro inesperado na manutenção de {aplicativo.BancoDados}", ex).ConfigureAwait(false);
                // Unexpected errors are wrapped so callers see only RegraDeNegocioException, with
                // the original as the inner exception.
                throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException(ex.Message, ex);
            }
        }

        /// <summary>
        /// With neither flag set, the .bak stays on disk and a zip task is queued instead of
        /// compressing now. Forced sending compresses, sends and stamps the support-send date.
        /// Zip-only compresses and, except for client 1000 or application code 0, clears pending
        /// send tasks before sending.
        /// </summary>
        public async Task GerarBackupDBAsync(Entidades.Aplicativo aplicativo, bool forcarEnvioBackupSuporte = false, bool ziparBackupAofazerBackup = false)
        {
            var arquivoBak = await GerarArquivoBackupCoreAsync(aplicativo, aplicativo.BancoDados, () => aplicativo.AtualizaDataBackupDB()).ConfigureAwait(false);
            if (string.IsNullOrEmpty(arquivoBak)) return;

            string pasta = Path.GetDirectoryName(arquivoBak);
            string nomeSemExtensao = Path.GetFileNameWithoutExtension(arquivoBak);
            // The zip sits beside the .bak with the same base name, for example
            // "D:\Bak\erp_01.bak" becomes "D:\Bak\erp_01.zip".
            string arquivoZip = Path.Combine(pasta, nomeSemExtensao + ".zip");

            // Uses the non-short-circuit OR; both operands are plain booleans, so the result is
            // the same as with ||.
            if (forcarEnvioBackupSuporte | ziparBackupAofazerBackup)
            {
                await CompactarBackupAsync(arquivoBak, arquivoZip).ConfigureAwait(false);
                if (forcarEnvioBackupSuporte)
                {
                    await _backupService.EnviarBackupSuporte(aplicativo, arquivoZip, true).ConfigureAwait(false);
                    aplicativo.AtualizaDataBackupDBEnvioSuporte();
                    await AtualizarAsync(aplicativo).ConfigureAwait(false);
                }
                else if (ziparBackupAofazerBackup)
                {
                    if (aplicativo.CodAplicativo != 0 && aplicativo.CodCliente != 1000)
                    {
                        // Pending send tasks are removed before sending directly, so the same
                        // backup is not also sent later by a queued task.
                        await _tarefaManager.RemoverTarefasEnviarBackupSuporteAsync(aplicativo.Cod).ConfigureAwait(false);
                        await _backupService.EnviarBackupSuporte(aplicativo, arquivoZip, false).ConfigureAwait(false);
                    }
                }
            }
            else
            {
                // Earlier send tasks are dropped and a zip task is queued with the .bak path and
                // the current time for later processing.
                await _tarefaManager.RemoverTarefasEnviarBackupSuporteAsync(aplicativo.Cod).ConfigureAwait(false);
                await _tarefaManager.AdicionarTarefaZiparBackupAsync(aplicativo, arquivoBak, DateTime.Now).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The audit backup is always compressed immediately and never sent to support or queued.
        /// </summary>
        public async Task GerarBackupDBAuditoriaAsync(Entidades.Aplicativo aplicativo)
        {
            var arquivoBak = await GerarArquivoBackupCoreAsync(aplicativo, aplicativo.BancoDadosAuditoria, () => aplicativo.AtualizaDataBackupDBAuditoria()).ConfigureAwait(false);
            if (string.IsNullOrEmpty(arquivoBak)) return;

            string pasta = Path.GetDirectoryName(arquivoBak);
            string nomeSemExtensao = Path.GetFileNameWithoutExtension(arquivoBak);
            string arquivoZip = Path.Combine(pasta, nomeSemExtensao + ".zip");

            await CompactarBackupAsync(arquivoBak, arquivoZip).ConfigureAwait(false);
        }

        /// <summary>
        /// atualizarDataAction lets each caller stamp its own last-run date, main or audit, inside
        /// the same validate, back up and persist sequence. The date is stamped only after
        /// GerarBackup returns, so a failed backup leaves the schedule due.
        /// </summary>
        private async Task<string> GerarArquivoBackupCoreAsync(Entidades.Aplicativo aplicativo, string nomeBanco, Action atualizarDataAction)
        {
            try
            {
                // Validation failures are thrown inside the try, so they also pass through the
                // generic catch below and are logged before propagating.
                if (string.IsNullOrEmpty(nomeBanco))
                    throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Banco de dados não informado.");

                if (string.IsNullOrEmpty(aplicativo.ConfiguracaoServicoBanco?.LocalBackup))
                    throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Local do backup não configurado.");

                if (!Directory.Exists(aplicativo.ConfiguracaoServicoBanco.LocalBackup))
                    throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Diretório de backup inexistente.");

                var backupName = await _backupDbService.GerarBackup(aplicativo.CodCliente, nomeBanco, aplicativo.ConfiguracaoServicoBanco).ConfigureAwait(false);
                // Clearing the flag after a successful backup lets the next out-of-space failure
                // send a new warning email.
                aplicativo.SetEnviadoAvisoEspacoInsuficiente(false);

                atualizarDataAction();
                await AtualizarAsync(aplicativo).ConfigureAwait(false);

                return Path.Combine(aplicativo.ConfiguracaoServicoBanco.LocalBackup, backupName);
            }
            catch (SqlException sqlEx) when (sqlEx.Number == 3271 || sqlEx.Number == 1827 || sqlEx.Number == 112)
            {
                await TratarErroEspacoInsuficiente(aplicativo, nomeBanco, sqlEx).ConfigureAwait(false);
                throw sqlEx;
            }
            catch (SqlException sqlEx)
            {
                await _logService.SalvarArquivo($"Erro SQL inesperado ao gerar backup {aplicativo.BancoDados} - Erro {sqlEx.Number} (Cliente {aplicativo.CodCliente})", sqlEx).ConfigureAwait(false);
                throw;
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo($"Erro inesperado ao gerar backup {aplicativo.BancoDados} (Cliente {aplicativo.CodCliente})", ex).ConfigureAwait(false);
                throw;
            }
        }

        /// <summary>
        /// The .bak is deleted only after compression returns and permissions are granted, so the
        /// source is never removed before the zip exists.
        /// </summary>
        private async Task CompactarBackupAsync(string caminhoBak, string caminhoZip)
        {
            var mensagemLog = $"Compactando backup [{Path.GetFileName(caminhoBak)}] ";
            _logService.MostrarLog(mensagemLog);
            await _arquivoService.CompactaArquivo(caminhoBak, caminhoZip, mensagemLog).ConfigureAwait(false);
            FileHelper.GrantModifyPermissionToAllUsers(caminhoZip);
            if (File.Exists(caminhoBak)) File.Delete(caminhoBak);
        }

        /// <summary>
        /// The email goes out only while EnviadoAvisoEspacoInsuficiente is false. Setting it true
        /// after each failure means repeated failures log every time but warn support once, until a
        /// successful backup clears the flag.
        /// </summary>
        private async Task TratarErroEspacoInsuficiente(Entidades.Aplicativo aplicativo, string nomeBanco, SqlException ex)
        {
            if (!aplicativo.EnviadoAvisoEspacoInsuficiente)
            {
                string assunto = "Falha no backup: Espaço em disco insuficiente.";
                var corpo = $"Falha ao realizar o backup do banco {aplicativo.BancoDados}, do cliente {aplicativo.CodCliente}.";
                var config = _configuracaoManager.ConfiguracaoAtual;
                await _emailService.EnviarAsync(aplicativo.CodCliente, aplicativo.Serial, assunto, config.EmailSuporte, config.NomeSuporte, corpo, "", null, null, "").ConfigureAwait(false);
            }
            await _logService.SalvarArquivo($"Erro de espaço insuficiente no disco {nomeBanco} - Erro {ex.Number}", ex).ConfigureAwait(false);
            aplicativo.SetEnviadoAvisoEspacoInsuficiente(true);
            await AtualizarAsync(aplicativo).ConfigureAwait(false);
        }

        /// <summary>
        /// Loads the server configuration lazily when the entity was not enriched, and fails if the
        /// code matches none. It then writes a connection definition with one database entry, Cod
        /// 1, into the application's LocalSistema folder.
        /// </summary>
        public async Task CriarArquivoConexaoBancoAsync(Entidades.Aplicativo aplicativo)
        {
            if (aplicativo.ConfiguracaoServicoBanco == null)
            {
                aplicativo.SetConfiguracaoServicoBanco(
                    await _configuracaoServicoBancoManager.BuscarPorCodAsync(aplicativo.CodConfiguracaoServicoBanco).ConfigureAwait(false)
                );

                if (aplicativo.ConfiguracaoServicoBanco == null)
                    throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException("Configuração de serviço de banco não encontrada para gerar o arquivo de conexão.");
            }

            var novaConexao = new Entidades.AplicativoConn
            {
                Server = aplicativo.ConfiguracaoServicoBanco.ServidorSQL,
                User = aplicativo.ConfiguracaoServicoBanco.UsuarioSQL,
                Password = aplicativo.ConfiguracaoServicoBanco.SenhaSQL,
                DataBase = new List<Entidades.AplicativoConnDataBase>()
            };

            if (aplicativo.AplicativoPortal == Aplicativo._ERP)
            {
                var serial = aplicativo.Serial.Trim();
                var serialArray = aplicativo.Serial.Split('-');
                // For the ERP application, a serial whose first segment parses to 1000 is written
                // as just "1000"; any other serial is written trimmed.
                if (serialArray.Length > 0 && ConversorHelper.Int(serialArray[0]) == 1000)
                {
                    serial = "1000";
                }

                // A null audit name is written as an empty string, so the connection file always
                // carries a value for it.
                novaConexao.DataBase.Add(new Entidades.AplicativoConnDataBase
                {
                    Cod = 1,
                    CodigoCliente = aplicativo.CodCliente,
                    DataBaseName = aplicativo.BancoDados,
                    DataBaseAuditName = aplicativo.BancoDadosAuditoria ?? string.Empty,
                    Serial = serial,
                    UtilizarRotinasAutomaticas = false
                });
            }
            else if (aplicativo.AplicativoPortal == Aplicativo._1Clic)
            {
                novaConexao.DataBase.Add(new Entidades.AplicativoConnDataBase
                {
                    Cod = 1,
                    CodigoCliente = aplicativo.CodCliente,
                    DataBaseName = aplicativo.BancoDados,
                    DataBaseAuditName = string.Empty,
                    Serial = aplicativo.Serial,
                    UtilizarRotinasAutomaticas = false
                });
            }
            else
            {
                // Applications other than ERP and 1Clic return without writing anything, and the
                // caller receives no error.
                return; // Sem aplicativo de conexão cadastrado
            }

            try
            {
                await _aplicativoConnManager.SalvarConexaoExternaAsync(aplicativo.LocalSistema, novaConexao).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Any failure writing the file is rethrown as a business-rule exception that keeps
                // the original as its inner exception.
                throw new Ren9ve.Util.Forms.Menssagens.RegraDeNegocioException($"Erro ao criar arquivo de conexão no diretório do sistema: {ex.Message}", ex);
            }
        }
    }
}
