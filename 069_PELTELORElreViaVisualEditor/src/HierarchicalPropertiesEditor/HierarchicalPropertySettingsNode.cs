/*
 * Labels one column of a property in the diff tree. The node holds only a category string, and it
 * carries the column's leaf as a child added by its creator. Grouping nodes compare by that label,
 * ignoring case.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.ProjectCompare;
    using _3S.ElreVia.VisualObject;
    using System;

    /// <summary>
    /// Implements the category node of a property.
    /// </summary>
    internal class HierarchicalPropertySettingsNode : DiffNodeBase, IDiffGenericListMemberNode
    {
        public int VirtualIndex { get; set; } = -1;

        /// <summary>
        /// The category of the wrapped setting.
        /// </summary>
        private readonly string _category;

        internal HierarchicalPropertySettingsNode(HierarchicalPropertiesDiffContentProvider provider, string category)
            : base(provider)
        {
            // The label is stored as given and is used both for display and for comparison.
            _category = category;
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // The exact runtime types must match, and a null other node gives false.
            if (other == null || other.GetType() != this.GetType())
            {
                return false;
            }

            // Labels are compared ignoring case, so "Value" and "VALUE" count as the same column.
            return string.Equals(GetString(), other.GetString(), StringComparison.InvariantCultureIgnoreCase);
        }

        public override string GetString()
        {
            return _category;
        }

        internal string Category
        {
            get
            {
                return _category;
            }
        }
    }
}
