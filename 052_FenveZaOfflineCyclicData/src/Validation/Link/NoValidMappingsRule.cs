/*
 * Warns when an active link has no usable mapping, meaning every mapping is of type Empty. The
 * message names the link's parent device.
 */
using _3S.ElreVia.Core.Components;
using FenveZa.OfflineCyclicData.Links.Mappings;
using System.Linq;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Properties;

namespace FenveZa.OfflineCyclicData.Validation.Link
{
    [TypeGuid("{3E804D50-8C8C-4DF6-8D62-44ADB5FB2533}")]
    internal class NoValidMappingsRule : RuleLinkBase
    {
        /// <summary>
        /// Gets the name of the rule.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public override string Name
        {
            get { return Resources.NoValidMappingsRule_Name; }
        }

        /// <summary>
        /// Gets a description for the rule.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public override string Description
        {
            get { return Resources.NoValidMappingsRule_Description; }
        }

        public NoValidMappingsRule()
        {
            // Lowers the failure severity from the base default of Error, so this rule reports a
            // warning.
            this.FailSeverity = _3S.ElreVia.Core.Messages.Severity.Warning;
        }

        public override void Run(System.Collections.Generic.IEnumerable<ICyclicLink> links, ICyclicLink link)
        {
            if (link.Active)
            {
                // All returns true for an empty sequence, so a link with no mappings at all fails
                // the same way as one whose mappings are all Empty.
                if (link.Mappings.All(m => m.Type == MappingType.Empty))
                {
                    ILinkDevice device = FrameworkObjectHelper.GetParentToRead<ILinkDevice>(link);

                    // When no readable parent device is found, no message is raised and the link
                    // passes.
                    if (device != null)
                    {
                        this.RaiseFailureException(Resources.NoValidMappingsRule_Failure_Format, device);
                    }
                }
            }
        }
    }
}
