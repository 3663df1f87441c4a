// Stand-in for the host platform: an editor view that the frame shows as a modal dialog (its form).
using System.Windows.Forms;

namespace _3S.ElreVia.Core.Views
{
    public interface IModalEditorView : IEditorView
    {
        Form Form { get; }
    }
}
