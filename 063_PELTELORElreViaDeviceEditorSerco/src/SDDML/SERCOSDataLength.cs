namespace PELTELOR.ElreVia.DeviceEditorSercos3.SDDML 
{
    #region Using-Directives

    using System;
    using System.CodeDom.Compiler;

    #endregion

    [GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [SerializableAttribute]
    public enum SERCOSDataLength
    {
        Octet2,
        Octet4,
        Octet8,
        Octet1List,
        Octet2List,
        Octet4List,
        Octet8List,
    }
}
