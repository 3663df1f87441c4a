// Stand-in for the host platform: the compiler's front end as a RISC back end sees it: its register manager, its
// compiled code, and the code it generates for what the back end leaves to it.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscFrontEnd
    {
        IRegisterManager CreateDefaultRegisterManager();

        IRiscCompiledCode CreateDefaultCompiledCode();

        void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc);

        void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count);

        void CodeStringCompare(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest);

        void CodeLIntegerCompare(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest);

        /// <summary>RegDest = the smaller (Min) or the larger (Max) of RegDest and RegOther.</summary>
        void CodeMinMax(Operator op, TypeClass tc, IRegister RegDest, IRegister RegOther);

        /// <summary>Codes the SEL operator of the two operands into RegDest.</summary>
        void CodeSel(TypeClass tc, IRegister Reg1, IRegister Reg2, IRegister RegDest);
    }
}
