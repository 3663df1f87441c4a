// Stand-in for the host platform: an object as a custom type of a device description: its XML form.
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace _3S.ElreVia.DeviceObject
{
    public class ObjectNode
    {
        public ObjectNode(object value)
        {
            var doc = new XmlDocument();
            using (var writer = new StringWriter())
            {
                new XmlSerializer(value.GetType()).Serialize(writer, value);
                doc.LoadXml(writer.ToString());
            }
            Element = doc.DocumentElement;
        }

        public XmlElement Element { get; }
    }
}
