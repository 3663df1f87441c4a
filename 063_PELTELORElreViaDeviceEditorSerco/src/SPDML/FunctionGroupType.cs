// The SPDML schema classes (a Sercos III parameter profile, read by XmlSerializer) that the converter uses and the
// first commit does not hold, written from their callers in the form of the SDDML classes.
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SPDML
{
    using System.Xml.Serialization;

    /// <summary>An SPDML file: its function groups.</summary>
    [XmlRoot("SERCOSIIIProfile")]
    public partial class SERCOSIIIProfileType
    {
        [XmlElement("FunctionGroup")]
        public FunctionGroupType[] FunctionGroups { get; set; }
    }

    public partial class FunctionGroupType
    {
        [XmlElement("Parameter")]
        public FunctionGroupTypeParameter[] Parameter { get; set; }
    }

    public partial class FunctionGroupTypeParameter
    {
        /// <summary>The IDN's element as it stands, its text the IDN ("S-0-0036.0.0").</summary>
        [XmlElement("IDN")]
        public object IDN { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("Unit")]
        public string Unit { get; set; }

        [XmlElement("Default")]
        public string Default { get; set; }

        [XmlElement("Minimum")]
        public string Minimum { get; set; }

        [XmlElement("Maximum")]
        public string Maximum { get; set; }

        [XmlElement("Attributes")]
        public AttributesType Attributes { get; set; }
    }

    public partial class AttributesType
    {
        [XmlAttribute]
        public AttributesTypeWriteProtection WriteProtection { get; set; }

        [XmlAttribute]
        public AttributesTypeDisplayFormat DisplayFormat { get; set; }

        [XmlAttribute]
        public AttributesTypeLength Length { get; set; }
    }
}
