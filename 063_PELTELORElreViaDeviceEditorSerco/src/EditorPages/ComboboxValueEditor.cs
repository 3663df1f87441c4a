/*
 * Works as a small movable editor for one cell that offers a fixed list of choices plus an
 * optional number. On Load it fills the drop-down from the cell's items and selects the one at the
 * cell's Selection index; choosing another item redoes the setup. When the chosen item is
 * editable, the number box is enabled with that item's limits. Reading Data writes the result back
 * into the cell unless Cancel was pressed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using _3S.ElreVia.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3.EditorPages
{
	public partial class ComboboxValueEditor: UserControl
	{
		FixedChoiceAndValueCellTreeTableViewCellData _data;
		/// <summary>
		/// True only while Load fills the list, so the selection handler ignores the index changes
		/// Load makes itself.
		/// </summary>
		bool _bLoad = false;
		/// <summary>
		/// Set by Cancel; makes Data return the cell without writing anything into it.
		/// </summary>
		bool _bCancel = false;
		private Button _btOk;
		private Button _btCancel;
		private ComboBox _cbxValue;
		
		public ComboboxValueEditor(FixedChoiceAndValueCellTreeTableViewCellData celldata)
		{
			_data = celldata;
			InitializeComponent();
		}
		
		private void panelTitleBar_MouseDown(object sender, MouseEventArgs e)
		{
			moveIsActive = true;
			startMousePosition = e.Location;
		}

		private void panelTitleBar_MouseUp(object sender, MouseEventArgs e)
		{
			moveIsActive = false;
		}

		
		private void panelTitleBar_MouseMove(object sender, MouseEventArgs e)
        {
			if (moveIsActive == false)
				return;
			Point xy = startMousePosition;
			// The shift is the mouse offset from where it was pressed: pressed at (10,5) and now
			// at (14,3) moves the control by (4,-2).
			xy.X = (e.X - startMousePosition.X);
			xy.Y = (e.Y - startMousePosition.Y) ;
			Point n = new Point();
			n.X = this.Bounds.X + xy.X;
			n.Y = this.Bounds.Y + xy.Y;
            this.Bounds = new Rectangle(n, this.Bounds.Size);
        }
		
		/// <summary>
		/// The getter writes into the shared cell object. An enabled number box supplies the value;
		/// otherwise the selected choice's enum value is used. An absent or out-of-range selection
		/// leaves Value as it was.
		/// </summary>
		public FixedChoiceAndValueCellTreeTableViewCellData Data
		{
			get
			{
				if (!_bCancel)
				{
					if (_numValue.Enabled)
					{
						_data.Value = (long)_numValue.Value;
					}
					else
					{
						if ((_cbxValue.SelectedIndex >= 0) && (_cbxValue.SelectedIndex < _data.Items.Count))
						{
							PossibleValue p = (_data.Items[_cbxValue.SelectedIndex] as PossibleValue);
							_data.Value = p.lEnumValue;
						}
					}
				}
				return _data;
			}
		}
		void _btOk_Click(object sender, EventArgs e)
		{
			this.Parent.Focus();
		}
		void _btCancel_Click(object sender, EventArgs e)
		{
			_bCancel = true;
			this.Tag = null;
			this.Parent.Focus();
		}
		void ComboboxValueEditor_Load(object sender, EventArgs e)
		{
			try
			{
				_bLoad = true;
				PossibleValue value = null;
				_cbxValue.Items.Clear();
				// Combo indices follow item order, so the item whose index equals Selection is
				// selected and sets up the number box.
				foreach (PossibleValue pv in _data.Items)
				{
					int ixc = _cbxValue.Items.Add(pv.stEnumString);
					if (_data.Selection == ixc)
					{
						_cbxValue.SelectedIndex = ixc;
						value = pv;
					}
				}
				if ((value != null) && (value.bValueEditable))
				{
					_numValue.Minimum = value.lMinimum;
					_numValue.Maximum = value.lMaximum;
					
					// A stored value outside the limits, such as 150 with limits 0 to 100, is not
					// copied into the box.
					if (_data.Value >= value.lMinimum && _data.Value <= value.lMaximum)
						_numValue.Value = _data.Value;
						
					_numValue.Enabled = true;
				}
				else
				{
					_numValue.Text = String.Empty;
					_numValue.Enabled = false;
				}
			}
			finally
			{
				_bLoad = false;
			}
		}
		
		void _cbxValue_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_bLoad)
			{
				PossibleValue value = null;
				foreach (PossibleValue pv in _data.Items)
				{
					// Items are matched by display text, and the first item with that text wins.
					if (pv.stEnumString == _cbxValue.SelectedItem.ToString())
					{
						value = pv;
						break;
					}
				}
				if (value != null)
				{
					if (value.bValueEditable)
					{
						_numValue.Enabled = true;
						_numValue.Minimum = (decimal)value.lMinimum;
						_numValue.Maximum = (decimal)value.lMaximum;
						
						// Presets the box with the choice's own enum value when it lies inside the
						// limits.
						if (((decimal)value.lEnumValue >= _numValue.Minimum) && ((decimal)value.lEnumValue <= _numValue.Maximum))
							_numValue.Value = (decimal)value.lEnumValue ;
					}
					else
					{
						_numValue.Text = String.Empty;
						_numValue.Enabled = false;
					}
				}
			}
		}
		NumericUpDown _numValue;
		Panel panel1;
		Label label2;
		Label label1;
		bool moveIsActive;
		Point startMousePosition;
	}
}
