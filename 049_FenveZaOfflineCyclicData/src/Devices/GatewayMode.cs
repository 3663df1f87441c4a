/*
 * A byte-sized enum of three gateway modes, numbered 0 to 2, each carrying a Description text and
 * tagged with TypeGuid and StorageVersion attributes.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using System.ComponentModel;

namespace FenveZa.OfflineCyclicData.Devices
{
    [TypeGuid("{FA4F05CA-9893-4284-B2C4-CDEECBFA3624}")]
    [StorageVersion("1.1.90.2")]
    public enum GatewayMode : byte
    {
        [Description("Switch")]
        Switch = 0x0,

        [Description("Gateway")]
        Gateway = 0x1,

        [Description("Strict Gateway")]
        StrictGateway = 0x2,
    }
}
