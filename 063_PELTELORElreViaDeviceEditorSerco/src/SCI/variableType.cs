namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// A variable of the process image: its name, data type and comment, where it comes from on the
    /// bus (physicalMapping) and where it lies in its connection (connectionMapping).
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "variableType")]
    public class variableType
    {
        [XmlElement(ElementName = "name")]
        public string name;

        [XmlElement(ElementName = "dataType")]
        public string dataType;

        [XmlElement(ElementName = "comment", IsNullable = false)]
        public string comment;

        [XmlElement(ElementName = "physicalMapping", IsNullable = false)]
        public physicalMapping physicalMapping = new physicalMapping();

        [XmlElement(ElementName = "connectionMapping", IsNullable = false)]
        public connectionMapping connectionMapping = new connectionMapping();

        [XmlElement(ElementName = "custom", IsNullable = false)]
        public variableTypecustom custom = new variableTypecustom();
    }

    /// <summary>
    /// The slave (Sercos address) and IDN a variable is mapped to, and for an I/O device its module
    /// and channel.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "physicalMapping")]
    public class physicalMapping
    {
        [XmlElement(ElementName = "SERCOSaddress", DataType = "integer")]
        public string SERCOSaddress;

        [XmlElement(ElementName = "IDN")]
        public string IDN;

        [XmlElement(ElementName = "FSP_IO", IsNullable = false)]
        public FSP_IO FSP_IO = new FSP_IO();
    }

    /// <summary>
    /// The module and channel of an I/O device's variable; isDiag for its diagnosis data.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "FSP_IO")]
    public class FSP_IO
    {
        [XmlElement(ElementName = "moduleNumber")]
        public uint moduleNumber;

        [XmlElement(ElementName = "channel")]
        public uint channel;

        [XmlElement(ElementName = "isDiag")]
        public bool isDiag;
    }
}
