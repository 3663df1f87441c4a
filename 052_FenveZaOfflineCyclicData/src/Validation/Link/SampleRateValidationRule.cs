/*
 * Checks the sample period of each publishing link against its parent device's capabilities,
 * choosing the non-synchronous or synchronous limits by link type. Each check throws on failure,
 * so the first failing check ends the run and the later checks are skipped. All three checks give
 * the same message.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.Validation.Link
{
    [TypeGuid("{08B3C4EA-2ADE-4272-AF5F-84CB2E2BA109}")]
    internal class SampleRateValidationRule : RuleLinkBase
    {
        /// <summary>
        /// Gets the name of the rule.
        /// </summary>
        public override string Name => "Publisher Sample Period Validation";

        /// <summary>
        /// Gets a description for the rule.
        /// </summary>
        public override string Description => "Sample rate check that all publishing device links are valid.";

        public override void Run(IEnumerable<ICyclicLink> links, ICyclicLink link)
        {
            if (link.LinkDirection == LinkDirection.Publish)
            {
                CheckLinkSamplePeriod(link);
            }
        }

        private void CheckLinkSamplePeriod(ICyclicLink link)
        {
            var device = FrameworkObjectHelper.GetParentToRead<ILinkDevice>(link);
                
            var linkCapabilities = (link.LinkType == LinkType.NonSynchronous)
                ? device.DeviceCapabilities.NonSyncCapabilities
                : device.DeviceCapabilities.SyncCapabilities;

            // The range is inclusive: a period equal to MinSamplePeriod or MaxSamplePeriod passes.
            if (link.SamplePeriod > linkCapabilities.MaxSamplePeriod
                || link.SamplePeriod < linkCapabilities.MinSamplePeriod)
            {
                this.RaiseFailureException("{0} link {1} has an invalid sample period.", device.MetaObject.Name, link.LinkName);
            }    
            
            // The period must be a whole multiple of the device's motion engine cycle time. With a
            // cycle time of 250, a period of 1500 passes and 1600 fails.
            if (link.SamplePeriod%device.DeviceCapabilities.MotionEngineCycleTime != 0)
            {
                this.RaiseFailureException("{0} link {1} has an invalid sample period.", device.MetaObject.Name, link.LinkName);
            }            

            // Non-synchronous links must also use a multiple of 1000, so 1500 passes the cycle
            // check above but fails here.
            if (link.LinkType == LinkType.NonSynchronous && link.SamplePeriod%1000 != 0)
            {
                this.RaiseFailureException("{0} link {1} has an invalid sample period.", device.MetaObject.Name, link.LinkName);
            }            
        }
    }
}
