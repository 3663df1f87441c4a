// Stand-in for the host platform: an image pool.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.ImagePool
{
    public interface IImagePoolObject : IObject
    {
        /// <summary>The image of the ID, or null.</summary>
        IImagePoolItem GetImagePoolItemFromID(string stID);

        /// <summary>The number of images.</summary>
        int Count { get; }

        IImagePoolItem this[int nIndex] { get; }
    }
}
