/*
 * Exposes an entry's description id as a modifiable diff leaf. It reads the id from the entry's
 * data, compares ids as strings ignoring case, and writes a string back into the entry with the
 * same id in the target registry.
 */
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Modifiable description id node.
    /// </summary>
    internal class DescriptionIdNode : ModifiableNode
    {
        internal DescriptionIdNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
        }

        public override object Value
        {
            get
            {
                return RelatedNode.DataEntry.DescriptionId;
            }
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // Matches only another DescriptionIdNode whose text is equal ignoring case.
            return other is DescriptionIdNode && StrEq(other);
        }

        public override string GetString()
        {
            return RelatedNode.DataEntry.DescriptionId;
        }

        protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value)
        {
            // A non-string value throws on the cast.
            node.DataEntry.DescriptionId = (string)value;
        }
    }
}
