// Stand-in for the host platform: an entry of a frame interface: its id, its data and its children (a copy
// is its Clone, with copies of data and children).
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    public abstract class HierarchicalPropertiesNode : GenericObject2, IHierarchicalPropertiesNodeBase
    {
        [DefaultSerialization("Id")]
        private long _lId = -1;

        [DefaultSerialization("DataEntry")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private HierarchicalPropertiesDataEntry _dataEntry = new HierarchicalPropertiesDataEntry();

        [DefaultSerialization("Children")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private List<HierarchicalPropertiesNode> _children = new List<HierarchicalPropertiesNode>();

        public long Id
        {
            get => _lId;
            internal set => _lId = value;
        }

        public IHierarchicalPropertiesDataEntry DataEntry
        {
            get => _dataEntry;
            set => _dataEntry = (HierarchicalPropertiesDataEntry)value;
        }

        public IEnumerable<IHierarchicalPropertiesNodeBase> Children => _children;

        internal List<HierarchicalPropertiesNode> ChildList => _children;
    }
}
