// Stand-in for the host platform: one command of a visualization's paint stream.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualPaintCommand
    {
        void Execute(Graphics g, IVisualEditorRenderer rend);
    }
}
