// Stand-in for the maker's comms UI library: how many devices the scanner's list lets the user select.
namespace FenveZa.Comms.UI
{
    public enum NetworkScannerSelectionMode
    {
        MultiSelect,
    }
}
