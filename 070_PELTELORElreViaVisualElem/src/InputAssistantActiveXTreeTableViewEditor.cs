/*
 * Provides a property-view cell editor that pairs a single-line IEC text editor with a "..."
 * button. BeginEdit builds a panel whose first child is the text editor and second the button,
 * stores the original value in the panel's Tag and the panel in the button's Tag. Later calls find
 * their pieces through these Tags and through Controls[0]. The button opens the input assistant
 * limited to available ActiveX controls and writes the choice into both the editor and the panel's
 * Tag, which AcceptEdit then returns.
 */
#region Using Directives

using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.InputAssistant;

#endregion // Using Directives
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem {
	/// <summary>
	/// InputAssistantActiveXTreeTableViewEditor is a PropertyViewEditor that edits a text
	/// and lets the user pick one of the available ActiveX controls with the input assistant.
	/// </summary>
	public class InputAssistantActiveXTreeTableViewEditor :
		_3S.ElreVia.PropertyView.IPropertyViewEditor3, _3S.ElreVia.PropertyView.IPropertyViewEditor2, _3S.ElreVia.PropertyView.IPropertyViewEditor,
		_3S.ElreVia.InputAssistant.IInputAssistantTarget {
		#region Constructor
		/// <summary>
		/// Passed with the project handle to the expression categories, the IntelliSense helper and
		/// the input assistant service, so suggestions are in the context of this object.
		/// </summary>
		private System.Guid _gdObject;
		private int _nProjectHandle;

		public InputAssistantActiveXTreeTableViewEditor (int nProjectHandle, System.Guid objectGuid) {
			_nProjectHandle = nProjectHandle;
			_gdObject = objectGuid;
		}
		#endregion // Constructor

		#region IPropertyViewEditor Members
		/// <summary>
		/// Begins the editing.
		/// </summary>
		/// <param name="nodeDescription">The node description.</param>
		/// <param name="nColumnIndex">Index of the column.</param>
		/// <param name="cImmediate">The immediate character.</param>
		/// <param name="bEditComplete">The edit complete flag.</param>
		/// <returns>name="Control"
		/// The edit control.
		/// </returns>
		public Control BeginEdit (IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete) {
			if (nodeDescription == null) {
				throw new ArgumentNullException("nodeDescription");
			}
			// Kept in panel.Tag below; AcceptEdit and PerformButtonClick act only while this Tag
			// is a string.
			object objEditValue = nodeDescription.Value;
			// create the panel to hold the controls.
			Panel panel = new Panel();
			panel.Bounds = nodeDescription.Bounds;
			panel.GotFocus += new EventHandler(OnPanelGotFocus);

			Button button = new Button();
			button.FlatStyle = FlatStyle.Standard;
			button.Text = "...";
			// The button is 24 px wide, full row height and flush with the right edge. For bounds
			// 200x20 it sits at x=176, and the editor gets the remaining 176 px from x=0.
			button.Size = new Size(24, panel.Bounds.Height);
			button.Location = new Point(panel.Bounds.Width - button.Size.Width, 0);
			button.Font = nodeDescription.Font;
			button.Click += new EventHandler(OnButtonClick);

			ISingleLineIECTextEditor editor = APEnvironment.CreateSingleLineIECTextEditor();
			editor.InputAssistantCategories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
			editor.BackColor = nodeDescription.BackColor;
			editor.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width, panel.Bounds.Height);
			editor.Font = nodeDescription.Font;
			editor.ForeColor = nodeDescription.ForeColor;
			// When editing starts by typing, the typed character replaces the value: 'A' gives the
			// text "A" with the caret after it via Select(1,0). Otherwise the value's text, or
			// empty for null, is shown fully selected so typing overwrites it.
			editor.Text = cImmediate == 0 ? (objEditValue != null ? objEditValue.ToString() : string.Empty) : cImmediate.ToString();
			editor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);
			if (cImmediate == 0) {
				editor.SelectAll();
			} else {
				editor.Select(1, 0);
			}
			panel.Tag = objEditValue;
			button.Tag = panel;

			// The editor is added first so it is Controls[0], which every other method relies on
			// to find it.
			panel.Controls.Add(editor.Control);
			panel.Controls.Add(button);

			return panel;
		}

		/// <summary>
		/// Accepts the edit. Returns the editor value.
		/// </summary>
		/// <param name="nodeDescription">The node description.</param>
		/// <param name="control">The editing control.</param>
		/// <returns name="object">
		/// The editor value.
		/// </returns>
		public object AcceptEdit (IPropertyViewNodeDescription nodeDescription, Control control) {
			// The Tag holds the original value or the last input assistant result. When it is not
			// a string, for example for a null node value, null is returned instead of the editor
			// text.
			string stOldText = control.Tag as string;
			ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;
			if (stOldText != null && editor != null) {
				return editor.Text;
			}
			return null;
		}

		/// <summary>
		/// Gets a value indicating whether mouse-down editing is supported.
		/// </summary>
		/// <param name="nodeDescription">The node description.</param>
		/// <param name="nColumnIndex">Index of the column.</param>
		/// <returns name="bool">
		/// <c>true</c> if [is mouse editing supported]; otherwise, <c>false</c>.
		/// </returns>
		public bool OneClickEdit (IPropertyViewNodeDescription nodeDescription, int nColumnIndex) {
			return false;
		}
		#endregion IPropertyViewEditor Members

		#region IPropertyViewEditor3 Members
		/// <summary>
		/// Sets the position.
		/// </summary>
		/// <param name="lPositionOffset">The position offset.</param>
		/// <param name="control">The control.</param>
		public void SetPositionOffset (long lPositionOffset, Control control) {
			// ControlPositionHelper packs start and length into one long; they are split here and
			// applied as the selection, the reverse of GetPositionOffset.
			ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;
			int nStartIndex;
			int nLength;
			_3S.ElreVia.Controls.Controls.ControlPositionHelper.SplitPosition(lPositionOffset, out nStartIndex, out nLength);
			if (editor != null) {
				editor.Select(nStartIndex, nLength);
			}
		}

		/// <summary>
		/// Returns the position.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <returns>name="long"
		/// The position.</returns>
		public long GetPositionOffset (Control control) {
			ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;
			int nStartIndex = 0;
			int nLength = 0;
			if (editor != null) {
				nStartIndex = editor.SelectionStart;
				nLength = editor.SelectionLength;
			}
			// Without an editor the position is combined from start 0 and length 0.
			return _3S.ElreVia.Controls.Controls.ControlPositionHelper.CombinePosition(nStartIndex, nLength);
		}

		#endregion IPropertyViewEditor3 Members

		#region Events
		/// <summary>
		/// Focus on the panel is forwarded to the embedded editor so keyboard input reaches the
		/// text.
		/// </summary>
		private void OnPanelGotFocus (object sender, EventArgs e) {
			ISingleLineIECTextEditor editor = ((Control)sender).Controls[0] as ISingleLineIECTextEditor;
			if (editor != null) {
				editor.Control.Focus();
			}
		}

		private void OnButtonClick (object sender, EventArgs e) {
			// The sender is the button, serving both as owner of the assistant dialog and as the
			// control whose Tag leads to the panel.
			PerformButtonClick(sender as Control, sender as Control);
		}

		private void EditorIntelliSenseItemsCallback (string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate) {
			InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, null);
		}
		#endregion // Events

		#region IInputAssistantTarget Members
		/// <summary>
		/// No argument formatters are supplied for any call kind, so each formatter property
		/// returns null.
		/// </summary>
		public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter { get { return null; } }
		public IInputAssistantCategory[] GetInputAssistantCategories () {
			return CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
		}
		/// <summary>
		/// No action is taken here when the assistant finishes.
		/// </summary>
		public void InputAssistantCompleted (string stText) {
		}
		public IInputAssistantArgumentsFormatter ActionArgumentsFormatter { get { return null; } }
		public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter { get { return null; } }
		public bool IsEnabled { get { return true; } }
		public IInputAssistantArgumentsFormatter MethodArgumentsFormatter { get { return null; } }
		public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter { get { return null; } }
		#endregion

		#region Private
		/// <summary>
		/// Expects the button created in BeginEdit, whose Tag is the panel; every path returns
		/// null.
		/// </summary>
		public Control PerformButtonClick (IWin32Window owner, Control control) {
			if (control == null) {
				return null;
			}

			Panel panel = control.Tag as Panel;
			ISingleLineIECTextEditor editor = panel.Controls[0] as ISingleLineIECTextEditor;
			string stOldText = panel.Tag as string;
			// Stops unless the editor is found and the panel's Tag still holds a string value.
			if (editor == null || stOldText == null) {
				return null;
			}

			if (APEnvironment.Engine.Projects.PrimaryProject == null) {
				return null;
			}

			// obtain ActiveX variable by invoking the input assistant
			IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();
			// Only the available-ActiveX category is offered, unlike the expression categories
			// used by the text editor's IntelliSense.
			IInputAssistantCategory[] cats = new IInputAssistantCategory[] { APEnvironment.CreateAvailableActiveXInputAssistantCategory() };
			string stResult = inputAssistantService.Invoke(cats, null, null, null, null, null, _nProjectHandle, _gdObject, owner);
			// A null result leaves both the editor text and the Tag unchanged.
			if (stResult != null) {
				editor.Text = stResult;
				// Storing the result keeps the Tag a string, so AcceptEdit returns the picked
				// text.
				panel.Tag = stResult;
			}
			// Focus returns to the editor whether or not a value was picked.
			editor.Control.Focus();
			return null;
		}


		public bool IsTextEditable (Control control) {
			return true;
		}

		public string ConvertToString (Control control) {
			// Expects a control whose Tag is the panel, i.e. the button, not the panel itself; any
			// other control yields an empty string.
			Panel panel = (control != null ? control.Tag as Panel : null);
			ISingleLineIECTextEditor editor = (panel != null && panel.Controls.Count > 0 ? panel.Controls[0] as ISingleLineIECTextEditor : null);
			if (editor == null) {
				return string.Empty;
			}
			return editor.Text;
		}

		public void ConvertFromString (string stText, Control control) {
			Panel panel = (control != null ? control.Tag as Panel : null);
			// Uses the same lookup as ConvertToString and does nothing when no editor is found.
			ISingleLineIECTextEditor editor = (panel != null && panel.Controls.Count > 0 ? panel.Controls[0] as ISingleLineIECTextEditor : null);
			if (editor != null) {
				editor.Text = stText;
			}
		}
		#endregion
	} // class InputAssistantActiveXTreeTableViewEditor
} // namespace PELTELOR.ElreVia.VisualElem
