/*
 * Wraps one already-encoded 32-bit instruction word as a code entry of fixed 4-byte size. The
 * entry writes the word unchanged and can disassemble it with its address and a breakpoint marker.
 * Once SetRelocation has given it an area number, it reports its own offset to a relocation list.
 * A fixed word has no label, so label resolution is not supported.
 */
using System.IO;
using System.Text;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeTriCore
{
	public class InstructionEntry : IRiscCompiledCodeEntry, ITriCoreCompiledCodeEntry
	{
		public InstructionEntry(uint uiInstruction)
		{
			m_uiInstruction = uiInstruction;
		}

		#region IRiscCompiledCodeEntry Members

		public uint CodeSize
		{
			get
			{
				// always instructions of size 4
				return 4;
			}
		}

		/// <summary>
		/// BinaryWriter writes the uint little-endian, so the four bytes appear low byte first in
		/// the code image.
		/// </summary>
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			bw.Write(m_uiInstruction);
		}

		public bool IsInstruction()
		{
			return true;
		}

		public IBreakpoint Breakpoint { get { return m_Breakpoint; } set { m_Breakpoint = value; } }

		/// <summary>
		/// A fixed word has no label field to patch, so this only fails a debug assert and returns
		/// false.
		/// </summary>
		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			Debug.Assert(false, "Can't resolve label");
			return false;
		}

		/// <summary>
		/// nCurrentOffset is this entry's offset in the code. Only entries that SetRelocation gave
		/// an area (m_iArea &gt;= 0) add a relocation.
		/// </summary>
		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
			// If we have a valid area, then add the relocation
			if (m_iArea >= 0)
			{
				rl.AddRelocation(m_iArea, nCurrentOffset);
			}
		}

		/// <summary>
		/// Callers must set Breakpoint first. The successor is the offset just past this word:
		/// offset 0x20 gives 0x24.
		/// </summary>
		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			Debug.Assert(Breakpoint != null, "No breakpoint position");
			Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
		}

		/// <summary>
		/// Produces one line of the form address, "BP" or two spaces, raw word in hex, then a tab
		/// and the mnemonic text. It returns true when the disassembler reports a non-zero result.
		/// </summary>
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			string stBP = "  ";

			if (Breakpoint != null)
			{
				stBP = "BP";
			}

			sb.AppendFormat("{0:X8} {1} {2:X8}:\t", uiStartAddress, stBP, m_uiInstruction);

			return (TriCoreDisassembler.DisassembleInstruction(m_uiInstruction, unchecked(uiStartAddress), sb) != 0);

		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		public uint Instruction
		{
			get
			{
				return m_uiInstruction;
			}
			set
			{
				m_uiInstruction = value;
			}
		}

		#endregion

		#region ITriCoreCompiledCodeEntry Members

		/// <summary>
		/// Meant to be called at most once per entry and with a non-negative area; both conditions
		/// are checked only by debug assert.
		/// </summary>
		public void SetRelocation(int iArea)
		{
			Debug.Assert(m_iArea == -1 && iArea >= 0, "Relocation area?");
			m_iArea = iArea;
		}

		#endregion

		private uint m_uiInstruction;
		private IBreakpoint m_Breakpoint = null;

		// m_iArea is the number of the relocation entry in the AREAS property
		// -1 to indicate, that this instruction doesn't need a relocation
		private int m_iArea = -1;
	}
}
