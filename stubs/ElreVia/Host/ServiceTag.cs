// Stand-in for the host platform: one tag of a service request or answer, as the host's tagged
// service writer builds it and its reader reads it: a data tag holds bytes (little endian,
// filled up to four-byte alignment on request), a complex tag holds other tags.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    public class ServiceTag : IComplexNodeWriter, IDataNodeWriter, IServiceTagReader
    {
        private readonly MemoryStream _data = new MemoryStream();
        private readonly List<ServiceTag> _children = new List<ServiceTag>();
        private int _nPosition;

        public ServiceTag(int nTagId, bool bIsDataTag)
        {
            TagId = nTagId;
            IsDataTag = bIsDataTag;
        }

        public int TagId { get; }

        public bool IsDataTag { get; }

        /// <summary>The tags below a complex tag.</summary>
        public IList<ServiceTag> Children => _children;

        /// <summary>The tag below with this id, or null.</summary>
        public ServiceTag this[int nTagId] => _children.FirstOrDefault(t => t.TagId == nTagId);

        public IComplexNodeWriter AddComplexTag(int nTagId) => Add(new ServiceTag(nTagId, false));

        public IDataNodeWriter AddDataTag(int nTagId, ContentAlignment alignment) => Add(new ServiceTag(nTagId, true));

        public IComplexNodeWriter AddComplexTag(uint uiTagId) => AddComplexTag((int)uiTagId);

        public IDataNodeWriter AddDataTag(uint uiTagId, ContentAlignment alignment) => AddDataTag((int)uiTagId, alignment);

        /// <summary>A tag of the stand-in has no size limit: every tag fits.</summary>
        public void CheckAvailableBytesForId()
        {
        }

        private ServiceTag Add(ServiceTag tag)
        {
            _children.Add(tag);
            return tag;
        }

        public void Write(byte[] data) => _data.Write(data, 0, data.Length);

        public int Size => (int)_data.Length;

        /// <summary>The bytes of a data tag.</summary>
        public byte[] Data => _data.ToArray();

        public void Write(byte value) => _data.WriteByte(value);

        public void Write(ushort value) => Write(BitConverter.GetBytes(value));

        public void Write(uint value) => Write(BitConverter.GetBytes(value));

        public void Write(int value) => Write(BitConverter.GetBytes(value));

        public void Write(string stValue, Encoding encoding)
        {
            Write(encoding.GetBytes(stValue));
            Write((byte)0);
        }

        public void AlignWithFillByte(byte byFill)
        {
            while (_data.Length % 4 != 0)
                _data.WriteByte(byFill);
        }

        private byte[] Read(int nCount)
        {
            byte[] all = _data.ToArray();
            if (_nPosition + nCount > all.Length)
                throw new EndOfStreamException("The tag " + TagId + " holds no more data.");
            byte[] part = new byte[nCount];
            Buffer.BlockCopy(all, _nPosition, part, 0, nCount);
            _nPosition += nCount;
            return part;
        }

        public byte ReadByte() => Read(1)[0];

        public ushort ReadUShort() => BitConverter.ToUInt16(Read(2), 0);

        public int ReadInt() => BitConverter.ToInt32(Read(4), 0);

        public uint ReadUInt() => BitConverter.ToUInt32(Read(4), 0);

        public byte[] ReadBytes() => Read((int)_data.Length - _nPosition);

        public string ReadString(Encoding encoding)
        {
            byte[] rest = ReadBytes();
            int nEnd = Array.IndexOf(rest, (byte)0);
            return encoding.GetString(rest, 0, nEnd < 0 ? rest.Length : nEnd);
        }

        public IEnumerator<IServiceTagReader> GetEnumerator() => _children.Cast<IServiceTagReader>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
