namespace FenveZa.MachineControlStudio.ImmediateWindow.ExtensionMethods
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Methods signature for the RichTextBox's extensions.
    /// </summary>
    public static class RichTextBoxExtensionMethods
    {
        /// <summary>
        /// Appends the text.
        /// </summary>
        /// <param name="box">The RichTextBox.</param>
        /// <param name="text">The text.</param>
        /// <param name="color">The color.</param>
        public static void AppendText(this RichTextBox box, string text, Color color)
        {
            box.AppendText(text, color, box.Font);
        }

        /// <summary>
        /// Appends the text.
        /// </summary>
        /// <param name="box">The RichTextBox.</param>
        /// <param name="text">The text.</param>
        /// <param name="color">The color.</param>
        /// <param name="font">The font.</param>
        public static void AppendText(this RichTextBox box, string text, Color color, Font font)
        {
            // The caret is moved to the end with an empty selection so the colour and font apply
            // only to the appended text, not to anything the user had selected.
            box.SelectionStart = box.TextLength;
            box.SelectionLength = 0;
            box.SelectionColor = color;
            box.SelectionFont = font;
            box.AppendText(text);
            // The colour is reset to the box's default afterwards so text typed later is not drawn
            // in the highlight colour; the font is left as set.
            box.SelectionColor = box.ForeColor;
        }
    }
}
