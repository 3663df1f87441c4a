namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers
{
	using System.Linq;
	using System.Windows.Forms;
	using FenveZa.Elrevia.Customisation.OperationMonitor;
	using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Common_Controls;
	// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.DataAccess; (no type of it is in the repository; nothing of it is used)
	// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Dialogs.SMC; (no type of it is in the repository; nothing of it is used)
	using FenveZa.MachineControlStudio.Common;
	using FenveZa.MachineControlStudio.Common.Guids;
	using FenveZa.MachineControlStudio.Common.Helpers;
	using FenveZa.MachineControlStudio.ProjectBuilder;
	using _3S.ElreVia.Core;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.DeviceObject;

	/// <summary>
	/// OnUserDeviceAddedMonitor
	/// </summary>
	[SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers.OnUserDeviceAddedMonitor")]
	[TypeGuid("{05365393-39DB-4786-89F0-4DBB39111648}")]
	internal class OnUserDeviceAddedMonitor : ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Called after all system instances are available.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.OperationManager.UserDeviceAdded += this.OperationManager_UserDeviceAdded;
		}

		private void OperationManager_UserDeviceAdded(object sender, UserDeviceAddedEventArgs e)
		{
			// Skipped without a UI, because a task selection dialog is shown below.
			if (CoreHelper.IsRunningNoUi())
			{
				return;
			}

			if (SystemInstances.ObjectMgr.GetObjectToRead(e.Handle, e.DeviceObjectId)?.Object is IDeviceObject device)
			{
				// For a drive with an FFMCi, use the controller below it
				if (DeviceHelper.IsDriveWithFFMCi(device))
				{
					// Uses the first FFMCi below the drive; if there is none, no tasks are
					// offered.
					device = ProjectHelper.FindAllObjectsBelow<IDeviceObject>(device)?.FirstOrDefault(d => DeviceTypeHelper.IsFFMCi(d));

					if (device is null)
					{
						return;
					}
				}

				if (DeviceHelper.IsMCi(device))
				{
					var taskForm = new TaskSelectionForm(device);

					if (taskForm.ShowDialog() == DialogResult.OK && taskForm.HasTasksToCreate)
					{
						var projectBuilder = CoreHelper.CreateInstanceSafe<IProjectBuilder>(ObjectGuids.Mcs.ProjectBuilder);

						if (projectBuilder is null)
						{
							// Thrown only after the user confirmed tasks, so the choices made in
							// the dialog are lost.
							throw new System.Exception("Unable to create Project Builder.");
						}

						// Add the selected POUs to the target's tasks
						projectBuilder.OpenPrimaryProject();
						projectBuilder.AddDefaultObjectsToTarget(device.MetaObject.ObjectGuid, taskForm.TasksToCreate, taskForm.SelectedPouImplementationObjectFactory, false);
					}
				}
			}
		}
	}
}
