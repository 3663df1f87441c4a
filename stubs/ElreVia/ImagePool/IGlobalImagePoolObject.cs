// Stand-in for the host platform: the global image pool of a project.
namespace _3S.ElreVia.ImagePool
{
    public interface IGlobalImagePoolObject : IImagePoolObject
    {
    }
}
