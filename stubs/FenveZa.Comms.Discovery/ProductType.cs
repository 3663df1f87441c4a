// Stand-in for the maker's network discovery library: the kinds of product a scan tells apart (a
// device's type number).
namespace FenveZa.Comms.Discovery
{
    public enum ProductType : uint
    {
        /// <summary>A drive whose model the scan could not tell (the drives' device type).</summary>
        UnknownDrive = 4096,
        /// <summary>An EtherCAT comms option module.</summary>
        ECTModule = 68,
        /// <summary>The type 024 gives a CANopen device of description id 1060 2004 (no type id of its own): the I/O
        /// coupler's type, as 019's DeviceCategories.RTMoEIoCouplers and DeviceTypeHelper name it.</summary>
        TSDFrameDSD = 42002,
        /// <summary>An integrated IDisk (reported with the TSD frame's type).</summary>
        IDisk_Integrated = 4098,
    }
}
