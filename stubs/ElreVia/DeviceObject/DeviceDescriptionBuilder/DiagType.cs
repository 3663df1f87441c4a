// Stand-in for the host platform: what a diagnosis parameter holds.

namespace _3S.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
    public enum DiagType
    {
        None,

        /// <summary>The diagnosis text.</summary>
        Diag,

        /// <summary>The acknowledgement of a diagnosis.</summary>
        DiagAck,
    }
}
