// Stand-in for the host platform: a renderer that waits for an entered value's answer.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IRendererExtension3
    {
        bool CommittingEnteredValue { get; set; }
    }
}
