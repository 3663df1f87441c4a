/*
 * Names the two telegram kinds, MDT and AT, each written to XML under its own name.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI 
{
    #region Using-Directives

    using System;
    using System.Xml.Serialization;

    #endregion

    [SerializableAttribute]
    public enum telegramType
    {
        [XmlEnumAttribute("MDT")]
        MDT,
        [XmlEnumAttribute("AT")]
        AT,
    }
}
