// Stand-in for the host platform: one version of the CommandManager interface.
namespace _3S.ElreVia.Core
{
    public interface ICommandManager
    {
    }
}
