using System;
using System.Drawing;
using System.Windows.Forms;

// using _3S.ElreVia.Controls.PropertyView; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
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
// using _3S.ElreVia.UnitConversionObject; (host namespace that nothing here uses; the stand-in has no type in it)
using PELTELOR.ElreVia.VisualElemRepository;
using _3S.ElreVia.VisuGenerated;


using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Properties View editor for text boxes with unit conversion properties.
    /// </summary>
    public class InputAssistantTextBoxAndUnitConversionEditorTreeTableViewEditor : InputAssistantTextBoxTreeTableViewEditor
    {

        #region private member

        private IInputAssistantCategory[] _ConvCategory;

        #endregion

        #region construction / destruction

        public InputAssistantTextBoxAndUnitConversionEditorTreeTableViewEditor(int nProjectHandle, Guid objectGuid, IInputAssistantCategory[] TextBoxCategory)
            : base(nProjectHandle, objectGuid, TextBoxCategory)
        {
            _gdObject = objectGuid;
            _nProjectHandle = nProjectHandle;
        }

        #endregion

        #region overrides

        /// <summary>
        /// Close the editing session and cleanup afterwards
        /// </summary>
        /// <param name="nodeDescription">the owning node description</param>
        /// <param name="control">the edit control</param>
        /// <returns>the edited and accepted value for the node or null if rejected</returns>
        public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            // The tag holds the value that BeginEdit stored, and working on a clone leaves it
            // unchanged if the result is rejected.
            VariableWithConversion variableWithConversion = (VariableWithConversion)((GenericObject)(control.Tag as VariableWithConversion)).Clone();
            ISingleLineIECTextEditor textBox = control.Controls[0] as ISingleLineIECTextEditor;
            if (variableWithConversion != null && textBox != null)
            {
                variableWithConversion.Variable = textBox.Text;
                // An empty variable clears the whole property, and any conversion is dropped with
                // it.
                if (string.IsNullOrEmpty(variableWithConversion.Variable))
                {
                    return string.Empty;
                }
                // Without a conversion the plain variable string is returned, so the node keeps a
                // string instead of a conversion object.
                if (string.IsNullOrEmpty(variableWithConversion.Conversion))
                {
                    return variableWithConversion.Variable;
                }
                return variableWithConversion;
            }
            return null;
        }


        /// <summary>
        /// Starts editing. Called by the control to start an edit session.
        /// Creates the edit control to be used in editing.
        /// Sets up events for the edit control that call back into the editor to control exiting an edit and accepting the value.
        /// The editor is expected to keep track of the edit control, perform the actual updating of the value and
        /// notify the control when editing ends or is cancelled.
        /// This method will be called for each node to be edited in sequence.
        /// Note that if the node is read-only this method will not be called.
        /// </summary>
        /// <param name="nodeDescription">the owning node description as handed in by the Tree Table View Control</param>
        /// <param name="nColumnIndex">the column index that should be used to get the current value in edit-mode</param>
        /// <param name="cImmediate">the character the user pressed (after F2 or on automatic edit)
        /// <param name="bEditComplete">by default <c>false</c>, can be set to <c>true</c>
        /// to indicate that editing is completed by this method
        /// </param>
        public override Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {

            if (nodeDescription == null)
            {
                throw new ArgumentNullException("nodeDescription");
            }

            object value = nodeDescription.Value;
            string text = null;
            VariableWithConversion variableWithConversion = null;

            if (value is IVariableWithConversion)
            {
                // The cast to the concrete class assumes that every IVariableWithConversion
                // reaching this editor is a VariableWithConversion.
                variableWithConversion = (VariableWithConversion)value;
            }
            else
            {
                variableWithConversion = new VariableWithConversion();
                ITextListEnumerationInfo t = value as ITextListEnumerationInfo;
                // A text-list enumeration shows its name. Any other non-string value becomes an
                // empty string.
                variableWithConversion.Variable = t == null ? value as string ?? string.Empty : t.Name;
            }


            int posX = 0;
            int sizeX = 0;

            // Both values reserve a 24-pixel slot for the unit conversion button to the right of
            // the "..." button.
            posX = 24;
            sizeX = 24;

            bool bIsUnitConversionEditable = true;

            _ConvCategory = null;

            // The category is fetched on every edit, and PerformConversionButtonClick later reuses
            // the stored result.
            _ConvCategory = InputAssistantUtilities.FillConversionCategory(_nProjectHandle, _gdObject);


            // The conversion button appears only while no conversion is attached and a conversion
            // category exists. In every other case the slot collapses to zero width.
            if (!String.IsNullOrEmpty(variableWithConversion.Conversion) || _ConvCategory == null)
            {
                posX = 0;
                sizeX = 0;
                bIsUnitConversionEditable = false;
            }


            text = variableWithConversion.Variable;

            Panel panel = new Panel();

            panel.Bounds = nodeDescription.Bounds;
            panel.GotFocus += new EventHandler(OnConversionPanelGotFocus);

            Button button = new Button();
            button.FlatStyle = FlatStyle.Standard;
            button.Text = "...";
            button.Size = new Size(24, panel.Bounds.Height);
            // With the conversion slot it sits 24 + 24 + 4 pixels from the right edge, for example
            // x = 152 in a 200-pixel row. Without the slot the gap is 24 + 4.
            button.Location = new Point(panel.Bounds.Width - button.Size.Width - posX - 4, 0);
            button.Font = nodeDescription.Font;
            button.Click += OnButtonClick;

            Button UnitConversionButton = null;
            if (bIsUnitConversionEditable)
            {
                UnitConversionButton = new Button();
                UnitConversionButton.FlatStyle = FlatStyle.Standard;

                UnitConversionButton.BackgroundImage = (Image)APEnvironment.Engine.ResourceManager.GetBitmap(
                        this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.UnitConversion_Editor.ico");
                UnitConversionButton.BackgroundImageLayout = ImageLayout.Stretch;
                UnitConversionButton.Size = new Size(sizeX, panel.Bounds.Height);
                // This is the same x as the "..." button would have without the slot. Here it is
                // placed 24 + 2 pixels from the right edge.
                UnitConversionButton.Location = new Point(panel.Bounds.Width - button.Size.Width - 2, 0);
                UnitConversionButton.Font = nodeDescription.Font;
                UnitConversionButton.Click += ConversionButton_Click;
            }

            ISingleLineIECTextEditor textBox = null;

            textBox = APEnvironment.CreateSingleLineIECTextEditor();
            textBox.InputAssistantCategories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(this._nProjectHandle, _gdObject);
            textBox.BackColor = nodeDescription.BackColor;
            // The text box fills whatever width the buttons leave, for example 200 - 24 - 24 - 4 =
            // 148 pixels.
            textBox.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width - posX - 4, panel.Bounds.Height);
            textBox.Font = nodeDescription.Font;
            textBox.ForeColor = nodeDescription.ForeColor;
            // A typed starting character replaces the current text, and the caret is then placed
            // after it.
            textBox.Text = cImmediate == 0 ? (text != null ? text : string.Empty) : cImmediate.ToString();


            // define the callback method that returns intellisense info
            if (_bSupportIndexPlaceholder)
            {
                textBox.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(this.EditorIntelliSenseItemsCallbackIndex));
            }
            else
            {
                textBox.SetIntelliSenseItemsCallback(new IntelliSenseItemsCallback(this.EditorIntelliSenseItemsCallback));
            }


            // store the edit control so we can use it in AcceptEdit
            _editor = textBox;


            if (cImmediate == 0)
            {
                textBox.SelectAll();
            }
            else
            {
                textBox.Select(1, 0);
            }

            // Each tag links a control back to what the click handlers need. The conversion button
            // reaches the panel, and the panel holds the edited object.
            panel.Tag = variableWithConversion;
            button.Tag = textBox;
            if(UnitConversionButton!=null)
                UnitConversionButton.Tag = panel;

            // The text box must be added first, because every handler reads it as Controls[0].
            panel.Controls.Add(textBox.Control);
            panel.Controls.Add(button);
            
            if (UnitConversionButton != null)
                panel.Controls.Add(UnitConversionButton);

            return panel;
        }


        #endregion


        #region	events

        /// <summary>
        /// Passes focus from the panel on to the text box inside it.
        /// </summary>
        internal void OnConversionPanelGotFocus(object sender, EventArgs e)
        {
            Panel panel = (sender as Control) as Panel;
            if (panel != null)
            {
                // set focus to our edit control
                ISingleLineIECTextEditor editor = panel.Controls[0] as ISingleLineIECTextEditor;
                if (editor != null)
                {
                    editor.Control.Focus();
                }
            }
        }

        public void ConversionButton_Click(object sender, EventArgs e)
        {
            PerformConversionButtonClick(sender as Control, sender as Control);

        }


        /// <summary>
        /// Displays the Input Assistant dialog to handle the conversion of an value and set the result in the converter object member of the edited object.
        /// </summary>
        /// <param name="owner">The owner in case of modal dialog usage.</param>
        /// <param name="control">The editor control (must be an a panel).</param>
        /// <returns>Always null.</returns>
        public Control PerformConversionButtonClick(IWin32Window owner, Control control)
        {
            if (control == null)
            {
                return null;
            }
            // The sender's tag is expected to be the panel, as BeginEdit wires it. Another sender
            // would fail here with a null panel.
            Panel panel = control.Tag as Panel;
            ISingleLineIECTextEditor info = panel.Controls[0] as ISingleLineIECTextEditor;
            VariableWithConversion text = panel.Tag as VariableWithConversion;
            if (info == null || text == null)
            {
                return null;
            }
            var projects = APEnvironment.Engine.Projects;
            if (projects.PrimaryProject == null)
            {
                return null;
            }
            try
            {
                int Context;
                Guid App;
                InputAssistantUtilities.GetIntellisenseContext(_nProjectHandle, _gdObject, out Context, out App);



                IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();

                // A negative context means that no specific project applies, so the primary
                // project is used instead.
                int nProjectHandle = Context >= 0 ? Context : projects.PrimaryProject.Handle;


                System.Diagnostics.Debug.Assert(inputAssistantService != null);



                // dotnet: workaround report these parameter types as base types only
                string returnValue = inputAssistantService.Invoke(_ConvCategory, null, null, null, null, null, nProjectHandle, App, owner);



                // Null means that the dialog was cancelled and nothing is changed. The current
                // text is captured together with the chosen conversion.
                if (returnValue != null)
                {
                    text.Conversion = returnValue;
                    text.Variable = info.Text;
                }
            }
            catch
            {
            }

            // When a conversion was chosen, focus moves to the control that hosts the panel.
            if (!String.IsNullOrEmpty(text.Conversion))
            {
                if (control.Parent.Parent != null)
                {
                    control.Parent.Parent.Focus();
                }
            }

            return null;
        }

        #endregion
    }
}
