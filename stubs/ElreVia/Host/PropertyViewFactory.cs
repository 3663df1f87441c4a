// Stand-in for the host platform: creates the property view.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{458169A4-3ABD-4340-AB70-8B75496D76AA}")]
    public class PropertyViewFactory : IViewFactory
    {
        public IView Create() => new PropertyView();
    }
}
