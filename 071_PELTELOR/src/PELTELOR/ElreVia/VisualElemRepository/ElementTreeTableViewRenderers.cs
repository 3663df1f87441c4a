/*
 * Draws, measures and orders the rows of the element list. Both renderers are shared through
 * Singleton instances. The icon renderer reads each row's model node and draws the cell's image
 * and text, shifting sub-element rows to the right. The comparer sorts VisualElementNode rows so
 * that each element comes before its own sub-elements.
 */
using System;
using System.Collections;
using System.Drawing;
using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>The element list's name column: the element's image, then its name (a sub-element's indented).</summary>
	internal class ElementIconTreeTableViewRenderer : ITreeTableViewRenderer
	{
		public static ElementIconTreeTableViewRenderer Singleton { get; } = new ElementIconTreeTableViewRenderer();

		public void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			var data = node.View.GetModelNode(node)?.GetValue(nColumnIndex) as IconLabelTreeTableViewCellData;
			// Sub-element rows move 16 pixels, one icon width, to the right: the image goes to x
			// 16 and the text to x 34, instead of 0 and 18.
			int nIndent = ((VisualElementNode)node.View.GetModelNode(node)).IsSubElement ? 16 : 0;
			if (data?.Image != null)
				g.DrawImage(data.Image, nIndent, 0, 16, 16);
			g.DrawString(GetText(node, nColumnIndex), SystemFonts.DefaultFont, Brushes.Black, nIndent + 18, 0);
		}

		public string GetText(TreeTableViewNode node, int nColumnIndex) => Convert.ToString(node.View.GetModelNode(node)?.GetValue(nColumnIndex));

		public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g) => node.GetBounds(nColumnIndex, CellBoundsPortion.Edit);

		/// <summary>
		/// The 18 covers the 16-pixel icon plus a 2-pixel gap before the text.
		/// </summary>
		public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g) => 18 + (int)g.MeasureString(GetText(node, nColumnIndex), SystemFonts.DefaultFont).Width;

		public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex) => GetText(node, nColumnIndex);
	}

	/// <summary>The element list's other columns: their text.</summary>
	internal class ElementTextTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public static ElementTextTreeTableViewRenderer Singleton { get; } = new ElementTextTreeTableViewRenderer();

		private ElementTextTreeTableViewRenderer()
			: base(false)
		{
		}
	}

	/// <summary>Orders the element list by element name; an element's sub-elements follow it in their order.</summary>
	internal class VisualElementNodeComparer : IComparer
	{
		public static VisualElementNodeComparer Singleton { get; } = new VisualElementNodeComparer();

		public int Compare(object x, object y)
		{
			var left = (VisualElementNode)x;
			var right = (VisualElementNode)y;
			int nResult = string.Compare(left.Element.Name, right.Element.Name, StringComparison.CurrentCultureIgnoreCase);
			// Rows with different names are ordered by name. The same name on different elements
			// falls back to the type name, ignoring case. Only two rows of the same element get
			// past this check.
			if (nResult != 0 || left.Element != right.Element)
				return nResult != 0 ? nResult : string.Compare(left.Element.TypeName, right.Element.TypeName, StringComparison.OrdinalIgnoreCase);
			// The element's own row counts as -1, so it comes first, and its sub-elements follow
			// by SubElementIndex: -1, 0, 1 and so on.
			return (left.IsSubElement ? left.SubElementIndex : -1).CompareTo(right.IsSubElement ? right.SubElementIndex : -1);
		}
	}
}
