/*
 * Notifications that a PLC's debug session became active or was closed. Both share a base holding
 * the PLC id and session as read-only values.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public abstract class AbstractDebugSessionNotification : AbstractGatewayNotification, IDebugSessionMessage
    {
        /// <summary>
        /// Protected, so only the concrete notifications build it; the values are fixed once set.
        /// </summary>
        protected AbstractDebugSessionNotification(long plcId, DebugSession session)
        {
            PlcId = plcId;
            Session = session;
        }

        public long PlcId { get; }
        public DebugSession Session { get; }
    }

    // suffix "Debug" disambiguates from existing type; the file is in a separate directory; and https://github.com/dotnet/aspnetcore/issues/13773
    public class DebugSessionActiveNotification : AbstractDebugSessionNotification
    {
        /// <summary>
        /// The properties have no setters, so JSON fills them only through this constructor,
        /// matching the parameters plcId and session by name.
        /// </summary>
        [JsonConstructor]
        public DebugSessionActiveNotification(long plcId, DebugSession session) : base(plcId, session) { }
    }

    // suffix "Debug" disambiguates from existing type; the file is in a separate directory; and https://github.com/dotnet/aspnetcore/issues/13773
    public class DebugSessionClosedNotification : AbstractDebugSessionNotification
    {
        [JsonConstructor]
        public DebugSessionClosedNotification(long plcId, DebugSession session) : base(plcId, session) { }
    }
}
