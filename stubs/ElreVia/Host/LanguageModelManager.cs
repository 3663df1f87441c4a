// Stand-in for the host platform: the language-model manager.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{D00C3F75-84E0-4760-A91D-0DBBA4D2C128}")]
    [SystemInterface("_3S.ElreVia.Core.LanguageModel.ILanguageModelManager")]
    public class LanguageModelManager : ILanguageModelManager30
    {
        public bool PrecompileChecksInNoUIMode { get; private set; }

        public void EnablePrecompileChecksInNoUIMode() => PrecompileChecksInNoUIMode = true;
    }
}
