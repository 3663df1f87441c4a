// Stand-in for the host platform: one version of the CommandManager interface.
namespace _3S.ElreVia.Core
{
    public interface ICommandManager
    {

        event System.EventHandler<CommandExecutingEventArgs> CommandExecuting;

        event System.EventHandler<CommandExecutedEventArgs> CommandExecuted;

        /// <summary>Runs the command of the type guid with the batch arguments it asks for.</summary>
        void ExecuteCommand(System.Guid commandGuid);

        /// <summary>The command that runs now (Guid.Empty: none).</summary>
        System.Guid CurrentCommand { get; }
    }
}
