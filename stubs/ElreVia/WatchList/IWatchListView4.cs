// Stand-in for the host platform: a watch list view that gives its selected expression.
namespace _3S.ElreVia.WatchList
{
    public interface IWatchListView4 : IWatchListView
    {
        string GetSelectedExpression(bool withInstancePath, out bool multiLines);
    }
}
