// Stand-in for the host platform: one version of the memory-operand back-end interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEndWithMemoryOperands2 : IRiscBackEndWithMemoryOperands
    {
        /// <summary>RegDest may be replaced by another register, which then holds the result.</summary>
        void CodeRegisterMemoryOperatorEx(Operator op, TypeClass tc, ref IRegister RegDest, IExpression opMemory);
    }
}
