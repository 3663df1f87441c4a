// Stand-in for the host platform: what the host knows of the SVG files of image pools.
using _3S.ElreVia.LibManObject;

namespace _3S.ElreVia.ImagePool
{
    public interface ISVGFileInfoCache
    {
        /// <summary>The profile the SVG file is written in.</summary>
        SVGProfileType DeriveSVGProfileType(IFileReference fileReference);
    }
}
