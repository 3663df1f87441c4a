/*
 * Cell editor that toggles a mapping cell between its two variable modes without real input.
 * BeginEdit returns a zero-sized text box that carries the current cell value in its Tag and
 * reports the edit as already complete. AcceptEdit reads that Tag back and returns the other mode.
 */
using _3S.ElreVia.Controls.Controls;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	internal class MappingTreeTableViewEditor : ITreeTableViewEditor
	{
		public static readonly ITreeTableViewEditor Singleton = new MappingTreeTableViewEditor();

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			TextBox textBox = new TextBox();
			textBox.Bounds = Rectangle.Empty;
			textBox.Tag = node.CellValues[nColumnIndex];
			bEditComplete = true;
			return textBox;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			if (control.Tag is MappingTreeTableViewCellValue)
			{
				switch ((MappingTreeTableViewCellValue)control.Tag)
				{
					// None, and any value outside the named members, stays None. Only the two
					// variable modes swap.
					default:
					case MappingTreeTableViewCellValue.None:
						return MappingTreeTableViewCellValue.None;
					case MappingTreeTableViewCellValue.CreateVariable:
						return MappingTreeTableViewCellValue.MapToExistingVariable;
					case MappingTreeTableViewCellValue.MapToExistingVariable:
						return MappingTreeTableViewCellValue.CreateVariable;
				}
			}

			// A Tag of any other type yields no new value.
			return null;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
	}
}
