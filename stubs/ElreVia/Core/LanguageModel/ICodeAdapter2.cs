// Stand-in for the host platform: the code adapter as a full code generator sees it: it walks the parse tree, calling the generator for each node, and keeps the generator's attributes of the nodes.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodeAdapter2 : ICodeAdapter
    {
        /// <summary>Generates the statement or expression: the code generator's method for its kind.</summary>
        void Generate(IExprement expr);

        /// <summary>The attributes the code generator set on the node; null for none.</summary>
        ICodeGeneratorAttributes GetCGAttributes(IExprement expr);

        void SetCGAttributes(IExprement expr, ICodeGeneratorAttributes attributes);

        /// <summary>The signature of the id; null when there is none.</summary>
        ISignature FindSignature(int nSignatureId);

        /// <summary>The byte offset in the frame of the instance pointer a method gets.</summary>
        int GetInstancePtrOffset(ISignature sign);

        /// <summary>A breakpoint at the node (the code generator puts it on its next instruction).</summary>
        IBreakpoint SetBreakpoint(IExprement expr, int nIndex, BreakpointPosition position);
    }
}
