/*
 * Warns when several receiving links of one device write the same slot, menu and parameter. Run
 * indexes every non-empty, non-null mapping of each non-publishing link in a tree that leads from
 * slot to menu to parameter and ends in a list of link ids. It logs a message whenever a mapping
 * target is already present, and the rule's own severity is a warning.
 */
using System.Collections.Generic;
using System.Linq;

using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Utils;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;

namespace FenveZa.OfflineCyclicData.Validation.Device
{
    [TypeGuid("{A43009F4-7C91-4436-A20C-B8BC87AC3D32}")]
    internal class DuplicateMappingItemsRule : RuleDeviceBase
    {

        public override void Run(IEnumerable<ILinkDevice> devices, ILinkDevice device)
        {
            // Maps slot, then menu, then parameter to the ids of the links writing that target, in
            // the order they were seen.
            var paramMap = new Dictionary<int, Dictionary<int, Dictionary<int, List<int>>>>();

            foreach (var link in device.GetLinks())
            {
                // Only devices whose download mode is Sml are checked; for any other device
                // nothing is recorded.
                if (link.LinkDirection != LinkDirection.Publish && device.DeviceCapabilities.DownloadMode == DownloadMode.Sml)
                {
                    foreach (var mapping in link.Mappings)
                    {
                        if (mapping.Type != MappingType.Empty && !mapping.IsNullMapping)
                        {
                            if (!paramMap.ContainsKey(mapping.Slot))
                            {
                                paramMap.Add(mapping.Slot, new Dictionary<int, Dictionary<int, List<int>>>());
                            }

                            var menuMap = paramMap[mapping.Slot];

                            if (!menuMap.ContainsKey(mapping.Menu))
                            {
                                menuMap.Add(mapping.Menu, new Dictionary<int, List<int>>());
                            }

                            var links = menuMap[mapping.Menu];

                            if (links.ContainsKey(mapping.Param))
                            {
                                // Each repeat is paired with the last recorded writer: links 3, 7
                                // and 9 writing S1.M2.P4 give one warning for 7 with 3 and one for
                                // 9 with 7. The message is logged directly rather than raised as a
                                // failure.
                                Msg.LogWarning(link.MetaObject.ObjectGuid, "Receiving link {0} and {1} are both writting to S{2}.M{3}.P{4}. This could cause issues when using the data.", link.LinkId, links[mapping.Param].Last(), mapping.Slot, mapping.Menu, mapping.Param);
                                links[mapping.Param].Add(link.LinkId);
                            }
                            else
                            {
                                links.Add(mapping.Param, new List<int> {link.LinkId});
                            }
                        }
                    }
                }
            }
        }

        public override string Name => "Duplicate parameter mapping";

        public override string Description => "Duplicate parameter mapping";

        public DuplicateMappingItemsRule()
        {
            FailSeverity = Severity.Warning;
        }
    }
}
