// Stand-in for the host platform: a text box that shows a cue (a grey hint) while it is empty.
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class TextBoxCue : TextBox
    {
        /// <summary>The hint shown while the box is empty (the stand-in keeps it; Mono's text box draws no cue).</summary>
        public string CueText { get; set; }

        /// <summary>Whether the cue stays while the box has the focus.</summary>
        public bool ShowEvenIfFocused { get; set; }
    }
}
