// Stand-in for the host platform: how serious a converter message is.
namespace _3S.ElreVia.DeviceObject
{
    public enum DeviceDescriptionMessageSeverity
    {
        Error,
        Warning,
        Info,
    }
}
