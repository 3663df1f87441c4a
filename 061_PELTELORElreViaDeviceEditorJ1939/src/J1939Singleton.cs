/*
 * Provides shared J1939 services through a system instance. Once the platform reports all system
 * instances available, OnAllSystemInstancesAvailable creates the notification handler, two device
 * buffers chosen by connector type, and the language model provider. The backing fields are
 * static, so every instance's properties return the same objects, and all of them read null before
 * that initialization.
 */
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Messages;

using _3S.ElreVia.Controls;

using _3S.ElreVia.DeviceObject;

using Stream = System.IO.Stream;

using _3S.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [TypeGuid("{C38A68D6-6F4B-438D-886A-C01D4FFF0C4E}"), SystemInterface("PELTELOR.ElreVia.DeviceEditorJ1939.IJ1939Singleton")]
    public class J1939Singleton : IJ1939Singleton, ISystemInstanceRequiresInitialization
    {
        #region Component
        public void OnAllSystemInstancesAvailable()
        {
            s_NotificationHandler = new J1939Notification();

            s_J1939ManagerDeviceBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsJ1939Manager);
            s_J1939ECUDeviceBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsJ1939ECU);

            s_LanguageModelProvider = new J1939LanguageModelProvider();
        }

        public J1939Notification NotificationHandler
        {
            get
            {
                return s_NotificationHandler;
            }
        }

        public J1939LanguageModelProvider LanguageModelProvider
        {
            get
            {
                return s_LanguageModelProvider;
            }
        }

        public IDeviceManagerBuffer J1939ManagerDeviceBuffer
        {
            get
            {
                return s_J1939ManagerDeviceBuffer;
            }
        }

        public IDeviceManagerBuffer J1939ECUDeviceBuffer
        {
            get
            {
                return s_J1939ECUDeviceBuffer;
            }
        }
        

        static J1939Notification s_NotificationHandler;
        static J1939LanguageModelProvider s_LanguageModelProvider;
        /// <summary>
        /// Unlike the other three fields, this one is public, so it can also be reached without an
        /// instance.
        /// </summary>
        public static IDeviceManagerBuffer s_J1939ManagerDeviceBuffer;
        static IDeviceManagerBuffer s_J1939ECUDeviceBuffer;

        /// <summary>
        /// A device counts as a manager when it offers at least one parent connector of the manager
        /// type. IsJ1939ECU instead looks for a child connector of the device type.
        /// </summary>
        bool IsJ1939Manager(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors(J1939Constants.MANAGER_TYPE, ConnectorRole.Parent).Count != 0;
        }
        bool IsJ1939ECU(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors(J1939Constants.DEVICE_TYPE, ConnectorRole.Child).Count != 0;
        }
        #endregion
    }
}
