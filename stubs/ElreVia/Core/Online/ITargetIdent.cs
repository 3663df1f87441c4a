// Stand-in for the host platform: the identification of a target: device type and 32-bit device id.
namespace _3S.ElreVia.Core.Online
{
    public interface ITargetIdent
    {
        int Id { get; }

        int Type { get; }

        int Version { get; }
    }
}
