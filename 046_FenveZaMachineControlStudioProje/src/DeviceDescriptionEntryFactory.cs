/*
 * Creates DeviceDescriptionEntry objects from a description or from type, id and instance name,
 * and hands out four fixed entries for the EtherCAT master, Ethernet adapter, EtherNet/IP scanner
 * and Modbus TCP master.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    [TypeGuid("{9C1AD8B4-E020-4BB3-ADE1-D88E4CE5FA81}")]
    public class DeviceDescriptionEntryFactory : IDeviceDescriptionEntryFactory
    {
        public IDeviceDescriptionEntry CreateDeviceDescriptionEntry(IDeviceDescription deviceDescription)
        {
            return new DeviceDescriptionEntry(deviceDescription);
        }

        public IDeviceDescriptionEntry CreateDeviceDescriptionEntry(int type, string id, string instanceName)
        {
            return new DeviceDescriptionEntry(type, id, instanceName);
        }

        /// <summary>
        /// These four methods return the shared static instances rather than new objects, so each
        /// caller receives the same entry.
        /// </summary>
        public IDeviceDescriptionEntry CreateEtherCatMaster()
        {
            return DeviceDescriptionEntryFactory.EtherCatMaster;
        }

        public IDeviceDescriptionEntry CreateEthernetAdapter()
        {
            return DeviceDescriptionEntryFactory.EthernetAdapter;
        }

        public IDeviceDescriptionEntry CreateEthernetIpScanner()
        {
            return DeviceDescriptionEntryFactory.EthernetIpScanner;
        }

        public IDeviceDescriptionEntry CreateModbusTcpMaster()
        {
            return DeviceDescriptionEntryFactory.ModbusTcpMaster;
        }

        /// <summary>
        /// Built once when the type initializes, through the type-and-id constructor, so the
        /// description is fetched from the repository at its highest installed version on first
        /// access and then kept for every holder of this entry.
        /// </summary>
        public static IDeviceDescriptionEntry EtherCatMaster { get; } = new DeviceDescriptionEntry((int)FenveZa.ApplicationsProgramming.DeviceHandler.IDeviceIdentifcationExtension.DeviceType.MasterEtherCAT, "0000 1002", "EtherCAT_Master_SoftMotion");


        public static IDeviceDescriptionEntry EthernetAdapter { get; } = new DeviceDescriptionEntry((int)FenveZa.ApplicationsProgramming.DeviceHandler.IDeviceIdentifcationExtension.DeviceType.MasterAdapterEthernet, "0000 0002", "Ethernet");


        public static IDeviceDescriptionEntry EthernetIpScanner { get; } = new DeviceDescriptionEntry((int)FenveZa.ApplicationsProgramming.DeviceHandler.IDeviceIdentifcationExtension.DeviceType.MasterCIP, "0000 100B", "Ethernet_IP_Scanner");

        /// <summary>
        /// Instance names pass through MakeObjectNameValid in the constructor before being stored.
        /// </summary>
        public static IDeviceDescriptionEntry ModbusTcpMaster { get; } = new DeviceDescriptionEntry((int)FenveZa.ApplicationsProgramming.DeviceHandler.IDeviceIdentifcationExtension.DeviceType.MasterModbus, "0000 0003", "Modbus_TCP_Master");
    }
}
