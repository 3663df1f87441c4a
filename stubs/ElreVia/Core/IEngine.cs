// Stand-in for the host platform: one version of the Engine interface.
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.Core
{
    public interface IEngine
    {

        IResourceManager ResourceManager { get; }

        ITemporaryFileService TemporaryFileService { get; }

        /// <summary>Starts a lengthy operation; its progress goes to the returned callback until Finish.</summary>
        IProgressCallback StartLengthyOperation();
        IProjects Projects { get; }

        /// <summary>The main frame; null when the program runs without a user interface.</summary>
        IFrame Frame { get; set; }

        ICommandManager CommandManager { get; }

        /// <summary>Raised once the main frame is shown.</summary>
        event EngineStateHandler UIReady;
    }
}
