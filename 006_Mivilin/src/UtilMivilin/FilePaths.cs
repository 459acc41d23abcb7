/*
 * Builds the file and folder paths the program uses from the directory of the running executable.
 */
using System;
using System.IO;

namespace Mivilin.UtilMivilin;

public static class FilePaths
{
    public const string NomeArquivoConexaoAplicativo = "conn.xml";

    private static string BasePath => AppDomain.CurrentDomain.BaseDirectory;

    /// <summary>
    /// Stripping \Old_Version (/Old_Version under Mono) lets a copy running from that subfolder
    /// still point at the main folder for these paths.
    /// </summary>
    public static string DiretorioMivilin => BasePath.Replace(Path.DirectorySeparatorChar + "Old_Version", "");

    /// <summary>
    /// Uses the same folder as DiretorioMivilin, so a base of C:\App\Old_Version\ yields
    /// C:\App\Mivilin.exe.
    /// </summary>
    public static string DiretorioMivilinExe => Path.Combine(BasePath.Replace(Path.DirectorySeparatorChar + "Old_Version", ""), "Mivilin.exe");

    public static string DiretorioDownload => Path.Combine(DiretorioMivilin, "Download");

    /// <summary>
    /// This path and the XML paths built on BasePath stay inside the running folder, so a copy in
    /// Old_Version uses its own files there, unlike the paths built on DiretorioMivilin.
    /// </summary>
    public static string DiretorioVersao => Path.Combine(BasePath, "Versao");

    public static string ConfiguracaoXml => Path.Combine(DiretorioMivilin, "Configuracao.xml");

    public static string ConfiguracaoServicoBancoXml => Path.Combine(BasePath, "ConfiguracaoServicoBanco.xml");

    public static string AplicativosXml => Path.Combine(BasePath, "Aplicativos.xml");

    public static string AplicativosSenhaRemotaXml => Path.Combine(BasePath, "AplicativosSenhaRemota.xml");

    public static string TarefasXml => Path.Combine(BasePath, "Tarefas.xml");

    public static string LogXml => Path.Combine(DiretorioMivilin, "Log.xml");

    /// <summary>
    /// Joins any directory with conn.xml, for the local connection file and for copies written to
    /// other folders.
    /// </summary>
    public static string ObterCaminhoConexao(string diretorioBase)
    {
        return Path.Combine(diretorioBase, NomeArquivoConexaoAplicativo);
    }
}
