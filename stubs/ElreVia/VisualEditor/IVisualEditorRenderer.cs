// Stand-in for the host platform: a renderer that replays a visualization's paint commands.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualEditorRenderer
    {
        IVisuState VisuState { get; }
        /// <summary>State the paint commands keep between commands of one renderer.</summary>
        object Data { get; set; }
        void AddInvalidRect(Rectangle rect);
    }
}
