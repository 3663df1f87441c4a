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
    public enum ItemChoiceType3
    {
        IDNlistOfConfigurableDataAsProducer,
        IDNlistOfConfigurableDataInTheATdataContainer,
    }
}
