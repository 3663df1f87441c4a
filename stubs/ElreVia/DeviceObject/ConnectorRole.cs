// Stand-in for the host platform: which side of a connection a connector is. Host is the name some
// callers use for the parent side, Controller and Provider names for the child side.
namespace _3S.ElreVia.DeviceObject
{
    public enum ConnectorRole
    {
        Parent,
        Child,
        Host = Parent,
        /// <summary>The name some callers use for the child side (the connector that carries a module's own parameters).</summary>
        Controller = Child,
        Provider = Child,
        /// <summary>The name some callers use for the child side (a module plugged into a coupler).</summary>
        Slave = Child,
    }
}
