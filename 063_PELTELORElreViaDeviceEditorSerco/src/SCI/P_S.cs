/*
 * Defines the two values P and S, each written to XML under its own name.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI 
{
    #region Using-Directives

    using System;
    using System.Xml.Serialization;

    #endregion

    [SerializableAttribute]
    public enum P_S
    {
        [XmlEnumAttribute("P")]
        P,
        [XmlEnumAttribute("S")]
        S,
    }
}
