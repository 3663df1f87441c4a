/*
 * Declares the device category for real-time motion over ethernet devices, placed under a parent
 * category given by a fixed GUID literal.
 */
using System;
using System.Drawing;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using FenveZa.MachineControlStudio.Common.Identifiers;

namespace FenveZa.BririNia.Categories
{
    [TypeGuid("{23598D1F-9B5B-4BCE-BA6C-5E0FC2F973A9}")]
    public class RtEthernetDevicesCategory : IDeviceCategory
    {
        public int Category => DeviceCategories.Mcs.RtEthernetDevices;

        public string Description => "Real-time motion over ethernet devices";

        /// <summary>
        /// Both sizes show the same image, because the large icon simply returns SmallIcon, which
        /// converts the resource bitmap on every read.
        /// </summary>
        public Icon LargeIcon => SmallIcon;

        public string Name => "Devices";

        public Guid ParentDeviceCategory => new Guid("{311218F3-D0F1-4346-B236-86A81902E874}");

        public Icon SmallIcon => Properties.Resources.CategoryIcon.ToIcon();
    }
}
