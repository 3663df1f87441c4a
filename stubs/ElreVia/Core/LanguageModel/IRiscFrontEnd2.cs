// Stand-in for the host platform: one version of the RISC front-end interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscFrontEnd2 : IRiscFrontEnd
    {
    }
}
