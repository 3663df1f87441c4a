// Stand-in for the host platform: creates the start page (View / Start Page).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.StartPage
{
    [TypeGuid("{7A3C5E91-2B4D-4F68-9E13-5C7A2D4B8F60}")]
    public class StartPageViewFactory : IViewFactory
    {
        public IView Create() => new StartPageView();
    }
}
