/*
 * Holds a slave's Sercos address, topological address and device name as plain fields.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    class SercosSlaveData
    {
        public SercosSlaveData()
        {
        }

        internal uint uiSercosAddress;
        internal uint uiTopologicalAddress;
        internal string stDeviceName;
    }
}
