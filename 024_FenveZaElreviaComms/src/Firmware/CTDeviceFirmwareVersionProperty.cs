/*
 * Keeps on each CT device object, as a serializable project property, the firmware version summary
 * string read at the last application login. InitLoginMonitoring subscribes once to the online
 * manager's before-login event. On each login, the handler finds the device above the logged-in
 * object and reads its online firmware version. If the version differs from the stored one, it
 * writes the new value back through the object manager. GetDeviceVersion parses the stored string
 * again so other code can use it.
 */
using System;
using FenveZa.Elrevia.Comms;
using FenveZa.Comms.DupMessages;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;


namespace FenveZa.ElreVia.Comms.Firmware
{
    [TypeGuid("{22478643-7D3A-42DF-BDA3-D7923AC698A1}")]
    [StorageVersionAttribute("1.0.6.92")]
    class CTDeviceFirmwareVersionProperty : GenericObject2, ICTDeviceFirmwareVersionProperty
    {
        #region Static methods and properties

        /// <summary>
        /// Guards the subscription so that repeated InitLoginMonitoring calls attach the handler
        /// only once.
        /// </summary>
        private static bool _initialised;

        internal static Guid TypeGuid
        {
            get
            {
                return ObjectGuids.Mcs.DeviceFirmwareVersionProperty;
            }
        }

        internal static void InitLoginMonitoring()
        {
            if (!_initialised)
            {
                SystemInstances.OnlineMgr.BeforeApplicationLogin += OnOnlineMgrBeforeApplicationLogin;
                _initialised = true;
            }
        }

        /// <summary>
        /// Resolves the logged-in object in the primary project and climbs to its device. It does
        /// nothing for non-CT devices or when no online version is available, and it never sets any
        /// cancel state on the event.
        /// </summary>
        static void OnOnlineMgrBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            var metaObj = SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, e.ObjectGuid);
            var devObj = MachineControlStudio.Common.Helpers.ProjectHelper.FindObjectAbove<IDeviceObject>(metaObj);
            if ((devObj == null) || !FirmwareHelper.Interpreter.DeviceIsCTDevice(devObj))
            {
                return;
            }

            var deviceVersion = FirmwareHelper.GetOnlineFirmwareVersion(devObj);
            if (deviceVersion != null)
            {
                SetDeviceProperty(devObj.MetaObject, deviceVersion.VersionSummary);
            }
        }

        /// <summary>
        /// Reuses the property already on the device or creates a new one, and opens the object for
        /// modification only when the value actually changes. The finally block commits whenever
        /// moDevice is in modify state, even if AddProperty throws, so any modify opened here ends
        /// with SetObject.
        /// </summary>
        private static void SetDeviceProperty(IMetaObject moDevice, string firmwareVersion)
        {
            try
            {
                if (moDevice.Object != null)
                {
                    // 1. retrieve existing property or create a new one
                    var deviceFwProperty = moDevice.GetProperty(TypeGuid) as ICTDeviceFirmwareVersionProperty;
                    if (deviceFwProperty == null)
                    {
                        deviceFwProperty = ComponentManager.Singleton.CreateInstance<ICTDeviceFirmwareVersionProperty>(TypeGuid);
                    }

                    // 2. set value
                    if ((deviceFwProperty != null) && (deviceFwProperty.LastConnectedDeviceFw != firmwareVersion))
                    {
                        deviceFwProperty.LastConnectedDeviceFw = firmwareVersion;

                        // 3. set back to project
                        moDevice = SystemInstances.ObjectMgr.GetObjectToModify(moDevice);
                        // moDevice now refers to the object returned by GetObjectToModify, so the
                        // property is added there rather than to the read-only object passed in.
                        moDevice.AddProperty(deviceFwProperty);
                    }
                }
            }
            finally
            {
                if (moDevice != null && moDevice.IsToModify)
                {
                    SystemInstances.ObjectMgr.SetObject(moDevice, true, null);
                }
            }
        }

        #endregion

        /// <summary>
        /// Holds the raw version summary string. It is serialized with the object and copied
        /// normally when the object is duplicated.
        /// </summary>
        [DefaultSerialization("LastConnectedDeviceFw")]
        [StorageVersion("1.0.6.92")]
        [DefaultDuplication(DuplicationMethod.Normal)]
        public string LastConnectedDeviceFw { get; set; }

        /// <summary>
        /// Returns the firmware version of the last connected device.
        /// </summary>
        /// <returns>Version of the last connected device firmware or null if there is no firmware version</returns>
        public IDeviceVersion GetDeviceVersion()
        {
            if (!String.IsNullOrEmpty(LastConnectedDeviceFw))
            {
                // The stored text is the VersionSummary written at login, so ParseVersionSummary
                // turns it back into a version.
                return DeviceVersion.ParseVersionSummary(LastConnectedDeviceFw);
            }
            return null;
        }
    }
}
