// Stand-in for the host platform: address information that lets a device watch any variable
// (also strings and structures) segment by segment.
namespace _3S.ElreVia.ComponentModel
{
    public interface IPropertyAddressInfoExtended
    {
    }
}
