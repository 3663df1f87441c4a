/*
 * Parses one DBC signal definition line (SG_) into a DbcSignal. The result holds the name,
 * multiplexing role, bit position and length, byte order, sign, scaling, limits, unit and
 * receiving ECUs. Parse leaves the result in the Signal field for the caller, replacing it on
 * every matching line; Clear does not reset it. For Motorola byte order, the start bit in the file
 * names the most significant bit. BigEndianMsbToLsb turns it into the least significant bit's
 * position, so StartBit then refers to the LSB.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser {
    //BubBle's Neutrino DBC file syntax v1.24 March 12, 2008
    //see https://www.kvaser.com/developer/
    //see http://vector.com/portal/medien/cmc/user_guides/Vector_UserGuide_DBC_File_Format_EN.pdf
    //see http://vector.com/portal/medien/cmc/application_notes/AN-ION-1-1103_CAN-FD_and_the_DBC_File_Format.pdf

    public class DbcSignal {
        public string Name;
        public bool IsMultiplexerSwitch;
        public bool IsMultiplexedSignal;
        /// <summary>
        /// Only meaningful when IsMultiplexedSignal is set; otherwise it stays 0.
        /// </summary>
        public uint MultiplexerSwitchValue;
        public ushort StartBit;
        public ushort Length;
        public ByteOrder ByteOrder;
        public bool Signed;
        public double Factor;
        public double Offset;
        public double Min;
        public double Max;
        public string Unit;
        public List<string> Receiver;
    }

    internal class SignalParser : IDbcElementParser {
        public DbcSignal Signal;

        /// <summary>
        /// Multiplexing markers follow the name. m3 makes the signal a multiplexed one with switch
        /// value 3, M marks the switch itself, and both may appear together. Factor, offset, min
        /// and max are captured as free text and checked only by double.Parse below. The receiver
        /// group repeats for comma-separated names.
        /// </summary>
        private readonly Regex _regex = new Regex(@"^SG_\s+(?<name>\w+)(\s((m(?<multiplexer_switch_value>[0-9]+))?(?<multiplexer_switch>M)?))?\s*:\s*(?<startbit>\d+)\|(?<length>\d+)@(?<byteOrder>\d+)(?<sign>[+-])\s+\((?<factor>.+),(?<offset>.+)\)\s+\[(?<min>.+)\|(?<max>.+)\]\s+""(?<unit>.*)?""\s+(?<receiver>\w+)(\s*,\s*(?<receiver>\w+))*$");

        public void Clear() {
        }

        public bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter) {
            var retVal = false;
            var line = streamReader.PeekLine();

            var match = _regex.Match(line);
            if (match.Success) {
                // Decides whether the error message can include the signal name.
                bool parsedSignalName = false;
                try {
                    streamReader.ReadLine();

                    Signal = new DbcSignal();
                    Signal.Name = match.Groups["name"].Value;
                    parsedSignalName = true;

                    Signal.IsMultiplexerSwitch = match.Groups["multiplexer_switch"].Success;
                    Signal.IsMultiplexedSignal = match.Groups["multiplexer_switch_value"].Success;
                    if (Signal.IsMultiplexedSignal) {
                        Signal.MultiplexerSwitchValue = uint.Parse(match.Groups["multiplexer_switch_value"].Value);
                    }

                    Signal.StartBit = ushort.Parse(match.Groups["startbit"].Value);
                    Signal.Length = ushort.Parse(match.Groups["length"].Value);
                    // TryParse also accepts numeric strings that name no member, so IsDefined is
                    // checked as well. Either failure is reported as an invalid byte order.
                    if (!Enum.TryParse(match.Groups["byteOrder"].Value, out Signal.ByteOrder) || !Enum.IsDefined(typeof(ByteOrder), Signal.ByteOrder)) {
                        throw new Exception(string.Format(DbcErrorStrings.InvalidByteOrder, Signal.Name));
                    }
                    if (Signal.ByteOrder == ByteOrder.Motorola) {
                        Signal.StartBit = (ushort)BigEndianMsbToLsb(Signal.StartBit, Signal.Length);
                    }
                    Signal.Signed = match.Groups["sign"].Value.Equals("-");
                    // Invariant culture keeps "." as the decimal separator whatever the user's
                    // locale is.
                    Signal.Factor = double.Parse(match.Groups["factor"].Value, CultureInfo.InvariantCulture);
                    Signal.Offset = double.Parse(match.Groups["offset"].Value, CultureInfo.InvariantCulture);
                    Signal.Min = double.Parse(match.Groups["min"].Value, CultureInfo.InvariantCulture);
                    Signal.Max = double.Parse(match.Groups["max"].Value, CultureInfo.InvariantCulture);
                    Signal.Unit = match.Groups["unit"].Value;

                    Signal.Receiver = new List<string>();
                    foreach (Capture capture in match.Groups["receiver"].Captures) {
                        Signal.Receiver.Add(capture.Value);
                    }

                }
                catch (Exception ex) {
                    // Signal may be left partly filled at this point. Parse still returns true
                    // below, because the line matched and was consumed.
                    reporter?.AddLogMessage(Severity.Error, streamReader.CurrentLine,
                        parsedSignalName ? string.Format(DbcErrorStrings.ErrorParsingSignalWithName, Signal.Name, ex.Message) : string.Format(DbcErrorStrings.ErrorParsingSignal, ex.Message));
                }

                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Walks the sawtooth bit numbering of big-endian signals. Bits in the MSB's byte count
        /// down from msb, each following full byte adds 8, and a partial last byte puts the LSB at
        /// 16 - remaining past the start byte. Example: msb 12 with length 4 stays in one byte and
        /// gives 12 - 3 = 9. Example: msb 7 with length 16 fills byte 0 plus one full byte and
        /// gives 8. Example: msb 3 with length 6 uses 4 bits of byte 0 and 2 of byte 1, giving 0 +
        /// 16 - 2 = 14.
        /// </summary>
        public static uint BigEndianMsbToLsb(uint msb, uint bitLength) {
            var startByteWithBits = msb / 8 * 8;
            var bitsInStartByte = Math.Min(msb + 1 - startByteWithBits, bitLength);
            var remaining = bitLength - bitsInStartByte;
            uint result;
            if (remaining > 0) {
                result = startByteWithBits;
                while (remaining >= 8) {
                    result += 8;
                    remaining -= 8;
                }
                if (remaining > 0) {
                    result += 16 - remaining;
                }
                else {
                    result -= remaining;
                }
            }
            else {
                result = msb - (bitLength - 1);
            }
            return result;
        }
    }
}
