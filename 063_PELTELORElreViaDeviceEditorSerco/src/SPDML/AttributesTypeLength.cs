namespace PELTELOR.ElreVia.DeviceEditorSercos3.SPDML 
{
    #region Using-Directives

    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    #endregion

    [SerializableAttribute()]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [XmlTypeAttribute(AnonymousType=true)]
    public enum AttributesTypeLength
    {
        [XmlEnumAttribute("2")]
        Item2,
        [XmlEnumAttribute("4")]
        Item4,
        [XmlEnumAttribute("8")]
        Item8,
        [XmlEnumAttribute("1, variable")]
        Item1variable,
        [XmlEnumAttribute("2, variable")]
        Item2variable,
        [XmlEnumAttribute("4, variable")]
        Item4variable,
        [XmlEnumAttribute("8, variable")]
        Item8variable,
        [XmlEnumAttribute("manufacturer-specific")]
        manufacturerspecific,
        variable,
    }
}
