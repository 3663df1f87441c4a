// Stand-in for the host platform: a split container that the host scales with the screen's DPI; here a plain split container.
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class SplitContainerDpiAware : SplitContainer
    {
    }
}
