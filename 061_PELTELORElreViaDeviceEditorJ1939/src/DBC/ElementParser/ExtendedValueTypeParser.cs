/*
 * Reads SIG_VALTYPE_ lines, which mark a signal's raw value as integer, single-precision float or
 * double. It stores that kind per message id and signal name. Parse consumes a line only when the
 * whole pattern matches, and returns true only if storing succeeded; Clear drops all entries.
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

    internal class ExtendedValueTypeParser : IDbcElementParser {
        /// <summary>
        /// The type digit is limited to 0–2, exactly the numeric values of ExtendedValueType.
        /// Enum.Parse therefore maps the digit text directly, for example "1" to Float.
        /// </summary>
        private readonly Regex _regex = new Regex(@"^SIG_VALTYPE_\s+(?<id>\d+)\s+(?<signal>\w+)\s*:\s*(?<type>[0-2])\s*;\s*$");

        public Dictionary<uint, Dictionary<string, ExtendedValueType>> ExtendedValueTypes = new Dictionary<uint, Dictionary<string, ExtendedValueType>>();

        public void Clear() {
            ExtendedValueTypes = new Dictionary<uint, Dictionary<string, ExtendedValueType>>();
        }

        public bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter) {
            var retVal = false;
            var line = streamReader.PeekLine();

            var match = _regex.Match(line);
            if (match.Success) {
                try {
                    streamReader.ReadLine();
                    var canId = uint.Parse(match.Groups["id"].Value);
                    var signal = match.Groups["signal"].Value;
                    var type = (ExtendedValueType)Enum.Parse(typeof(ExtendedValueType), match.Groups["type"].Value);

                    // The inner map is created once per id; a repeated line for the same signal
                    // overwrites its type.
                    if (!ExtendedValueTypes.TryGetValue(canId, out var signalValueTypes)) {
                        signalValueTypes = new Dictionary<string, ExtendedValueType>();
                        ExtendedValueTypes.Add(canId, signalValueTypes);
                    }
                    signalValueTypes[signal] = type;

                    retVal = true;
                }
                catch (Exception ex) {
                    // Reached mainly when the id exceeds the uint range; the line has already been
                    // consumed.
                    reporter?.AddLogMessage(Severity.Error, streamReader.CurrentLine, ex.Message);
                }
            }

            return retVal;
        }

        public enum ExtendedValueType {
            SignedOrUnsigned = 0,
            Float = 1,
            Double = 2
        };
    }
}
