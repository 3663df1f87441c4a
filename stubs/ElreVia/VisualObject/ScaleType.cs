// Stand-in for the host platform: how an element that shows an image scales it (the image size a download prefers).
namespace _3S.ElreVia.VisualObject
{
    public enum ScaleType
    {
        /// <summary>Scaled to any size: no image size is preferred.</summary>
        Arbitrary,

        /// <summary>Scaled isotropically, the size counted in pixels.</summary>
        IsotropicPixels
    }
}
