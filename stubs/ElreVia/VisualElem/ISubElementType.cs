// Stand-in for the host platform: the kind of a sub-element (an enumeration member and its value).
namespace _3S.ElreVia.VisualElem
{
    public interface ISubElementType
    {
        string EnumMemberName { get; }

        string EnumValue { get; }
    }
}
