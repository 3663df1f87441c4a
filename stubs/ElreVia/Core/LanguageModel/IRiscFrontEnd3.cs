// Stand-in for the host platform: one version of the RISC front-end interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscFrontEnd3 : IRiscFrontEnd2
    {
        void CodeInlineStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc);

        void CodeInlineMemcopy(IRegister RegSrc, IRegister RegDest, uint count);
    }
}
