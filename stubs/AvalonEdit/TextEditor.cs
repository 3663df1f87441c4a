// Stand-in for the AvalonEdit text editor library: the editor control: its text area (document, caret,
// selection, view) and the editing commands the immediate window calls; fonts and brushes are the
// control's own and pass to the text area.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : Control
    {
        public TextEditor()
        {
            TextArea = new TextArea();
            AddVisualChild(TextArea);
            TextArea.Document.Changed += (s, e) => TextArea.SelectionLength = Math.Min(TextArea.SelectionLength, Math.Max(0, Document.TextLength - TextArea.SelectionStart));
        }

        public TextArea TextArea { get; }

        public TextDocument Document => TextArea.Document;

        public string Text
        {
            get { return Document.Text; }
            set
            {
                Document.Text = value;
                TextArea.SelectionLength = 0;
                CaretOffset = 0;
            }
        }

        public int CaretOffset
        {
            get { return TextArea.Caret.Offset; }
            set { TextArea.Caret.Offset = value; }
        }

        public int SelectionStart
        {
            get { return TextArea.SelectionLength > 0 ? TextArea.SelectionStart : CaretOffset; }
            set
            {
                TextArea.SelectionStart = Math.Max(0, Math.Min(value, Document.TextLength));
                TextArea.SelectionLength = Math.Min(TextArea.SelectionLength, Document.TextLength - TextArea.SelectionStart);
            }
        }

        public int SelectionLength
        {
            get { return TextArea.SelectionLength; }
            set
            {
                TextArea.SelectionStart = SelectionStart;
                TextArea.SelectionLength = Math.Max(0, Math.Min(value, Document.TextLength - TextArea.SelectionStart));
                TextArea.TextView.InvalidateVisual();
            }
        }

        public void Select(int start, int length)
        {
            // There is no range check here, while AvalonEdit throws ArgumentOutOfRangeException
            // for a start or length that lies outside the document.
            TextArea.SelectionStart = start;
            TextArea.SelectionLength = length;
            CaretOffset = start + length;
            TextArea.TextView.InvalidateVisual();
        }

        public void SelectAll()
        {
            Select(0, Document.TextLength);
        }

        public void Copy()
        {
            // With nothing selected this copies nothing, while AvalonEdit copies the caret's whole
            // line.
            if (SelectionLength > 0)
                Clipboard.SetText(Document.GetText(SelectionStart, SelectionLength));
        }

        public void Cut()
        {
            Copy();
            Delete();
        }

        public void Delete()
        {
            // With nothing selected this deletes nothing, while AvalonEdit's Delete removes the
            // character after the caret.
            if (SelectionLength > 0)
                TextArea.ReplaceSelection(string.Empty);
        }

        /// <summary>The view always shows the end of the text; this redraws it.</summary>
        public void ScrollToEnd()
        {
            TextArea.TextView.InvalidateVisual();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == FontFamilyProperty || e.Property == FontSizeProperty || e.Property == BackgroundProperty || e.Property == ForegroundProperty)
            {
                TextArea?.SetValue(e.Property, e.NewValue);
                TextArea?.TextView.InvalidateVisual();
            }
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => TextArea;

        protected override Size MeasureOverride(Size constraint)
        {
            TextArea.Measure(constraint);
            return TextArea.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            TextArea.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }
}
