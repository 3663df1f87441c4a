using System.Collections.Generic;
using System.Linq;
using FenveZa.OfflineCyclicData.Controls.Links.ViewModel;

namespace FenveZa.OfflineCyclicData.ViewModel.Tooltips
{
    /// <summary>
    /// Tooltip text of a link line while offline: the link's id, its publisher and subscribers.
    /// </summary>
    public class OfflineLinkLineTooltip : TooltipFrameItem
    {
        public OfflineLinkLineTooltip(LogicalLinkViewModel link)
        {
            Link = link;
        }

        public LogicalLinkViewModel Link { get; private set; }

        public override string ToString()
        {
            IEnumerable<string> subscribers = Link.Subscribers.Select(s => s.LinkableDevice?.DisplayName);
            return string.Format("Link {0}: {1} to {2}", Link.LinkId, Link.Publisher?.LinkableDevice?.DisplayName, string.Join(", ", subscribers));
        }
    }

    /// <summary>
    /// Tooltip of a link line while monitoring: the link's errors, or that it runs without any.
    /// </summary>
    public class OnlineLinkMonitorOnlyTooltip : TooltipFrame
    {
        public OnlineLinkMonitorOnlyTooltip(LogicalLinkViewModel link)
            : base(new GeneralFooterText(link.Errors.Count > 0 ? string.Join("\n", link.Errors) : string.Format("Link {0}: {1}", link.LinkId, link.OverallState)))
        {
        }
    }

    /// <summary>
    /// Tooltip of a device's connection point: the device's name.
    /// </summary>
    public class DeviceCapabilitiesToolTip : TooltipFrameItem
    {
        public DeviceCapabilitiesToolTip(LinkableDeviceBase device)
        {
            Device = device;
        }

        public LinkableDeviceBase Device { get; private set; }

        public override string ToString()
        {
            return Device.LinkableDevice?.DisplayName ?? string.Empty;
        }
    }
}
