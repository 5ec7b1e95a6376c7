/*
 * Deserializes a whole file into T with XmlSerializer, closing the stream even when
 * deserialization throws.
 */
using System.IO;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    internal static class XmlFile
    {
        public static T Load<T>(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (T) new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }
    }
}
