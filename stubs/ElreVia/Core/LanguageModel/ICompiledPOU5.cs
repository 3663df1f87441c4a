// Stand-in for the host platform: one version of the compiled POU interface: what code generation leaves in it.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompiledPOU5 : ICompiledPOU
    {
        /// <summary>The stack the code generator needs beyond the frame (bytes).</summary>
        int CodeGeneratorStackSize { set; }

        ICompiledCode CompiledCode { set; }
    }
}
