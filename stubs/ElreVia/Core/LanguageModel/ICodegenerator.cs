// Stand-in for the host platform: a code generator that walks a POU's parse tree itself: the host
// sets it up with the device's target settings and its code adapter, then generates each POU; the
// code adapter calls it back for each node of the tree.
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodegenerator
    {
        void Setup(ITargetSettings targetSettings);

        void Initialize(ICodeAdapter adapter, IScope globalScope);

        void StartGeneration();

        void EndGeneration();

        /// <summary>Generates the POU's code and leaves it in the POU; bKeepCompileInformation keeps its listing.</summary>
        void Generate(ICompiledPOU cpou, bool bKeepCompileInformation);

        /// <summary>The runtime functions every application that uses the code generator links.</summary>
        string[] FunctionsToLinkAlways { get; }

        /// <summary>True where the operator is left to a runtime function (its name in stFunctionName).</summary>
        bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType);

        bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType);

        void Generate(ISequenceStatement seq);

        bool Generate(IExpressionStatement expstat);

        bool Generate(IAssignmentExpression assign);

        bool Generate(IWhileStatement whilst);

        bool Generate(IJumpStatement gotost);

        bool Generate(ILabelStatement label);

        /// <summary>anNestingDepths: the depth of each operand's expression tree (0 for a variable or a number).</summary>
        bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type);

        bool Generate(IConversionExpression conv);

        void GenerateLiteral(ILiteralExpression literalexp);

        /// <summary>A variable at a byte address of a data area.</summary>
        void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am);

        /// <summary>A variable at a byte offset in the frame.</summary>
        void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am);
    }
}
