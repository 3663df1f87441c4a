// Stand-in for the host platform: edits the cells of one column of the second property view.
using System.Windows.Forms;

namespace _3S.ElreVia.PropertyView2
{
    public interface ITreeTableViewEditor
    {
        Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete);

        object AcceptEdit(ITreeTableViewNode node, Control control);

        bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex);
    }
}
