/*
 * Derives a drive's custom menu number and default menu name from the slot fitted in the device
 * and from whether DeviceHelper reports the device or its parent as an elevator. GetFittedSlot
 * feeds both derivations. IsDefaultMenuName checks a name against a fixed set of default names.
 */
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.Elrevia.Plugins.CustomMenus.Helpers
{
    internal static class SlotHelper
    {
        internal static Slot GetFittedSlot(IDeviceObject device)
        {
            if (device.MetaObject == null) throw new System.Exception("The device passed in had no meta object");

            return (Slot)SlotNumberHelperEx.SlotNumber(device);
        }

        internal static int GetDriveCustomMenuNumber(IDeviceObject device)
        {
            Slot slotNumber = GetFittedSlot(device);
            // An elevator adds 20, a non-elevator with a fitted slot adds 24 and one with no slot
            // adds 30. For example, a slot whose value is 2 gives 26, or 22 on an elevator.
            int baseOffset = DeviceHelper.IsDeviceOrParentElevator(device) ? 20 : (slotNumber != Slot.None ? 24 : 30);
            return (int)slotNumber + baseOffset;
        }

        public static bool IsDefaultMenuName(this string name)
        {
            switch (name)
            {
                case "M25":
                case "M26":
                case "M27":
                case "M30":
                case "V":
                case "W":
                case "X":
                    return true;
                default:
                    return false;
            }
        }

        public static string GetDriveCustomMenuDefaultName(IDeviceObject device)
        {
            Slot slotNumber = GetFittedSlot(device);
            // With no slot fitted, M30 is returned before the elevator check is made.
            if (slotNumber == Slot.None)
            {
                return "M30";
            }
            int menuNumber = GetDriveCustomMenuNumber(device);
            bool isElevator = DeviceHelper.IsDeviceOrParentElevator(device);
            if (isElevator)
            {
                // Elevator menus 21, 22 and 23 are named V, W and X; every other case is named "M"
                // followed by the number.
                switch (menuNumber)
                {
                    case 21:
                        return "V";
                    case 22:
                        return "W";
                    case 23:
                        return "X";
                }
            }

            return $"M{menuNumber}";
        }
    }
}
