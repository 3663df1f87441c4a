// Stand-in for the host platform: the download options of an image pool (a property of its object).
namespace _3S.ElreVia.ImagePool
{
    public interface IImagePoolObjectProperty
    {
        /// <summary>Only the images that visualizations use are downloaded.</summary>
        bool DownloadOnlyUsedImages { get; }
    }
}
