// Stand-in for the host platform: the Sercos III master of a controller's runtime as the device
// stand-in (OnlineDevice) answers its service group 0x21: it keeps the IDN values written to its
// slaves (by master instance, slave address and its kind, IDN and element) and answers reads from
// them, in packets of at most 255 bytes as the requests ask. An IDN no one has written is answered
// with the error 0x1001 (IDN not available).
using System;
using System.Collections.Generic;
using System.Linq;

namespace _3S.ElreVia.Host
{
    public class SercosMaster
    {
        public const ushort ServiceGroup = 0x21;

        public const uint ErrorIdnNotAvailable = 0x1001;

        private const int TagService = 0x81, TagSendHeader = 0x01, TagReceiveHeader = 0x02, TagSendData = 0x03, TagReceiveData = 0x04;

        private const byte IdnRead = 0;

        /// <summary>The values kept, by "instance/slave address (S: Sercos, T: topological)/IDN/element".</summary>
        public SortedDictionary<string, byte[]> Values { get; } = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);

        private readonly Dictionary<string, byte[]> _writing = new Dictionary<string, byte[]>();

        public TaggedService Answer(TaggedService request)
        {
            ServiceTag service = request[TagService];
            ServiceTag header = service[TagSendHeader];
            uint uiInstance = header.ReadUInt();
            ushort usSlave = header.ReadUShort();
            byte[] reference = Enumerable.Range(0, 16).Select(i => header.ReadByte()).ToArray();
            byte byServiceType = header.ReadByte();
            bool bSercosAddress = header.ReadByte() != 0;

            ServiceTag data = service[TagSendData];
            data.ReadUInt();
            uint uiIdn = data.ReadUInt();
            ushort usElem = data.ReadUShort();
            ushort usTotal = data.ReadUShort();
            ushort usOffset = data.ReadUShort();
            byte byPacket = data.ReadByte();
            byte[] packet = data.ReadBytes();

            string stKey = string.Format("{0}/{1}{2}/0x{3:X}/{4}", uiInstance, bSercosAddress ? "S" : "T", usSlave, uiIdn, usElem);
            bool bError = false;
            byte[] answer = new byte[0];
            if (byServiceType == IdnRead)
            {
                if (Values.TryGetValue(stKey, out byte[] value))
                {
                    usTotal = (ushort)value.Length;
                    byPacket = (byte)Math.Min(0xff, Math.Max(0, value.Length - usOffset));
                    answer = value.Skip(usOffset).Take(byPacket).ToArray();
                }
                else
                {
                    bError = true;
                    answer = BitConverter.GetBytes(ErrorIdnNotAvailable);
                    usTotal = 4;
                    usOffset = 0;
                    byPacket = 4;
                }
            }
            else
            {
                // A write (or a command) arrives in packets; the value is kept once all are there.
                if (usOffset == 0 || !_writing.ContainsKey(stKey))
                    _writing[stKey] = new byte[usTotal];
                Buffer.BlockCopy(packet, 0, _writing[stKey], usOffset, Math.Min(byPacket, usTotal - usOffset));
                if (usOffset + byPacket >= usTotal)
                {
                    Values[stKey] = _writing[stKey];
                    _writing.Remove(stKey);
                }
            }

            var reply = new TaggedService(ServiceGroup, request.Command);
            var replyService = (ServiceTag)reply.AddComplexTag(TagService);
            replyService.AddDataTag(TagReceiveHeader, Core.Online.ContentAlignment.Align40).Write(reference);
            var replyData = replyService.AddDataTag(TagReceiveData, Core.Online.ContentAlignment.Align40);
            replyData.Write((byte)(bError ? 1 : 0));
            replyData.Write(new byte[3]);
            replyData.Write(uiIdn);
            replyData.Write(usElem);
            replyData.Write(usTotal);
            replyData.Write(usOffset);
            replyData.Write(byPacket);
            replyData.Write(answer);
            return reply;
        }
    }
}
