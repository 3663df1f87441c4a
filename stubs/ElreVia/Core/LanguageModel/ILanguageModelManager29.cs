// Stand-in for the host platform: one version of the LanguageModelManager interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager29 : ILanguageModelManager28
    {
        /// <summary>Lets the precompile checks run also where there is no UI.</summary>
        void EnablePrecompileChecksInNoUIMode();
    }
}
