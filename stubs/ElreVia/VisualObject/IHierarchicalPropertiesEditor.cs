// Stand-in for the host platform: the interface ("hierarchical properties") editor as its host drives it.
using System;
using System.Windows.Forms;

namespace _3S.ElreVia.VisualObject
{
    /// <summary>
    /// Declares members only: setup through Initialize, commands that add or move nodes, selection
    /// by position and length, and three events reporting node changes.
    /// </summary>
    public interface IHierarchicalPropertiesEditor
    {
        Control Control { get; }

        bool ReadOnly { get; set; }

        void Initialize(IHierarchicalPropertiesProvider hierarchicalPropertiesProvider, IHierarchicalPropertiesEditorHost hierarchicalPropertiesEditorHost, HierarchicalPropertiesEditorMode editorMode);

        void Reload();

        void AddNode();

        void AddNodeAsChild();

        void AddCategoryNode();

        void AddCategoryNodeAsChild();

        void AddStandardPropertyNode();

        void AddAllStandardPropertyNodes();

        void AddDescriptionNode();

        void MoveSelectedNodesUp();

        void MoveSelectedNodesDown();

        bool CanExecuteStandardCommand(Guid commandGuid);

        void ExecuteStandardCommand(Guid commandGuid);

        void Select(long nPosition, int nLength);

        void GetSelection(out long nPosition, out int nLength);

        event EventHandler<HierarchicalPropertiesNodeModifiedEventArgs> NodeModified;

        event EventHandler<HierarchicalPropertiesNodeAddedEventArgs> NodeAdded;

        event EventHandler<HierarchicalPropertiesNodeRemovedEventArgs> NodeRemoved;
    }
}
