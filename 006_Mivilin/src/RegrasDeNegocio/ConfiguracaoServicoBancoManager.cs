/*
 * Stores the database service settings in an XML-backed repository and runs the periodic backup of
 * the SQL Server system databases. SalvarConfiguracaoBancoAsync validates the form fields and
 * opens a test connection before anything is persisted, then updates the record found by code or
 * adds a new one. DeveFazerBackupAuxiliar tells the caller when the 30-day interval has passed.
 * GerarBackupBancosAuxiliaresAsync backs up msdb and master, zips each file, removes the raw
 * backup and records the new backup date through AtualizarAsync.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Mivilin.Entidades;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.RegrasDeNegocio.Interfaces;
using Ren9ve.Util.Forms.Menssagens;
using System;
using Evvavex.Util.IO;

namespace Mivilin.RegrasDeNegocio
{
    public class ConfiguracaoServicoBancoManager : IConfiguracaoServicoBancoManager
    {
        private readonly IGenericXmlRepository<ConfiguracaoServicoBanco> _repository;
        private readonly ILogService _logService;
        private readonly IBackupDbService _backupDbService;
        private readonly IArquivoService _arquivoService;

        public ConfiguracaoServicoBancoManager(
                                IGenericXmlRepository<ConfiguracaoServicoBanco> repository,
                                ILogService logService,
                                IBackupDbService backupDbService,
                                IArquivoService arquivoService)
        {
            _repository = repository;
            _logService = logService;
            _backupDbService = backupDbService;
            _arquivoService = arquivoService;
        }

        public async Task<List<ConfiguracaoServicoBanco>> BuscarTodosAsync()
        {
            return await _repository.BuscarTodosAsync();
        }

        public async Task<ConfiguracaoServicoBanco> BuscarPorCodAsync(int cod)
        {
            var resultado = await _repository.BuscarAsync(a => a.Cod == cod);
            return resultado.FirstOrDefault();
        }

        public async Task<List<ConfiguracaoServicoBanco>> BuscarAsync(Expression<System.Func<ConfiguracaoServicoBanco, bool>> filtro)
        {
            return await _repository.BuscarAsync(filtro);
        }

        public async Task AdicionarAsync(ConfiguracaoServicoBanco configServicoBanco)
        {
            var todos = await _repository.BuscarTodosAsync();
            // The next code is the highest stored code plus one, or 1 for an empty store. No
            // duplicate check is made before adding.
            var proximoCod = todos.Any() ? todos.Max(a => a.Cod) + 1 : 1;
            configServicoBanco.SetCodigo(proximoCod);
            await _repository.AdicionarAsync(configServicoBanco);
        }

        public async Task AtualizarAsync(ConfiguracaoServicoBanco configServicoBanco)
        {
            await _repository.AtualizarAsync(configServicoBanco);
        }

        public async Task ExcluirPorCodAsync(int cod)
        {
            await _repository.ExcluirAsync(cod);
        }

        public async Task SalvarConfiguracaoBancoAsync(int cod, string localBackup, string servidorSql, string usuarioSql, string senhaSql)
        {
            // Whitespace-only values count as missing. The checks run in field order, so the first
            // missing field decides the message.
            if (string.IsNullOrWhiteSpace(localBackup))
                throw new RegraDeNegocioException("Local de backup não informado.");

            if (string.IsNullOrWhiteSpace(servidorSql))
                throw new RegraDeNegocioException("Servidor SQL não informado.");

            if (string.IsNullOrWhiteSpace(usuarioSql))
                throw new RegraDeNegocioException("Usuário SQL não informado.");

            if (string.IsNullOrWhiteSpace(senhaSql))
                throw new RegraDeNegocioException("Senha do SQL não informada.");

            //Valida se consegue conectar no banco de dados
            try
            {
                // Any failure, whether building the connection object or running the test, is
                // rethrown as a business-rule error carrying the original message, and nothing is
                // saved.
                MOD_DB modDbTeste = new MOD_DB(servidorSql, usuarioSql, senhaSql, "");
                await modDbTeste.TesteConexao();
            }
            catch (Exception e)
            {
                throw new RegraDeNegocioException("Falha ao conectar no banco de dados: " + e.Message);
            }

            ConfiguracaoServicoBanco? config = null;
            if (cod > 0)
            {
                // Looked up by code. A zero code or an unknown one leads to creating a new record
                // with a freshly computed code.
                var lista = await _repository.BuscarTodosAsync();
                config = lista.FirstOrDefault(x => x.Cod == cod);
            }

            if (config != null)
            {
                config.Atualiza(localBackup, servidorSql, usuarioSql, senhaSql);
                await AtualizarAsync(config);
            }
            else
            {
                config = new ConfiguracaoServicoBanco(localBackup, servidorSql, usuarioSql, senhaSql);
                await AdicionarAsync(config);
            }
        }

        public bool DeveFazerBackupAuxiliar(ConfiguracaoServicoBanco configServicoBanco)
        {
            // True once more than 30 days have passed since the last auxiliary backup; e.g. a
            // backup 31 days ago gives true, one 29 days ago gives false.
            return (configServicoBanco.DataBackupBancosAux.AddDays(30) < DateTime.Now);
        }

        public async Task GerarBackupBancosAuxiliaresAsync(ConfiguracaoServicoBanco configServicoBanco)
        {
            // Only these two system databases are backed up by this method.
            var listaBancos = new List<string> { "msdb", "master" };
            bool backupRealizado = false;

            foreach (var nomeBancoDados in listaBancos)
            {
                try
                {
                    // The folder checks sit inside the loop's try, so a missing folder is logged
                    // once per database instead of escaping the method.
                    if (string.IsNullOrEmpty(configServicoBanco.LocalBackup))
                        throw new RegraDeNegocioException("Local do backup não foi configurado.");

                    if (!Directory.Exists(configServicoBanco.LocalBackup))
                        throw new RegraDeNegocioException("Local especificado para backup não existe.");

                    // The returned name is combined with LocalBackup, and the zip keeps the same
                    // base name beside it, e.g. a file X.ext becomes X.zip.
                    string backupName = await _backupDbService.GerarBackup(0, nomeBancoDados, configServicoBanco);

                    string mensagemLog = "Compactando backup [" + nomeBancoDados + "]";
                    _logService.MostrarLog(mensagemLog);

                    string arquivoBackup = Path.Combine(configServicoBanco.LocalBackup, backupName);
                    string nomeSemExtensao = Path.GetFileNameWithoutExtension(backupName);
                    string arquivoZip = Path.Combine(configServicoBanco.LocalBackup, nomeSemExtensao + ".zip");

                    await _arquivoService.CompactaArquivo(arquivoBackup, arquivoZip, mensagemLog).ConfigureAwait(false);

                    FileHelper.GrantModifyPermissionToAllUsers(arquivoZip);

                    // The raw backup is deleted only after compression and the permission change
                    // succeed. An exception before this point leaves the file on disk and
                    // backupRealizado unchanged.
                    File.Delete(arquivoBackup);
                    backupRealizado = true;
                }
                catch (Exception e)
                {
                    // The date is updated below only when a database was backed up, so when both
                    // fail the backup is retried on the next check.
                    await _logService.SalvarArquivo("Erro no backup do banco de dados " + nomeBancoDados + ".", e).ConfigureAwait(false);
                }
            }

            // One success is enough: if msdb succeeds and master fails, the date still advances
            // and master waits for the next 30-day window.
            if (!backupRealizado) return;

            //Atualiza data do último backup
            configServicoBanco.AtualizaDataBackupBancosAux();

            //Salva as configurações.
            await AtualizarAsync(configServicoBanco);
        }
    }
}
