// Stand-in for the host platform: a tree-table cell editor whose control keeps a position (a caret offset) between edits.
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public interface ITreeTableViewEditor2 : ITreeTableViewEditor
    {
        void SetPositionOffset(long lPositionOffset, Control control);

        long GetPositionOffset(Control control);
    }
}
