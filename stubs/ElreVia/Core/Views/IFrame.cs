// Stand-in for the host platform: the main window.
using System.Windows.Forms;

namespace _3S.ElreVia.Core.Views
{
    public interface IFrame
    {
        Form Form { get; }
    }
}
