// Stand-in for the host platform: the list of persistent global variables.
namespace _3S.ElreVia.GVLObject
{
    public interface IPersistentGVLObject : IGVLObject
    {
    }
}
