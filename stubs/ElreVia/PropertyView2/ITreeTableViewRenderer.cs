// Stand-in for the host platform: draws the cells of one column of the second property view.
using System.Drawing;

namespace _3S.ElreVia.PropertyView2
{
    public interface ITreeTableViewRenderer
    {
        void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g);

        Rectangle GetEditableArea(ITreeTableViewNode node, int nColumnIndex, Graphics g);

        int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g);

        string GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex);
    }
}
