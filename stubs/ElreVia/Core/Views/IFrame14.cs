// Stand-in for the host platform: one version of the Frame interface.
namespace _3S.ElreVia.Core.Views
{
    public interface IFrame14 : IFrame12
    {
        event System.EventHandler ActiveViewChanged;
    }
}
