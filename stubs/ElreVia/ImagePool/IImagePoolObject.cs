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

        /// <summary>The image of the ID, read from its file; null where the pool has no such image or its file is missing.</summary>
        System.Drawing.Image GetImageFromID(string stID);

        /// <summary>The image at the index (as the indexer).</summary>
        IImagePoolItem GetImagePoolItem(int nIndex);
    }
}
