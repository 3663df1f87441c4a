// Stand-in for the host platform: one version of the ListCommand interface.
namespace _3S.ElreVia.Core.Commands
{
    public interface IListCommand2 : IListCommand
    {
    }
}
