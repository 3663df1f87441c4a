// Stand-in for the host platform: an image of an image pool.
namespace _3S.ElreVia.ImagePool
{
    public interface IImagePoolItem
    {
        string ID { get; }

        string FileName { get; }

        /// <summary>The image's file in the project: "ID|file" (the part after '|' is the file's path).</summary>
        string FileID { get; }
    }
}
