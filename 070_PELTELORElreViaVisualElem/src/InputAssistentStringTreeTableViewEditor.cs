/*
 * Provides a property-grid cell editor for choosing an image from image pools: a panel with a text
 * box and a "..." button that opens an input-assistant dialog listing the reachable pools as
 * categories, plus a popup that appears while typing and completes image IDs. BeginEdit builds the
 * controls and stores the text box in _textBox, which the key-press handling, the popup and its
 * completion callback all share, so popups always work on the most recently begun edit. The dialog
 * and the popup both collect pools through the same searcher, namespace table and
 * visualization-style filters, and both drop the prefix of the project's main global pool. Virtual
 * hooks let subclasses reformat chosen text and add a default category or a default popup entry.
 * One subclass quotes the result, and a factory hands out a single editor that carries a
 * "<default>" item, which sorts first.
 */
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImagePool;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.PropertyView;
// using _3S.ElreVia.RefactoringEngine; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.VisualObject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Editor state is set either by the two-argument constructor or by Initialize; a parameterless
	/// instance has project handle 0, an empty object GUID and no icon until Initialize runs.
	/// </summary>
	[TypeGuid("{1BA3A6F6-3831-4FEA-8B62-1610BA6FB0C2}")]
	public class InputAssistantImagePoolTreeTableViewEditor : IPropertyViewEditor3, IInputAssistantTarget, IImagePoolInputAssistantHelper
	{
		#region internal members

		/// <summary>
		/// Object whose context is used to search pools, resolve the application namespace table
		/// and build expression categories.
		/// </summary>
		private System.Guid		 _gdObject;
		private int					_nProjectHandle;
		private string				_stStandardTextFile = string.Empty;
		/// <summary>
		/// Character index at which the popup was opened, or -1 while no popup is open.
		/// </summary>
		private int					_intellisensePosition = -1;
		/// <summary>
		/// Absolute start index of the token under the caret in the text box text, or -1 after a
		/// popup completes.
		/// </summary>
		private int					_nStartIndex = -1;
		/// <summary>
		/// Filter text typed since the popup opened; characters are appended while it is open and
		/// it is passed to SetSelection to narrow the list.
		/// </summary>
		private string				_stIntellisenseToken = string.Empty;

		/// <summary>
		/// Text box of the latest BeginEdit call; the key-press handler and popup code read and
		/// write it directly.
		/// </summary>
		protected TextBox				_textBox;
		private IntelliSenseView _intellisense;
		/// <summary>
		/// Built lazily by FillIntellisense and kept for the editor's lifetime; only its keys
		/// (access paths) are used, and every value is null.
		/// </summary>
		private Hashtable			 _htIntellisense;
		private Icon					 _ImagePoolIcon;
		

		#endregion

		#region construction
		public InputAssistantImagePoolTreeTableViewEditor()
		{			
		}

		public InputAssistantImagePoolTreeTableViewEditor(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_gdObject = objectGuid;
			_ImagePoolIcon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
				"PELTELOR.ElreVia.VisualElem.Resources.ImagePoolSmall.ico");
		}
		#endregion

		#region IPropertyViewEditor Members
		/// <summary>
		/// The panel's child order is relied on elsewhere: the text box must be Controls[0],
		/// because AcceptEdit, the position methods, focus forwarding, ConvertToString and
		/// ConvertFromString all read index 0.
		/// </summary>
		public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (nodeDescription == null)
				throw new ArgumentNullException("nodeDescription");

			object nodevalue = nodeDescription.Value;
			Panel control = new Panel();

			////define the editor control
			control.Bounds = nodeDescription.Bounds;
			// Focus given to the panel is passed on to the text box by OnPanelGotFocus.
			control.GotFocus += OnPanelGotFocus;

			//Define the button
			Button buttonClickButton = new Button();
			buttonClickButton.FlatStyle = FlatStyle.Standard;
			buttonClickButton.Text = "...";
			// The button is 24 pixels wide and right-aligned; for bounds 200 by 20 it sits at x =
			// 176 and the text box gets width 176.
			buttonClickButton.Size = new Size(24, control.Bounds.Height);
			buttonClickButton.Location = new Point(control.Bounds.Width - buttonClickButton.Size.Width, 0);
			buttonClickButton.Font = nodeDescription.Font;
			buttonClickButton.Click += OnButtonClick;

			//Define the texteditor
			TextBox textBox = new TextBox();
			textBox.BackColor = nodeDescription.BackColor;
			textBox.BorderStyle = BorderStyle.FixedSingle;
			textBox.Bounds = new Rectangle(0, 0, control.Bounds.Width - buttonClickButton.Bounds.Width, control.Bounds.Height);
			textBox.Font = nodeDescription.Font;
			textBox.ForeColor = nodeDescription.ForeColor;
			textBox.Multiline = false;
			textBox.ScrollBars = ScrollBars.Horizontal;
			////set the edit text
			textBox.Text = (cImmediate == '\0') ? ((nodevalue != null) ? nodevalue.ToString() : string.Empty) : cImmediate.ToString();
			textBox.TextAlign = nodeDescription.Alignment;
			// Records the value's runtime type, or null when there is no value.
			textBox.Tag = (nodevalue != null) ? nodevalue.GetType() : null;
			////select the whole string
			if (cImmediate == '\0') textBox.SelectAll();
			else textBox.Select(1, 0);

			_textBox = textBox;

			_textBox.KeyPress += _textBox_KeyPress;

			// The panel keeps the original value so PerformButtonClick can read it, and the button
			// points back to the panel so its click handler can find the text box.
			control.Tag = nodevalue;
			buttonClickButton.Tag = control;
			control.Controls.Add(_textBox);
			control.Controls.Add(buttonClickButton);

			return control;
		}

		/// <summary>
		/// Returns the typed text only when the panel Tag holds a string, i.e. the original value
		/// was a string or a dialog selection has been stored there; otherwise the result is null.
		/// </summary>
		public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
		{
			string stText = control.Tag as string;
			TextBox tb = control.Controls[0] as TextBox;
			if (stText != null && tb != null)
				return tb.Text;
			return null;
		}

		/// <summary>
		/// Returning false means a single click does not start editing.
		/// </summary>
		public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// The long packs selection start and length; ControlPositionHelper splits it, mirroring
		/// CombinePosition in GetPositionOffset, so a saved caret position can be restored.
		/// </summary>
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			TextBox textBox = control.Controls[0] as TextBox;
			int nSelectionStart = 0;
			int nSelectionLenght = 0;

			ControlPositionHelper.SplitPosition(lPositionOffset, out nSelectionStart, out nSelectionLenght);
			
			if (textBox != null)
			{
				textBox.Select(nSelectionStart, nSelectionLenght);
			}
		}

		/// <summary>
		/// With no text box present, the combined value of start 0 and length 0 is returned.
		/// </summary>
		public long GetPositionOffset(Control control)
		{
			TextBox textBox = control.Controls[0] as TextBox;
			int nSelectionStart = 0;
			int nSelectionLength = 0;

			if(textBox != null)
			{
				nSelectionStart = textBox.SelectionStart;
				nSelectionLength = textBox.SelectionLength;
			}

			return ControlPositionHelper.CombinePosition(nSelectionStart, nSelectionLength);
		}
		#endregion

		#region Private EventHandler --> Signal
		private void OnPanelGotFocus(object sender, EventArgs e)
		{
			TextBox textBox = (sender as Control).Controls[0] as TextBox;
			if (textBox != null)
			{
				textBox.Focus();
			}
		}

		/// <summary>
		/// The button is passed as both owner window and control; PerformButtonClick reads the
		/// panel from its Tag.
		/// </summary>
		private void OnButtonClick(object sender, EventArgs e)
		{
			PerformButtonClick(sender as Control, sender as Control);
		}

		#endregion

		#region InputAssistant
		/// <summary>
		/// Delegates to the shared helper with this editor's project and object; the trailing false
		/// and null arguments are passed through unchanged.
		/// </summary>
		private void
		 EditorIntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts,
			out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons,
				out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, null);
		}
		#endregion

		#region IInputAssistantTarget members
		public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
		{
			get { return null; }
		}

		/// <summary>
		/// Expression categories are taken in the context of this editor's project and object.
		/// </summary>
		public IInputAssistantCategory[] GetInputAssistantCategories()
		{
			return CommonInputAssistantCategories.Singleton.
				GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
		}

		/// <summary>
		/// Nothing happens here; text returned by the dialog is applied in PerformButtonClick
		/// instead.
		/// </summary>
		public void InputAssistantCompleted(string stText)
		{
		}

		public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
		{
			get { return null; }
		}

		public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
		{
			get { return null; }
		}

		public bool IsEnabled
		{
			get
			{
				return true;
			}
		}

		public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
		{
			get { return null; }
		}

		public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
		{
			get { return null; }
		}

		#endregion

		#region intellisense
		/// <summary>
		/// Returns immediately once the table exists, so the pool list is searched only once per
		/// editor instance; later pool changes are not picked up. Images in the main pool are keyed
		/// by their bare ID and all others by "namespace.pool.ID" or "pool.ID", e.g.
		/// "Lib.Icons.Start" for pool Icons under namespace Lib.
		/// </summary>
		public void FillIntellisense()
		{
			if (_htIntellisense != null)
				return;
			_htIntellisense = new Hashtable();
			
			IImagePoolSearcher2 ds = APEnvironment.CreateImagePoolSearcher();
			ds.Initialize(_nProjectHandle, _gdObject, false);
			ds.LookInGlobalImagePool = true;
			ds.LookInLibraries = true;

			IMetaObjectStub[] objectStubs = null;
			objectStubs = ds.GetImagePoolStubsInSearchOrder();


			string stMainImagePool = string.Empty;
			// The first stub in search order counts as the main pool only when it is a global
			// image pool in this editor's own project; otherwise stMainImagePool stays empty and
			// every key keeps its pool prefix.
			if (objectStubs.Length > 0)
			{
				// determine main image pool
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(objectStubs[0].ProjectHandle,
					objectStubs[0].ObjectGuid);
				if (mo != null && mo.Object is IGlobalImagePoolObject && mo.ProjectHandle == _nProjectHandle)
				{
					stMainImagePool = mo.Name;
				}
			}

			Dictionary<string, IList<string>> namespacesDict;
			namespacesDict = NamespacesCache.GetNamespacesTable(Utilities.GetApplicationGuid(_nProjectHandle, _gdObject));
			var inputAssistantService = APEnvironment.CreateInputAssistantService();
			List<IInputAssistantCategory> _categories = new List<IInputAssistantCategory>();
			bool bIsInTargetVisuLight = false;
			var ev = APEnvironment.TryCreateTargetVisuLight();
			if (ev != null)
			{
				ev.Initialize(_nProjectHandle, _gdObject);
				bIsInTargetVisuLight = ev.IsTargetVisuLight();
			}
			Hashtable htCheckForDuplicateNames = new Hashtable();
			foreach (IMetaObjectStub os in objectStubs)
			{				
				IProject secondaryProject = APEnvironment.Engine.Projects.GetProjectByHandle(os.ProjectHandle);

				IList<string> namespaces;
				// A project without namespace entries gets a single empty namespace, so its pools
				// are still visited once under their plain name.
				if (!namespacesDict.TryGetValue(secondaryProject.Id, out namespaces))
				{
					namespaces = new List<string> { string.Empty };
				}
				
				
				foreach (var ns in namespaces)
				{
					string objectName = os.Name;
					if (!string.IsNullOrWhiteSpace(ns))
					{
						objectName = ns + "." + objectName;
					}

					// In a target-visualization-light context, style pools and stubs without a
					// parent object are left out of the list.
					if (bIsInTargetVisuLight && (objectName.ToLowerInvariant().Contains("__visualizationstyle")
						|| os.ParentObjectGuid == Guid.Empty))
					{
						continue;
					}
					
					if (!htCheckForDuplicateNames.ContainsKey(objectName))
					{
						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(os.ProjectHandle, os.ObjectGuid);
						IImagePoolObject ipo = mo.Object as IImagePoolObject;
						if (ipo != null)
						{
							for (int i = 0; i < ipo.Count; i++)
							{

								string ID = ipo[i].ID;
								string stAccessPath = objectName + "." + ID;
								if(objectName.Equals(stMainImagePool))
								{
									stAccessPath = ID;
								}
								// Empty IDs are skipped, and when two pools yield the same access
								// path only the first one in search order is kept.
								if (!string.IsNullOrEmpty(ID) && !_htIntellisense.ContainsKey(stAccessPath))
								{								
									_htIntellisense.Add(stAccessPath, null);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// internal helper routine for popping up the input assistent and handling is selection
		/// </summary>
		protected virtual string HandleInputAssistantDialog(IWin32Window owner, Control control, string objectValue)
		{
			int nDefaultProjectHandle = 0;
			Guid newObjectGuidForDefault = Guid.Empty;
			System.Drawing.Image defaultImage = null;
			IImagePoolItem3 item = null;


			////get the dropdown box
			if (objectValue == null)
				return null;

			// Without a primary project no dialog is shown and null tells the caller that nothing
			// was chosen.
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				return null;
			}

			IImagePoolSearcher2 ds = APEnvironment.CreateImagePoolSearcher();
			ds.Initialize(_nProjectHandle, _gdObject, false);
			ds.LookInGlobalImagePool = true;
			ds.LookInLibraries = true;

			IMetaObjectStub[] objectStubs = null;
			objectStubs = ds.GetImagePoolStubsInSearchOrder();


			string stMainImagePool = string.Empty;
			if (objectStubs.Length > 0)
			{
				// determine main image pool
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(objectStubs[0].ProjectHandle,
					objectStubs[0].ObjectGuid);
				if (mo != null && mo.Object is IGlobalImagePoolObject && mo.ProjectHandle == _nProjectHandle)
				{
					stMainImagePool = mo.Name;
				}
			}

			Dictionary<string, IList<string>> namespacesDict;
			namespacesDict = NamespacesCache.GetNamespacesTable(Utilities.GetApplicationGuid(_nProjectHandle, _gdObject));
			var inputAssistantService = APEnvironment.CreateInputAssistantService();
			List<IInputAssistantCategory> _categories = new List<IInputAssistantCategory>();
			IInputAssistantCategory[] categories = null;
			bool bIsInTargetVisuLight = false;
			var ev = APEnvironment.TryCreateTargetVisuLight();
			if (ev != null)
			{
				ev.Initialize(_nProjectHandle, _gdObject);
				bIsInTargetVisuLight = ev.IsTargetVisuLight();
			}
			Hashtable htCheckForDuplicateNames = new Hashtable();
			foreach (IMetaObjectStub os in objectStubs)
			{				
				IProject secondaryProject = APEnvironment.Engine.Projects.GetProjectByHandle(os.ProjectHandle);

				IList<string> namespaces;
				if (!namespacesDict.TryGetValue(secondaryProject.Id, out namespaces))
				{
					namespaces = new List<string> { string.Empty };
				}
				
				
				foreach (var ns in namespaces)
				{
					string objectName = os.Name;
					if (!string.IsNullOrWhiteSpace(ns))
					{
						objectName = ns + "." + objectName;
					}

					// Style pools are offered only from the primary project; those coming from
					// other projects are skipped.
					if (objectName.ToLowerInvariant().EndsWith("__visualizationstyle") && os.ProjectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
						{
						continue;
					}
					if (bIsInTargetVisuLight && ((objectName.ToLowerInvariant().Contains("__visualizationstyle")
						|| os.ParentObjectGuid == Guid.Empty)))
					{
						continue;
					}
					
					// Names already added are skipped, so the first pool in search order wins for
					// each qualified name.
					if (!htCheckForDuplicateNames.ContainsKey(objectName))
					{
						_categories.Add(new AvailableImagePoolsInputAssistantCategory(os.ProjectHandle, os.ObjectGuid,
							objectName));
						htCheckForDuplicateNames.Add(objectName, "");

						// This comparison is case-sensitive and matches only the un-namespaced
						// style pool; its handle and GUID are then passed to the virtual
						// default-image hook.
						if (objectName.Equals("__VisualizationStyle"))
						{
							nDefaultProjectHandle = os.ProjectHandle;
							newObjectGuidForDefault = os.ObjectGuid;
							GetDefaultImageForDefaultCategory(nDefaultProjectHandle, newObjectGuidForDefault, out defaultImage, out item);
						}
					}
				}
			}

			// The base hook returns null for both values, so the "Default" category is inserted at
			// position 0 only by an overriding hook that supplies both an image and an item.
			if (defaultImage != null && item!= null)
			{
				_categories.Insert(0, new DefaultImagePoolInputAssistantCategory(nDefaultProjectHandle,
					newObjectGuidForDefault, "Default", defaultImage, item));
			}

			categories = _categories.ToArray();

			string selectedText = inputAssistantService.Invoke(categories, null, null, null, null, null,
				_nProjectHandle, _gdObject, owner);

			
			// Strips the main pool prefix, e.g. main pool "Pool1" and selection "Pool1.Logo" give
			// "Logo"; when no main pool was found the prefix is just ".", so ordinary names pass
			// unchanged.
			if (selectedText != null && selectedText.StartsWith(
				stMainImagePool + "."))
			{
				selectedText = selectedText.Substring(selectedText.IndexOf(".") + 1);
			}

			return selectedText;
		}

		protected virtual string UpdateTextAfterInputAssistent(string selectedText)
		{
			return selectedText;
		}

		protected virtual string UpdateTextAfterIntelliSense(string selectedText)
		{
			return selectedText;
		}

		/// <summary>
		/// Returns null in every case; the chosen text is written into the text box and panel Tag
		/// rather than returned. A cancelled dialog (null) leaves the text and Tag unchanged, but
		/// focus still returns to the text box.
		/// </summary>
		public Control
		 PerformButtonClick(IWin32Window owner, Control control)
		{
			////if nothing given --> return
			if (control == null)
				return null;

			////Get the panel and textbox control
			Panel panel = control.Tag as Panel;
			TextBox textBox = panel.Controls[0] as TextBox;

			////Get the old value
			////Notice: The old value is stored as the panel tag in function BeginEdit
			string objectValue = panel.Tag as string;
			// The stored original value must be a string; a null value makes
			// HandleInputAssistantDialog return null at once, so no dialog opens.
			string selectedText = HandleInputAssistantDialog(owner, control, objectValue);

			
			if (selectedText != null)
			{
				selectedText = UpdateTextAfterInputAssistent(selectedText);
				textBox.Text = selectedText;

				////Select the whole string
				textBox.Select(0, textBox.Text.Length);

				////Update the panel tag value
				panel.Tag = selectedText;
			}
			////focus on the textboxwithin the control
			textBox.Focus();

			return null;
		}
		/// <summary>
		/// The base hook leaves both outputs null, which keeps the "Default" category out of the
		/// dialog.
		/// </summary>
		protected virtual void GetDefaultImageForDefaultCategory(int projectHandleForDefault, Guid objectGuidForDefault, out Image defaultImage, out IImagePoolItem3 defaultItem)
		{
			defaultImage = null;
			defaultItem = null;
		}

		public bool IsTextEditable(Control control)
		{
			return true;
		}
			   
		public string ConvertToString(Control control)
		{
			Panel control1 = control as Panel;
			// Anything other than a panel holding a text box first converts to an empty string.
			TextBox text = (control1 != null && control1.Controls.Count > 0)? control1.Controls[0] as TextBox : null;
			if (text == null)
			{
				return string.Empty;
			}
			return text.Text;
		}

		public void ConvertFromString(string stText, Control control)
		{
			Panel control1 = control as Panel;
			TextBox text = (control1 != null && control1.Controls.Count > 0) ? control1.Controls[0] as TextBox : null;
			if (text != null)
			{
				text.Text = stText;
			}
		}

		/// <summary>
		/// Splits stLine at spaces and returns the word whose span, end inclusive, contains nIndex,
		/// with its start in nStartIndex. For "ab cd" and nIndex 4, the space at index 2 fails the
		/// check for "ab" (0..2), then the final word "cd" (3..5) matches and start 3 is returned;
		/// nIndex 2 returns "ab". If nothing matches, an empty string is returned with the last
		/// word's start.
		/// </summary>
		private string FindToken(string stLine, int nIndex, out int nStartIndex)
		{
			int nStart = 0;
			int nLength = 0;

			for (int index = 0; index < stLine.Length; index++)
			{
				if (stLine[index] == ' ')
				{
					nStartIndex = nStart;
					if (nStart <= nIndex && (nLength + nStart) >= nIndex)
					{
						////cursor inside of word --> select word
						return stLine.Substring(nStart, nLength);
					}
					nStart = index + 1;
					nLength = 0;
				}
				else
				{
					nLength += 1;
				}
			}

			nStartIndex = nStart;
			if (nStart <= nIndex && (nLength + nStart) >= nIndex)
			{
				////cursor inside of word --> select word
				return stLine.Substring(nStart, nLength);
			}
			return string.Empty;
		}

		/// <summary>
		/// Returns false in every case; callers tell whether a popup opened by checking
		/// _intellisense, which is null after a failure.
		/// </summary>
		private bool OpenIntelliSense(int nPosition, IntelliSenseItem[] isits, int nMaxWidth)
		{
			try
			{
				// close old intellisense
				if (_intellisense != null)
					_intellisense.Close(true);

				_intellisense = new IntelliSenseView();
				_intellisensePosition = nPosition;
				_intellisense.Initialize(_textBox, isits, null);
				// move down because of oscillating cursor point...
				Point pt = _textBox.GetPositionFromCharIndex(nPosition);
				// The popup is placed 15 pixels below the character where typing began.
				pt.Y += 15;
				var loc = APEnvironment.Engine.Frame.ActiveView.Control.PointToScreen(new Point(0, 0));
				// The popup width is limited by the room between the active view's left screen
				// offset and the right edge of its screen, and by nMaxWidth.
				var width = Math.Min(Screen.FromControl(_textBox).WorkingArea.Right - loc.X, nMaxWidth);

				////open intellisense
				_intellisense.Show(pt, width);
				// Done is subscribed after Show, and OnIntelliSenseDone unsubscribes it so each
				// popup delivers its result only once.
				_intellisense.Done += OnIntelliSenseDone;
			}
			catch
			{
				// for any reason...
				_intellisense = null;
				// Any failure while creating or showing the popup leaves the editor with no popup
				// open, so the next allowed key tries again.
				_intellisensePosition = -1;
			}

			return false;
		}

		 protected virtual void
		  OnIntelliSenseDone(object sender, _3S.ElreVia.Controls.Controls.IntelliSenseEventArgs e)
		{
			try
			{
				System.Diagnostics.Debug.Assert(_intellisense != null);
				if (_intellisense == null)
					return;
				_intellisense.Done -= OnIntelliSenseDone;
				// A selection replaces the whole text box content (through the virtual hook)
				// rather than only the token, and the new text is selected; an empty or missing
				// selection leaves the text as it was.
				if (e.SelectedItem != null && string.IsNullOrEmpty(e.SelectedItem.MainText) == false)
				{
					////update textbox
					string selectedText = UpdateTextAfterIntelliSense(e.SelectedItem.MainText);
					_textBox.Text = selectedText;
					_textBox.Select(0, selectedText.Length);
				}

				// Resetting these fields lets the next allowed key build a fresh popup.
				this._intellisense = null;
				_intellisensePosition = -1;
				_nStartIndex = -1;
			}
			catch (Exception)
			{
				// ignore errors in intellisense
				this._intellisense = null;
				_intellisensePosition = -1;
				_nStartIndex = -1;
			}
		}

		/// <summary>
		/// The list is built from the cached table no matter what stAccessPath holds; each entry
		/// gets the pool icon and an empty description, and keywords are never requested. The order
		/// follows Hashtable enumeration, which is not sorted.
		/// </summary>
		public void TextIntellisenseCallbackHelper(string stAccessPath, out System.Drawing.Icon[] icons,
			out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate, int nProjectHandle,
			Guid gdObject)
		{
			bool bIncludeKeywords = false;
			bIncludeKeywordsIfAppropriate = bIncludeKeywords;

			icons = null;
			texts = null;
			descriptions = null;

			FillIntellisense();

			int nCount = _htIntellisense.Count;
			int nIndex = 0;
			icons = new Icon[nCount];
			texts = new string[nCount];
			descriptions = new string[nCount];
			string stText = string.Empty;

			foreach (DictionaryEntry de in _htIntellisense)
			{
				stText = (string)de.Key;

				System.Drawing.Icon ico = _ImagePoolIcon;
				icons[nIndex] = ico;
				texts[nIndex] = stText;
				descriptions[nIndex] = string.Empty;
				++nIndex;
			}
		}

		/// <summary>
		/// Raised after every key press has been handled, whether or not a popup opened.
		/// </summary>
		protected EventHandler textBoxKeyPressDoneEventHandler;
		protected void _textBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			TextBoxCharacterHandler(e.KeyChar);
			textBoxKeyPressDoneEventHandler?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Letters, digits, '_' and space are filter characters: with a popup open they extend the
		/// filter; otherwise a new popup is built and opened at the caret. Any other character
		/// closes an open popup, passing false for newline or carriage return and true otherwise.
		/// </summary>
		public void TextBoxCharacterHandler(char character)
		{
			if (char.IsLetterOrDigit(character) || character == '_' || character == ' ')
			{
				if (_intellisense != null)
				{
					_stIntellisenseToken += character.ToString();
					_intellisense.SetSelection(_stIntellisenseToken, false);
				}
				else
				{
					int nSelectionStart = _textBox.SelectionStart;
					int nFirstCharIndex = _textBox.GetFirstCharIndexOfCurrentLine();
					int nCurrentLine = _textBox.GetLineFromCharIndex(nSelectionStart);

					// only intellisense in first column...
					if (character == ' ' && nFirstCharIndex - nSelectionStart != 0)
						return;

					////check there are intellisenseitems
					Icon[] icons;
					string[] texts, descriptions;
					bool bIncludeKeywords;
					TextIntellisenseCallbackHelper(_stIntellisenseToken, out icons, out texts, out descriptions,
						out bIncludeKeywords, _nProjectHandle, _gdObject);
					IntelliSenseItem[] isits = null;
					// With a default entry one extra slot is reserved at the end; for 5 pool
					// entries the array has 6 items and index 5 holds the default item.
					if (AdditionalDefaultEntry())
					{
						isits = new IntelliSenseItem[icons.Length + 1];

					}
					else
					{
						isits = new IntelliSenseItem[icons.Length];
					}
					string[] text = _textBox.Lines;
					// get token
					_stIntellisenseToken = string.Empty;
					// Lines is empty for an empty text box, so the token start falls back to 0.
					if (text.Length > nCurrentLine)
					{
						_stIntellisenseToken = FindToken(text[nCurrentLine],
						nSelectionStart - nFirstCharIndex, out _nStartIndex);
					}
					else
					{
						// empty textbox
						_nStartIndex = 0;
					}

					// FindToken works on the current line only, so the line's first character
					// index is added to give a position in the whole text.
					_nStartIndex += nFirstCharIndex;

					// identify entered filter char as token, too (preceding ' ' is ignored 
					// because open intellisense means wordstrategy !
					if (nSelectionStart == _nStartIndex && _stIntellisenseToken.Length > 0)
					{
						// beginning of a word
						_stIntellisenseToken = character.ToString() + _stIntellisenseToken;
					}
					else
					{
						// token complete
						_stIntellisenseToken += character.ToString();
					}

					if (AdditionalDefaultEntry())
					{
						for (int i = 0; i < icons.Length; i++)
						{
							isits[i] = new IntelliSenseItemDefault(icons[i], texts[i], descriptions[i]);
						}

						isits[isits.GetLength(0) - 1] = GetDefaultIntelliSenseItem();
					}
					else
					{
						for (int i = 0; i < icons.Length; i++)
						{
							isits[i] = new IntelliSenseItem(icons[i], texts[i], descriptions[i]);
						}
					}

					////open intellisense
					OpenIntelliSense(nSelectionStart, isits, 800);

					if (_intellisense != null)
					{
						_intellisense.SetSelection(_stIntellisenseToken, false);
					}
				}
			}
			else
			{
				////close window when a not allowed character is entered
				if (_intellisense != null)
				{
					if (character == '\n' || character == '\r')
					{
						_intellisense.Close(false);
					}
					else
					{
						_intellisense.Close(true);
					}
				}
			}
		}

		/// <summary>
		/// Subclasses return true to get an extra entry from GetDefaultIntelliSenseItem appended to
		/// the popup list.
		/// </summary>
		protected virtual bool AdditionalDefaultEntry()
		{
			return false;
		}
		protected virtual IntelliSenseItem GetDefaultIntelliSenseItem()
		{
			return null;
		}

		#endregion


		#region IImagePoolInputAssistantHelper Members
		/// <summary>
		/// Does the same setup as the two-argument constructor, for instances built with the
		/// parameterless one.
		/// </summary>
		public void Initialize(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_gdObject = objectGuid;
			_ImagePoolIcon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
				"PELTELOR.ElreVia.VisualElem.Resources.ImagePoolSmall.ico");
		}


		public string OpenImagePoolInputAssistantDialog(IWin32Window owner, Control control, string stValue)
		{
			return HandleInputAssistantDialog(owner, control, stValue);
		}
		#endregion
	}

	[TypeGuid("{92C78CE3-D1F6-4879-A8CF-03FADDB76F77}")]
	public class InputAssistantImageConstantOrVariableTreeTableViewEditor :
		InputAssistantImagePoolTreeTableViewEditor
	{
		#region construction
		public InputAssistantImageConstantOrVariableTreeTableViewEditor()
		{
		}

		public InputAssistantImageConstantOrVariableTreeTableViewEditor(int nProjectHandle, Guid objectGuid) :
			base(nProjectHandle, objectGuid)
		{
		}

		/// <summary>
		/// Wraps the choice in single quotes, so Logo becomes 'Logo'; the popup path below does the
		/// same.
		/// </summary>
		protected override string UpdateTextAfterInputAssistent(string selectedText)
		{
			return "'" + selectedText + "'";
		}

		protected override string UpdateTextAfterIntelliSense(string selectedText)
		{
			return "'" + selectedText + "'";
		}

		#endregion
	}

	[TypeGuid("{D919E079-E78F-45A7-871A-6FD2904BC14D}")]
	public class
		InputAssistantImagePoolWithDefaultEditorFactory : IPropertyViewEditorFactory
	{
		/// <summary>
		/// One editor instance is returned for every CreatePropertyViewEditor call, whatever GUID
		/// is passed later.
		/// </summary>
		private InputAssistantImagePoolTreeTableViewEditor _editor;
		private ITypeNodeTree _descriptionTree;
		IntelliSenseItemDefault _defaultListItem;

		public InputAssistantImagePoolWithDefaultEditorFactory()
		{
		}
		public InputAssistantImagePoolWithDefaultEditorFactory(int nProjectHandle,
			System.Guid owningObjectGuid, ITypeNodeTree DescriptionTree)
		{
			_descriptionTree = DescriptionTree;
			// The default item must exist before the editor is constructed, because the editor
			// receives it as an argument.
			this.FindDefaultEntryForImageIntellisenseList();
			_editor = new InputAssistantImagePoolDefaultValueTreeTableViewEditor(nProjectHandle,
				owningObjectGuid, _defaultListItem, _descriptionTree);
		}


		public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
		{
			if (_editor == null)
			{
				// This path is reached after the parameterless constructor, so the editor is built
				// for the primary project with a null default item and a null description tree.
				int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				_editor = new InputAssistantImagePoolDefaultValueTreeTableViewEditor(projectHandle,
				guid, _defaultListItem, _descriptionTree);
			}


			
			return _editor;
		}

		private void FindDefaultEntryForImageIntellisenseList()
		{
			Icon icon = APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
				"PELTELOR.ElreVia.VisualElem.Resources.TextListDefaultSmall.ico");

			// The "<default>" entry shows "style image" as decoration and has empty insertion text
			// and description.
			_defaultListItem = new IntelliSenseItemDefault(icon, "<default>", "style image", string.Empty, string.Empty);
			
		}
	}

	public class IntelliSenseItemDefault : IntelliSenseItem
	{
		public IntelliSenseItemDefault(Icon icon, string mainText, string description)
			: base(icon, mainText, description)
		{
		}

		public IntelliSenseItemDefault(Icon icon, string mainText, string decorationText,
			string insertionText, string description)
			: base(icon, mainText, decorationText, insertionText, description)
		{
		}

		#region IComparable Members

		/// <summary>
		/// Compares this instance to the specified object.
		/// </summary>
		/// <param name="obj">Second object.</param>
		/// <returns>Less than 0 if this instance is less than obj, equal 0 if both
		/// instances are equal, greater 0 in the case this instance is greater than
		/// obj.</returns>
		public override int CompareTo(object obj)
		{
			// A null MainText compares as empty; an entry whose text is "<default>" sorts before
			// every other entry, so it leads any sorted list.
			string firstText = MainText ?? string.Empty;
			string secondText = ((IntelliSenseItem)obj).MainText ?? string.Empty;
			if (firstText.Equals("<default>"))
				return -1;
			else if (secondText.Equals("<default>"))
				return 1;

			return firstText.CompareTo(secondText);
		}

		#endregion
	}
}
