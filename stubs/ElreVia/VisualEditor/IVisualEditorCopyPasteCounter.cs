// Stand-in for the host platform: an editor that counts the pastes into it, each paste placing its copy further off.
namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualEditorCopyPasteCounter
    {
    }
}
