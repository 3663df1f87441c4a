// Stand-in for the host platform: what a user group may do with an element.
namespace _3S.ElreVia.VisualElem
{
    public enum VisuAccessRightType
    {
        Unrestricted,
        AccessVisible,
        AccessInput
    }
}
