/*
 * Holds the encoded bytes of one string constant together with its source text. It emits the bytes
 * as data and takes no breakpoints or relocations. It disassembles as a comment line followed by
 * hex dump lines.
 */
using _3S.ElreVia.Core.LanguageModel;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.CodeRX
{
	internal class StringConstantEntry : IRiscCompiledCodeEntry
	{
		private byte[] m_byConstant;

		private string m_st;

		public uint CodeSize
		{
			get
			{
				return (uint)m_byConstant.Length;
			}
		}

		public StringConstantEntry(string st, byte[] bytes)
		{
			m_st = st;
			m_byConstant = bytes;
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
			}
		}

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			sb.Append(";String constant: " + m_st + "\r\n");
			uint uiLineAddress = uiStartAddress;
			string stHexBytes = string.Empty;
			int nBytesInLine = 0;
			// Bytes are dumped four per line under the address of the line's first byte. For
			// example, six bytes at 0x100 give a line at 00000100 with four bytes and one at
			// 00000104 with two.
			for (int i = 0; i < m_byConstant.Length; i++)
			{
				stHexBytes += $"{m_byConstant[i]:X2}";
				nBytesInLine++;
				if (nBytesInLine == 4)
				{
					sb.Append($"{uiLineAddress:X8}\t{stHexBytes}\r\n");
					stHexBytes = string.Empty;
					uiLineAddress += 4;
					nBytesInLine = 0;
				}
			}
			// Writes the last partial line; an empty constant produces only the comment line.
			if (stHexBytes.Length > 0)
			{
				sb.Append($"{uiLineAddress:X8}\t{stHexBytes}\r\n");
			}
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
