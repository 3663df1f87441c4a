/*
 * Declares settable read-only and error flags for a node.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3 
{
    #region using


    #endregion

    internal interface INode
    {
        bool ReadOnly { set; get; }
        bool HasError { set;get; }

    }
}
