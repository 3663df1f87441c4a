/*
 * Collects DBC comment lines (CM_) for ECUs, messages and signals, including comments whose quoted
 * text spans several lines. Parse peeks at the line, consumes it when the CM_ prefix matches, and
 * applies the pattern for the object kind. It then hands the match to ReadCommentText, which
 * either takes the single-line text or keeps reading lines until one ends in a quote and a
 * semicolon. Results go into EcuComments and into MessageComments, where each message entry holds
 * its own comment and a per-signal map. Clear resets both maps.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser {
    //BubBle's Neutrino DBC file syntax v1.24 March 12, 2008
    //see https://www.kvaser.com/developer/
    //see http://vector.com/portal/medien/cmc/user_guides/Vector_UserGuide_DBC_File_Format_EN.pdf
    //see http://vector.com/portal/medien/cmc/application_notes/AN-ION-1-1103_CAN-FD_and_the_DBC_File_Format.pdf
    internal class MessageComment {
        /// <summary>
        /// Stays null when only signal comments were read for a message.
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// Keyed by signal name; a repeated comment for the same signal replaces the earlier one.
        /// </summary>
        public Dictionary<string, string> SignalComments = new Dictionary<string, string>();
    }

    internal class CommentParser : IDbcElementParser {
        private readonly Regex _baseRegex = new Regex(@"^CM_\s+(?<type>BU_|BO_|SG_|EV_).*$");
        /// <summary>
        /// The alternation separates two cases. The text branch is a comment closed on the same
        /// line; the multilineText branch is a comment that opens a quote and has no other quote on
        /// that line. A line holding a quote but no closing quote-semicolon matches neither branch.
        /// </summary>
        private readonly Regex _ecuCommentRegex = new Regex(@"^CM_\s+BU_\s+(?<ecu>\w+)\s+""(((?<text>.*)""\s*;)|(?<multilineText>[^""]*))\s*$");
        /// <summary>
        /// Ends a multi-line comment: everything before the last quote that is followed only by a
        /// semicolon becomes the final fragment.
        /// </summary>
        private readonly Regex _endOfMultiLineString = new Regex(@"^(?<text>.*)""\s*;$");
        private readonly Regex _messageCommentRegex = new Regex(@"^CM_\s+BO_\s+(?<id>\d+)\s+""(((?<text>.*)""\s*;)|(?<multilineText>[^""]*))\s*$"); 
        private readonly Regex _signalCommentRegex = new Regex(@"^CM_\s+SG_\s+(?<id>\d+)\s+(?<signal>\w+)\s+""(((?<text>.*)""\s*;)|(?<multilineText>[^""]*))\s*$");

        /// <summary>
        /// Keyed by ECU name; a later comment for the same ECU overwrites the earlier one.
        /// </summary>
        public Dictionary<string, string> EcuComments = new Dictionary<string, string>();
        public Dictionary<uint, MessageComment> MessageComments = new Dictionary<uint, MessageComment>();

        public void Clear() {
            EcuComments = new Dictionary<string, string>();
            MessageComments = new Dictionary<uint, MessageComment>();
        }

        public bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter) {
            var retVal = false;
            var line = streamReader.PeekLine();

            var match = _baseRegex.Match(line);
            if (match.Success) {
                try {
                    // Consumed before ReadCommentText runs, so the reader is already positioned at
                    // the continuation lines of a multi-line comment.
                    streamReader.ReadLine();
                    var type = match.Groups["type"].Value;
                    switch (type) {
                        case "BU_":
                            match = _ecuCommentRegex.Match(line);
                            if (match.Success) {
                                var ecu = match.Groups["ecu"].Value;
                                var comment = ReadCommentText(streamReader, match);

                                EcuComments[ecu] = comment;
                            }
                            break;
                        case "BO_":
                            match = _messageCommentRegex.Match(line);
                            if (match.Success) {
                                var id = uint.Parse(match.Groups["id"].Value);
                                var comment = ReadCommentText(streamReader, match);

                                if (!MessageComments.ContainsKey(id))
                                    MessageComments[id] = new MessageComment();

                                MessageComments[id].Comment = comment;
                            }
                            break;
                        case "SG_":
                            match = _signalCommentRegex.Match(line);
                            if (match.Success) {
                                var id = uint.Parse(match.Groups["id"].Value);
                                var signal = match.Groups["signal"].Value;
                                var comment = ReadCommentText(streamReader, match);

                                if (!MessageComments.ContainsKey(id))
                                    MessageComments[id] = new MessageComment();

                                MessageComments[id].SignalComments[signal] = comment;
                            }
                            break;
                        case "EV_":
                            // EV_ comments are consumed and ignored. The same happens to lines
                            // whose detailed pattern fails, which are consumed without storing
                            // anything.
                            break;
                    }
                }
                catch (Exception ex) {
                    // Any failure is reported here, for example an unterminated multi-line comment
                    // or an id outside the uint range. By this point the reader may already have
                    // moved past several lines.
                    reporter?.AddLogMessage(Severity.Error, streamReader.CurrentLine,
                        string.Format(DbcErrorStrings.ErrorParsingSignal, ex.Message));
                }

                // True whenever the prefix matched, even after an error, so the caller treats the
                // consumed lines as handled.
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Joins the fragments with line breaks. For example, the opening fragment first, a middle
        /// line second and a closing line third"; produce first, newline, second, newline, third.
        /// Middle lines are kept verbatim, leading spaces included. If the stream ends before the
        /// closing line, it throws and names the line number held at the start.
        /// </summary>
        private string ReadCommentText(PeekLineStreamReader sr, Match m) {
            var start = sr.CurrentLine;
            var result = new StringBuilder();
            if (m.Groups["text"].Success) {
                result.Append(m.Groups["text"].Value);
            }
            else {
                result.AppendLine(m.Groups["multilineText"].Value);
                string nextLine;
                Match endMatch;
                while(true) {
                    nextLine = sr.ReadLine();
                    if (nextLine == null) {
                        throw new Exception(string.Format(DbcErrorStrings.UnexpectedEndOfFile, start));
                    }
                    endMatch = _endOfMultiLineString.Match(nextLine);
                    if (endMatch.Success) {
                        break;
                    }
                    result.AppendLine(nextLine);
                }
                result.Append(endMatch.Groups["text"].Value);
            }
            return result.ToString();
        }
    }
}
