// Stand-in for the host platform: the main window as the parts see it.
using System.Windows.Forms;

namespace _3S.ElreVia.Core.ComponentModel
{
    public interface IWinFormWrapper : IWin32Window
    {
        Cursor Cursor { get; set; }

        string Text { get; set; }
    }
}
