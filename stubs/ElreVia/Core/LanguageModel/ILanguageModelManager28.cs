// Stand-in for the host platform: one version of the LanguageModelManager interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager28 : ILanguageModelManager22
    {
        /// <summary>Forgets what was downloaded of the application, so that its next download is a full one (no online change).</summary>
        void ClearDownloadContext(System.Guid applicationGuid);
    }
}
