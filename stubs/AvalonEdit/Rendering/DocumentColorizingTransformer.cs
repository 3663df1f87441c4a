// Stand-in for the AvalonEdit text editor library: a transformer that colours a line by document
// offsets: ColorizeLine is called for each line drawn, ChangeLinePart splits the line's elements at
// the offsets given and applies the action to those between them.
using System;
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Document;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public abstract class DocumentColorizingTransformer : IVisualLineTransformer
    {
        private IList<VisualLineElement> _elements;

        public void Transform(DocumentLine line, IList<VisualLineElement> elements)
        {
            _elements = elements;
            try
            {
                ColorizeLine(line);
            }
            finally
            {
                _elements = null;
            }
        }

        protected abstract void ColorizeLine(DocumentLine line);

        protected void ChangeLinePart(int startOffset, int endOffset, Action<VisualLineElement> action)
        {
            for (int i = 0; i < _elements.Count; i++)
            {
                VisualLineElement element = _elements[i];
                int start = Math.Max(startOffset, element.Offset), end = Math.Min(endOffset, element.Offset + element.Length);
                if (start >= end)
                    continue;
                var parts = new List<VisualLineElement>();
                if (start > element.Offset)
                    parts.Add(new VisualLineElement(element.Offset, start - element.Offset, element.TextRunProperties.Clone()));
                var changed = new VisualLineElement(start, end - start, element.TextRunProperties.Clone());
                parts.Add(changed);
                if (end < element.Offset + element.Length)
                    parts.Add(new VisualLineElement(end, element.Offset + element.Length - end, element.TextRunProperties.Clone()));
                _elements.RemoveAt(i);
                for (int p = 0; p < parts.Count; p++)
                    _elements.Insert(i + p, parts[p]);
                i += parts.Count - 1;
                action(changed);
            }
        }
    }
}
