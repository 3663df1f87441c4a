// Stand-in for the host platform: tells of changed cells of text lists.
namespace _3S.ElreVia.TextList
{
    public interface ITextListObjectChangeNotifier
    {
        event TextListRowEventHandler TextListRowChanged;
    }

    public delegate void TextListRowEventHandler(object sender, TextListRowChangedEventArgs e);
}
