// Stand-in for the AvalonEdit text editor library: the caret of a text area, an offset in its document
// that text changes before it move on; moving it by line keeps its column where the line is long enough.
using System;

namespace ICSharpCode.AvalonEdit.Editing
{
    public sealed class Caret
    {
        private readonly TextArea _textArea;
        private int _offset;

        internal Caret(TextArea textArea)
        {
            _textArea = textArea;
            textArea.Document.Changed += (s, e) =>
            {
                // Text put in at the caret or before it moves it on; the caret in removed text goes to the end of the new.
                if (_offset >= e.Offset + e.RemovalLength)
                    _offset += e.InsertionLength - e.RemovalLength;
                else if (_offset > e.Offset)
                    _offset = e.Offset + e.InsertionLength;
            };
        }

        public event EventHandler PositionChanged;

        public int Offset
        {
            get { return Math.Min(_offset, _textArea.Document.TextLength); }
            set
            {
                _offset = Math.Max(0, Math.Min(value, _textArea.Document.TextLength));
                PositionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int Line
        {
            get { return _textArea.Document.GetLocation(Offset).Line; }
            set
            {
                int line = Math.Max(1, Math.Min(value, _textArea.Document.LineCount));
                var target = _textArea.Document.GetLineByNumber(line);
                Offset = target.Offset + Math.Min(_textArea.Document.GetLocation(Offset).Column - 1, target.Length);
            }
        }
    }
}
