using System;
using System.Linq;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Util
{
    /// <summary>
    /// What the configuration checks ask of a device.
    /// </summary>
    public static class DeviceHelper
    {
        /// <summary>
        /// A device takes part in the build of the project unless it or a device above it is
        /// disabled; a device of another project takes no part.
        /// </summary>
        public static bool IsDeviceRelevantForCompile(int nProjectHandle, Guid deviceGuid)
        {
            if (nProjectHandle < 0 || !APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle).Contains(deviceGuid))
                return false;
            IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceGuid);
            while (meta != null)
            {
                if ((meta.Object as IDeviceObject)?.Disable == true)
                    return false;
                meta = meta.ParentObjectGuid == Guid.Empty ? null : APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, meta.ParentObjectGuid);
            }
            return true;
        }

        public static IDeviceObject GetDeviceObject(this IMetaObject meta)
        {
            return meta?.Object as IDeviceObject;
        }

        public static IConnector GetJ1939ManagerConnector(this IDeviceObject device)
        {
            return J1939Helper.GetJ1939ManagerConnector(device);
        }

        public static IConnector GetJ1939ECUConnector(this IDeviceObject device)
        {
            return J1939Helper.GetJ1939ECUConnector(device);
        }

        public static bool IsLocalDevice(this IDeviceObject device)
        {
            return J1939Helper.IsLocalDevice(device);
        }

        /// <summary>
        /// The configuration version of the device's J1939 connector (manager or ECU), a DWORD whose
        /// bytes are the version's parts (16#03050A00 is 3.5.10.0); null when it has none.
        /// </summary>
        public static Version ReadConfigVersionParam(this IDeviceObject device)
        {
            IConnector connector = J1939Helper.GetJ1939ManagerConnector(device) ?? J1939Helper.GetJ1939ECUConnector(device);
            IParameter parameter = connector?.HostParameterSet.GetParameter(J1939Constants.CONFIG_VERSION);
            if (parameter == null)
                return null;
            APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(parameter.Value, out object value, out _3S.ElreVia.Core.LanguageModel.TypeClass _);
            uint ui = Convert.ToUInt32(value);
            return new Version((int)(ui >> 24), (int)((ui >> 16) & 0xFF), (int)((ui >> 8) & 0xFF), (int)(ui & 0xFF));
        }
    }
}
