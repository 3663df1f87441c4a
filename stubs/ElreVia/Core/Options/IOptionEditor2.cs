// Stand-in for the host platform: one version of the OptionEditor interface: the page may be hidden.
namespace _3S.ElreVia.Core.Options
{
    public interface IOptionEditor2 : IOptionEditor
    {
        bool IsVisible();
    }
}
