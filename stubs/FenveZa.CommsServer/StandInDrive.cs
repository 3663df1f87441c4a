// Stand-in for a drive on the network that the maker's comms server library reaches: it keeps the
// parameters written to it (slot, menu, parameter → value; at first those of its entry in the
// network file, its defaults) and the files written to it, and answers reads, resets and defaults
// from what it keeps. A reset with the default code 10 in 0.00.000 (or 8 in 0.00.<slot+14> for an
// option module) puts the parameters of the drive (of that slot) back to their defaults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace FenveZa.CommsServer
{
    public sealed class StandInDrive
    {
        // The drives met so far, by network file and address.
        private static readonly Dictionary<Tuple<string, CommsAddress>, StandInDrive> _drives = new Dictionary<Tuple<string, CommsAddress>, StandInDrive>();
        private readonly Dictionary<Tuple<int, int, int>, ParameterValue> _defaults;

        private StandInDrive(XElement entry)
        {
            _defaults = entry.Elements("Parameter").ToDictionary(
                p => Tuple.Create((int?)p.Attribute("Slot") ?? 0, (int)p.Attribute("Menu"), (int)p.Attribute("Number")),
                p => ParseValue((string)p.Attribute("Type") ?? "int", (string)p.Attribute("Value")));
            Parameters = new Dictionary<Tuple<int, int, int>, ParameterValue>(_defaults);
        }

        /// <summary>The most core usage its diagnostics reported since the last diagnostic reset.</summary>
        public uint CoreUsageWorstCase { get; set; }

        /// <summary>The drive at the address (its option module's address names the same drive); null: none answers.</summary>
        public static StandInDrive Find(Protocol protocol, CommsAddress address)
        {
            if (address == null)
                return null;
            var driveAddress = new CommsAddress(address, 0);
            StandInNetwork.Device device = StandInNetwork.Find(protocol, driveAddress);
            lock (_drives)
            {
                if (device == null)
                    return null;
                var key = Tuple.Create(StandInNetwork.FileName, driveAddress);
                if (!_drives.TryGetValue(key, out StandInDrive drive))
                    _drives[key] = drive = new StandInDrive(device.Entry);
                return drive;
            }
        }

        /// <summary>The parameters the drive keeps: (slot, menu, parameter) → value.</summary>
        public Dictionary<Tuple<int, int, int>, ParameterValue> Parameters { get; }

        /// <summary>The frames tunnelled to the drive, in the order they came.</summary>
        public List<byte[]> TunnelFrames { get; } = new List<byte[]>();

        /// <summary>How often the drive was asked to identify itself (it flashes its display).</summary>
        public int Winks { get; set; }

        /// <summary>The files written to the drive: path on the drive → content.</summary>
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

        /// <summary>The cyclic links an SML file set up on the drive: "link direction" → its CREATE and SET lines.</summary>
        public Dictionary<string, string> CyclicLinks { get; } = new Dictionary<string, string>();

        public int ResetCount { get; private set; }

        public ParameterValue Read(ParameterID id)
        {
            lock (this)
                return Parameters.TryGetValue(Key(id), out ParameterValue value) ? value : null;
        }

        /// <summary>Writes a parameter the drive has; false: it has none of that id.</summary>
        public bool Write(ParameterID id, ParameterValue value)
        {
            lock (this)
            {
                if (!Parameters.ContainsKey(Key(id)))
                    return false;
                Parameters[Key(id)] = value;
                return true;
            }
        }

        public void Reset()
        {
            lock (this)
            {
                ResetCount++;
                var code = Tuple.Create(0, 0, 0);
                if (Parameters.TryGetValue(code, out ParameterValue value) && value.INTData == 10)
                {
                    foreach (var d in _defaults)
                        Parameters[d.Key] = d.Value;
                }
                foreach (var trigger in Parameters.Where(p => p.Key.Item1 == 0 && p.Key.Item2 == 0 && p.Key.Item3 > 14 && p.Value.INTData == 8).ToList())
                {
                    int slot = trigger.Key.Item3 - 14;
                    foreach (var d in _defaults.Where(d => d.Key.Item1 == slot))
                        Parameters[d.Key] = d.Value;
                    Parameters[trigger.Key] = _defaults.TryGetValue(trigger.Key, out ParameterValue v) ? v : new ParameterValue(0);
                }
            }
        }

        /// <summary>A CANopen dictionary object (index.sub-index) is kept under slot -1 (an entry's Parameter with Slot="-1", Menu the index, Number the sub-index).</summary>
        private static Tuple<int, int, int> Key(ParameterID id) => id.AddressingScheme == T_PARAMETER_ADDRESSING_SCHEME.CanOpen
            ? Tuple.Create(-1, id.Index, id.SubIndex) : Tuple.Create(id.Slot, id.Menu, id.Parameter);

        private static ParameterValue ParseValue(string type, string text)
        {
            switch (type)
            {
                case "bool": return new ParameterValue(text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase));
                case "uint": return new ParameterValue(uint.Parse(text, CultureInfo.InvariantCulture));
                case "long": return new ParameterValue(long.Parse(text, CultureInfo.InvariantCulture));
                default: return new ParameterValue(int.Parse(text, CultureInfo.InvariantCulture));
            }
        }
    }
}
