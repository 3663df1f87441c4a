// Stand-in for the host platform: one version of the LanguageModelManager interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager17 : ILanguageModelManager15
    {

        /// <summary>Generates the application's code (as a build does); false if it failed.</summary>
        bool GenerateCode(System.Guid applicationGuid, bool forceGeneration, bool ignoreChecksumForDownload);

        /// <summary>Takes the generated code as the one the next download sends.</summary>
        void UpdateDownloadContext(System.Guid applicationGuid);
    }
}
