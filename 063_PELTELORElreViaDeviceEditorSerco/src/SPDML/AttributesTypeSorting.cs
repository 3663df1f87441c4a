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
    public enum AttributesTypeSorting
    {
        [XmlEnumAttribute("data block number")]
        datablocknumber,
        [XmlEnumAttribute("structure instance")]
        structureinstance,
    }
}
