using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Devices.Editors
{
    /// <summary>The communication page the user works on, and what the page shows of a device type.</summary>
    internal static class CommPageHelper
    {
        /// <summary>The communication page on the front tab of the editor view in front (null: none).</summary>
        public static CommunicationPage GetComPage() =>
            (SystemInstances.Engine.Frame?.EditorViewInFront?.Editor as IEditorFrameBase)?.GetActiveEditorPage() as CommunicationPage;

        /// <summary>The number of option slots of the device type (its parent connectors; 0: not installed).</summary>
        public static int GetNumberOfSlots(long lTargetId, long lTargetType)
        {
            string stId = string.Format("{0:X4} {1:X4}", (lTargetId >> 16) & 0xFFFF, lTargetId & 0xFFFF);
            IDeviceDescription description = CoreHelper.GetSystemInstance<IDeviceRepository>().GetAllDevices()
                .FirstOrDefault(d => d.DeviceIdentification.Type == lTargetType && string.Equals(d.DeviceIdentification.Id, stId, StringComparison.OrdinalIgnoreCase));
            return description?.Connectors.Count(c => c.ConnectorRole == ConnectorRole.Parent) ?? 0;
        }
    }
}
