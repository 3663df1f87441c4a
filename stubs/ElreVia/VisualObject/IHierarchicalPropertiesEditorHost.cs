// Stand-in for the host platform: the view that holds an interface editor: its undo history and the object
// whose interface it shows.
namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalPropertiesEditorHost
    {
        _3S.ElreVia.Core.Objects.IUndoManager UndoManager { get; }

        int ProjectHandle { get; }

        System.Guid ObjectGuid { get; }
    }
}
