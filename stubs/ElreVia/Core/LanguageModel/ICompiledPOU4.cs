// Stand-in for the host platform: one version of the compiled-POU interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompiledPOU4 : ICompiledPOU
    {
        /// <summary>The POU's code; null when it has none.</summary>
        ICompiledCode CompiledCode { get; }

        /// <summary>The id of the POU's signature in its compile context.</summary>
        int SignatureId { get; }

        bool GetFlag(CompiledPOUFlags flag);
    }
}
