/*
 * Base for diff nodes that are tied to one hierarchical properties entry. It holds that entry so
 * that subclasses can read its data and its id, which is the key used to find the matching entry
 * in another registry.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.ProjectCompare;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// Base class for nodes that carry an <see cref="IHierarchicalPropertiesNodeBase"/>.
    /// </summary>
    internal abstract class HierarchicalPropertyRelatedNode : DiffNodeBase, IDiffGenericListMemberNode
    {
        /// <summary>
        /// Starts at -1 until it is set from outside through the public setter.
        /// </summary>
        public int VirtualIndex { get; set; } = -1;

        private readonly IHierarchicalPropertiesNodeBase _hierarchicalPropertyNode;

        protected HierarchicalPropertyRelatedNode(HierarchicalPropertiesDiffContentProvider provider,
            IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider)
        {
            // A null entry is rejected, so RelatedNode never returns null to subclasses.
            Guard.NotNull(hierarchicalPropertiesNode, nameof(hierarchicalPropertiesNode));
            _hierarchicalPropertyNode = hierarchicalPropertiesNode;
        }

        internal IHierarchicalPropertiesNodeBase RelatedNode
        {
            get
            {
                return _hierarchicalPropertyNode;
            }
        }
    }
}
