// Stand-in for the host platform: the command manager of the engine.
using _3S.ElreVia.Core;

using System;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    public class CommandManager : ICommandManager12
    {
        public event EventHandler<CommandExecutingEventArgs> CommandExecuting;

        public event EventHandler<CommandExecutedEventArgs> CommandExecuted;

        public void ExecuteCommand(Guid commandGuid) => ExecuteStandardCommand(commandGuid, false);

        /// <summary>Creates the command through the component manager and runs its batch entry with the arguments it asks for (none: it is not run).</summary>
        public void ExecuteStandardCommand(Guid commandGuid, bool bContextMenu)
        {
            var command = ComponentManager.Singleton.CreateInstance(commandGuid);
            string[] arguments = command is IStandardCommand2 c2 ? c2.CreateBatchArguments(bContextMenu) : ((ICommand)command).CreateBatchArguments();
            if (arguments != null)
                Run(commandGuid, (ICommand)command, arguments);
        }

        public ICommand GetCommand(Guid commandGuid) => ComponentManager.Singleton.TryCreateInstance<ICommand>(commandGuid);

        /// <summary>The command that runs now (Guid.Empty: none).</summary>
        public Guid CurrentCommand { get; private set; }

        public void ExecuteCommand(Guid commandGuid, params string[] arguments) => Run(commandGuid, (ICommand)ComponentManager.Singleton.CreateInstance(commandGuid), arguments ?? new string[0]);

        private void Run(Guid commandGuid, ICommand command, string[] arguments)
        {
            CommandExecuting?.Invoke(this, new CommandExecutingEventArgs(commandGuid));
            Guid outer = CurrentCommand;
            CurrentCommand = commandGuid;
            try
            {
                command.ExecuteBatch(arguments);
            }
            finally
            {
                CurrentCommand = outer;
                CommandExecuted?.Invoke(this, new CommandExecutedEventArgs(commandGuid));
            }
        }
    }
}
