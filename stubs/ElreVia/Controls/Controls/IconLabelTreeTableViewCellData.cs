// Stand-in for the host platform: a tree-table cell that shows an image before its text.
using System.Drawing;

namespace _3S.ElreVia.Controls.Controls
{
    public class IconLabelTreeTableViewCellData
    {
        public IconLabelTreeTableViewCellData(Image image, string stLabel)
        {
            Image = image;
            Label = stLabel;
        }

        public Image Image { get; }

        public string Label { get; }

        public override string ToString() => Label;
    }
}
