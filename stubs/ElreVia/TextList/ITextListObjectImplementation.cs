// Stand-in for the host platform: one text list of a text list container and the name it has there.
namespace _3S.ElreVia.TextList
{
    public interface ITextListObjectImplementation
    {
        ITextListObject TextListObject { get; }

        string TextListName { get; }
    }
}
