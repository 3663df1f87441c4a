// Stand-in for the host platform: a frame visualization's interface, the tree of its entries (categories,
// properties, standard frame properties, a description), each with an id unique in the tree.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{BE5A7C99-4F6B-4A03-928C-6B5DAF7E904B}")]
    public class HierarchicalProperties : GenericObject2, IHierarchicalProperties
    {
        [DefaultSerialization("Entries")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private List<HierarchicalPropertiesNode> _entries = new List<HierarchicalPropertiesNode>();

        [DefaultSerialization("NextId")]
        private long _lNextId;

        public IEnumerable<IHierarchicalPropertiesNodeBase> Entries => _entries;

        /// <summary>The entries at the top, but the description.</summary>
        public IEnumerable<IHierarchicalPropertiesNodeBase> StandardEntries => _entries.Where(e => !(e is IHierarchicalDescriptionNode));

        public IEnumerable<IHierarchicalPropertiesNodeBase> EntriesFlat => Flat(_entries);

        public IEnumerable<IHierarchicalPropertiesNodeBase> StandardPropertyEntries => EntriesFlat.OfType<IHierarchicalStandardPropertyNode>();

        public IHierarchicalPropertiesNodeBase GetEntry(long lId) => Find(lId);

        public long AddEntry(IHierarchicalPropertiesNodeBase entry, long lInsertAfterId)
        {
            HierarchicalPropertiesNode node = Own(entry);
            List<HierarchicalPropertiesNode> siblings = SiblingsOf(lInsertAfterId, out int iIndex);
            if (siblings == null)
                _entries.Add(node);
            else
                siblings.Insert(iIndex + 1, node);
            return node.Id;
        }

        public long AddEntryBelow(IHierarchicalPropertiesNodeBase entry, long lParentId)
        {
            HierarchicalPropertiesNode node = Own(entry);
            (lParentId == -1 ? _entries : (Find(lParentId) ?? throw new ArgumentException("No entry has the id " + lParentId)).ChildList).Add(node);
            return node.Id;
        }

        public bool RemoveEntry(long lId)
        {
            List<HierarchicalPropertiesNode> siblings = SiblingsOf(lId, out int iIndex);
            if (siblings == null)
                return false;
            siblings.RemoveAt(iIndex);
            return true;
        }

        public void RestoreId(IHierarchicalPropertiesNodeBase entry, long lId)
        {
            ((HierarchicalPropertiesNode)entry).Id = lId;
            _lNextId = Math.Max(_lNextId, lId + 1);
        }

        public IHierarchicalPropertiesNodeBase CreateEntry(NodeType nodeType, string stName)
        {
            HierarchicalPropertiesNode node;
            switch (nodeType)
            {
                case NodeType.CategoryNode: node = new HierarchicalRootNode(); break;
                case NodeType.StandardPropertyNode: node = new HierarchicalStandardPropertyNode(); break;
                case NodeType.DescriptionNode: node = new HierarchicalDescriptionNode(); break;
                default: node = new HierarchicalPropertyNode(); break;
            }
            node.DataEntry.Name = stName ?? string.Empty;
            return node;
        }

        public void MoveEntry(long lId, int iNewIndex)
        {
            List<HierarchicalPropertiesNode> siblings = SiblingsOf(lId, out int iIndex) ?? throw new ArgumentException("No entry has the id " + lId);
            HierarchicalPropertiesNode node = siblings[iIndex];
            siblings.RemoveAt(iIndex);
            siblings.Insert(Math.Max(0, Math.Min(iNewIndex, siblings.Count)), node);
        }

        /// <summary>The entry, which the tree takes as it is; it and its children keep their ids where the tree has
        /// none of them yet, else they get new ones (ids are unique in the tree).</summary>
        private HierarchicalPropertiesNode Own(IHierarchicalPropertiesNodeBase entry)
        {
            var node = (HierarchicalPropertiesNode)entry;
            var used = new HashSet<long>(Flat(_entries).Select(e => e.Id));
            foreach (HierarchicalPropertiesNode n in Flat(new[] { node }).Cast<HierarchicalPropertiesNode>())
            {
                if (n.Id < 0 || !used.Add(n.Id))
                {
                    n.Id = _lNextId++;
                    used.Add(n.Id);
                }
                _lNextId = Math.Max(_lNextId, n.Id + 1);
            }
            return node;
        }

        private HierarchicalPropertiesNode Find(long lId) => Flat(_entries).Cast<HierarchicalPropertiesNode>().FirstOrDefault(n => n.Id == lId);

        private List<HierarchicalPropertiesNode> SiblingsOf(long lId, out int iIndex)
        {
            iIndex = _entries.FindIndex(n => n.Id == lId);
            if (iIndex >= 0)
                return _entries;
            foreach (HierarchicalPropertiesNode parent in Flat(_entries).Cast<HierarchicalPropertiesNode>())
            {
                iIndex = parent.ChildList.FindIndex(n => n.Id == lId);
                if (iIndex >= 0)
                    return parent.ChildList;
            }
            return null;
        }

        private static IEnumerable<IHierarchicalPropertiesNodeBase> Flat(IEnumerable<HierarchicalPropertiesNode> nodes)
        {
            foreach (HierarchicalPropertiesNode node in nodes)
            {
                yield return node;
                foreach (IHierarchicalPropertiesNodeBase child in Flat(node.ChildList))
                    yield return child;
            }
        }
    }
}
