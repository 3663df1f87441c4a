// Stand-in for the host platform: a gateway that resolves block-driver addresses.

namespace _3S.ElreVia.Core.Online
{
    public interface IGateway2 : IGateway
    {
        /// <summary>Asks the gateway for the devices at the address of the block driver; each one found goes to the callback.</summary>
        System.IAsyncResult BeginResolveBlockDriverAddress(GwClient.BlockDriverType blockDriver, byte byBlockDriverFlags, byte byAddressBitLength, byte[] byAddress,
            EnumDevicesCallback deviceCallback, System.AsyncCallback asyncCallback, object state);

        void EndResolveBlockDriverAddress(System.IAsyncResult asyncResult);
    }
}
