namespace PELTELOR.ElreVia.CodeARM
{
	using System.IO;
	using System.Text;
	using System.Collections;	

	using _3S.ElreVia.Core.LanguageModel;
	
	/// <summary>
	/// A set of ARM instructions.
	/// </summary>
	public class MultipleInstructionEntry : IRiscCompiledCodeEntry
	{
		/// <summary>
		/// Size of the instructions (in bytes).
		/// </summary>
		public uint CodeSize
		{
			get
			{
				uint GesamtAnzahl = 0;
				
				foreach (IRiscCompiledCodeEntry rcce in m_alInstructions)
					GesamtAnzahl += rcce.CodeSize;
				
				return GesamtAnzahl;
			}
		}
		
		/// <summary>
		/// Write the instructions to a binary file.
		/// </summary>
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			foreach (IRiscCompiledCodeEntry rcce in m_alInstructions)
				rcce.WriteCode(bw, BackEnd);
		}
		
		/// <summary>
		/// Determine if the entry is an instruction.
		/// </summary>
		/// <returns></returns>
		public bool IsInstruction()
		{
			return true;
		}
		
		/// <summary>
		/// Gets or sets the breakpoint.
		/// </summary>
		public IBreakpoint Breakpoint
		{
			get
			{
				// An empty set has no instruction to carry a breakpoint, so null is returned
				// instead of indexing.
				if (this.m_alInstructions.Count > 0)
					return (this.m_alInstructions[0] as IRiscCompiledCodeEntry).Breakpoint;
				
				return null;
			}
			set
			{
				(this.m_alInstructions[0] as IRiscCompiledCodeEntry).Breakpoint = value;
			}
		}
		
		/// <summary>
		/// Resolves a label.
		/// </summary>
		/// <param name="nDistance"></param>
		/// <param name="stLabel"></param>
		/// <param name="BackEnd"></param>
		/// <returns></returns>
		public virtual bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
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
			// no relocations for instructions	
		}
		
		/// <summary>
		/// Add successors to the break/coverage line.
		/// </summary>
		/// <param name="nCurrentOffset"></param>
		/// <param name="rcc"></param>
		/// <remarks>Only the first instruction is added, because only the first has a map to sourcecode</remarks>
		public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			(m_alInstructions[0] as IRiscCompiledCodeEntry).AddBreakpointSuccessors(nCurrentOffset, rcc);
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
			// Each sub-instruction is listed at its own address, advanced by its size, so a set of
			// three 4-byte instructions starting at 0x100 lists 0x100, 0x104 and 0x108.
			foreach (IRiscCompiledCodeEntry rcce in m_alInstructions)
			{
				// The first failing sub-instruction stops the listing; lines already appended stay
				// in the builder.
				if (!rcce.Disassemble(uiStartAddress, sb, BackEnd))
					return false;

				sb.Append("\r\n");
				uiStartAddress += rcce.CodeSize;
			}

			return true;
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
		
		/// <summary>
		/// Adds one instruction.
		/// </summary>
		/// <param name="uiInstruction"></param>
		public void AddInstruction(uint uiInstruction)
		{
			InstructionEntry ie = new InstructionEntry();
			ie.Instruction = uiInstruction;
			// Only plain instructions are added here, so label resolution on this set always
			// reports false and relies on the entries being patched elsewhere.
			m_alInstructions.Add(ie);
		}
		
		/// <summary>
		/// Removes an instruction.
		/// </summary>
		/// <param name="iIndex"></param>
		public void Remove(int iIndex)
		{
			// Removing shifts later indices down by one, so indices taken before a removal no
			// longer match.
			m_alInstructions.RemoveAt(iIndex);
		}
		
		/// <summary>
		/// Gets an instruction.
		/// </summary>
		public object this[int iIndex]
		{
			get
			{
				return m_alInstructions[iIndex];
			}
		}

		/// <summary>
		/// Gets the breakpoint
		/// </summary>
		protected IBreakpoint m_Breakpoint;
		
		/// <summary>
		/// Order is the emission order; WriteCode, CodeSize and Disassemble all walk it front to
		/// back.
		/// </summary>
		private System.Collections.ArrayList m_alInstructions = new System.Collections.ArrayList();
	}
}
