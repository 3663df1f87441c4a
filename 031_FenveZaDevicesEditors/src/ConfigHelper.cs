using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceEditor;

namespace FenveZa.Devices.Editors
{
    /// <summary>Keeps what the editors show of a device's IP configuration in step with its address.</summary>
    internal static class ConfigHelper
    {
        /// <summary>The open editors of the object (other than device editors, whose pages follow the
        /// address themselves) read it again.</summary>
        public static void RefreshObjectIPConfig(Guid objectGuid)
        {
            IFrame frame = SystemInstances.Engine.Frame;
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            if (frame == null || project == null || !SystemInstances.ObjectMgr.ExistsObject(project.Handle, objectGuid))
                return;
            foreach (IEditorView view in frame.GetEditorViews(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, objectGuid)).Where(v => !(v is IDeviceEditorFrame)))
                view.Reload();
        }
    }
}
