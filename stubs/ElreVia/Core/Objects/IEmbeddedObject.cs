// Stand-in for the host platform: an object embedded in another object.
namespace _3S.ElreVia.Core.Objects
{
    public interface IEmbeddedObject
    {
    }
}
