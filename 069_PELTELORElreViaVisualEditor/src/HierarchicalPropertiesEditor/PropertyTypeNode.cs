/*
 * Exposes an entry's property update type as a modifiable diff leaf. It compares update types by
 * member name ignoring case and writes the enum back into the entry with the same id in the target
 * registry.
 */
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VisualObject;
using System;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Modifiable property type node.
    /// </summary>
    internal class PropertyTypeNode : ModifiableNode
    {
        internal PropertyTypeNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
        }

        public override object Value
        {
            get
            {
                return RelatedNode.DataEntry.PropertyType;
            }
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // The comparison goes through GetString, so equality means the member names match.
            return other is PropertyTypeNode && StrEq(other);
        }

        public override string GetString()
        {
            // Enum.GetName gives the member name, or null for an undefined value.
            return Enum.GetName(typeof(PropertyNodeUpdateType), Value);
        }

        protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value)
        {
            // The value must be a PropertyNodeUpdateType, or the cast throws.
            node.DataEntry.PropertyType = (PropertyNodeUpdateType)value;
        }
    }
}
