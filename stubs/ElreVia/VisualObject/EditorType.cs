// Stand-in for the host platform: how the value of a frame interface's entry is edited.
namespace _3S.ElreVia.VisualObject
{
    public enum EditorType
    {
        String,
        Boolean,
        Color,
        Variable
    }
}
