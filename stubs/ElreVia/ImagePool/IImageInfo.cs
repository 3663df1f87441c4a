// Stand-in for the host platform: an image of an image pool as it is read from its file.
namespace _3S.ElreVia.ImagePool
{
    public interface IImageInfo
    {
        /// <summary>The image; null where its file is missing or no image the host reads.</summary>
        System.Drawing.Image Image { get; }
    }
}
