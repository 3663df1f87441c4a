// Stand-in for the AvalonEdit text editor library: a window beside the text area that lists
// completions; an insertion puts the selected entry in place of the text from StartOffset to the
// caret and closes the window, as does the caret going before StartOffset (at it, where
// CloseWhenCaretAtBeginning is set).
using System;
using System.Windows;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.CodeCompletion
{
    public class CompletionWindow : Window
    {
        private readonly TextArea _textArea;

        public CompletionWindow(TextArea textArea)
        {
            _textArea = textArea;
            StartOffset = textArea.Caret.Offset;
            CompletionList = new CompletionList();
            Content = CompletionList;
            WindowStyle = WindowStyle.ToolWindow;
            ShowActivated = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            MaxHeight = 300;
            Owner = GetWindow(textArea);
            CompletionList.InsertionRequested += (s, e) => Insert(e);
            textArea.Caret.PositionChanged += CaretPositionChanged;
            Closed += (s, e) => textArea.Caret.PositionChanged -= CaretPositionChanged;
        }

        public CompletionList CompletionList { get; }

        public int StartOffset { get; set; }

        public bool CloseWhenCaretAtBeginning { get; set; }

        private void CaretPositionChanged(object sender, EventArgs e)
        {
            int offset = _textArea.Caret.Offset;
            if (offset < StartOffset || (CloseWhenCaretAtBeginning && offset == StartOffset))
                Close();
        }

        private void Insert(EventArgs e)
        {
            if (CompletionList.SelectedItem is ICompletionData data)
                data.Complete(_textArea, new TextSegment(StartOffset, Math.Max(0, _textArea.Caret.Offset - StartOffset)), e);
            Close();
        }
    }
}
