// Stand-in for the host platform: the profile of an SVG file.
namespace _3S.ElreVia.ImagePool
{
    public enum SVGProfileType
    {
        /// <summary>Full SVG (no profile or another one).</summary>
        Full,

        /// <summary>SVG Tiny 1.2.</summary>
        Tiny12
    }
}
