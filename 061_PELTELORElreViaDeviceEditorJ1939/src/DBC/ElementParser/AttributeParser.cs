/*
 * Reads DBC attribute-value lines (BA_) and files each value under an ECU or a message, with
 * signal values nested under their message. Parse peeks at the current line and consumes it only
 * when the BA_ prefix pattern matches. It then applies the pattern for the object kind to pull out
 * the key, the attribute name and the raw value text. Values are kept as unchecked strings, and a
 * later line with the same key and name overwrites the earlier one. Clear swaps in empty
 * dictionaries so the parser can be reused for another file.
 */
using _3S.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorJ1939.DBC.Attributes;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser {
    //BubBle's Neutrino DBC file syntax v1.24 March 12, 2008
    //see https://www.kvaser.com/developer/
    //see http://vector.com/portal/medien/cmc/user_guides/Vector_UserGuide_DBC_File_Format_EN.pdf
    //see http://vector.com/portal/medien/cmc/application_notes/AN-ION-1-1103_CAN-FD_and_the_DBC_File_Format.pdf

    internal class AttributeParser : IDbcElementParser {

        /// <summary>
        /// Only decides whether the line is an attribute assignment and which object kind it
        /// targets. A global assignment with no object keyword, such as BA_ "name" 5;, does not
        /// match, so Parse leaves that line unread and returns false.
        /// </summary>
        private readonly System.Text.RegularExpressions.Regex _baseRegex = new System.Text.RegularExpressions.Regex(@"^BA_\s+""(?<name>.*)""\s+(?<type>BU_|BO_|SG_|EV_).*$");
        private readonly System.Text.RegularExpressions.Regex _ecuAttribute = new System.Text.RegularExpressions.Regex(@"^BA_\s+""(?<name>.*)""\s+BU_\s+(?<ecu>\w+)\s+(?<value>.*)\s*;$");
        /// <summary>
        /// The value group takes everything before the final semicolon, quotes included. It can
        /// keep spaces that stand before the semicolon. For example, BA_ "GenMsgCycleTime" BO_ 100
        /// 250; gives id 100 and value 250.
        /// </summary>
        private readonly System.Text.RegularExpressions.Regex _messageAttribute = new System.Text.RegularExpressions.Regex(@"^BA_\s+""(?<name>.*)""\s+BO_\s+(?<id>\d+)\s+(?<value>.*)\s*;$");
        private readonly System.Text.RegularExpressions.Regex _signalAttribute = new System.Text.RegularExpressions.Regex(@"^BA_\s+""(?<name>.*)""\s+SG_\s+(?<id>\d+)\s+(?<signal>\w+)\s+(?<value>.*)\s*;$");

        /// <summary>
        /// Keyed by the ECU name as written in the file; an entry is created the first time an
        /// attribute for that ECU appears.
        /// </summary>
        public Dictionary<string, EcuAttributes> EcuAttributes = new Dictionary<string, EcuAttributes>();
        /// <summary>
        /// Keyed by the message id number exactly as written in the file, with no masking applied.
        /// </summary>
        public Dictionary<uint, MessageAttributes> MessageAttributes = new Dictionary<uint, MessageAttributes>();

        public void Clear() {
            EcuAttributes = new Dictionary<string, EcuAttributes>();
            MessageAttributes = new Dictionary<uint, MessageAttributes>();
        }

        public bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter) {
            var retVal = false;
            var line = streamReader.PeekLine();

            var match = _baseRegex.Match(line);
            if (match.Success) {
                try {
                    // The line is consumed as soon as the prefix matches. A line whose detailed
                    // pattern then fails is skipped, nothing is stored for it, and Parse still
                    // returns true.
                    streamReader.ReadLine();
                    var type = match.Groups["type"].Value;
                    switch (type) {
                        case "BU_":
                            match = _ecuAttribute.Match(line);
                            if (match.Success) {
                                var ecu = match.Groups["ecu"].Value;
                                var name = match.Groups["name"].Value;
                                var value = match.Groups["value"].Value;

                                if (!EcuAttributes.ContainsKey(ecu))
                                    EcuAttributes[ecu] = new EcuAttributes();

                                EcuAttributes[ecu].Attributes[name] = value;
                            }
                            break;
                        case "BO_":
                            match = _messageAttribute.Match(line);
                            if (match.Success) {
                                // uint.Parse throws for ids outside the uint range. The catch
                                // below reports this against the reader's current line, and Parse
                                // then returns false.
                                var id = uint.Parse(match.Groups["id"].Value);
                                var name = match.Groups["name"].Value;
                                var value = match.Groups["value"].Value;

                                if (!MessageAttributes.ContainsKey(id))
                                    MessageAttributes[id] = new MessageAttributes();

                                MessageAttributes[id].Attributes[name] = value;
                            }
                            break;
                        case "SG_":
                            match = _signalAttribute.Match(line);
                            if (match.Success) {
                                var id = uint.Parse(match.Groups["id"].Value);
                                var signal = match.Groups["signal"].Value;
                                var name = match.Groups["name"].Value;
                                var value = match.Groups["value"].Value;

                                // A signal attribute may come before any message attribute for the
                                // same id, so the message entry is also created here.
                                if (!MessageAttributes.ContainsKey(id))
                                    MessageAttributes[id] = new MessageAttributes();

                                if (!MessageAttributes[id].Signals.ContainsKey(signal))
                                    MessageAttributes[id].Signals[signal] = new SignalAttributes();

                                MessageAttributes[id].Signals[signal].Attributes[name] = value;
                            }
                            break;
                        // EV_ assignments are recognised and consumed, but their values are
                        // dropped.
                        case "EV_":
                            break;
                        default:
                            break;
                    }
                    retVal = true;
                }
                catch (Exception ex) {
                    reporter?.AddLogMessage(Severity.Error, streamReader.CurrentLine, ex.Message);
                }
            }

            return retVal;
        }
    }
}
