// Stand-in for the host platform: an image of an image pool (the version that editors hand the style's default image as).
namespace _3S.ElreVia.ImagePool
{
    public interface IImagePoolItem3 : IImagePoolItem
    {
    }
}
