using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.Extensions;
using PELTELOR.ElreVia.DeviceEditorJ1939.ManagerPages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// What the pages, the checks and the logger ask of devices and databases: the installed
    /// databases (the *.db files of the database folder), the manager and ECU connectors of a device,
    /// its manager, the PLC above it and the PLC's IO application.
    /// </summary>
    public static class J1939Helper
    {
        /// <summary>
        /// The folder of the installed databases: "J1939" beside the part's assembly.
        /// </summary>
        public static string GetDatabaseFolder()
        {
            return Path.Combine(Path.GetDirectoryName(typeof(J1939Helper).Assembly.Location), "J1939");
        }

        /// <summary>
        /// One node per installed database, by file name; none when the folder does not exist.
        /// </summary>
        public static List<DatabaseNode> GetDatabases()
        {
            string folder = GetDatabaseFolder();
            if (!Directory.Exists(folder))
                return new List<DatabaseNode>();
            return Directory.GetFiles(folder, "*.db").OrderBy(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase).Select(f => new DatabaseNode(f)).ToList();
        }

        /// <summary>
        /// The database the manager's database parameter names, in the database folder.
        /// </summary>
        public static string GetCurrentDatabasePath(IDeviceObject manager)
        {
            IConnector connector = GetJ1939ManagerConnector(manager);
            if (connector == null || !connector.HostParameterSet.Contains(J1939Constants.MANAGER_DATABASE_NAME))
                return string.Empty;
            return Path.Combine(GetDatabaseFolder(), connector.HostParameterSet.GetParameter(J1939Constants.MANAGER_DATABASE_NAME).Value);
        }

        public static IConnector GetJ1939ManagerConnector(IDeviceObject device)
        {
            return device?.Connectors.Cast<IConnector>().FirstOrDefault(c => c.ModuleType == J1939Constants.MANAGER_TYPE);
        }

        public static IConnector GetJ1939ECUConnector(IDeviceObject device)
        {
            return device?.Connectors.Cast<IConnector>().FirstOrDefault(c => c.ModuleType == J1939Constants.DEVICE_TYPE);
        }

        /// <summary>
        /// Whether the ECU stands for the controller itself (its local-device parameter).
        /// </summary>
        public static bool IsLocalDevice(IDeviceObject device)
        {
            IConnector connector = GetJ1939ECUConnector(device);
            if (connector == null || !connector.HostParameterSet.Contains(J1939Constants.ECU_LOCALDEVICE))
                return false;
            return connector.HostParameterSet.GetParameter(J1939Constants.ECU_LOCALDEVICE).ReadBoolValue();
        }

        /// <summary>
        /// The nearest device above (or the device itself) that has a manager connector.
        /// </summary>
        public static IDeviceObject GetJ1939ManagerDevice(IDeviceObject device)
        {
            return Ancestors(device).FirstOrDefault(d => GetJ1939ManagerConnector(d) != null);
        }

        /// <summary>
        /// The nearest device above (or the device itself) that has an application.
        /// </summary>
        public static IDeviceObject GetPLCDevice(IDeviceObject device)
        {
            return Ancestors(device).FirstOrDefault(d => GetIoApplicationGuid(d) != Guid.Empty);
        }

        /// <summary>
        /// The first application below the PLC; Guid.Empty when it has none.
        /// </summary>
        public static Guid GetIoApplicationGuid(IDeviceObject plc)
        {
            IMetaObject meta = plc?.MetaObject;
            if (meta == null)
                return Guid.Empty;
            return meta.SubObjectGuids.FirstOrDefault(g => APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, g).Object is IApplicationObject);
        }

        /// <summary>
        /// The IO channels of a local ECU are served by the instance of the device (its name); those
        /// of a remote ECU by none: every variable mapping of the ECU connector says so.
        /// </summary>
        public static void SetFBInstance(IDeviceObject device, bool bLocalDevice)
        {
            IConnector connector = GetJ1939ECUConnector(device);
            IParameterSet set = connector?.HostParameterSet;
            if (set == null)
                return;
            string instance = bLocalDevice ? device.MetaObject?.Name : null;
            // The channel parameters lie where the PG helper puts them: packed groups, packed
            // signals, the channel of a signal at its ID plus 3.
            foreach (long first in new[] { J1939Constants.FIRST_TXPG_OFFLINE_ID, J1939Constants.FIRST_RXPG_OFFLINE_ID })
            {
                for (long pg = first; set.Contains(pg); pg += J1939Constants.PG_OFFSET)
                {
                    for (long signal = pg + J1939Constants.PGSIGNAL_OFFSET; set.Contains(signal); signal += J1939Constants.SIGNAL_OFFSET)
                    {
                        IParameter channel = set.GetParameter(signal + 3);
                        if (channel == null)
                            continue;
                        foreach (IVariableMapping3 mapping in channel.IoMapping.VariableMappings.OfType<IVariableMapping3>())
                            mapping.IoChannelFBInstance = instance;
                    }
                }
            }
        }

        /// <summary>
        /// The name made an IEC identifier: letters, digits and single underscores, no digit first.
        /// </summary>
        public static string BuildIecIdentifier(string stName)
        {
            var sb = new StringBuilder();
            foreach (char c in stName ?? string.Empty)
            {
                char next = (c < 128 && char.IsLetterOrDigit(c)) ? c : '_';
                if (next == '_' && sb.Length > 0 && sb[sb.Length - 1] == '_')
                    continue;
                sb.Append(next);
            }
            if (sb.Length > 0 && char.IsDigit(sb[0]))
                sb.Insert(0, '_');
            return sb.ToString();
        }

        private static IEnumerable<IDeviceObject> Ancestors(IDeviceObject device)
        {
            IMetaObject meta = device?.MetaObject;
            while (meta != null)
            {
                if (meta.Object is IDeviceObject found)
                    yield return found;
                meta = meta.ParentObjectGuid == Guid.Empty ? null : APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid);
            }
        }
    }
}
