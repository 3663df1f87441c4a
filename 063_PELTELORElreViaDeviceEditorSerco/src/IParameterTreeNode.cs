namespace PELTELOR.ElreVia.DeviceEditorSercos3 
{
    #region using

    using PELTELOR.ElreVia.DeviceObject;

    #endregion

    internal interface IParameterTreeNode
    {
        /// <summary>
        /// path is the chain of element names leading to the data element.
        /// </summary>
        DataElementNode Get(PELTELOR.ElreVia.DeviceObject.IParameter parameter, PELTELOR.ElreVia.DeviceObject.IDataElement dataelement, string[] path);
    }
}
