// Stand-in for the host platform: one text of a string table.
namespace _3S.ElreVia.DeviceObject
{
    public interface IStringRef
    {
        string Namespace { get; }

        string Identifier { get; }

        string Default { get; }
    }
}
