/*
 * Wraps the copied interface entries as one archivable object: the array is stored under the name
 * "Nodes" and is duplicated deeply when the object is duplicated.
 */
namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// The interface entries the editor copies, in the clipboard's form (stored by the host's archive writer).
    /// </summary>
    [TypeGuid("{6F1A2B3C-4D5E-4F60-8172-93A4B5C6D7E8}")]
    [StorageVersion("3.5.0.0")]
    public class HierarchicalClipboardData : GenericObject2, _3S.ElreVia.Core.Storage.IArchivable
    {
        [DefaultSerialization("Nodes")]
        [StorageVersion("3.5.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IHierarchicalPropertiesNodeBase[] _nodes;

        /// <summary>
        /// Leaves the nodes null.
        /// </summary>
        public HierarchicalClipboardData()
        {
        }

        internal HierarchicalClipboardData(IHierarchicalPropertiesNodeBase[] nodes)
        {
            // The caller's array itself is kept, not a copy, so later changes to it show through
            // Nodes.
            _nodes = nodes;
        }

        /// <summary>
        /// Null on an instance made by the parameterless constructor.
        /// </summary>
        internal IHierarchicalPropertiesNodeBase[] Nodes => _nodes;
    }
}
