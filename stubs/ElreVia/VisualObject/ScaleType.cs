// Stand-in for the host platform: how an element that shows an image scales it.
namespace _3S.ElreVia.VisualObject
{
    public enum ScaleType
    {
        /// <summary>Shown pixel for pixel, keeping its proportions.</summary>
        IsotropicPixels,

        /// <summary>Shown at any size (no size of the image to prefer).</summary>
        Arbitrary
    }
}
