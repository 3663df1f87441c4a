// Stand-in for the host platform: a trace axis's own font (not one of the style's) as a named font description.
using System.Drawing;

namespace _3S.ElreVia.VisualElem.Trace.Common
{
    public class ExplicitFontDescription : INamedFontDescription
    {
        public ExplicitFontDescription(IFontDesc fontDesc, IFontDesc2 fontDesc2)
        {
            Name = fontDesc.Name;
            Size = (int)System.Math.Round(fontDesc.Size);
            Style = null != fontDesc2 ? (FontStyle)fontDesc2.Flags : FontStyle.Regular;
        }

        public string Name { get; }

        public FontStyle Style { get; }

        public int Size { get; }

        public object Color => null;

        /// <summary>No style entry: the font is the axis's own.</summary>
        public string Identifier => string.Empty;

        public string LocalizedName => Name;

        public object FontColor => null;
    }
}
