/*
 * Connection states numbered 0 to 7 explicitly, so stored values stay fixed if members are
 * reordered.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Messages
{
    public enum ConnectionState
    {
        Unknown = 0,
        Established = 1,
        Disconnected = 2,
        ConnectionMismatch = 3,
        Unverified = 4,
        ConnectError = 5,
        ConfigError = 6,
        EdgeNotConnected = 7
    }
}
