/*
 * Stops task objects from being added under an application during PLCopenXML import, and hides the
 * messages this produces. The adding handler cancels Dup or Nga task objects whose parent is an
 * application object. The message handler removes those cancel messages, and also any message
 * whose text exactly equals a key of `ImmediateRefreshMessages.RemovedMessages`.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers
{
	using System;
	using System.Linq;
	using FenveZa.Elrevia.Customisation.Messages;
	// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.DataAccess; (no type of it is in the repository; nothing of it is used)
	using FenveZa.MachineControlStudio.Common;
	using _3S.ElreVia.Core;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.Messages;
	using _3S.ElreVia.Core.Objects;

	/// <summary>
	/// Cancels the import of task objects below an application and hides the related messages
	/// </summary>
	[SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers.OnDeviceAddingMonitor")]
	[TypeGuid("{E6E49979-42E0-4FC6-9E11-B04D65164952}")]
	public class OnDeviceAddingMonitor : ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// This one constant is both the cancel exception text and the filter in
		/// `MessageStorage_MessageAdded`, so the two always match.
		/// </summary>
		private const string ImportTaskObjCancelMsg = "Task object import is invalid - this has already been added or will attempt to be automatically re-imported";

		/// <summary>
		/// Called after all system instances are available.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.ObjectMgr.ObjectAdding += this.ObjectMgr_ObjectAdding;
			APEnvironment.MessageStorage.MessageAdded += this.MessageStorage_MessageAdded;
		}

		private void MessageStorage_MessageAdded(IMessageCategory category, IMessage message)
		{
			// A null text counts as no match. On a match, every message in that category
			// containing the text is removed, not only the new one.
			if (message.Text?.Contains(ImportTaskObjCancelMsg) ?? false)
			{
				APEnvironment.MessageStorage.RemoveMessages(category, m => m.Text.Contains(ImportTaskObjCancelMsg));
				return;
			}
			else
			{
				// Keys must equal the message text exactly. `FirstOrDefault` yields null when none
				// does, and then nothing is removed.
				var irmKey = ImmediateRefreshMessages.RemovedMessages.Keys.FirstOrDefault(k => k == message.Text);
				if (irmKey != null)
				{
					APEnvironment.MessageStorage.RemoveMessages(category, m => m.Text == irmKey);
				}
			}
		}

		private void ObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
		{
			if (e.Object is IDupTaskObject || e.Object is INgaTaskObject)
			{
				if (APEnvironment.OperationManager.IsImportingPLCopenXML == true)
				{
					// A missing parent object yields null here, so the add is not cancelled.
					if (APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ParentObjectGuid)?.Object is _3S.ElreVia.ApplicationObject.IApplicationObject)
					{
						e.Cancel(new System.Exception(ImportTaskObjCancelMsg));
					}
				}
			}
		}
	}
}
