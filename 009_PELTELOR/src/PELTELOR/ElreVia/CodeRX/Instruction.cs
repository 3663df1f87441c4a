/*
 * Wraps a fixed byte sequence for one instruction. A null sequence makes the entry an empty
 * placeholder of size zero: it writes nothing, is not an instruction and disassembles to nothing.
 * SetCode and ClearCode can replace the bytes later, which changes CodeSize.
 */
using _3S.ElreVia.Core.LanguageModel;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.CodeRX
{
	public class Instruction : IRiscCompiledCodeEntry
	{
		private byte[] m_byInstruction;

		private IBreakpoint m_breakpoint;

		/// <summary>
		/// Area index for a relocation; -1 means none is added.
		/// </summary>
		private int m_iArea = -1;

		public virtual uint CodeSize
		{
			get
			{
				if (m_byInstruction == null)
				{
					return 0u;
				}
				return (uint)m_byInstruction.Length;
			}
		}

		public Instruction(byte[] byInstruction)
		{
			m_byInstruction = byInstruction;
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			if (m_byInstruction != null)
			{
				bw.Write(m_byInstruction);
			}
		}

		public bool IsInstruction()
		{
			if (m_byInstruction == null)
			{
				return false;
			}
			return true;
		}

		public IBreakpoint Breakpoint
		{
			get
			{
				return m_breakpoint;
			}
			set
			{
				m_breakpoint = value;
			}
		}

		public virtual bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
			// Only a non-negative area adds a relocation, placed two bytes into the instruction:
			// an entry at offset 64 records offset 66.
			if (m_iArea >= 0)
			{
				rl.AddRelocation(m_iArea, nCurrentOffset + 2);
			}
		}

		/// <summary>
		/// Breakpoint must be set before this is called.
		/// </summary>
		public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			if (m_byInstruction == null)
			{
				return true;
			}
			return RxDisassembler.DisassembleInstruction(m_byInstruction, uiStartAddress, Breakpoint != null, sb);
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		public int Area
		{
			get
			{
				return m_iArea;
			}
			set
			{
				m_iArea = value;
			}
		}

		public void ClearCode()
		{
			m_byInstruction = null;
		}

		public void SetCode(params byte[] by)
		{
			m_byInstruction = by;
		}
	}
}
