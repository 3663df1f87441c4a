using System;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceCommunicationEditor;

namespace FenveZa.Devices.Editors
{
    /// <summary>
    /// ResolveBlkDrvAddressForPlc is 0, so it cannot be tested with a bitwise check; a value with
    /// no bits set means PLC.
    /// </summary>
    [Flags]
    public enum BlockDriverFlags : byte
    {
        ResolveBlkDrvAddressForPlc = 0x00, //This block driver instance is to be resolved for the PLC address space
        ResolveBlkDrvAddressForGateway = 0x01, //This block driver instance is to be resolved for the Gateway address space
        ResolveBlkDrvAddressDirectly = 0x02 //Resolve the block driver instance into the PLC or Gateway address space depending on its own ResolveInfo property settings.
    }

    /// <summary>
    /// DontKnow is the starting state of every network node.
    /// </summary>
    public enum OnlineState
    {
        DontKnow = 0,
        Offline = 1,
        Online = 2
    }
}

namespace FenveZa.Devices.Editors.Models
{
    public delegate void DeviceCallbackHandler(ITargetDescription deviceDescription, GatewayNetworkNode gatewayNode);
    
    
    public delegate void ActivePathChangedHandler(object sender, EventArgs e);

    public delegate void BeforeActivePathChangedHandler(object sender, CancelEventArgsEx e);
    
    /// <summary>
    /// Stored as a byte; None is 0.
    /// </summary>
    enum GatewayInteraction : byte
    {
        None,
        ScanNetwork,
        ResolveBlkDrvAddress,
        ResolveAddress
    }
}
