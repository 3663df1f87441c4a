/*
 * Parses single DBC elements from a stream that can peek at the next line: message definitions
 * starting with BO_ together with the signal lines that follow them, and node lists starting with
 * BU_. Each parser peeks first and consumes a line only when it matches, so a caller can offer the
 * same line to one parser after another. Results accumulate in a public list until Clear swaps in
 * a new list.
 */
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser
{
    internal class MessageParser : IDbcElementParser
    {
        /// <summary>
        /// Matches a line such as "BO_ 2364540158 ECU1: 8 Brake" into id 2364540158, name ECU1,
        /// length 8 and sender Brake; at most one whitespace character is allowed on each side of
        /// the colon.
        /// </summary>
        private readonly Regex _regex = new Regex(@"^BO_\s+(?<id>\d+)\s+(?<name>\w+)\s?:\s?(?<length>\d+)\s+(?<sender>\w+)$");
        private readonly SignalParser _signalParser = new SignalParser();

        #region Public data

        public System.Collections.Generic.List<DbcMessage> Messages = new System.Collections.Generic.List<DbcMessage>();

        #endregion

        #region IDbcElementParser Member

        public void Clear()
        {
            Messages = new System.Collections.Generic.List<DbcMessage>();
        }

        public bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter)
        {
            bool bResult = false;
            string sLine = streamReader.PeekLine();
            var match = _regex.Match(sLine);
            if (match.Success)
            {
                // The header line is consumed before its numbers are parsed, so it stays consumed
                // even if a parse below throws.
                streamReader.ReadLine();
                try
                {
                    var newMessage = new DbcMessage
                    {
                        Id = uint.Parse(match.Groups["id"].Value),
                        Name = match.Groups["name"].Value,
                        Length = uint.Parse(match.Groups["length"].Value),
                        Sender = match.Groups["sender"].Value
                    };
                    _signalParser.Clear();
                    newMessage.Signals = new System.Collections.Generic.List<DbcSignal>();

                    bool bHasSignal;
                    var parseErrorReporter = new ErrorReporter();
                    // Collects signal lines after the header until the signal parser reports no
                    // match.
                    do
                    {
                        bHasSignal = _signalParser.Parse(streamReader, parseErrorReporter);
                        if (bHasSignal)
                        {
                            newMessage.Signals.Add(_signalParser.Signal);
                        }
                    }
                    while (bHasSignal);
                    // Signal errors are gathered separately so that each can be prefixed with the
                    // message name before it moves to the caller's reporter; with a null reporter
                    // they are dropped.
                    if (reporter != null)
                    {
                        foreach (LogMessage msg in parseErrorReporter.LogMessages)
                        {
                            msg.Text = "ParameterGroup " + newMessage.Name + ": " + msg.Text;
                            reporter.LogMessages.Add(msg);
                        }
                    }

                    Messages.Add(newMessage);
                    bResult = true;
                }
                catch (System.Exception ex)
                {
                    // An id or length above uint.MaxValue makes uint.Parse throw; the error is
                    // logged at the current line, no message is added, and false is returned.
                    reporter?.AddLogMessage(Severity.Error, streamReader.CurrentLine, ex.Message);
                }
            }

            return bResult;
        }

        #endregion
    }

    internal class EcuParser : IDbcElementParser
    {
        /// <summary>
        /// The repeated named group keeps one capture per node name, so "BU_: Engine Brake" yields
        /// Engine and Brake; a BU_ line with no names does not match.
        /// </summary>
        private readonly Regex _regex = new Regex(@"^BU_\s*:\s*(?<ecus>\w+)(\s+(?<ecus>\w+))*\s*$");

        #region Public data

        public System.Collections.Generic.List<string> Ecus = new System.Collections.Generic.List<string>();

        #endregion

        #region IDbcElementParser Member

        public void Clear()
        {
            Ecus = new System.Collections.Generic.List<string>();
        }

        public bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter)
        {
            bool bResult = false;
            string sLine = streamReader.PeekLine();
            var match = _regex.Match(sLine);
            if (match.Success)
            {
                try
                {
                    streamReader.ReadLine();
                    // Names are appended, so several BU_ lines accumulate until Clear is called.
                    foreach (var ecu in match.Groups["ecus"].Captures.OfType<Capture>())
                    {
                        Ecus.Add(ecu.Value);
                    }
                    bResult = true;
                }
                catch (System.Exception ex)
                {
                    reporter?.AddLogMessage(Severity.Error, streamReader.CurrentLine, ex.Message);
                }
            }

            return bResult;
        }

        #endregion
    }
}
