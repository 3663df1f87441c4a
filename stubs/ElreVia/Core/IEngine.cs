// Stand-in for the host platform: the engine: projects, main frame, commands, message service,
// resources, start and end.
using System;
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

        IEditorManager EditorManager { get; }

        ICommandManager CommandManager { get; }

        /// <summary>Raised once the main frame is shown.</summary>
        event EngineStateHandler UIReady;

        IMessageService MessageService { get; }

        void Initialize();

        void Shutdown();

        object InvokeInPrimaryThread(Delegate method, object[] args, bool bAsync);

        /// <summary>Raised when the program begins to end.</summary>
        event EngineStateHandler Exiting;

        /// <summary>The folder of the program's settings (beside its other installed folders).</summary>
        string SettingsFolder { get; }


        /// <summary>The object's language model is taken into the build again (not while updates are suppressed).</summary>
        void UpdateLanguageModel(int nProjectHandle, Guid objectGuid);

        /// <summary>Updates of the language model are suppressed until the matching End call.</summary>
        void BeginSuppressUpdateLanguageModel();

        void EndSuppressUpdateLanguageModel();
    }
}
