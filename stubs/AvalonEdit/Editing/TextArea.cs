// Stand-in for the AvalonEdit text editor library: the editing area of an editor: document, caret,
// selection and the view that shows the text. Typed text goes in at the caret (replacing the
// selection), between the TextEntering and TextEntered events; Back and Delete remove text.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea : Control
    {
        public TextArea()
        {
            Document = new TextDocument();
            Caret = new Caret(this);
            TextView = new TextView(this);
            AddVisualChild(TextView);
            Focusable = true;
            Document.Changed += (s, e) => TextView.InvalidateVisual();
        }

        public event TextCompositionEventHandler TextEntering;

        public event TextCompositionEventHandler TextEntered;

        public TextDocument Document { get; }

        public Caret Caret { get; }

        public TextView TextView { get; }

        public int SelectionStart { get; set; }

        public int SelectionLength { get; set; }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => TextView;

        protected override Size MeasureOverride(Size constraint)
        {
            TextView.Measure(constraint);
            return TextView.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            TextView.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // A click here only takes focus, while AvalonEdit also moves the caret to the clicked
            // position and starts a selection there.
            Focus();
            base.OnMouseDown(e);
        }

        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            base.OnTextInput(e);
            // Enter arrives as "\r" and inserts nothing in this stub, and OnKeyDown has no Enter
            // case either, while AvalonEdit inserts a line break.
            if (e.Handled || string.IsNullOrEmpty(e.Text) || e.Text == "\r" || e.Text == "\b")
                return;
            TextEntering?.Invoke(this, e);
            if (e.Handled)
                return;
            ReplaceSelection(e.Text);
            TextEntered?.Invoke(this, e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;
            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                if (SelectionLength == 0)
                {
                    int offset = e.Key == Key.Back ? Caret.Offset - 1 : Caret.Offset;
                    if (offset < 0 || offset >= Document.TextLength)
                        return;
                    SelectionStart = offset;
                    SelectionLength = 1;
                }
                ReplaceSelection(string.Empty);
            }
            else if (e.Key == Key.Left || e.Key == Key.Right)
            {
                Caret.Offset += e.Key == Key.Left ? -1 : 1;
                SelectionLength = 0;
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Caret.Line += e.Key == Key.Up ? -1 : 1;
            }
            else if (e.Key == Key.End)
            {
                Caret.Offset = Document.GetLineByOffset(Caret.Offset).EndOffset;
            }
            else
            {
                // Home, Page Up, Page Down and Ctrl or Shift combinations fall through here
                // unhandled in this stub, while AvalonEdit binds them to its editing commands.
                return;
            }
            e.Handled = true;
        }

        /// <summary>Puts the text in place of the selection (or at the caret) and the caret after it.</summary>
        internal void ReplaceSelection(string text)
        {
            int start = SelectionLength > 0 ? SelectionStart : Caret.Offset;
            Document.Replace(start, SelectionLength, text);
            SelectionLength = 0;
            Caret.Offset = start + text.Length;
        }
    }
}
