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

        public void ExecuteCommand(Guid commandGuid, params string[] arguments) => Run(commandGuid, (ICommand)ComponentManager.Singleton.CreateInstance(commandGuid), arguments ?? new string[0]);

        public event EventHandler<CommandExceptionEventArgs> CommandRaisedException;

        /// <summary>A handler of CommandExecuting may cancel the command: it does not run, and the reason is thrown as the
        /// command's exception. The exception is told to CommandRaisedException before it leaves.</summary>
        private void Run(Guid commandGuid, ICommand command, string[] arguments)
        {
            var executing = new CommandExecutingEventArgs(commandGuid, command, arguments);
            CommandExecuting?.Invoke(this, executing);
            try
            {
                if (executing.CancelReason != null)
                    throw executing.CancelReason;
                command.ExecuteBatch(arguments);
            }
            catch (Exception e)
            {
                CommandRaisedException?.Invoke(this, new CommandExceptionEventArgs(commandGuid, e));
                throw;
            }
            finally
            {
                CommandExecuted?.Invoke(this, new CommandExecutedEventArgs(commandGuid, command, arguments));
            }
        }

        /// <summary>Runs this command object (of the type guid) with the batch arguments, as --executecommand does.</summary>
        public void ExecuteCommand(Guid commandGuid, ICommand command, string[] arguments) => Run(commandGuid, command, arguments ?? new string[0]);

        public ICommand GetCommand(Guid commandGuid) => ComponentManager.Singleton.TryCreateInstance<ICommand>(commandGuid);
    }
}
