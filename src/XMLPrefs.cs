/*
 * Stores objects in PlayerPrefs as XML text. Save serializes with XmlSerializer and writes the
 * bytes as an ASCII string under the given key. Load reads that string back into bytes and
 * deserializes it.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using UnityEngine;

public class XMLPrefs
{
    public static void Save<T>(string name, T instance)
    {
        AVDebug.LogWarning("DO NOT USE EXCEPT FOR DEBUGGING since it is slow");
        XmlSerializer serializer = new XmlSerializer(typeof(T));
            
        using (MemoryStream ms = new MemoryStream())
        {
            serializer.Serialize(ms, instance);
            
            PlayerPrefs.SetString(name, Encoding.ASCII.GetString(ms.ToArray()));
        }
    }

    public static T Load<T>(string name)
    {
        AVDebug.LogWarning("DO NOT USE EXCEPT FOR DEBUGGING since it is slow");

        if (!PlayerPrefs.HasKey(name))
        {
            // A missing key yields default(T), such as null for classes, rather than an error.
            return default(T);
        }

        XmlSerializer serializer = new XmlSerializer(typeof(T));
        
        using (MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(PlayerPrefs.GetString(name))))
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // With no resolver, the reader does not fetch external entities or DTDs referenced by
            // the stored XML.
            settings.XmlResolver = null;

            using (XmlReader reader = XmlReader.Create(ms, settings))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
