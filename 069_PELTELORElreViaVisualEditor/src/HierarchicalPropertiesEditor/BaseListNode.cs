/*
 * Applies the list insertions and deletions from a diff merge to a hierarchical properties
 * registry, either to its top-level entry list or to the children of one category entry.
 * InsertAndDeleteFromList wraps the target registry and parent id in a private adapter. It hands
 * that adapter, together with the owning list node, to the list-modification object obtained from
 * APEnvironment. The adapter rebuilds the whole child list from the resulting list it is given,
 * and it maps original list members to entries of its own registry by id. A parent id of -1
 * selects the top level; any other value is taken as the id of a category entry.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.ProjectCompare;
    using _3S.ElreVia.VisualObject;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Shared logic for the sentinel node and category nodes.
    /// </summary>
    internal class BaseListNode
    {
        // scrum-41160
        private readonly IDiffGenericListNode _listNode;

        // scrum-41160
        internal BaseListNode(IDiffGenericListNode listNode, HierarchicalPropertiesDiffContentProvider provider)
        {
            // The owning list node is handed on to every list-modification run, so the run knows
            // which diff list the insertions and deletions belong to.
            _listNode = listNode;
        }

        // Should be grouped in a base class (copied to CategoryDiffNode), but no multiple inheritance. Composition leads
        // to a lot of code bloat in HierarchicalPropertiesNode.
        // scrum-41160
        internal void InsertAndDeleteFromList(IHierarchicalProperties hierarchicalProperties, long lParentNodeId, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            // A new adapter is built on each call, so the registry and parent id it writes to come
            // from the caller every time, and the same helper can write into different objects'
            // registries.
            HierarchicalPropertiesModificationAdapter modificationAdapter
                = new HierarchicalPropertiesModificationAdapter(hierarchicalProperties, lParentNodeId);
            // The adapter is passed so that the computed result can be written back into the
            // registry through its two methods.
            APEnvironment.CreateDiffGenericListModification().ExecuteListModifications(modificationAdapter, _listNode, insertions, deletions);
        }

        /// <summary>
        /// Adapts <see cref="IDiffGenericListModification"/> to <see cref="IHierarchicalProperties"/>.
        /// </summary>
        // scrum-41160
        private class HierarchicalPropertiesModificationAdapter : IDiffGenericListModificationAdapter
        {
            private readonly IHierarchicalProperties _properties;
            /// <summary>
            /// -1 means the top-level entry list; any other value is the id of the category entry
            /// whose children the adapter replaces.
            /// </summary>
            private readonly long _lParentNodeId;

            internal HierarchicalPropertiesModificationAdapter(IHierarchicalProperties properties, long lParentNodeId)
            {
                // Only the registry is checked; the parent id is not validated here.
                Guard.NotNull(properties, nameof(properties));

                _properties = properties;
                _lParentNodeId = lParentNodeId;
            }

            /// <summary>
            /// Removes all entries of this list (recursively) and reinserts all the entries of the
            /// given list.
            /// </summary>
            public void AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
            {
                // Remove old entries.
                long[] childIds;
                // The child ids are copied into an array before anything is removed, so the
                // registry collections are not changed while they are still being enumerated.
                if (_lParentNodeId == -1)
                {
                    // Sentinel root node
                    childIds = _properties.Entries.Select(node => node.Id).ToArray();
                }
                else
                {
                    // Category node
                    childIds = _properties.GetEntry(_lParentNodeId).Children.Select(node => node.Id).ToArray();
                }

                // Every current child is removed by id before any reinsertion, so the resulting
                // list fully replaces the old one and does not add to it.
                for (int i = 0; i < childIds.Length; ++i)
                {
                    _properties.RemoveEntry(childIds[i]);
                }

                // Insert new entries.
                foreach (IDiffGenericListModificationAssignmentBase listEntry in resultingList)
                {
                    // An entry is either a plain value or a wrapped list member, and the two
                    // as-casts tell them apart; an entry of neither kind is skipped.
                    IDiffGenericListModificationAssignmentValue valueEntry = listEntry
                        as IDiffGenericListModificationAssignmentValue;
                    IDiffGenericListModificationAssignmentListMember listMemberEntry
                        = listEntry as IDiffGenericListModificationAssignmentListMember;
                    if (valueEntry != null)
                    {
                        // A value entry's payload is itself the registry node to insert.
                        IHierarchicalPropertiesNodeBase category = valueEntry.Value as IHierarchicalPropertiesNodeBase;
                        // The id is read before adding, so that RestoreId can set the same id back
                        // on the node once it is in the registry.
                        long lId = category.Id;

                        // At the top level, AddEntry is called with -1 as the parent; under a
                        // category, AddEntryBelow attaches the node to that entry.
                        if (_lParentNodeId == -1)
                        {
                            _properties.AddEntry(category, _lParentNodeId);
                        }
                        else
                        {
                            _properties.AddEntryBelow(category, _lParentNodeId);
                        }

                        _properties.RestoreId(category, lId);
                    }
                    else if (listMemberEntry != null)
                    {
                        // A list member entry carries a diff node; the registry node it wraps, not
                        // the diff node itself, is what gets inserted.
                        HierarchicalPropertyRelatedNode node = listMemberEntry.ListMember as HierarchicalPropertyRelatedNode;
                        long lId = node.RelatedNode.Id;

                        if (_lParentNodeId == -1)
                        {
                            _properties.AddEntry(node.RelatedNode, _lParentNodeId);
                        }
                        else
                        {
                            _properties.AddEntryBelow(node.RelatedNode, _lParentNodeId);
                        }

                        // The original id is restored here just as in the value branch, so
                        // id-based lookups still find the reinserted node.
                        _properties.RestoreId(node.RelatedNode, lId);
                    }
                }
            }

            /// <summary>
            /// Gets the mapped entry/value.
            /// </summary>
            public object MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
            {
                // A null member is rejected before the cast.
                Guard.NotNull(listMember, nameof(listMember));

                // The member is matched to this adapter's registry through its related node's id,
                // so the returned entry belongs to the target registry and not to the compared
                // node.
                HierarchicalPropertyRelatedNode node = listMember as HierarchicalPropertyRelatedNode;
                return _properties.GetEntry(node.RelatedNode.Id);
            }
        }
    }
}
