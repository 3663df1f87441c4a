// Stand-in for the host platform: a certificate use case on a device.

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineX509Scenario
    {
        uint ID { get; }

        /// <summary>The runtime component the use case belongs to.</summary>
        string Component { get; }

        /// <summary>The thumbprint of the device's certificate for the use case, as text (null: none).</summary>
        string PlcThumbprint { get; }

        byte[] AccessPlcThumbprint();

        OnlineX509TrustLevel TrustLevel { get; }
    }
}
