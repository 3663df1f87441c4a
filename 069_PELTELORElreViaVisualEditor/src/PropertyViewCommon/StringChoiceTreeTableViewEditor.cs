using System;
using System.Collections;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
    /// <summary>
    /// The first property view's combo-box editor over a fixed list of strings (the text lists or image pools a
    /// dynamic text or image names). Free text is allowed; entries are quoted with apostrophes unless told otherwise.
    /// </summary>
    public class StringChoiceTreeTableViewEditor : ITreeTableViewEditor
    {
        private readonly ArrayList _items = new ArrayList();
        private readonly bool _bSorted;

        public StringChoiceTreeTableViewEditor(ICollection items, bool bResultWithApostrophe = true, bool bSorted = false)
        {
            foreach (object item in items)
            {
                string stItem = item.ToString();
                // Blank entries, such as the leading empty choice, stay unquoted so they still mean "none".
                _items.Add(bResultWithApostrophe && !string.IsNullOrWhiteSpace(stItem) ? "'" + stItem + "'" : stItem);
            }
            _bSorted = bSorted;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            ComboBox comboBox = new ComboBox();
            comboBox.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Edit);
            comboBox.DropDownStyle = ComboBoxStyle.DropDown;
            comboBox.Font = view.Font;
            comboBox.Sorted = _bSorted;

            // With no match the first entry is selected (nothing, when sorted).
            string stValue = Convert.ToString(node.CellValues[nColumnIndex]);
            int nSelPos = 0;
            string stItemToSelect = string.Empty;
            for (int i = 0; i < _items.Count; i++)
            {
                string stItem = (string)_items[i];
                if (stItem.Equals(stValue))
                {
                    nSelPos = i;
                    stItemToSelect = stItem;
                }
                comboBox.Items.Add(stItem);
            }

            if (_bSorted)
                comboBox.SelectedItem = stItemToSelect;
            else if (comboBox.Items.Count > 0)
                comboBox.SelectedIndex = nSelPos;
            return comboBox;
        }

        /// <summary>The entry chosen, or the text typed.</summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            ComboBox comboBox = (ComboBox)control;
            return comboBox.SelectedIndex >= 0 ? comboBox.SelectedItem : comboBox.Text;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
