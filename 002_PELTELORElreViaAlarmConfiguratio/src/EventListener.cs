/*
 * Keeps alarm configuration objects consistent with the rest of the project by reacting to events
 * from the object manager, the project structure, the online manager, the compiler version manager
 * and the language model manager. OnAllSystemInstancesAvailable subscribes the handlers, and the
 * project structure subscription moves to each new primary project when the primary project
 * switches. Structure changes drive most of the work: they add default alarm classes and storage
 * to a new alarm configuration, assign internal IDs, repair links from alarms to classes and from
 * groups to text lists, and mark the parent configuration modified. Download and offline boot
 * application events pass the alarm storage file on, and a compiler version upgrade migrates alarm
 * groups or warns about them.
 */
using System;
using System.Diagnostics;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Download;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.TaskConfigUtilities;
using _3S.ElreVia.TextList;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms;
using _3S.ElreVia.RuntimeStorage;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	[SystemInterface("PELTELOR.ElreVia.AlarmConfigurationObjects.EventListener")]
	[TypeGuid("{B49FD863-4A50-4526-ABC9-EF06BCB54677}")]
	public class EventListener : IProjectStructureEventListenerManager, ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Subscribes the handlers to the environment's managers. The project structure Changed
		/// event is not attached here; OnEngine_PrimaryProjectSwitched attaches it once per primary
		/// project.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.ObjectMgr.ObjectAdding += new _3S.ElreVia.Core.Objects.ObjectAddingEventHandler(OnObjectMgr_ObjectAdding);
			APEnvironment.ObjectMgr.ObjectAdded += new _3S.ElreVia.Core.Objects.ObjectEventHandler(ObjectMgr_ObjectAdded);
			APEnvironment.ObjectMgr.ObjectRemoved += new _3S.ElreVia.Core.Objects.ObjectRemovedEventHandler(ObjectMgr_ObjectRemoved);
			APEnvironment.ObjectMgr.ObjectModified += new _3S.ElreVia.Core.Objects.ObjectModifiedEventHandler(ObjectMgr_ObjectModified);
			APEnvironment.OnlineMgr.DuringApplicationDownload += new _3S.ElreVia.Core.Online.DuringApplicationDownloadEventHandler(OnOnlineMgr_DuringApplicationDownload);
			APEnvironment.OnlineMgr.AfterOfflineBootApplication +=
				new AfterOfflineBootApplicationEventHandler(OnOnlineMgr_AfterOfflineBootapplication);

			APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnEngine_PrimaryProjectSwitched);

			APEnvironment.CompilerVersionMgr.CompilerVersionChanged += OnCompilerVersionChanged;
			APEnvironment.CompilerVersionMgr.CompilerVersionChanging += OnCompilerVersionChanging;
			APEnvironment.LanguageModelMgr.BeforeCompile += OnLanguageModelMgr_BeforeCompile;
		}

		/// <summary>
		/// Put language model to all alarm configuration objects in order to generate all required
		/// source code file in case of code generation for target.
		/// </summary>
		void OnLanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
		{
			// Nothing is put unless the compiler version flag GE_V35_8 is set.
			if (CodeGeneration.CompilerVersions.GE_V35_8)
			{
				Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
				Guid emptyApplGuid = Guid.Empty;
				// The application guid is EmptyGuid for code generation for library.
				if (!emptyApplGuid.Equals(e.ApplicationGuid)) // so this is the for the target case
				{
					int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
					// Only the first alarm configuration found under the application being
					// compiled is handled; any further entries in the list are ignored.
					List<IObject> list = APEnvironment.ObjectMgrUtilities.GetAllObjects(projHandle, typeof(IAlarmConfigurationObject), e.ApplicationGuid);
					if (0 < list.Count)
					{
						AlarmConfigurationObject alarmConfiguration = list[0] as AlarmConfigurationObject;
						if (null != alarmConfiguration)
						{
							// The configuration puts its own language model first, then the first
							// child that is a remote alarms object puts its model, if such a child
							// exists.
							alarmConfiguration.PutLanguageModel();

							// find the remote alarms child object
							IMetaObjectStub subObjMosToPutLm = null;
							// The loop stops at the first sub object whose type implements
							// IRemoteAlarmsObject; if none matches, subObjMosToPutLm stays null
							// and only the configuration's model was put.
							foreach (Guid subObjGuid in alarmConfiguration.MetaObject.SubObjectGuids)
							{
								IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, subObjGuid);
								if (typeof(IRemoteAlarmsObject).IsAssignableFrom(mos.ObjectType))
								{
									subObjMosToPutLm = mos;
									break;
								}
							}
							if (null != subObjMosToPutLm)
							{
								RemoteAlarmsObject remoteAlarmObj = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, subObjMosToPutLm.ObjectGuid).Object as RemoteAlarmsObject;
								remoteAlarmObj.PutLanguageModel();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Before the version switch takes effect, a StorageProfileUpdater bound to the primary
		/// project gets the chance to upgrade storage profiles for the change described in args.
		/// </summary>
		void OnCompilerVersionChanging(object sender, CompilerVersionChangingEventArgs args)
		{
			Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null, "APEnvironment.Engine.Projects.PrimaryProject != null");
			StorageProfileUpdater profileUpdater = new StorageProfileUpdater(APEnvironment.Engine.Projects.PrimaryProject.Handle);
			profileUpdater.TryUpgradeIfNecessary(args);
		}

		void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
		{
			Version ver_3_5_1_0 = new Version(3, 5, 1, 0);
			if (ver_3_5_1_0 <= args.NewCompilerVersion && args.PreviousCompilerVersion < ver_3_5_1_0)
			{
				// DistributeInternalAlarmIDs runs on each modifiable group, and a warning is
				// posted when it returns true. A group that cannot be modified gets the failure
				// warning only if it still contains ambiguous alarm IDs.
				TouchAlarmgroups(ver_3_5_1_0, Strings.AlarmInternalIds_Ambiguity_ResolutionFailed,
					delegate(AlarmGroupObject ago)
					{
						if (ago.DistributeInternalAlarmIDs())
						{
							string msg = string.Format(Strings.AlarmInternalIds_Ambiguity_Resolved, ago.MetaObject.Name);
							AddAlarmGroupObjectWarning(msg, ago);
						}
					},
					delegate(AlarmGroupObject ago)
					{
						return ago.ContainsAmbigousAlarmIDs();
					});
			}

			Version ver_3_5_8_10 = new Version(3, 5, 8, 10);
			if (ver_3_5_8_10 <= args.NewCompilerVersion && args.PreviousCompilerVersion < ver_3_5_8_10)
			{
				// No action is passed, so modifiable groups are only written back with SetObject.
				// Every group that cannot be modified gets the failure warning, because the
				// condition always returns true.
				TouchAlarmgroups(ver_3_5_8_10, Strings.AlarmGroupInternalError_ResolutionFailed, null,
					delegate(AlarmGroupObject ago) { return true; });
			}

			Version ver_3_5_11_0 = new Version(3, 5, 11, 0);
			if (ver_3_5_11_0 <= args.NewCompilerVersion && args.PreviousCompilerVersion < ver_3_5_11_0)
			{
				// Same pattern for alarm ID 0: EliminateInternalAlarmIDs0 runs on modifiable
				// groups, and read-only groups get the failure warning only when they still
				// contain an ID of 0.
				TouchAlarmgroups(ver_3_5_11_0, Strings.AlarmInternalIds_0_ResolutionFailed,
					delegate(AlarmGroupObject ago)
					{
						if (ago.EliminateInternalAlarmIDs0())
						{
							string msg = string.Format(Strings.AlarmInternalIds_0_Resolved, ago.MetaObject.Name);
							AddAlarmGroupObjectWarning(msg, ago);
						}
					},
					delegate(AlarmGroupObject ago)
					{
						return ago.ContainsAlarmID0();
					});
			}
		}

		/// <summary>
		/// Visits every object of the primary project and handles those whose type is
		/// AlarmGroupObject or derived from it. A group that can be taken for modification gets the
		/// optional action and is written back with SetObject(..., true). A group that cannot is
		/// read instead, and if warningCondition holds, a warning is posted from warningPattern
		/// with the group name as {0} and the threshold version as {1}. warningCondition is called
		/// only on that read path, so it must not be null when any group is read-only.
		/// </summary>
		private void TouchAlarmgroups(Version verForTouchAlarmGroups, string warningPattern, Action<AlarmGroupObject> optActionOnAlarmGroup, Predicate<AlarmGroupObject> warningCondition)
		{
			int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
			{
				IMetaObjectStub mostub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
				if (typeof(AlarmGroupObject).IsAssignableFrom(mostub.ObjectType))
				{
					// A null result means GetObjectToModify threw or returned no AlarmGroupObject,
					// and the group is routed to the warning branch.
					AlarmGroupObject ago = GetModifiableAlarmGroup(mostub);
					if (ago != null)
					{
						if (optActionOnAlarmGroup != null)
						{
							optActionOnAlarmGroup(ago);
						}
						APEnvironment.ObjectMgr.SetObject(ago.MetaObject, true);
					}
					else
					{
						ago = APEnvironment.ObjectMgr.GetObjectToRead(mostub.ProjectHandle, mostub.ObjectGuid).Object as AlarmGroupObject;
						if (warningCondition(ago))
						{
							Version ver = verForTouchAlarmGroups;
							// The threshold is shown to the user as the version returned by
							// MapFromInternalToOEM, not as the internal version.
							ver = APEnvironment.CompilerVersionMgr.MapFromInternalToOEM(verForTouchAlarmGroups);
							string msg = string.Format(warningPattern, ago.MetaObject.Name, ver);
							AddAlarmGroupObjectWarning(msg, ago);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds a warning to the message storage under AlarmManagementMessageCategory.Singleton,
		/// tied to the group's project handle and object GUID so that the message refers to that
		/// group.
		/// </summary>
		void AddAlarmGroupObjectWarning(string text, AlarmGroupObject ago)
		{
			Debug.Assert(text != null, "text != null");
			Debug.Assert(ago != null, "ago != null");

			AlarmManagementMessage msg = new AlarmManagementMessage(text, ago.MetaObject.ProjectHandle, ago.MetaObject.ObjectGuid, 0L, _3S.ElreVia.Core.Messages.Severity.Warning);
			APEnvironment.MessageStorage.AddMessage(AlarmManagementMessageCategory.Singleton, msg);
		}

		/// <summary>
		/// Returns null both when GetObjectToModify throws, for any reason, and when the object is
		/// not an AlarmGroupObject; callers cannot tell these cases apart.
		/// </summary>
		private AlarmGroupObject GetModifiableAlarmGroup(IMetaObjectStub mos)
		{
			Debug.Assert(mos != null, "mos != null");
			try
			{
				IMetaObject ip = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
				return ip.Object as AlarmGroupObject;
			}
			catch
			{
			}
			return null;
		}

		void OnEngine_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// Detaches from the old project's structure and attaches to the new one's.
			if (null != this._projectStructure)
			{
				this._projectStructure.Changed -=
					new EventHandler<PSChangedEventArgs>(ProjectStructure_OnProjectChanged);
			}
			// A null newProject leaves _projectStructure null, so no structure changes are handled
			// until the next switch.
			this._projectStructure = null == newProject ? null : APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);

			if (null != this._projectStructure)
			{
				this._projectStructure.Changed +=
					new EventHandler<PSChangedEventArgs>(ProjectStructure_OnProjectChanged);
			}
		}

		/// <summary>
		/// True when the node's object type implements IUpdateableGuids; used to pick the pasted
		/// objects whose GUID references must be refreshed.
		/// </summary>
		static private bool IsIUpdateableGuidsImplementor(IPSNode psNode)
		{
			return typeof(IUpdateableGuids).IsAssignableFrom(psNode.ObjectType);
		}

		/// <summary>
		/// Handles one batch of structure changes in three passes. The first refreshes GUID
		/// references of pasted objects. The second adds default objects and releases alarm class
		/// references. The third dispatches each change to the add, remove and modify helpers. The
		/// third pass is gated by the EnableProjectStructureEvents flag read through
		/// APEnvironment.EventListener.
		/// </summary>
		void ProjectStructure_OnProjectChanged(object sender, PSChangedEventArgs e)
		{
			IProject primProj = APEnvironment.Engine.Projects.PrimaryProject;
			if (primProj != null)
			{
				// If pasting an object into a project, update the lanugage model 
				// guid references of pasted objects
				foreach (IPSChange change in e.Changes)
				{
					// The cast to IPSAdd happens only after the Add check has passed, because &&
					// short-circuits, so other change kinds are never cast.
					if ((PSChangeAction.Add == change.Action)
							&& (null != ((IPSAdd)change).PastedObject)
							&& IsIUpdateableGuidsImplementor(change.AffectedNode))
					{
						UpdateLanguageModelGuids(change.AffectedNode);
					}
				}
			}

			// An empty batch skips both the defaulting step and the release of class references.
			if (1 <= e.Changes.Length)
			{
				this.AddAdditionalAlarmConfigurationObjects(e.Changes);

				if (PSChangeAction.Add == e.Changes[0].Action)
				{
					// It may be aroused, that an alarm group was deleted and used alarm classes became unused:
					// - scan child nodes of parent node for result of that action
					// - skip first node, because there shouldn't release alarm class references of node, that is inserted itself
					for (int nCounter = 1; nCounter < e.Changes.Length; nCounter++)
					{
						// Only Modify changes on alarm groups after index 0 release their class
						// references. Example: in the batch Add(config), Modify(group A),
						// Remove(x), only index 1 is handled.
						if ((PSChangeAction.Modify == e.Changes[nCounter].Action) && (typeof(IAlarmGroupObject).IsAssignableFrom(e.Changes[nCounter].AffectedNode.ObjectType)))
						{
							IMetaObject metaObj = null;
							try
							{
								metaObj = APEnvironment.ObjectMgr.GetObjectToModify(e.Changes[nCounter].AffectedNode.ProjectHandle, e.Changes[nCounter].AffectedNode.ObjectGuid);
							}
							catch { } // you cannot get the object for an object, that is invalidated already

							if (null != metaObj)
							{
								AlarmGroupObject ago = metaObj.Object as AlarmGroupObject;
								if (null != ago)
								{
									ago.ReleaseAlarmClassReferences(e.Changes[nCounter].AffectedNode.ProjectHandle);
								}
								// SetObject runs even when the object is not an AlarmGroupObject,
								// so every object taken for modification here is handed back.
								APEnvironment.ObjectMgr.SetObject(metaObj, true);
							}
						}
					}
				}
			}
			if (APEnvironment.EventListener.EnableProjectStructureEvents)
			{
				for (int nCount = 0; nCount < e.Changes.Length; nCount++)
				{
					IPSNode node = e.Changes[nCount].AffectedNode;
					switch (e.Changes[nCount].Action)
					{
						case PSChangeAction.Add:
							ProjectStructure_OnProjectChanged_OnObjectAdded(node.ProjectHandle, node.ObjectGuid);
							break;
						case PSChangeAction.Remove:
							// The parent GUID is read from the node at removal time; Guid.Empty is
							// passed when the node has no parent.
							IPSNode ps = node.ParentNode;
							Guid ParentObject = Guid.Empty;
							if (null != ps)
							{
								ParentObject = ps.ObjectGuid;
							}
							ProjectStructure_OnProjectChanged_OnObjectRemoved(node.ObjectType, node.ProjectHandle, node.ObjectGuid, ParentObject, node.GetName(false));
							break;
						case PSChangeAction.Modify:
							ProjectStructure_OnProjectChanged_OnObjectModified(node.ProjectHandle, node.ObjectGuid);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Creates text list object for alarm group object, if necessary. Initializes text list reference in any case.
		/// </summary>
		private void OnObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
		{
			this.CreateOrInvalidateTextlist(e);
		}

		/// <summary>
		/// Check whether metaObject is a parent object of rootObject - directly or indirecty (any level above client).
		/// </summary>
		/// <returns>true, if metaObject is a parent object of rootObject; false, otherwise.</returns>
		bool IsParentObjectOf(int iProjectHandleRoot, Guid gdRootObject, IMetaObject metaObject)
		{
			// The early exits cover a different project, an object without a parent, and the
			// object being the root itself. All three give false, so the root never counts as its
			// own descendant.
			if (iProjectHandleRoot != metaObject.ProjectHandle) return false;

			if (Guid.Empty == metaObject.ParentObjectGuid) return false;

			if (metaObject.ObjectGuid == gdRootObject) return false;

			IMetaObjectStub mos_Curr = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
			// Walks up the ancestor chain one stub at a time until the root GUID is met or a stub
			// without a parent ends the walk. Example: for root R and an object whose chain is
			// C→B→R, the loop sees B, then R, and returns true.
			while (null != mos_Curr)
			{
				if (mos_Curr.ObjectGuid == gdRootObject)
				{
					return true;
				}
				if (Guid.Empty == mos_Curr.ParentObjectGuid)
				{
					mos_Curr = null;
				}
				else
				{
					mos_Curr = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandleRoot, mos_Curr.ParentObjectGuid);
				}
			}

			return false;
		}

		/// <summary>
		/// Adds the task only when the alarm configuration lies under an application. The task
		/// utilities are initialized on the alarm configuration's GUID. AddTask gets
		/// POU_TO_CALL_IN_TASK, the name AlarmManagerTask and the fixed remaining arguments shown.
		/// </summary>
		private void AddAlarmManagerLibraryAndTask(int iProjectHandle, Guid guidAlarmConfiguration)
		{
			IMetaObjectStub mosApplication = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, guidAlarmConfiguration, typeof(IApplicationObject));
			if (null != mosApplication)
			{
				ITaskConfigUtilities3 taskConfUtil = APEnvironment.CreateTaskConfigUtilities();
				taskConfUtil.Initialize(iProjectHandle, guidAlarmConfiguration);
				taskConfUtil.AddTask(POU_TO_CALL_IN_TASK, "AlarmManagerTask", "alarmmanager", 50, false, true);
			}
		}

		/// <summary>
		/// For an added alarm configuration, the alarm manager library is inserted into the
		/// application that owns it.
		/// </summary>
		private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (typeof(IAlarmConfigurationObject).IsAssignableFrom(mos.ObjectType))
			{
				// mos is reassigned here. For an alarm configuration, the later null check and the
				// type passed on therefore refer to the owning application, and no visualisation
				// check runs when no application owns the configuration. For any other object, mos
				// is still the added object's stub.
				mos = APEnvironment.ObjectMgrUtilities.FindOwningObject(e.ProjectHandle, e.ObjectGuid, typeof(IApplicationObject));
				if (null != mos)
				{
					Guid guidApplObj = mos.ObjectGuid;
					LibraryUtility.TryToInsertAlarmManagerLibrary(e.ProjectHandle, guidApplObj);
				}
			}

			if (null != mos)
			{
				CheckVisuRelevantAlarmObjectChanged(mos.ObjectType, e.ProjectHandle, e.ObjectGuid, e.ObjectGuid);
			}
		}

		/// <summary>
		/// Removes POU_TO_CALL_IN_TASK, with the flag true, from the task configuration reached
		/// through the removed object's parent. It repeats its caller's check of the type and the
		/// enable flag.
		/// </summary>
		private void RemoveTaskConfigPou(ObjectRemovedEventArgs e)
		{
			if (typeof(IAlarmConfigurationObject).IsAssignableFrom(e.MetaObject.Object.GetType()) && this._bEnableProjectStructureEvents)
			{
				ITaskConfigUtilities3 taskConfUtil = APEnvironment.CreateTaskConfigUtilities();
				taskConfUtil.Initialize2(e.MetaObject.ProjectHandle, e.MetaObject.ParentObjectGuid);
				taskConfUtil.RemovePou(POU_TO_CALL_IN_TASK, true);
			}
		}

		/// <summary>
		/// The parent GUID is the starting point for finding the owning application, while the add
		/// and modify handlers start from the object's own GUID.
		/// </summary>
		private void ObjectMgr_ObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			CheckVisuRelevantAlarmObjectChanged(e.MetaObject.Object.GetType(), e.MetaObject.ProjectHandle, e.MetaObject.ObjectGuid, e.MetaObject.ParentObjectGuid);

			if (typeof(IAlarmConfigurationObject).IsAssignableFrom(e.MetaObject.Object.GetType()) && this._bEnableProjectStructureEvents)
			{
				/*
				 * Method ObjectMgr_ObjectRemoved is also called for children of a removed root object.
				 * In that case the task POU must not be removed, so RemoveTaskConfigPou is skipped.
				 */
				ObjectRemovedEventArgs2 e2 = e as ObjectRemovedEventArgs2;
				if (null != e2)
				{
					// Only the root of a removal removes the task POU. IsParentObjectOf returns
					// false for the root itself, so the root proceeds, and true for its
					// descendants, so they skip. Without the extended args, every removed alarm
					// configuration removes the POU.
					if (!this.IsParentObjectOf(e2.RootProjectHandle, e2.RootObjectGuid, e2.MetaObject))
					{
						RemoveTaskConfigPou(e);
					}
				}
				else
				{
					RemoveTaskConfigPou(e);
				}
			}
		}

		/// <summary>
		/// Of all modified objects, only remote alarms objects trigger the visualisation check
		/// here.
		/// </summary>
		void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (typeof(IRemoteAlarmsObject).IsAssignableFrom(mos.ObjectType))
			{
				CheckVisuRelevantAlarmObjectChanged(mos.ObjectType, e.ProjectHandle, e.ObjectGuid, e.ObjectGuid);
			}
		}

		/// <summary>
		/// Passes the download event to every DatabaseFileAlarmStorageObject under the alarm
		/// configuration. This happens only when exactly one alarm configuration is found for
		/// e.GuidObject and the download reported no exception.
		/// </summary>
		private void OnOnlineMgr_DuringApplicationDownload(object sender, _3S.ElreVia.Core.Online.OnlineEventArgs e)
		{
			if (e is OnlineDownloadEventArgs2 && ((OnlineDownloadEventArgs2)e).DownloadException != null)
				return;	// On errors, the file was not downloaded

			Debug.Assert(APEnvironment.Engine.Projects.PrimaryProject != null);
			Guid g = e.GuidObject;

			// get alarm configuration object meta data stub
			List<IObject> list = APEnvironment.ObjectMgrUtilities.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle, typeof(IAlarmConfigurationObject), g);
			if (1 == list.Count)
			{
				// get all children
				List<IObject> childList = APEnvironment.ObjectMgrUtilities.GetAllObjects(list[0].MetaObject.ProjectHandle, typeof(IDatabaseFileAlarmStorageObject), list[0].MetaObject.ObjectGuid);
				if (null != childList)
				{
					foreach (IObject obj in childList)
					{
						if (obj is DatabaseFileAlarmStorageObject)
						{
							((DatabaseFileAlarmStorageObject)obj).OnDuringDownload(e);
						}
					}
				}
			}
		}

		// This will be called directly after the download of the active application.
		// The path is known, so copy the file to the right path.
		private static void OnOnlineMgr_AfterOfflineBootapplication(object sender, OnlineEventArgs e)
		{
			// Acts only for OnlineEventArgs2 whose Cause is CompleteBootApplicationToFlash, while
			// a primary project exists and Data is a string path.
			OnlineEventArgs2 ce = e as OnlineEventArgs2;
			if (ce != null && OnlineEventCause.CompleteBootApplicationToFlash == ce.Cause)
			{
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				if (primaryProject != null)
				{
					int iProjectHandle = primaryProject.Handle;
					Guid guidConfigObj = e.GuidObject;
					IMetaObjectStub mosConfigObj = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, guidConfigObj);

					string stDestFolderArchives = ce.Data as string;
					if (null != stDestFolderArchives)
					{
						List<IMetaObjectStub> list = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(iProjectHandle, typeof(IAlarmConfigurationObject), guidConfigObj);
						// Requires exactly one alarm configuration under the object and exactly
						// one storage child that is a DatabaseFileAlarmStorageObject; any other
						// count does nothing.
						if (1 == list.Count)
						{
							// get all children
							List<IObject> childList = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmStorageObject), list[0].ObjectGuid);
							if (1 == childList.Count)
							{
								DatabaseFileAlarmStorageObject alarmStorage = childList[0] as DatabaseFileAlarmStorageObject;
								if (null != alarmStorage)
								{
									// The owning device object supplies the GUID and the project
									// handle for the offline downloader, which is named after the
									// configuration object.
									IMetaObjectStub mosInFileT = APEnvironment.ObjectMgrUtilities.FindOwningObject(
										iProjectHandle, mosConfigObj.ObjectGuid,
										typeof(_3S.ElreVia.DeviceObject.IDeviceObject));
									IAlarmStorageDownload alarmStorageDownload = alarmStorage.
										CreateAlarmStorageDownloaderOffline(mosConfigObj.Name, mosInFileT.ObjectGuid, mosInFileT.ProjectHandle).
										DetermineDownload();

									// Drops the last backslash-separated segment of the Data path.
									// Example: D:\Boot\App\file.app splits into four parts, and
									// the first three are rejoined by CombinePath to D:\Boot\App.
									// Split always returns at least one element, so the copy
									// length is never negative.
									string[] stPathes = stDestFolderArchives.Split(new char[] { '\\' });
									string[] stRoot = new string[stPathes.Length - 1];
									Array.Copy(stPathes, stRoot, stPathes.Length - 1);

									try
									{
										string srcFileName;
										// The destination is the boot folder, then
										// PlcLogic\alarms, then the storage's optional
										// SubDirectory, then the storage file name.
										// CreateFoldersForOfflineBootApplication creates any
										// missing folders before AuthFile.Create opens the file.
										using (AuthFileStream destination = AuthFile.Create(System.IO.Path.Combine(
											CreateFoldersForOfflineBootApplication(
												CombinePath(stRoot),
												"PlcLogic\\alarms",
												alarmStorage.SubDirectory),
											alarmStorageDownload.AlarmStorageFileName)))
										{
											using (System.IO.FileStream source = alarmStorageDownload.GetFileStream())
											{
												srcFileName = source.Name;
												AlarmCommon.CopyStream(source, destination);
											}
										}
										// The source file is deleted only after both using blocks
										// have closed their streams. If anything in the try
										// throws, the deletion is skipped and the exception
										// message is shown through MessageService.Error.
										AlarmCommon.SafeDeleteTempAuthFile(srcFileName);
									}
									catch (Exception ex)
									{
										APEnvironment.MessageService.Error(ex.Message, string.Empty);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Joins the given path parts, with a backslash between each of them.
		/// </summary>
		/// <param name="stPaths">Path parts to join.</param>
		/// <returns>The joined path.</returns>
		private static string CombinePath(params string[] stPaths)
		{
			System.Text.StringBuilder joinPath = new System.Text.StringBuilder();
			if (null != stPaths)
			{
				// A null or empty array yields an empty string, and a single part is returned
				// unchanged. Example: {"a", "b", "c"} gives a\b\c.
				for (int i = 0; i < stPaths.Length; i++)
				{
					if (0 < i) // string between each path, not at the end and not that the first
					{
						joinPath.Append("\\");
					}
					joinPath.Append(stPaths[i]);
				}
			}
			return joinPath.ToString();
		}

		/// <summary>
		/// Creates the "/PlcLogic/alarms" folder, if not already done.
		/// </summary>
		/// <param name="stBootApplicationFolder">Folder of the boot application.</param>
		/// <param name="stPlcLogicFolder">Relative folder below the boot application folder.</param>
		/// <param name="stOptionalAlarmStorageFolder">Optional subfolder of the alarm storage.</param>
		/// <returns>The complete path of the created folder.</returns>
		private static string CreateFoldersForOfflineBootApplication(string stBootApplicationFolder, string stPlcLogicFolder, string stOptionalAlarmStorageFolder)
		{
			string stCompletePath = System.IO.Path.Combine(stBootApplicationFolder, stPlcLogicFolder);
			// A null or empty subfolder leaves the path at the boot folder plus stPlcLogicFolder.
			// Directory.CreateDirectory creates every missing level and does nothing when the
			// folder already exists.
			if (!string.IsNullOrEmpty(stOptionalAlarmStorageFolder))
			{
				stCompletePath = System.IO.Path.Combine(stCompletePath, stOptionalAlarmStorageFolder);
			}
			System.IO.Directory.CreateDirectory(stCompletePath);
			return stCompletePath;
		}

		/// <summary>
		/// If
		/// a) A new alarm configuration object is added 
		/// b) and there are no alarm groups in the project
		/// c) and there are no alarm classes in the project
		/// then some alarm classes are added
		/// </summary>
		private void AddAdditionalAlarmConfigurationObjects(IPSChange[] projectStructureChanges)
		{
			if (projectStructureChanges != null)
			{
				bool bNewAlarmConfigurationObject = false;
				// true if the added alarm configuration object was pasted.
				bool bAlarmConfigurationObjectWithNoChildren = false; 
				bool bAlarmConfigurationObjectModified = false;
				bool bOtherAlarmConfigurationObject = false;

				Guid guidAlarmConfiguration = Guid.Empty;
				int iProjectHandle = 0;
				IAlarmConfigurationObject alarmConfigurationObj = null;
				// Scans the whole batch. An Add of an alarm configuration records its object, GUID
				// and project handle, and the last such Add wins. A Modify of an alarm
				// configuration sets the modified flag. Any change to a group, class or storage
				// sets bOtherAlarmConfigurationObject.
				for(int i = 0; i < projectStructureChanges.Length; i++)
				{
					if (typeof(IAlarmConfigurationObject).IsAssignableFrom(projectStructureChanges[i].AffectedNode.ObjectType))
					{
						if (PSChangeAction.Add == projectStructureChanges[i].Action)
						{
							bNewAlarmConfigurationObject = true;
							alarmConfigurationObj = projectStructureChanges[i].AffectedNode.GetObject(false) as IAlarmConfigurationObject;
							guidAlarmConfiguration = projectStructureChanges[i].AffectedNode.ObjectGuid;
							iProjectHandle = projectStructureChanges[i].AffectedNode.ProjectHandle;
							IPSAdd psaNode = projectStructureChanges[i] as IPSAdd;
							if (null != psaNode)
							{
								bAlarmConfigurationObjectWithNoChildren = (null != psaNode.PastedObject);
							}
						}
						if (PSChangeAction.Modify == projectStructureChanges[i].Action)
						{
							bAlarmConfigurationObjectModified = true;
						}
					}
					// childs
					else if (
						typeof(IAlarmGroupObject).IsAssignableFrom(projectStructureChanges[i].AffectedNode.ObjectType) ||
						typeof(IAlarmClassObject).IsAssignableFrom(projectStructureChanges[i].AffectedNode.ObjectType) ||
						typeof(IAlarmStorageObject).IsAssignableFrom(projectStructureChanges[i].AffectedNode.ObjectType))
					{
						bOtherAlarmConfigurationObject = true;
					}
				}
				bool bAddPredefinedAlarmClasses = false;
				// Defaults are added in two cases. The first is a plain add, with no modify and no
				// child changes. The second is an add plus a modify of the configuration, with no
				// child changes, not pasted, in a batch of 2 or 3 changes. Example: [Add config,
				// Modify config] has length 2 and gets the defaults.
				if (bNewAlarmConfigurationObject && !bAlarmConfigurationObjectModified && !bOtherAlarmConfigurationObject) // This determines "Add" action
				{
					bAddPredefinedAlarmClasses = true;
				}
				else if (bNewAlarmConfigurationObject && bAlarmConfigurationObjectModified && !bOtherAlarmConfigurationObject && !bAlarmConfigurationObjectWithNoChildren) // This determines the "Cut" action.
				{
					bAddPredefinedAlarmClasses = ((2 == projectStructureChanges.Length) || (3 == projectStructureChanges.Length));
				}

				if (bAddPredefinedAlarmClasses)
				{
					// Each class name falls back to the fixed name when the localized one is not a
					// valid object name; the priorities passed are 10, 30 and 100.
					this.AddPredefinedAlarmClass(iProjectHandle, guidAlarmConfiguration, Strings.AlarmClassErrorDefault_Name, "Error", 10, AcknowledgeMethod.Alternating);
					this.AddPredefinedAlarmClass(iProjectHandle, guidAlarmConfiguration, Strings.AlarmClassWarningDefault_Name, "Warning", 30, AcknowledgeMethod.CommonManual);
					this.AddPredefinedAlarmClass(iProjectHandle, guidAlarmConfiguration, Strings.AlarmClassInfoDefault_Name, "Info", 100, AcknowledgeMethod.CommonManual);

					// Add storage only if the storage target setting of the alarm configuration is set
					bool doAddStorage = true;
					// When the added object could not be read as IAlarmConfigurationObject,
					// doAddStorage stays true and the storage is added anyway.
					if (null != alarmConfigurationObj)
					{
						if (!AlarmCommon.IsTargetSettingKeySet(alarmConfigurationObj, LocalTargetSettings.Storage))
						{
							doAddStorage = false;
						}
					}
					if (doAddStorage)
					{
						this.AddPredefinedObject<IDatabaseFileAlarmStorageObject>(iProjectHandle, new Func<IDatabaseFileAlarmStorageObject>(APEnvironment.CreateDatabaseFileAlarmStorageObject),
							guidAlarmConfiguration, Strings.AlarmStorageDefault_Name, "AlarmStorage", alarmConfigurationObj);
					}
				}

				// The library task is added for every new alarm configuration, including when no
				// defaults were added.
				if (bNewAlarmConfigurationObject)
				{
					AddAlarmManagerLibraryAndTask(iProjectHandle, guidAlarmConfiguration);
				}
			}
		}

		/// <summary>
		/// Creates an alarm class with the given priority and acknowledge method and adds it under
		/// the alarm configuration with a fresh GUID.
		/// </summary>
		private void AddPredefinedAlarmClass(int iProjectHandle, Guid gdAlarmConfiguration, string stLocalizedName, string stDefaultName, byte byPriority, AcknowledgeMethod eAcknowledgeMethod)
		{
			string stName = stLocalizedName;
			// When the localized name is no valid object name, the fixed default name is used in
			// its place. Otherwise the localized name is used.
			if (!AlarmConfigurationChildObject.IsValidObjectName(stName))
			{
				stName = stDefaultName;
			}
			IAlarmClassObject ignored = APEnvironment.CreateAlarmClassObject();
			ignored.Priority = byPriority;
			ignored.AcknowledgeMethod = eAcknowledgeMethod;
			APEnvironment.ObjectMgr.AddObject(iProjectHandle, gdAlarmConfiguration, Guid.NewGuid(), ignored, stName, -1);
		}

		/// <summary>
		/// Works like AddPredefinedAlarmClass, except that creatorFunc supplies the object. Only a
		/// database file storage has the target settings derived from objParent applied before it
		/// is added.
		/// </summary>
		private void AddPredefinedObject<T>(int iProjectHandle, Func<T> creatorFunc, Guid gdAlarmConfiguration, string stLocalizedName, string stDefaultName,
			IObject objParent) where T : IObject
		{
			string stName = stLocalizedName;
			// Same name choice as in AddPredefinedAlarmClass: the fixed default name replaces the
			// localized name when IsValidObjectName returns false.
			if (!AlarmConfigurationChildObject.IsValidObjectName(stName))
			{
				stName = stDefaultName;
			}
			T obj = creatorFunc();
			IDatabaseFileAlarmStorageObject dbFileAlarmStorObj = obj as IDatabaseFileAlarmStorageObject;
			if (null != dbFileAlarmStorObj)
			{
				ApplyTargetSettings(dbFileAlarmStorObj, objParent);
			}
			APEnvironment.ObjectMgr.AddObject(iProjectHandle, gdAlarmConfiguration, Guid.NewGuid(), obj, stName, -1);
		}

		/// <summary>
		/// Looks up target settings by the device identification derived from objParent; if they
		/// are not ITargetSettings2, nothing is applied. The limit and the subdirectory are applied
		/// independently, each only when its key exists.
		/// </summary>
		private void ApplyTargetSettings(IDatabaseFileAlarmStorageObject AlarmStorageObj, IObject objParent)
		{
			IDeviceIdentification devId = AlarmCommon.GetDeviceId(objParent);
			ITargetSettings2 targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devId) as ITargetSettings2;
			if (null != targetSettings)
			{
				if (targetSettings.HasSetting("alarmmanager\\storage\\limit"))
				{
					ApplyTargetSetting_LimitType(AlarmStorageObj, targetSettings);
				}
				if (targetSettings.HasSetting("alarmmanager\\storage\\Subdirectory"))
				{
					AlarmStorageObj.SubDirectory = LocalTargetSettings.StorageSubdirectory.GetStringValue(targetSettings);
				}
			}
		}

		private void ApplyTargetSetting_LimitType(IDatabaseFileAlarmStorageObject AlarmStorageObj, ITargetSettings2 targetSettings)
		{
			// Values outside the range from 0 to StorageSize leave the storage's FileLimit
			// unchanged. For CountRecords, a missing or non-positive limit value also leaves it
			// unchanged.
			int eLimitType = LocalTargetSettings.StorageLimitType.GetIntValue(targetSettings);
			if (0 <= eLimitType && eLimitType <= (int)FileLimit.StorageSize)
			{
				switch ((FileLimit)eLimitType)
				{
					case FileLimit.NoLimit:
						AlarmStorageObj.FileLimit = new NoLimit();
						break;
					case FileLimit.CountRecords:
						if (targetSettings.HasSetting("alarmmanager\\storage\\limitvalue"))
						{
							int iNumberOfRecords = LocalTargetSettings.StorageLimitValue.GetIntValue(targetSettings);
							if (0 < iNumberOfRecords)
							{
								CountRecordsLimit countRecordsLimit = new CountRecordsLimit();
								countRecordsLimit.CountRecords = (ulong)iNumberOfRecords;
								AlarmStorageObj.FileLimit = countRecordsLimit;
							}
						}
						break;
					case FileLimit.StorageSize:
						this.ApplyTargetSettings_StorageSize(AlarmStorageObj, targetSettings);
						break;
				}
			}
		}

		/// <summary>
		/// Converts a byte count into a larger unit by dividing the size by 1024 and multiplying
		/// the unit by 1024 until the size drops below 1024. Example: 5242880 becomes 5120 with
		/// unit BYTE×1024, then 5 with unit BYTE×1024×1024. Integer division drops remainders, so
		/// 1536 gives size 1. Values below 1024 leave FileLimit unchanged.
		/// </summary>
		private void ApplyTargetSettings_StorageSize(IDatabaseFileAlarmStorageObject AlarmStorageObj, ITargetSettings2 targetSettings)
		{
			if (targetSettings.HasSetting("alarmmanager\\storage\\limitvalue"))
			{
				int iStorageSize = LocalTargetSettings.StorageLimitValue.GetIntValue(targetSettings);
				if (1024 <= iStorageSize)
				{
					StorageSizeLimit limit = new StorageSizeLimit();
					StorageSizeUnit unit = StorageSizeUnit.BYTE;
					while (1024 <= iStorageSize)
					{
						iStorageSize = iStorageSize / 1024;
						unit = (StorageSizeUnit)((long)unit * 1024);
					}
					limit.Size = (ulong)iStorageSize;
					limit.Unit = unit;
					AlarmStorageObj.FileLimit = limit;
				}
			}
		}

		/// <summary>
		/// SetObject in the finally block hands the object back even when UpdateGuids throws.
		/// bChanged is true only when the object implements IUpdateableGuids and UpdateGuids
		/// returned normally.
		/// </summary>
		private void UpdateLanguageModelGuids(IPSNode psNode)
		{
			IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToModify(psNode.ProjectHandle, psNode.ObjectGuid);
			if (null != obj)
			{
				bool bChanged = false;
				try
				{
					IUpdateableGuids ugLangMod = obj.Object as IUpdateableGuids;
					if (ugLangMod != null)
					{
						ugLangMod.UpdateGuids();
						bChanged = true;
					}
				}
				finally
				{
					APEnvironment.ObjectMgr.SetObject(obj, bChanged);
				}
			}
		}

		/// <summary>
		/// For a new alarm group, adds a text list next to the group and points the group's
		/// TextListReference at it. If the group already referenced a text list, a clone of that
		/// list is added in its place, so the new group gets its own list object.
		/// </summary>
		private void CreateOrInvalidateTextlist(ObjectAddingEventArgs e)
		{
			AlarmGroupObject alarmGroup = e.Object as AlarmGroupObject;
			if (null != alarmGroup)
			{
				string stNameTextList = e.Name;
				NameGuidReference nameGuidRefTextList = alarmGroup.TextListReference;

				ITextListObject newTextList = APEnvironment.CreateTextListObject();
				Guid guidTextList = Guid.NewGuid();
				if (null != nameGuidRefTextList)
				{
					IMetaObject metaObjTextList = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, nameGuidRefTextList.Guid);
					if (metaObjTextList.Object is ITextListObject)
					{
						ITextListObject textlist = metaObjTextList.Object as ITextListObject;
						if (null != textlist)
						{
							newTextList = (ITextListObject)textlist.Clone();
						}
					}
				}
				// Tries the group name first, then name_1 up to name_99, retrying only on
				// ObjectNameNotUniqueException; other exceptions propagate. Example: with Alarms
				// and Alarms_1 taken, the list is added as Alarms_2. The same GUID is reused on
				// every attempt.
				int iCounter = 0;
				bool bAdded = false;
				string stName = null;
				while (!bAdded && iCounter < 100)
				{
					try
					{
						// The first object should have the same name as the alarm group object (to make debugging easier, this will not be tested). 
						// It is a good bet, that is correct. 
						stName = stNameTextList;
						if (0 < iCounter)
						{
							stName = string.Format("{0}_{1}", stNameTextList, iCounter);
						}
						APEnvironment.ObjectMgr.AddObject(e.ProjectHandle, e.ParentObjectGuid, guidTextList, newTextList, stName, -1);
						bAdded = true;
					}
					catch (ObjectNameNotUniqueException)
					{
						iCounter++;
					}

				}
				nameGuidRefTextList = new NameGuidReference(guidTextList, stName);
				alarmGroup.TextListReference = nameGuidRefTextList;
			}
		}

		/// <summary>
		/// Runs for added, removed and modified objects. For alarm groups, non-template alarm
		/// classes and remote alarms objects, it finds the owning application from
		/// applObjectSearchingGuid and visits each visual object below it. A visual object whose
		/// alarm table or banner element matches has its language model put again with false;
		/// visual objects without a match are left alone.
		/// </summary>
		internal static void CheckVisuRelevantAlarmObjectChanged(Type objectType, int iProjectHandle, Guid objectGuid, Guid applObjectSearchingGuid)
		{
			bool bIsAlarmGroupObj = typeof(IAlarmGroupObject).IsAssignableFrom(objectType);
			bool bIsAlarmClassObj = (typeof(IAlarmClassObject).IsAssignableFrom(objectType) && !typeof(IAlarmClassTemplateObject).IsAssignableFrom(objectType));
			bool bIsRemoteAlarmInfoObj = typeof(IRemoteAlarmsObject).IsAssignableFrom(objectType);
			if (bIsAlarmGroupObj || bIsAlarmClassObj || bIsRemoteAlarmInfoObj)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgrUtilities.FindOwningObject(
					iProjectHandle, applObjectSearchingGuid,
					typeof(IApplicationObject));
				if (null != mos)
				{
					List<IObject> listVis = APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle,
						typeof(IVisualObject), mos.ObjectGuid);
					IAlarmTableComplexElementDelegate delegateCurrentlySelectedVisElem = null;
					foreach (IObject obj in listVis)
					{
						IVisualObject visObj = (IVisualObject)obj;
						bool bSetLanguageModel = false;
						foreach (IVisualElem elem in visObj.VisualElemList)
						{
							// Element type names are compared case-insensitively. One delegate is
							// created lazily and re-initialized for each alarm table or banner
							// element.
							if (elem.TypeName.Equals("VisuFbElemAlarmTable", StringComparison.OrdinalIgnoreCase) ||
								elem.TypeName.Equals("VisuFbElemAlarmBanner", StringComparison.OrdinalIgnoreCase))
							{
								if (delegateCurrentlySelectedVisElem == null)
								{
									delegateCurrentlySelectedVisElem = APEnvironment.CreateAlarmTableComplexElementDelegate();
								}

								delegateCurrentlySelectedVisElem.Initialize(elem);

								// For a remote alarms object, a match means GetAllValue equals
								// either the element's group setting or its class setting. For a
								// group or a class, only the corresponding setting counts. The
								// first match ends the element scan for that visual object.
								if (bIsRemoteAlarmInfoObj)
								{
									string sz_AlarmGroups = delegateCurrentlySelectedVisElem.GetAlarmGroups();
									string sz_AlarmClasses = delegateCurrentlySelectedVisElem.GetAlarmClasses();
									bSetLanguageModel = (delegateCurrentlySelectedVisElem.GetAllValue().Equals(sz_AlarmGroups) || delegateCurrentlySelectedVisElem.GetAllValue().Equals(sz_AlarmClasses));
								}
								else
								{
									string szValue = null;
									if (bIsAlarmGroupObj)
									{
										szValue = delegateCurrentlySelectedVisElem.GetAlarmGroups();
									}
									else if (bIsAlarmClassObj)
									{
										szValue = delegateCurrentlySelectedVisElem.GetAlarmClasses();
									}
									bSetLanguageModel = delegateCurrentlySelectedVisElem.GetAllValue().Equals(szValue);
								}

								if (bSetLanguageModel)
								{
									break;
								}
							}
						}

						// The put is skipped for visual objects that do not implement
						// ILanguageModelProvider.
						if (bSetLanguageModel && obj is ILanguageModelProvider)
						{
							ILanguageModelProvider lmObj = (ILanguageModelProvider)obj;
							APEnvironment.LanguageModelMgr.PutLanguageModel(lmObj, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gates RemoveTaskConfigPou and the removal handling in ObjectMgr_ObjectRemoved for this
		/// instance. ProjectStructure_OnProjectChanged reads the flag through
		/// APEnvironment.EventListener instead.
		/// </summary>
		public bool EnableProjectStructureEvents
		{
			get { return this._bEnableProjectStructureEvents; }
			set { this._bEnableProjectStructureEvents = value; }
		}

		/// <summary>
		/// The given alarm class object has no internal ID defined yet. Create a new unique one and
		/// assign it to the alarm class.
		/// </summary>
		/// <param name="mos">Meta object stub of alarm class, for which a new unique ID should be assigned.</param>
		private void DetermineAlarmClassInternalId(IMetaObjectStub mos)
		{
			IMetaObject metaObj = null;
			try
			{
				// Any exception from GetObjectToModify leaves metaObj null, and the method then
				// does nothing.
				metaObj = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
			}
			catch (Exception)
			{
			}
			if (metaObj != null)
			{
				AlarmClassObject alarmClass = metaObj.Object as AlarmClassObject;
				if (null != alarmClass)
				{
					// A class without a parent keeps its ID. Any other class receives the next ID
					// from its parent configuration's generator, whatever ID it had before.
					if (!Guid.Empty.Equals(mos.ParentObjectGuid))
					{
						AlarmConfigurationObject alarmConfig = APEnvironment.ObjectMgr
							.GetObjectToRead(mos.ProjectHandle, mos.ParentObjectGuid).Object
							as AlarmConfigurationObject;
						Debug.Assert(alarmConfig != null, "Class AlarmClassObject needs an instance of AlarmConfigurationObject as parent object");
						IUniqueIdGenerator idGenerator = alarmConfig.GetChildElementUniqueIdGenerator();
						alarmClass.InternalID =(uint) idGenerator.GetNext(true);
					}
				}
				// SetObject runs for every object taken for modification, also when it is not an
				// AlarmClassObject.
				APEnvironment.ObjectMgr.SetObject(metaObj, true);
			}
		}

		/// <summary>
		/// The given alarm group object has no internal ID defined yet. Create a new unique one and
		/// assign it to the alarm group.
		/// </summary>
		/// <param name="mos">Meta object stub of alarm group, for which a new unique ID should be assigned.</param>
		private void DetermineAlarmGroupInternalId(IMetaObjectStub mos)
		{
			IMetaObject metaObj = null;
			try
			{
				metaObj = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
			}
			catch (Exception)
			{
			}
			if (metaObj != null)
			{
				AlarmGroupObject alarmGroup = metaObj.Object as AlarmGroupObject;
				if (null != alarmGroup)
				{
					// Siblings are the alarm groups under the same parent, and the group itself is
					// excluded by GUID. Example: if a pasted group has ID 5 and a sibling also has
					// 5, the ID is reset to 0 and a new one is drawn. A unique non-zero ID is
					// kept.
					List<IObject> otherAlarmGroups = APEnvironment.ObjectMgrUtilities.GetAllObjects(mos.ProjectHandle, typeof(IAlarmGroupObject), mos.ParentObjectGuid);
					uint internalId = alarmGroup.InternalID;
					bool idIsDuplicate = false;
					foreach (IObject iobj in otherAlarmGroups)
					{
						if (!iobj.MetaObject.ObjectGuid.Equals(mos.ObjectGuid))
						{
							AlarmGroupObject otherAlarmGroup = iobj as AlarmGroupObject;
							if (null != otherAlarmGroup)
							{
								if (internalId == otherAlarmGroup.InternalID)
								{
									idIsDuplicate = true;
								}
							}
						}
					}
					if (idIsDuplicate)
					{
						alarmGroup.InternalID = 0;
					}
					// A group that arrives with ID 0 also gets a new ID here, as does one reset
					// because of a duplicate.
					if (alarmGroup.InternalID == 0)
					{
						AlarmConfigurationObject alarmConfig = APEnvironment.ObjectMgr
							.GetObjectToRead(mos.ProjectHandle, mos.ParentObjectGuid).Object
							as AlarmConfigurationObject;
						Debug.Assert(alarmConfig != null, "Class AlarmGroupObject needs an instance of AlarmConfigurationObject as parent object");
						IUniqueIdGenerator idGenerator = alarmConfig.GetChildElementUniqueIdGenerator();
						alarmGroup.InternalID = (uint)idGenerator.GetNext(true);
					}
				}
				APEnvironment.ObjectMgr.SetObject(metaObj, true);
			}
		}

		/// <summary>
		/// Takes the alarm configuration for modification and writes it back unchanged with
		/// SetObject(..., true). Exceptions are swallowed, so a configuration that cannot be taken
		/// is skipped.
		/// </summary>
		private void SetAlarmConfigurationModified(int iProjectHandle, Guid gdAlarmConfiguration)
		{
			IMetaObject metaObj = null;
			try
			{
				metaObj = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, gdAlarmConfiguration);
			}
			catch (Exception)
			{
			}
			if (metaObj != null)
			{
				APEnvironment.ObjectMgr.SetObject(metaObj, true);
			}
		}

		/// <summary>
		/// Called when a text list is added. Each alarm group under the same parent whose
		/// referenced text list is missing, and whose name equals the new list's name, is marked
		/// changed. A null reference counts as missing, and so does a reference for which
		/// GetMetaObjectStub throws.
		/// </summary>
		private void AssignTextListToAlarmGroupOnObjectAdded(IMetaObjectStub mos)
		{
			IObject iObjAgo;
			IEnumerator<IObject> enumerator = APEnvironment.ObjectMgrUtilities.GetAllObjects(mos.ProjectHandle, typeof(IAlarmGroupObject), mos.ParentObjectGuid).GetEnumerator();
			while (enumerator.MoveNext())
			{
				iObjAgo = enumerator.Current;
				AlarmGroupObject group = iObjAgo as AlarmGroupObject;
				if (null != group)
				{
					bool bTextListAlreadyExists = false;
					if (null != group.TextListReference)
					{
						try
						{
							APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, group.TextListReference.Guid);
							bTextListAlreadyExists = true; // textlist is existing, not need to continue
						}
						catch { }
					}
					if (
						!bTextListAlreadyExists &&
						null != group.MetaObject &&
						mos.Name.Equals(group.MetaObject.Name))
					{
						group.SetChanged();
					}
				}
			}
		}

		/// <summary>
		/// Called when a text list is modified: groups that reference it drop their cached
		/// TextList. A group whose own GUID and project handle equal mos's also gets its reference
		/// renamed to the group's name and drops its cached list.
		/// </summary>
		private void AssignTextListToAlarmGroupOnObjectModified(IMetaObjectStub mos)
		{
			IObject iObjAgo;
			IEnumerator<IObject> enumerator =
				APEnvironment.ObjectMgrUtilities.GetAllObjects(mos.ProjectHandle,
					typeof(IAlarmGroupObject),
					mos.ParentObjectGuid).GetEnumerator();
			while (enumerator.MoveNext())
			{
				iObjAgo = enumerator.Current;
				AlarmGroupObject group = iObjAgo as AlarmGroupObject;
				if (null != group)
				{
					// if textlist should be changed, we will initialize it freshly
					if (null != group.TextListReference)
					{
						if (mos.ObjectGuid.Equals(group.TextListReference.Guid))
						{
							group.TextList = null;
						}

						if (null != group.MetaObject)
						{
							if (group.MetaObject.ObjectGuid.Equals(mos.ObjectGuid))
							{
								if (group.MetaObject.ProjectHandle.Equals(mos.ProjectHandle))
								{
									group.TextListReference =
										new NameGuidReference(group.TextListReference.Guid, group.MetaObject.Name);
									group.TextList = null;
								}
							}
						}
					}
				}
			}

		}

		/// <summary>
		/// After an alarm class changes, each alarm in the sibling groups that refers to the class
		/// gets the current class object. This happens only when group and class share the same
		/// alarm configuration parent, but the group is marked changed in either case. The direct
		/// cast expects mos to be an alarm class.
		/// </summary>
		private void UpateModifiedAlarmClassInAlarms(IMetaObjectStub mos)
		{
			IMetaObject metaObjAlarmClass = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
			IAlarmClassObject alarmClass = (IAlarmClassObject)metaObjAlarmClass.Object;
			IObject iObj_Curr;
			IEnumerator<IObject> enumerator =
				APEnvironment.ObjectMgrUtilities.GetAllObjects(mos.ProjectHandle,
					typeof(IAlarmGroupObject),
					mos.ParentObjectGuid).GetEnumerator();
			while (enumerator.MoveNext())
			{
				iObj_Curr = enumerator.Current;
				AlarmGroupObject group = iObj_Curr as AlarmGroupObject;
				if (null != group)
				{
					bool bNeedSetChanged = false;
					IAlarm[] arAlarm = group.Alarms;
					if (null != arAlarm)
					{
						for (int i = 0; i < arAlarm.Length; i++)
						{
							IAlarmClassObject aco = null;
							try
							{
								aco = arAlarm[i].GetAlarmClass(mos.ProjectHandle);
								if ((null != aco) && (null != ((IObject)aco).MetaObject))
								{
									if (((IObject)alarmClass).MetaObject.ObjectGuid.Equals(((IObject)aco).MetaObject.ObjectGuid))
									{
										if (APEnvironment.ObjectMgrUtilities.HaveSameParent(group.MetaObject, metaObjAlarmClass, typeof(IAlarmConfigurationObject)))
										{
											arAlarm[i].SetAlarmClass(alarmClass);
										}
										bNeedSetChanged = true;
									}
								}
							}
							catch (AlarmClassNotFoundException) { }
						}
					}
					if (bNeedSetChanged)
					{
						group.SetChanged();
					}
				}
			}
		}

		/// <summary>
		/// Clears the class of each alarm, in the groups under parentObjectGuid, that refers to the
		/// removed class in the same project. Alarms whose class lookup throws
		/// AlarmClassNotFoundException are cleared too.
		/// </summary>
		private void InvalidateDeletedAlarmClassInAlarm(int iProjectHandle, Guid objectGuid, Guid parentObjectGuid)
		{
			foreach (IObject iObj in APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmGroupObject), parentObjectGuid))
			{
				AlarmGroupObject group = iObj as AlarmGroupObject;
				if (null != group)
				{
					IAlarm[] alarms = group.Alarms;
					if (null != alarms)
					{
						for (int i = 0; i < alarms.Length; i++)
						{
							try
							{
								IAlarmClassObject aco = alarms[i].GetAlarmClass(iProjectHandle);
								if (null != aco)
								{
									if (((IObject)aco).MetaObject.ObjectGuid.Equals(objectGuid))
									{
										if (((IObject)aco).MetaObject.ProjectHandle == iProjectHandle)
										{
											alarms[i].SetAlarmClass(null);
										}
									}
								}
							}
							catch (AlarmClassNotFoundException)
							{
								alarms[i].SetAlarmClass(null);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the cached TextList of every alarm group under the parent, whichever text list
		/// was removed.
		/// </summary>
		private void InvalidateDeletedTextListInAlarm(int iProjectHandle, Guid parentObjectGuid)
		{
			foreach (IObject iObj in APEnvironment.ObjectMgrUtilities.GetAllObjects(iProjectHandle, typeof(IAlarmGroupObject), parentObjectGuid))
			{
				AlarmGroupObject group = iObj as AlarmGroupObject;
				if (null != group)
				{
					group.TextList = null;
				}
			}
		}

		/// <summary>
		/// Alarm class templates are skipped entirely. Classes and groups get internal IDs, and
		/// classes, groups and storages mark the parent configuration modified. A text list
		/// triggers the group matching in AssignTextListToAlarmGroupOnObjectAdded.
		/// </summary>
		private void ProjectStructure_OnProjectChanged_OnObjectAdded(int iProjectHandle, Guid objectGuid)
		{
			bool bSetHostModified = false;
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, objectGuid);
			if (!typeof(IAlarmClassTemplateObject).IsAssignableFrom(mos.ObjectType))
			{
				if (typeof(IAlarmClassObject).IsAssignableFrom(mos.ObjectType))
				{
					bSetHostModified = true;
					this.DetermineAlarmClassInternalId(mos);
				}
				else if (typeof(IAlarmGroupObject).IsAssignableFrom(mos.ObjectType))
				{
					bSetHostModified = true;
					this.DetermineAlarmGroupInternalId(mos);
				}
				else if (typeof(IAlarmStorageObject).IsAssignableFrom(mos.ObjectType))
				{
					bSetHostModified = true;
				}
				else if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
				{
					this.AssignTextListToAlarmGroupOnObjectAdded(mos);
				}
			}
			if (bSetHostModified)
				this.SetAlarmConfigurationModified(iProjectHandle, mos.ParentObjectGuid);
		}

		/// <summary>
		/// Modified classes update the alarms that use them, and modified text lists refresh the
		/// groups. Classes, groups and storages mark their parent modified. Unlike the add path,
		/// templates are not excluded here.
		/// </summary>
		private void ProjectStructure_OnProjectChanged_OnObjectModified(int nProjectHandle, Guid objectGuid)
		{
			bool bSetHostModified = false;
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			if (typeof(IAlarmClassObject).IsAssignableFrom(mos.ObjectType))
			{
				bSetHostModified = true;
				// We have to adapt alarm groups, though updating the group is done automatically for languagemodel.
				// This is potential RunTime performance but we will accept this, because of performance is not 
				// important while configuring.
				// If we don't update the group alarm group objects (means meta objects and run time objects)
				// determing the identifiers will fail.
				this.UpateModifiedAlarmClassInAlarms(mos);
			}
			else if (typeof(IAlarmGroupObject).IsAssignableFrom(mos.ObjectType) ||
				typeof(IAlarmStorageObject).IsAssignableFrom(mos.ObjectType))
			{
				bSetHostModified = true;
			}
			else if (typeof(ITextListObject).IsAssignableFrom(mos.ObjectType))
			{
				this.AssignTextListToAlarmGroupOnObjectModified(mos);
			}
			if (bSetHostModified)
				this.SetAlarmConfigurationModified(nProjectHandle, mos.ParentObjectGuid);
		}

		/// <summary>
		/// Works from the type, GUIDs and name captured from the removed node, without looking up a
		/// stub for the removed object.
		/// </summary>
		private void ProjectStructure_OnProjectChanged_OnObjectRemoved(Type objectType, int iProjectHandle, Guid objectGuid, Guid parentObjectGuid, string objectName)
		{
			bool bSetHostModified = false;
			if (typeof(IAlarmClassObject).IsAssignableFrom(objectType))
			{
				bSetHostModified = true;
				this.InvalidateDeletedAlarmClassInAlarm(iProjectHandle, objectGuid, parentObjectGuid);
			}
			else if (typeof(IAlarmGroupObject).IsAssignableFrom(objectType) ||
				typeof(IAlarmStorageObject).IsAssignableFrom(objectType))
			{
				bSetHostModified = true;
			}
			else if (typeof(ITextListObject).IsAssignableFrom(objectType))
			{
				this.InvalidateDeletedTextListInAlarm(iProjectHandle, parentObjectGuid);
			}
			if (bSetHostModified)
				this.SetAlarmConfigurationModified(iProjectHandle, parentObjectGuid);
		}

		/// <summary>
		/// Starts as true, so task POU removal stays active until the property turns it off.
		/// </summary>
		private bool _bEnableProjectStructureEvents = true;
		private IProjectStructure _projectStructure;
		/// <summary>
		/// Full name of the program that the added task calls and that RemoveTaskConfigPou removes
		/// again.
		/// </summary>
		static string POU_TO_CALL_IN_TASK = "AlarmManager.Alarm_Prg";
		const string LIMIT_NOLIMIT = "NoLimit";
		const string LIMIT_RECORDS = "NumberOfRecords";
		const string LIMIT_STORAGESIZE = "StorageSize";
	}
}
