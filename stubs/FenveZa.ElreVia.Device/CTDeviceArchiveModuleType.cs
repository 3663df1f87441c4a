// Stand-in for the maker's device library: the product ids of the module types in a device archive.
namespace FenveZa.ElreVia.Device
{
    public static class CTDeviceArchiveModuleType
    {
        /// <summary>A drive (product 0, the one product with a second hardware revision).</summary>
        public const int Drive = 0;
    }
}
