namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML 
{
    #region Using-Directives

    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    #endregion

    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute]
    public enum BitdescriptionDataType
    {
        hexBinary,
        [XmlEnumAttribute("xs:hexBinary")]
        xshexBinary,
        @string,
        [XmlEnumAttribute("xs:string")]
        xsstring,
        @int,
        [XmlEnumAttribute("xs:int")]
        xsint,
        integer,
        [XmlEnumAttribute("xs:integer")]
        xsinteger,
        unsignedInt,
        [XmlEnumAttribute("xs:unsignedInt")]
        xsunsignedInt,
        base64Binary,
        [XmlEnumAttribute("xs:base64Binary")]
        xsbase64Binary,
        IDNListType,
        sint,
        sint16int,
        sint32int,
        sint64int,
    }
}
