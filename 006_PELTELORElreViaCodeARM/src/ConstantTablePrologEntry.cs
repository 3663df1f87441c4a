namespace PELTELOR.ElreVia.CodeARM
{
	using System.IO;
	using System.Text;
	using System.Diagnostics;

	using _3S.ElreVia.Core.LanguageModel;
	
	/// <summary>
	/// A constant table prolog.
	/// </summary>
	public class ConstantTablePrologEntry
	{
		private InstructionEntry m_ie1;
		private InstructionEntry m_ie2;

		/// <summary>
		/// Constructor of Class ConstantTablePrologEntry.
		/// </summary>
		/// <param name="ie1"></param>
		/// <param name="ie2"></param>
		public ConstantTablePrologEntry(InstructionEntry ie1, InstructionEntry ie2)
		{
			m_ie1 = ie1;
			m_ie2 = ie2;
		}

		/// <summary>
		/// Gets the size.
		/// </summary>
		public uint CodeSize
		{
			get
			{
				uint uiSize = m_ie1.CodeSize;
				// The second prolog instruction is optional; the size is 4 or 8 bytes when both
				// are 4-byte instructions.
				if (m_ie2 != null)
					uiSize += m_ie2.CodeSize;
				return uiSize;
			}
		}

		/// <summary>
		/// Writes the constant table prolog to a binary file.
		/// </summary>
		/// <param name="bw"></param>
		/// <param name="BackEnd"></param>
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			m_ie1.WriteCode(bw, BackEnd);
			
			if (m_ie2 != null)
				m_ie2.WriteCode(bw, BackEnd);
		}

		/// <summary>
		/// Determines if the constant table prolog is an instruction.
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
				Debug.Assert(false, "No breakpoint position");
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
			return true;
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
		/// Starts the disassembler.
		/// </summary>
		/// <param name="uiStartAddress"></param>
		/// <param name="sb"></param>
		/// <param name="BackEnd"></param>
		/// <returns></returns>
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			bool oReturn = m_ie1.Disassemble(uiStartAddress, sb, BackEnd);
			sb.Append("\r\n");

			if (m_ie2 != null)
			{
				// The second instruction is listed 4 bytes after the first, which assumes the
				// first is a single 4-byte instruction.
				uiStartAddress += 4;
				oReturn &= m_ie2.Disassemble(uiStartAddress, sb, BackEnd);
				sb.Append("\r\n");
			}
			
			return oReturn;
		}
		
		/// <summary>
		/// Gets the error message.
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}
	}
}
