// Stand-in for the host platform: a view that handles keys itself before the frame's accelerators.
namespace _3S.ElreVia.Core.Views
{
    public interface IKeyHandlingView
    {
    }
}
