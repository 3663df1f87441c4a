using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using _3S.ElreVia.Core.Online;
using System.Windows.Forms;
using FenveZa.ElreVia.Comms;
using FenveZa.Devices.Editors.Models;

namespace FenveZa.Devices.Editors
{
    class CommsDeviceHelper
    {
        /// <summary>
        /// Decides whether a device found on the network may receive a download of the project
        /// device.
        /// </summary>
        internal static bool IsAcceptableDownloadTarget(IDeviceObject projectdevice, DeviceNetworkNode selectedNode)
        {

            // in case the use presses ALT override permissions        
            if ((Control.ModifierKeys & Keys.Alt) != 0)
            {
                // Holding Alt accepts any target, even before the null checks below.
                return true;
            }

            if (projectdevice == null || selectedNode == null ) return false;

            // first check for guid matches (full match)
            FenveZa.ElreVia.Comms.DeviceId idProject = FenveZa.ElreVia.Comms.DeviceId.Parse(projectdevice.DeviceIdentification.Id);

            FenveZa.ElreVia.Comms.DeviceId idOnDevice =
                    new DeviceId((uint)selectedNode.DeviceDescription.Ident.Id);

            // Accepted at once when both the raw id and the device type match exactly.
            if (idProject.RawValue == idOnDevice.RawValue
                && projectdevice.DeviceIdentification.Type == selectedNode.DeviceDescription.Ident.Type)
            {
                return true;
            }
            else
            {
                // We also want the user to be able to overwrite firmwares from a different family,
                // this check will also allow the user to overwrite a different family firmware.
                DeviceIdAndType deviceOnBus = new DeviceIdAndType(
                    string.Format("{0:X4} {1:X4}", idOnDevice.VendorId, idOnDevice.TargetId), (int)selectedNode.TargetType,
                    CTProgramImageType.Application);
                // Otherwise both devices are compared as application images, with the network
                // device described by its vendor and target ids as two four-digit hex values and
                // its target type.
                return 
                    DeviceHelper.IsCompatibleDevices(
                            new DeviceIdAndType(idProject.ToString(), projectdevice.DeviceIdentification.Type,
                                CTProgramImageType.Application),
                            deviceOnBus);
            }

        }

    }
}
