// Stand-in for the host platform: a plug-in's extension of the navigator views, giving a filter (which
// nodes show) and a rendering (how a node's label looks).
namespace _3S.ElreVia.NavigatorControl
{
    public interface INavigatorControlExtension
    {
        NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control);

        NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control);
    }
}
