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
    public enum ParameterTypeSercosRevision
    {
        [XmlEnumAttribute("1.0")]
        Item10,
        [XmlEnumAttribute("1.1.1")]
        Item111,
        [XmlEnumAttribute("1.1.2")]
        Item112,
        [XmlEnumAttribute("1.1.3")]
        Item113,
        [XmlEnumAttribute("1.3")]
        Item13,
        [XmlEnumAttribute("1.3.1")]
        Item131,
        [XmlEnumAttribute("1.4")]
        Item14,
    }
}
