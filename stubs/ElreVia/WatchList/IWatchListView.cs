// Stand-in for the host platform: a view that lists watched expressions.
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.WatchList
{
    public interface IWatchListView : IView
    {
    }
}
