// Stand-in for the host platform: one version of an element's interface.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem12 : IVisualElem11
    {
        void SetEditorContext(IVisualElemEditiorContext editorContext);
    }
}
