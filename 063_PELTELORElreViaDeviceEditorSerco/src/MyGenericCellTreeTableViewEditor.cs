using System.Collections.Generic;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	/// <summary>
	/// Edits the generic cell values of the parameter and oversampling tables: a choice from a list
	/// in a drop-down list, a choice or a value of its own in an editable drop-down, a number of a
	/// range in a text box (a number out of range leaves the cell unchanged), any other value as
	/// text. A label cell is not edited.
	/// </summary>
	internal class MyGenericCellTreeTableViewEditor : ITreeTableViewEditor
	{
		private static readonly ITreeTableViewEditor s_editor = new MyGenericCellTreeTableViewEditor();

		public static ITreeTableViewEditor Editor
		{
			get { return s_editor; }
		}

		public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			object value = node.CellValues[nColumnIndex];
			bEditComplete = false;
			if (value is LabelCellTreeTableViewCellData)
				return null;
			FixedChoiceAndValueCellTreeTableViewCellData choiceAndValue = value as FixedChoiceAndValueCellTreeTableViewCellData;
			FixedChoiceCellTreeTableViewCellData choice = value as FixedChoiceCellTreeTableViewCellData;
			if (choiceAndValue != null || choice != null)
			{
				ComboBox combo = new ComboBox();
				combo.DropDownStyle = choice != null ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
				combo.Tag = value;
				if (choice != null)
				{
					foreach (object item in choice.Items)
						combo.Items.Add(item);
					combo.SelectedIndex = choice.Selection < combo.Items.Count ? choice.Selection : -1;
				}
				else
				{
					foreach (PossibleValue item in choiceAndValue.Items)
						combo.Items.Add(item.stEnumString);
					combo.Text = choiceAndValue.ToString();
				}
				return combo;
			}
			TextBox textBox = new TextBox();
			textBox.Tag = value;
			textBox.Text = cImmediate != '\0' ? cImmediate.ToString() : System.Convert.ToString(value);
			return textBox;
		}

		public object AcceptEdit(TreeTableViewNode node, Control control)
		{
			FixedChoiceCellTreeTableViewCellData choice = control.Tag as FixedChoiceCellTreeTableViewCellData;
			if (choice != null)
				return new FixedChoiceCellTreeTableViewCellData(((ComboBox)control).SelectedIndex, choice.Items);
			FixedChoiceAndValueCellTreeTableViewCellData choiceAndValue = control.Tag as FixedChoiceAndValueCellTreeTableViewCellData;
			if (choiceAndValue != null)
			{
				// A listed text selects its entry (with its value); other text is the value of the
				// first entry whose value may be edited.
				List<PossibleValue> items = new List<PossibleValue>();
				foreach (PossibleValue item in choiceAndValue.Items)
					items.Add(item);
				int nIndex = items.FindIndex(item => item.stEnumString == control.Text && !item.bValueEditable);
				if (nIndex >= 0)
					return new FixedChoiceAndValueCellTreeTableViewCellData(nIndex, items, items[nIndex].lEnumValue);
				long lValue;
				nIndex = items.FindIndex(item => item.bValueEditable);
				if (nIndex < 0 || !long.TryParse(control.Text.Trim(), out lValue))
					return null;
				return new FixedChoiceAndValueCellTreeTableViewCellData(nIndex, items, lValue);
			}
			Range32CellTreeTableViewCellData range = control.Tag as Range32CellTreeTableViewCellData;
			if (range != null)
			{
				if (!range.IsValid(control.Text))
					return null;
				return new Range32CellTreeTableViewCellData(control.Text.Trim(), range.Minimum, range.Maximum, range.Signed, range.Converter);
			}
			return control.Text;
		}

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
	}
}
