using System.Collections.Generic;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC
{
    /// <summary>
    /// Collects what the parsers of a DBC file report, in the order reported.
    /// </summary>
    public class ErrorReporter
    {
        public List<LogMessage> LogMessages { get; } = new List<LogMessage>();

        /// <summary>
        /// nLine is the line of the file the message is about; -1 when it is about no line.
        /// </summary>
        public void AddLogMessage(Severity severity, int nLine, string stText)
        {
            LogMessages.Add(new LogMessage { Severity = severity, Line = nLine, Text = stText });
        }
    }

    /// <summary>
    /// One message of an ErrorReporter.
    /// </summary>
    public class LogMessage
    {
        public Severity Severity { get; set; }

        public int Line { get; set; }

        public string Text { get; set; }

        public override string ToString()
        {
            return Line < 0 ? Severity + ": " + Text : Severity + ": line " + Line + ": " + Text;
        }
    }
}
