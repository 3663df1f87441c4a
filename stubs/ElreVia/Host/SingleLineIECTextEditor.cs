// Stand-in for the host platform: the one-line IEC text editor, in its plainest form: a one-line rich text box, which, as the host's editor, is no TextBox (an editor tells its own text boxes from it so); the completion list is not shown; its callback is kept.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.InputAssistant;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6E2C1B8A-4F3D-4A57-9C21-7D5E8B3F0A14}")]
    public class SingleLineIECTextEditor : System.Windows.Forms.RichTextBox, ISingleLineIECTextEditor3
    {
        public SingleLineIECTextEditor()
        {
            BorderStyle = System.Windows.Forms.BorderStyle.None;
            Multiline = false;
        }

        public System.Windows.Forms.Control Control => this;

        public IInputAssistantCategory[] InputAssistantCategories { get; set; }

        /// <summary>Where the completion list would take its items from.</summary>
        public IntelliSenseItemsCallback IntelliSenseItemsCallback { get; private set; }

        public void SetIntelliSenseItemsCallback(IntelliSenseItemsCallback callback) => IntelliSenseItemsCallback = callback;
    }
}
