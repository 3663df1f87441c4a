using FenveZa.MachineControlStudio.Common;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.Guids;
using System;
using System.Drawing;
using System.Linq;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager.Commands
{
	[TypeGuid("{5EF5248D-FB87-46B7-BB17-EECB7591C019}")]
	public class UpdateStorageFormatCommand : IStandardCommand2
	{
		/// <summary>
		/// <see cref="IStandardCommand2.Category" />
		/// </summary>
		public Guid Category
		{
			get { return CommandCategoryGuids.Mcs.FenveZaCommandCategory; }
		}

		/// <summary>
		/// <see cref="IStandardCommand2.Name" />
		/// </summary>
		public string Name
		{
			get { return Properties.Resources.UpgradeStorageFormat; }
		}

		/// <summary>
		/// <see cref="IStandardCommand2.Description" />
		/// </summary>
		public string Description
		{
			get { return Properties.Resources.UpgradeStorageFormatDescription; }
		}

		/// <summary>
		/// <see cref="IStandardCommand2.ToolTipText" />
		/// </summary>
		public string ToolTipText
		{
			get { return this.Name; }
		}

		/// <summary>
		/// <see cref="IStandardCommand2.SmallIcon" />
		/// </summary>
		public Icon SmallIcon
		{
			get { return Properties.Resources.UpdateStorageFormat; }
		}

		/// <summary>
		/// <see cref="IStandardCommand2.LargeIcon" />
		/// </summary>
		public Icon LargeIcon
		{
			get { return null; }
		}

		/// <summary>
		/// <see cref="IStandardCommand2.Enabled" />
		/// </summary>
		public bool Enabled
		{
			get
			{
				return APEnvironment.PrimaryProject != null && !this.IsOnline;
			}
		}

		/// <summary>
		/// <see cref="IStandardCommand2.BatchCommand" />
		/// </summary>
		public string[] BatchCommand
		{
			get { return new String[0]; }
		}

		/// <summary>
		/// <see cref="IStandardCommand2.AddedToUI" />
		/// </summary>
		public void AddedToUI()
		{ }

		/// <summary>
		/// <see cref="IStandardCommand2.CreateBatchArguments" />
		/// </summary>
		public string[] CreateBatchArguments(bool bInvokedByContextMenu)
		{
			return this.BatchCommand;
		}

		/// <summary>
		/// <see cref="IStandardCommand2.CreateBatchArguments" />
		/// </summary>
		public string[] CreateBatchArguments()
		{
			return this.BatchCommand;
		}

		/// <summary>
		/// <see cref="IStandardCommand2.ExecuteBatch" />
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			//Only upgrade without user prompt, when called from batch file
			SFMInstances.StorageFormatManager.UpgradeStorageProfileNoPrompt();
		}

		/// <summary>
		/// <see cref="IStandardCommand2.IsVisible" />
		/// </summary>
		public bool IsVisible(bool bContextMenu)
		{
			// Hidden from context menus and shown only while the last stored check says an update
			// is required.
			return !bContextMenu && SFMInstances.StorageFormatManager.StorageFormatUpdateRequired;
		}

		/// <summary>
		/// <see cref="IStandardCommand2.RemovedFromUI" />
		/// </summary>
		public void RemovedFromUI()
		{ }

		private bool IsOnline
		{
			get
			{
				var onlineMgr = APEnvironment.OnlineMgr;
				// Any logged-in application counts as online, which disables the command.
				return onlineMgr != null ? onlineMgr.GetLoggedInApplications(false).Any() : false;
			}
		}
	}
}
