// Stand-in for the host platform: whether a parameter is an I/O channel.
namespace _3S.ElreVia.DeviceObject
{
    public enum ChannelType
    {
        None,
        Input,
        Output,
        Unspecified,
        /// <summary>A configuration value, no I/O channel.</summary>
        Configuration,
        /// <summary>A value the device keeps locally, no I/O channel.</summary>
        Local,
        Standard = None,
    }
}
