/*
 * Serves as the invisible top of a hierarchical properties diff tree, a list node whose members
 * are the top-level entries. It always reports flat inequality, so the comparison descends into
 * its children. It refuses to produce display text. It forwards list insertions and deletions to
 * BaseListNode with parent id -1, which selects the registry's top-level entry list.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.ProjectCompare;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Implements editing the root nodes of the list.
    /// </summary>
    internal class SentinelDiffNode : DiffNodeBase, IDiffGenericListNode, IDiffGenericListComparisonDisableOpposeChanges
    {
        private readonly BaseListNode _listNodeHelper;

        internal SentinelDiffNode(HierarchicalPropertiesDiffContentProvider provider)
            : base(provider)
        {
            _listNodeHelper = new BaseListNode(this, provider);
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            // This node is just a container. Always recurse into children.
            return false;
        }

        public override string GetString()
        {
            // This node is never meant to be shown, so asking it for display text throws.
            throw new InvalidOperationException("SentinelDiffNode must not be used for displaying to the user");
        }

        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            // -1 tells the helper to rebuild the registry's top-level entries rather than a
            // category's children.
            _listNodeHelper.InsertAndDeleteFromList(_provider.GetHierarchicalProperties(obj), -1, insertions, deletions);
        }
    }
}
