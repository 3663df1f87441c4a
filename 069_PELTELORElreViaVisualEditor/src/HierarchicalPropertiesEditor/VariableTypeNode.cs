/*
 * Exposes an entry's variable type, held as a string, as a modifiable diff leaf. It compares types
 * ignoring case and writes a string back into the entry with the same id in the target registry.
 */
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Modifiable variable type node.
    /// </summary>
    internal class VariableTypeNode : ModifiableNode
    {
        internal VariableTypeNode(HierarchicalPropertiesDiffContentProvider provider,
            IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
        }

        public override object Value
        {
            get
            {
                return RelatedNode.DataEntry.VariableType;
            }
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // Matches only another VariableTypeNode whose text is equal ignoring case.
            return other is VariableTypeNode && StrEq(other);
        }

        public override string GetString()
        {
            return RelatedNode.DataEntry.VariableType;
        }

        protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value)
        {
            // A non-string value throws on the cast.
            node.DataEntry.VariableType = (string)value;
        }
    }
}
