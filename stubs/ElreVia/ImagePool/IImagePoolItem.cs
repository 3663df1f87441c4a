// Stand-in for the host platform: an image of an image pool.
namespace _3S.ElreVia.ImagePool
{
    public interface IImagePoolItem
    {
        string ID { get; }

        string FileName { get; }
    }
}
