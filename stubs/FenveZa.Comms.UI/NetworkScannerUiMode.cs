// Stand-in for the maker's comms UI library: how much of the scanner dialog is shown.
namespace FenveZa.Comms.UI
{
    public enum NetworkScannerUiMode
    {
        Full,
    }
}
