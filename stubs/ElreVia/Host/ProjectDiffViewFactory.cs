// Stand-in for the host platform: the factory of the view that compares two projects.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{D88D5B21-A5A3-44be-9A00-A0C03DAB7E84}")]
    public class ProjectDiffViewFactory : IViewFactory
    {
        public IView Create() => new ProjectDiffView();
    }
}
