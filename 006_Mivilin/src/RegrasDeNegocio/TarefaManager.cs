/*
 * Keeps a persisted queue of local background jobs and runs them on each call to
 * ProcessarTarefasPendentesAsync; each job names a function, an application code and a file. Zip
 * jobs compress a database backup next to itself and, for some applications, queue a follow-up job
 * that sends the zip to support. Send jobs wait until their scheduled time. A job leaves the queue
 * when it completes, when its application no longer exists or when its function is unknown; a job
 * that throws stays for the next pass. The queueing methods first drop any matching pending job,
 * so a repeated request replaces the old one instead of duplicating it.
 */
using Evvavex.Util;
using Evvavex.Util.IO;
using Microsoft.Extensions.DependencyInjection;
using Mivilin.Entidades;
using Mivilin.Infraestrutura.Repositorio;
using Mivilin.Infraestrutura.ServicosExternos.Portal.Backup.Intefaces;
using Mivilin.RegrasDeNegocio.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Mivilin.RegrasDeNegocio
{
    public class TarefaManager : ITarefaManager
    {
        private readonly ILogService _logService;
        private readonly IGenericXmlRepository<Tarefa> _repository;
        /// <summary>
        /// The application manager is fetched from it only when tasks are processed.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        private readonly IArquivoService _arquivoService;
        private readonly IBackupService _backupService;

        public TarefaManager(
            ILogService logService,
            IGenericXmlRepository<Tarefa> repository,
            IServiceProvider serviceProvider,
            IArquivoService arquivoService,
            IBackupService backupService)
        {
            _logService = logService;
            _repository = repository;
            _serviceProvider = serviceProvider;
            _arquivoService = arquivoService;
            _backupService = backupService;
        }
        public async Task<List<Tarefa>> BuscarTodosAsync()
        {
            return await _repository.BuscarTodosAsync();
        }

        public async Task AdicionarAsync(Tarefa tarefa)
        {
            var todos = await _repository.BuscarTodosAsync();
            // The next code is the current highest plus one: codes 3 and 7 give 8, and an empty
            // queue gives 1; gaps left by deletions are not reused.
            int proximoCod = todos.Any() ? todos.Max(a => a.Cod) + 1 : 1;
            tarefa.SetCodigo(proximoCod);
            await _repository.AdicionarAsync(tarefa);
        }

        public async Task AtualizarAsync(Tarefa tarefa)
        {
            await _repository.AtualizarAsync(tarefa);
        }

        public async Task ExcluirPorCodAsync(int cod)
        {
            await _repository.ExcluirAsync(cod);
        }


        public async Task AdicionarTarefaZiparBackupAsync(Aplicativo aplicativo, string arquivo, DateTime dataExecutar)
        {
            var tarefas = await _repository.BuscarTodosAsync();
            // Drops a pending zip job for the same application, client and file so the new one
            // replaces it; on these jobs Cod holds the application's Cod.
            int removidos = tarefas.RemoveAll(t =>
                t.Funcao == "ZiparBackupBancoDados" &&
                t.Cod == aplicativo.Cod &&
                t.CodAplicativo == aplicativo.CodAplicativo &&
                t.CodCliente == aplicativo.CodCliente &&
                t.Arquivo == arquivo);

            if (removidos > 0)
                await _repository.SalvarAsync(tarefas);

            // The job records the backup's last write time, or the current time when the file is
            // missing, and is created with forced sending off.
            var novaTarefa = new Tarefa(
                aplicativo.Cod,
                "ZiparBackupBancoDados",
                dataExecutar,
                aplicativo.CodAplicativo,
                aplicativo.CodCliente,
                arquivo,
                File.Exists(arquivo) ? new FileInfo(arquivo).LastWriteTime : DateTime.Now,
                false
            );

            await _repository.AdicionarAsync(novaTarefa);
        }

        public async Task RemoverTarefasEnviarBackupSuporteAsync(int codAplicativo)
        {
            var tarefas = await _repository.BuscarTodosAsync();
            // Matches on CodAplicativo alone, so it clears send jobs for every client and file
            // with that application code.
            int removidos = tarefas.RemoveAll(t =>
                t.Funcao == "EnviarBackupBancoDadosSuporte" &&
                t.CodAplicativo == codAplicativo);

            if (removidos > 0)
                await _repository.SalvarAsync(tarefas);
        }

        public async Task AdicionarTarefaEnviarBackupSuporteAsync(Aplicativo aplicativo, string arquivo, DateTime dataExecutar, bool forcarEnvio)
        {
            var tarefas = await _repository.BuscarTodosAsync();
            // Unlike the zip case the file is not compared, so after this call only the new send
            // job remains for that application and client.
            int removidos = tarefas.RemoveAll(t =>
                t.Funcao == "EnviarBackupBancoDadosSuporte" &&
                t.Cod == aplicativo.Cod &&
                t.CodAplicativo == aplicativo.CodAplicativo &&
                t.CodCliente == aplicativo.CodCliente);

            if (removidos > 0)
                await _repository.SalvarAsync(tarefas);

            var novaTarefa = new Tarefa(
                aplicativo.Cod,
                "EnviarBackupBancoDadosSuporte",
                dataExecutar,
                aplicativo.CodAplicativo,
                aplicativo.CodCliente,
                arquivo,
                File.Exists(arquivo) ? new FileInfo(arquivo).LastWriteTime : DateTime.Now,
                forcarEnvio
            );

            await _repository.AdicionarAsync(novaTarefa);
        }


        public async Task ProcessarTarefasPendentesAsync()
        {
            try
            {
                var tarefas = await _repository.BuscarTodosAsync();
                if (!tarefas.Any()) return;

                var aplicativoManager = _serviceProvider.GetRequiredService<IAplicativoManager>();
                var aplicativos = await aplicativoManager.BuscarTodosAsync();

                // Walks backwards so RemoveAt(i) never shifts the entries still to be visited.
                for (int i = tarefas.Count - 1; i >= 0; i--)
                {
                    var tarefa = tarefas[i];
                    // Jobs are tied to applications by Cod; a job whose application is gone is
                    // dropped without running.
                    var aplicativo = aplicativos.FirstOrDefault(x => x.Cod == tarefa.Cod);

                    if (aplicativo == null)
                    {
                        tarefas.RemoveAt(i);
                        await RemoverDaFilaAsync(tarefa);
                        continue;
                    }

                    try
                    {
                        bool concluido = await ExecutarTarefaUnicaAsync(tarefa, aplicativo);

                        if (concluido)
                        {
                            tarefas.RemoveAt(i);
                            await RemoverDaFilaAsync(tarefa);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The job is not removed, so it is retried on the next call; a failing job
                        // does not stop the others in this pass.
                        await _logService.SalvarArquivo($"Erro ao executar tarefa interna {tarefa.Funcao}", ex).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo("Erro geral no processamento de tarefas locais", ex).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Re-reads the file before saving, so a task queued meanwhile (a send after a zip) is kept.
        /// </summary>
        private async Task RemoverDaFilaAsync(Tarefa tarefa)
        {
            var atuais = await _repository.BuscarTodosAsync();
            // Removal matches function, application code and file, so every stored job with those
            // three values goes at once.
            atuais.RemoveAll(t => t.Funcao == tarefa.Funcao && t.Cod == tarefa.Cod && t.Arquivo == tarefa.Arquivo);
            await _repository.SalvarAsync(atuais);
        }

        private async Task<bool> ExecutarTarefaUnicaAsync(Tarefa tarefa, Aplicativo aplicativo)
        {
            switch (tarefa.Funcao)
            {
                case "ZiparBackupBancoDados":
                    // A missing backup counts as done, so the job is removed instead of being
                    // retried on every pass.
                    if (!File.Exists(tarefa.Arquivo)) return true; 

                    string mensagemLog = $"Compactando backup [{aplicativo.BancoDados}]";
                    _logService.MostrarLog(mensagemLog);

                    string pasta = Path.GetDirectoryName(tarefa.Arquivo);
                    string nomeSemExtensao = Path.GetFileNameWithoutExtension(tarefa.Arquivo);
                    // The zip sits beside the backup with the extension replaced:
                    // "D:\bkp\base.bak" becomes "D:\bkp\base.zip".
                    string arquivoZip = Path.Combine(pasta, $"{nomeSemExtensao}.zip");

                    // If compression throws, the source file is kept and the job remains queued.
                    await _arquivoService.CompactaArquivo(tarefa.Arquivo, arquivoZip, mensagemLog);
                    
                    // The source backup is deleted after compression returns, leaving only the
                    // zip.
                    if (File.Exists(tarefa.Arquivo)) 
                        File.Delete(tarefa.Arquivo);

                    if (aplicativo.CodAplicativo != 0 && aplicativo.CodCliente != 1000)
                    {
                        // The send job is queued now and picked up on a later pass.
                        await AdicionarTarefaEnviarBackupSuporteAsync(aplicativo, arquivoZip, DateTime.Now, false);
                    }
                    // An empty message is raised on the display event once compression has
                    // finished.
                    _logService.MostrarLog(string.Empty);
                    return true;

                case "EnviarBackupBancoDadosSuporte":
                    if (!File.Exists(tarefa.Arquivo))
                        return true; 

                    // A job that is not yet due returns false and waits for a later pass. When
                    // due, it is removed after the send returns, and a send that throws leaves it
                    // queued.
                    if (DateTime.Now > tarefa.DataExecutar)
                    {
                        await _backupService.EnviarBackupSuporte(aplicativo, tarefa.Arquivo, tarefa.ForcarEnvio);
                        return true;
                    }
                    return false; 

                default:
                    // Unknown functions are treated as done, so they leave the queue.
                    return true;
            }
        }
    }
}
