// Stand-in for the host platform: one version of the compiled code interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompiledCode5 : ICompiledCode4
    {
    }
}
