// Stand-in for the host platform: which side of a connection a connector is. Host is the name some
// callers use for the parent side.
namespace _3S.ElreVia.DeviceObject
{
    public enum ConnectorRole
    {
        Parent,
        Child,
        Host = Parent,
    }
}
