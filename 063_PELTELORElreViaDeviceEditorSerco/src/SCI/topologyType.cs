/*
 * Lists the three network topologies Ring, Line and DoubleLine, each written to XML under its own
 * name.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI 
{
    #region Using-Directives

    using System;
    using System.Xml.Serialization;

    #endregion

    [SerializableAttribute]
    public enum topologyType
    {
        [XmlEnumAttribute("Ring")]
        Ring,
        [XmlEnumAttribute("Line")]
        Line,
        [XmlEnumAttribute("DoubleLine")]
        DoubleLine,
    }
}
