/*
 * Registers a device category for RTMoE IO couplers. It takes its integer ID from DeviceCategories
 * and sits under the parent category whose GUID comes from DeviceCategoryGuids. Its description
 * and both icons are null.
 */
using System;
using System.Drawing;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Identifiers;

namespace FenveZa.BririNia.Categories
{
    [TypeGuid("{587ED3BF-8DA8-4635-84D8-D8D518C7F89A}")]
    public class RTMoEIoCouplerCategory : IDeviceCategory
    {
        public int Category => DeviceCategories.Mcs.RTMoEIoCouplers;

        public string Description => null;

        public Icon LargeIcon => null;

        public string Name => "RTMoE IO Couplers";

        public Guid ParentDeviceCategory => DeviceCategoryGuids.Mcs.RTMoECategory;

        public Icon SmallIcon => null;
    }
}
