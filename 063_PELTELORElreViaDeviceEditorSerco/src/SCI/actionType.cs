/*
 * Lists the three actions WR, RDCMP and EXEC, each written to XML under its own name.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI 
{
    #region Using-Directives

    using System;
    using System.Xml.Serialization;

    #endregion

    [SerializableAttribute]
    public enum actionType
    {
        [XmlEnumAttribute("WR")]
        WR,
        [XmlEnumAttribute("RDCMP")]
        RDCMP,
        [XmlEnumAttribute("EXEC")]
        EXEC,
    }
}
