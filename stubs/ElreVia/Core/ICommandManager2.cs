// Stand-in for the host platform: one version of the CommandManager interface.
namespace _3S.ElreVia.Core
{
    public interface ICommandManager2 : ICommandManager
    {

        /// <summary>Runs the command of the type guid with these batch arguments.</summary>
        void ExecuteCommand(System.Guid commandGuid, params string[] arguments);

        /// <summary>Runs a standard command as its menu entry does (bContextMenu: from a context menu).</summary>
        void ExecuteStandardCommand(System.Guid commandGuid, bool bContextMenu);

        /// <summary>The command of the type guid (null: no such command).</summary>
        Commands.ICommand GetCommand(System.Guid commandGuid);
    }
}
