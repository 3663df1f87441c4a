using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The editor's cursors while elements are dragged (written from the editor's calls): a plain move, a move that puts
	/// the elements into a group, and one that takes them out of it. The repository ships no cursor files, so these are
	/// standard cursors, one for each.
	/// </summary>
	internal static class VisuCursors
	{
		internal static Cursor Pan => Cursors.SizeAll;

		internal static Cursor PanAdd => Cursors.Hand;

		internal static Cursor PanRemove => Cursors.No;
	}
}
