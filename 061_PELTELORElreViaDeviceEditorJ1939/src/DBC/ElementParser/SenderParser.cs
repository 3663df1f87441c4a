/*
 * Reads BO_TX_BU_ lines, which list the ECUs that send a message, and collects the ECU names per
 * message id in Sender. Parse consumes a line only when the whole pattern matches, and returns
 * true once its names are stored.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser {
    //BubBle's Neutrino DBC file syntax v1.24 March 12, 2008
    //see https://www.kvaser.com/developer/
    //see http://vector.com/portal/medien/cmc/user_guides/Vector_UserGuide_DBC_File_Format_EN.pdf
    //see http://vector.com/portal/medien/cmc/application_notes/AN-ION-1-1103_CAN-FD_and_the_DBC_File_Format.pdf

    internal class SenderParser : IDbcElementParser {
        /// <summary>
        /// The ecus group repeats for each comma-separated name, so its Captures hold all of them
        /// in order. For example, BO_TX_BU_ 100 : A,B; yields A and then B.
        /// </summary>
        private readonly Regex _regex = new Regex(@"^BO_TX_BU_\s+(?<id>[0-9]+)\s*:\s*(?<ecus>\w+)(\s*,\s*(?<ecus>\w+))*\s*;$");

        public Dictionary<uint, List<string>> Sender = new Dictionary<uint, List<string>>();

        public void Clear() {
            Sender = new Dictionary<uint, List<string>>();
        }

        public bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter) {
            var retVal = false;

            try {
                var line = streamReader.PeekLine();

                var match = _regex.Match(line);
                if (match.Success) {
                    streamReader.ReadLine();
                    var id = uint.Parse(match.Groups["id"].Value);

                    // A second line for the same id appends to the existing list instead of
                    // replacing it, so a name can appear twice.
                    if (!Sender.TryGetValue(id, out var ecus)) {
                        Sender[id] = ecus = new List<string>();
                    }

                    foreach (Capture ecu in match.Groups["ecus"].Captures) {
                        ecus.Add(ecu.Value);
                    }

                    retVal = true;
                }
            }
            catch (Exception ex) {
                // Also covers failures of PeekLine, because the whole body sits inside the try.
                reporter?.AddLogMessage(Severity.Error, streamReader.CurrentLine, ex.Message);
            }

            return retVal;
        }
    }
}
