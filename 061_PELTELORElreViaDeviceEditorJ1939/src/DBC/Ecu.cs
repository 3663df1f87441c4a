using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC
{
    /// <summary>
    /// A control unit of a DBC file: its name, comment, node NAME and preferred address, the groups
    /// it sends and the point-to-point groups sent to it.
    /// </summary>
    public class Ecu
    {
        public string Name;

        /// <summary>
        /// A field, so that the comment lookup can fill it directly.
        /// </summary>
        public string Description;

        public EcuName EcuName = new EcuName();

        /// <summary>
        /// 0xFE (the null address) when the file gives none.
        /// </summary>
        public byte PreferredAddress = 0xFE;

        public List<ConfigParameterGroup> TxParameterGroups { get; } = new List<ConfigParameterGroup>();

        public List<ConfigParameterGroup> RxP2PParameterGroups { get; } = new List<ConfigParameterGroup>();
    }
}
