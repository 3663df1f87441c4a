/*
 * Represents a property, standard property or description entry as a diff node whose children are
 * labelled columns. Each column is a HierarchicalPropertySettingsNode that holds one editable leaf
 * for a single field of the entry. The constructor adds eight columns for a property entry and
 * two, value and description id, for a description entry; any other entry gets none. Flat
 * comparison pairs the columns by position and compares their leaves. GetString resolves a display
 * name, localized for standard properties. Assigning replaces the whole data entry of the entry
 * with the same id in the target registry.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Controls.Controls;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.ProjectCompare;
    using _3S.ElreVia.VisualElem;
    using _3S.ElreVia.VisualObject;
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Wraps the <see cref="IHierarchicalPropertyNode"/> object and provides diff-functionality for it.
    /// </summary>
    internal class PropertyDiffNode : ModifiableNode
    {
        internal PropertyDiffNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
            // This assert exists only in debug builds; release builds accept any entry and simply
            // add no columns for other kinds.
            System.Diagnostics.Debug.Assert(hierarchicalPropertiesNode is IHierarchicalPropertyNode
                || hierarchicalPropertiesNode is IHierarchicalStandardPropertyNode
                || hierarchicalPropertiesNode is IHierarchicalDescriptionNode);

            // The property check comes first, so an entry that passes it always gets the full
            // eight-column set.
            if (hierarchicalPropertiesNode is IHierarchicalPropertyNode)
            {
                AddPropertyCategoryNodes(provider, hierarchicalPropertiesNode);
            }
            else if (hierarchicalPropertiesNode is IHierarchicalDescriptionNode)
            {
                AddDescriptionCategoryNodes(provider, hierarchicalPropertiesNode);
            }
        }

        public override object Value
        {
            get
            {
                // The value is the whole data entry object, so assigning it replaces every field
                // at once.
                return RelatedNode.DataEntry;
            }
        }
        /// <summary>
        /// Flat edit ideally won't work with these nodes because the code that copies the visible nodes assumes that all
        /// categories are available in a property node. That's not the case for trend nodes, which don't comprise all
        /// categories.
        /// No flat edit works by returning false, because the sub nodes will then be compared themselves (and the difference
        /// will be found). This behavior is copied from PropertyNode.
        /// </summary> 
        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // Different column counts end the comparison; for example, eight property columns
            // against two description columns make the nodes unequal.
            if (ChildNodes.Count != other.ChildNodes.Count)
            {
                return false;
            }

            PropertyDiffNode node = other as PropertyDiffNode;
            if (node == null)
            {
                return false;
            }

            // Standard properties must also have identical raw names, compared case-sensitively,
            // before any columns are looked at.
            if (RelatedNode is IHierarchicalStandardPropertyNode
                && !string.Equals(RelatedNode.DataEntry.Name, node.RelatedNode.DataEntry.Name, StringComparison.Ordinal))
            {
                return false;
            }

            // Columns are paired by position, which only works because both sides were built in
            // the same column order.
            for (int i = 0; i < ChildNodes.Count; ++i)
            {
                DiffNodeBase childThis = ChildNodes[i] as DiffNodeBase;
                DiffNodeBase childOther = node.ChildNodes[i] as DiffNodeBase;
                if (childThis == null || childOther == null)
                {
                    return false;
                }

                // Each column normally holds one leaf, and the leaves' own EqualsFlat decides the
                // result.
                if (childThis.ChildNodes.Count != childOther.ChildNodes.Count)
                {
                    return false;
                }

                for (int j = 0; j < childThis.ChildNodes.Count; ++j)
                {
                    // For example, Value leaves showing "TRUE" and "FALSE" make the whole property
                    // unequal.
                    if (!childThis.ChildNodes[j].EqualsFlat(childOther.ChildNodes[j]))
                    {
                        return false;
                    }
                }
            }

            // Reached only when every paired leaf matched, which includes the case of no columns
            // at all.
            return true;
        }

        public override string GetString()
        {
            if (RelatedNode is IHierarchicalStandardPropertyNode)
            {
                ILocalizedPropertiesHelper localizedPropertiesHelper = APEnvironment.CreateLocalizedPropertiesHelper();

                string resultName = String.Empty;
                string cat;
                // The frame property node is found by the stored name; the category output is not
                // used afterwards.
                ITypeNode node = HierarchicalStandardPropertiesUtils.FindStandardFramePropertyNode(RelatedNode.DataEntry.Name, out cat, false);
                if (node != null)
                {
                    // The localized name of the visible node becomes the display text.
                    resultName = localizedPropertiesHelper.GetNameFromVisibleNode(node);
                }
                else if (RelatedNode.DataEntry.Name == "m_pInputHandler")
                {
                    // This name has no frame property node and is shown with the localized input
                    // configuration label; any other unknown name gives an empty string.
                    resultName = localizedPropertiesHelper.InputConfiguration;
                }

                return resultName;
            }

            // Other entries show their stored name, and a null name becomes an empty string.
            return RelatedNode.DataEntry.Name ?? "";
        }

        protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value)
        {
            // The value must be a data entry, or the cast throws.
            node.DataEntry = (IHierarchicalPropertiesDataEntry)value;
        }

        private void AddCategorizedNode(string category, HierarchicalPropertyRelatedNode nodeContent)
        {
            // Each call wraps one leaf in a new labelled grouping node and appends it, so the call
            // order below sets the column order that EqualsFlat depends on.
            HierarchicalPropertySettingsNode categorySettingsNode = new HierarchicalPropertySettingsNode(_provider, category);
            categorySettingsNode.AddChild(nodeContent);
            AddChild(categorySettingsNode);
        }

        private void AddDescriptionCategoryNodes(HierarchicalPropertiesDiffContentProvider provider,
            IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
        {
            // A description entry has only these two columns, in this order.
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_Value, new ValueNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_DescriptionID, new DescriptionIdNode(provider, hierarchicalPropertiesNode));
        }

        private void AddPropertyCategoryNodes(HierarchicalPropertiesDiffContentProvider provider,
            IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
        {
            // The eight property columns: the order here is the order that positional comparison
            // uses.
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_Property, new NameNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_Value, new ValueNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_VariableType, new VariableTypeNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_TextID, new TextIdNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_DescriptionID, new DescriptionIdNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_EditorType, new EditorTypeNode(provider, hierarchicalPropertiesNode));
            // scrum-41160: diff of variables
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_Variable, new VariableNode(provider, hierarchicalPropertiesNode));
            AddCategorizedNode(Strings.HierarchicalPropertiesColumn_MappingType, new MappingTypeNode(provider, hierarchicalPropertiesNode));
        }

        // for tests
        internal IDiffGenericNode GetChildByCategory(string category)
        {
            // Returns the single leaf of the first column whose label matches ignoring case, or
            // null if no column has that label; a description entry asked for the variable type
            // column gives null.
            foreach (IDiffGenericNode node in ChildNodes)
            {
                HierarchicalPropertySettingsNode pcNode = node as HierarchicalPropertySettingsNode;
                if (pcNode != null && string.Equals(pcNode.Category, category, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Every column built above holds exactly one leaf.
                    System.Diagnostics.Debug.Assert(node.ChildNodes.Count == 1);
                    return node.ChildNodes[0];
                }
            }

            return null;
        }
    }
}
