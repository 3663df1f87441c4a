namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// A text in one language (lcId, the language's locale id).
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "stringLcId")]
    public class stringLcId
    {
        [XmlAttribute(AttributeName = "lcId")]
        public string lcId;

        [XmlText()]
        public string Value;
    }
}
