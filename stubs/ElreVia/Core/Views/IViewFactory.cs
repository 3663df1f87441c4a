// Stand-in for the host platform: creates a view; the frame opens views by the factory's type guid.
namespace _3S.ElreVia.Core.Views
{
    public interface IViewFactory
    {
        IView Create();
    }
}
