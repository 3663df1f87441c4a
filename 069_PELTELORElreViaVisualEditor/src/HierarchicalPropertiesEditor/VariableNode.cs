/*
 * Exposes an entry's variable name as a modifiable diff leaf. It compares names ignoring case and
 * writes a string back into the entry with the same id in the target registry.
 */
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Modifiable variable name node.
    /// </summary>
    internal class VariableNode : ModifiableNode
    {
        internal VariableNode(HierarchicalPropertiesDiffContentProvider provider,
            IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
        }

        public override object Value
        {
            get
            {
                return RelatedNode.DataEntry.Variable;
            }
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // Matches only another VariableNode whose name is equal ignoring case.
            return other is VariableNode && StrEq(other);
        }

        public override string GetString()
        {
            return RelatedNode.DataEntry.Variable;
        }

        protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value)
        {
            // A non-string value throws on the cast.
            node.DataEntry.Variable = (string)value;
        }
    }
}
