using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.TrendRecordingObjects
{
	internal static class Utilities
	{
		/// <summary>
		/// The trend recording managers of the primary project that lie below the device, in project
		/// order. Without a primary project the list is empty.
		/// </summary>
		internal static IList<IMetaObjectStub> CollectPrimProjectTrendRecMgr(Guid guidDeviceObject)
		{
			List<IMetaObjectStub> managers = new List<IMetaObjectStub>();
			IProject primProj = APEnvironment.Engine.Projects.PrimaryProject;
			if (primProj != null)
			{
				foreach (Guid guidObject in APEnvironment.ObjectMgr.GetAllObjects(primProj.Handle))
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(primProj.Handle, guidObject);
					if (typeof(ITrendRecordingManagerObject).IsAssignableFrom(mos.ObjectType) && FindOwningDevice(mos) == guidDeviceObject)
					{
						managers.Add(mos);
					}
				}
			}
			return managers;
		}

		/// <summary>
		/// True if the target settings of the device above the object disable trend recording. An
		/// object below no device is not disabled.
		/// </summary>
		internal static bool IsTrendRecordingDisabled(IObject obj)
		{
			int nProjectHandle = obj.MetaObject.ProjectHandle;
			Guid guidDevice = FindOwningDevice(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, obj.MetaObject.ObjectGuid));
			if (guidDevice == Guid.Empty)
			{
				return false;
			}
			IDeviceObject devObj = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidDevice).Object;
			ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(devObj.DeviceIdentification);
			return LocalTargetSettings.TrendRecordingDisabled.GetBoolValue(ts);
		}

		/// <summary>
		/// The nearest device above the object, or Guid.Empty.
		/// </summary>
		private static Guid FindOwningDevice(IMetaObjectStub mos)
		{
			while (mos.ParentObjectGuid != Guid.Empty)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mos.ProjectHandle, mos.ParentObjectGuid);
				if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
				{
					return mos.ObjectGuid;
				}
			}
			return Guid.Empty;
		}
	}
}
