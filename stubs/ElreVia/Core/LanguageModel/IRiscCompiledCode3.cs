// Stand-in for the host platform: one version of the RISC compiled-code interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscCompiledCode3 : IRiscCompiledCode2
    {
    }
}
