/*
 * Exposes an entry's editor type as a modifiable diff leaf. It compares editor types by their enum
 * member names ignoring case, and it writes the enum back into the entry with the same id in the
 * target registry.
 */
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VisualObject;
using System;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Modifiable editor type node.
    /// </summary>
    internal class EditorTypeNode : ModifiableNode
    {
        internal EditorTypeNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
        }

        public override object Value
        {
            get
            {
                return RelatedNode.DataEntry.GenericValue.EditorType;
            }
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // The comparison goes through GetString, so two editor types count as equal when their
            // member names match.
            return other is EditorTypeNode && StrEq(other);
        }

        public override string GetString()
        {
            // Enum.GetName gives the member name, or null for a value that is not a defined
            // member.
            return Enum.GetName(typeof(EditorType), Value);
        }

        protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value)
        {
            // The value must be an EditorType, or the cast throws.
            node.DataEntry.GenericValue.EditorType = (EditorType)value;
        }
    }
}
