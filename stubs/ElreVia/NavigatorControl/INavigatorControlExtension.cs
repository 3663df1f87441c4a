// Stand-in for the host platform: a plug-in's extension of the navigator views: which nodes they show, and how.
namespace _3S.ElreVia.NavigatorControl
{
    public interface INavigatorControlExtension
    {
        NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control);

        NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control);
    }
}
