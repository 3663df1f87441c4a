/*
 * Exposes an entry's text id as a modifiable diff leaf. It compares ids ignoring case and writes a
 * string back into the entry with the same id in the target registry.
 */
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Modifiable text id node.
    /// </summary>
    internal class TextIdNode : ModifiableNode
    {
        internal TextIdNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
        }

        public override object Value
        {
            get
            {
                return RelatedNode.DataEntry.TextId;
            }
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // Matches only another TextIdNode whose text is equal ignoring case.
            return other is TextIdNode && StrEq(other);
        }

        public override string GetString()
        {
            return RelatedNode.DataEntry.TextId;
        }

        protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value)
        {
            // A non-string value throws on the cast.
            node.DataEntry.TextId = (string)value;
        }
    }
}
