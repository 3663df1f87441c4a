// Stand-in for the AvalonEdit text editor library: draws a text area's document, line by line, each
// line's elements in the brushes its transformers give them, the caret and the selection; where the
// text is taller than the view, its end is shown.
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public class TextView : FrameworkElement
    {
        private readonly TextArea _textArea;

        internal TextView(TextArea textArea)
        {
            _textArea = textArea;
        }

        public IList<IVisualLineTransformer> LineTransformers { get; } = new List<IVisualLineTransformer>();

        protected override void OnRender(DrawingContext drawingContext)
        {
            var typeface = new Typeface(_textArea.FontFamily, _textArea.FontStyle, _textArea.FontWeight, _textArea.FontStretch);
            // The line height is fixed at 1.3 times the font size here, while AvalonEdit measures
            // it from the font.
            double lineHeight = _textArea.FontSize * 1.3;
            TextDocument document = _textArea.Document;
            if (_textArea.Background != null)
                drawingContext.DrawRectangle(_textArea.Background, null, new Rect(RenderSize));
            int first = System.Math.Max(1, document.LineCount - (int)(RenderSize.Height / lineHeight) + 1);
            for (int number = first; number <= document.LineCount; number++)
            {
                DocumentLine line = document.GetLineByNumber(number);
                var elements = new List<VisualLineElement> { new VisualLineElement(line.Offset, line.Length, new VisualLineElementTextRunProperties()) };
                foreach (IVisualLineTransformer transformer in LineTransformers)
                    transformer.Transform(line, elements);
                double x = 2, y = (number - first) * lineHeight;
                foreach (VisualLineElement element in elements)
                {
                    var text = new FormattedText(document.GetText(element.Offset, element.Length), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                        typeface, _textArea.FontSize, element.TextRunProperties.ForegroundBrush ?? _textArea.Foreground ?? Brushes.Black, 1.0);
                    // Each element is highlighted whole, and only when its start lies inside the
                    // selection, while AvalonEdit highlights exactly the selected characters.
                    if (_textArea.SelectionLength > 0 && element.Offset >= _textArea.SelectionStart && element.Offset < _textArea.SelectionStart + _textArea.SelectionLength)
                        drawingContext.DrawRectangle(SystemColors.HighlightBrush, null, new Rect(x, y, text.WidthIncludingTrailingWhitespace, lineHeight));
                    if (_textArea.Caret.Offset >= element.Offset && _textArea.Caret.Offset <= element.Offset + element.Length)
                    {
                        var before = new FormattedText(document.GetText(element.Offset, _textArea.Caret.Offset - element.Offset), CultureInfo.CurrentCulture,
                            FlowDirection.LeftToRight, typeface, _textArea.FontSize, Brushes.Black, 1.0);
                        drawingContext.DrawRectangle(_textArea.Foreground ?? Brushes.Black, null, new Rect(x + before.WidthIncludingTrailingWhitespace, y, 1, lineHeight));
                    }
                    drawingContext.DrawText(text, new Point(x, y));
                    x += text.WidthIncludingTrailingWhitespace;
                }
            }
        }
    }
}
