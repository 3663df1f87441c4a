// Stand-in for the host platform: an element whose position the editor's undo keeps and puts back.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemUndoRedo
    {
        /// <summary>Where the element is now (its rectangle, angle…), to be put back with SetPositionInfoObject.</summary>
        object CreatePositionInfoObject();

        void SetPositionInfoObject(object positionInfo);
    }
}
