// Stand-in for the host platform: how a visualization client's size is found.
namespace _3S.ElreVia.VisualObject
{
    public enum VisualClientSizeMode
    {
        AutoDetect,
        UserDefined,
        VirtualSize
    }
}
