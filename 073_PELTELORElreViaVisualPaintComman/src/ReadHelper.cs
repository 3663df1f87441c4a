using System;
using System.Drawing;
using System.Text;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Reads one command of the controller's paint stream: its fields in the controller's byte
	/// order (Intel: little endian), from ReadIndex on.
	/// </summary>
	public class ReadHelper
	{
		private readonly byte[] _data;

		public ReadHelper(byte[] data, int commandLen, bool intelByteOrder)
		{
			_data = data;
			CommandLen = commandLen;
			IntelByteOrder = intelByteOrder;
		}

		public bool IntelByteOrder { get; private set; }

		/// <summary>The length of the command in the stream.</summary>
		public int CommandLen { get; private set; }

		public int ReadIndex { get; set; }

		public byte ReadByte()
		{
			return ReadBytes(1)[0];
		}

		public byte[] ReadBytes(int count)
		{
			if (count < 0 || ReadIndex + count > _data.Length)
				throw new ArgumentOutOfRangeException(nameof(count), string.Format("The paint command ends at byte {0}; {1} bytes asked at {2}.", _data.Length, count, ReadIndex));
			byte[] bytes = new byte[count];
			Array.Copy(_data, ReadIndex, bytes, 0, count);
			ReadIndex += count;
			return bytes;
		}

		private ulong ReadNumber(int size)
		{
			byte[] bytes = ReadBytes(size);
			ulong value = 0;
			for (int i = 0; i < size; i++)
				value |= (ulong)bytes[IntelByteOrder ? i : size - 1 - i] << (8 * i);
			return value;
		}

		public short ReadShort()
		{
			return (short)ReadNumber(2);
		}

		public ushort ReadWord()
		{
			return (ushort)ReadNumber(2);
		}

		public uint ReadDWord()
		{
			return (uint)ReadNumber(4);
		}

		public string ReadString(int length, Encoding encoding)
		{
			return encoding.GetString(ReadBytes(length)).TrimEnd('\0');
		}

		/// <summary>A colour of the stream: alpha, red, green, blue from the high byte down.</summary>
		public static Color FromDWord(uint dw)
		{
			return Color.FromArgb(unchecked((int)dw));
		}
	}
}
