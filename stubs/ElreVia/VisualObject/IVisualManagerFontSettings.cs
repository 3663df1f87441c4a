// Stand-in for the host platform: the font settings of a visual manager.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerFontSettings
    {
        /// <summary>Whether a text too large for its box is drawn with a smaller font.</summary>
        bool AutoFontSizeReduction { get; }
    }
}
