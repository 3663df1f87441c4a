// Stand-in for the host platform: the properties an HTML5 control declares, as a tree; also a frame
// visualization's interface (categories, properties, standard frame properties, one description).
using System.Collections.Generic;

namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalProperties
    {
        IEnumerable<IHierarchicalPropertiesNodeBase> StandardEntries { get; }

        /// <summary>The entries at the top of the tree, in their order.</summary>
        IEnumerable<IHierarchicalPropertiesNodeBase> Entries { get; }

        /// <summary>Every entry of the tree, each before its children.</summary>
        IEnumerable<IHierarchicalPropertiesNodeBase> EntriesFlat { get; }

        /// <summary>The standard frame property entries of the tree.</summary>
        IEnumerable<IHierarchicalPropertiesNodeBase> StandardPropertyEntries { get; }

        /// <summary>The entry with the id anywhere in the tree; null for none.</summary>
        IHierarchicalPropertiesNodeBase GetEntry(long lId);

        /// <summary>Adds the entry after the entry with the id, on that entry's level (-1 or an id not found: at the
        /// end of the top level); returns its id, a new one where the tree holds its id already.</summary>
        long AddEntry(IHierarchicalPropertiesNodeBase entry, long lInsertAfterId);

        /// <summary>Adds the entry as the last child of the category with the id (-1: the top level); returns its id,
        /// as AddEntry does.</summary>
        long AddEntryBelow(IHierarchicalPropertiesNodeBase entry, long lParentId);

        /// <summary>Removes the entry with the id, with its children; false when there is none.</summary>
        bool RemoveEntry(long lId);

        /// <summary>Gives the entry, which the tree holds, the id again.</summary>
        void RestoreId(IHierarchicalPropertiesNodeBase entry, long lId);

        /// <summary>A new entry of the kind, not yet in the tree (id -1).</summary>
        IHierarchicalPropertiesNodeBase CreateEntry(NodeType nodeType, string stName);

        /// <summary>Moves the entry with the id to the index among its siblings.</summary>
        void MoveEntry(long lId, int iNewIndex);
    }
}
