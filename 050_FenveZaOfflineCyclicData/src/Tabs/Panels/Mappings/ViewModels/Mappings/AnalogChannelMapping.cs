/*
 * Describes one 32-bit analog channel inside an AnalogChannel group. Dual-channel mappings can
 * never be selected by the user. Created publisher and subscriber mappings take the group's type
 * instead of this mapping's own. Its address reads "EasyModeMapping" when selected inside an
 * easy-mode group.
 */
using FenveZa.OfflineCyclicData.Links.Mappings;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings
{
    /// <summary>
    /// Mapping for analog channels.
    /// </summary>
    public sealed class AnalogChannelMapping : MappingBaseViewModel
    {
        /// <summary>
        /// Evaluates to null when the parent is not an AnalogChannel.
        /// </summary>
        private AnalogChannel Parent => base.Parent as AnalogChannel;

        public bool IsDualChannelMapping { get; }
        public AnalogChannelMapping(NamedObjectViewModel parent, string name, string type, MappingDirection direction)
            : base(parent, type, name)
        {
            MappingDirection = direction;
            Size = 32;
        }

        public AnalogChannelMapping(NamedObjectViewModel parent, string name, string type, MappingDirection direction, bool selectable, bool isDualChl, string description)
            : this(parent, name, type, direction)
        {
            IsSelectable = selectable;
            IsDualChannelMapping = isDualChl;
            Description = description;
        }

        public override bool CanSelect
        {
            // A dual-channel mapping stays unselectable whatever the base value is.
            get { return !IsDualChannelMapping && base.CanSelect; }
            set
            {
                base.CanSelect = value;
            }
        }

        public override string Address
        {
            // An unselected mapping falls through to the base, which shows dashes.
            get { return IsSelected && Parent.IsEasyModeMapping ? "EasyModeMapping" : base.Address; }
        }

        internal override void SetNewPublisherMapping(IMapping mapping)
        {
            // The base has already set the type to this mapping's own type and attached the
            // mapping. This step then replaces that type with the group's type on the same mapping
            // object.
            base.SetNewPublisherMapping(mapping);
            if (mapping != null)
            {
                mapping.IecObjectType = Parent.Type;
            }
        }

        internal override void SetNewSubscribererMapping(IMapping mapping)
        {
            base.SetNewSubscribererMapping(mapping);
            if (mapping != null)
            {
                // The base subscriber path sets no type at all, so this is the only place the type
                // is set.
                mapping.IecObjectType = Parent.Type;
            }
        }
    }
}
