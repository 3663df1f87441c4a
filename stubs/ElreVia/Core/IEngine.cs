// Stand-in for the host platform: one version of the Engine interface.
namespace _3S.ElreVia.Core
{
    public interface IEngine
    {
        IProjectManager Projects { get; }

        IResourceManager ResourceManager { get; }

        ITemporaryFileService TemporaryFileService { get; }

        /// <summary>Starts a lengthy operation; its progress goes to the returned callback until Finish.</summary>
        IProgressCallback StartLengthyOperation();
    }
}
