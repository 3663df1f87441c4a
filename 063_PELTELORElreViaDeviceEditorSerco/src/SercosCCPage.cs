/*
 * Provides an owner-drawn checked list view and an editor page for configuring cross
 * communications between producers and consumers. MultiCheckedListView paints only the rows near
 * the clip rectangle, shades rows in bands, greys disabled indices, and toggles checks by click.
 * It toggles on the first click when CheckOnClick is set, or otherwise on a repeat click on the
 * same row. SercosCCPage binds a tree table to a SercosCCModel. Reload fills the model from the
 * connector's stored configuration, and RefreshTable marks entries that no longer exist among the
 * available options as invalid. The add, edit and delete handlers change the model and flag the
 * page as changed, and Save writes the top-level nodes back to the connector only when committed
 * and changed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using System.Drawing;
using _3S.ElreVia.Controls;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorSercos3;
using _3S.ElreVia.Utilities;
using System.ComponentModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	public class MultiCheckedListView : ListView
	{
		/// <summary>
		/// When true, one left click toggles the selected row; when false, a second click on the
		/// same row is needed.
		/// </summary>
		private bool _checkOnClick = false;
		/// <summary>
		/// Read-only state: lightens text and checkboxes, blocks click toggling and double clicks,
		/// and disables context menu items.
		/// </summary>
		private bool _bReadOnly = false;
		/// <summary>
		/// Boxed int row indices whose check state cannot change and whose text is drawn lighter;
		/// SetIndexDisabledState keeps it free of duplicates.
		/// </summary>
		private System.Collections.ArrayList _disabledIndices = new System.Collections.ArrayList();
		/// <summary>
		/// Holds each context menu item's Enabled value from before ReadOnly was switched on, so
		/// switching it off can restore it.
		/// </summary>
		private LDictionary<MenuItem, bool> _dictEnable = new LDictionary<MenuItem, bool>();
		/// <summary>
		/// Starts at -1, so the very first click can never count as a repeat click.
		/// </summary>
		private int _prevSelectedIndex = -1; //store the previous selected index (for two clicks to check/uncheck an item)

		public MultiCheckedListView()
			: base()
		{
			this.OwnerDraw = true;
			this.View = View.Details;
			HeaderStyle = ColumnHeaderStyle.Nonclickable;

			DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this_DrawColumnHeader);

			// UserPaint routes row painting into OnPaint and RedrawItem, and double buffering with
			// all painting in WM_PAINT keeps the full background fill from flickering.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
		}

		private void this_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			// Only item rows are custom-drawn; column headers keep the system rendering.
			e.DrawDefault = true;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Key value 13 becomes a synthetic left click at 0,0, which takes the same toggle path
			// as the mouse, because OnMouseClick reads the selected index and not the coordinates.
			if (e.KeyValue == 13)
			{
				System.Windows.Forms.MouseEventArgs clickEvent = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
				this.OnMouseClick(clickEvent);
			}
			if (e.KeyValue == 38)
			{ 
				//redraw on page-up
				this.Invalidate(this.ClientRectangle); 
			}			
			base.OnKeyDown(e);
		}

		protected override void WndProc(ref Message m)
		{
			// Base processing runs first, so the new scroll position is already in place when the
			// whole client area is invalidated and repainted with the custom rows.
			base.WndProc(ref m);
			if (m.Msg == 0x115) //WM_VSCROLL
			{ 
				this.Invalidate(this.ClientRectangle); 
			}
			if (m.Msg == 0x20A) //WM_MOUSEWHEEL
			{ 
				this.Invalidate(this.ClientRectangle); 
			}
		}

		public int[] GetDisabledIndices()
		{
			// ToArray with typeof(int) needs every stored entry to be an int, which
			// SetIndexDisabledState guarantees for entries it adds.
			return (int[])_disabledIndices.ToArray(typeof(int));
		}

		public bool GetIndexDisabledState(int index)
		{
			return _disabledIndices.Contains(index);
		}

		public void SetIndexDisabledState(int index, bool isDisabled)
		{
			// Adding is guarded against duplicates, so a single Remove clears an index, and the
			// repaint afterwards shows the greying at once.
			if (isDisabled)
			{
				if (!_disabledIndices.Contains(index))
					_disabledIndices.Add(index);
			}
			else
				_disabledIndices.Remove(index);

			this.Invalidate(this.ClientRectangle);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			int itemCount = 0;

			// Example: with a row height of 17, a clip Y of 170 and TopItem index 5, drawing
			// starts at 170/17 + 5 - 2 = 13. Starting two rows early repaints partly covered rows,
			// and the start is clamped at 0. A clip height of 85 gives 85/17 + 1 = 6, so the
			// inclusive loop draws rows 13 to 19 while staying below Items.Count. With no TopItem,
			// nothing is filled or drawn here.
			if (this.TopItem != null)
			{
				//fill back ground
				e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Window, e.ClipRectangle);

				//draw items
				int iFirstItem = this.TopItem.Bounds.Height != 0 ? (e.ClipRectangle.Y / this.TopItem.Bounds.Height) + this.TopItem.Index - 2 : 0; //Quicker draw mechanism, that uses knowledge of the height of an item.
				if (iFirstItem < 0)
					iFirstItem = 0;
				itemCount = this.TopItem.Bounds.Height != 0 ? (e.ClipRectangle.Height / this.TopItem.Bounds.Height) + 1 : 1; //Quicker draw mechanism, that uses knowledge of the height of an item.
				for (int i = 0; i <= itemCount && iFirstItem + i < this.Items.Count; i++)
				{
					ListViewItem currItem = this.Items[iFirstItem + i];

					//build ListViewItemStates of the item
					System.Windows.Forms.ListViewItemStates states = 0;
					// Only Selected and Checked are put into the state, so the Focused branch in
					// RedrawItem depends on states passed by other callers.
					if (currItem.Selected)
						states |= ListViewItemStates.Selected;
					if (currItem.Checked)
						states |= ListViewItemStates.Checked;

					//create event args and pass it to event handler
					System.Windows.Forms.DrawListViewItemEventArgs drawArgs = new System.Windows.Forms.DrawListViewItemEventArgs(
						e.Graphics,
						currItem,
						currItem.Bounds,
						currItem.Index,
						states
						);

					// The item is passed as sender, but RedrawItem reads only the event args.
					this.RedrawItem(currItem, drawArgs);
				}
			}

			base.OnPaint(e);

			// A separator is drawn two pixels left of each column's right edge. Example: widths
			// 100 and 80 give lines at x 98 and 178.
			if (GridLines && Columns.Count > 0)
			{
				int xlef = 0;
				for (int i = 0; i < Columns.Count; i++)
				{
					int wid = Columns[i].Width;
					Rectangle rc = new Rectangle(xlef, e.ClipRectangle.Y, wid - 2, e.ClipRectangle.Height);
					Pen pen = new Pen(SystemBrushes.Control);
					e.Graphics.DrawLine(pen, rc.Right, rc.Top, rc.Right, rc.Bottom);

					xlef += wid;
				}
			}
		}
		
		private void RedrawItem(object sender, DrawListViewItemEventArgs e)
		{
			ListViewItem item = e.Item;
			bool bkWhite = false;
			Rectangle rcItem = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width, e.Bounds.Height);

			//calculate whether the line has white background - this is freaky, isn't it? 
			bool findStepLine = false;
			// With more than one column, the shade flips at every row up to and including this one
			// that has a single subitem, so such a row and the rows under it share a shade.
			// Example: row 0 (single) and row 1 (several subitems) are both white, and row 2
			// (single) turns grey. If no row up to this one is single, even indices are white.
			if (this.Columns.Count > 1)
			{ //there are more than one column, this is step line without more info line
				for (int i = 0; i <= item.Index; i++)
					if (this.Items[i].SubItems.Count == 1)
					{ //step line
						findStepLine = true;
						bkWhite = !bkWhite; //negate
					}
			} //else only one column, this is step line with more info line
			if (!findStepLine)
				bkWhite = (item.Index % 2) == 0; //if no step line found, normal step line colors evaluation
			//fill line background
			if (bkWhite)
				e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Window, rcItem);
			else
				e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Control, rcItem);

			//calc the boundes of all rectangles
			Rectangle rcCheck = new Rectangle(
				e.Bounds.Left,
				e.Bounds.Top,
				15,
				15
				);
			// The checkbox takes a 15-pixel square at the row's left edge, shrunk to 13, so the
			// text area begins 14 pixels in.
			rcCheck.Inflate(-1, -1);
			Rectangle rcText = new Rectangle(
				rcCheck.Right,
				e.Bounds.Top,
				e.Bounds.Width - rcCheck.Width - 1,
				e.Bounds.Height
				);

			Color foreColor = SystemColors.ControlText;
			// Disabled rows get a lightened colour, and read-only lightens again, so a disabled
			// row in read-only mode is lightened twice.
			if (this._disabledIndices.Contains(e.Item.Index))
			{
				foreColor = ControlPaint.LightLight(SystemColors.ControlText);
			}
			Brush foreBrush = _bReadOnly ? new SolidBrush(ControlPaint.LightLight(foreColor)) : new SolidBrush(foreColor);


			//if selected, fill rectangle
			if ((e.State & ListViewItemStates.Selected) != 0)
			{
				// The selection fill and outline cover only the text area, leaving the checkbox
				// column in its band colour.
				Brush fillBrush = new SolidBrush(ColorHelper.GetVSNetSelectionColor());
				e.Graphics.FillRectangle(fillBrush, rcText);
				System.Drawing.Pen pen = new System.Drawing.Pen(SystemColors.Highlight);
				e.Graphics.DrawRectangle(pen, rcText.X, rcText.Y, rcText.Width - 1, rcText.Height - 1);
			}
			
			//offsets for text to be drawn
			int left = rcText.X;
			int top = rcText.Y;

			//foreach subitem 
			for (int i = 0; i < item.SubItems.Count && i < this.Columns.Count; i++)
			{
				System.Drawing.Font itemFont;
				int width;
				System.Drawing.StringAlignment format = System.Drawing.StringAlignment.Near;
				// A row is bold when its second subitem is empty or it has at most three subitems;
				// the same test decides below whether a checkbox is drawn and, in OnMouseClick,
				// whether a click may toggle the row.
				if (((item.SubItems.Count > 1) && (item.SubItems[1].Text == string.Empty)) || (item.SubItems.Count <= 3))
					itemFont = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold);
				else
					itemFont = this.Font;

				//calc the boundes of this subitem
				Rectangle rcSubText;
				string text;
				try
				{
					ColumnHeader column = this.Columns[i];

					//determine the text alingment ofthe column
					switch (column.TextAlign)
					{
						case HorizontalAlignment.Left:
							format = System.Drawing.StringAlignment.Near;
							break;
						case HorizontalAlignment.Center:
							format = System.Drawing.StringAlignment.Center;
							break;
						case HorizontalAlignment.Right:
							format = System.Drawing.StringAlignment.Far;
							break;
					}

					width = column.Width;
					// The first column gives up 16 pixels to the checkbox. Example: at width 120,
					// its text box starts at row x + 15, and the next column starts at x + 14 +
					// 104 = x + 118.
					if (i == 0)
						width -= 16;

				}
				catch
				{
					width = 100; //this branch should be never called. Just prevent potential exception.
				}
				// Each subitem box is one font line high from the row top, so taller text is
				// clipped.
				rcSubText = new Rectangle(
					(left + 1),
					top,
					(width - 1),
					this.Font.Height
					);

				//get text of this subitem
				text = item.SubItems[i].Text;
				// Only centre and right alignment need a StringFormat; left alignment uses the
				// plain overload.
				if (format != System.Drawing.StringAlignment.Near)
				{
					System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
					stringFormat.Alignment = format;
					e.Graphics.DrawString(text, itemFont, foreBrush, rcSubText, stringFormat);
				}
				else
					e.Graphics.DrawString(text, itemFont, foreBrush, rcSubText);


				left += width;
			}

			//draw checkbox in first rectangle
			ButtonState buttonState = ButtonState.Flat;
			// The checkbox is flat, gaining the Checked flag for checked rows and Inactive in
			// read-only mode.
			if (item.Checked)
				buttonState |= ButtonState.Checked;
			if (_bReadOnly)
				buttonState |= ButtonState.Inactive;

			if (((item.SubItems.Count > 1) && (item.SubItems[1].Text == string.Empty)) || (item.SubItems.Count <= 3))
			{ //hide checkbox for more-info line
				ControlPaint.DrawCheckBox(e.Graphics, rcCheck.X, rcCheck.Y, rcCheck.Width, rcCheck.Height, buttonState);
			}
			//draw focus rectange
			if ((e.State & ListViewItemStates.Focused) != 0)
			{
				ControlPaint.DrawFocusRectangle(e.Graphics, rcText);
			}

		}


		public bool CheckOnClick
		{
			get { return _checkOnClick; }
			set { _checkOnClick = value; }
		}		

		public bool ReadOnly
		{
			get { return _bReadOnly; }
			// Switching on stores each menu item's Enabled value once (repeat sets do not
			// overwrite it) and disables the item. Switching off restores only stored items, so
			// items added while read-only keep their own state.
			set
			{
				if (this.ContextMenu != null && this.ContextMenu.MenuItems != null)
					foreach (MenuItem menuItem in this.ContextMenu.MenuItems)
					{
						if (value)
						{
							if (!_dictEnable.ContainsKey(menuItem))
							{
								_dictEnable.Add(menuItem, menuItem.Enabled);
								menuItem.Enabled = false;
							}
						}
						else
						{
							bool bEnabled = true;
							if (_dictEnable.TryGetValue(menuItem, out bEnabled))
							{
								_dictEnable.Remove(menuItem);
								menuItem.Enabled = bEnabled;
							}
						}
					}
				_bReadOnly = value;
			}
		}

		protected override void OnItemCheck(ItemCheckEventArgs ice)
		{
			//prevent to check the disabled items.
			if (_disabledIndices.Contains(ice.Index))
				ice.NewValue = ice.CurrentValue;
			else
				base.OnItemCheck(ice);
			this.Invalidate(this.ClientRectangle);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{	//We only care about left clicking!

				if (this.SelectedIndices.Count > 0)
				{	//If there's no item selected -- we cannot check one!
					// Toggling uses the first selected index and not the click position. Example:
					// with CheckOnClick off, the first click on row 4 only records it, and a
					// second click on row 4 toggles it.
					int selectedItemIndex = this.SelectedIndices[0];

					if (this._checkOnClick || this._prevSelectedIndex == selectedItemIndex)
					{	//the _prevSelectedIndex is used to perform consecutive clicks on the same index to be treated as checking the item
						//This is needed, because we don't execute OnItemCheck if the item is already selected.
						if (!_bReadOnly)
						{	//if the list is not locked
							if (((Items[selectedItemIndex].SubItems.Count > 1) && (Items[selectedItemIndex].SubItems[1].Text == string.Empty)) || (Items[selectedItemIndex].SubItems.Count <= 3))
							{ //don't check more info line which has CI read, CI write or CI data length
								CheckState currentState = Items[selectedItemIndex].Checked == true ? CheckState.Checked : CheckState.Unchecked;
								CheckState newState = currentState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;

								ItemCheckEventArgs eve = new ItemCheckEventArgs(selectedItemIndex, newState, currentState);
								// Going through OnItemCheck lets disabled rows reset NewValue and
								// lets ItemCheck handlers change it before it is written to
								// Checked.
								this.OnItemCheck(eve);

								//make sure you select the item even if the user has canceled the event:
								Items[selectedItemIndex].Checked = (eve.NewValue == CheckState.Checked);
							}
						}
					}
					// Recorded even when nothing was toggled, so the next click on the same row
					// counts as a repeat.
					this._prevSelectedIndex = selectedItemIndex;
				}
			}
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			// Double clicks are swallowed in read-only mode, so no DoubleClick handler runs.
			if (!_bReadOnly)
				base.OnDoubleClick(e);
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (!_bReadOnly)
				base.OnMouseDoubleClick(e);
		}
	}


	[AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/_serc_f_configurator.htm")]
	[AssociatedOnlineHelpTopic("core_SercosIII_Configuration_Editor.chm::/core_deviceeditorsercos3_editor_home.htm")]
	public class SercosCCPage : System.Windows.Forms.UserControl, IEditorPage3
	{
		#region fields
		private IConnectorEditorFrame _ParentFrame;
		private int _ConnectorId;
		/// <summary>
		/// Set by the frame's ParameterChanged and consumed by the next Paint.
		/// </summary>
		private bool _bReload = false;
		/// <summary>
		/// When true, the next KeyUp only clears it and ignores the key.
		/// </summary>
		private bool _bEditAccepted = false;
		/// <summary>
		/// True while Reload runs, so model events routed to SetProjectChange do not mark the page
		/// as changed.
		/// </summary>
		private bool _bReloadActive = false;
		/// <summary>
		/// Unsaved edits: blocks the deferred reload on paint and gates Save.
		/// </summary>
		private bool _bChanged = false;
		/// <summary>
		/// Replaced by a new model on every Reload.
		/// </summary>
		private SercosCCModel _model = null;
		protected bool _bIsOnline = false;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button _btAddCC;
		private System.Windows.Forms.Button _btEditCC;
		private System.Windows.Forms.Button _btDeleteCC;
		private TreeTableView _crossTree;
		private List<CrossCommunication> _liCrossCC = new List<CrossCommunication>();
		#endregion

		#region IEditorPage implementation

		public SercosCCPage()
		{
			InitializeComponent();
		}

		public string PageName
		{
			get { return strings.Sercos3CCPageName; }
		}

		public Control Control
		{
			get { return this; }
		}

		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		public IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return _ParentFrame; }
			set
			{
				// Setting null while a frame is held unsubscribes from that frame but leaves the
				// field pointing at it; a non-null value is stored and subscribed.
				if ((value == null) && (_ParentFrame != null))
					_ParentFrame.ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
				else
				{
					_ParentFrame = value;
					_ParentFrame.ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
				}
			}
		}

		public int ConnectorId
		{
			get { return _ConnectorId; }
			set { _ConnectorId = value; }
		}

		private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			_bReload = true;
		}

		private void SercosCCPage_Paint(object sender, PaintEventArgs e)
		{
			// Reloading is deferred to paint, so several parameter changes cause one reload, and
			// it is skipped while edits are unsaved so they are not replaced. RefreshTable runs on
			// every paint, so validity follows changes in the project.
			if (_bReload && _bChanged == false)
			{
				_bReload = false;
				Reload();
			}
			RefreshTable();
		}

		public void Reload()
		{
			// A fresh model drops all nodes from earlier loads. Exceptions are swallowed, so a
			// failure in LoadConfig leaves the new model partly filled and skips the column
			// fitting, while finally still clears the flag.
			_bReloadActive = true;
			try
			{
				//setting up model
				_model = new SercosCCModel(_crossTree);
				_crossTree.Model = _model;

				LoadConfig();

				RefreshTable();

				AdjustColumnWidths();
			}
			catch { }
			finally
			{
				_bReloadActive = false;
			}
		}

		private void LoadConfig()
		{
			// Each stored cross communication becomes one top-level node; a null connector leaves
			// the model empty.
			IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);

			if (connector != null)
			{
				//initial fill of table
				//load config from project
				List<CrossCommunication> li = Sercos3CrossConfigHelper.LoadConfig(connector);

				foreach (CrossCommunication cross in li)
				{
					_model.AddNode(cross);
				}
			}
		}

		private void RefreshTable()
		{
			//refresh availability
			//every Consumer or Producer, which isn't in the current Configuration gets the property CCxxValid = false.
			//if a complete cross communication isn't in the configuration, then all its Entries are marked invalid.
			//The invalid enties are marked as grey in the table.
			int iProjectHandle = ConnectorEditorFrame.GetAssociatedDeviceObject(false).MetaObject.ProjectHandle;

			List<CrossCommunication> liAllOptions = Sercos3CrossConfigHelper.GetAllCrossCommunication(ConnectorEditorFrame.GetAssociatedDeviceObject(false));
			for (int i = 0; i < GetNodeCount(); i++)
			{
				CCNode node = GetNode(i);
				if (node != null)
				{
					bool valid = false;
					bool producerValid = false;

					//	-> For the consumers there must be a loop since we don't know which consumer got invalid. The consumer might exist in AT_CC_WRITE_WRONGCHECK or someone else.
					if (node.HasChildren == true)
					{
						for (int j = 0; j < node.ChildCount; j++)
						{
							valid = false;
							CCNode child = node.GetChild(j) as CCNode;

							if (child.Setting != null && APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, child.Setting.ObjectGuid) == true)
							{
								foreach (CrossCommunication cross in liAllOptions)
								{
									if (cross.ContainsConsumer(child.Setting))
									{
										valid = true;
										break;
									}
								}
							}

							//set valid state
							child.CCConsumerValid = valid;
						}
					}
					// Reset here because the child loop leaves valid holding the last child's
					// result.
					valid = false;

					//	-> For the Producer there's only one or none -> no loop necessary
					if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, node.ItemData.Producer.ObjectGuid) == true)
					{
						foreach (CrossCommunication cross in liAllOptions)
						{
							if (cross.ProducerEquals(node.ItemData.Producer))
							{
								producerValid = true;
							}
						}
					}

					// The node's first consumer lives in the top-level node, and its children
					// carry consumers from index 1 on.
					if (node.ItemData.Consumer.Count > 0)
					{
						CCSetting node0 = node.ItemData.Consumer[0];
						if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, node0.ObjectGuid) == true)
						{
							foreach (CrossCommunication cross in liAllOptions)
							{
								if (cross.ContainsConsumer(node0))
								{
									valid = true;
								}
							}
						}
					}

					node.CCProducerValid = producerValid;
					node.CCConsumerValid = valid;
				}
			}
		}

		/// <summary>
		/// Store changes in current configuration.
		/// </summary>
		/// <param name="bCommit">whether to save changes</param>
		public void Save(bool bCommit)
		{
			if (bCommit == true && _bChanged == true)
			{
				// The flag is cleared before the connector is fetched, so a null connector drops
				// the pending change without writing anything.
				_bChanged = false;
				IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
				if (connector != null)
				{
					List<CrossCommunication> li = new List<CrossCommunication>();
					// Only top-level nodes are collected; each node's ItemData already holds all
					// of its consumers.
					for (int i = 0; i < GetNodeCount(); i++)
					{
						CCNode node = GetNode(i);
						li.Add(node.ItemData);
					}
					
					Sercos3CrossConfigHelper.SaveConfig(connector, li);
				}
			}
		}

		private void AdjustColumnWidths()
		{
			for(int colIdx = 0; colIdx < this._crossTree.Columns.Count; colIdx++) 
				this._crossTree.AdjustColumnWidth(colIdx, true);
		}

		private CCNode GetSelectedNode()
		{
			// The first selected view node is mapped to its model node, which can be a child
			// consumer node.
			if (this._crossTree.SelectedNodes.Count == 0)
				return null;
			TreeTableViewNode node = this._crossTree.SelectedNodes[0] as TreeTableViewNode;
			return _crossTree.GetModelNode(node) as CCNode;
		}

		private CCNode[] GetSelectedNodes()
		{
			// An empty selection yields null rather than an empty array, and callers test for
			// null.
			if (this._crossTree.SelectedNodes.Count == 0)
				return null;
			CCNode[] result = new CCNode[this._crossTree.SelectedNodes.Count];
			for (int i = 0; i < this._crossTree.SelectedNodes.Count; i++)
				result[i] = (CCNode)_crossTree.GetModelNode(this._crossTree.SelectedNodes[i]);
			return result;
		}

		private int GetNodeCount()
		{
			return _crossTree.Nodes.Count;
		}

		private CCNode GetNode(int iIndex)
		{
			// An out-of-range index or a failing lookup yields null instead of an exception.
			try
			{
				TreeTableViewNode node = this._crossTree.Nodes[iIndex];
				return _crossTree.GetModelNode(node) as CCNode;
			}
			catch { }
			return null;
		}

		/// <summary>
		/// Filters out existing cross communications, so the user can't select more consumers or producers in list. (Multiple uses prohibited)
		/// </summary>
		/// <param name="list">list of available cross communications</param>
		/// <param name="selectedItem">The item we currently edit (shouldn't be filtered, since it can be moved around in the configuration)</param>
		private void FilterList(List<CrossCommunication> list, CrossCommunication selectedItem)
		{
			// For every configured node except selectedItem, options are scanned from the end so
			// that RemoveAt keeps the remaining indices valid. An option is removed if it shares
			// that node's producer or any of its consumers. Example: if node A uses producer P,
			// every option with producer P is removed, so the dialog cannot offer P a second time.
			for (int j = GetNodeCount(), x = 0; x < j; x++)
			{
				CrossCommunication node = GetNode(x).ItemData;
				if (selectedItem == null || node != selectedItem)
				{
					for (int i = (list.Count - 1); i >= 0; i--)
					{
						CrossCommunication opt = list[i];
						//producer given in current configuration?
						if (node.ProducerEquals(opt.Producer))
						{
							list.RemoveAt(i);
							continue;
						}

						//consumer given in current configuration?
						foreach (CCSetting current in node.Consumer)
						{
							if (opt.ContainsConsumer(current))
							{
								list.RemoveAt(i);
								break;
							}
						}
					}
				}
			}
		}

		private void _btAddCC_Click(object sender, EventArgs e)
		{
			List<CrossCommunication> liCrossCC = Sercos3CrossConfigHelper.GetAllCrossCommunication(ConnectorEditorFrame.GetAssociatedDeviceObject(false));

			SercosSelectCCForm dlgNew = new SercosSelectCCForm();
			FilterList(liCrossCC, null);
			dlgNew.AvailableCC = liCrossCC;
			if (dlgNew.ShowDialog() == DialogResult.OK)
			{
				CrossCommunication result = dlgNew.SelectionResult;
				_model.AddNode(result);
				// Column widths are fitted only when the first node appears, so later adds keep
				// the existing widths.
				if (GetNodeCount() == 1)
					AdjustColumnWidths();
				SetProjectChange(sender, e);
			}
		}

		private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			if (_bIsOnline == false)
				SwitchOnOffButtons();
		}

		private void SwitchOnOffButtons()
		{
			// Edit and delete are enabled only when a node is selected; the add button is left
			// alone.
			bool isOptionSelected = (GetSelectedNode() != null) ? true : false;
			_btDeleteCC.Enabled = isOptionSelected;
			_btEditCC.Enabled = isOptionSelected;
		}

		private void SetProjectChange(object sender, EventArgs e)
		{
			// Ignored during Reload. If a writable connector is available, the page is marked
			// changed; otherwise Reload rebuilds the model from the stored configuration, dropping
			// the edit from the view.
			if (_bReloadActive == false)
			{
				IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
				if (connector != null)
				{
					_bChanged = true;
				}
				else
					Reload();
			}
		}

		private void _btEditCC_Click(object sender, EventArgs e)
		{
			CCNode node = GetSelectedNode();


			//If it is no node, it might be a consumer itself
			if (node != null && node.ItemData == null)
				node = node.Parent as CCNode;

			if (node != null)
			{
				CrossCommunication oldValue = node.ItemData;
				SercosSelectCCForm dlgNew = new SercosSelectCCForm();
				List<CrossCommunication> liCrossCC = Sercos3CrossConfigHelper.GetAllCrossCommunication(ConnectorEditorFrame.GetAssociatedDeviceObject(false));
				FilterList(liCrossCC, oldValue);

				//enable the entries of the edited item itself
				foreach (CrossCommunication current in liCrossCC)
				{
					if (current.ProducerEquals(oldValue.Producer))
						current.Producer.bEnabled = true;

					foreach (CCSetting setting in current.Consumer)
					{
						if (oldValue.ContainsConsumer(setting) == true)
						{
							setting.bEnabled = true;
						}
					}
				}
				dlgNew.AvailableCC = liCrossCC;


				if (dlgNew.ShowDialog() == DialogResult.OK)
				{
					CrossCommunication result = dlgNew.SelectionResult;
					try
					{
						// BeginUpdate is paired with EndUpdate in finally, so the view resumes
						// updating even if a step throws.
						_crossTree.BeginUpdate();

						node.ItemData = result;

						//remove Consumer
						while (node.ChildCount > (result.Consumer.Count - 1))
						{
							CCNode child = node.GetChild(0) as CCNode;
							if (child != null)
							{
								_model.RemoveNode(child);
								_model.Invalidate(node);
							}
						}
						//add or change Consumer
						for (int j = 1; j < result.Consumer.Count; j++)
						{
							CCNode child = node.GetChild(j - 1) as CCNode;
							if (child != null)
							{
								child.Setting = result.Consumer[j];
								_model.RaiseChanged(child);
							}
							else
							{
								_model.AddChildNode(node, result.Consumer[j]);
							}
						}


						_model.RaiseChanged(node);
						SetProjectChange(sender, e);
					}
					finally
					{
						_crossTree.EndUpdate();
					}
				}
			}
		}

		private void _btDeleteCC_Click(object sender, EventArgs e)
		{
			CCNode[] selection = GetSelectedNodes();
			if (selection != null)
			{
				// The change is flagged before any node is removed.
				if (APEnvironment.MessageService.Prompt(strings.DeleteLine, PromptChoice.YesNo, PromptResult.Yes, "DeleteLine") == PromptResult.Yes)
				{
					SetProjectChange(sender, e);

					for (int i = 0; i < selection.Length; i++)
					{
						if (selection[i].Parent != null)
						{
							try
							{
								//bug #12568
								//Sometimes the child was in consumer and in the list available.
								//So when the child is deleted, the real consumer is deleted too, but not in the list available.
								(selection[i].Parent as CCNode).ItemData.Consumer.Remove(selection[i].Setting);
							}
							catch { }
						}
                       
						_model.RemoveNode(selection[i]);
					}
				}
			}
		}

		#endregion

		#region Form behaviour
		private void _parametersTree_KeyUp(object sender, KeyEventArgs e)
		{
			if (_bIsOnline == false)
			{
				// A pending accepted edit swallows one key-up; otherwise Delete acts like the
				// delete button while offline.
				if (_bEditAccepted)
				{
					_bEditAccepted = false;
					return;
				}
				if (e.KeyCode == Keys.Delete)
					_btDeleteCC_Click(sender, new EventArgs());
			}
		}

		private void _parametersTree_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (_bIsOnline == false)
			{
				// A carriage return opens the edit dialog and is marked handled.
				if (e.KeyChar == '\r')
				{
					_btEditCC_Click(sender, new EventArgs());
					e.Handled = true;
				}
			}
		}
		#endregion

		#region Form fields & events

		private void _crossTree_DoubleClick(object sender, EventArgs e)
		{
			if (_bIsOnline == false)
			{
				// The edit handler also resolves child nodes to their parent, so double-clicking a
				// consumer edits its cross communication.
				if (GetSelectedNode() != null)
					_btEditCC_Click(sender, e);
			}
		}
		#endregion

		#region IEditorPage marking members
		public void GetSelection(out long lPosition, out short sOffset, out int nLength)
		{
			// Always reports no selection: position -1, offset -1, length 0.
			lPosition = -1;
			sOffset = -1;
			nLength = 0;
		}

		public void Mark(long nPosition, int nLength, object tag)
		{
		}

		public void UnmarkAll(object tag)
		{
		}

		/// <summary>
		/// Within each node, the producer's position is checked first, then the first consumer's
		/// position (both select the top-level node), and then each child's setting.
		/// </summary>
		public void Select(long nPosition, int nLength)
		{
			//Deselect old selections
			foreach (TreeTableViewNode node in this._crossTree.SelectedNodes)
				node.Selected = false;

			//find node via lPositionId
			bool isTopLevel = false;
			CCNode newNode = null;
			for (int i = 0; i < GetNodeCount(); i++)
			{
				CCNode node = GetNode(i);
				if (node != null && node.ItemData != null)
				{
					if (node.ItemData.Producer.lPositionId == nPosition)
					{
						newNode = node;
						isTopLevel = true;
						break;
					}
					else if (node.ItemData.Consumer.Count > 0 && node.ItemData.Consumer[0].lPositionId == nPosition)
					{
						newNode = node;
						break;
					}
					else
					{
						for (int j = 0; j < node.ChildCount; j++)
						{
							CCNode child = node.GetChild(j) as CCNode;
							if (child != null && child.Setting.lPositionId == nPosition)
							{
								newNode = child;
								break;
							}
						}
					}
				}

			}
			if (newNode != null)
			{
				TreeTableViewNode vnode = _crossTree.GetViewNode(newNode);
				if (vnode != null)
				{
					_crossTree.Focus();
					vnode.Selected = true;
					// A consumer match is centred in view; a producer match is only made visible.
					if (isTopLevel == false)
					{
						vnode.Focus(VisibilityMode.Center);
					}
					else
						vnode.Focus(VisibilityMode.Visible);	//otherwhise the horizontal scrollbar is at the very left
				}
			}
		}
		#endregion

		#region IEditorPage commands

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// No standard commands are offered, so ExecuteStandardCommand does nothing.
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}
		#endregion

		public string PageIdentifier
		{
			get { return Sercos3Constants.SERCOSIIICCPAGE; }
		}

		public IList<Control> OnlineModeExcludeList
		{
			// A new list holding only the tree table is returned on each read.
			get { return new List<Control> { this._crossTree }; }
		}

		public bool IsOnline
		{
			set
			{
				// Applied only on a change. The flag also gates button switching and the key and
				// double-click handlers, but it does not disable the buttons here.
				if (this._bIsOnline != value)
				{
					//in online mode the ReadOnly struct in control has to be set otherwise the checkbox greyout is wrong.  
					this._crossTree.ReadOnly = value;
					this._bIsOnline = value;
				}
			}
		}

		public bool HasOnlineMode
		{
			get { return false; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Layout and text come from resources keyed by control name. The tree starts with no model
		/// until Reload assigns one and allows multi-select for the delete handler. Selection,
		/// double click and key events go to the handlers above, and Paint drives the deferred
		/// reload.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SercosCCPage));
			this._btAddCC = new System.Windows.Forms.Button();
			this._btEditCC = new System.Windows.Forms.Button();
			this._btDeleteCC = new System.Windows.Forms.Button();
			this._crossTree = new TreeTableView();
			this.SuspendLayout();
			// 
			// _btAddCC
			// 
			resources.ApplyResources(this._btAddCC, "_btAddCC");
			this._btAddCC.Name = "_btAddCC";
			this._btAddCC.UseVisualStyleBackColor = true;
			this._btAddCC.Click += new System.EventHandler(this._btAddCC_Click);
			// 
			// _btEditCC
			// 
			resources.ApplyResources(this._btEditCC, "_btEditCC");
			this._btEditCC.Name = "_btEditCC";
			this._btEditCC.UseVisualStyleBackColor = true;
			this._btEditCC.Click += new System.EventHandler(this._btEditCC_Click);
			// 
			// _btDeleteCC
			// 
			resources.ApplyResources(this._btDeleteCC, "_btDeleteCC");
			this._btDeleteCC.Name = "_btDeleteCC";
			this._btDeleteCC.UseVisualStyleBackColor = true;
			this._btDeleteCC.Click += new System.EventHandler(this._btDeleteCC_Click);
			// 
			// _crossTree
			// 
			resources.ApplyResources(this._crossTree, "_crossTree");
			this._crossTree.BackColor = System.Drawing.SystemColors.Window;
			this._crossTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._crossTree.DoNotShrinkColumnsAutomatically = false;
			this._crossTree.ForceFocusOnClick = false;
			this._crossTree.GridLines = false;
			this._crossTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._crossTree.HideSelection = true;
			this._crossTree.ImmediateEdit = false;
			this._crossTree.Indent = 20;
			this._crossTree.KeepColumnWidthsAdjusted = false;
			this._crossTree.Model = null;
			this._crossTree.MultiSelect = true;
			this._crossTree.Name = "_crossTree";
			this._crossTree.OpenEditOnDblClk = false;
			this._crossTree.ReadOnly = false;
			this._crossTree.Scrollable = true;
			this._crossTree.ShowLines = true;
			this._crossTree.ShowPlusMinus = true;
			this._crossTree.ShowRootLines = true;
			this._crossTree.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
			this._crossTree.DoubleClick += new System.EventHandler(this._crossTree_DoubleClick);
			this._crossTree.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._parametersTree_KeyPress);
			this._crossTree.KeyUp += new System.Windows.Forms.KeyEventHandler(this._parametersTree_KeyUp);
			// 
			// SercosCCPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._crossTree);
			this.Controls.Add(this._btDeleteCC);
			this.Controls.Add(this._btEditCC);
			this.Controls.Add(this._btAddCC);
			this.Name = "SercosCCPage";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.SercosCCPage_Paint);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
