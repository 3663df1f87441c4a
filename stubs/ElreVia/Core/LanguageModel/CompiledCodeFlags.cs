// Stand-in for the host platform: flags of compiled code.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum CompiledCodeFlags
    {
    }
}
