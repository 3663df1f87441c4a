/*
 * Warns when a device's synchronous links sample less often than its fastest non-synchronous link,
 * comparing the shortest sample period of each kind.
 */
using System.Collections.Generic;
using System.Linq;

using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Utils;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;

namespace FenveZa.OfflineCyclicData.Validation.Device
{
    [TypeGuid("{0F9F7914-58E1-4DE9-8DF0-BBFCBF8349BC}")]
    internal class SyncFasterThanCyclicValidationRule : RuleDeviceBase
    {
        public SyncFasterThanCyclicValidationRule()
        {
            // This rule reports at warning severity.
            FailSeverity = Severity.Warning;
        }

        public override string Name => "Sync Rate Faster Than Cyclic";

        public override string Description => "Sync Rate Faster Than Cyclic";

        public override void Run(IEnumerable<ILinkDevice> devices, ILinkDevice device)
        {
            List<ICyclicLink> syncLinks = device.GetLinks().Where(l => l.LinkType == LinkType.Synchronous).ToList();

            // The check needs at least one synchronous and one non-synchronous link; links of any
            // other type are ignored.
            if (syncLinks.Any())
            {
                long fastestRefreshRate = syncLinks.Min(l => l.SamplePeriod);

                List<ICyclicLink> standardCyclicLinks = device.GetLinks().Where(l => l.LinkType == LinkType.NonSynchronous).ToList();

                if (standardCyclicLinks.Any())
                {
                    // Both values are minimum periods, so the shortest period of each kind is
                    // compared. For example, sync periods 4 and 8 against non-sync periods 2 and
                    // 10 give 4 > 2 and a warning.
                    long slowestRefreshRate = standardCyclicLinks.Min(l => l.SamplePeriod);

                    if (fastestRefreshRate > slowestRefreshRate)
                    {
                        RaiseFailureException("{0} contains a configuration where synchronized data is running slower than standard cyclic data. This can result in task starvation if the MCi postion task is heavily loaded.", device.FullDevicePathName);
                    }
                }
            }
        }
    }
}
