// Stand-in for the host platform: one version of the CommandManager interface.
namespace _3S.ElreVia.Core
{
    public interface ICommandManager12 : ICommandManager2
    {
        /// <summary>The command of the type guid; null when there is none.</summary>
        Commands.ICommand GetCommand(System.Guid commandGuid);
    }
}
