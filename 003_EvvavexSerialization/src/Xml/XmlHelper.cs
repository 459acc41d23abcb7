/*
 * Converts objects to and from XmlDocument with an XmlSerializer built for T, passing through a
 * MemoryStream in each direction.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Evvavex.Serialization.Xml
{
    public static class XmlHelper
    {
        public static XmlDocument Serialize<T>(this T entity, XmlSerializerNamespaces ns = null)
        {
            XmlSerializer xml = new XmlSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream())
            {
                using (StreamWriter sw = new StreamWriter(ms,Encoding.UTF8))
                {
                    // A null ns keeps the serializer's default namespace declarations.
                    if (ns == null)
                        xml.Serialize(sw, entity);
                    else
                        xml.Serialize(sw, entity, ns);
                    // Rewinding lets the document load from the start of what was written.
                    ms.Position = 0;
                    XmlDocument doc = new XmlDocument();
                    doc.Load(ms);
                    return doc;
                }
            }
        }

        public static T Deserialize<T>(this XmlDocument xmlDoc)
        {
            XmlSerializer xml = new XmlSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream())
            {
                // The document is written out and read back, so T must be the type whose XML the
                // document holds.
                xmlDoc.Save(ms);
                ms.Position = 0;
                return (T) xml.Deserialize(ms);
            }
        }
    }
}
