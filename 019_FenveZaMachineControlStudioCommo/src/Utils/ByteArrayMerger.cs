/*
 * Collects named byte buffers, joins them into one array and reports where each named buffer
 * starts in that result. Length, GetOffset and Bytes all walk the dictionary in its enumeration
 * order. So an offset from GetOffset matches that buffer's position in Bytes.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace FenveZa.MachineControlStudio.Common.Utils
{
	public class ByteArrayMerger : Dictionary<string, byte[]>
	{
		private int mUniqueNum;

		public int Length
		{
			get
			{
				int length = 0;
				foreach (byte[] item in Values)
				{
					length += item.Length;
				}
				return length;
			}
		}

		public void Add(byte[] buffer)
		{
			// Unnamed buffers get the keys __NONAME0, __NONAME1 and so on. Dictionary.Add throws
			// if such a key is already present.
			Add("__NONAME" + mUniqueNum, buffer);
			mUniqueNum++;
		}

		public int GetOffset(string name)
		{
			if (!ContainsKey(name))
			{
				return -1;
			}
			int offset = 0;
			foreach (KeyValuePair<string, byte[]> item in this)
			{
				if (item.Key == name)
				{
					break;
				}
				offset += item.Value.Length;
			}
			return offset;
		}

		public byte[] Bytes
		{
			get
			{
				int offset = 0;
				byte[] bytes = new byte[Length];
				foreach (byte[] item in Values)
				{
					System.Buffer.BlockCopy(item, 0, bytes, offset, item.Length);
                    offset += item.Length;
				}
				return bytes;
			}
		}

		public byte[] AddPadding(int boundarySize)
		{
			// The number of bytes needed to reach the next multiple of boundarySize. For example,
			// Length 10 and boundary 8 give (8 - 2) % 8 = 6. Length 16 gives 0 and the method
			// returns null, as it also does for a boundary of zero or less.
			int paddingLength = ((boundarySize > 0) ? ((boundarySize - Length % boundarySize) % boundarySize) : 0);
			byte[] padding = null;
			if (paddingLength > 0)
			{
				padding = new byte[paddingLength];
				for (int i = 0; i < paddingLength; i++)
				{
					padding[i] = 0;
				}
				Add(padding);
			}
			return padding;
		}

		public void Set(string key, byte[] buffer)
		{
			if (ContainsKey(key))
			{
				// Swapping in a buffer of the same length keeps every offset already handed out
				// correct. A missing key is never added.
				Trace.Assert(base[key].Length == buffer.Length, "Length of buffer does not equal existing buffer.");
				base[key] = buffer;
			}
			else
			{
				Trace.Assert(condition: false, "Key " + key + " does not exist.");
			}
		}
	}
}
