namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.ProjectCompare;
    using _3S.ElreVia.VisualObject;
    using System;

    /// <summary>
    /// Base class for nodes that can be modified using the GUI (the leaves in the diff tree).
    /// </summary>
    internal abstract class ModifiableNode : HierarchicalPropertyRelatedNode, IDiffGenericNodeWithSimpleValue
    {
        public abstract object Value
        {
            get;
        }

        protected abstract void AssignValue(IHierarchicalPropertiesNodeBase node, object value);

        protected ModifiableNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
        }

        // Object reference may be a different one than RelatedNode, which is the other registry.
        public void AssignValue(IObject modifiableObject, object value)
        {
            // The entry is found by id in the target registry, so ids must match across both sides
            // for the value to reach the right node.
            IHierarchicalProperties newRegistry = _provider.GetHierarchicalProperties(modifiableObject);
            IHierarchicalPropertiesNodeBase newNode = newRegistry.GetEntry(RelatedNode.Id);
            AssignValue(newNode, value);
        }

        protected bool StrEq(IDiffGenericNode other)
        {
            // Leaf comparison ignores case: "True" and "TRUE" count as equal.
            return string.Equals(GetString(), other.GetString(), StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
