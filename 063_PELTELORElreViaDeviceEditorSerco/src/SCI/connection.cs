namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// A connection of the configuration: its number and data length, the telegram it is carried in
    /// (for a drive's AT and MDT), its producer and its consumers.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "connection")]
    public class connection
    {
        [XmlElement(ElementName = "connectionNumber")]
        public uint connectionNumber;

        [XmlElement(ElementName = "actualDataLength")]
        public uint actualDataLength;

        [XmlElement(ElementName = "telegramType", IsNullable = false)]
        public parameterType telegramType;

        [XmlElement(ElementName = "producer", IsNullable = false)]
        public producer producer = new producer();

        [XmlElement(Type = typeof(consumer), ElementName = "consumer", IsNullable = false)]
        public consumerCollection consumerCollection = new consumerCollection();
    }
}
