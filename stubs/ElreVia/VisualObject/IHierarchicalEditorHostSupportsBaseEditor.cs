// Stand-in for the host platform: an interface editor's host that is a page of an object's editor (the
// core editor).
namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalEditorHostSupportsBaseEditor
    {
        _3S.ElreVia.Core.Views.IEditorView BaseEditor { get; }
    }
}
