/*
 * Exposes an entry's mapping type as a modifiable diff leaf. It compares mapping types by enum
 * value, displays them by member name, and writes the enum back into the entry with the same id in
 * the target registry.
 */
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Modifiable mapping type node.
    /// </summary>
    internal class MappingTypeNode : ModifiableNode
    {
        internal MappingTypeNode(HierarchicalPropertiesDiffContentProvider provider,
            IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
        }

        public override object Value
        {
            get
            {
                return RelatedNode.DataEntry.MappingType;
            }
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            MappingTypeNode node = other as MappingTypeNode;
            // Unlike the string-based leaves, this compares the unboxed enum values directly; any
            // node that is not a MappingTypeNode gives false.
            return node != null && (MappingType)node.Value == RelatedNode.DataEntry.MappingType;
        }

        public override string GetString()
        {
            // Enum.GetName gives the member name, or null for an undefined value.
            return System.Enum.GetName(typeof(MappingType), Value);
        }

        protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value)
        {
            // The value must be a MappingType, or the cast throws.
            node.DataEntry.MappingType = (MappingType)value;
        }
    }
}
