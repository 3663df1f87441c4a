using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeTriCore
{

	/// <summary>
	/// Describes a branch / conditional branch instruction.
	/// If no condition register is specified, an unconditional branch is inserted. 
	/// If the branch target ist to far away, an inverted conditional branch instruction	
	/// and an unconditional branch instruction is inserted.
	/// </summary>
	public class BranchInstructionEntry : IRiscCompiledCodeEntry, ITriCoreCompiledCodeEntry
	{
		/// <summary>
		/// Holds the encoded words from the last Code call; WriteCode and Disassemble dereference
		/// it, so Code must run before either.
		/// </summary>
		private MultipleInstructionEntry m_mie;
		private IBreakpoint m_Breakpoint;
		private bool m_bJumpIfFalse;
		private IRegister m_regCondition;
		/// <summary>
		/// Distance of the last Code call; null until Code runs, so the first call always encodes.
		/// </summary>
		private int? m_nDistance;
		/// <summary>
		/// Set only by the conditional constructor; the unconditional constructor leaves it false,
		/// so that entry always reports 4 bytes.
		/// </summary>
		private bool _bVersionGreaterEqualV35900;

		/// <summary>
		/// Initializes a branch entry without condition (unconditional jump).
		/// </summary>
		public BranchInstructionEntry()
		{
			m_regCondition = null;
			m_bJumpIfFalse = false;
		}

		/// <summary>
		/// Initializes a conditional branch entry.
		/// </summary>
		public BranchInstructionEntry(IRegister regCondition, bool bJumpIfFalse, bool bCompilerVersionGE3590)
		{
			m_regCondition = regCondition;
			m_bJumpIfFalse = bJumpIfFalse;
			_bVersionGreaterEqualV35900 = bCompilerVersionGE3590;
		}

		/// <summary>
		/// Returns the code size in bytes.
		/// </summary>
		public uint CodeSize
		{
			get 
			{
				if (_bVersionGreaterEqualV35900)
				{
					// Before Code has run, the two-instruction worst case of 8 bytes is assumed.
					if (m_mie == null)
						return 8;
					else
						return m_mie.CodeSize;
				}
				// Older compilers only ever emit a single 4-byte instruction.
				return 4; 
			}
		}

		/// <summary>
		/// Writes the instructions.
		/// </summary>
		/// <param name="bw">output stream</param>
		/// <param name="BackEnd">The Backend object</param>
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			m_mie.WriteCode(bw, BackEnd);
		}

		/// <summary>
		/// Is this entry an instruction?
		/// Return always true.
		/// </summary>
		public bool IsInstruction()
		{
			return true;
		}

		/// <summary>
		/// A breakpoint for this entry or null.
		/// </summary>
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
		/// Generate machice code and return true if distance has changed or false otherwise.
		/// </summary>
		public bool Code(int nDistance, TriCore codegen, string stLabel)
		{
			// Returning false once the distance is stable lets the caller stop repeating layout
			// passes.
			if (m_nDistance.HasValue && m_nDistance == nDistance)
				return false;
			m_nDistance = nDistance;

			if (m_mie == null)
				m_mie = new MultipleInstructionEntry();
			// The entry is reused across passes, so old words must be dropped before re-encoding.
			m_mie.Clear();

			// currently we have byte addresses!
			// therefore the jump bytes must be adjusted 
			// for having half word distance!
			// (+4 bytes because of two byte align for code)
			nDistance = nDistance + 4;
			// Example: a byte distance of 96 becomes (96 + 4) / 2 = 50 half words.
			nDistance = nDistance / 2;

			// are we unconditional ? 
			if (m_regCondition == null)
			{
				// if distance fits in immediate value
				// we can jump unconditional
				// else the label cannot be resolved
				if (codegen.FitsInImmediate(nDistance, 24, true))
				{
					// Unconditional jumps have a 24-bit signed displacement and no fallback beyond
					// it.
					UInt32 bin = MakeJump(nDistance, codegen);
					m_mie.Add(bin);
				}
				else
				{
					UserErrorMessages.SetUnconditionalResolveError(codegen.Adapter.CurrentPOU.Name, stLabel);
					codegen.Assert(false, "Unable to resolve label");
				}
			}
			else
			{
				// if distance fits in immediate value
				// we can jump conditional
				// else we jump with inverse condition to the next instruction and than
				// jump with the long branch instruction
				if (codegen.FitsInImmediate(nDistance, 15, true))
				{
					// A 15-bit signed displacement fits the single conditional jump.
					uint bin = MakeConditionalJump(m_regCondition, nDistance, m_bJumpIfFalse, codegen);
					m_mie.Add(bin);
				}
				else if (codegen.FitsInImmediate(nDistance, 24, true))
				{
					// The two-instruction form changes the code size, which older compilers fix at
					// 4, so it is refused there.
					if (!_bVersionGreaterEqualV35900)
					{
						UserErrorMessages.SetConditionalResolveError(codegen.Adapter.CurrentPOU.Name, stLabel);
						codegen.Assert(false, "Unable to resolve label");
					}
					else
					{
						// invert condition
						uint bin = MakeConditionalJump(m_regCondition, 4, !m_bJumpIfFalse, codegen);
						// The inverted branch skips 4 half words (8 bytes) past the long jump that
						// follows it.
						m_mie.Add(bin);

						// jump
						bin = MakeJump(nDistance, codegen);
						m_mie.Add(bin);
					}
				}
				else
				{
					UserErrorMessages.SetConditionalResolveError(codegen.Adapter.CurrentPOU.Name, stLabel);
					codegen.Assert(false, "Unable to resolve label");
				}
			}

			// Reached even after a resolve error, so the caller sees a changed distance.
			return true;
		}

		/// <summary>
		/// Create the opcode for a jump instruction, i.e. the code generation
		/// adapter generates a jump instruction, i.e. calls this method to get the opcodes
		/// </summary>
		private static uint MakeJump(int nDistance, TriCore codegen)
		{
			uint bin = 0;
			codegen.Set_op1(ref bin,(uint)TriCore.mnemonic.J);
			codegen.Set_disp24(ref bin, nDistance);

			return bin;
		}

		/// <summary>
		/// Create the opcode for a conditional jump instructions, i.e. the code generation
		/// adapter generates a conditional jump instruction in case of a conditional branch
		/// i.e. calls this method to get the opcodes
		/// 
		/// Reference Manual p. 245 (or User's Manual p. 3-96)
		/// </summary>
		private static UInt32 MakeConditionalJump(IRegister regCondition, Int32 nDistance, bool bJumpIfFalse, TriCore codegen)
		{
			// Callers pass only 15-bit distances; the long case passes a fixed 4.
			codegen.Assert((codegen.FitsInImmediate(nDistance, 15, true)), "Invalid jump distance");

			UInt32 bin = 0;

			// create conditional jump (JNZ.T) bit ...
			if (codegen.IsAddressRegister(regCondition) == true)
			{
				// use address register
				codegen.Set_op1(ref bin,(UInt32)TriCore.mnemonic.JNZA_J);
				codegen.Set_ra(ref bin, regCondition);
				// negation?
				if (bJumpIfFalse == false)
				{
					// Bit 31 picks the jump-if-nonzero form; left clear, the jump is taken when
					// the register is zero.
					BitHelper.SetBits(ref bin, 31, 1, (UInt32)1);
				}
			}
			else
			{
				// use data register
				codegen.Set_op1(ref bin, 0xDF);
				codegen.Set_ra(ref bin, regCondition);
				// negation?
				if (bJumpIfFalse == false)
				{
					BitHelper.SetBits(ref bin, 31, 1, (UInt32)1);
				}
			}

			// displacement
			codegen.Set_disp15(ref bin, nDistance);

			return bin;
		}

		/// <summary>
		/// Resolves the label and let the BackEnd call the ArchitectureAdapter to get the opcodes...
		/// </summary>
		/// <param name="nDistance">The label distance</param>
		/// <param name="stLabel">The label name</param>
		/// <param name="BackEnd">The RISC back end object</param>
		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			// ResolveLabel only checks that Code already ran with this same distance; it encodes
			// nothing.
			BackEnd.Assert(m_mie != null, "Error in resolve label");
			BackEnd.Assert(m_nDistance.HasValue && (int)m_nDistance == nDistance, "Error in resolve label");
			return true;
		}

		/// <summary>
		/// Adds a relocation for this entry.
		/// </summary>
		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		/// <summary>
		/// If breakpoints are enabled successor breakpoint positions must be generated for each
		/// instruction entry.
		/// </summary>
		/// <param name="rcc">The compiled code object</param>
		/// <param name="nCurrentOffset">This instruction must be generated at address nCurrentOffset</param>
		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			Debug.Assert(Breakpoint != null, "No breakpoint position");
			// The successor is the address just after this entry, whether it is one or two
			// instructions.
			Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
		}

		/// <summary>
		/// Disassembles the object.
		/// The string you have to append must end with '\r\n'
		/// </summary>
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			if (m_Breakpoint != null)
			{
				// Passes the breakpoint on so the inner entry's disassembly carries it.
				m_mie.Breakpoint = m_Breakpoint;
			}

			// Disassemble the multiple instruction code
			return m_mie.Disassemble(uiStartAddress, sb, BackEnd);
	
		}

		/// <summary>
		/// The error message related to this instruction. Or null.
		/// This method should be called after Code(...).
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				// there are no error messages
				return null;
			}
		}
        /// <summary>
        /// Set relative relocation area.
        /// </summary>
        public void SetRelocation(int iArea)
        {
            // Branches are encoded as relative displacements and take no relocation area.
            Debug.Assert(false, "Relocation area?");
        }

	}
}
