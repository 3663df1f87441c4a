/*
 * Byte enum with implicit values 0, 1 and 2, one per address-resolution mode.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    public enum BlockDriverFlags : byte
    {
        ResolveBlkDrvAddressForPlc,
        ResolveBlkDrvAddressForGateway,
        ResolveBlkDrvAddressDirectly
    }
}
