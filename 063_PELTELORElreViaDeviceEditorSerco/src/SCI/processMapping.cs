namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// The master's process image: its inputs and its outputs.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "processMapping")]
    public class processMapping
    {
        [XmlElement(ElementName = "inputs", IsNullable = false)]
        public processImage inputs = new processImage();

        [XmlElement(ElementName = "outputs", IsNullable = false)]
        public processImage outputs = new processImage();
    }

    /// <summary>
    /// One direction of the process image: its size in bytes and its variables.
    /// </summary>
    [Serializable()]
    public class processImage
    {
        [XmlElement(ElementName = "byteSize")]
        public int byteSize;

        [XmlElement(Type = typeof(variableType), ElementName = "variable", IsNullable = false)]
        public variableTypeCollection variableCollection = new variableTypeCollection();
    }
}
