/*
 * An exception for a reached limit that keeps the LimitReachedMessage it was built from and turns
 * that message's storage and traffic flags into readable text through FormattedMessage.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Messages.Limits;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using System.Text;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Exceptions
{
    public class LimitReachedException: ZALDETORException
    {
        public LimitReachedMessage LimitReachedMessage { get; }

        public LimitReachedException(LimitReachedMessage message) : base(Resources.LimitReached)
        {
            LimitReachedMessage = message;
        }

        public override string FormattedMessage
        {
            get
            {
                // Without a message there are no flags to report, so the plain exception message
                // is returned.
                if (LimitReachedMessage == null)
                {
                    return base.Message;
                }

                StringBuilder message = new StringBuilder();

                if (LimitReachedMessage.StorageLimitReached)
                {
                    message.AppendLine(Resources.StorageLimitReached);
                }

                if (LimitReachedMessage.TrafficLimitReached)
                {
                    message.AppendLine(Resources.TrafficLimitReached);
                }

                // Each set flag adds one line ending in a newline, so both flags give two lines
                // and neither flag gives an empty string.
                return message.ToString();
            }
        }
    }
}
