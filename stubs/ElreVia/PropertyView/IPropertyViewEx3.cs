// Stand-in for the host platform: the property view, which shows the properties of a given provider.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewEx3 : IPropertyViewEx2
    {
        /// <summary>Takes the editor view in front as the one whose properties are shown.</summary>
        void CheckEditorViewInFront();

        /// <summary>Shows the properties of the provider (an editor page that provides them).</summary>
        void SetPropertyModelProvider(object provider);

        /// <summary>Opens the cell of the node's column for editing at the position (a text offset and length combined), or
        /// ends the edit (bCancel: without taking its value).</summary>
        void SetEditPositionOffset(object editedNode, int nColumn, long nPosition, bool bCancel);

        /// <summary>Where the cell of the node's column is being edited (a text offset and length combined).</summary>
        long GetEditPositionOffset(object editedNode, int nColumn);

        IPropertyViewNode[] GetSelectedNodes();

        void ChangeSelection(IPropertyViewNode[] selectedNodes);
    }
}
