// Stand-in for the host platform: what the host's commands on an application share: in batch mode
// the application is given as "--applicationGuid=GUID" (or as "application=GUID", the boot
// application's form) or as its bare guid, else it is the active application of the primary project; it must exist.
using System;
using System.Drawing;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;

namespace _3S.ElreVia.Host
{
    public abstract class ApplicationCommand : IStandardCommand2
    {
        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public abstract string[] BatchCommand { get; }

        public Guid Category => Guid.Empty;

        public abstract string Name { get; }

        public string Description => Name;

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        /// <summary>Enabled while the primary project has an active application.</summary>
        public bool Enabled => SystemInstances.Engine.Projects.PrimaryProject?.ActiveApplication is Guid application && application != Guid.Empty;

        public bool IsVisible(bool bContextMenu) => true;

        public string[] CreateBatchArguments() => new string[0];

        public string[] CreateBatchArguments(bool bInvokedByContextMenu) => CreateBatchArguments();

        public void ExecuteBatch(string[] arguments)
        {
            string given = arguments?.FirstOrDefault(a => a.StartsWith("--applicationGuid=") || a.StartsWith("application=") || Guid.TryParse(a, out Guid _));
            Guid application = given == null ? SystemInstances.Engine.Projects.PrimaryProject?.ActiveApplication ?? Guid.Empty : Guid.Parse(given.Substring(given.IndexOf('=') + 1));
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null || application == Guid.Empty || !SystemInstances.ObjectMgr.ExistsObject(project.Handle, application))
                throw new BatchExecutionException(BatchCommand, "no application");
            Run(application, arguments ?? new string[0]);
        }

        /// <summary>Does the command on the application.</summary>
        protected abstract void Run(Guid application, string[] arguments);
    }
}
