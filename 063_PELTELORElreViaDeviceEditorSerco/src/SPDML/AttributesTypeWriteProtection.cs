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
    public enum AttributesTypeWriteProtection
    {
        never,
        CP2,
        CP4,
        [XmlEnumAttribute("CP3, CP4")]
        CP3CP4,
        [XmlEnumAttribute("CP3, CP4, OL")]
        CP3CP4OL,
        PL,
        OL,
        always,
        [XmlEnumAttribute("manufacturer-specific")]
        manufacturerspecific,
        variable,
    }
}
