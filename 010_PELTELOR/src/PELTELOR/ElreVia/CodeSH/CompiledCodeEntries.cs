/*
 * Models the SH back end's compiled-code entries that are not single plain instructions: a group
 * of instructions handled as one unit, a jump table of 32-bit offsets, a branch whose form depends
 * on its distance, and a constant pool placed inline in the code. Each implements the shared entry
 * interfaces, so the back end can size, write, disassemble, relocate and resolve labels for them
 * in the same way. BranchInstruction and ConstantTable share ConstantTableEntry objects: a branch
 * that fits a short form sets the entry's ReferenceCount to zero, and ConstantTable.Add may then
 * hand that 16-bit slot to a new constant. BranchInstruction.Code must run before ResolveLabel,
 * because ResolveLabel patches the instruction that Code recorded. When the back end reports
 * Motorola byte order, values are written through BitHelper.Swap.
 */
using System;
using System.IO;
using System.Collections;
using System.Text;

using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeSH
{
	/// <summary>
	/// Treats an ordered list of plain instructions as one entry. It owns no breakpoint: the getter
	/// returns null and the setter asserts. It adds no relocations and resolves no labels.
	/// </summary>
	public class MultipleInstructionEntry : ISHCompiledCodeEntry, IRiscCompiledCodeEntry
	{
		/// <summary>
		/// Holds only InstructionEntry objects, because WriteCode, CodeSize and Disassemble cast
		/// every element to that type.
		/// </summary>
		private ArrayList m_alInstructions = new ArrayList();

		public bool IsInstruction()
		{
			return true;
		}
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			foreach (object o in m_alInstructions)
			{
				((InstructionEntry)o).WriteCode(bw, BackEnd);
			}
		}

		/// <summary>
		/// Adds up the sizes of the contained instructions, so an empty list gives 0.
		/// </summary>
		public uint CodeSize
		{
			get
			{
				uint ulSize = 0;
				foreach (InstructionEntry ire in m_alInstructions)
				{
					ulSize += ire.CodeSize;
				}
				return ulSize;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Writes one line per instruction, with CRLF between lines and none after the last. The
		/// address moves on by each instruction's size, so three 2-byte instructions starting at
		/// 0x100 print at 0x100, 0x102 and 0x104. It stops at the first failure and returns false,
		/// which leaves the earlier lines in sb.
		/// </summary>
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			bool bFirst = true;
			for (int i = 0; i < m_alInstructions.Count; i++)
			{
				InstructionEntry il = m_alInstructions[i] as InstructionEntry;
				if (bFirst)
				{
					// Only the first instruction receives this entry's Breakpoint value, so a
					// breakpoint shown in the listing marks the start of the group.
					il.Breakpoint = Breakpoint;
					bFirst = false;
				}
				if (!il.Disassemble(uiStartAddress, sb, BackEnd)) return false;
				if (i != m_alInstructions.Count - 1)
				{
					sb.Append("\r\n");
				}
				uiStartAddress += il.CodeSize;
			}
			return true;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			System.Diagnostics.Debug.Assert(Breakpoint != null, "No breakpoint position");
			Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int) this.CodeSize);
		}

		public IBreakpoint Breakpoint
		{
			get
			{
				return null;
			}
			set
			{
				System.Diagnostics.Debug.Assert(false, "No breakpoint position");
			}
		}

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}

		public void SetRelocation(int iArea)
		{
			System.Diagnostics.Debug.Assert(false);
		}

		/// <summary>
		/// Returns the new entry so the caller can change it after it has been appended.
		/// </summary>
		public InstructionEntry Add(ushort usInstruction)
		{
			InstructionEntry il = new InstructionEntry(usInstruction);
			m_alInstructions.Add(il);
			return il;
		}

		public InstructionType InstrType
		{
			get
			{
				return InstructionType.SH_MULTIPLEINSTRUCTION;
			}
		}

		public void SetConstantTableEntry(ConstantTableEntry cte)
		{
			System.Diagnostics.Debug.Assert(false);
		}

		public void Align(uint uiOffset)
		{
		}

		public bool IsBranch()
		{
			return false;
		}

		public bool NeedsNop
		{
			set {}
		}
	}

	/// <summary>
	/// Holds one 32-bit slot for each case value from Start to End inclusive. AddLabel names each
	/// slot's target, and ResolveLabel later fills in the offsets. With Start 3 and End 7 the table
	/// has 5 slots and takes 20 bytes.
	/// </summary>
	public class JumpTable : ISHCompiledCodeEntry, IRiscCompiledCodeEntry, IRiscJumpTable
	{
		private long m_lStart;
		private long m_lEnd;
		private TypeClass m_tc = TypeClass.RefWORD;
		private string[] m_arLabels;
		private int[] m_arOffsets;

		public JumpTable(TypeClass tc, long lStart, long lEnd)
		{
			m_tc = tc;
			m_lStart = lStart;
			m_lEnd = lEnd;
			// The range includes both ends, so it needs End minus Start plus one slots. The label
			// and offset arrays are always the same length.
			m_arLabels = new string[(int) (m_lEnd - m_lStart + 1)];
			m_arOffsets = new int[(int) (m_lEnd - m_lStart + 1)];
		}
		public bool IsInstruction()
		{
			return false;
		}
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			// Writes every slot as a 4-byte int, including slots that never matched a label; those
			// still hold 0.
			for (int i=0; i<m_arOffsets.Length; i++)
			{
				if (BackEnd.MotorolaByteOrder)
					bw.Write(BitHelper.Swap(m_arOffsets[i]));
				else
					bw.Write(m_arOffsets[i]);
			}
		}

		public uint CodeSize
		{
			get
			{
				return (uint) (this.Length * 4);
			}
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
		}

		public IBreakpoint Breakpoint
		{
			get
			{
				return null;
			}
			set
			{
				System.Diagnostics.Debug.Assert(false);
			}
		}

		/// <summary>
		/// Sets every slot whose label equals stLabel, because several case values may share one
		/// target. The stored offset is the table size plus nDistance, which Disassemble treats as
		/// relative to the table start. For a 5-slot table, nDistance 0x40 gives 20 + 0x40 = 0x54.
		/// It returns false if no slot matched.
		/// </summary>
		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			uint uiBytes = this.CodeSize;
			bool bFound = false;
			for (int i=0; i<m_arLabels.Length; i++)
			{
				if (m_arLabels[i] == stLabel)
				{
					m_arOffsets[i] = (int) (uiBytes + nDistance);
					bFound = true;
				}
			}
			return bFound;
		}

		public InstructionType InstrType
		{
			get
			{
				return InstructionType.SH_JUMPTABLE;
			}
		}

		public void SetConstantTableEntry(ConstantTableEntry cte)
		{
			System.Diagnostics.Debug.Assert(false);
		}

		public void Align(uint uiOffset)
		{
		}

		/// <summary>
		/// Maps a case value to a slot by subtracting Start, so with Start 3 the value 5 goes to
		/// index 2. A value outside the range trips the debug assert, and the array access then
		/// throws.
		/// </summary>
		public void AddLabel(string stLabel, long lValue)
		{
			System.Diagnostics.Debug.Assert(lValue >= m_lStart && lValue <= m_lEnd);
			int iIdx = (int) (lValue - m_lStart);
			m_arLabels[iIdx] = stLabel;
		}

		public long Start
		{
			get
			{
				return m_lStart;
			}
		}

		public long End
		{
			get
			{
				return m_lEnd;
			}
		}

		public TypeClass TypeClass
		{
			get
			{
				return m_tc;
			}
		}

		public long Length
		{
			get
			{
				return (m_lEnd - m_lStart + 1);
			}
		}


		/// <summary>
		/// For each slot it prints the slot address, the raw offset and the absolute target, which
		/// is the table start plus the offset. It always succeeds.
		/// </summary>
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			string s = string.Format(";Begin jumptable: {0} - {1}", Start, End);
			sb.Append(s + Environment.NewLine);

			uint uiCurrentAddress = uiStartAddress;

			for (int i=0; i<CodeSize / 4; i++)
			{
				sb.AppendFormat("{0:X8}\t{1:X8}\t(@{2:X8})\r\n", uiCurrentAddress, m_arOffsets[i], uiStartAddress + m_arOffsets[i]);
				uiCurrentAddress += 4;
			}
			sb.Append(";End jumptable" + Environment.NewLine);
			return true;
		}

		/// <summary>
		/// Registers every slot's label, including null for any slot that AddLabel never set.
		/// </summary>
		public void UseLabels(IRiscCompiledCode cc)
		{
			for (int i=0; i<m_arLabels.Length; i++)
				cc.UseLabel(m_arLabels[i]);
		}


		public bool IsBranch()
		{
			return false;
		}

		public bool NeedsNop
		{
			set {}
		}
	}

	/// <summary>
	/// A jump that is unconditional, conditional on a register, or conditional on the T flag,
	/// depending on which constructor is used. Code picks the shortest encoding that reaches the
	/// target. When only the far form reaches, m_cte stays attached and ResolveLabel writes the
	/// displacement into that constant. In every other case the constant entry is released and
	/// ResolveLabel patches an instruction instead.
	/// </summary>
	public class BranchInstruction : ISHCompiledCodeEntry, IRiscCompiledCodeEntry
	{
		/// <summary>
		/// Static and shared by all branches; AddBreakpointSuccessors reads it.
		/// </summary>
		public static bool ms_bBPWithNOP = true;
		/// <summary>
		/// Null after Code has released the constant; ResolveLabel relies on this to choose between
		/// patching the constant and patching an instruction.
		/// </summary>
		private ConstantTableEntry m_cte = null;   // only needed in conditional branches to check ReferenceCount
		private IRegister m_RegCondition = null;
		private bool m_bJumpIfFalse = true;
		private bool m_bJumpOnT = false;
		private bool m_bShortBranch = false;
		private IBreakpoint m_Breakpoint = null;
		/// <summary>
		/// Set by ResolveLabel and later used by AddBreakpointSuccessors to compute the taken
		/// target.
		/// </summary>
		private int m_nDistance = 0;

		private ArrayList m_alInstructions = new ArrayList();
		/// <summary>
		/// Index of the instruction whose displacement ResolveLabel fills in; it stays -1 until
		/// Code runs.
		/// </summary>
		int m_iIndexToPatch = -1;

		private bool m_bNeedsNop = true;		// direkter Sprung auf das nächste Element; wird z.B. für Prologcode benötigt

		// creates jump always
		public BranchInstruction(ConstantTableEntry cte)
		{
			m_cte = cte;
		}

		// creates conditional jump
		public BranchInstruction(ConstantTableEntry cte, IRegister RegCond, bool bJumpIfFalse)
		{
			m_cte = cte;
			m_RegCondition = RegCond;
			m_bJumpIfFalse = bJumpIfFalse;
		}

		// create jump on T (boolean expression)
		public BranchInstruction(ConstantTableEntry cte, bool bJumpIfFalse)
		{
			m_cte = cte;
			m_bJumpIfFalse = bJumpIfFalse;
			m_bJumpOnT = true;
		}

		public bool IsInstruction()
		{
			return true;
		}
		/// <summary>
		/// Writes only what Code built, so before Code it writes nothing, even though CodeSize
		/// already reports an estimate.
		/// </summary>
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			foreach (IRiscCompiledCodeEntry ice in m_alInstructions)
			{
				ice.WriteCode(bw, BackEnd);
			}
		}

		public uint CodeSize
		{
			get
			{
				// Before Code has run, it returns the estimate from the comments: 8 bytes for an
				// unconditional jump and 10 for a conditional one.
				if (m_alInstructions.Count == 0)
				{
					if (this.Unconditional)
						return 2+4+2; // MOV.L constant offset; JMP; NOP
					else
						return 2+2+4+2; // MOV.W constant offset ca. 200; JMP; NOP
				}
				uint ulSize = 0;
				foreach (IRiscCompiledCodeEntry ice in m_alInstructions)
				{
					ulSize += ice.CodeSize;
				}
				return ulSize;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			ConstantTableEntry cte = null;
			int iIndex = -1;
			bool bFirst = true;
			for (int i = 0; i < m_alInstructions.Count; i++)
			{
				ISHCompiledCodeEntry cce = m_alInstructions[i] as ISHCompiledCodeEntry;
				if (bFirst)
				{
					cce.Breakpoint = Breakpoint;
					bFirst = false;
				}
				if (cce is LoadConstantInstructionEntry)
				{
					cte = (cce as LoadConstantInstructionEntry).GetConstantTableEntry();
					// Marks the next instruction, the register jump, for the target note.
					iIndex = i + 1;
				}
				if (!cce.Disassemble(uiStartAddress, sb, BackEnd))
					return false;
				if (iIndex == i)
				{
					iIndex = -1;
					sb.AppendFormat("  (@{0:X8})", uiStartAddress + cte.Constant + 4);
				}
				if (i != m_alInstructions.Count - 1)
				{
					sb.Append("\r\n");
				}
				uiStartAddress += cce.CodeSize;
			}
			return true;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		/// <summary>
		/// A conditional branch first adds its fall-through successor, which is the offset just
		/// past this entry. Every branch then adds its taken target, at the current offset plus
		/// m_nDistance plus the size. For example, offset 0x20, size 6 and distance 0x10 give 0x26
		/// and 0x36.
		/// </summary>
		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			System.Diagnostics.Debug.Assert(Breakpoint != null, "No breakpoint position");
			
			if (!Unconditional)
			{
				int ofs = nCurrentOffset + (int)this.CodeSize;
				// A short branch built without its trailing NOP has its fall-through successor
				// moved 2 bytes further when ms_bBPWithNOP is set.
				if (m_bShortBranch && !m_bNeedsNop &&
					ms_bBPWithNOP)
				{
					ofs += 2; // NOP
				}
				Breakpoint.AddAssemblySuccessor(ofs);
			}

			Breakpoint.AddAssemblySuccessor(nCurrentOffset + m_nDistance + (int)this.CodeSize);
		}

		// breakpoint position
		public IBreakpoint Breakpoint
		{
			get
			{
				return m_Breakpoint;
			}
			set
			{
				m_Breakpoint = value;
			}
		}

		/// <summary>
		/// When m_cte is still set, it stores nDistance minus 2 in the constant and stops there.
		/// Otherwise it patches the instruction at m_iIndexToPatch with (nDistance + 4 - 6) / 2.
		/// The short form ORs this into the low byte, so nDistance 20 gives 9 and nDistance -10
		/// gives 0xFC. Other forms rebuild the instruction with a 12-bit field.
		/// </summary>
		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			SH sh = BackEnd as SH;
			m_nDistance = nDistance;
			ushort usInstruction;

			for (int i = m_iIndexToPatch + 1; i < m_alInstructions.Count; i++)
			{
				InstructionEntry il = m_alInstructions[m_iIndexToPatch] as InstructionEntry;
				nDistance += (int)il.CodeSize;
			}

			if (m_cte != null)
			{
				m_cte.Constant = (uint)(nDistance + 4 - 6);
				return true;
			}
			else
			{
				InstructionEntry ile = m_alInstructions[m_iIndexToPatch] as InstructionEntry;
				usInstruction = ile.Instruction;
				if (m_bShortBranch)
				{
					// The range checks match the ones Code used to pick this form, so a label that
					// moved beyond the chosen reach raises the back end's assertion.
					sh.Assert(nDistance >= -2 * 0x80 && nDistance <= 2 * 0x7F, "Unable to resolve label");
					usInstruction |= (byte)((nDistance + 4 - 6) / 2);
				}
				else
				{
					sh.Assert(nDistance >= -2 * 0x800 && nDistance <= 2 * 0x7FF, "Unable to resolve label");
					usInstruction = sh.MakeInstruction(10, (uint)((nDistance + 4 - 6) / 2));
				}
				ile.Instruction = usInstruction;
				return true;
			}
		}

		public void SetRelocation(int iArea)
		{
			System.Diagnostics.Debug.Assert(false);
		}

		public InstructionType InstrType
		{
			get
			{
				return InstructionType.SH_BRANCHINSTRUCTION;
			}
		}

		/// <summary>
		/// True only when the branch has neither a condition register nor the jump-on-T flag, which
		/// is the case for the one-argument constructor.
		/// </summary>
		public bool Unconditional
		{
			get
			{
				return m_RegCondition == null && !m_bJumpOnT;
			}
		}
		public bool JumpOnT
		{
			get
			{
				return m_bJumpOnT;
			}
		}
		
		/// <summary>
		/// Jump Label must be a WORD-aligned address
		/// </summary>
		/// <param name="nDistance">Distance in byte</param>
		public void Code(int nDistance, SH sh)
		{
			ushort usInstruction = 0;
			// From here the code chooses by reach. Within -4096 to 4094 bytes it uses a single
			// 12-bit branch with a zero displacement that is patched later. Otherwise it loads the
			// constant into R0 and jumps through the register.
			if (Unconditional)
			{
				if (nDistance >= -2 * 0x800 && nDistance <= 2 * 0x7FF)
				{
					// create branch instruction (signed 12bit constant, word aligned)
					usInstruction = sh.MakeInstruction(10, 0);
					m_iIndexToPatch = m_alInstructions.Add(new InstructionEntry(usInstruction));
					// Releasing the constant requires that no other code shares it. A count of 0
					// lets ConstantTable.Add reuse the slot, and setting m_cte to null makes
					// ResolveLabel patch the instruction instead.
					sh.Assert(m_cte.ReferenceCount == 1, "Constant entry used twice");
					m_cte.ReferenceCount = 0;
					m_cte = null;
				}
				else
				{
					// create branch with constant
					usInstruction = sh.MakeInstruction(0x0D, sh.R_0.Num, 0);
					m_alInstructions.Add(new LoadConstantInstructionEntry(usInstruction, m_cte));
					usInstruction = sh.MakeInstruction(0, sh.R_0.Num, 2, 3);
					m_iIndexToPatch = m_alInstructions.Add(new InstructionEntry(usInstruction));
				}
				// Both unconditional forms end with a NOP.
				m_alInstructions.Add(new InstructionEntry(9));	// NOP
				return;
			}

			// The first instruction turns the condition register into the T flag, and the branch
			// that follows tests T.
			if (m_RegCondition != null)
			{
				// create T flag
				usInstruction = sh.MakeInstruction(4, m_RegCondition.Num, 1, 5);
				m_alInstructions.Add(new InstructionEntry(usInstruction));

				// This short conditional form reaches only -256 to 254 bytes.
				if (nDistance >= -2 * 0x80 && nDistance <= 2 * 0x7F)
				{
					// create Bt or Bf instruction(signed 8bit constant, WORD aligned
					if (!m_bJumpIfFalse)
					{
						usInstruction = sh.MakeInstruction(8, 9, 0, 0);
					}
					else
					{
						usInstruction = sh.MakeInstruction(8, 11, 0, 0);
					}
					m_iIndexToPatch = m_alInstructions.Add(new InstructionEntry(usInstruction));
					m_bShortBranch = true;

					sh.Assert(m_cte.ReferenceCount == 1, "Constant entry used twice");
					m_cte.ReferenceCount = 0;
					m_cte = null;
					// The trailing NOP is added only when a breakpoint is attached and m_bNeedsNop
					// is still true.
					if (Breakpoint != null && m_bNeedsNop)
						m_alInstructions.Add(new InstructionEntry(9));	// NOP for Breakpoint detection
				}
				else
				{
					// Bt/Bf + JMP
					// 1. Bt or Bf instruction with a instruction offset to a JMP instruction
					// 2. JMP (12Bit/4096 bytes range)
					if (m_bJumpIfFalse)
					{
						// When too far for the short form, a conditional instruction with the
						// opposite sense from the short form skips over the following jump, with
						// displacement 1.
						usInstruction = sh.MakeInstruction(0x8, 9, 0, 1);
					}
					else
					{
						usInstruction = sh.MakeInstruction(0x8, 11, 0, 1);
					}
					InstructionEntry ile = new InstructionEntry(usInstruction);
					m_alInstructions.Add(ile);

					if (nDistance >= -2 * 0x800 && nDistance <= 2 * 0x7FF)
					{
						// create branch instruction (signed 12bit constant, word aligned)
						usInstruction = sh.MakeInstruction(10, 0);
						m_iIndexToPatch = m_alInstructions.Add(new InstructionEntry(usInstruction));
						sh.Assert(m_cte.ReferenceCount == 1, "Constant entry used twice");
						m_cte.ReferenceCount = 0;
						m_cte = null;
					}
					else
					{
						// create branch with constant
						ile.Instruction += 1;
						usInstruction = sh.MakeInstruction(0x0D, sh.R_0.Num, 0);
						m_alInstructions.Add(new LoadConstantInstructionEntry(usInstruction, m_cte));
						usInstruction = sh.MakeInstruction(0, sh.R_0.Num, 2, 3);
						m_iIndexToPatch = m_alInstructions.Add(new InstructionEntry(usInstruction));
					}
					m_alInstructions.Add(new InstructionEntry(9));	// NOP
				}
				return;
			}

			// Same layout as the register-condition case, but with no T-setting instruction,
			// because T already holds the result.
			if (this.JumpOnT)
			{
				if (nDistance >= -2 * 0x80 && nDistance <= 2 * 0x7F)
				{
					// create Bt or Bf instruction(signed 8bit constant, WORD aligned
					if (!m_bJumpIfFalse)
					{
						usInstruction = sh.MakeInstruction(8, 9, 0, 0);
					}
					else
					{
						usInstruction = sh.MakeInstruction(8, 11, 0, 0);
					}
					m_iIndexToPatch = m_alInstructions.Add(new InstructionEntry(usInstruction));
					m_bShortBranch = true;
					m_cte.ReferenceCount = 0;
					m_cte = null;
					if (Breakpoint != null && m_bNeedsNop)
						m_alInstructions.Add(new InstructionEntry(9));	// NOP for Breakpoint detection
				}
				else
				{
					// Bt/Bf + JMP
					// 1. Bt or Bf instruction with a instruction offset to a JMP instruction
					// 2. JMP (12Bit/4096 bytes range)

					if (m_bJumpIfFalse)
					{
						usInstruction = sh.MakeInstruction(8, 9, 0, 1);
					}
					else
					{
						usInstruction = sh.MakeInstruction(8, 11, 0, 1);
					}
					InstructionEntry ile = new InstructionEntry(usInstruction);
					m_alInstructions.Add(ile);

					if (nDistance >= -2 * 0x800 && nDistance <= 2 * 0x7FF)
					{
						// create branch instruction (signed 12bit constant, word aligned)
						usInstruction = sh.MakeInstruction(10, (uint)(nDistance/2));
						m_iIndexToPatch = m_alInstructions.Add(new InstructionEntry(usInstruction));
						sh.Assert(m_cte.ReferenceCount == 1, "Constant entry used twice");
						m_cte.ReferenceCount = 0;
						m_cte = null;
					}
					else
					{
						// create branch with constant
						ile.Instruction += 1;
						usInstruction = sh.MakeInstruction(0x0D, sh.R_0.Num, 0);
						m_alInstructions.Add(new LoadConstantInstructionEntry(usInstruction, m_cte));
						usInstruction = sh.MakeInstruction(0, sh.R_0.Num, 2, 3);
						m_iIndexToPatch = m_alInstructions.Add(new InstructionEntry(usInstruction));
					}
					m_alInstructions.Add(new InstructionEntry(9));	// NOP
				}
				return;
			}
			sh.Assert(false, "Unknown jump instruction");
		}

		/// <summary>
		/// Walks backwards to the last load-constant instruction, adding up the sizes of the
		/// instructions after it, and codes it with uiDistance plus that sum. With a 2-byte jump
		/// and a 2-byte NOP after the load, uiDistance 0x40 becomes 0x44. If there is no
		/// load-constant instruction, nothing changes.
		/// </summary>
		public void AdaptCodeLoadConstant(uint uiDistance, SH sh)
		{
			uint uiOffsetCurrent = 0;
			for (int i = m_alInstructions.Count - 1; i >= 0; i--)
			{
				IRiscCompiledCodeEntry ice = m_alInstructions[i] as IRiscCompiledCodeEntry;
				if ((ice as ISHCompiledCodeEntry).InstrType == InstructionType.SH_LOADCONSTANTINSTRUCTION)
				{
					(ice as LoadConstantInstructionEntry).Code(uiDistance + uiOffsetCurrent, sh);
					break;
				}
				uiOffsetCurrent += ice.CodeSize;
			}
		}

		public void SetConstantTableEntry(ConstantTableEntry cte)
		{
			m_cte = cte;
		}

		public ConstantTableEntry GetConstantTableEntry()
		{
			return m_cte;
		}

		public void Align(uint uiOffset)
		{
		}

		public bool IsBranch()
		{
			return true;
		}

		public bool NeedsNop
		{
			get {return m_bNeedsNop;}
			set {m_bNeedsNop = value;}
		}
	}

	/// <summary>
	/// An inline constant pool. An optional 2-byte branch and 2-byte NOP jump over it, an optional
	/// 2-byte zero pad aligns it, and 16- and 32-bit entries follow. Add accepts a constant only
	/// while both the code that uses it and the pool itself stay within reach of m_uiEndAddress.
	/// </summary>
	public class ConstantTable : ISHCompiledCodeEntry, IRiscCompiledCodeEntry
	{
		private static readonly uint PROLOGSIZE = 6;	// Branch pattern: JMP (2), NOP (2) and Word alignment mov + 2 Byte (2 Byte)
		//					empty code: BRA (2), NOP (2) and Long alignment (2)
		//                  -> SIZE = 6 byte
		private static readonly uint DISTANCE16 = 0x1FE;
		private static readonly uint DISTANCE32 = 0x03FC;

		/// <summary>
		/// The code offset that instructions placed before the table must stay below. It starts at
		/// the creation offset plus 0x3FC minus 6, so a table created at 0x100 gives 0x4F6. Add
		/// lowers it for 16-bit entries and when distance runs short.
		/// </summary>
		private uint m_uiEndAddress;
		/// <summary>
		/// Code offset from the last successful Add; it is used to detect back-to-back adds.
		/// </summary>
		private uint m_uiLastCodeOffset;
		private ArrayList m_alConstantTableEntries = new ArrayList();

		private bool m_bNeedsBranch = true;

		private bool m_bAlign = true;
		/// <summary>
		/// A static filler shared by every table. It is used only to size and disassemble the
		/// alignment pad; WriteCode writes the pad directly.
		/// </summary>
		private static ConstantTableEntry ms_cteAlign = new ConstantTableEntry(SHConstantType.SH_16Bit, 0, false, -1, true);

		/// <summary>
		/// Stays true until the first 16-bit entry arrives. At that point m_uiEndAddress is lowered
		/// once by DISTANCE16.
		/// </summary>
		private bool m_bLongDistance = true;                        // CR3981

		public ConstantTable(uint uiCurrentAddress)
		{
			m_uiEndAddress = uiCurrentAddress + DISTANCE32 - PROLOGSIZE;
		}

		public bool IsInstruction()
		{
			return false;
		}
		/// <summary>
		/// An empty pool writes nothing, not even the branch. The branch displacement (size - 4) /
		/// 2 skips the rest of the table, so a 14-byte table gives 5. A 32-bit entry is written
		/// only when its ReferenceCount is above 0.
		/// </summary>
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			uint ulSize = this.CodeSize;
			if (ulSize == 0) return; // empty constant pool
			
			if (m_bNeedsBranch)
			{
				ushort usInstruction = (BackEnd as SH).MakeInstruction(10, (ulSize - 4) / 2);
				if (BackEnd.MotorolaByteOrder)
				{
					bw.Write(BitHelper.Swap(usInstruction));
					bw.Write(BitHelper.Swap((ushort)9));		// NOP
				}
				else
				{
					bw.Write(usInstruction);
					bw.Write((ushort)9);		// NOP
				}
			}

			if (m_bAlign)	// word aligned
			{
				bw.Write((ushort) 0);
			}
			foreach (ConstantTableEntry cte in m_alConstantTableEntries)
			{
				if (cte.ConstantType == SHConstantType.SH_16Bit)
				{
					if (BackEnd.MotorolaByteOrder)
						bw.Write(BitHelper.Swap((ushort)cte.Constant));
					else
						bw.Write((ushort) cte.Constant);
				}
				else
				{
					if (cte.ReferenceCount > 0)
					{
						if (BackEnd.MotorolaByteOrder)
							bw.Write(BitHelper.Swap(cte.Constant));
						else
							bw.Write(cte.Constant);
					}
				}
			}
		}

		/// <summary>
		/// Adds up the entry sizes, then adds 4 for the branch and NOP and 2 for the pad. An empty
		/// pool stays 0 whatever the flags say. Entries totalling 6 bytes with both flags set give
		/// 12.
		/// </summary>
		public uint CodeSize
		{
			get
			{
				uint ulSize = 0;
				foreach (ConstantTableEntry cte in m_alConstantTableEntries)
				{
					ulSize += cte.Size;
				}

				if (ulSize == 0)
					return 0; // no constant table needed

				if (NeedsBranch)
				{
					ulSize += 4;
				}

				if (m_bAlign)
				{
					ulSize += 2; // se ms_cteAlign
				}

				return ulSize;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Follows the same layout as WriteCode, building a throwaway InstructionEntry to print the
		/// branch and then reusing it for the NOP.
		/// </summary>
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			uint ulSize = this.CodeSize;
			if (CodeSize == 0)
				return true;	// empty Constant table
			if (m_bNeedsBranch)
			{
				ushort usInstruction = (BackEnd as SH).MakeInstruction(10, (ulSize - 4) / 2);
				InstructionEntry ils = new InstructionEntry(usInstruction);
				ils.Disassemble(uiStartAddress, sb, BackEnd);
				sb.Append("\r\n");
				uiStartAddress += 2;
				ils.Instruction = 9;			// NOP
				ils.Disassemble(uiStartAddress, sb, BackEnd);
				uiStartAddress += 2;
			}
			sb.Append("\r\n;Begin constant table:\r\n");
			if (m_bAlign)
			{
				ms_cteAlign.Disassemble(uiStartAddress, sb, BackEnd);
				uiStartAddress += ms_cteAlign.Size;
			}
			foreach (ConstantTableEntry cte in m_alConstantTableEntries)
			{
				if (!cte.Disassemble(uiStartAddress, sb, BackEnd))
					return false;
				uiStartAddress += cte.Size;
			}
			sb.Append(";End constant table");
			return true;
		}

		/// <summary>
		/// Offsets start after the branch and pad, matching GetOffset. Entries with a special
		/// signature id get a call relocation, other relocatable entries with an area get an area
		/// relocation, and every entry moves the offset on by its size.
		/// </summary>
		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
			if (m_bNeedsBranch) // CR3827: !! incompatible to other RISC architectures !!
				nCurrentOffset += 4;
			if (m_bAlign)
				nCurrentOffset += 2;

			foreach (ConstantTableEntry cte in m_alConstantTableEntries)
			{
				if (cte.Relocate && cte.SpecialRelocSignatureId != -1)
				{
					System.Diagnostics.Debug.Assert(nCurrentOffset % 4 == 0, "Unaligned relocation entry");
					System.Diagnostics.Debug.Assert(rl is IRiscRelocationList2);
					(rl as IRiscRelocationList2).AddCallRelocation(nCurrentOffset, cte.SpecialRelocSignatureId);
				}
				else
				if (cte.Relocate && cte.Area >= 0)
				{
					// special relocation. Special handling: do not add address: just the offset!!
					// only in special case!!!
					System.Diagnostics.Debug.Assert(nCurrentOffset % 4 == 0, "Unaligned relocation entry");
					rl.AddRelocation(cte.Area, nCurrentOffset);
				}
				nCurrentOffset += cte.Size;
			}
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
		}

		public IBreakpoint Breakpoint
		{
			get
			{
				return null;
			}
			set
			{
				System.Diagnostics.Debug.Assert(false, "No breakpoint position");
			}
		}

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}

		public InstructionType InstrType
		{
			get
			{
				return InstructionType.SH_CONSTANTTABLE;
			}
		}

		/// <summary>
		/// Changes CodeSize, WriteCode, GetOffset and AddRelocations by 4 bytes, so it must be
		/// settled before any entry offsets are used.
		/// </summary>
		public bool NeedsBranch
		{
			get
			{
				return m_bNeedsBranch;
			}
			set
			{
				m_bNeedsBranch = value;
			}
		}

		/// <summary>
		/// Offset from the table start to an entry, using the same layout as CodeSize. For example,
		/// with the branch, the pad and 4 bytes of earlier entries, the offset is 4 + pad + 4. An
		/// entry that is not found trips a debug assert and returns 0.
		/// </summary>
		public uint GetOffset(ConstantTableEntry cteParam)
		{
			uint ulOffset = 0;
			
			if (m_bNeedsBranch) // CR3943
				ulOffset = 4;	// MOV.L + NOP

			if (m_bAlign)
				ulOffset += ms_cteAlign.Size;

			foreach (ConstantTableEntry cte in m_alConstantTableEntries)
			{
				if (cte == cteParam)
					return ulOffset;
				ulOffset += cte.Size;
			}
			System.Diagnostics.Debug.Assert(false, "Constant table entry not found");
			return 0;
		}

		/// <summary>
		/// Returns false when the pool cannot take the constant for code at uiCurrentCodeOffset
		/// with uiCodeSpace more bytes still to come. On success cteNew may be replaced, through
		/// the ref, by an equal shared entry. uiOffset tracks each entry's offset within the entry
		/// list.
		/// </summary>
		public bool Add(ref ConstantTableEntry cteNew, uint uiCurrentCodeOffset, uint uiCodeSpace)
		{
			if (!CheckCodeSpace(uiCurrentCodeOffset, uiCodeSpace))
				return false;

		    uint uiOffset = 0;

			// Try to find constant table entry
            for (int i = 0; i < m_alConstantTableEntries.Count; ++i)
            {
                ConstantTableEntry cte = m_alConstantTableEntries[i] as ConstantTableEntry;

                // Exact match optimization
                if (cte.IsEqual(cteNew) && !cteNew.SingleEntry && !cte.SingleEntry)
                {
                    // Reuse requires that neither entry is marked SingleEntry, and that the
                    // existing slot is still within reach of this code.
                    if (!CheckDistance(cte.ConstantType, uiCurrentCodeOffset, uiOffset))
						return false;
					cte.ReferenceCount ++;
					cteNew = cte;					
                    return true;
                }

                // Memory saving optimization
				if (cte.ReferenceCount == 0 && 
                    cte.ConstantType == SHConstantType.SH_16Bit &&
                    cteNew.ConstantType == SHConstantType.SH_16Bit)
				{
					if (!CheckDistance(cte.ConstantType, uiCurrentCodeOffset, uiOffset))
						return false;
					cte.ReferenceCount ++;
					m_alConstantTableEntries[i] = cteNew;					
					return true;
				}
				uiOffset += cte.Size;
			}
			
			// Check for henceforth direct precondition for adding new found constant table entry:
			// Check for constant table alignment of 32 bit address entry
            // checkings after this section are always after a loop thru this entries list
            // -> uiOffset variable contains size of constant table

			// Check for constant table alignment of 32 bit address entry
			bool bAlign = false;
			// A 32-bit entry must sit at a multiple of 4, so a 2-byte filler goes in first; for
			// example, offset 6 becomes 8.
			if (cteNew.ConstantType == SHConstantType.SH_32Bit && (uiOffset % 4 != 0))
			{
				uiOffset += 2;
				bAlign = true;
			}
            // Check for long or far distance ( 16 / 32 bit constant datatype restriction because of insufficient byte space )
            // If the following statement is true, then there exists one constant table entry
            // with .ConstantType == SHConstantType.SH_16Bit added before.
            if (m_bLongDistance && cteNew.ConstantType == SHConstantType.SH_16Bit)
            {
				// The first 16-bit entry shortens the usable code range, because 16-bit entries
				// have the shorter reach. Code space is then checked again against the lower
				// limit.
				m_uiEndAddress -= DISTANCE16;
				m_bLongDistance = false;

                // recheck the local code space limit!
                if (!CheckCodeSpace(uiCurrentCodeOffset, uiCodeSpace))
					return false;
            }

			// If the constant would be out of reach, it is still accepted when the previous Add
			// came exactly one 2-byte instruction earlier. In that case the limit is lowered by 8
			// and code space is checked again; any other out-of-reach case is rejected.
			if (!CheckDistance(cteNew.ConstantType, uiCurrentCodeOffset, uiOffset))
			{
				// Distance too big to add this elemtent
				if (m_uiLastCodeOffset + 2 == uiCurrentCodeOffset)
				{
					// 4 + 2 for alignment , recalc endoffset
					m_uiEndAddress -= 8;
					// recheck counter if some instructions left
					if (!CheckCodeSpace(uiCurrentCodeOffset, uiCodeSpace))
						return false;
				}
				else
					return false;
			}
			if (bAlign)
			{
				// add the align constant table entry
				ConstantTableEntry cte = new ConstantTableEntry(SHConstantType.SH_16Bit, 0, false, -1, true);
				// The filler is 16-bit with a reference count of 0, which makes it a candidate for
				// the slot reuse in the loop above.
				cte.ReferenceCount = 0;
				m_alConstantTableEntries.Add(cte);
			}
			m_alConstantTableEntries.Add(cteNew);
			m_uiLastCodeOffset = uiCurrentCodeOffset;
			return true;
		}

		/// <summary>
		/// Rejects when the end of the pending code reaches the limit. With the limit 0x4F6, offset
		/// 0x4F0 and space 6 give 0x4F6, so it returns false.
		/// </summary>
		public bool CheckCodeSpace(uint uiCurrentCodeOffset, uint uiCodeSpace)
		{
			// Are there instructions left?
			if ((uiCurrentCodeOffset + uiCodeSpace) >= m_uiEndAddress)
				return false;
			return true;	// enough place left
		}
		
		// Check the distance between constant table entry and currently building instruction		
		private bool CheckDistance(SHConstantType ct, uint uiCurrentCodeOffset, uint uiConstantOffset)
		{
			uint uiDistance = (m_uiEndAddress + uiConstantOffset) - uiCurrentCodeOffset;
			uiDistance += PROLOGSIZE;
			if (ct == SHConstantType.SH_16Bit)
			{
				if (uiDistance <= DISTANCE16)
					return true;
			}
			else
			{
				if (uiDistance <= DISTANCE32)
					return true;
			}
			return false;
		}

		public void SetConstantTableEntry(ConstantTableEntry cte)
		{
			System.Diagnostics.Debug.Assert(false);
		}

		/// <summary>
		/// A pad is needed only when the given offset is not a multiple of 4: 0x102 gets one and
		/// 0x104 does not.
		/// </summary>
		public void Align(uint uiOffset)
		{
			m_bAlign = false;
			if (uiOffset % 4 != 0)
				m_bAlign = true;
		}

		public bool IsBranch()
		{
			if (m_bNeedsBranch) return true;
			return false;
		}

		public bool NeedsNop
		{
			set {}
		}
	}
}
