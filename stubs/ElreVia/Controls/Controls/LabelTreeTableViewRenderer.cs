// Stand-in for the host platform: shows a cell's value as text.
using System;
using System.Drawing;

namespace _3S.ElreVia.Controls.Controls
{
    public class LabelTreeTableViewRenderer : ITreeTableViewRenderer
    {
        private readonly bool _bPathEllipses;

        public LabelTreeTableViewRenderer(bool bPathEllipses)
        {
            _bPathEllipses = bPathEllipses;
        }

        public static ITreeTableViewRenderer NormalString { get; } = new LabelTreeTableViewRenderer(false);

        protected virtual FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex) => FontStyle.Regular;

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            using (var font = new Font(SystemFonts.DefaultFont, GetFontStyle(node, nColumnIndex)))
                g.DrawString(GetText(node, nColumnIndex), font, Brushes.Black, PointF.Empty);
        }

        public virtual string GetText(TreeTableViewNode node, int nColumnIndex) => Convert.ToString(node.View.GetModelNode(node)?.GetValue(nColumnIndex));
    }
}
