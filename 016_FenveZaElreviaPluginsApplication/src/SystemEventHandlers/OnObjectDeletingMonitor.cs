/*
 * Runs before an object is removed, and only acts on Dup task objects. For each POU in that task
 * whose usage count is exactly 1, it sets the DUP "link always" flag to false. The removal itself
 * is never cancelled.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers
{
	// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.DataAccess; (no type of it is in the repository; nothing of it is used)
	using FenveZa.MachineControlStudio.Common.Helpers;
	using _3S.ElreVia.Core;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.TaskConfig;

	/// <summary>
	/// Monitors objects being deleted
	/// </summary>
	[SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers.OnObjectDeletingMonitor")]
	[TypeGuid("{47DD345D-9314-4A16-BB5A-3353116EE111}")]
	internal class OnObjectDeletingMonitor : BaseSystemEventHandler
	{
		internal override void Init()
		{
			SystemInstances.ObjectMgr.ObjectRemoving += OnObjectMgrObjectRemoving;
		}

		private static void OnObjectMgrObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			if (ProjectHelper.IsObjectOfType<IDupTaskObject>(e.ObjectGuid))
			{
				var serverTask = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as IDupTaskObject;
				// If the object cannot be read as `IDupTaskObject`, nothing is changed.
				if (serverTask != null)
				{
					foreach (IPouObject pou in serverTask.POUs)
					{
						// POUs with any other usage count keep their current link setting.
						if (DeviceHelper.PouUsageCount(serverTask, pou.Name) == 1)
						{
							DeviceHelper.SetDUPLinkAlways(serverTask, pou.Name, false);
						}
					}
				}
			}
		}
	}
}
