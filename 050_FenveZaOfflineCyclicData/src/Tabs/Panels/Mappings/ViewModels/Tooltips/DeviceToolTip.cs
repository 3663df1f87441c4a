/*
 * Wraps an item built from a device in a tooltip frame; the item keeps nothing from the device, so
 * its text comes from the base item type.
 */
using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Devices;
using FenveZa.OfflineCyclicData.ViewModel.Tooltips;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Tooltips
{
    public class DeviceToolTip : TooltipFrame
    {
        public DeviceToolTip(DeviceViewModel device) : base(new DeviceToolTipItem(device))
        {
        }
    }

    public class DeviceToolTipItem : TooltipFrameItem
    {
        public DeviceToolTipItem(DeviceViewModel device)
        {
        }
    }
}
