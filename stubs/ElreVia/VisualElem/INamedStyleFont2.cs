// Stand-in for the host platform: a style font that is filled from a style entry or renamed.
using _3S.ElreVia.VisualStyles;

namespace _3S.ElreVia.VisualElem
{
    public interface INamedStyleFont2 : INamedStyleFont
    {
        void Initialize(IVisualizationStyleEntry fontEntry, object color = null);

        void SetIdentifier(string stIdentifier);

        /// <summary>The font's colour: a colour, or a style colour.</summary>
        object FontColor { get; }

        void SetFontColor(object objColor);
    }
}
