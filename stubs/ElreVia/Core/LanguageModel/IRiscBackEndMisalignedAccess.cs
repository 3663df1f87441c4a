// Stand-in for the host platform: a back end that loads and stores values at addresses not aligned to their size.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEndMisalignedAccess
    {
        IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned);

        void CodeLoadMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale);

        void CodeStoreMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale);
    }
}
