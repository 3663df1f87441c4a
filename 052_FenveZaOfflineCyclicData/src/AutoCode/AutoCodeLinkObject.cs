/*
 * Pairs a cyclic link with the list group it was sorted into and, for coupler IO links, the
 * coupler's GUID; the other properties read straight through to the link.
 */
namespace FenveZa.OfflineCyclicData.AutoCode
{
    using System;
    using FenveZa.OfflineCyclicData.Links;
    using FenveZa.OfflineCyclicData.Links.Mappings;

    public class AutoCodeLinkObject
    {
        #region Constructors and Destructors

        public AutoCodeLinkObject(ICyclicLink link, AutoCodeLinkType linkGvlType)
            : this(link, linkGvlType, Guid.Empty)
        {
        }

        /// <summary>
        /// CouplerGuid stays Guid.Empty when the object is built through the two-argument
        /// constructor, as IN and OUT entries are.
        /// </summary>
        public AutoCodeLinkObject(ICyclicLink link, AutoCodeLinkType linkGvlType, Guid couplerGuid)
        {
            this.CouplerGuid = couplerGuid;
            this.Link        = link;
            this.LinkType    = linkGvlType;
        }

        #endregion

        #region Properties

        public Guid CouplerGuid { get; }

        public int Id => this.Link.LinkId;

        public ICyclicLink Link { get; }

        public LinkDirection LinkDirection => this.Link.LinkDirection;

        public AutoCodeLinkType LinkType { get; }

        public MappingMode MappingMode => this.Link.MappingMode;

        public string Name => this.Link.LinkName;

        #endregion
    }
}
