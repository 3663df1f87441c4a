// Stand-in for the host platform: whether a property may be read and written.
namespace _3S.ElreVia.PropertyView
{
    public enum PropertyViewAccess
    {
        ReadOnly,
        WriteOnly,
        ReadWrite,
        Read,
    }
}
