// Stand-in for the host platform: "Multiple Download": in batch mode each application named by its
// device-prefixed name ("PLC.App") is logged in and downloaded, running with "start-all-apps", else
// stopped; the other download options ("online-change=never", "init-persistent-vars", …) change
// nothing on the stand-in's controller. A word that is neither an option nor an application throws.
using System;
using System.Drawing;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{fe09b175-5f71-413a-b5ed-253520184b64}")]
    public class MultipleDownloadCommand : IStandardCommand2
    {
        private static readonly string[] s_options = { "init-persistent-vars", "delete-old-apps", "start-all-apps", "do-not-release-forced-variables" };

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public string[] BatchCommand => new[] { "online", "multipledownload" };

        public Guid Category => Guid.Empty;

        public string Name => "Multiple Download";

        public string Description => Name;

        public string ToolTipText => Name;

        public Icon SmallIcon => null;

        public Icon LargeIcon => null;

        public bool Enabled => SystemInstances.Engine.Projects.PrimaryProject != null;

        public bool IsVisible(bool bContextMenu) => true;

        public string[] CreateBatchArguments() => new string[0];

        public string[] CreateBatchArguments(bool bInvokedByContextMenu) => CreateBatchArguments();

        public void ExecuteBatch(string[] arguments)
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject ?? throw new BatchExecutionException(BatchCommand, "no project");
            var applications = SystemInstances.ObjectMgr.GetAllObjects(project.Handle)
                .Where(g => typeof(IApplicationObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, g).ObjectType))
                .ToDictionary(g => DevicePrefixedName(project.Handle, g));
            var online = (OnlineManager)SystemInstances.OnlineMgr;
            ApplicationState state = arguments.Contains("start-all-apps") ? ApplicationState.Run : ApplicationState.Stop;
            foreach (string argument in arguments.Where(a => !a.Contains("=") && !s_options.Contains(a)))
            {
                if (!applications.TryGetValue(argument, out Guid application))
                    throw new BatchExecutionException(BatchCommand, "no application " + argument);
                online.Login(application, state);
                online.Download(application);
            }
        }

        /// <summary>The names of the devices and applications above the application and its own, joined by dots.</summary>
        private static string DevicePrefixedName(int handle, Guid objectGuid)
        {
            string name = null;
            for (Guid guid = objectGuid; guid != Guid.Empty; )
            {
                var stub = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, guid);
                if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType) || typeof(_3S.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(stub.ObjectType))
                    name = name == null ? stub.Name : stub.Name + "." + name;
                guid = stub.ParentObjectGuid;
            }
            return name;
        }
    }
}
