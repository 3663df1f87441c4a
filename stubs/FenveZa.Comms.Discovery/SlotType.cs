// Stand-in for the maker's network discovery library: the kind of a drive's slot.
namespace FenveZa.Comms.Discovery
{
    public enum SlotType
    {
        Option,
        FactoryFit,
    }
}
