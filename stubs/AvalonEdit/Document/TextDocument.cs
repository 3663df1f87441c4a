// Stand-in for the AvalonEdit text editor library: the text of an editor, edited by offsets, with
// its lines ("\r\n", "\n" or "\r" end a line).
using System;
using System.Collections.Generic;
using System.Text;

namespace ICSharpCode.AvalonEdit.Document
{
    public sealed class TextDocument
    {
        private readonly StringBuilder _text = new StringBuilder();

        /// <summary>Raised after every change of the text, with where it took place.</summary>
        public event EventHandler<DocumentChangeEventArgs> Changed;

        public string Text
        {
            get { return _text.ToString(); }
            // A null value gives an empty text in this stub, unlike AvalonEdit, which throws
            // ArgumentNullException.
            set
            {
                int length = _text.Length;
                _text.Clear().Append(value ?? string.Empty);
                OnChanged(0, length, _text.Length);
            }
        }

        public int TextLength => _text.Length;

        public int LineCount => Lines().Count;

        public void Insert(int offset, string text)
        {
            _text.Insert(offset, text ?? string.Empty);
            OnChanged(offset, 0, (text ?? string.Empty).Length);
        }

        public void Remove(int offset, int length)
        {
            _text.Remove(offset, length);
            OnChanged(offset, length, 0);
        }

        public void Replace(int offset, int length, string text)
        {
            _text.Remove(offset, length).Insert(offset, text ?? string.Empty);
            OnChanged(offset, length, (text ?? string.Empty).Length);
        }

        public void Replace(ISegment segment, string text)
        {
            Replace(segment.Offset, segment.Length, text);
        }

        public string GetText(int offset, int length)
        {
            return _text.ToString(offset, length);
        }

        public DocumentLine GetLineByNumber(int number)
        {
            if (number < 1 || number > LineCount)
                throw new ArgumentOutOfRangeException(nameof(number), number, "The document has " + LineCount + " lines.");
            return Lines()[number - 1];
        }

        /// <summary>
        /// In this stub an offset below zero gives null and one past the end gives the last line,
        /// unlike AvalonEdit, which throws ArgumentOutOfRangeException for an offset outside 0 to
        /// TextLength.
        /// </summary>
        public DocumentLine GetLineByOffset(int offset)
        {
            List<DocumentLine> lines = Lines();
            return lines.FindLast(line => line.Offset <= offset);
        }

        public TextLocation GetLocation(int offset)
        {
            DocumentLine line = GetLineByOffset(offset);
            return new TextLocation(line.LineNumber, offset - line.Offset + 1);
        }

        private List<DocumentLine> Lines()
        {
            var lines = new List<DocumentLine>();
            int start = 0;
            for (int i = 0; i < _text.Length; i++)
            {
                if (_text[i] != '\r' && _text[i] != '\n')
                    continue;
                int delimiter = _text[i] == '\r' && i + 1 < _text.Length && _text[i + 1] == '\n' ? 2 : 1;
                lines.Add(new DocumentLine(lines.Count + 1, start, i - start, delimiter));
                i += delimiter - 1;
                start = i + 1;
            }
            lines.Add(new DocumentLine(lines.Count + 1, start, _text.Length - start, 0));
            return lines;
        }

        private void OnChanged(int offset, int removalLength, int insertionLength)
        {
            Changed?.Invoke(this, new DocumentChangeEventArgs(offset, removalLength, insertionLength));
        }
    }
}
