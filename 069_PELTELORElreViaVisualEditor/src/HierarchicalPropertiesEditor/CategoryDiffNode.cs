/*
 * Represents a category entry of a hierarchical properties registry as a diff list node whose
 * members are its child categories and properties. The constructor walks the entry's children
 * once, making nested CategoryDiffNode instances for subcategories and PropertyDiffNode instances
 * for properties, so the whole subtree becomes diff nodes at construction. The category's name is
 * its compared and assignable value. List insertions and deletions go to BaseListNode with this
 * category's id as the parent.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.ProjectCompare;
    using _3S.ElreVia.VisualObject;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Implements <see cref="IDiffGenericListNode"/> for modifying the categories of a parameter/property.
    /// </summary>
    internal class CategoryDiffNode : ModifiableNode, IDiffGenericListNode
    {
        private readonly BaseListNode _listNodeHelper;

        internal CategoryDiffNode(HierarchicalPropertiesDiffContentProvider provider, IHierarchicalPropertiesNodeBase hierarchicalPropertiesNode)
            : base(provider, hierarchicalPropertiesNode)
        {
            // Only category entries are expected here; this check exists only in debug builds.
            System.Diagnostics.Debug.Assert(hierarchicalPropertiesNode is IHierarchicalRootNode);
            _listNodeHelper = new BaseListNode(this, provider);

            // Each child becomes a diff child in the order the registry lists it.
            foreach (IHierarchicalPropertiesNodeBase child in hierarchicalPropertiesNode.Children)
            {
                if (child is IHierarchicalRootNode)
                {
                    AddChild(new CategoryDiffNode(provider, child));
                }
                else if (child is IHierarchicalPropertyNode)
                {
                    AddChild(new PropertyDiffNode(provider, child));
                }
                else
                {
                    // Any other child kind aborts construction instead of leaving the subtree
                    // incomplete.
                    throw new NotSupportedException("Type not supported!");
                }
            }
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
            // Two categories match flatly when both are categories and their names are equal
            // ignoring case; for example "Layout" and "LAYOUT" match.
            return other is CategoryDiffNode && StrEq(other);
        }

        public override string GetString()
        {
            return RelatedNode.DataEntry.Name;
        }

        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            // The registry of the given object is looked up, and this category's id is passed as
            // the parent, so only this category's children in that registry are rebuilt.
            _listNodeHelper.InsertAndDeleteFromList(_provider.GetHierarchicalProperties(obj), RelatedNode.Id, insertions, deletions);
        }

        protected override void AssignValue(IHierarchicalPropertiesNodeBase node, object value)
        {
            // The value is cast to string, so a non-string value throws.
            node.DataEntry.Name = (string)value;
        }

        internal bool HasChildNodes()
        {
            // Returns true at the first category or property child; an empty category yields
            // false.
            foreach (IDiffGenericNode child in ChildNodes)
            {
                if (child is CategoryDiffNode || child is PropertyDiffNode)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
