/*
 * Customized standard edit commands that guard devices carrying a PLCopen axis pool connector.
 * Copy and Cut are disabled, and their batch execution is skipped, when any node selected in the
 * active navigator is a Toapplication device with such a connector below it. Delete runs the
 * standard command with ObjectMovingMonitor.Deleting set, so that monitor does not cancel plugging
 * events raised while the delete runs. HelperMethods holds the shared selection and connector
 * checks.
 */
using System;

namespace FenveZa.Elrevia.Plugins.DeviceSupport.TFS18537
{
	using System.Linq;
	using _3S.ElreVia.NavigatorControl;
	using _3S.ElreVia.Core.Commands;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.Objects;
	using static _3S.ElreVia.Core.SystemInstances;
	using _3S.ElreVia.DeviceObject;
	using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
	using FenveZa.MachineControlStudio.Common.Guids;
	using FenveZa.MachineControlStudio.Common.Helpers;
	using MachineControlStudio.Common;
	using Identifiers = FenveZa.MachineControlStudio.Common.Identifiers;

	#region Intercepted EditCut, EditCopy, EditDelete commands in support of TFS#18537

	/// <summary>
	/// An object/device cannot be copied if the device is an MCi (P1907878)
	/// </summary>
	[TypeGuid("{D538BC51-FD84-40BF-8FA5-57353EC66CC0}")]
	public class EditCopyCommand : CustomizedStandardCommandBase
	{
		public override Guid OriginalCommandGuid => CommandGuids.Elrevia.EditCopyCommand;

		public override bool GetEnabled(ICommand originalCommand) => base.GetEnabled(originalCommand)
		                                                             && !HelperMethods.IsNodeMCiWithPLCopen();

		public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
		{
			// Batch calls repeat the enabled check; when it fails, the command does nothing and
			// reports nothing.
			if (GetEnabled(originalCommand))
			{
				base.ExecuteBatch(arguments, originalCommand);
			}
		}
	}

	/// <summary>
	/// MCi devices can be deleted but cannot be replaced with another device
	/// </summary>
	[TypeGuid("{440E33F3-833F-4784-ADCE-67C2015FBADC}")]
	public class EditDeleteCommand : CustomizedStandardCommandBase
	{
		public override Guid OriginalCommandGuid => CommandGuids.Elrevia.EditDeleteCommand;

		public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
		{
			try
			{
				// The flag is set before the standard delete and cleared in finally, so an
				// exception cannot leave the plugging cancellation switched off.
				ObjectMovingMonitor.Deleting = true;
				base.ExecuteBatch(arguments, originalCommand);
			}
			finally
			{
				ObjectMovingMonitor.Deleting = false;
			}
		}
	}

	/// <summary>
	/// An object/device cannot be cut if the device is an MCi (P1907878)
	/// </summary>
	[TypeGuid("{34110958-352B-4070-99C1-1C860A2582A2}")]
	public class EditCutCommand : CustomizedStandardCommandBase
	{
		public override Guid OriginalCommandGuid => CommandGuids.Elrevia.EditCutCommand;

		public override bool GetEnabled(ICommand originalCommand) => base.GetEnabled(originalCommand)
		                                                             && !HelperMethods.IsNodeMCiWithPLCopen();

		public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
		{
			if (GetEnabled(originalCommand))
			{
				base.ExecuteBatch(arguments, originalCommand);
			}
		}
	}

	public static class HelperMethods
	{
		/// <summary>
		/// Returns false when there is no engine, frame or navigator view. Selected nodes are
		/// always read from the primary project.
		/// </summary>
		public static bool IsNodeMCiWithPLCopen()
		{
			//look for an MCi involving PLCopen when performing an action on an object or device
			if (APEnvironment.Engine?.Frame?.ActiveView is INavigatorControl navCtrl)
			{
				return navCtrl.SelectedSVNodes.Any(node =>
					ObjectMgr.GetObjectToRead(
							APEnvironment.PrimaryProjectHandle, node.ObjectGuid).Object is IDeviceObject device &&
					DeviceHelper.DeviceInterpreter.GetCTProgramImageType(device) == CTProgramImageType.Toapplication &&
					IsObjectMCiWithPLCopen(node.ObjectGuid));
			}

			return false;
		}

		/// <summary>
		/// True when any connector anywhere below the object has the PLCopen axis pool interface.
		/// </summary>
		public static bool IsObjectMCiWithPLCopen(Guid objectGuid) =>
			ProjectHelper.FindAllObjectsBelow<IConnector>(objectGuid).Any(c =>
				c.Interface == Identifiers.ConnectorIdentifiers.PLCopen_AxisPool);
	}

	#endregion
}
