/*
 * Lists four download modes with fixed values 0 to 3, tagged with TypeGuid and StorageVersion
 * attributes.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

namespace FenveZa.OfflineCyclicData.Devices
{
    [TypeGuid("{2ABD006D-016A-4CA8-B8BF-C1441604D6B5}")]
    [StorageVersion("1.3.91.11")]
    public enum DownloadMode
    {
        None = 0x00,

        Sml = 0x01,

        Ecmp = 0x02,

        StandaloneSml = 0x03,
    }
}
