// Stand-in for the host platform: what the code generator knows of the language: type sizes and kinds, operators,
// unique labels, and where errors go.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter
    {
        /// <summary>Reports a code generation error of the POU; false when the error was not taken.</summary>
        bool AddError(string stError);

        int GetTypeSize(TypeClass tc);

        bool IsSigned(TypeClass tc);

        bool IsReal(TypeClass tc);

        bool IsScalar(TypeClass tc);

        bool IsString(TypeClass tc);

        /// <summary>A 64-bit type.</summary>
        bool IsLType(TypeClass tc);

        /// <summary>A 64-bit integer type.</summary>
        bool IsLInteger(TypeClass tc);

        bool IsCommutative(Operator op);

        /// <summary>A label name used nowhere else in the POU, made from the prefix.</summary>
        string MakeUniqueLabel(string stPrefix);

        /// <summary>The POU being compiled.</summary>
        ICompiledPOU CurrentPOU { get; }

        /// <summary>The operator as the language writes it (for messages).</summary>
        string GetOperatorText(Operator op);

        /// <summary>The comparison that holds when the operator's does not (Less for GreaterEqual, …).</summary>
        Operator NegateCondition(Operator op);
    }
}
