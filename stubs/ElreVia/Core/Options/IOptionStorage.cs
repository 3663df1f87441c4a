// Stand-in for the host platform: one version of the OptionStorage interface.
namespace _3S.ElreVia.Core.Options
{
    public interface IOptionStorage
    {
        IOptionKey GetRootKey(OptionRoot root);
    }
}
