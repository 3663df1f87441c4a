// Stand-in for the host platform: creates the devices navigator (View / Devices).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.NavigatorControl
{
    [TypeGuid("{2C6F1A84-7D3B-4E59-A0C2-91B8E5D47F36}")]
    public class NavigatorViewFactory : IViewFactory
    {
        public IView Create() => new NavigatorControl();
    }
}
