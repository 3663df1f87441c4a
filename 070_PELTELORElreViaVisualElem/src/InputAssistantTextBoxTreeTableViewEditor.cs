/*
 * Property-view text editor built on a single-line IEC text editor. It offers IntelliSense items
 * through callbacks bound to the project handle and object guid given at construction. Its "..."
 * button opens the input-assistant dialog and writes the result into the text, finding the text
 * editor through the button's Tag, the same lookup ConvertToString and ConvertFromString use.
 * SetPositionOffset and GetPositionOffset pack and unpack a text selection as one long through
 * ControlPositionHelper.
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

    using _3S.ElreVia.Core;
    using _3S.ElreVia.Controls.Controls;
    using _3S.ElreVia.InputAssistant;
    using _3S.ElreVia.IECTextEditor;
    using _3S.ElreVia.PropertyView;
    // using _3S.ElreVia.VisualElem.RendererEditor; (host namespace that nothing here uses; the stand-in has no type in it)

    public class InputAssistantTextBoxTreeTableViewEditor : TextBoxPropertyViewEditor, IInputAssistantTarget
    {
        /// <summary>
        /// When null, PerformButtonClick returns before opening the input assistant; DateTime
        /// completion also passes these categories on.
        /// </summary>
        protected IInputAssistantCategory[] _category;

        /// <summary>
        /// Read only when the text editor is created, so a change affects the next edit and not the
        /// current one.
        /// </summary>
        protected EIntelliSenseItemsCallbackType _callbackType = EIntelliSenseItemsCallbackType.CallbackTypeAll;

        internal bool _bSupportIndexPlaceholder = false;

        public InputAssistantTextBoxTreeTableViewEditor(int nProjectHandle, Guid objectGuid, IInputAssistantCategory[] category)
        {
            // Inherited fields; the IntelliSense callbacks and the input assistant read them
            // later.
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
            this._category = category;

        }

        /// <summary>
        /// Null until the base has created its editor; the general IntelliSense callbacks pass this
        /// live text along with the access path.
        /// </summary>
        internal string CurrentEditorContent
        {
            get
            {
                if (_editor == null)
                    return null;
                else
                    return _editor.Text;
            }
        }

        protected override ISingleLineIECTextEditor CreateSingleLineIECTextEditor(IPropertyViewNodeDescription nodeDescription, char cImmediate, Rectangle editorBounds)
        {
            ISingleLineIECTextEditor textEditor = base.CreateSingleLineIECTextEditor(nodeDescription, cImmediate, editorBounds) as ISingleLineIECTextEditor;
            // CallbackTypeAll picks the index or plain general callback according to
            // _bSupportIndexPlaceholder, and CallbackTypeDateTime picks the category-specific one;
            // for any other type this method sets no callback.
            if (_callbackType == EIntelliSenseItemsCallbackType.CallbackTypeAll)
            {
                if (_bSupportIndexPlaceholder)
                    textEditor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallbackIndex);
                else
                    textEditor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);
            }
            else if (_callbackType == EIntelliSenseItemsCallbackType.CallbackTypeDateTime)
            {
                textEditor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsDateTimeCallback);
            }
            return textEditor;
        }

        protected Guid ObjectGuid
        {
            get { return _gdObject; }
        }

        protected int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        /// <summary>
        /// The editor is the container's first child when the container's Tag is a
        /// VariableWithConversion or that child's Tag is a ConstantWithOptionalExpression;
        /// otherwise it is found through the container's own Tag.
        /// </summary>
        public virtual void SetPositionOffset(long lPositionOffset, Control control)
        {
            ISingleLineIECTextEditor editor = null;
            if (control.Tag is VariableWithConversion)
            {
                var varConversionTag = control.Tag as VariableWithConversion;
                editor = control.Controls[0] as ISingleLineIECTextEditor;
            }
            else if (control.Controls.Count > 0 && control.Controls[0].Tag is ConstantWithOptionalExpression)
            {
                var constantTag = control.Controls[0].Tag as ConstantWithOptionalExpression;
                editor = control.Controls[0] as ISingleLineIECTextEditor;
            }
            else
            {
                editor = control.Tag as ISingleLineIECTextEditor;
            }

            if (editor == null)
                return;

            int start;
            int length;
            ControlPositionHelper.SplitPosition(lPositionOffset, out start, out length);

            // Clamps to the current text. With "abc", start 5 becomes 0; start 2 with length 4
            // keeps start 2 and cuts length to 1.
            if (start > editor.Text.Length)
                start = 0;

            if (start + length > editor.Text.Length)
                length = editor.Text.Length - start;

            editor.Select(start, length);

        }

        /// <summary>
        /// Uses the same three-way editor lookup as SetPositionOffset. Without an editor, the
        /// result encodes start 0 and length 0.
        /// </summary>
        public long GetPositionOffset(Control control)
        {
            ISingleLineIECTextEditor editor = null;

            if (control.Tag is VariableWithConversion)
            {
                var varConversionTag = control.Tag as VariableWithConversion;
                editor = control.Controls[0] as ISingleLineIECTextEditor;
            }
            else if (control.Controls.Count > 0 && control.Controls[0].Tag is ConstantWithOptionalExpression)
            {
                var constantTag = control.Controls[0].Tag as ConstantWithOptionalExpression;
                editor = control.Controls[0] as ISingleLineIECTextEditor;
            }
            else
            {
                editor = control.Tag as ISingleLineIECTextEditor;
            }

            int selectionStart = 0;
            int selectionLength = 0;

            if (editor != null)
            {
                selectionStart = editor.SelectionStart;
                selectionLength = editor.SelectionLength;
            }
            return ControlPositionHelper.CombinePosition (selectionStart, selectionLength);
        }

        /// <summary>
        /// Adds one 24-pixel "..." button at the right edge, shrinking the width left for the text
        /// editor by the same amount.
        /// </summary>
        protected override IEnumerable<Control> CreateAdditionalControls(IPropertyViewNodeDescription nodeDescription, char cImmediate, ref Point location, ref Size size)
        {
            Button button = new Button();
            button.FlatStyle = FlatStyle.Standard;
            button.Text = "...";
            button.Size = new Size(24, size.Height);
            size.Width -= button.Size.Width;
            button.Location = new Point(size.Width, 0);
            button.Font = nodeDescription.Font;
            button.Click += OnButtonClick;

            return new Control[] { button };
        }

        internal void OnButtonClick(object sender, EventArgs e)
        {
            PerformButtonClick(sender as Control, sender as Control);
        }


        /// <summary>
        /// The general and index callbacks differ only in the flag passed to the helper. The
        /// DateTime variant passes _category instead of the current editor text.
        /// </summary>
        internal void EditorIntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, CurrentEditorContent);
        }
        internal void EditorIntelliSenseItemsCallbackIndex(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, true, CurrentEditorContent);
        }
        internal void EditorIntelliSenseItemsDateTimeCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelperForSpecificCategory(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, _category);
        }

        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get { return null; }
        }

        /// <summary>
        /// Built from the project and object on every call; the _category given at construction
        /// does not take part.
        /// </summary>
        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            return CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
        }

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

        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
        {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get { return null; }
        }

        internal bool SupportIndexPlaceholder
        {
            set { _bSupportIndexPlaceholder = value; }
        }

        internal EIntelliSenseItemsCallbackType IntellisenseCallbackType
        {
            set { _callbackType = value; }
        }

        /// <summary>Performs button click of IPropertyViewEditor2.</summary>
        public Control PerformButtonClick(IWin32Window owner, Control control)
        {
            // Stops without opening anything when there is no button, no editor on its Tag, no
            // primary project or no categories.
            if (null == control)
                return null;

            ISingleLineIECTextEditor textEditor = control.Tag as ISingleLineIECTextEditor;
            if (null == textEditor)
                return null;

            if (APEnvironment.Engine.Projects.PrimaryProject == null || _category == null)
                return null;

            try
            {
                int projectHandleForContext;
                Guid gdObjectForContext;
                InputAssistantUtilities.GetIntellisenseContext(_nProjectHandle, _gdObject, out projectHandleForContext, out gdObjectForContext);
               
                IInputAssistantService service = APEnvironment.CreateInputAssistantService();
                // A negative context handle, for example -1, falls back to the primary project's
                // handle.
                int nHandle = projectHandleForContext>=0 ? projectHandleForContext : APEnvironment.Engine.Projects.PrimaryProject.Handle;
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
                // Only null keeps the old text; an empty result clears the editor.
                if (editText != null)
                {
                    textEditor.Text = editText;
                }
            }
            catch
            {
            }
            // Focus goes back to the text editor even after a failed or cancelled assistant; the
            // method returns null on every path.
            textEditor.Control.Focus();
            return null;
        }

        public bool IsTextEditable(Control control)
        {
            return true;
        }

        public string ConvertToString(Control control)
        {
            // A null control or a Tag that is not a text editor gives an empty string;
            // ConvertFromString ignores such input.
            ISingleLineIECTextEditor textEditor = control != null ? control.Tag as ISingleLineIECTextEditor : null;
            if (null == textEditor)
                return String.Empty;
            else
                return textEditor.Text;
        }

        public void ConvertFromString(string stText, Control control)
        {
            ISingleLineIECTextEditor textEditor = control != null ? control.Tag as ISingleLineIECTextEditor : null;
            if (null != textEditor)
                textEditor.Text = stText;
        }
    }
}
