// Stand-in for the host platform: one version of the RISC back-end interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd8 : IRiscBackEnd7
    {
        void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc);
    }
}
