// Stand-in for the host platform: creates the toolbox window.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{1C243B97-28C7-494b-BF6C-4B158342FA86}")]
    public class ToolBoxViewFactory : IViewFactory
    {
        public IView Create() => new ToolBoxView();
    }
}
