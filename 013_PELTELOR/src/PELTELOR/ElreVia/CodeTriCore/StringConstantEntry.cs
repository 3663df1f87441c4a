using System.Collections.Generic;
using System.Text;
using System.IO;
using _3S.ElreVia.Core.LanguageModel;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CodeTriCore
{
	/// <summary>
	/// Description of StringConstantEntry.
	/// </summary>
	internal class StringConstantEntry : IRiscCompiledCodeEntry, ITriCoreCompiledCodeEntry
	{
		/// <summary>
		/// A one byte NULL terminated string,  
		/// Or a two byte NULL terminated string, padded if neccssary to a word boundary.
		/// </summary>
		byte[] m_byConstant;

		/// <summary>
		/// Constants have this string for disassembling.
		/// </summary>
		string m_st;

		public StringConstantEntry(string st, Encoding encoding)
		{
			m_st = st;
			// The terminator and padding are never written; they stay zero from the array
			// allocation.
			byte[] abyteString = encoding.GetBytes(st);
			int iBytes = abyteString.Length;
			if (encoding == Encoding.Default)
			{ // zero terminated string
				// Single-byte encoding takes a one-byte zero terminator.
				iBytes ++;
			}
			else
			{
				// Other encodings get a two-byte zero terminator.
				iBytes += 2;
			}
			if (iBytes % 4 != 0)
			{
				// Rounds up to a whole word; for example, 5 characters plus 1 terminator = 6
				// bytes, padded to 8.
				iBytes += (4 - (iBytes % 4));
			}
			m_byConstant = new byte[iBytes];

			abyteString.CopyTo(m_byConstant, 0);
			
		}

		public StringConstantEntry(string st, byte[] bytes)
		{
			m_st = st;
			// Taken as is, without terminator or padding; the size is the array length.
			m_byConstant = bytes;
		}

		public uint CodeSize
		{
			get
			{
				return (uint)m_byConstant.Length;
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			bw.Write(m_byConstant);
		}

		public bool IsInstruction()
		{
			return false;
		}

		public IBreakpoint Breakpoint
		{
			get
			{
				return null;
			}
			set
			{
				Debug.Assert(false); // Breakpoints not supported
			}
		}

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			// no code generated
			return false;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
			// not supported
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			// no code generated
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			sb.Append(";Begin constant:\r\n");
			sb.Append(";" + m_st + "\r\n");

			string st;
			uint uiAddress = uiStartAddress;
			string stLine = string.Empty;
			int iLineCount = 0;
			for (int i = 0;i < m_byConstant.Length; i++)
			{
				// Four bytes per line, printed in stored order, each line prefixed with its word
				// address.
				stLine += string.Format("{0:X2}", m_byConstant[i]);
				iLineCount ++;
				if (iLineCount == 4)
				{ // write line
					st = string.Format("{0:X8}\t{1}\r\n", uiAddress, stLine);
					sb.Append(st);

					stLine = string.Empty;
					uiAddress += 4;
					iLineCount = 0;
				}
			}
			if (stLine.Length != 0)
			{	// write rest of the line
				st = string.Format("{0:X8}\t{1}\r\n", uiAddress, stLine);
				sb.Append(st);
			}

			// No line ending here, even though callers expect each appended string to end in a
			// line break.
			sb.Append(";End constant");
			return true;
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}
	}
}
