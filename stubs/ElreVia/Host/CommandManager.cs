// Stand-in for the host platform: the command manager of the engine. A plug-in's customization of a
// command (ICustomizedCommand) stands in the place of the command it customizes (see GetCommand).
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

        /// <summary>Gets the command (GetCommand) and runs its batch entry with the arguments it asks for (none: it is not run).</summary>
        public void ExecuteStandardCommand(Guid commandGuid, bool bContextMenu)
        {
            var command = GetCommand(commandGuid) ?? ComponentManager.Singleton.CreateInstance(commandGuid);
            string[] arguments = command is IStandardCommand2 c2 ? c2.CreateBatchArguments(bContextMenu) : ((IStandardCommand)command).CreateBatchArguments();
            if (arguments != null)
                Run(commandGuid, (ICommand)command, arguments);
        }

        public void ExecuteCommand(Guid commandGuid, params string[] arguments) => Run(commandGuid, GetCommand(commandGuid) ?? (ICommand)ComponentManager.Singleton.CreateInstance(commandGuid), arguments ?? new string[0]);

        /// <summary>The command that runs now (Guid.Empty: none).</summary>
        public Guid CurrentCommand { get; private set; }

        public event EventHandler<CommandExceptionEventArgs> CommandRaisedException;

        /// <summary>A handler of CommandExecuting may cancel the command: it does not run, and the reason is thrown as the
        /// command's exception. The exception is told to CommandRaisedException before it leaves.</summary>
        private void Run(Guid commandGuid, ICommand command, string[] arguments)
        {
            var executing = new CommandExecutingEventArgs(commandGuid, command, arguments);
            CommandExecuting?.Invoke(this, executing);
            Guid outer = CurrentCommand;
            CurrentCommand = commandGuid;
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
                CurrentCommand = outer;
                CommandExecuted?.Invoke(this, new CommandExecutedEventArgs(commandGuid, command, arguments));
            }
        }

        /// <summary>Runs this command object (of the type guid) with the batch arguments, as --executecommand does.</summary>
        public void ExecuteCommand(Guid commandGuid, ICommand command, string[] arguments) => Run(commandGuid, command, arguments ?? new string[0]);

        /// <summary>The command of the type guid as the menus offer it: a plug-in's customization of the
        /// command stands in its place and gets the command itself to fall back on; the guid of a
        /// customization gives it with the command it customizes. Null: there is no such command.</summary>
        public ICommand GetCommand(Guid commandGuid)
        {
            object component = ComponentManager.Singleton.GetPlugInType(commandGuid, false) == null ? null : ComponentManager.Singleton.CreateInstance(commandGuid);
            if (component is ICustomizedCommand customization)
                return Customized(customization, ComponentManager.Singleton.TryCreateInstance<ICommand>(customization.OriginalCommandGuid));
            if (!(component is ICommand command))
                return null;
            foreach (Guid guid in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(ICustomizedCommand).FullName))
                if (ComponentManager.Singleton.CreateInstance(guid) is ICustomizedCommand other && other.OriginalCommandGuid == commandGuid)
                    return Customized(other, command);
            return command;
        }

        private static ICommand Customized(ICustomizedCommand customization, ICommand original) => customization is ICustomizedListCommand3 list
            ? new CustomizedListCommand(list, original) : new CustomizedCommand(customization, original);

        /// <summary>A customization of a list command in its place: its subcommands too.</summary>
        private sealed class CustomizedListCommand : CustomizedCommand, IListCommand4
        {
            private readonly ICustomizedListCommand3 _customization;
            private readonly IListCommand4 _original;

            public CustomizedListCommand(ICustomizedListCommand3 customization, ICommand original) : base(customization, original)
            {
                _customization = customization;
                _original = original as IListCommand4;
            }

            public string[] Subcommands => _customization.GetSubcommands(_original);

            public string[] CreateBatchArguments(int nIndex) => _customization.CreateBatchArguments(nIndex, false, _original);

            public int DefaultIndex => _customization.GetDefaultIndex(_original);
        }

        /// <summary>A customization in the place of the command it customizes.</summary>
        private class CustomizedCommand : IStandardCommand2
        {
            private readonly ICustomizedCommand _customization;
            private readonly ICommand _original;

            public CustomizedCommand(ICustomizedCommand customization, ICommand original)
            {
                _customization = customization;
                _original = original;
            }

            public void AddedToUI() => _customization.AddedToUI(_original);

            public void RemovedFromUI() => _customization.RemovedFromUI(_original);

            public string[] BatchCommand => _customization.GetBatchCommand(_original);

            public Guid Category => _customization.GetCategory(_original);

            public string Name => _customization.GetName(_original);

            public string Description => _customization.GetDescription(_original);

            public string ToolTipText => _customization.GetToolTipText(_original);

            public System.Drawing.Icon SmallIcon => _customization.GetSmallIcon(_original);

            public System.Drawing.Icon LargeIcon => _customization.GetLargeIcon(_original);

            public bool Enabled => _customization.GetEnabled(_original);

            public bool IsVisible(bool bContextMenu) => _customization.IsVisible(bContextMenu, _original);

            public string[] CreateBatchArguments() => CreateBatchArguments(false);

            public string[] CreateBatchArguments(bool bInvokedByContextMenu) =>
                _customization is ICustomizedStandardCommand standard && _original is IStandardCommand originalStandard
                    ? standard.CreateBatchArguments(bInvokedByContextMenu, originalStandard)
                    : (_original as IStandardCommand)?.CreateBatchArguments();

            public void ExecuteBatch(string[] arguments) => _customization.ExecuteBatch(arguments, _original);
        }
    }
}
