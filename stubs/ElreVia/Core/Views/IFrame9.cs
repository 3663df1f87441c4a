// Stand-in for the host platform: one version of the Frame interface.
namespace _3S.ElreVia.Core.Views
{
    public interface IFrame9 : IFrame8
    {
        ViewVisibility GetVisibility(IView view);
    }
}
