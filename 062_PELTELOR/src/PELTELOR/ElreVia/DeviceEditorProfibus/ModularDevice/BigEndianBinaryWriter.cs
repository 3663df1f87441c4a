/*
 * Wraps a BinaryWriter so that single bytes and byte arrays pass through unchanged while 16- and
 * 32-bit unsigned values come out most significant byte first.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice
{
    class BigEndianBinaryWriter : IDisposable
    {
        private BinaryWriter writer;
        public BigEndianBinaryWriter(BinaryWriter writer)
        {
            this.writer = writer;
        }

        internal void Write(byte value)
        {
            writer.Write(value);
        }

        internal void Write(byte[] value)
        {
            writer.Write(value);
        }


        /// <summary>
        /// On a little-endian host 0x1234 gives bytes 34 12, reversed to 12 34 and read back as
        /// 0x3412, which BinaryWriter then writes low byte first as 12 34.
        /// </summary>
        internal void Write(ushort value)
        {
            byte[] data = BitConverter.GetBytes(value);
            Array.Reverse(data);
            writer.Write(BitConverter.ToInt16(data, 0));
        }

        internal void Write(uint value)
        {
            byte[] data = BitConverter.GetBytes(value);
            Array.Reverse(data);
            writer.Write(BitConverter.ToInt32(data, 0));
        }

        /// <summary>
        /// Dispose releases nothing, so the wrapped writer and its stream remain the caller's to
        /// close.
        /// </summary>
        public void Dispose()
        {

        }

        internal void Flush()
        {
            writer.Flush();
        }
    }
}
