// Stand-in for the host platform: the kind of target a description tree is made for.
namespace _3S.ElreVia.VisualElem
{
    public enum VisualTargetType
    {
        None,
    }
}
