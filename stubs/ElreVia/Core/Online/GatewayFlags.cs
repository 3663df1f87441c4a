// Stand-in for the host platform: how a gateway entry came to be.

namespace _3S.ElreVia.Core.Online
{
    [System.Flags]
    public enum GatewayFlags
    {
        None = 0,
        /// <summary>The host's default gateway.</summary>
        Default = 1,
        /// <summary>A gateway that runs on a device.</summary>
        OnCDS = 2,
        /// <summary>A gateway the host added by itself (not one the user configured).</summary>
        ImplicitlyAdded = 4
    }
}
