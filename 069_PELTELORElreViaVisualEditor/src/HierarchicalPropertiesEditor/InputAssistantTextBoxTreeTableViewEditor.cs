using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Implements a generic text box editor for <see cref="T:_3S.ElreVia.Controls.Controls.TreeTableView"/> using a
    /// <see cref="T:_3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor"/> extended by facilities of the
    /// <see cref="T:_3S.ElreVia.InputAssistant.IInputAssistantService">Input Assistant</see>.
    /// </summary>
    internal class InputAssistantTextBoxTreeTableViewEditor : InputAssistantTargetBase, ITreeTableViewEditor2
    {
        #region fields to hold dependencies
        /// <summary>
        /// The project handle.
        /// </summary>
        protected readonly int _nProjectHandle;

        /// <summary>
        /// The object that is the native envionment where all expresssions displayed in the HPE are embedded.
        /// </summary>
        protected Guid _gdObject;

        /// <summary>
        /// The property node the editor is currently working on. If it is <see lang="null"/>, no node is edited.
        /// Needed to update error highlighting.
        /// </summary>
        protected PropertyNode _node;
        #endregion

        /// <summary>
        /// Create a <see cref="T:_3S.ElreVia.Controls.Controls.ITreeTableViewEditor"/> with Input Assistant 
        /// support.
        /// </summary>
        internal InputAssistantTextBoxTreeTableViewEditor(int nProjectHandle, Guid objectGuid, bool bAllowConstants, 
            ErrorProviderPositionConfiguration errorProvider)
            : base(errorProvider)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
            _bAllowConstants = bAllowConstants;
        }

        /// <summary>
        /// Gets the project handle.
        /// </summary>
        /// <value>
        /// The project handle.
        /// </value>
        protected int ProjectHandle
        {
            get
            {
                return _nProjectHandle;
            }
        }

        /// <summary>
        /// Gets the <see cref="Guid"/> object.
        /// </summary>
        /// <value>
        /// The <see cref="Guid"/> object.
        /// </value>
        protected Guid GuidObject
        {
            get
            {
                return _gdObject;
            }
        }

        /// <summary>
        /// Returns a panel that holds the <see cref="T:_3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor"/>
        /// control and a button as a place holder for the Input Assistant.
        /// </summary>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            TreeTableView ctrl = node.View;
            if (ctrl == null)
                throw new ArgumentException("The node is not associated with a view.");

            // get text backing the cell
            object oText = node.CellValues[nColumnIndex];

            // create panel
            var panel = new Panel();
            // The cell rectangle is shifted by one pixel and then shrunk by one on every side, so
            // the panel sits inside the grid lines instead of covering them.
            Rectangle rcCell = node.GetBounds(nColumnIndex, CellBoundsPortion.DataAreaKeepIndentation);
            rcCell.X += 1;
            rcCell.Y += 1;
            rcCell.Inflate(-1, -1);
            panel.Bounds = rcCell;
            panel.GotFocus += OnPanelGotFocus;

            // create the optional button
            var button = new Button();
            button.FlatStyle = FlatStyle.Standard;
            button.Text = "...";
            // The button is 24 pixels wide and exactly as high as the panel; its right edge
            // touches the panel's right edge.
            button.Size = new Size(24, panel.Bounds.Height);
            button.Location = new Point(panel.Bounds.Width - button.Size.Width, 0);
            button.Font = ctrl.Font;
            button.Click += OnButtonClick;

            // create the edit control
            ISingleLineIECTextEditor control = APEnvironment.CreateSingleLineIECTextEditor();
            control.InputAssistantCategories = GetCategories();
            control.BackColor = ctrl.BackColor;
            // The editor fills the width the button leaves. For a 200 pixel wide panel the editor
            // gets 176 pixels, starting at x = 0.
            control.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width, panel.Bounds.Height);
            control.Font = ctrl.Font;
            control.ForeColor = ctrl.ForeColor;
            // A null character means editing was started without a key press, so the cell's
            // current value is shown. Otherwise the typed character replaces the whole text.
            if (cImmediate == '\0')
                control.Text = oText != null ? oText.ToString() : string.Empty;
            else
                control.Text = cImmediate.ToString();
            control.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(EditorIntelliSenseItemsCallback));
            // This repeats the test above. The whole text is selected when the old value is kept;
            // after a typed character the caret goes behind that character so typing can go on.
            if (cImmediate == '\0')
                control.SelectAll();
            else
                control.Select(1, 0);

            // store a reference to the edit control for later use
            panel.Tag = control;
            button.Tag = control;

            // add controls to the panel to make them display
            panel.Controls.Add(control.Control);
            panel.Controls.Add(button);

            // set up control with error icon
            _errorProviderHelper.SetControl(control.Control);

            // use ISingleLineIECTextEditor3.TextChanged to update errors
            var control3 = control as ISingleLineIECTextEditor3;
            if (control3 != null)
            {
                // The node must be stored before the first error update, because UpdateErrors
                // works on the node currently being edited.
                _node = ctrl.GetModelNode(node) as PropertyNode;
                UpdateErrors(control.Control);
                // This subscription must be undone in AcceptEdit. Otherwise the handler stays
                // attached to an editor that is no longer in use.
                control3.TextChanged += OnTextChanged;
            }

            return panel;
        }

        /// <summary>
        /// Returns the current text content of the surrounded <see cref="T:_3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor"/>
        /// control in order to update the edited <see cref="T:_3S.ElreVia.Controls.Controls.TreeTableViewNode"/>.
        /// </summary>
        public virtual object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // AcceptEdit expects the panel returned by BeginEdit, whose Tag holds the editor. Any
            // other control gives null.
            ISingleLineIECTextEditor isletControl = control.Tag as ISingleLineIECTextEditor;
            var control3 = isletControl as ISingleLineIECTextEditor3;
            // Clearing the node and unsubscribing come before the null check, so the error
            // tracking is always ended before the text is read back.
            if (control3 != null)
            {
                _node = null;
                control3.TextChanged -= OnTextChanged;
            }
            if (isletControl == null)
                return null;
            return isletControl.Text;
        }

        /// <summary>
        /// Returns <c>false</c>.
        /// </summary>
        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Sets the selection within the <see cref="T:_3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor"/>
        /// control that is surrounded by a panel.
        /// </summary>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            int nStart, nLength;
            // The long value packs a selection start and a selection length; ControlPositionHelper
            // unpacks it, and GetPositionOffset packs it the same way.
            ControlPositionHelper.SplitPosition(lPositionOffset, out nStart, out nLength);
            ISingleLineIECTextEditor islet = control.Tag as ISingleLineIECTextEditor;
            if (islet != null)
                islet.Select(nStart, nLength);
        }

        /// <summary>
        /// Gets the selection within the <see cref="T:_3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor"/>
        /// control that is surrounded by a panel.
        /// </summary>
        public long GetPositionOffset(Control control)
        {
            int nStart = 0, nLength = 0;
            ISingleLineIECTextEditor islet = control.Tag as ISingleLineIECTextEditor;
            if (islet != null)
            {
                nStart = islet.SelectionStart;
                nLength = islet.SelectionLength;
            }
            // With no editor found, the start and length of 0 are packed and returned.
            return ControlPositionHelper.CombinePosition(nStart, nLength);
        }

        /// <summary>
        /// Forwards focus to the ISingleLineIECTextEditor.
        /// </summary>
        private void OnPanelGotFocus(object sender, EventArgs e)
        {
            // The sender is the panel, and its Tag holds the editor. Focus is handed on so that
            // key presses reach the editor and not the empty panel.
            ISingleLineIECTextEditor islet = ((Control)sender).Tag as ISingleLineIECTextEditor;
            if (islet != null)
            {
                islet.Control.Focus();
            }
        }

        /// <summary>
        /// Invokes the Input Assistant.
        /// </summary>
        private void OnButtonClick(object sender, EventArgs e)
        {
            ISingleLineIECTextEditor islet = ((Control)sender).Tag as ISingleLineIECTextEditor;
            // Without a primary project the assistant is never opened.
            if (islet == null || APEnvironment.Engine.Projects.PrimaryProject == null)
                return;

            IInputAssistantService ias = APEnvironment.CreateInputAssistantService();
            System.Diagnostics.Debug.Assert(ias != null);

            string stResult = ias.Invoke(GetCategories(), null, null, null, null, null, _nProjectHandle, _gdObject, (Control)sender);
            // A null result means nothing was picked, and the text stays unchanged. Focus goes
            // back to the editor in either case.
            if (stResult != null)
                islet.Text = stResult;
            islet.Control.Focus();
        }

        /// <summary>
        /// Collects completion items to be used by the underlying <see cref="T:_3S.ElreVia.IECTextEditor.ISingleLineIECTextEditor"/>.
        /// </summary>
        public void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            // Empty text is mapped to null, so the helper only has to check for one "no path"
            // case.
            if (string.IsNullOrEmpty(stAccessPath))
            {
                stAccessPath = null;
            }

            GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate);
        }

        /// <summary>
        /// General function to fill the out params of the returned completion items. 
        /// </summary>
        /// <remarks>
        /// It is called in several cases based on the caller.
        /// </remarks>
        /// <param name="stAccessPath">The complete access path that reaches into the structured navigation over variables.</param>
        /// <param name="icons">Given icon data for each item.</param>
        /// <param name="texts">Text representation off each item.</param>
        /// <param name="descriptions">Gives a description to each item.</param>
        /// <param name="bIncludeKeywordsIfAppropriate">True gives the ability for the editor to open a second popup window with extra keywords if appropriate.</param>
        protected virtual void GeneralIntellisenseCallbackHelper(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            // Keywords are never offered together with these completion items.
            bIncludeKeywordsIfAppropriate = false;

            System.Collections.Generic.List<InputAssistantUtilities.IIntellisenseItem> toReturn;

            // if now access path then return the toplevel items
            if (stAccessPath == null || stAccessPath.Trim().Length == 0)
            {
                var ib = APEnvironment.CreateIntelliSenseBuilder();
                ib.Categories = GetCategories();
                toReturn = InputAssistantUtilities.BuildIntellisensItems(ib.GetItems(string.Empty, _nProjectHandle, _gdObject));
            }
            else
            {
                // else its of form [whitespace]ident.[whtespace]ident.[whitespace]ident.[whitespace] (ident ... search for 'ident' and the preceding name
                bool bNotAllSyntaxChanges;
                // The precompile context is looked up with an empty Guid, while the lookup below
                // is scoped to the edited object.
                IPreCompileContext preCtx = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
                toReturn = InputAssistantUtilities.BuildIntellisensItems(preCtx.FindSubelements(_gdObject, stAccessPath,
                    FindSubelementsFlags.IncludeSignatureInfo | FindSubelementsFlags.FindParameters, out bNotAllSyntaxChanges));
            }

            // The three arrays are built from the same list in the same order, so the entries at
            // one index all describe one item.
            System.Diagnostics.Debug.Assert(toReturn != null);
            icons = toReturn.Select(item => item.Icon).ToArray();
            texts = toReturn.Select(item => item.Name).ToArray();
            descriptions = toReturn.Select(item => item.Description).ToArray();
        }

        /// <summary>
        /// Event handler called when the actual text within the editor control changes.
        /// </summary>
        /// <remarks>
        /// It updates the editors error highlighting.
        /// </remarks>
        private void OnTextChanged(object sender, EventArgs e)
        {
            Control control = sender as Control;

            UpdateErrors(control);
        }

        /// <summary>
        /// Updates (sets new up) the error highlighting information for the currently edited node.
        /// </summary>
        protected virtual void UpdateErrors(Control control)
        {
        }
    }
}
