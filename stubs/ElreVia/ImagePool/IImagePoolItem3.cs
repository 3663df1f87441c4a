// Stand-in for the host platform: an image of an image pool (the version that editors hand the style's default image as).
namespace _3S.ElreVia.ImagePool
{
    public interface IImagePoolItem3 : IImagePoolItem
    {
        /// <summary>The image as it is read from its file.</summary>
        IImageInfo ImageInfo { get; }

        /// <summary>The image's number in its pool.</summary>
        int ItemId { get; }
    }
}
