namespace PELTELOR.ElreVia.DeviceEditorSercos3.SCI
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// The version of the configuration format the file is written in.
    /// </summary>
    [Serializable()]
    [XmlType(TypeName = "SIIIcfg_VersionType")]
    public class SIIIcfg_VersionType
    {
        [XmlText()]
        public string Value = "1.0";

        /// <summary>Nothing to adjust before saving.</summary>
        public void MakeSchemaCompliant()
        {
        }
    }
}
