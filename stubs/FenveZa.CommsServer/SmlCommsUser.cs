// Stand-in for the maker's comms server library: a comms user that writes its requests into an SML
// file instead of sending them (a drive runs the file's sections when the file reaches it), and
// reads the status file in which the drive answers them. The file here is plain text, a line a
// request, in sections:
//   SECTION
//   WRITE <slot>.<menu>.<parameter>=<value>;… (a CANopen object: 0x<index>.<sub-index>=<value>; a byte array: [0x01,0x02])
//   CREATE <link> <direction> <transport address> <sample period µs>
//   SET <link> <direction> <name>@<parameter address>:<process image offset>;…
//   FINALISE <link> <direction>
// The status file answers section by section, in the order of the file: "SECTION <1: every request
// run, 0: not>", then a line a request with its status number (a write: one a parameter, split by ";").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace FenveZa.CommsServer
{
    public class SmlCommsUser : IDisposable
    {
        private readonly List<List<ECMPUserRequest>> _sections = new List<List<ECMPUserRequest>>();
        private readonly StringBuilder _text = new StringBuilder();
        private Stream _stream;

        /// <summary>The CRC-32 of the file written, once Stop has written it.</summary>
        public uint DataCrc { get; private set; }

        public T_STATUS Go(Stream stream)
        {
            _stream = stream;
            _sections.Clear();
            _text.Clear();
            return T_STATUS.OK;
        }

        public T_STATUS NewSection()
        {
            if (_stream == null)
                return T_STATUS.NOT_STARTED;
            _sections.Add(new List<ECMPUserRequest>());
            _text.Append("SECTION\n");
            return T_STATUS.OK;
        }

        public T_STATUS Write(ECMPWriteRequest request) =>
            Add(request, "WRITE " + string.Join(";", request.Parameters.Select(p =>
                (p.ParameterID.AddressingScheme == T_PARAMETER_ADDRESSING_SCHEME.CanOpen ? $"0x{p.ParameterID.Index:x4}.{p.ParameterID.SubIndex}"
                    : $"{p.ParameterID.Slot}.{p.ParameterID.Menu}.{p.ParameterID.Parameter}") + $"={Text(p.Value)}")));

        /// <summary>The number a value writes, by its data type (a byte array: its bytes).</summary>
        private static string Text(ParameterValue value) =>
            value == null ? "0"
            : value.BYTEARRAYData != null ? "[" + string.Join(",", value.BYTEARRAYData.Select(b => $"0x{b:X2}")) + "]"
            : value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_BOOLEAN ? (value.BOOLEANData ? "1" : "0")
            : value.DataType == ParameterValue.T_PARAMETER_ACCESS_DATA.T_DWORD ? value.UINTData.ToString(CultureInfo.InvariantCulture)
            : value.INTData.ToString(CultureInfo.InvariantCulture);

        public T_STATUS CyclicLink(ECMPCyclicLinkRequestBase request)
        {
            string head = $"{request.LinkId} {(int)request.Direction}";
            switch (request)
            {
                case ECMPCyclicLinkCreateRequest create:
                    return Add(request, $"CREATE {head} {create.TransportAddress} {(ulong)create.SamplePeriod.Seconds * 1000000 + create.SamplePeriod.Nanoseconds / 1000}");
                case ECMPCyclicLinkSetRequest set:
                    return Add(request, $"SET {head} " + string.Join(";", set.MappingItems.Select(m => $"{m.Name}@{m.ParameterAddress}:{m.ProcessImageOffset}")));
                case ECMPCyclicLinkFinaliseRequest _:
                    return Add(request, $"FINALISE {head}");
                default:
                    return T_STATUS.NOT_STARTED;
            }
        }

        /// <summary>Writes the file into the stream and works out its CRC.</summary>
        public void Stop()
        {
            if (_stream == null)
                return;
            byte[] data = Encoding.UTF8.GetBytes(_text.ToString());
            _stream.Write(data, 0, data.Length);
            DataCrc = Crc32(data);
            _stream = null;
        }

        /// <summary>
        /// Reads the drive's status file against the requests written: ChunkFail when it does not
        /// answer them section by section.
        /// </summary>
        public SmlProcessingResult ProcessResponse(byte[] bytes, out IEnumerable<SmlSectionResponse> responses)
        {
            var list = new List<SmlSectionResponse>();
            responses = list;
            string[] lines = Encoding.UTF8.GetString(bytes ?? new byte[0]).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            int line = 0;
            foreach (List<ECMPUserRequest> section in _sections)
            {
                if (line + 1 + section.Count > lines.Length || !lines[line].StartsWith("SECTION ", StringComparison.Ordinal))
                    return SmlProcessingResult.ChunkFail;
                var answer = new SmlSectionResponse { FullyProcessed = lines[line++].EndsWith("1", StringComparison.Ordinal) };
                foreach (ECMPUserRequest request in section)
                {
                    int[] statuses = lines[line++].Split(';').Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    if (request is ECMPWriteRequest)
                    {
                        var write = new ECMPWriteResponse { Request = (ECMPWriteRequest)request };
                        write.ParameterAccessStatuses.AddRange(statuses.Select(s => (T_PARAMETER_ACCESS_STATUS)s));
                        answer.Responses.Add(write);
                    }
                    else
                    {
                        answer.Responses.Add(new ECMPCyclicLinkResponse { Request = (ECMPCyclicLinkRequestBase)request, Status = (T_CYCLIC_LINK_STATUS)statuses[0] });
                    }
                }
                list.Add(answer);
            }
            return line == lines.Length ? SmlProcessingResult.OK : SmlProcessingResult.ChunkFail;
        }

        /// <summary>
        /// The drive's side: runs an SML file on the drive (writes its parameters, keeps its links)
        /// and gives the status file. A parameter the drive lacks fails its write; a link set or
        /// finalised before it is created fails with MAPPING_DOES_NOT_EXIST.
        /// </summary>
        internal static byte[] Run(byte[] sml, StandInDrive drive)
        {
            var status = new StringBuilder();
            var created = new HashSet<string>();
            var section = new List<string>();
            bool fully = true;
            bool open = false;
            void EndSection()
            {
                status.Append($"SECTION {(fully ? 1 : 0)}\n").Append(string.Concat(section.Select(s => s + "\n")));
                section.Clear();
                fully = true;
            }
            foreach (string line in Encoding.UTF8.GetString(sml).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] words = line.Split(new[] { ' ' }, 2);
                if (words[0] == "SECTION")
                {
                    if (open)
                        EndSection();
                    open = true;
                    continue;
                }
                if (words[0] == "WRITE")
                {
                    var results = (words.Length > 1 ? words[1] : string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p =>
                    {
                        string[] idValue = p.Split('=');
                        ParameterAddress id = ParameterAddress.Parse(idValue[0]);
                        return drive.Write(id.AddressingScheme == T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_CANOPEN_DICTIONARY_INDEX_SUB_INDEX
                            ? ParameterID.CANDictionaryObject(id.Index, id.SubIndex) : new ParameterID(id.Slot, id.Menu, id.Parameter),
                            idValue[1].StartsWith("[", StringComparison.Ordinal) ? new ParameterValue(idValue[1].Trim('[', ']').Split(',').Select(b => Convert.ToByte(b, 16)).ToArray())
                            : new ParameterValue(long.Parse(idValue[1], CultureInfo.InvariantCulture)))
                            ? T_PARAMETER_ACCESS_STATUS.OK : T_PARAMETER_ACCESS_STATUS.PAS_DOES_NOT_EXIST;
                    }).ToList();
                    fully &= results.All(r => r == T_PARAMETER_ACCESS_STATUS.OK);
                    section.Add(results.Count == 0 ? "0" : string.Join(";", results.Select(r => ((int)r).ToString(CultureInfo.InvariantCulture))));
                    continue;
                }
                string[] link = words[1].Split(' ');
                string key = link[0] + " " + link[1];
                T_CYCLIC_LINK_STATUS result = T_CYCLIC_LINK_STATUS.CYCLIC_LINK_STATUS_OK;
                if (words[0] == "CREATE")
                {
                    created.Add(key);
                    lock (drive)
                        drive.CyclicLinks[key] = line;
                }
                else if (!created.Contains(key))
                    result = T_CYCLIC_LINK_STATUS.CYCLIC_LINK_STATUS_MAPPING_DOES_NOT_EXIST;
                else if (words[0] == "SET")
                    lock (drive)
                        drive.CyclicLinks[key] += "\n" + line;
                fully &= result == T_CYCLIC_LINK_STATUS.CYCLIC_LINK_STATUS_OK;
                section.Add(((int)result).ToString(CultureInfo.InvariantCulture));
            }
            if (open)
                EndSection();
            return Encoding.UTF8.GetBytes(status.ToString());
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        private T_STATUS Add(ECMPUserRequest request, string line)
        {
            if (_stream == null)
                return T_STATUS.NOT_STARTED;
            if (_sections.Count == 0)
                NewSection();
            _sections.Last().Add(request);
            _text.Append(line).Append('\n');
            return T_STATUS.OK;
        }

        public void Dispose() => _stream = null;
    }
}
