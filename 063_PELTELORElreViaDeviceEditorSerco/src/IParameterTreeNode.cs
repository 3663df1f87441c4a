/*
 * Resolves a DataElementNode from a parameter, one of its data elements and a path of strings.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3 
{
    #region using

    using _3S.ElreVia.DeviceObject;

    #endregion

    internal interface IParameterTreeNode
    {
        DataElementNode Get(_3S.ElreVia.DeviceObject.IParameter parameter, _3S.ElreVia.DeviceObject.IDataElement dataelement, string[] path);
    }
}
