// Stand-in for the host platform: a text list's enumeration entry that may belong to a table's column.
namespace _3S.ElreVia.TextList
{
    public interface ITextListEnumerationInfo2 : ITextListEnumerationInfo
    {
        bool IsForTableElement { get; }
    }
}
