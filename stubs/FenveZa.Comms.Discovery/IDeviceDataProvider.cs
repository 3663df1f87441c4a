// Stand-in for the maker's network discovery library: what the program tells the discovery about
// the devices it knows (names of drive and option types, slot counts).
namespace FenveZa.Comms.Discovery
{
    public interface IDeviceDataProvider
    {
        int? GetDriveSlotCount(int productId, int derivativeId);

        string GetDriveTypeName(int productId, int derivativeId);

        int? GetInternalSlotId(int productId, int derivativeId);

        string GetOptionTypeName(int slotid, int optionId);
    }
}
