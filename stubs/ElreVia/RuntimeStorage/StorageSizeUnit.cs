// Stand-in for the host platform: the unit of a storage size; its value is the unit in bytes.
namespace _3S.ElreVia.RuntimeStorage
{
    public enum StorageSizeUnit : long
    {
        BYTE = 1,
        Byte = BYTE,
        Kilobytes = 1024,
        KiloByte = Kilobytes,
        Megabytes = 1024 * 1024,
        MegaByte = Megabytes,
        Gigabytes = 1024 * 1024 * 1024,
        KByte = Kilobytes,
        MByte = Megabytes,
        GByte = Gigabytes,
        MB = Megabytes
    }
}
