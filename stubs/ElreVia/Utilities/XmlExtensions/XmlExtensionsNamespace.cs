// Stand-in for the host platform: the XML-extensions namespace. Parts import it, but none calls a type from
// it yet; this empty class only makes the namespace known.
namespace _3S.ElreVia.Utilities.XmlExtensions
{
    internal static class XmlExtensionsNamespace
    {
    }
}
