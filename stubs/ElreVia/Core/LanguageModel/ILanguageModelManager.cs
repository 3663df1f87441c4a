// Stand-in for the host platform: one version of the LanguageModelManager interface.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager
    {
        /// <summary>Takes the provider's current language model into the build.</summary>
        void PutLanguageModel(ILanguageModelProvider provider, bool bLog);

        IConverterFromIEC GetConverterFromIEC();

        event SignatureChangedEventHandler SignatureChanged;

        /// <summary>Raised before an application (ApplicationGuid) or a library (Guid.Empty) is compiled.</summary>
        event EventHandler<CompileEventArgs> BeforeCompile;
    }
}
