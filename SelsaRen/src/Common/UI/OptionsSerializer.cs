/*
 * Converts option objects to XML text and back with an XmlSerializer built for the type argument
 * T, working on in-memory strings rather than files.
 */
using System.IO;
using System.Xml.Serialization;

namespace SelsaRen.Common.UI
{
    /// <summary>
    /// Turns option objects into XML text and back.
    /// </summary>
    public static class OptionsSerializer
    {
        public static string Serialize<T>(T options)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, options);
                return writer.ToString();
            }
        }

        public static T Deserialize<T>(string xml)
        {
            using (var reader = new StringReader(xml))
            {
                // Malformed XML, or XML with another root element, makes Deserialize throw an
                // InvalidOperationException.
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
