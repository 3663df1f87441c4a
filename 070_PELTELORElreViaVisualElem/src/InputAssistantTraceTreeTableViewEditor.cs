/*
 * Provides a Properties View editor for a name-plus-guid value, built as a panel holding a
 * single-line IEC text editor and a "..." button. BeginEdit creates the panel, puts the node's
 * value in panel.Tag and the panel in button.Tag. A button click opens the input assistant on the
 * traces category and writes the chosen name and guid into the NameGuidObject held in panel.Tag.
 * AcceptEdit later hands back that same object. The position and string methods all reach the text
 * editor as the panel's first child control, so the order in which BeginEdit adds controls must be
 * kept.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

// using _3S.ElreVia.Controls.PropertyView; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
// using _3S.ElreVia.Core.ImagePool; (host namespace that nothing here uses; the stand-in has no type in it)
// using _3S.ElreVia.DataSourcesObject; (host namespace that nothing here uses; the stand-in has no type in it)
// using _3S.ElreVia.Engine; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.GVLObject;
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.PropertyView;
// using _3S.ElreVia.RecipeManObject; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElemRepository;
using _3S.ElreVia.VisuGenerated;


using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Properties View editor for text boxes with input assistant.
    /// </summary>
    public class InputAssistantTraceTreeTableViewEditor : IPropertyViewEditor3, IPropertyViewEditor2, IInputAssistantTarget
    {
        #region	members

        /// <summary>
        /// Owning object guid, used for the expression categories and intellisense and passed to
        /// the input assistant dialog.
        /// </summary>
        private Guid   _gdObject;
        private int _nProjectHandle;

        #endregion


        #region construction / destruction

        /// <summary>
        /// The trace editor factory returns one instance for every CreatePropertyViewEditor call,
        /// so per-edit state lives in the panel's Tag values rather than in fields.
        /// </summary>
        public InputAssistantTraceTreeTableViewEditor(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
        }

        #endregion

        #region IPropertyViewEditor



        /// <summary>
        /// Lays out a 24-pixel button on the right and the text editor across the rest; for bounds
        /// 200 wide the button sits at x = 176 and the editor is 176 wide.
        /// </summary>
        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (nodeDescription == null)
            {
                throw new ArgumentNullException("nodeDescription");
            }

            object value = nodeDescription.Value;

            Panel panel = new Panel();

            panel.Bounds = nodeDescription.Bounds;
            // Forwards focus from the panel to the text editor whenever the panel itself receives
            // it.
            panel.GotFocus += new EventHandler( OnPanelGotFocus);

            Button button = new Button();
            button.FlatStyle = FlatStyle.Standard;
            button.Text = "...";
            button.Size = new Size(24, panel.Bounds.Height );
            button.Location = new Point(panel.Bounds.Width - button.Size.Width, 0);
            button.Font = nodeDescription.Font;
            button.Click += new EventHandler(OnButtonClick);

            ISingleLineIECTextEditor textBox = null;

            textBox = APEnvironment.CreateSingleLineIECTextEditor();

            textBox.InputAssistantCategories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(this._nProjectHandle, _gdObject);

            textBox.BackColor = nodeDescription.BackColor;
            textBox.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width, panel.Bounds.Height);
            textBox.Font = nodeDescription.Font;
            textBox.ForeColor = nodeDescription.ForeColor;
            // A non-zero cImmediate means editing began with a keypress: the editor shows just
            // that character and the caret goes after it. Otherwise value.ToString() is shown,
            // which for a NameGuidObject is its name.
            textBox.Text = cImmediate == 0 ? (value != null ? value.ToString() : string.Empty) : cImmediate.ToString();
            // define the callback method that returns intellisense info
            textBox.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(this.EditorIntelliSenseItemsCallback));


            if (cImmediate == 0)
            {
                textBox.SelectAll();
            }
            else
            {
                textBox.Select(1, 0);
            }

            // These Tag links let the click handler find the panel from the button, and the edited
            // object from the panel.
            panel.Tag = value;
            button.Tag = panel;                

            // The text editor must be added first, because every other method reads it as
            // Controls[0].
            panel.Controls.Add(textBox.Control);
            panel.Controls.Add(button);

            return panel;
        }

        /// <summary>
        /// Returns the NameGuidObject stored in the panel's Tag when the first child is the text
        /// editor, and null (a rejected edit) otherwise. The typed text is not read here; the name
        /// and guid are set only by PerformButtonClick.
        /// </summary>
        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            NameGuidObject result = control.Tag as NameGuidObject;
            ISingleLineIECTextEditor textBox = control.Controls[0] as ISingleLineIECTextEditor;

            if (result != null && textBox != null)
            {
                return result;
            }

            return null;
        }


        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return false;
        }

        #endregion

        #region IPropertyViewEditor2

        /// <summary>
        /// Unpacks the combined long into start and length with the shared helper; does nothing
        /// when the first child is not a text editor.
        /// </summary>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            ISingleLineIECTextEditor textBox = control.Controls[0] as ISingleLineIECTextEditor;
            int start; int length;
            _3S.ElreVia.Controls.Controls.ControlPositionHelper.SplitPosition(lPositionOffset, out start, out length);
            if (textBox != null)
            {
                textBox.Select(start, length);
            }
        }

        /// <summary>
        /// Packs the current selection into one long; with no text editor it packs start 0 and
        /// length 0.
        /// </summary>
        public long GetPositionOffset(Control control)
        {
            ISingleLineIECTextEditor textBox = control.Controls[0] as ISingleLineIECTextEditor;
            int iStart = 0;
            int iLength = 0;
            if (textBox != null)
            {
                iStart = textBox.SelectionStart;
                iLength = textBox.SelectionLength;
            }

            return _3S.ElreVia.Controls.Controls.ControlPositionHelper.CombinePosition(iStart, iLength);
        }


        #endregion


        #region methods

        /// <summary>
        /// The sender is the panel, whose first child is the text editor.
        /// </summary>
        private void OnPanelGotFocus(object sender, EventArgs e)
        {
            ISingleLineIECTextEditor textBox = (sender as Control).Controls[0] as ISingleLineIECTextEditor;
            if (textBox != null)
            {
                textBox.Control.Focus();
            }
        }

        /// <summary>
        /// The sender is the button; it serves as both the dialog owner and the control whose Tag
        /// is the panel.
        /// </summary>
        private void OnButtonClick(object sender, EventArgs e)
        {
            PerformButtonClick(sender as Control, sender as Control);
        }


  
       #region	private functions

        /// <summary>
        /// Uses the general intellisense helper with no specific category (null) for the current
        /// project and object.
        /// </summary>
        private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, null);
        }

        #endregion



        #endregion


        #region IInputAssistantTarget Members

        /// <summary>
        /// No argument formatters are supplied to the input assistant; these getters all return
        /// null.
        /// </summary>
        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get { return null; }
        }

        /// <summary>
        /// Returns the same expression categories that BeginEdit assigns to the text box.
        /// </summary>
        public IInputAssistantCategory[] GetInputAssistantCategories()
        {

            return CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
        }

        /// <summary>
        /// Nothing is done on completion; the result is handled in PerformButtonClick.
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
            get { return true; }
        }
        /// <summary>
        /// the method parameters of the input assistant
        /// </summary>
        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get { return null; }
        }

        #endregion


        #region IPropertyViewEditor2 Members

        /// <summary>
        /// Performs the button click for the editor.
        /// </summary>
        /// <param name="owner">the dialog owner</param>
        /// <param name="control">the editor control</param>
        /// <returns></returns>
        public Control PerformButtonClick(IWin32Window owner, Control control)
        {
            if (control == null)
            {
                return null;
            }
            // The control is the button, so its Tag is the panel built in BeginEdit.
            Panel panel = control.Tag as Panel;
            ISingleLineIECTextEditor info = panel.Controls[0] as ISingleLineIECTextEditor;
            NameGuidObject text = panel.Tag as NameGuidObject;
            // Without the text editor or a NameGuidObject value, no dialog is shown.
            if (info == null || text == null)
            {
                return null;
            }
            var projects = APEnvironment.Engine.Projects;
            // No dialog is opened while there is no primary project.
            if (projects.PrimaryProject == null)
            {
                return null;
            }
            IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();


            // The dialog offers only the traces available in the project.
            IInputAssistantCategory[] categories = new IInputAssistantCategory[] {
                APEnvironment.CreateAvailableTracesInProjectInputAssistantCategory() };
            // dotnet: workaround report these parameter types as base types only
            string returnValue = inputAssistantService.Invoke(categories, null, null, null, null, null,
                _nProjectHandle, _gdObject, owner);


            if (returnValue != null)
            {
                // The result must have the form "name|guid" and split into exactly two parts; any
                // other result leaves the name, guid and text unchanged.
                string[] values = returnValue.Split(new char[] { '|' });

                if (values != null && values.Length == 2)
                {
                    info.Text = values[0];
                    text.Name = values[0];
                    try
                    {
                        // Braces are added around the guid text before parsing; if parsing fails
                        // the name is still kept and the guid becomes Guid.Empty.
                        text.Guid = new Guid("{" + values[1] + "}");
                    }

                    catch
                    {
                        text.Guid = Guid.Empty;
                    }

                }
            }


            // Returns focus to the text editor once the dialog has closed, whether or not a value
            // was chosen.
            info.Control.Focus();

            // Always null, so the caller gets no replacement control.
            return null;
        }

        /// <summary>
        /// Indicates whether the text of the edit control may be edited directly.
        /// </summary>
        /// <param name="control">the edit control</param>
        /// <returns>always true</returns>
        public bool IsTextEditable(Control control)
        {
            return true;
        }

        /// <summary>
        /// Expects a control whose Tag is the panel; returns an empty string when the panel or its
        /// text editor is missing.
        /// </summary>
        public string ConvertToString(Control control)
        {
            Panel panel = (control != null ? (control.Tag as Panel) : null);
            ISingleLineIECTextEditor text = ((panel != null && panel.Controls.Count > 0) ? (panel.Controls[0] as ISingleLineIECTextEditor) : null);
            if (text == null)
            {
                return string.Empty;
            }
            return text.Text;
        }

        /// <summary>
        /// Silently ignored when the panel or its text editor cannot be found.
        /// </summary>
        public void ConvertFromString(string stText, Control control)
        {
            Panel panel = (control != null ? (control.Tag as Panel) : null);
            ISingleLineIECTextEditor text = ((panel != null && panel.Controls.Count > 0) ? (panel.Controls[0] as ISingleLineIECTextEditor) : null);
            if (text != null)
            {
                text.Text = stText;
            }
        }


        #endregion
    }
}
