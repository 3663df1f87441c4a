namespace PELTELOR.ElreVia.CodeARM
{
	using System;
	using System.IO;
	using System.Text;
	using System.Diagnostics;
	
	using _3S.ElreVia.Core.LanguageModel;

	/// <summary>
	/// A string consisting of bytes.
	/// </summary>
	internal class StringConstantEntry : IRiscCompiledCodeEntry
	{
		/// <summary>
		/// Constructor of Class StringConstantEntry.
		/// </summary>
		/// <param name="st"></param>
		/// <param name="encoding"></param>
		internal StringConstantEntry(string st, Encoding encoding)
		{
			this.m_st	 = st;
			
			byte[] byConst   = encoding.GetBytes(st);
			int	nConstLen = byConst.Length;

			// Default encoding gets one terminating zero byte, every other encoding gets two, as
			// for a 16-bit character terminator.
			if (encoding == System.Text.Encoding.Default)
				++nConstLen;
			else
				nConstLen += 2;

			// The length is rounded up to a multiple of 4 so following code stays word aligned,
			// e.g. "abc" in default encoding needs 4 bytes and "abcd" needs 8.
			if ((nConstLen % 4) != 0)
				nConstLen += 4 - nConstLen % 4;
			
			this.m_byConstant = new byte[nConstLen];
			// The new array starts zeroed, so the terminator and padding bytes after the copied
			// text are zero.
			byConst.CopyTo(this.m_byConstant, 0);
		}

		/// <summary>
		/// Constructor of Class StringConstantEntry.
		/// </summary>
		/// <param name="st"></param>
		/// <param name="bytes"></param>
		/// <param name="tc"></param>
		public StringConstantEntry(string st, byte[] bytes, TypeClass tc)
		{
			this.m_st = st;
			// This constructor keeps the given bytes as they are, with no terminator or padding
			// added.
			this.m_byConstant = bytes;
		}

		/// <summary>
		/// Gets the size.
		/// </summary>
		public uint CodeSize
		{
			get
			{
				return (uint) m_byConstant.Length;
			}
		}

		/// <summary>
		/// Writes the string constant to a binary file.
		/// </summary>
		/// <param name="bw"></param>
		/// <param name="BackEnd"></param>
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			bw.Write(m_byConstant);
		}

		/// <summary>
		/// Determines if the string constant is an instruction.
		/// </summary>
		/// <returns></returns>
		public bool IsInstruction()
		{
			return false;
		}
		
		/// <summary>
		/// Gets or sets the breakpoint.
		/// </summary>
		public IBreakpoint Breakpoint
		{
			get
			{
				return null;
			}
			set
			{
				Debug.Assert(false);
			}
		}

		/// <summary>
		/// Resolves the label.
		/// </summary>
		/// <param name="nDistance"></param>
		/// <param name="stLabel"></param>
		/// <param name="BackEnd"></param>
		/// <returns></returns>
		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}
		
		/// <summary>
		/// Add relocations to the relocation list.
		/// </summary>
		/// <param name="rl"></param>
		/// <param name="nCurrentOffset"></param>
		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}
		
		/// <summary>
		/// Add successors to the break/coverage line.
		/// </summary>
		/// <param name="nCurrentOffset"></param>
		/// <param name="rcc"></param>
		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			Debug.Assert(this.Breakpoint != null, "No breakpoint position");
		}
		
		/// <summary>
		/// Beginns the disassembling.
		/// </summary>
		/// <param name="uiStartAddress"></param>
		/// <param name="sb"></param>
		/// <param name="BackEnd"></param>
		/// <returns></returns>
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			sb.Append(";Begin constant:\r\n");
			sb.Append(";" + m_st + "\r\n");

			string st;
			uint   uiAddress = uiStartAddress;
			string stHex	 = string.Empty;
			int	nDWords  = 0;

			for (int i = 0; i < m_byConstant.Length; i++)
			{	
				stHex += string.Format("{0:X2}", m_byConstant[i]);
				nDWords++;

				// The hex is grouped four bytes per line so each line advances the address by one
				// word; a short tail is listed on a final line.
				if (nDWords == 4)
				{	// 12345678  AA BB CC DD
					st = string.Format("{0:X8}\t{1}\r\n", uiAddress, stHex);
					sb.Append(st);
					stHex	 = string.Empty;
					uiAddress += 4;
					nDWords  = 0;
				}
			}
			
			if (stHex.Length > 0)
			{
				st = string.Format("{0:X8}\t{1}\r\n", uiAddress, stHex);
				sb.Append(st);
			}

			sb.Append(";End constant");
			
			return true;
		}
		
		/// <summary>
		/// Gets the error messagetion. 
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		/// <summary>The string.</summary>
		private string m_st;
		/// <summary>Byte chaine that represents the string.</summary>
		private byte[] m_byConstant;

	}
}
