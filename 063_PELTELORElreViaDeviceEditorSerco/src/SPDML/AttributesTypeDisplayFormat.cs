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
    public enum AttributesTypeDisplayFormat
    {
        binary,
        [XmlEnumAttribute("unsigned decimal")]
        unsigneddecimal,
        [XmlEnumAttribute("signed decimal")]
        signeddecimal,
        hexadecimal,
        text,
        IDN,
        [XmlEnumAttribute("signed decimal with exponent (float)")]
        signeddecimalwithexponentfloat,
        [XmlEnumAttribute("sercos time")]
        sercostime,
        [XmlEnumAttribute("manufacturer-specific")]
        manufacturerspecific,
        variable,
    }
}
