// Stand-in for the host platform: one entry of an EtherCAT process data object and where it is mapped.
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceEditorEthercat
{
    public interface IECATPdoItemEntry
    {
        uint Index { get; }

        byte SubIndex { get; }

        /// <summary>The IEC type, e.g. "INT".</summary>
        string DataType { get; }

        string IECAddress { get; }

        /// <summary>The variables the entry is mapped to.</summary>
        IDictionary<string, string> MappedVariable { get; }
    }
}
