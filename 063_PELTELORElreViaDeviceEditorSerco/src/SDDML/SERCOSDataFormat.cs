namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML 
{
    #region Using-Directives

    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    #endregion

    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute]
    public enum SERCOSDataFormat
    {
        Binary,
        UnsignedDecimal,
        SignedDecimal,
        Hex,
        Text,
        IDN,
        Float,
        Time,
        [XmlEnumAttribute("")]
        Item,
    }
}
