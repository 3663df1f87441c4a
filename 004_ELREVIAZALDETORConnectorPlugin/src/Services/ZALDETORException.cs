/*
 * Carries an error message plus optional Action and Type strings; constructors that omit either of
 * them leave it null. FormattedMessage combines all three into display text.
 */
using System;
using System.Text;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    public class ZALDETORException : Exception
    {
        public ZALDETORException(string stMessage) : base(stMessage)
        {
        }

        public ZALDETORException(string stAction, string stType, string stMessage) : base(stMessage)
        {
            Action = stAction;
            Type = stType;
        }

        public ZALDETORException(string stMessage, Exception innerException) : base(stMessage, innerException)
        {
        }

        public ZALDETORException(string stAction, string stMessage, Exception innerException) : base(stMessage, innerException)
        {
            Action = stAction;
        }

        public ZALDETORException(string stAction, string stType, string stMessage, Exception innerException) : base(stMessage, innerException)
        {
            Action = stAction;
            Type = stType;
        }

        public string Action { get; private set; }
        public string Type { get; private set; }

        /// <summary>
        /// Type comes before Action, each on its own line and only when non-empty; a blank line
        /// follows if either was written, and the Message comes last. Type "Http", Action "Upload"
        /// and message "Failed" give "Type: Http", "Action: Upload", an empty line and "Failed";
        /// with neither set, the result is just the message.
        /// </summary>
        public virtual string FormattedMessage
        {
            get
            {
                StringBuilder stBuilder = new StringBuilder();
                if (!string.IsNullOrEmpty(Type))
                {
                    stBuilder.AppendLine("Type: " + Type);
                }

                if (!string.IsNullOrEmpty(Action))
                {
                    stBuilder.AppendLine("Action: " + Action);
                }

                if (stBuilder.Length > 0)
                {
                    stBuilder.AppendLine();
                }

                stBuilder.Append(Message);
                return stBuilder.ToString();
            }
        }
    }
}
