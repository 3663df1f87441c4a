// Stand-in for the maker's comms UI library: the network scanner dialog as its owners hand it on.
namespace FenveZa.Comms.UI
{
    public interface INetworkScannerDialog
    {
    }
}
