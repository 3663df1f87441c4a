using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.ApplicationObject;
// using _3S.ElreVia.Compiler; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ImplementationObject;
// using _3S.ElreVia.ObjectsWin.Features; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.TargetSettings; (not in the host stand-in; nothing of it is used)
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots
{
    /// <summary>
    /// Extension methods that hand slot-number lookups to a helper component created on first use.
    /// </summary>
    public static class SlotNumberHelperEx
    {
        private static ISlotNumberHelper _helper;
        private static ISlotNumberHelper Helper
        {
            // return Object method will not return null but will thrown an exception.
            get { return _helper ?? (_helper = ComponentManager.Singleton.CreateInstance<ISlotNumberHelper>(FenveZa.MachineControlStudio.Common.Guids.ObjectGuids.Mcs.SlotNumberHelper)); }
        }

        public static int SlotNumber(this IDeviceObject device)
        {
            return Helper.GetSlotNumber(device);
        }

        public static int SlotNumber(this IMetaObject meta)
        {
            return Helper.GetSlotNumber(meta);
        }
    }
}
