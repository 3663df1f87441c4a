// Stand-in for the host platform: the engine: projects, frame, commands and the message service.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{CC77E9ED-0860-48C2-9C48-DA9DFA16E407}")]
    [SystemInterface("_3S.ElreVia.Core.IEngine")]
    public class Engine : IEngine10, IMessageService, IResourceManager, ITemporaryFileService
    {

        public IResourceManager ResourceManager => this;

        public ITemporaryFileService TemporaryFileService => this;

        /// <summary>The texts that lengthy operations reported, in order.</summary>
        public List<string> ProgressTexts { get; } = new List<string>();

        /// <summary>The errors shown to the user, in order; each is also written to the error output.</summary>
        public List<string> Errors { get; } = new List<string>();

        public void Error(string stMessage, string stMessageKey)
        {
            Errors.Add(stMessage);
            Console.Error.WriteLine("error: " + stMessage);
        }

        public IProgressCallback StartLengthyOperation() => new ProgressCallback(ProgressTexts);

        public Icon GetIcon(Type type, string stResourceName)
        {
            using (Stream stream = type.Assembly.GetManifestResourceStream(stResourceName))
                return stream == null ? null : new Icon(stream);
        }

        public Cursor GetCursor(Type type, string stResourceName)
        {
            using (Stream stream = type.Assembly.GetManifestResourceStream(stResourceName))
                return stream == null ? null : new Cursor(stream);
        }

        public string GetTempFolder(string stName)
        {
            string path = Path.Combine(Path.GetTempPath(), "ElreVia", stName);
            Directory.CreateDirectory(path);
            return path;
        }

        private sealed class ProgressCallback : IProgressCallback
        {
            private readonly List<string> _texts;

            public ProgressCallback(List<string> texts)
            {
                _texts = texts;
            }

            public void NextTask(string stTask, int nSteps, string stUnit) => _texts.Add(stTask);

            public void TaskProgress(string stText, int nSteps) => _texts.Add(stText);

            public void Finish()
            {
            }
        }
        public IProjects Projects { get; } = new OpenProjects();

        /// <summary>The main window: null until the program's start (or the host runner's first
        /// window verb) creates it, so UIReady is never raised.</summary>
        public IFrame Frame { get; set; }

        public IOEMCustomization OEMCustomization { get; } = new OEMCustomization();

        public ICommandManager CommandManager { get; } = new CommandManager();

        public event EngineStateHandler UIReady;
    }
}
