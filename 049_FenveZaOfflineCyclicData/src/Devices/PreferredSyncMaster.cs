/*
 * Byte-sized enum of grandmaster preference: NonMaster is 0 and AllowMaster 1, then Low, Medium
 * and High take 2 to 4 in that order, each carrying a Description text.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using System.ComponentModel;
using System.Xml.Serialization;

namespace FenveZa.OfflineCyclicData.Devices
{
    [TypeGuid("{BCE9D036-DC49-457E-B6DC-CEF4972CDA9E}")]
    [StorageVersion("1.1.90.2")]
    public enum PreferredSyncMaster : byte
    {
        [Description("Not Grandmaster")]
        NonMaster = 0x00,

        [Description("Allowable Grandmaster")]
        AllowMaster = 0x01,

        [Description("Low Preference")]
        Low = 0x02,

        [Description("Medium Preference")]
        Medium = 0x03,

        [Description("High Preference")]
        High = 0x04,
    }
}
