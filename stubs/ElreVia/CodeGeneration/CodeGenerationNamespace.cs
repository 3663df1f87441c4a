// Stand-in for the host platform: the code-generation namespace. Parts import it, but none calls a
// type from it yet; this empty class only makes the namespace known.
namespace _3S.ElreVia.CodeGeneration
{
    internal static class CodeGenerationNamespace
    {
    }
}
