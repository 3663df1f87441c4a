/*
 * Shows and edits the settings of one file transfer action as seven rows of labels and fields. The
 * constructor fills the two drop-down lists, lays out the rows from top to bottom with AddRow, and
 * sizes the control to fit them. The properties read and write the fields directly, so a caller
 * loads values by setting them and collects the edits by reading them back. Changing the transfer
 * type relabels the object-name row. SetPositionOffset and GetPositionOffset convert between the
 * focused text box and a PositionId value, so a caller can record a position and restore it later.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem.Input
{
	/// <summary>
	/// The settings of a file transfer action as the input configuration shows them: direction and type of the transfer,
	/// the file (or stream) on the controller, the control flags and the variables for the transfer's state.
	/// </summary>
	public class FileTransferInputActionControl : UserControl, IInputActionControl
	{
		/// <summary>
		/// DropDownList lets the user pick only a listed entry, so SelectedItem stays one of the
		/// enum values that the properties below cast it back to.
		/// </summary>
		private readonly ComboBox _cbDirection = new ComboBox { Name = "_cbDirection", DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly ComboBox _cbType = new ComboBox { Name = "_cbType", DropDownStyle = ComboBoxStyle.DropDownList };
		/// <summary>
		/// Its text comes only from UpdatePlcObjectNameLabel, because it depends on the selected
		/// transfer type.
		/// </summary>
		private readonly Label _lblPlcObjectName = new Label();
		private readonly TextBox _tbPlcObjectName = new TextBox { Name = "_tbPlcObjectName" };
		private readonly TextBox _tbControlFlags = new TextBox { Name = "_tbControlFlags" };
		private readonly TextBox _tbTransferActiveVar = new TextBox { Name = "_tbTransferActiveVar" };
		private readonly TextBox _tbTransferSuccessfulVar = new TextBox { Name = "_tbTransferSuccessfulVar" };
		private readonly TextBox _tbErrorCodeVar = new TextBox { Name = "_tbErrorCodeVar" };
		private int _nProjectHandle = -1;
		private Guid _gdOwningObject;

		public FileTransferInputActionControl()
		{
			// The lists hold boxed enum values, and the TransferDirection and TransferType setters
			// find an entry by value equality.
			_cbDirection.Items.AddRange(new object[] { TransferDirection.PlcToVisu, TransferDirection.VisuToPlc });
			_cbType.Items.AddRange(new object[] { TransferType.FileTransfer, TransferType.Streaming });
			// Both indexes are set before the handler below is attached, so they raise no label
			// update; the constructor calls UpdatePlcObjectNameLabel itself at the end instead.
			_cbDirection.SelectedIndex = 0;
			_cbType.SelectedIndex = 0;
			_cbType.SelectedIndexChanged += (s, e) => UpdatePlcObjectNameLabel();
			// Each AddRow call places one row at y and moves y down 28 pixels, so seven rows take
			// y from 8 to 204.
			int y = 8;
			AddRow(new Label { Text = Strings.FileTransferDirection }, _cbDirection, ref y);
			AddRow(new Label { Text = Strings.FileTransferType }, _cbType, ref y);
			AddRow(_lblPlcObjectName, _tbPlcObjectName, ref y);
			AddRow(new Label { Text = Strings.FileTransferControlFlags_Name }, _tbControlFlags, ref y);
			AddRow(new Label { Text = Strings.FileTransferActiveVar }, _tbTransferActiveVar, ref y);
			AddRow(new Label { Text = Strings.FileTransferSuccessfulVar }, _tbTransferSuccessfulVar, ref y);
			AddRow(new Label { Text = Strings.FileTransferErrorCodeVar }, _tbErrorCodeVar, ref y);
			// The fields end at 185 + 225 = 410, which leaves a 10-pixel margin in the width of
			// 420; the height of 212 adds 8 pixels below the last row.
			Size = new Size(420, y + 8);
			UpdatePlcObjectNameLabel();
		}

		/// <summary>
		/// Labels start at x 8 and are 170 wide, and fields start at x 185 and are 225 wide. The
		/// label sits 3 pixels lower so that its text lines up with the field's text.
		/// </summary>
		private void AddRow(Label label, Control field, ref int y)
		{
			label.Location = new Point(8, y + 3);
			label.Size = new Size(170, 20);
			field.Location = new Point(185, y);
			field.Size = new Size(225, 20);
			Controls.Add(label);
			Controls.Add(field);
			y += 28;
		}

		private void UpdatePlcObjectNameLabel()
		{
			// FileTransfer gives the file label; Streaming, the only other listed type, gives the
			// streaming label.
			_lblPlcObjectName.Text = TransferType == TransferType.FileTransfer ? Strings.FileTransferPlcObjName_File : Strings.FileTransferPlcObjName_Streaming;
		}

		/// <summary>The project and object (the visualization) whose variables the fields' input assistance offers.</summary>
		internal void InitializeIntellisense(int nProjectHandle, Guid gdOwningObject)
		{
			_nProjectHandle = nProjectHandle;
			_gdOwningObject = gdOwningObject;
		}

		internal TransferDirection TransferDirection
		{
			get { return (TransferDirection)_cbDirection.SelectedItem; }
			set { _cbDirection.SelectedItem = value; }
		}

		internal TransferType TransferType
		{
			get { return (TransferType)_cbType.SelectedItem; }
			set { _cbType.SelectedItem = value; }
		}

		internal string PlcObjectName
		{
			get { return _tbPlcObjectName.Text; }
			set { _tbPlcObjectName.Text = value ?? string.Empty; }
		}

		internal string ControlFlags
		{
			get { return _tbControlFlags.Text; }
			set { _tbControlFlags.Text = value ?? string.Empty; }
		}

		internal string TransferActiveVar
		{
			get { return _tbTransferActiveVar.Text; }
			set { _tbTransferActiveVar.Text = value ?? string.Empty; }
		}

		internal string TransferSuccessfulVar
		{
			get { return _tbTransferSuccessfulVar.Text; }
			set { _tbTransferSuccessfulVar.Text = value ?? string.Empty; }
		}

		internal string ErrorCodeVar
		{
			get { return _tbErrorCodeVar.Text; }
			set { _tbErrorCodeVar.Text = value ?? string.Empty; }
		}

		public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
		{
			// The place is always (20, 30) with a single-line border, whatever node and view
			// rectangles are passed in.
			Location = new Point(20, 30);
			BorderStyle = BorderStyle.FixedSingle;
		}

		/// <summary>Focuses the field the position's id names (PositionId in its low six bits).</summary>
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			// Only the low six bits name the field, and higher bits are dropped. A value that
			// matches none of the five ids focuses the control itself.
			switch ((PositionId)(int)(lPositionOffset & 0x3F))
			{
				case PositionId.PlcObjectName: _tbPlcObjectName.Focus(); break;
				case PositionId.TransferActiveVar: _tbTransferActiveVar.Focus(); break;
				case PositionId.TransferSuccesfulVar: _tbTransferSuccessfulVar.Focus(); break;
				case PositionId.ErrorCodeVar: _tbErrorCodeVar.Focus(); break;
				case PositionId.ControlFlags: _tbControlFlags.Focus(); break;
				default: Focus(); break;
			}
		}

		public long GetPositionOffset(Control control)
		{
			// The checks run in this order, and the first focused box wins. When none of these
			// four has focus, including when a drop-down list or the object-name box has it, the
			// result is PlcObjectName. Reading the position and then setting it therefore moves
			// focus to the object-name box.
			if (_tbTransferActiveVar.Focused) return (long)PositionId.TransferActiveVar;
			if (_tbTransferSuccessfulVar.Focused) return (long)PositionId.TransferSuccesfulVar;
			if (_tbErrorCodeVar.Focused) return (long)PositionId.ErrorCodeVar;
			if (_tbControlFlags.Focused) return (long)PositionId.ControlFlags;
			return (long)PositionId.PlcObjectName;
		}
	}
}
