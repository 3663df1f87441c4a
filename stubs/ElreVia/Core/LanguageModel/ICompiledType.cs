// Stand-in for the host platform: a compiled IEC type.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompiledType
    {
        TypeClass Class { get; }
    }
}
