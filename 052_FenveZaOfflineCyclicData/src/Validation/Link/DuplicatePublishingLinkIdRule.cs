/*
 * Fails a publishing link when another active publishing link carries the same LinkId and is a
 * different object by ObjectGuid. The failure is thrown as a ValidationRuleFailedException at the
 * default Error severity.
 */
using _3S.ElreVia.Core.Components;
using FenveZa.OfflineCyclicData.Links;
using System.Collections.Generic;
using System.Linq;
using FenveZa.OfflineCyclicData.Properties;

namespace FenveZa.OfflineCyclicData.Validation.Link
{
    [TypeGuid("{08295E62-68A4-40C4-9D3B-A0716736FB45}")]
    internal class DuplicatePublishingLinkIdRule : RuleLinkBase
    {
        public override void Run(IEnumerable<ICyclicLink> links, ICyclicLink link)
        {
            if (link.LinkDirection == LinkDirection.Publish)
            {
                // The checked link itself need not be active. Each link of a clashing pair is
                // checked in turn, so both links report the failure.
                if (links
                    .Where(l => l.Active && l.LinkDirection == LinkDirection.Publish
                    && l.LinkId == link.LinkId && l.MetaObject.ObjectGuid != link.MetaObject.ObjectGuid)
                    .Any())
                {
                    this.RaiseFailureException(Resources.DuplicatePublishingLinkIdRule_Failure_Format, link.LinkName, link.LinkId);
                }
            }
        }

        public override string Name
        {
            get { return Resources.DuplicatePublishingLinkIdRule_Name; }
        }

        public override string Description
        {
            get { return Resources.DuplicatePublishingLinkIdRule_Name; }
        }
    }
}
