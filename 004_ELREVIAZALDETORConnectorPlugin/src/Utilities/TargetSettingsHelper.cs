/*
 * Finds the device object that owns an application object by walking up the object tree. It then
 * reads that device object or looks up target settings by device identification.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    using System;
    using ELREVIA.ZALDETOR.Connector.Plugin.Base;
    // using ELREVIA.ZALDETOR.Connector.Plugin.Configuration; // no such namespace in the repo, and nothing from it is used here
    using _3S.ElreVia.Core.Device;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.TargetSettings;
    using Properties;

    internal static class TargetSettingsHelper
    {
        /// <summary>
        /// This check runs before the object manager is queried with the handle and guid.
        /// </summary>
        internal static IMetaObjectStub FindPlcForAppObject(this int projectHandle, Guid objectGuid)
        {
            SyncCtx.EnsurePrimaryThread();

            return FindPlcForAppObject(APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid));
        }

        /// <summary>
        /// Recurses through FindPlcForAppObject(int, Guid) one parent per step, so each level also
        /// repeats the primary-thread check. A stub whose type implements IDeviceObject ends the
        /// walk, and reaching an object with no parent throws with that object's name.
        /// </summary>
        internal static IMetaObjectStub FindPlcForAppObject(this IMetaObjectStub mos)
        {
            // Zu Anwendungsobjekt das PLC-Objekt ermitteln, dessen Targetsettings gesucht wird
            if (typeof(_3S.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                return mos;
            }

            if (mos.ParentObjectGuid == Guid.Empty)
            {
                throw new InvalidOperationException(string.Format(Resources.NoTargetSettingsFoundForApplicationErrorMessage, mos.Name));
            }
            return FindPlcForAppObject(mos.ProjectHandle, mos.ParentObjectGuid);
        }

        internal static TDeviceObject GetDeviceObjectForAppObject<TDeviceObject>(this IMetaObjectStub mos)
            where TDeviceObject: _3S.ElreVia.DeviceObject.IDeviceObject
        {
            var devStub = FindPlcForAppObject(mos);
            // The object is read through GetObjectToRead and cast directly, so a device object
            // that is not a TDeviceObject throws InvalidCastException.
            return (TDeviceObject)(APEnvironment.ObjectMgr.GetObjectToRead(devStub.ProjectHandle, devStub.ObjectGuid).Object);
        }

        internal static _3S.ElreVia.DeviceObject.IDeviceObject GetDeviceObjectForAppObject(this IMetaObjectStub mos)
        {
            return GetDeviceObjectForAppObject<_3S.ElreVia.DeviceObject.IDeviceObject>(mos);
        }

        internal static ITargetSettings GetTargetSettings(this IDeviceIdentification deviceId)
        {
            return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
        }
    }
}
