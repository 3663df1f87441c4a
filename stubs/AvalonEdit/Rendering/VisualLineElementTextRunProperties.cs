// Stand-in for the AvalonEdit text editor library: how an element's text is drawn (its brush; null
// takes the editor's foreground).
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit.Rendering
{
    public sealed class VisualLineElementTextRunProperties
    {
        public Brush ForegroundBrush { get; private set; }

        public void SetForegroundBrush(Brush brush)
        {
            ForegroundBrush = brush;
        }

        internal VisualLineElementTextRunProperties Clone()
        {
            return (VisualLineElementTextRunProperties)MemberwiseClone();
        }
    }
}
