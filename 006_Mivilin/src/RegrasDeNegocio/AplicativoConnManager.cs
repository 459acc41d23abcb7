/*
 * Loads, caches and saves one AplicativoConn as an XML file at the path
 * FilePaths.ObterCaminhoConexao gives for the application's base directory. GetConnectionAsync
 * reads the file once, passes the parsed document through DecryptXml, deserializes it and keeps
 * the result in _cachedConnection. SaveConnectionAsync replaces that cache and writes the
 * serialized object after EncryptXml on "Connection". SalvarConexaoExternaAsync writes the same
 * format into another directory without touching the cache.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Evvavex.Cryptography.Xml;
using Evvavex.Serialization.Xml;
using Mivilin.Entidades;
using Mivilin.RegrasDeNegocio.Interfaces;
using Mivilin.UtilMivilin;

namespace Mivilin.RegrasDeNegocio;

public class AplicativoConnManager : IAplicativoConnManager
{
    private readonly string _caminhoArquivo;

    /// <summary>
    /// Stays null until the first successful load, the missing-file default or a save; once it is
    /// set, GetConnectionAsync never reads the file again.
    /// </summary>
    private AplicativoConn _cachedConnection;
    public AplicativoConnManager()
    {
        _caminhoArquivo = FilePaths.ObterCaminhoConexao(AppDomain.CurrentDomain.BaseDirectory);
    }

    public async Task<AplicativoConn> GetConnectionAsync()
    {
        try
        {
            if (_cachedConnection != null)
                return _cachedConnection;

            if (!File.Exists(_caminhoArquivo))
            {
                _cachedConnection = new AplicativoConn();
                return _cachedConnection;
            }

            var xmlDoc = new System.Xml.XmlDocument();

            string xmlContent;
            using (var stream = new StreamReader(_caminhoArquivo))
            {
                xmlContent = await stream.ReadToEndAsync();
            }

            xmlDoc.LoadXml(xmlContent);
            xmlDoc.DecryptXml();

            _cachedConnection = xmlDoc.Deserialize<AplicativoConn>();
            return _cachedConnection;
        }
        catch(Exception)
        {
            // A read, parse, decrypt or deserialize failure returns a new default object that is
            // not cached, so the next call tries the file again.
            return new AplicativoConn();
        }
    }

    public async Task SaveConnectionAsync(AplicativoConn connection)
    {
        _cachedConnection = connection;
        var xmlDoc = connection.Serialize();

        xmlDoc.EncryptXml("Connection");

        using (var writer = new StreamWriter(_caminhoArquivo))
            await writer.WriteAsync(xmlDoc.OuterXml);
    }

    public async Task SalvarConexaoExternaAsync(string diretorioDestino, AplicativoConn aplicativoConn)
    {
        if (!Directory.Exists(diretorioDestino))
            Directory.CreateDirectory(diretorioDestino);

        string caminhoArquivo = FilePaths.ObterCaminhoConexao(diretorioDestino);
        var xmlDoc = aplicativoConn.Serialize();

        xmlDoc.EncryptXml("Connection");

        using (var writer = new StreamWriter(caminhoArquivo))
            await writer.WriteAsync(xmlDoc.OuterXml);
    }
}
