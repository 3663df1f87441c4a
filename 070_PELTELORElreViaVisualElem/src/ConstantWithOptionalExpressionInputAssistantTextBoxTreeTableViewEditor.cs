/*
 * Edits a property value that pairs a constant with optional expression text, adding an expression
 * ("...") button and a delete button to the input-assistant text editor.
 * SetEditorTextAndControlTag puts the node value on the text editor's Tag and the constant's
 * runtime type on the container's Tag. AddControlsToPanel sets each button's Tag to the editor,
 * which is how the click handlers find it. The "..." button stores the assistant's text both in
 * the editor and in a ConstantWithOptionalExpression on the editor's Tag. The delete button
 * collapses that Tag to the bare constant. AcceptEdit reads the container's children and returns a
 * cloned, updated value or the raw Tag.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.ComponentModel;

    using _3S.ElreVia.InputAssistant;
    using _3S.ElreVia.IECTextEditor;
    using _3S.ElreVia.PropertyView;
    using _3S.ElreVia.Core;

    public class ConstantWithOptionalExpressionInputAssistantTextBoxTreeTableViewEditor : InputAssistantTextBoxTreeTableViewEditor
    {
        /// <summary>
        /// Fixed at construction. Only ConstantWithOptionalExpressionType.Expression puts the text
        /// editor on the panel, fills it from the expression and lets the "..." button open the
        /// input assistant.
        /// </summary>
        private ConstantWithOptionalExpressionType _type;
      
        public ConstantWithOptionalExpressionInputAssistantTextBoxTreeTableViewEditor(int nProjectHandle, Guid objectGuid, IInputAssistantCategory[] category, ConstantWithOptionalExpressionType type)
            : base(nProjectHandle, objectGuid, category)
        {
            _type = type;
        }
        /// <summary>
        /// Returns the whole node value, the constant-with-expression object itself, rather than a
        /// text form of it.
        /// </summary>
        protected override object GetValue(IPropertyViewNodeDescription nodeDescription)
        {
            return nodeDescription.Value;
        }
        /// <summary>
        /// Returns null when the value is null or its converter cannot produce a string; otherwise
        /// converts with the invariant culture, so 1.5 becomes "1.5" whatever the UI culture is.
        /// </summary>
        protected string ConvertToStringObject(object value)
        {
            if (value != null)
            {
                TypeConverter converter = TypeDescriptor.GetConverter(value);
                if (converter != null)
                {
                    if (converter.CanConvertTo(typeof(string)))
                    {
                        return converter.ConvertToInvariantString(value);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// The clicked button is passed both as owner window and as the control whose Tag leads to
        /// the text editor.
        /// </summary>
        internal void OnButtonClickExpression(object sender, EventArgs e)
        {
            PerformButtonClickExpression(sender as Control, sender as Control);
        }

        internal void OnDeleteButtonClick(object sender, EventArgs e)
        {
            PerformDeleteButtonClick(sender as Control, sender as Control);
        }

        /// <summary>Performs button click of IPropertyViewEditor2.</summary>
        public Control PerformButtonClickExpression(IWin32Window owner, Control control)
        {

            // Every path of this method returns null.
            if (null == control)
                return null;
            ISingleLineIECTextEditor textEditor = control.Tag as ISingleLineIECTextEditor;
           
            // If the editor's Tag already holds a ConstantWithOptionalExpression, that same
            // instance is mutated below. Otherwise a fresh one wraps whatever bare value the Tag
            // held as its Constant.
            ConstantWithOptionalExpression lwconstatnt = new ConstantWithOptionalExpression();

            object objk = ((Control)textEditor).Tag;
            if (objk is ConstantWithOptionalExpression)
            {
                lwconstatnt = (ConstantWithOptionalExpression)objk;
            }
            else
            {
                lwconstatnt.Constant = objk;
            }

            if (null == textEditor)
                return null;

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                if (_category != null)
                {
                    // Only the expression mode opens the input assistant; the other mode just
                    // moves focus to the container's parent.
                    if (_type == ConstantWithOptionalExpressionType.Expression)
                    {
                        try
                        {
                            int projectHandleForContext;
                            Guid gdObjectForContext;
                            // The context may resolve to a different project and object than the
                            // ones given at construction.
                            InputAssistantUtilities.GetIntellisenseContext(_nProjectHandle, _gdObject, out projectHandleForContext, out gdObjectForContext);
                            IInputAssistantService service = APEnvironment.CreateInputAssistantService();
                            // A negative context handle, for example -1, falls back to the handle
                            // of the primary project.
                            int nHandle = projectHandleForContext >= 0 ? projectHandleForContext : APEnvironment.Engine.Projects.PrimaryProject.Handle;
                            System.Diagnostics.Debug.Assert(service != null);
                            string editText = service.Invoke(_category
                                                            , FunctionBlockArgumentsFormatter
                                                            , FunctionArgumentsFormatter
                                                            , ActionArgumentsFormatter
                                                            , ProgramArgumentsFormatter
                                                            , MethodArgumentsFormatter
                                                            , nHandle
                                                            , gdObjectForContext
                                                            , owner
                                                            );
                            // A null or empty result leaves the text, the Tag and the expression
                            // unchanged.
                            if (!String.IsNullOrEmpty(editText))
                            {
                                lwconstatnt.Expression = editText;

                                // The Tag is replaced by the wrapper only here, so cancelling the
                                // assistant never turns a bare constant into a wrapper.
                                textEditor.Text = editText;
                                ((Control)textEditor).Tag = lwconstatnt;

                            }
                        }
                        catch
                        {
                        }
                        return null;
                    }
                    else
                    {
                        if (control.Parent.Parent != null)
                        {
                            control.Parent.Parent.Focus();
                        }
                        return null;
                    }
                }
            }
            return null;
        }

        /// <summary>Performs button click of IPropertyViewEditor2 Delete</summary>
        public Control PerformDeleteButtonClick(IWin32Window owner, Control control)
        {
            if (null == control)
                return null;

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {

                ISingleLineIECTextEditor textEditor = control.Tag as ISingleLineIECTextEditor;

                // Only a ConstantWithOptionalExpression on the Tag is unwrapped; any other Tag is
                // left as it is and only the text is cleared.
                ConstantWithOptionalExpression lwconstatnt = ((Control)textEditor).Tag as ConstantWithOptionalExpression;

                if (lwconstatnt != null)
                {
                    // A null constant becomes false so that GetType below has an object to work
                    // on; the container's Tag then becomes typeof(bool).
                    if (lwconstatnt.Constant == null)
                    {
                        lwconstatnt.Constant = false;
                    }
                    object lwobject = lwconstatnt.Constant;
                    // Unwraps nested wrappers down to the first non-wrapper constant. For example,
                    // a wrapper holding a wrapper holding 5 leaves 5 on the Tag and typeof(int) on
                    // the container's Tag.
                    while (true)
                    {
                        ConstantWithOptionalExpression temp = lwobject as ConstantWithOptionalExpression;
                        if (temp == null)
                        {
                            break;
                        }
                        lwobject = temp.Constant;
                    }
                    ((Control)textEditor).Tag = lwobject;
                    control.Parent.Tag = ((Control)textEditor).Tag.GetType();
                }


                if (textEditor != null)
                {
                    textEditor.Text = string.Empty;
                }

                if (control.Parent.Parent != null)
                {
                    control.Parent.Parent.Focus();
                }
                // Unlike the other paths, the button itself is returned when a primary project
                // exists.
                return control;
            }
            return null;
        }
        /// <summary>
        /// Returns null for null text or when the target type's converter cannot read strings. For
        /// example, "1.5" with typeof(double) gives 1.5 using the invariant culture. A malformed
        /// string lets the converter's exception propagate.
        /// </summary>
        protected object ConvertFromStringObject(string stText, Type type)
        {
            if (stText != null)
            {
                TypeConverter converter = TypeDescriptor.GetConverter(type);
                if (converter != null)
                {
                    if (converter.CanConvertFrom(typeof(string)))
                    {
                        return converter.ConvertFromInvariantString(stText);
                    }
                }
            }
            return null;
        }

        protected override IEnumerable<Control> CreateAdditionalControls(IPropertyViewNodeDescription nodeDescription, char cImmediate, ref Point location, ref Size size)
        {
            object oValue = GetValue(nodeDescription);
            // Width is taken from the right edge. Starting from 200, the 2-pixel gap leaves 198,
            // the delete button sits at 174, the "..." button at 150, and 150 pixels remain for
            // the editor.
            size.Width -= 2;
            Button deleteButton = new Button();
            deleteButton.Name = "_btDeleteVariable";
            deleteButton.FlatStyle = FlatStyle.Standard;
            deleteButton.Image = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.DeleteDynamicArrayNode.ico");
            deleteButton.Size = new Size(24, size.Height);
            size.Width -= deleteButton.Size.Width;
            deleteButton.Location = new Point(size.Width, 0);
            deleteButton.Font = nodeDescription.Font;
            deleteButton.Click += OnDeleteButtonClick;


            Button button = new Button();
            button.FlatStyle = FlatStyle.Standard;
            button.Text = "...";
            button.Size = new Size(24, size.Height);
            size.Width -= button.Size.Width;
            button.Location = new Point(size.Width, 0);
            button.Font = nodeDescription.Font;
            button.Click += OnButtonClickExpression;

            // The "..." button comes before the delete button; AddControlsToPanel adds them in
            // this order.
            return new Control[] { button, deleteButton };
        }

        /// <summary>
        /// The tag argument is not used; the editor's Tag always receives the node value itself.
        /// </summary>
        protected override void SetEditorTextAndControlTag(IPropertyViewNodeDescription nodeDescription, char cImmediate, Control control, ISingleLineIECTextEditor editor, object tag)
        {
            object lwobject = nodeDescription.Value;
            
            ((Control)editor).Tag = lwobject;
            if (lwobject is IConstantWithOptionalExpression)
            {
                IConstantWithOptionalExpression lwconstatnt = lwobject as IConstantWithOptionalExpression;
                if (lwconstatnt.Constant == null)
                {
                    // Writes false into the node's own value when its constant is null, so the
                    // type stored on the container is never taken from null.
                    lwconstatnt.Constant = false;
                }
                control.Tag = lwconstatnt.Constant.GetType();

                if (_type == ConstantWithOptionalExpressionType.Expression)
                {
                    String expression = lwconstatnt.Expression;
                    // With no immediate character ('\0') the editor shows the expression, or an
                    // empty string when it is null, fully selected. With a typed character it
                    // shows only that character, with the caret after it.
                    editor.Text = cImmediate == '\0' ? (expression != null ? expression : String.Empty) : cImmediate.ToString();
                    if (cImmediate == '\0')
                    {
                        editor.SelectAll();
                    }
                    else
                    {
                        editor.Select(1, 0);
                    }
                }
            }
            else
            {
                // For values that are not constant-with-expression objects, the container's Tag
                // holds the value's type, or null when the value is null, and the text starts
                // empty.
                control.Tag = lwobject != null ? lwobject.GetType() : null;
                editor.Text = string.Empty;
            }
        }

        protected override void AddControlsToPanel(System.Windows.Forms.Panel panel, ISingleLineIECTextEditor editor, IEnumerable<System.Windows.Forms.Control> controls)
        {
            // In the other mode the text editor is not placed on the panel, so only the two
            // buttons are shown.
            if (_type == ConstantWithOptionalExpressionType.Expression)
            {
                panel.Controls.Add(editor.Control);
            }
            foreach (Control ctrl in controls)
            {
                // Lets the button click handlers reach the editor through sender.Tag.
                ctrl.Tag = editor;
                panel.Controls.Add(ctrl);
            }
        }

        public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            string lwconstbox = string.Empty;
            string lwexptextbox = string.Empty;

            ISingleLineIECTextEditor expBox = null;

            // A TextBox child supplies the constant text and, through its Tag, the editor. An
            // editor child supplies the expression text. A later matching child overrides expBox.
            foreach (Control ctrl in control.Controls)
            {
                if (ctrl is TextBox)
                {
                    lwconstbox = ((TextBox)ctrl).Text;
                    expBox = ctrl.Tag as ISingleLineIECTextEditor;
                   
                }

                if (ctrl is ISingleLineIECTextEditor)
                {
                    expBox = ctrl as ISingleLineIECTextEditor;
                    lwexptextbox = expBox.Text;
                }
            }
            object tg = ((Control)expBox).Tag;
            if (tg is ConstantWithOptionalExpression)
            {
                // Works on a clone, so the object on the editor's Tag is left unchanged if the
                // edit is later discarded.
                ConstantWithOptionalExpression lwconstatnt = (ConstantWithOptionalExpression)((ICloneable)tg).Clone();
                if (!string.IsNullOrEmpty(lwconstbox))
                {
                    // Empty constant text keeps the cloned constant. Otherwise the text is
                    // converted to the Type stored on the container's Tag.
                    lwconstatnt.Constant = ConvertFromStringObject(lwconstbox, (Type)control.Tag);
                }
                // In expression mode an empty editor clears the expression to an empty string; in
                // the other mode an empty editor keeps the old expression.
                if ((!string.IsNullOrEmpty(lwexptextbox)) || (_type == ConstantWithOptionalExpressionType.Expression))
                {
                    lwconstatnt.Expression = lwexptextbox;
                }
                return lwconstatnt;
            }
            else
            {
                // A bare value, such as one left by the delete button, is returned as it is.
                return tg;
            }
        }
    }
}
