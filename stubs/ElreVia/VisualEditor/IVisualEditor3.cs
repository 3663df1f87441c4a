// Stand-in for the host platform: the visual editor's zoom.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualEditor3
    {
        float ZoomFactor { get; }
    }
}
