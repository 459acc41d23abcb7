/*
 * Deletes leftover files around the installation folders of registered applications whose
 * AplicativoPortal is _ERP and whose LocalSistema directory exists. ExecutarLimpezaAsync fetches
 * the applications and starts one task per application, and a shared SemaphoreSlim lets at most
 * three run their cleanup at once. Each task cleans, in order, fiscal folders beside LocalSistema,
 * fixed temp subfolders inside it and a Download folder beside it. The deletion helpers catch
 * per-item failures and record them through SalvarArquivo, so one locked file does not stop the
 * rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mivilin.Entidades;
using Mivilin.RegrasDeNegocio.Interfaces;
using Mivilin.UtilMivilin;

namespace Mivilin.RegrasDeNegocio;

public class ArquivosTemporariosService : IArquivosTemporariosService
{
    private readonly ILogService _logService;
    private readonly IAplicativoManager _aplicativoManager;

    /// <summary>
    /// Computed from the local clock on each access, as the year followed by a two-digit month. A
    /// six-digit folder name that differs from this value counts as an older month.
    /// </summary>
    private string PastaFiscalMesAtual => DateTime.Now.ToString("yyyyMM");
    private const string PastaDownload = "Download";

    /// <summary>
    /// Fiscal document folders are looked for in the parent of LocalSistema, not inside it.
    /// </summary>
    private readonly string[] _pastasFiscais = ["NFe", "NFSe", "NFCe", "CTe", "MDFe", "DCe"];
    /// <summary>
    /// These paths are relative to LocalSistema, and their separators are written into the strings
    /// rather than joined with Path.Combine. Every file and subfolder directly under each one is
    /// deleted, but the folder itself is kept.
    /// </summary>
    private readonly string[] _pastasTemporarias =
    [
        "arquivos\\envio", "arquivos\\exports", "arquivos\\html",
        "arquivos\\importar", "arquivos\\matricial", "arquivos\\temp", "arquivos\\upload"
    ];

    public ArquivosTemporariosService(ILogService logService, IAplicativoManager aplicativoManager)
    {
        _logService = logService;
        _aplicativoManager = aplicativoManager;
    }

    public async Task ExecutarLimpezaAsync()
    {
        try
        {
            var aplicativos = await _aplicativoManager.BuscarTodosAsync();
            // When there are no applications, the method returns without logging anything.
            if (aplicativos == null || aplicativos.Count == 0) return;

            _logService.MostrarLog("Iniciando limpeza de arquivos temporários...");

            // Applications of other portal types, and those whose folder is missing, are skipped.
            var aplicativosValidos = aplicativos
                .Where(a => a.AplicativoPortal == UtilMivilin.Aplicativo._ERP && Directory.Exists(a.LocalSistema))
                .ToList();

            // Caps concurrent cleanups at three. Each task waits on it before its three steps and
            // releases it in finally, even if a step throws.
            SemaphoreSlim semaphore = new SemaphoreSlim(3);
            var tarefas = new List<Task>();

            foreach (var aplic in aplicativosValidos)
            {
                // Tarefa individual para cada aplicativo, usando semáforo
                tarefas.Add(Task.Run(async () =>
                {
                    await semaphore.WaitAsync();
                    try
                    {
                        _logService.MostrarLog($"Verificando temporários: {aplic.Descricao}");
                        await LimparPastasFiscais(aplic.LocalSistema).ConfigureAwait(false);
                        await LimparPastasTemporarias(aplic.LocalSistema).ConfigureAwait(false);
                        await LimparPastaDownload(aplic.LocalSistema).ConfigureAwait(false);
                    }
                    finally
                    {
                        semaphore.Release();
                    }
                }));
            }

            // Espera todos os aplicativos terminarem
            await Task.WhenAll(tarefas).ConfigureAwait(false);
            semaphore.Release();
            _logService.MostrarLog("Limpeza de arquivos temporários concluída.");
        }
        catch (Exception ex)
        {
            // Only failures that escape the per-item helpers end up here, such as one from
            // BuscarTodosAsync or an exception a task rethrows through WhenAll.
            _logService.MostrarLog("Erro ao monitorar arquivos temporários: " + ex.Message);
            await _logService.SalvarArquivo("Erro ao monitorar arquivos temporários", ex).ConfigureAwait(false);
        }
    }

    private async Task LimparPastasFiscais(string baseDir)
    {
        // A root directory has no parent, so this step is skipped for it.
        string parentDir = GetParentDirectory(baseDir);
        if (string.IsNullOrEmpty(parentDir)) return;

        foreach (string fiscal in _pastasFiscais)
        {
            string fiscalPath = Path.Combine(parentDir, fiscal);
            if (!Directory.Exists(fiscalPath)) continue;

            // Only month folders under Assinadas\Lotes\StatusServico\Consulta are pruned; the rest
            // of the fiscal tree keeps its folders.
            string lotesPath = Path.Combine(fiscalPath, "Assinadas", "Lotes", "StatusServico", "Consulta");
            if (Directory.Exists(lotesPath))
            {
                foreach (var folder in Directory.GetDirectories(lotesPath))
                {
                    string folderName = Path.GetFileName(folder);
                    // Removes folders whose names are exactly six digits, except the current
                    // month. For example, a folder named 123456 goes unless it equals
                    // PastaFiscalMesAtual, while 12345 or ABC123 are never touched.
                    if (folderName?.Length == 6 && folderName.All(char.IsDigit) && folderName != PastaFiscalMesAtual)
                    {
                        await TryDeleteDirectory(folder).ConfigureAwait(false);
                    }
                }
            }
            try
            {
                // Every .zip at any depth under the fiscal folder is deleted, whatever its age. If
                // the listing fails, the error is logged and the next fiscal folder is still
                // processed.
                var zipFiles = Directory.GetFiles(fiscalPath, "*.zip", SearchOption.AllDirectories);
                foreach (var zip in zipFiles)
                {
                    await TryDeleteFile(zip).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo($"Erro ao listar ZIPs em {fiscalPath}", ex).ConfigureAwait(false);
            }
        }
    }

    private async Task LimparPastasTemporarias(string baseDir)
    {
        foreach (string relative in _pastasTemporarias)
        {
            string fullPath = Path.Combine(baseDir, relative);
            if (!Directory.Exists(fullPath)) continue;

            // Files are removed before subfolders. A failed listing gives an empty sequence
            // instead of an exception.
            foreach (var file in await SafeGetFilesRootOnly(fullPath).ConfigureAwait(false))
                await TryDeleteFile(file).ConfigureAwait(false);

            string[] dirs;
            try
            {
                dirs = Directory.GetDirectories(fullPath);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo($"Erro ao listar diretórios em {fullPath}", ex).ConfigureAwait(false);
                // A failed directory listing skips only this folder and moves on to the next
                // relative path.
                continue;
            }

            foreach (var dir in dirs)
                await TryDeleteDirectory(dir).ConfigureAwait(false);
        }
    }

    private async Task LimparPastaDownload(string baseDir)
    {
        string parentDir = GetParentDirectory(baseDir);
        if (string.IsNullOrEmpty(parentDir)) return;

        string downloadPath = Path.Combine(parentDir, PastaDownload);
        if (!Directory.Exists(downloadPath)) return;

        foreach (var file in await SafeGetFilesRootOnly(downloadPath).ConfigureAwait(false))
            await TryDeleteFile(file).ConfigureAwait(false);

        string[] dirs;
        try
        {
            dirs = Directory.GetDirectories(downloadPath);
        }
        catch (Exception ex)
        {
            await _logService.SalvarArquivo($"Erro ao listar diretórios em {downloadPath}", ex).ConfigureAwait(false);
            return;
        }

        foreach (var dir in dirs)
            await TryDeleteDirectory(dir).ConfigureAwait(false);
    }

    private string GetParentDirectory(string baseDir)
    {
        var parent = new DirectoryInfo(baseDir);
        // Returns null for a root directory, and callers check for that before combining paths.
        return parent.Parent?.FullName;
    }

    private async Task TryDeleteFile(string path)
    {
        try { File.Delete(path); }
        catch (IOException iEx) { await _logService.SalvarArquivo($"Arquivo em uso (ignorado): {path}", iEx).ConfigureAwait(false); }
        catch (UnauthorizedAccessException uaEx) { await _logService.SalvarArquivo($"Sem permissão: {path}", uaEx).ConfigureAwait(false); }
        catch (Exception ex) { await _logService.SalvarArquivo($"Erro ao deletar arquivo: {path}", ex).ConfigureAwait(false); }
    }

    private async Task TryDeleteDirectory(string path)
    {
        // Makes up to three attempts, 200 ms apart. In-use and permission errors are logged only
        // on the third failure, while any other exception is logged at once and ends the retries.
        int attempt = 1;
        while (attempt <= 3)
        {
            try
            {
                // The folder may have vanished between attempts, which counts as done.
                if (!Directory.Exists(path)) break;
                // Read-only flags are cleared first, since a recursive Directory.Delete can fail
                // on read-only files.
                RemoveReadOnly(path);
                Directory.Delete(path, true);
                break;
            }
            catch (IOException iEx)
            {
                if (attempt == 3) await _logService.SalvarArquivo($"Pasta em uso: {path}", iEx).ConfigureAwait(false);
            }
            catch (UnauthorizedAccessException uaEx)
            {
                if (attempt == 3) await _logService.SalvarArquivo($"Sem permissão: {path}", uaEx).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                await _logService.SalvarArquivo($"Erro ao deletar pasta: {path}", ex).ConfigureAwait(false);
                return;
            }
            await Task.Delay(200).ConfigureAwait(false);
            attempt++;
        }
    }

    private Task<IEnumerable<string>> SafeGetFilesRootOnly(string path)
    {
        try
        {
            // The result is wrapped in a completed Task so callers await both branches the same
            // way.
            return Task.FromResult(Directory.GetFiles(path, "*", SearchOption.TopDirectoryOnly).AsEnumerable());
        }
        catch (Exception e)
        {
            // On failure, the empty result is produced only after the log write completes.
            return _logService.SalvarArquivo($"Erro ao listar arquivos em {path}", e)
                .ContinueWith(_ => Enumerable.Empty<string>());
        }
    }

    /// <summary>
    /// Works on a best-effort basis: any listing or attribute error is ignored so the delete can
    /// still be tried.
    /// </summary>
    private void RemoveReadOnly(string path)
    {
        try
        {
            foreach (var file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                try
                {
                    var attrs = File.GetAttributes(file);
                    if ((attrs & FileAttributes.ReadOnly) != 0)
                        File.SetAttributes(file, attrs & ~FileAttributes.ReadOnly);
                }
                catch { }
            }
        }
        catch { }
    }
}
