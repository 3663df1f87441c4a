// Stand-in for the host platform: the paint commands of an element drawn offline.
namespace _3S.ElreVia.VisualElem
{
    public interface IOfflinePaintCommandStream
    {
        /// <summary>Draws the commands on the renderer.</summary>
        void Execute(System.Drawing.Graphics g, _3S.ElreVia.VisualEditor.IVisualEditorRenderer renderer);
    }
}
