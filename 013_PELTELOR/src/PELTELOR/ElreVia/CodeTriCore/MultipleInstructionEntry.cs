/*
 * Collects encoded 32-bit words added through Add, each in its own InstructionEntry, and presents
 * them as one code entry of four bytes per word. WriteCode emits the words in insertion order.
 * Breakpoints, relocations and label resolution are no-ops here, so the inner entries never get a
 * relocation area.
 */
using System.IO;
using System.Text;
using System.Collections;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeTriCore
{
	public class MultipleInstructionEntry : IRiscCompiledCodeEntry, ITriCoreCompiledCodeEntry
	{
		public MultipleInstructionEntry()
		{
		}

		#region IRiscCompiledCodeEntry Members

		public uint CodeSize
		{
			get
			{
				return (uint)(m_alInstructions.Count * 4);
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			foreach (InstructionEntry ie in m_alInstructions)
			{
				bw.Write(ie.Instruction);
			}
		}

		public bool IsInstruction()
		{
			return true;
		}

		/// <summary>
		/// The setter discards the value and the getter always returns null, so callers see no
		/// breakpoint on this entry.
		/// </summary>
		public IBreakpoint Breakpoint { get { return null; } set { } }

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return true;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
		}

		/// <summary>
		/// Each word is disassembled at its own address, advancing by four bytes per word: start
		/// 0x100 with three words gives lines at 0x100, 0x104 and 0x108. Lines are joined by CRLF
		/// with no trailing one.
		/// </summary>
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			bool bret = true;

			for(int i=0; i<m_alInstructions.Count; i++)
			{
				InstructionEntry ie = m_alInstructions[i] as InstructionEntry;
				// Calling Disassemble before the && keeps every word printed even after an earlier
				// failure, while bret stays false once any word fails.
				bret = ie.Disassemble(uiStartAddress, sb, BackEnd) && bret;

				if (i != m_alInstructions.Count - 1)
				{
					sb.Append("\r\n");
				}

				uiStartAddress += ie.CodeSize;
			}

			return bret;
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		#endregion

		            #region class MultipleInstruction

		public void Add(uint uiInstruction)
		{
			InstructionEntry ie = new InstructionEntry(uiInstruction);
			m_alInstructions.Add(ie);
		}

		public void Clear()
		{
			m_alInstructions.Clear();
		}

		public int Count
		{
			get
			{
				return m_alInstructions.Count;
			}
		}

		#endregion

		/// <summary>
		/// Holds only InstructionEntry objects, all created by Add, which the casts and foreach
		/// above rely on.
		/// </summary>
		private ArrayList m_alInstructions = new ArrayList();
	}
}
