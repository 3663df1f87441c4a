// Stand-in for the host platform: one version of the compiled POU: the stack its generated code
// needs, and what code generation leaves in it.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompiledPOU5 : ICompiledPOU
    {
        /// <summary>The most bytes the code generator itself pushes on the stack in the POU.</summary>
        int CodeGeneratorStackSize { get; set; }

        ICompiledCode CompiledCode { set; }
    }
}
