// Stand-in for the host platform: a back end whose operators read an operand directly from memory.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEndWithMemoryOperands
    {
        /// <summary>True when the operator can take the expression's memory as its right operand.</summary>
        bool IsMemoryOperand(IExpression exprOperand, TypeClass tc, Operator op);

        void CodeRegisterMemoryOperator(Operator op, TypeClass tc, IRegister RegDest, IExpression opMemory);
    }
}
