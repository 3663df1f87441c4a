// Stand-in for the host platform: the byte order of a device's data.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum ByteOrder
    {
        SwappedBytes = 1
    }
}
