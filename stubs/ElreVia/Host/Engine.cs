// Stand-in for the host platform: the engine: the open projects, the main frame, the commands, the
// message service (the host's own until one is set), and the command line it was started with
// (--runscript=file.py: the script engine runs the script; --executecommand="<batch words> [arguments]": the
// command of those batch words runs with the rest as its arguments).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using System.Linq;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{CC77E9ED-0860-48C2-9C48-DA9DFA16E407}")]
    [SystemInterface("_3S.ElreVia.Core.IEngine")]
    public class Engine : IEngine10, IResourceManager, ITemporaryFileService
    {
        private IMessageService _messageService;

        public IResourceManager ResourceManager => this;

        public ITemporaryFileService TemporaryFileService => this;

        /// <summary>The texts that lengthy operations reported, in order.</summary>
        public List<string> ProgressTexts { get; } = new List<string>();

        public IProgressCallback StartLengthyOperation()
        {
            _lengthyOperations++;
            return new ProgressCallback(ProgressTexts, () => _lengthyOperations--);
        }

        private int _lengthyOperations;

        public bool LengthyOperationIsActive => _lengthyOperations > 0;

        public Icon GetIcon(Type type, string stResourceName)
        {
            using (Stream stream = type.Assembly.GetManifestResourceStream(stResourceName))
                return stream == null ? null : new Icon(stream);
        }

        public Bitmap GetBitmap(Type type, string stResourceName)
        {
            using (Stream stream = type.Assembly.GetManifestResourceStream(stResourceName))
            {
                if (stream == null)
                    return null;
                return stResourceName.EndsWith(".ico", StringComparison.OrdinalIgnoreCase) ? new Icon(stream).ToBitmap() : new Bitmap(stream);
            }
        }

        public Cursor GetCursor(Type type, string stResourceName)
        {
            using (Stream stream = type.Assembly.GetManifestResourceStream(stResourceName))
                return stream == null ? null : new Cursor(stream);
        }

        public string GetString(Type type, string stResourceName) => new System.Resources.ResourceManager(type).GetString(stResourceName);

        public string GetTempFolder(string stName)
        {
            string path = Path.Combine(Path.GetTempPath(), "ElreVia", stName);
            Directory.CreateDirectory(path);
            return path;
        }

        private sealed class ProgressCallback : IProgressCallback
        {
            private readonly List<string> _texts;

            private Action _finished;

            public ProgressCallback(List<string> texts, Action finished)
            {
                _texts = texts;
                _finished = finished;
            }

            public void NextTask(string stTask, int nSteps, string stUnit) => _texts.Add(stTask);

            public void TaskProgress(string stText, int nSteps) => _texts.Add(stText);

            public void TaskProgress(string stText) => _texts.Add(stText);

            public bool Abortable { get; set; }

            public bool Aborting => false;

            public void Finish()
            {
                _finished?.Invoke();
                _finished = null;
            }



        }

        public IProjects Projects => ComponentManager.Singleton.GetSystemInstance<IProjects>();

        /// <summary>The main window: null until the program's start (or the host runner's first
        /// window verb) creates it and reports the user interface ready (ReportUIReady).</summary>
        public IFrame Frame { get; set; }

        public IOEMCustomization OEMCustomization { get; } = new OEMCustomization();

        public ICommandManager CommandManager { get; } = new CommandManager();

        public event EngineStateHandler UIReady;

        public IMessageService MessageService => _messageService ?? ComponentManager.Singleton.GetSystemInstance<IMessageService>();

        public ICommandLineManager CommandLineManager { get; private set; }

        public bool IsInitialized { get; private set; }

        public bool IsConsoleReady { get; private set; }

        public bool IsShutDown { get; private set; }

        public void SetMessageService(IMessageService messageService) => _messageService = messageService;

        public void Initialize() => Initialize(null, null, null);

        public void Initialize(List<ICommandLineSwitchDescription> switches, List<ICommandLineOptionDescription> options, string[] args)
        {
            CommandLineManager = new CommandLineManager(switches, options, args == null ? new CommandLine() : new CommandLine(args));
            IsInitialized = true;
            RunScript(CommandLineManager.GetOption("runscript"));
            ExecuteCommand(CommandLineManager.GetOption("executecommand"));
        }

        /// <summary>The command line's command: the command whose batch words begin the text runs with the rest as
        /// its arguments (a plug-in's customization in place of the command it customizes); its failure is an error message.</summary>
        private void ExecuteCommand(string stCommand)
        {
            if (stCommand == null)
                return;
            string[] words = stCommand.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var manager = (CommandManager)CommandManager;
            try
            {
                foreach (Guid guid in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(ICommand).FullName))
                {
                    ICommand command = manager.GetCommand(guid);
                    string[] batch = command?.BatchCommand;
                    if (batch == null || batch.Length == 0 || batch.Length > words.Length
                        || batch.Where((w, i) => !string.Equals(w, words[i], StringComparison.OrdinalIgnoreCase)).Any())
                        continue;
                    manager.ExecuteCommand(guid, command, words.Skip(batch.Length).ToArray());
                    return;
                }
                MessageService.Error("No command: " + stCommand);
            }
            catch (Exception e)
            {
                MessageService.Error(stCommand + ": " + e.Message);
            }
        }

        /// <summary>The command line's script (--runscript=file.py): run by the script engine; its failure is an error
        /// message.</summary>
        private void RunScript(string stPath)
        {
            if (stPath == null)
                return;
            try
            {
                ((ScriptEngine.PythonScriptEngine)ComponentManager.Singleton.GetSystemInstance<ScriptEngine.IScriptEngine>()).ExecuteFile(stPath);
            }
            catch (Exception e)
            {
                MessageService.Error(stPath + ": " + e.Message);
            }
        }

        public void ReportConsoleReady()
        {
            IsConsoleReady = true;
            ConsoleReady?.Invoke();
        }

        public void Shutdown()
        {
            if (!IsShutDown)
                Exiting?.Invoke();
            IsShutDown = true;
        }

        /// <summary>Calls the method here; what it throws reaches the caller as it was thrown. The synchronization context
        /// that a window the method opens installs is taken back: on a worker thread, which runs no message loop, it would
        /// catch the caller's later awaits.</summary>
        public object InvokeInPrimaryThread(Delegate method, object[] args, bool bAsync)
        {
            var context = System.Threading.SynchronizationContext.Current;
            try
            {
                return method.DynamicInvoke(args);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        public string GetTempFile(string stName, string stExtension) => Path.Combine(GetTempFolder(stName), Guid.NewGuid().ToString("N") + stExtension);

        public IEditorManager EditorManager => ComponentManager.Singleton.GetSystemInstance<IEditorManager>();

        public event EngineStateHandler ConsoleReady;

        public event EngineStateHandler Exiting;

        /// <summary>"Settings" in the program's folder.</summary>
        public string SettingsFolder => Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");

        /// <summary>Raises UIReady: the main frame is shown.</summary>
        public void ReportUIReady() => UIReady?.Invoke();

        private int _nSuppressUpdateLanguageModel;

        /// <summary>An object that provides a language model puts it into the language-model manager again; nothing while updates are suppressed.</summary>
        public void UpdateLanguageModel(int nProjectHandle, Guid objectGuid)
        {
            if (_nSuppressUpdateLanguageModel == 0 && SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object is Core.LanguageModel.ILanguageModelProvider provider)
                SystemInstances.LanguageModelMgr.PutLanguageModel(provider, false);
        }

        public void BeginSuppressUpdateLanguageModel() => _nSuppressUpdateLanguageModel++;

        public void EndSuppressUpdateLanguageModel() => _nSuppressUpdateLanguageModel--;
    }
}
