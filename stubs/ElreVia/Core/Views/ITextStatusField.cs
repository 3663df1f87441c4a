// Stand-in for the host platform: a field of the main window's status bar: its text, colours and width.
using System.Drawing;
using _3S.ElreVia.Core.Commands;

namespace _3S.ElreVia.Core.Views
{
    public interface ITextStatusField
    {
        int Width { get; }

        ICommand DoubleClickCommand { get; }

        Color BackColor { get; }

        Color ForeColor { get; }

        bool Visible { get; }

        string Text { get; }
    }
}
