// Stand-in for the host platform: one version of the CommandManager interface.
namespace _3S.ElreVia.Core
{
    public interface ICommandManager
    {

        event System.EventHandler<CommandExecutingEventArgs> CommandExecuting;

        event System.EventHandler<CommandExecutedEventArgs> CommandExecuted;

        /// <summary>Raised when a command throws (or its start is cancelled), before the host shows the exception.</summary>
        event System.EventHandler<CommandExceptionEventArgs> CommandRaisedException;

        /// <summary>Runs the command of the type guid with the batch arguments it asks for.</summary>
        void ExecuteCommand(System.Guid commandGuid);

        /// <summary>The command of that type guid (null: there is none).</summary>
        _3S.ElreVia.Core.Commands.ICommand GetCommand(System.Guid commandGuid);

        /// <summary>The command that runs now (Guid.Empty: none).</summary>
        System.Guid CurrentCommand { get; }
    }
}
