namespace PELTELOR.ElreVia.CodeARM
{
	using System.IO;
	using System.Text;
	using System.Diagnostics;

	using _3S.ElreVia.Core.LanguageModel;
	
	/// <summary>
	/// Represents a foreign string (e.g. a message).
	/// </summary>
	internal class StringEntry : IRiscCompiledCodeEntry
	{
		private StringEntryType m_type;
		private string m_stText = string.Empty;
		
		/// <summary>
		/// Constructor of Class StringEntry.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="st"></param>
		public StringEntry(StringEntryType type, string st)
		{
			m_type   = type;
			m_stText = st;
		}
		
		/// <summary>
		/// Gets the size of the string entry.
		/// </summary>
		public uint CodeSize
		{
			get
			{
				// The entry occupies no space in the code; it only carries text for the listing or
				// an error message.
				return 0;
			}
		}

		/// <summary>
		/// Writes the string entry to a binary file.
		/// </summary>
		/// <param name="bw"></param>
		/// <param name="BackEnd"></param>
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
		}

		/// <summary>
		/// Determines if the string entry is an instruction.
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
		/// Disassembles the string entry.
		/// </summary>
		/// <param name="uiStartAddress"></param>
		/// <param name="sb"></param>
		/// <param name="BackEnd"></param>
		/// <returns></returns>
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			sb.Append(m_stText);
			return true;
		}

		/// <summary>
		/// Gets the error message.
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				// Only error-typed entries report their text as an error; all others return null.
				if (m_type == StringEntryType.Error)
					return m_stText;
				
				return null;
			}
		}
	}
}
