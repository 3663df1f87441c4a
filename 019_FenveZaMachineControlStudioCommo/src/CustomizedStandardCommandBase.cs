/*
 * Supplies a customisation of an existing standard command that, by default, changes nothing. Each
 * virtual method is handed the original command and passes the call straight through to it. A
 * subclass therefore overrides only the pieces it alters, such as the name, icon or enabled state,
 * and inherits the rest unchanged.
 */
using System;
using System.Drawing;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;

namespace FenveZa.MachineControlStudio.Common
{
	public abstract class CustomizedStandardCommandBase : ICustomizedStandardCommand
	{
		/// <summary>
		/// The one member without a default, so every subclass must supply this guid.
		/// </summary>
		public abstract Guid OriginalCommandGuid { get; }

		public virtual void AddedToUI(ICommand originalCommand)
		{
			originalCommand.AddedToUI();
		}

		public virtual string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
		{
			// Commands that also implement IStandardCommand2 receive the context-menu flag. Other
			// commands get the parameterless call, and the flag is dropped.
			return ((originalCommand is IStandardCommand2) ? ((IStandardCommand2)originalCommand).CreateBatchArguments(bInvokedByContextMenu) : originalCommand.CreateBatchArguments());
		}

		public virtual void ExecuteBatch(string[] arguments, ICommand originalCommand)
		{
			originalCommand.ExecuteBatch(arguments);
		}

		public virtual string[] GetBatchCommand(ICommand originalCommand)
		{
			return originalCommand.BatchCommand;
		}

		public virtual Guid GetCategory(ICommand originalCommand)
		{
			return originalCommand.Category;
		}

		public virtual string GetDescription(ICommand originalCommand)
		{
			return originalCommand.Description;
		}

		public virtual bool GetEnabled(ICommand originalCommand)
		{
			return originalCommand.Enabled;
		}

		public virtual Icon GetLargeIcon(ICommand originalCommand)
		{
			return originalCommand.LargeIcon;
		}

		public virtual string GetName(ICommand originalCommand)
		{
			return originalCommand.Name;
		}

		public virtual Icon GetSmallIcon(ICommand originalCommand)
		{
			return originalCommand.SmallIcon;
		}

		public virtual string GetToolTipText(ICommand originalCommand)
		{
			return originalCommand.ToolTipText;
		}

		public virtual bool IsVisible(bool bContextMenu, ICommand originalCommand)
		{
			return originalCommand.IsVisible(bContextMenu);
		}

		public virtual void RemovedFromUI(ICommand originalCommand)
		{
			originalCommand.RemovedFromUI();
		}
	}
}
