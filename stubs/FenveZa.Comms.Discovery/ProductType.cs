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
        /// <summary>A servo drive of the TSD frame.</summary>
        TSDFrameDSD = 4097,
        /// <summary>An integrated IDisk (reported with the TSD frame's type).</summary>
        IDisk_Integrated = 4098,
    }
}
