// Stand-in for the host platform: units of a storage size; each value is its number of bytes.
namespace _3S.ElreVia.RuntimeStorage
{
    public enum StorageSizeUnit : long
    {
        Byte = 1,
        KiloByte = 1024,
        MegaByte = 1024 * 1024
    }
}
