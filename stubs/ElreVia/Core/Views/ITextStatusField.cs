// Stand-in for the host platform: a status-bar field that shows a text (the host asks each one for its text while it is visible).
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
