// Stand-in for the host platform: one version of the RISC back-end interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd4 : IRiscBackEnd3
    {
        /// <summary>The register that points at the global data of the address, and the offset from it.</summary>
        IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset);
    }
}
