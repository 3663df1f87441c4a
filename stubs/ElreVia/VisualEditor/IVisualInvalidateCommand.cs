// Stand-in for the host platform: a paint command that invalidates, not draws.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualInvalidateCommand
    {
        void ExecuteInvalidate(IVisualEditorRenderer rend);
    }
}
