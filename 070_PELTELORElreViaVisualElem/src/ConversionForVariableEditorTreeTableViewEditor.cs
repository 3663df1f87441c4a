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
    /// Properties View editor for text boxes with unit conversion properties.
    /// </summary>
    public class ConversionForVariableEditorTreeTableViewEditor : IPropertyViewEditor, IPropertyViewEditor2
    {

        #region private members
        private Guid   _gdObject;
        private int _nProjectHandle;


        #endregion

        #region construction / destruction
        public ConversionForVariableEditorTreeTableViewEditor(int nProjectHandle, Guid objectGuid)
        {
            _gdObject = objectGuid;
            _nProjectHandle = nProjectHandle;
            
        }

        #endregion

        #region IPropertyViewEditor

        public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            // This changes the stored object in place, with no clone, so the change is kept even
            // if the result is rejected.
            VariableWithConversion text = control.Tag as VariableWithConversion;
            ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;
                        

            if (text != null && editor != null)
            {
                text.Conversion = editor.Text;
                // An empty conversion turns the value back into the plain variable string.
                if (text.Conversion == string.Empty)
                {
                    return text.Variable;
                }
                else
                {
                    return text;
                }

            }

            return null;
        }


        public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (nodeDescription == null)
            {
                throw new ArgumentNullException("nodeDescription");
            }

            object value = nodeDescription.Value;
            string text = null;

            // For any other kind of value the text box starts out empty.
            if (value is IVariableWithConversion)
            {
                text = ((VariableWithConversion)value).Conversion;
            }

            Panel panel = new Panel();

            panel.Bounds = nodeDescription.Bounds;

            // The panel is inset by one pixel from the node bounds.
            panel.Bounds = new Rectangle(panel.Bounds.X + 1, panel.Bounds.Y + 1, panel.Bounds.Width - 1, panel.Bounds.Height - 1);

            Button button = new Button();
            button.FlatStyle = FlatStyle.Standard;
            button.Text = "...";
            button.Size = new Size(24, panel.Bounds.Height);
            // The "..." button sits to the left of the delete button, 24 * 2 + 4 pixels from the
            // right edge.
            button.Location = new Point(panel.Bounds.Width - button.Size.Width * 2 - 4, 0);
            button.Font = nodeDescription.Font;
            button.Click += OnButtonClick;

            Button deleteButton = new Button();
            deleteButton.FlatStyle = FlatStyle.Standard;


            deleteButton.Image = (Image)APEnvironment.Engine.ResourceManager.GetBitmap(
                this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.DeleteDynamicArrayNode.ico");


            deleteButton.Size = new Size(24, panel.Bounds.Height);
            deleteButton.Location = new Point(panel.Bounds.Width - deleteButton.Size.Width - 2, 0);
            deleteButton.Font = nodeDescription.Font;
            deleteButton.Click += DeleteButton_Click;

            ISingleLineIECTextEditor textBox = null;

            textBox = APEnvironment.CreateSingleLineIECTextEditor();
            textBox.InputAssistantCategories = InputAssistantUtilities.FillConversionCategory(_nProjectHandle, _gdObject);
            textBox.BackColor = nodeDescription.BackColor;
            textBox.Bounds = new Rectangle(0, 0, panel.Bounds.Width - button.Bounds.Width - deleteButton.Bounds.Width - 4, panel.Bounds.Height);
            textBox.Font = nodeDescription.Font;
            textBox.ForeColor = nodeDescription.ForeColor;
            textBox.Text = cImmediate == 0 ? (text != null ? text : string.Empty) : cImmediate.ToString();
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

            // The tag is the raw node value. If that is not a VariableWithConversion, the button
            // handlers do nothing to it.
            panel.Tag = value;
            deleteButton.Tag = panel;
            button.Tag = panel;


            panel.Controls.Add(textBox.Control);
            panel.Controls.Add(button);
            panel.Controls.Add(deleteButton);

            return panel;
        }


        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
        {
            return false;
        }

        #endregion

        #region IPropertyViewEditor2


        public void DeleteButton_Click(object sender, EventArgs e)
        {
            PerformDeleteButtonClick(sender as Control, sender as Control);
        }

        public void OnButtonClick(object sender, EventArgs e)
        {
            PerformInsertButtonClick(sender as Control, sender as Control);
        }


        /// <summary>
        /// Displays the Input Assistant dialog to handle the conversion of an value and set the result in the converter object member of the edited object.
        /// </summary>
        /// <param name="owner">The owner in case of modal dialog usage.</param>
        /// <param name="control">The editor control (must be an a panel).</param>
        /// <returns>Always null.</returns>
        public Control PerformInsertButtonClick(IWin32Window owner, Control control)
        {
            if (control == null)
            {
                return null;
            }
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
                InputAssistantUtilities.GetIntellisenseContext(this._nProjectHandle, _gdObject, out Context, out App);


                IInputAssistantService inputAssistantService = APEnvironment.CreateInputAssistantService();

                int nProjectHandle = Context >= 0 ? Context : projects.PrimaryProject.Handle;


                System.Diagnostics.Debug.Assert(inputAssistantService != null);


                // dotnet: workaround report these parameter types as base types only
                string returnValue = inputAssistantService.Invoke(

                    InputAssistantUtilities.FillConversionCategory(this._nProjectHandle, _gdObject), 
                    null, null, null,
                    null, null, nProjectHandle,
                    App, owner);



                if (returnValue != null)
                {
                    // The text box and the object are kept in sync, so that AcceptEdit reads the
                    // same conversion back.
                    info.Text = returnValue;
                    text.Conversion = returnValue;
                }
            }
            catch
            {
            }

            // Focus returns to the text box even when the dialog failed or was cancelled.
            info.Control.Focus();

            return null;
        }

        /// <summary>
        /// Deletes the complete conversion.
        /// </summary>
        /// <param name="owner">The owner in case of modal dialog usage.</param>
        /// <param name="control">The editor control (must be an a panel).</param>
        /// <returns>The editor panel.</returns>
        public Control PerformDeleteButtonClick(IWin32Window owner, Control control)
        {
            if (control == null)
            {
                return null;
            }
            var projects = APEnvironment.Engine.Projects;
            if (projects.PrimaryProject == null)
            {
                return null;
            }

            Panel panel = control.Tag as Panel;


            VariableWithConversion text = panel.Tag as VariableWithConversion;
            if (text != null)
            {
                // Clearing the conversion makes AcceptEdit return just the variable string.
                text.Conversion = string.Empty;
            }


            ISingleLineIECTextEditor info = panel.Controls[0] as ISingleLineIECTextEditor;

            if (info != null)
            {
                info.Text = string.Empty;
            }


            if (control.Parent.Parent != null)
            {
                control.Parent.Parent.Focus();
            }

            return panel;
        }
        

        /// <summary>
        /// Sets the cursor position in the text editor control.
        /// </summary>
        /// <param name="lPositionOffset">the cursor position</param>
        /// <param name="control">the editor control (must be an a panel)</param>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
                int start; int length;
                // The long packs both the selection start and the length, which are split apart
                // here.
                _3S.ElreVia.Controls.Controls.ControlPositionHelper.SplitPosition(lPositionOffset, out start, out length);

                ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;

                editor.Select(start, length);
        }


        /// <summary>
        /// Gets the cursor position fro the editor control.
        /// </summary>
        /// <param name="control">the editor control (must be an a panel)</param>
        /// <returns>the control editor cursor position</returns>
        public long GetPositionOffset(Control control)
        {
            if (control == null)
            {
                return (long)0;
            }

            ISingleLineIECTextEditor editor = control.Controls[0] as ISingleLineIECTextEditor;


            int selectionStart = editor.SelectionStart;
            int selectionLength = editor.SelectionLength;
            return _3S.ElreVia.Controls.Controls.ControlPositionHelper.CombinePosition(selectionStart, selectionLength);
        }




        #endregion


        #region	private functions

        private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelperForSpecificCategory(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, InputAssistantUtilities.FillConversionCategory(this._nProjectHandle, _gdObject));
        }
        #endregion
    }
}
