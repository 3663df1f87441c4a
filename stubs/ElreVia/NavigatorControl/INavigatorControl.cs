// Stand-in for the host platform: the navigator (the device or POU tree view) and its selection.
using _3S.ElreVia.LogicObject;

namespace _3S.ElreVia.NavigatorControl
{
    public interface INavigatorControl
    {
        ISVNode[] SelectedSVNodes { get; }
    }
}
