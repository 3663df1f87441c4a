// Stand-in for the host platform: a view of the frame.
namespace _3S.ElreVia.Core.Views
{
    public interface IView
    {
    }
}
