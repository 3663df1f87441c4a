// Stand-in for the host platform: a row of a text list: its ID and its default text.
namespace _3S.ElreVia.TextList
{
    public interface ITextListRow
    {
        string ID { get; set; }

        string Default { get; set; }
    }
}
