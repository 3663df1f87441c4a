/*
 * Edits a property as a text box with a "..." button and offers the application's text lists in
 * two ways: the button opens the input assistant with one category per text list path, and typing
 * opens an IntelliSense popup whose entries are keys of the form path.ID. BeginEdit builds the
 * panel that the other editor methods read back; the text box is always the panel's first child,
 * and the button's Tag points to the panel. A string in the panel's Tag marks a choice as made,
 * and AcceptEdit returns the text only then. The popup list is filled once per instance and then
 * reused. Key handling always works on the text box from the latest BeginEdit.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using _3S.ElreVia.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;

using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.TextList;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem {
	public class InputAssistantTextList : IInputAssistantTarget, IPropertyViewEditor3, IPropertyViewEditor2, IPropertyViewEditor
	{
		#region fields
		protected Guid _objGuid;
		protected Int32 _projectHandle;
		protected Icon _textListIcon;
		protected IInputAssistantCategory[] _inputAssistantCategory = new IInputAssistantCategory[1];
		protected TextBox _textBox;
		/// <summary>
		/// When true, opening the popup keeps the token found in the text box as it is, later
		/// backspaces ignore the text box selection, and a chosen entry leaves the parent's Tag
		/// alone.
		/// </summary>
		protected bool _xTextBoxSetFromOutside;

		private IntelliSenseView _intelliView;
		/// <summary>
		/// The word being typed, kept between key presses so the popup selection can follow it;
		/// cleared each time a popup is opened.
		/// </summary>
		private string _stIntellisenseToken = String.Empty;
		/// <summary>
		/// Keys are complete entry paths and values stay null. FillIntellisense builds it once and
		/// never rebuilds it, so the filter of the first fill decides its contents for the life of
		/// the instance.
		/// </summary>
		private Hashtable _htIntellisense;
		private EventHandler _intelliSenseDone;
		/// <summary>
		/// The arguments map to global, libraries, hidden and not downloaded. This filter excludes
		/// global and hidden text lists and includes library and not-downloaded ones.
		/// </summary>
		private readonly TextListSearchFilter _textListFilterAllNotDownloaded = new TextListSearchFilter(false, true, false, true);
		#endregion

		#region Construction
		public InputAssistantTextList() { }

		public InputAssistantTextList(int projectHandle, Guid objGuid) {
			this._projectHandle = projectHandle;
			this._objGuid = objGuid;
			this._textListIcon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.TextListSmall.ico");
		}
		#endregion

		#region OpenInputAssistantDialog
		internal string OpenInputAssistantDialog(IWin32Window owner, TextListSearchFilter filter) {
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			// Without a primary project there is no dialog and the result is null, which
			// PerformButtonClick treats as no choice.
			if (primaryProject == null) return null;

			// Walks up from the edited object to its application, so that namespaces and library
			// references are looked up for that application.
			Guid appGuid = GetApplicationGuid(this._projectHandle, this._objGuid);

			// create input assistant
			IInputAssistantService inputAssistant = APEnvironment.CreateInputAssistantService();

			List<IInputAssistantCategory> categories = new List<IInputAssistantCategory>();

			Dictionary<string, IList<String>> namespacesTable = NamespacesCache.GetNamespacesTable(appGuid);
			IEnumerable<IMetaObjectStub> textlistStubs = TextLibSearcher.GetAllTextLists(_projectHandle, appGuid, filter);

			// remove duplicated entries
			Hashtable hashTable = new Hashtable();
			foreach (IMetaObjectStub mos in textlistStubs) {
				IProject prj = APEnvironment.Engine.Projects.GetProjectByHandle(mos.ProjectHandle);
				// A project without namespace entries is handled as one empty namespace, which
				// leaves the bare text list name as the path.
				if (!namespacesTable.TryGetValue(prj.Id, out IList<string> list)) {
					list = new List<string> { String.Empty };
				}

				foreach (string stNamespace in list) {
					string stCompletePath = mos.Name;
					if (!String.IsNullOrWhiteSpace(stNamespace)) {
						// For example, namespace Lib and text list Colors give Lib.Colors; each
						// namespace of a project yields its own path.
						stCompletePath = stNamespace + "." + stCompletePath;
					}
					// Only the first stub found for a complete path makes a category, so two text
					// lists with the same path show once.
					if (!hashTable.ContainsKey(stCompletePath)) {
						categories.Add(new AvailableTextListsInputAssistantCategory(mos.ProjectHandle, mos.ObjectGuid, stCompletePath));
						hashTable.Add(stCompletePath, String.Empty);
					}
				}
			}
			// invoke assistant
			return inputAssistant.Invoke(categories.ToArray(), null, null, null, null, null, _projectHandle, _objGuid, owner);
		}

		private string OpenInputAssistantDialog(IWin32Window owner) {
			return OpenInputAssistantDialog(owner, this._textListFilterAllNotDownloaded);
		}
		#endregion

		#region IInputAssistantTarget Members
		public IInputAssistantArgumentsFormatter ActionArgumentsFormatter {
			get { return null; }
		}

		public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter {
			get { return null; }
		}

		public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter {
			get { return null; }
		}

		public bool IsEnabled {
			get { return true; }
		}

		public IInputAssistantArgumentsFormatter MethodArgumentsFormatter {
			get { return null; }
		}

		public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter {
			get { return null; }
		}

		public IInputAssistantCategory[] GetInputAssistantCategories() {
			return _inputAssistantCategory;
		}

		/// <summary>
		/// Does nothing; a dialog result reaches the text box through PerformButtonClick.
		/// </summary>
		public void InputAssistantCompleted(string stText) { }
		#endregion

		#region helpers
		/// <summary>
		/// Walks from the object up its parent chain and returns the first stub whose type is an
		/// application object. A negative handle, an empty GUID, a missing stub or a chain that
		/// reaches an empty parent without an application all give Guid.Empty.
		/// </summary>
		protected static Guid GetApplicationGuid(int nProjectHandle, Guid objectGuid) {
			if (nProjectHandle < 0 || objectGuid == Guid.Empty) return Guid.Empty;

			for (IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				stub != null;
				stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid)) {

				if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType)) {
					return stub.ObjectGuid;
				}
				// Stops at the top of the tree instead of asking for the stub of an empty GUID.
				if (stub.ParentObjectGuid == Guid.Empty) break;
			}
			return Guid.Empty;
		}
		#endregion

		#region IPropertyViewEditor3 Members
		public Control PerformButtonClick(IWin32Window owner, Control control) {

			if (control == null) return null;

			// Here control is the button, whose Tag BeginEdit set to the panel; the text box is
			// the panel's first child.
			Panel panel = control.Tag as Panel;
			TextBox textBox = panel.Controls[0] as TextBox;

			string stText = OpenInputAssistantDialog(owner);
			if (stText != null) {
				textBox.Text = stText;
				textBox.Select(0, textBox.Text.Length);
				// Putting the string into the panel's Tag is what lets AcceptEdit return the text.
				panel.Tag = stText;
			}
			// Focus returns to the text box whether or not a choice was made.
			textBox.Focus();

			return null;
		}

		public bool IsTextEditable(Control control) {
			return true;
		}

		public string ConvertToString(Control control) {
			if (control == null) return string.Empty;

			Panel panel = control.Tag as Panel;
			TextBox editor = null;
			if (panel != null && panel.Controls.Count > 0) {
				editor = panel.Controls[0] as TextBox;
			}
			if (editor == null) return string.Empty;

			return editor.Text;
		}

		public void ConvertFromString(string stText, Control control) {
			Panel panel = control != null ? control.Tag as Panel : null;
			TextBox editor = panel != null && panel.Controls.Count > 0 ? panel.Controls[0] as TextBox : null;
			if (editor != null) {
				editor.Text = stText;
			}
		}

		public void SetPositionOffset(long lPositionOffset, Control control) {
			// Here control is the panel itself, not the button, so its first child is the text
			// box.
			TextBox textBox = control.Controls[0] as TextBox;
			Int32 nStart, nLen;
			// The long packs selection start and length: GetPositionOffset builds it with
			// CombinePosition, and the same helper splits it back here.
			ControlPositionHelper.SplitPosition(lPositionOffset, out nStart, out nLen);
			if (textBox != null) {
				textBox.Select(nStart, nLen);
			}
		}

		public long GetPositionOffset(Control control) {
			TextBox textBox = control.Controls[0] as TextBox;
			int nStart = 0;
			int nLen = 0;
			if (textBox != null) {
				nStart = textBox.SelectionStart;
				nLen = textBox.SelectionLength;
			}
			return _3S.ElreVia.Controls.Controls.ControlPositionHelper.CombinePosition(nStart, nLen);
		}


		public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete) {

			// The node supplies the value, bounds, font and colours; nothing can be built without
			// it.
			if (nodeDescription == null) throw new ArgumentNullException("nodeDescription");

			object value = nodeDescription.Value;

			//Create Panel
			Panel tbPanel = new Panel();
			tbPanel.Bounds = nodeDescription.Bounds;
			tbPanel.GotFocus += new EventHandler(this.OnPanelGotFocus);

			//Create Button
			Button button = new Button();
			button.FlatStyle = FlatStyle.Standard;
			button.Text = "...";
			// The button is 24 pixels wide, as tall as the cell and flush with its right edge; in
			// a 200-pixel cell it starts at x 176, and the text box takes the first 176 pixels.
			button.Size = new Size(24, tbPanel.Bounds.Height);
			button.Location = new Point(tbPanel.Bounds.Width - button.Size.Width, 0);
			button.Font = nodeDescription.Font;
			button.Click += new EventHandler(this.OnButtonClick);

			//Create TextBox
			TextBox textBox = new TextBox();
			textBox.BackColor = nodeDescription.BackColor;
			textBox.BorderStyle = BorderStyle.FixedSingle;
			textBox.Bounds = new Rectangle(0, 0, tbPanel.Bounds.Width - button.Bounds.Width, tbPanel.Bounds.Height);
			textBox.Font = nodeDescription.Font;
			textBox.ForeColor = nodeDescription.ForeColor;
			textBox.Multiline = false;
			textBox.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
			string stText = value != null ? value.ToString() : string.Empty;
			// A null character means editing began without a key, so the current value is shown
			// and fully selected; otherwise the pressed key replaces the value and the caret goes
			// after it.
			textBox.Text = (cImmediate == '\0' ? stText : cImmediate.ToString());
			textBox.TextAlign = nodeDescription.Alignment;
			textBox.Tag = (value != null ? value.GetType() : null);
			if (cImmediate == '\0') {
				textBox.SelectAll();
			}
			else {
				textBox.Select(1, 0);
			}

			// Each BeginEdit overwrites this field, so key handling and the popup always work on
			// the most recent text box.
			this._textBox = textBox;
			// KeyPress fires before the text box inserts the character, so the handler works out
			// the token from the text without it and appends the character itself.
			this._textBox.KeyPress += new KeyPressEventHandler(_textBox_KeyPress);

			//Save control informations
			tbPanel.Tag = value;
			// The panel's Tag holds the original value, and AcceptEdit returns the text only when
			// that Tag is a string: either the value was a string from the start, or a choice
			// replaced it.
			button.Tag = tbPanel;

			//Add text box to panelObject
			tbPanel.Controls.Add(this._textBox);
			// The button goes in after the text box, so Controls[0] stays the text box, as every
			// method that reads the panel expects.
			tbPanel.Controls.Add(button);

			return tbPanel;
		}

		private void _textBox_KeyPress(object sender, KeyPressEventArgs e) {
			TextBoxCharacterHandler(e.KeyChar);
		}

		private void OnPanelGotFocus(object sender, EventArgs e) {
			Control panel = (Control)sender;
			// Passes focus from the panel on to its text box, so typing goes to the editor.
			TextBox textBox = panel.Controls[0] as TextBox;
			if (textBox != null) {
				textBox.Focus();
			}
		}

		private void OnButtonClick(object sender, EventArgs e) {
			Control control = sender as Control;

			// The button serves both as the dialog owner and as the control whose Tag leads to the
			// panel.
			PerformButtonClick(control, control);
		}

		/// <summary>
		/// Returns null, meaning nothing was accepted, unless the panel's Tag was replaced by a
		/// string, through the dialog, the IntelliSense list or by assigning it from outside.
		/// </summary>
		public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control) {
			string stValue = control.Tag as string;
			// Here control is the panel returned by BeginEdit.
			TextBox textBox = control.Controls[0] as TextBox;
			if (stValue != null && textBox != null)
				return textBox.Text;

			return null;
		}

		public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex) {
			return false;
		}
		#endregion

		#region IPropertyViewEditor2 Members
		public void RegisterIntelliSenseDoneEvent(EventHandler eventH) {
			// Handlers run each time a popup reports Done, whether or not an entry was chosen.
			_intelliSenseDone += eventH;
		}
		#endregion

		#region Intellisense handling

		/// <summary>
		///  Handles the Intellisense behavior in TextFieldEditor.
		/// </summary>
		/// <param name="character"> Entered character</param>
		internal void TextBoxCharacterHandler(char character, TextListSearchFilter filter) {

			// Letters, digits, underscore, space and backspace start or refine the popup; any
			// other key closes it.
			if (IsValidInputCharacter(character)) {
				// A new popup opens only when none is open; otherwise the key just narrows the
				// current one.
				if (this._intelliView == null && this._textBox != null) {

					int nPosition = this._textBox.SelectionStart;
					int nFirstLineIndex = this._textBox.GetFirstCharIndexOfCurrentLine();
					// nFirstLineIndex - nPosition is zero only when the caret is at the start of
					// its line, so a space there still opens the popup but a space elsewhere does
					// not.
					int nLine = this._textBox.GetLineFromCharIndex(nPosition);

					// don't start IntelliSenseView when a whitespace is added to strings
					if (WhitespaceAddedToString(character, nFirstLineIndex - nPosition)) return;

					// init intelliviewparameter
					Icon[] icons;
					string[] texts;
					string[] descriptions;
					bool bIncludeKeywordsIfAppropriate;
					// Fills the list on the first call only, then returns every cached key with
					// the text list icon and an empty description.
					this.TextIntellisenseCallbackHelper(filter, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate);
					string[] lines = this._textBox.Lines;
					this._stIntellisenseToken = String.Empty;

					// search for edited token
					int nIndex = FindToken(nPosition, nFirstLineIndex, nLine, lines);

					// add a new character
					if (!String.IsNullOrEmpty(this._stIntellisenseToken) && this._xTextBoxSetFromOutside) {
						// With a token found in a text box set from outside, the result is dropped
						// and the token stays as found.
						AddNewCharacter(character, this._stIntellisenseToken, nIndex, this._textBox.SelectionLength);
					}
					else {
						// Otherwise the token becomes the found word plus the new character, or
						// minus one for a backspace; for example, typing l after Co gives Col.
						this._stIntellisenseToken = AddNewCharacter(character, this._stIntellisenseToken, nIndex, this._textBox.SelectionLength);
					}

					// open intelliview
					this.OpenIntelliSense(nPosition, CreateIntelliSenseItems(icons, texts, descriptions), 800);

					// set selection
					if (this._intelliView != null) {
						// Moves the popup to the entry matching the token.
						this._intelliView.SetSelection(this._stIntellisenseToken, false);
					}
				}
				else {
					// update intelliview
					UpadateIntelliView(character);
				}
			}
			else {
				// close open intelliview (e.g. after a comma or a semicolon)
				if (this._intelliView != null) {
					// A line feed or carriage return closes the popup with the escape flag
					// cleared; every other key closes it with the flag set.
					CloseIntelliView(this._intelliView, !(character == '\n' || character == '\r'));
				}
			}
		}

		private int FindToken(int nIndex, int nFirstLineIndex, int nLine, string[] lines) {
			int nStartIndex = -1;
			// A line index past the end leaves the token as it was and returns -1.
			if (lines.Length > nLine) {
				string stLine = lines[nLine];
				// The caret index is made relative to the start of its line.
				_stIntellisenseToken = FindToken(stLine, nIndex - nFirstLineIndex, out nStartIndex);
			}
			return nStartIndex;
		}

		/// <summary>
		/// Splits the line at single spaces and returns the first word whose span, from its start
		/// up to and including the position just after it, holds the index. For "ab cd", index 5
		/// gives "cd" with start 3, and index 2 gives "ab" with start 0.
		/// </summary>
		private string FindToken(string stLine, int nIndex, out Int32 nStartIndex) {
			int i = 0;
			int j = 0;

			for (int nCount = 0; nCount < stLine.Length; nCount++) {

				if (stLine[nCount] == ' ') {
					nStartIndex = i;
					if (i <= nIndex && j + i >= nIndex) {
						return stLine.Substring(i, j);
					}
					i = (nCount + 1);
					j = 0;
				}
				else {
					j++;
				}
			}
			// With no match, the start of the last word is still reported and the token is empty.
			nStartIndex = i;
			if (i <= nIndex && j + i >= nIndex) {
				return stLine.Substring(i, j);
			}
			return String.Empty;
		}

		// do not start intelliview after a whitespace
		private static bool WhitespaceAddedToString(char character, Int32 position) {
			return character == ' ' && position != 0;
		}

		private IntelliSenseItem[] CreateIntelliSenseItems(Icon[] icons, string[] texts, string[] descriptions) {
			// The three arrays are parallel, and the length of the icons array sets the count.
			IntelliSenseItem[] isits = new IntelliSenseItem[icons.Length];
			for (int i = 0; i < icons.Length; i++) {
				isits[i] = new IntelliSenseItem(icons[i], texts[i], descriptions[i]);
			}
			return isits;
		}

		private void UpadateIntelliView(char character) {
			int nIndex = -1;
			int nSelectionLength = 0;
			// For a text box set from outside, -1 and 0 are passed, so a backspace drops the last
			// character of the stored token.
			if (this._textBox != null && !this._xTextBoxSetFromOutside) {
				// index stuff only for non-Textlibs
				nIndex = this._textBox.SelectionStart;
				nSelectionLength = this._textBox.SelectionLength;
			}
			this._stIntellisenseToken = AddNewCharacter(character, this._stIntellisenseToken, nIndex, nSelectionLength);
			if (this._intelliView != null) {
				this._intelliView.SetSelection(this._stIntellisenseToken, false);
			}
		}

		private static bool IsValidInputCharacter(char character) {
			// Backspace arrives in KeyPress as character 8, the value of Keys.Back.
			return Char.IsLetterOrDigit(character) || character == '_' || character == ' ' || character == (char)Keys.Back;
		}

		private void TextBoxCharacterHandler(char character) {
			this.TextBoxCharacterHandler(character, _textListFilterAllNotDownloaded);
		}

		private static void CloseIntelliView(IntelliSenseView intelliView, bool xEscape) {
			intelliView.Close(xEscape);
		}

		/// <summary>
		/// Returns the token after the key; any key other than backspace is appended at the end,
		/// whatever the selection.
		/// </summary>
		private string AddNewCharacter(char newCharacter, string stOldString, int nSelectionStart, int nSelectionLength) {
			if (newCharacter == (char)Keys.Back) {
				// backspace
				Int32 i = stOldString.Length;

				// This also holds for an empty text box with no selection, so a backspace there
				// clears the token.
				if (this._textBox.TextLength == nSelectionLength) {
					// whole text is selected (Ctrl+A)
					return String.Empty;
				}
				// When the selection reaches beyond the stored token, the token is rebuilt from
				// the text box text with the selection cut out.
				if (i < (nSelectionStart + nSelectionLength)) {
					// textbox changed from outside
					return this._textBox.Text.Remove(nSelectionStart, nSelectionLength);
				}
				if (i > 0) {
					// stored text changed
					if (nSelectionStart > -1 && nSelectionLength > 0) {
						// For example, token Colors with selection start 3 and length 3 gives Col.
						return stOldString.Remove(nSelectionStart, nSelectionLength);
					}
					else {
						// Without a selection, the last character goes: Col becomes Co.
						return stOldString.Substring(0, i - 1);
					}
				}
				// An empty token stays empty.
				return stOldString;
			}
			return stOldString + newCharacter;
		}

		private void TextIntellisenseCallbackHelper(TextListSearchFilter filter, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate) {

			// The keywords flag is always false here, and the caller does not read it.
			bIncludeKeywordsIfAppropriate = false;

			FillIntellisense(filter);

			int nCount = this._htIntellisense.Count;
			int counter = 0;

			icons = new Icon[nCount];
			texts = new string[nCount];
			descriptions = new string[nCount];

			// Hashtable enumeration is not sorted, so the items arrive in no set order.
			foreach (DictionaryEntry enumEntry in this._htIntellisense) {
				texts[counter] = (string)enumEntry.Key;
				icons[counter] = this._textListIcon;
				descriptions[counter] = String.Empty;
				counter++;
			}
		}

		private void OpenIntelliSense(int nPosition, IntelliSenseItem[] isits, Int32 nMaxWidth) {
			if (this._textBox == null) return;

			try {
				if (this._intelliView != null) {
					// Any open popup is closed with escape before a new one replaces it.
					this._intelliView.Close(true);
				}

				this._intelliView = new IntelliSenseView();

				this._intelliView.Initialize(this._textBox, isits, null);

				Point point = this._textBox.GetPositionFromCharIndex(nPosition);
				// The popup sits 15 pixels below the caret.
				point.Y += 15;
				// The popup can never be wider than the room between the active view's left
				// screen offset and the right edge of its screen.
				Point offset = APEnvironment.Engine.Frame.ActiveView.Control.PointToScreen(new Point(0, 0));
				// For example, a working area ending at 1920 with the view's left edge at screen x
				// 1500 allows 420 pixels, below the 800 limit.
				Int32 nShowWidth = Math.Min(Screen.FromControl(this._textBox).WorkingArea.Right - offset.X, nMaxWidth);
				this._intelliView.Show(point, nShowWidth);

				// Done is hooked only after Show has succeeded.
				this._intelliView.Done += new IntelliSenseEventHandler(this.OnIntelliSenseDone);
			}
			catch {
				// Any failure leaves no popup, so the next valid key tries again.
				this._intelliView = null;
			}
		}

		private void OnIntelliSenseDone(object sender, IntelliSenseEventArgs e) {

			try {
				// Returning here also skips the editor's done handlers at the end, since only the
				// finally block still runs.
				if (this._intelliView == null) return;

				this._intelliView.Done -= new IntelliSenseEventHandler(this.OnIntelliSenseDone);

				if (e.SelectedItem != null && !String.IsNullOrEmpty(e.SelectedItem.MainText) && this._textBox != null) {
					// The chosen entry replaces the whole text, not only the token, and is
					// selected.
					this._textBox.Text = e.SelectedItem.MainText;
					this._textBox.Select(0, e.SelectedItem.MainText.Length);
					// As with a choice in the dialog, the panel's Tag takes the entry, so that AcceptEdit
					// returns it whatever the original value was; a text box set from outside has no panel.
					if (!this._xTextBoxSetFromOutside) {
						this._textBox.Parent.Tag = e.SelectedItem.MainText;
					}
				}
			}
			catch (Exception) {
			}
			finally {
				// Clearing the field lets the next key open a fresh popup.
				this._intelliView = null;
			}

			if (this._intelliSenseDone != null) {
				this._intelliSenseDone(this, EventArgs.Empty);
			}
		}

		private void FillIntellisense(TextListSearchFilter filter) {
			// Built on first use only.
			if (this._htIntellisense != null) return;

			Guid appGuid = GetApplicationGuid(this._projectHandle, this._objGuid);

			this._htIntellisense = new Hashtable();

			// filter text lists
			Dictionary<string, IList<String>> namespacesTable = NamespacesCache.GetNamespacesTable(appGuid);
			IEnumerable<IMetaObjectStub> textlistStubs = TextLibSearcher.GetAllTextLists(_projectHandle, appGuid, filter);

			Hashtable hashTable = new Hashtable();
			foreach (IMetaObjectStub mos in textlistStubs) {
				IProject prj = APEnvironment.Engine.Projects.GetProjectByHandle(mos.ProjectHandle);
				// Builds paths the same way as OpenInputAssistantDialog, with an empty namespace
				// for projects that have no entries.
				if (!namespacesTable.TryGetValue(prj.Id, out IList<string> list)) {
					list = new List<string> { string.Empty };
				}

				foreach (string stNamespace in list) {
					string stCompletePath = mos.Name;
					if (!String.IsNullOrWhiteSpace(stNamespace)) {
						stCompletePath = stNamespace + "." + stCompletePath;
					}
					if (!hashTable.ContainsKey(stCompletePath)) {
						CollectEntries(mos, stCompletePath);
					}
				}
			}
		}

		/// <summary>
		/// Adds one key per row with a non-empty ID, shaped path.ID, for example Lib.Colors.Red. A
		/// key already present is not added again, and an object that is not a text list adds
		/// nothing.
		/// </summary>
		private void CollectEntries(IMetaObjectStub mos, string stCompletePath) {
			ITextListObject textListObj = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as ITextListObject;
			if (textListObj != null) {
				for (int nCount = 0; nCount < textListObj.Count; nCount++) {
					ITextListRow textListRow = textListObj.GetTextListRowAt(nCount);

					if (!string.IsNullOrEmpty(textListRow.ID)) {
						string stWithoutNamespace = textListRow.ID;
						string key = stCompletePath + "." + stWithoutNamespace;
						if (!String.IsNullOrEmpty(stWithoutNamespace) && !this._htIntellisense.ContainsKey(key))
							this._htIntellisense.Add(key, null);
					}
				}
			}
		}
		#endregion
	}
}
