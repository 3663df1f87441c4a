/*
 * Flags devices whose link count and mapping load may be too high to run. For each device, the
 * links are split by direction, and only when one direction holds more than 8 links are those
 * links checked one by one. A link fails when it is non-synchronous, sampled below 2000, carries
 * more than 15 mappings and is not in Parameter mapping mode. A failing device raises a failure at
 * Information severity.
 */
using _3S.ElreVia.Core.Messages;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Sections;
using FenveZa.OfflineCyclicData.Utils;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.OfflineCyclicData.Validation.Section
{
    internal class AchievableConfigValidation : RuleSectionBase
    {
        /// <summary>
        /// Gets the name of the rule.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name
        {
            get { return "NetworkAchievable"; }
        }

        /// <summary>
        /// Gets a description for the rule.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public override string Description
        {
            get { return "Checks that each device can realisticly achive the requested configuration."; }
        }

        public AchievableConfigValidation()
        {
            this.FailSeverity = Severity.Information;
        }

        /// <summary>
        /// Logs an informational note for each fast non-synchronous link it sees, and returns false
        /// only for the overloaded case. Synchronous links and links sampled at 2000 or more always
        /// pass.
        /// </summary>
        public bool Run(ICyclicLink link)
        {

            bool pass = true;
            if (link.LinkType == Links.LinkType.NonSynchronous && link.SamplePeriod < 2000)
            {
                Msg.LogInfo(link.MetaObject.ObjectGuid, "IGNORE : Ooooo less than 2ms needed.... best check mappings");

                // Exactly 15 mappings passes; 16 mappings with a non-Parameter mapping mode fails.
                if (link.Mappings.Count() > 15)
                {
                    if (link.MappingMode == Links.Mappings.MappingMode.Parameter)
                    {
                        Msg.LogInfo(link.MetaObject.ObjectGuid, "IGNORE : lucky we are PLC registers so will make it....");
                    }
                    else
                    {
                        Msg.LogInfo(link.MetaObject.ObjectGuid, "IGNORE : AND more than 15 none PLC Register mappings, this could be tight folks....");
                        pass = false;
                    }
                }
            }

            return pass;
        }

        public void Run(ILinkDevice device, ISection section)
        {
            List<ICyclicLink> allLinks = CyclicLinkHelper.GetLinks(device).ToList();

            List<ICyclicLink> dataReceivingLinks = allLinks.Where(l => l.LinkDirection == LinkDirection.Subscribe).ToList();
            List<ICyclicLink> dataPublishingLinks = allLinks.Where(l => l.LinkDirection == LinkDirection.Publish).ToList();

            var pass = true;

            // With 8 or fewer receiving links, none of them is checked, however heavy their
            // mappings are.
            if (dataReceivingLinks.Count() > 8)
            {
                Msg.LogInfo(device.MetaObject.ObjectGuid, "IGNORE : Ooooo more than 8 receving links.... best do some checking");

                // Every link is checked even after one fails, so each link's informational notes
                // are logged.
                foreach (var link in dataReceivingLinks)
                {
                    if (!Run(link))
                    {
                        pass = false;
                    }
                }
            }

            if (dataPublishingLinks.Count() > 8)
            {
                Msg.LogInfo(device.MetaObject.ObjectGuid, "IGNORE : Ooooo more than 8 transmitting links.... best do some checking");
                foreach (var link in dataPublishingLinks)
                {
                    if (!Run(link))
                    {
                        pass = false;
                    }
                }
            }


            if (!pass)
            {
                // One failing link is enough to reach this point. For example, 9 receiving links
                // where one is non-synchronous at 1000 with 16 mappings in a non-Parameter mode.
                RaiseFailureException("The configuration requested may not run based on high resource usage. Please review the data and sample rates requested to see if this can be optimised.");
            }
        }

        /// <summary>
        /// RaiseFailureException throws, so the first failing device ends the loop and the
        /// remaining devices are not checked.
        /// </summary>
        public override void Run(IEnumerable<ILinkDevice> devices, ISection section)
        {
            foreach (ILinkDevice device in devices)
            {
                Run(device, section);
            }
        }
    }
}
