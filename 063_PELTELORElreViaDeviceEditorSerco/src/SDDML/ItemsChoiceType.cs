namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML 
{
    #region Using-Directives

    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    #endregion

    [SerializableAttribute()]
    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [XmlTypeAttribute(IncludeInSchema=false)]
    public enum ItemsChoiceType
    {
        Connector,
        FSP_Drive,
        FSP_Encoder,
        FSP_PowerSupply,
        FloatingBusCoupler,
        IOModul,
        IO_max_Slots,
        PlugConstraint,
        PluggableModuleTypeCode,
        ProprietaryConstraint,
    }
}
