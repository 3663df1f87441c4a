// Stand-in for the host platform: one version of the LanguageModelManager interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager20 : ILanguageModelManager19
    {
        /// <summary>The compile information of the application's last download, if it is kept (null: none).</summary>
        ICompileContext GetReferenceContextIfAvailable(System.Guid applicationGuid);

        /// <summary>The application's compile information becomes the one of its last download.</summary>
        void UpdateDownloadContext(System.Guid applicationGuid);

        event SignatureChangedEventHandler SignatureInserted;

        event SignatureChangedEventHandler SignatureDeleted;
    }
}
