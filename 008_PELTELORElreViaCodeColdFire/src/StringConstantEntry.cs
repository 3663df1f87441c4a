/*
 * Stores a string constant as raw bytes placed in the code stream and lists it as hex, with the
 * source text in comment lines.
 */
using System;
using System.Text;
using System.IO;
using _3S.ElreVia;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core;
using _3S.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CodeColdFire
{
	internal class StringConstantEntry : IRiscCompiledCodeEntry
	{
		private byte[] _byConstant;
		private string _st;

		public StringConstantEntry(string st, System.Text.Encoding encoding)
		{
			_st = st;
			byte[] b = encoding.GetBytes(st);
			int nSize = b.Length;
			// Leaves room for a terminator: 1 byte for Encoding.Default and 2 for other encodings.
			// These extra bytes stay zero because the new array is zero-filled.
			if(encoding == Encoding.Default)
				nSize++;
			else
				nSize+=2;
			// Rounds the size up to an even number: "ab" in Encoding.Default needs 2+1=3 bytes and
			// is stored as 4, while in UTF-16 it needs 4+2=6 and stays 6.
			if(nSize%2 != 0)
				nSize += 2-(nSize%2);		// Align on 2Byte boundary

			_byConstant = new byte[nSize];
			b.CopyTo(_byConstant, 0);
		}

		public StringConstantEntry(string st, byte[] bytes)
		{
			_st = st;
			// The bytes are used exactly as given, with no terminator or alignment added.
			_byConstant = bytes;
		}

		public uint CodeSize
		{
			get
			{
				return (uint)_byConstant.Length;
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			bw.Write(_byConstant);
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
			set{}
		}

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{}
		
		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			sb.Append(";Begin constant:\r\n");
			sb.Append(";" + _st + "\r\n");
			string st;
			uint uiAdr = uiStartAddress;
			string stBytes = string.Empty;
			int nCount = 0;
			// Prints four bytes per listing line, each line prefixed by its address; a final group
			// of fewer bytes goes on a last line of its own.
			for(int i=0; i<_byConstant.Length; i++)
			{
				stBytes += string.Format("{0:X2}", _byConstant[i]);
				nCount++;
				if(nCount==4)
				{
					st = string.Format("{0:X8}\t{1}\r\n", uiAdr, stBytes);
					sb.Append(st);
					stBytes = string.Empty;
					uiAdr+=4;
					nCount=0;
				}

			}
			if(stBytes.Length > 0)
			{
				st = string.Format("{0:X8}\t{1}\r\n", uiAdr, stBytes);
				sb.Append(st);			
			}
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
