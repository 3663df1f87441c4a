/*
 * Wraps a section. When a cyclic link is removed from the project, the section drops that link's
 * GUID from its ordered publisher list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Sections;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.OfflineCyclicData.Objects
{
    public class SectionObjectWrapper : FrameworkObjectWrapper<ISection>
    {
        public SectionObjectWrapper(int handle, Guid objectguid) : base(handle, objectguid)
        {
        }

        protected override void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            base.OnObjectRemoved(sender, e);

            // The read copy is checked first, so the write copy is requested only when the GUID is
            // actually present.
            if (e.MetaObject.Object is ICyclicLink && ReadObject.OrderedPublisherLinkGuids.Contains(e.MetaObject.ObjectGuid))
            {
                WriteObject.OrderedPublisherLinkGuids.Remove(e.MetaObject.ObjectGuid);
            }
        }
    }
}
