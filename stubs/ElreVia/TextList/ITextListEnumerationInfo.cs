// Stand-in for the host platform: a value of an element that is an entry of a text list's enumeration.
namespace _3S.ElreVia.TextList
{
    public interface ITextListEnumerationInfo
    {
        string Name { get; }

        object Type { get; }
    }
}
