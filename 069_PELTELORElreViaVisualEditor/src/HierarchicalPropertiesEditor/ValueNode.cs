/*
 * Exposes an entry's generic value as a modifiable diff leaf. Its display string depends on
 * whether the value is a string and on the editor type, and that string is what flat comparison
 * uses, ignoring case. Assignment stores the raw value in the entry with the same id in the target
 * registry.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Controls.Controls;
    using _3S.ElreVia.ProjectCompare;
    using _3S.ElreVia.VisualObject;
    using System;
    using System.Drawing;

    /// <summary>
    /// Modifiable value node.
    /// </summary>
    internal class ValueNode : ModifiableNode
    {
        internal ValueNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
        }

        public override object Value
        {
            get
            {
                return RelatedNode.DataEntry.GenericValue.Value;
            }
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            return other is ValueNode && StrEq(other);
        }

        public override string GetString()
        {
            // String values are returned as they are, whatever the editor type.
            if (RelatedNode.DataEntry.GenericValue.ValueIsString)
            {
                return (string)Value;
            }
            else if (RelatedNode.DataEntry.GenericValue.EditorType == EditorType.Boolean)
            {
                // Booleans become "TRUE" or "FALSE", so two booleans compare equal exactly when
                // their values are equal.
                return (bool)Value ? "TRUE" : "FALSE";
            }
            else if (RelatedNode.DataEntry.GenericValue.EditorType == EditorType.Color)
            {
                // A Color shows its ToString text.
                if (Value is Color col)
                {
                    return col.ToString();
                }
                // A named color stored as an object array shows its canonical name.
                if (NamedColorHelper.IsNamedColor(Value))
                {
                    return NamedColorHelper.GetCanonicalName(((object[])Value));
                }
                // Any other color value shows black's text, so unrecognised color values compare
                // equal to each other and to black.
                return Color.Black.ToString();
            }
            else if (RelatedNode.DataEntry.GenericValue.EditorType == EditorType.Variable)
            {
                // Variable values use their ToString text.
                return Value.ToString();
            }

            // Any other editor type throws, so both GetString and EqualsFlat fail for such values.
            throw new NotSupportedException("Unexpected type!");
        }

        protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value)
        {
            // The value is stored as given, with no conversion or type check.
            node.DataEntry.GenericValue.Value = value;
        }
    }
}
