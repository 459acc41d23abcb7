using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Mivilin.UtilMivilin;

public static class XmlConverter
{
    /// <summary>
    /// Deserializa um objeto único de XML (para Configuracao)
    /// </summary>
    public static T DeserializeSingleObject<T>(string filePath) where T : new()
    {
        // A missing file yields a default instance instead of an error.
        if (!File.Exists(filePath))
            return new T();

        try
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                return (T)serializer.Deserialize(stream);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Erro ao desserializar objeto único em {filePath}: {ex.Message}");
            // Rethrown after logging so callers know the read failed.
            throw;
        }
    }

    /// <summary>
    /// Serializa uma lista de objetos para XML
    /// </summary>
    public static void SerializeList<T>(string filePath, List<T> list, string rootName)
    {
        try
        {
            var serializer = new XmlSerializer(typeof(List<T>), new XmlRootAttribute(rootName));
            // FileMode.Create truncates an existing file, replacing its whole contents.
            using (var stream = new FileStream(filePath, FileMode.Create))
            {
                serializer.Serialize(stream, list);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Erro ao serializar lista em {filePath}: {ex.Message}");
            // Rethrown after logging so callers know the write failed.
            throw;
        }
    }
}
