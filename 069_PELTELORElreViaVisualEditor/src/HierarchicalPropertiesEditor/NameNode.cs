/*
 * Exposes an entry's name as a modifiable diff leaf. It compares names ignoring case and writes a
 * string back into the entry with the same id in the target registry.
 */
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Modifiable name node.
    /// </summary>
    internal class NameNode : ModifiableNode
    {
        internal NameNode(HierarchicalPropertiesDiffContentProvider provider,
            IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
        }

        public override object Value
        {
            get
            {
                return RelatedNode.DataEntry.Name;
            }
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // Matches only another NameNode whose name is equal ignoring case.
            return other is NameNode && StrEq(other);
        }

        public override string GetString()
        {
            return RelatedNode.DataEntry.Name;
        }

        protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value)
        {
            // A non-string value throws on the cast.
            node.DataEntry.Name = (string)value;
        }
    }
}
