// Stand-in for the host platform: the add-on registry namespace. Parts import it, but none calls a type from
// it yet; this empty class only makes the namespace known.
namespace _3S.ElreVia.Core.AddOnRegistry
{
    internal static class AddOnRegistryNamespace
    {
    }
}
