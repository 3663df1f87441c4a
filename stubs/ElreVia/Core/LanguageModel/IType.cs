// Stand-in for the host platform: a compiled type.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IType : ICompiledType
    {
    }
}
