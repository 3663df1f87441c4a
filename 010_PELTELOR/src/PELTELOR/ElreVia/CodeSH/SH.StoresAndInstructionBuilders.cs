using System;
using System.Linq;
// using _3S.ElreVia.Core.CodeAdaptionServices; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.CodeGeneratorHelper; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeSH
{
	/// <summary>
	/// Main class of the SuperH Risc backend.
	/// </summary>
	public partial class SH :
		IRiscBackEnd2, IRiscBackEnd3, IRiscBackEnd4, IRiscBackEnd5, IRiscBackEnd6,
		IRiscBackEnd7, IRiscBackEnd8, IRiscBackEnd9, IRiscBackEnd10, IRiscBackEnd11,
		IRiscBackEnd12, IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndMisalignedAccess,
		IRiscBackEndExceptionInfo, IRiscBackEndDisassembler
	{
		#region Implementations of the SuperH Hardware
		/// <summary>
		/// Additionally to standard SH2 store instructions, the SH2A supports some
		/// more addressing modes. The first block of four bits is extended to:
		/// 0000 000 g
		/// and covers now also byte, word and double word stores from standard left
		/// registers (maximum 31) with a 12 bit offset to right registers (maximum 15).
		/// g is the MSB of the register operand.
		/// </summary>
		/// <param name="tc"></param>
		/// <param name="RegBase"></param>
		/// <param name="RegIndex"></param>
		/// <param name="nOffset"></param>
		/// <param name="RegSrc"></param>
		/// <param name="nScale"></param>
		/// <returns></returns>
		bool CodeStoreExtendedSH2A(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale)
		{
			Assert(IsExtendedSH2A(), "Invalid load");
			// The 12-bit displacement fields are unsigned, so negative offsets cannot be encoded
			// here and the caller falls back to R0-based addressing.
			if (nOffset < 0)
				return false;
			// Without an FPU, real values are stored as integer words of the same size, so they
			// can take the integer encodings below.
			if (!FPU)
			{
				// The software fpu emulates 64-bit floating point with two 32-bit instructions.
				if (tc == TypeClass.REAL)
					tc = TypeClass.DWORD;
				if (tc == TypeClass.LREAL)
					tc = TypeClass.LWORD;
			}
			// Returning false is never an error: CodeStore then builds the address in R0 and uses
			// the standard store.
			if (RegIndex != null || tc == TypeClass.REAL)		// No indexing / 32 bit floating point store
				return false;
			int nSize = Adapter.GetTypeSize(tc);
			// Short 16-bit form for 32-bit integer stores: offset 0..0x3c in steps of 4 fits the
			// 4-bit field as offset/4, e.g. 0x3c gives 15.
			if (nSize == 4 && !Adapter.IsReal(tc) && RegIndex == null && nOffset >= 0 && nOffset <= 0x3c && nOffset % 4 == 0)
			{
				AppendInstruction(MakeInstruction(0x1, RegBase.Num, RegSrc.Num, (uint)nOffset >> 2));
				return true;
			}
			switch (nSize)
			{
				// Size 0 is encoded like a byte store.
				case 0:
				case 1:		// Byte store
					if (!FitsInUnSigned12((uint)nOffset))
						return false;
					uint uiBits = 0x30010000;
					BitHelper.SetBits(ref uiBits, 24, 4, RegBase.Num);
					BitHelper.SetBits(ref uiBits, 20, 4, RegSrc.Num);
					BitHelper.SetBits(ref uiBits, 0, 12, (uint)nOffset);
					AppendInstruction(new Instruction32Entry(uiBits));
					break;
				case 2:		// Word store
					// The word displacement is scaled by 2, so odd offsets cannot be encoded; the
					// largest usable offset is 0x1ffe (field 0xfff).
					if (nOffset % 2 != 0 || !FitsInUnSigned12((uint)(nOffset >> 1)))
						return false;
					uint uiBits2 = 0x30011000;
					BitHelper.SetBits(ref uiBits2, 24, 4, RegBase.Num);
					BitHelper.SetBits(ref uiBits2, 20, 4, RegSrc.Num);
					BitHelper.SetBits(ref uiBits2, 0, 12, (uint)nOffset >> 1);
					AppendInstruction(new Instruction32Entry(uiBits2));
					break;
				case 4:		// Double word store
					// The double word displacement is scaled by 4; the largest usable offset is
					// 0x3ffc.
					if (nOffset % 4 != 0 || !FitsInUnSigned12((uint)(nOffset >> 2)))
						return false;
					uint uiBits3 = 0x30012000;
					BitHelper.SetBits(ref uiBits3, 24, 4, RegBase.Num);
					BitHelper.SetBits(ref uiBits3, 20, 4, RegSrc.Num);
					BitHelper.SetBits(ref uiBits3, 0, 12, (uint)nOffset >> 2);
					AppendInstruction(new Instruction32Entry(uiBits3));
					break;
				case 8:		// Floating point double store ?
					if (Adapter.IsReal(tc))
					{
						// The double displacement is scaled by 8; the largest usable offset is
						// 0x7ff8.
						if (nOffset % 8 != 0 || !FitsInUnSigned12((uint)(nOffset >> 3)))
							return false;
						uint uiBits4 = 0x30013000;
						// A double register is addressed by its even register number.
						Assert(RegSrc.Num % 2 == 0, "Invalid register usage");
						// Unlike the integer forms, the source goes into bits 24-27 and the base
						// into bits 20-23.
						BitHelper.SetBits(ref uiBits4, 24, 4, RegSrc.Num); // SRC and FP
						BitHelper.SetBits(ref uiBits4, 20, 4, RegBase.Num);
						BitHelper.SetBits(ref uiBits4, 0, 12, (uint)nOffset >> 3);
						AppendInstruction(new Instruction32Entry(uiBits4));
					}
					else
					{	// Default access to 8 byte memory: use two 4 byte accesses.
						IRegister RegLow = RegSrc;
						IRegister RegHigh = RegSrc.PartnerReg;
						// The word at nOffset comes from the partner register when
						// MotorolaByteOrder is set, otherwise from RegSrc itself.
						if (MotorolaByteOrder)
						{
							RegLow = RegSrc.PartnerReg;
							RegHigh = RegSrc;
						}
						// Each half goes back through CodeStore as DWORD, so it may again take the
						// extended encoding.
						CodeStore(TypeClass.DWORD, RegBase, null, nOffset, RegLow, -1);
						CodeStore(TypeClass.DWORD, RegBase, null, nOffset + 4, RegHigh, -1);
					}
					break;
				default:
					Assert(false, "Unknown type size");
					return false;
			}
			return true;
		}
		#endregion Implementations of the SuperH Hardware

		#region IRiscBackEnd specific operations
		/// <summary>
		/// Stores the content of a register to a memory location.
		/// </summary>
		/// <example>
		/// For a standard memory store operation, <paramref name="RegBase"/> is the address of the memory block, and <paramref name="nOffset"/>
		/// is a constant offset added. If <paramref name="RegIndex"/> is not <code>null</code>, it contains an additional index that is
		/// first multiplied by <paramref name="nScale"/> and then the offset. This can be used for array accesses. In many cases nScale
		/// is just the size of the array's element type.
		/// </example>
		/// <param name="tc">Type class of the load operation</param>
		/// <param name="RegBase">Base address register</param>
		/// <param name="RegIndex">Index register for arrays or <c>null</c></param>
		/// <param name="nOffset">Constant offset for memory block types</param>
		/// <param name="RegSrc">Source register</param>
		/// <param name="nScale">Offset shift for array accesses</param>
		public void CodeStore(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale)
		{
			// LREAL never takes the extended path; the condition is evaluated left to right, so
			// the extended store is tried only on an extended SH2A.
			if (IsExtendedSH2A() && tc != TypeClass.LREAL && CodeStoreExtendedSH2A(tc, RegBase, RegIndex, nOffset, RegSrc, nScale))
					return;
			// The index is scaled before it is added into R0.
			CodeShiftIndexRegister(RegIndex, nScale);
			bool bBetweenExtended = false;
			
			// Calculate address in R0 = <base address> + <array index> + offset
			if (RegIndex != null || nOffset != 0) // Go into only if needed --> reduce code size
			{
				bBetweenExtended = true;
				if (nOffset != 0)
				{
					// R0 holds offset plus index only; the base is combined later by the CodeStore
					// overload, guided by bBetweenExtended.
					CodeLoad32BitIntegerConstant((uint)nOffset, R_0.Num, false, -1);
					if (RegIndex != null)   // GetVariableLoadAddresses doesn't generate R0 = R0 + RegIndex anymore!
					{
						CodeOperator(Operator.EXTENDED, TypeClass.DINT, RegIndex, R_0, ref R_0);
					}
				}
				else
				{
					// The partner is detached for the move so only the single index register is
					// copied to R0, and it is reattached right after.
					IRegister PartnerReg = null;
					if (bVersionGreaterEqualV351200 && RegIndex.PartnerReg != null)
					{
						PartnerReg = RegIndex.PartnerReg;
						RegIndex.PartnerReg = null;
					}
					CodeMove(RegIndex, R_0);
					if (PartnerReg != null)
						RegIndex.PartnerReg = PartnerReg;
				}
			}
			// bBetweenExtended tells the overload that R0 holds an offset or index that still has
			// to be combined with RegBase.
			CodeStore(tc, RegBase, bBetweenExtended, RegSrc);
		}
		public void CodeLoadMisaligned(TypeClass tcOrig, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDestOrig, int nScale)
		{
			// The whole address is built in R0: offset, then index, then base; with neither offset
			// nor index R0 is just a copy of RegBase.
			CodeShiftIndexRegister(RegIndex, nScale);
			bool bBetweenExtended = false;
			// Calculate address in R0 = <base address> + <array index> + offset
			if (nOffset != 0) // Go into only if needed --> reduce code size
			{
				bBetweenExtended = true;
				CodeLoad32BitIntegerConstant((uint)nOffset, R_0.Num, false, -1);
			}
			if (RegIndex != null)	// GetVariableLoadAddresses doesn't generate R0 = R0 + RegIndex anymore!
			{
				if (bBetweenExtended)
					CodeOperator(Operator.EXTENDED, TypeClass.DINT, RegIndex, R_0, ref R_0);
				else
					CodeMove(RegIndex, R_0);
				bBetweenExtended = true;
			}
			if (bBetweenExtended)
				CodeOperator(Operator.EXTENDED, TypeClass.DINT, RegBase, R_0, ref R_0);
			else
				CodeMove(RegBase, R_0);
			IRegister RegDest = RegDestOrig;
			TypeClass tc = tcOrig;
			// With an FPU, a real is read bytewise into general purpose registers of the same size
			// and then moved to the FPU register through the stack.
			if (Adapter.IsReal(tcOrig) && FPU)
			{
				Assert(RegDest.Type == RegisterType.FLOATING_POINT, "Invalid register type");
				tc = TypeClass.DWORD;
				if (tcOrig == TypeClass.LREAL)
					tc = TypeClass.LWORD;
				RegDest = AllocateRegister(tc);
			}
			if (Adapter.IsLType(tc))
			{
				IRegister RegLow = RegDest;
				IRegister RegHigh = RegDest.PartnerReg;
				if (MotorolaByteOrder)
				{
					RegLow = RegDest.PartnerReg;
					RegHigh = RegDest;
				}
				// Two 32-bit halves are read through R0; between them R0 is adjusted, by 4 or by
				// -1 with MotorolaByteOrder depending on the version flags, or by 1 otherwise.
				CodeLoadMisaligned32(TypeClass.DWORD, R_0, RegLow);
				if (MotorolaByteOrder)
				{
					if (bVersionGreaterEqualV35400 || bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000)
						CodeOperatorConst(Operator.EXTENDED, TypeClass.DINT, R_0, 4, ref R_0, false);
					else
						CodeIncrement(R_0, 255);		// -1 is encoded as 0xff for increments/decrements
				}
				else
				{
					CodeIncrement(R_0, 1);
				}
				CodeLoadMisaligned32(TypeClass.DWORD, R_0, RegHigh);
			}
			else
			{
				CodeLoadMisaligned32(tc, R_0, RegDest);
			}
			if (Adapter.IsReal(tcOrig) && FPU)
			{
				// The partner is pushed first; every push is matched by a pop so m_nCodegenStack
				// returns to its previous value.
				if (tcOrig == TypeClass.LREAL)
					CodePush(RegDest.PartnerReg, null);
				CodePush(RegDest, null);
				if (_64BitFPU && tcOrig == TypeClass.REAL && !m_bReal32Mode)
				{
					// The single value is popped directly with FMOV, so the stack counter is
					// lowered by hand before widening the value to double.
					AppendInstruction(MakeInstruction(0xf, RegDestOrig.Num, R_SP.Num, 9));
					m_nCodegenStack -= 4;
					CodeConvertSingleToDouble(RegDestOrig, RegDestOrig);
				}
				else
					CodePop(RegDestOrig);
				// The temporary integer register is only needed for the stack transfer.
				FreeRegister(RegDest);
			}
		}
		public void CodeStoreMisaligned(TypeClass tcOrig, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrcOrig, int nScale)
		{
			CodeShiftIndexRegister(RegIndex, nScale);
			bool bBetweenExtended = false;
			// Calculate address in R0 = <base address> + <array index> + offset
			if (nOffset != 0) // Go into only if needed --> reduce code size
			{
				bBetweenExtended = true;
				CodeLoad32BitIntegerConstant((uint)nOffset, R_0.Num, false, -1);
			}
			if (RegIndex != null)	// GetVariableLoadAddresses doesn't generate R0 = R0 + RegIndex anymore!
			{
				if (bBetweenExtended)
					CodeOperator(Operator.EXTENDED, TypeClass.DINT, RegIndex, R_0, ref R_0);
				else
					CodeMove(RegIndex, R_0);
				bBetweenExtended = true;
			}
			if (bBetweenExtended)
				CodeOperator(Operator.EXTENDED, TypeClass.DINT, RegBase, R_0, ref R_0);
			else
				CodeMove(RegBase, R_0);
			IRegister RegSrc = RegSrcOrig;
			TypeClass tc = tcOrig;
			if (Adapter.IsReal(tcOrig) && FPU)
			{
				Assert(RegSrc.Type == RegisterType.FLOATING_POINT, "Invalid register type");
				tc = TypeClass.DWORD;
				if (tcOrig == TypeClass.LREAL)
					tc = TypeClass.LWORD;

				IRegister RegSrcTemp = null;
				// On a 64-bit FPU a REAL is held as a double and must be narrowed to single before
				// its 4 bytes are written.
				bool bUseSingle = _64BitFPU && tcOrig == TypeClass.REAL;
				if (bVersionGreaterEqualV35370)
					bUseSingle &= !m_bReal32Mode;

				// Assumes, double precision double registers are to the left of single regs
				// and the point RegSrc/RegSrcPartner is set to the double register, use left part, copy it to a new single
				if (bUseSingle)
				{
					// Only the single register is used, so its partner is released and detached at
					// once.
					RegSrcTemp = AllocateRegister(TypeClass.REAL);
					FreeRegister(RegSrcTemp.PartnerReg);
					RegSrcTemp.PartnerReg = null;
					CodeConvertDoubleToSingle(RegSrc, RegSrcTemp);
					RegSrcOrig = RegSrcTemp;
				}

				// Reverse transfer: the FPU value is pushed and popped into general purpose
				// registers for the bytewise store.
				RegSrc = AllocateRegister(tc);
				CodePush(RegSrcOrig, null);
				CodePop(RegSrc);
				if (tcOrig == TypeClass.LREAL)
					CodePop(RegSrc.PartnerReg);
				// The temporary single may be freed once its value is in the general purpose
				// register.
				if (RegSrcTemp != null)
					FreeRegister(RegSrcTemp);
			}
			if (Adapter.IsLType(tc))
			{
				IRegister RegLow = RegSrc;
				IRegister RegHigh = RegSrc.PartnerReg;
				if (MotorolaByteOrder)
				{
					RegLow = RegSrc.PartnerReg;
					RegHigh = RegSrc;
				}
				// The same R0 stepping between halves as in CodeLoadMisaligned applies here.
				CodeStoreMisaligned32(TypeClass.DWORD, R_0, RegLow);
				if (MotorolaByteOrder)
				{
					if (bVersionGreaterEqualV35400 || bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000)
						CodeOperatorConst(Operator.EXTENDED, TypeClass.DINT, R_0, 4, ref R_0, false);
					else
						CodeIncrement(R_0, 255);		// -1 is encoded as 0xff for increments/decrements
				}
				else
				{
					CodeIncrement(R_0, 1);
				}

				CodeStoreMisaligned32(TypeClass.DWORD, R_0, RegHigh);
			}
			else
			{
				CodeStoreMisaligned32(tc, R_0, RegSrc);
			}
			if (Adapter.IsReal(tcOrig) && FPU)
				FreeRegister(RegSrc);
		}
		#region Instruction coding
		/// <summary>
		/// Generates SH 16-bit opcodes using instruction layout and register indizes.
		/// That means it does not need the meanings of R0Rn but the raw register indices themselves
		/// </summary>
		/// <returns>16-bit encoded instruction</returns>
		public ushort MakeInstruction(uint w0to4, uint w4to8, uint w8to12, uint w12to16)
		{
			// Each field is masked to 4 bits and packed high to low, e.g. (0x1, 3, 5, 2) gives
			// 0x1352.
			w0to4 = (ushort)((w0to4 & 0x0f) << 12);
			w4to8 = (ushort)((w4to8 & 0x0f) << 8);
			w8to12 = (ushort)((w8to12 & 0x0f) << 4);
			w12to16 = (ushort)(w12to16 & 0x0f);
			return (ushort)(w0to4 | w4to8 | w8to12 | w12to16);
		}
		/// <summary>
		/// Used for 8-bit immediate instructions.
		/// </summary>
		/// <param name="w0to4">Most significant 4 bits</param>
		/// <param name="w4to8">Register field</param>
		/// <param name="byImmediate">8-bit immediate operand</param>
		/// <returns></returns>
		public ushort MakeInstruction(uint w0to4, uint w4to8, byte byImmediate)
		{
			w0to4 = (ushort)((w0to4 & 0x0f) << 12);
			w4to8 = (ushort)((w4to8 & 0x0f) << 8);
			// The immediate fills the low byte; only the opcode and register field are masked.
			return (ushort)(w0to4 | w4to8 | byImmediate);
		}
		/// <summary>
		/// Used for 12-bit immediate instructions (just branch).
		/// </summary>
		/// <param name="uiOpCode"></param>
		/// <param name="uiImmediate"></param>
		/// <returns></returns>
		public ushort MakeInstruction(uint uiOpCode, uint uiImmediate)
		{
			ushort usBits = (ushort)((uiOpCode & 0x0F) << 12);
			// Only 12 bits are kept, so the caller must check the branch range first.
			uint uiBranch = (uiImmediate & 0x0FFF);
			return (ushort)(usBits | uiBranch);
		}
		#endregion instruction coding
		#region Instruction generation
		/// <summary>
		/// The table is emitted inline in the code stream; NeedsBranch makes execution jump over
		/// it, and the offset grows by its size so later offsets stay correct.
		/// </summary>
		private void AppendConstantTable(bool bWithBranch)
		{
			m_ConstantTable.NeedsBranch = bWithBranch;
			m_code.AppendEntry(m_ConstantTable);
			m_uiCurrentOffset += m_ConstantTable.CodeSize;
			m_ConstantTable = null;
		}
		private void AppendInstruction(ISHCompiledCodeEntry cce, ConstantTableEntry cte)
		{
			if (m_ConstantTable == null)
				m_ConstantTable = new ConstantTable(m_uiCurrentOffset);
			// If the constant cannot be reached from the current table, that table is flushed with
			// a branch and a fresh one started at the current offset, which must accept the entry.
			if (!m_ConstantTable.Add(ref cte, m_uiCurrentOffset, cce.CodeSize))
			{
				AppendConstantTable(true);
				m_ConstantTable = new ConstantTable(m_uiCurrentOffset);
				m_ConstantTable.Add(ref cte, m_uiCurrentOffset, cce.CodeSize);
				cce.SetConstantTableEntry(cte);
			}
			else
				cce.SetConstantTableEntry(cte);
			m_code.AppendEntry(cce);
			m_uiCurrentOffset += cce.CodeSize;
		}
		private InstructionEntry AppendInstruction(ushort usInstruction)
		{
			// Alignment handling depends on the version flag and m_bBPWithNOP.
			bool bNoAlignment = true;
			if (bVersionGreaterEqualV35900)
				bNoAlignment = m_bBPWithNOP;
			InstructionEntry cce = new InstructionEntry(usInstruction, bNoAlignment);
			if (m_ConstantTable != null)
			{	// Check if constant table would become out of range
				// Before each instruction the pending table must stay reachable after 2 more
				// bytes; otherwise it is flushed first.
				if (!m_ConstantTable.CheckCodeSpace(m_uiCurrentOffset, 2))
					AppendConstantTable(true);
			}
			m_code.AppendEntry(cce);
			m_uiCurrentOffset += cce.CodeSize;
			return cce;
		}
		private void AppendInstruction(Instruction32Entry instruction32)
		{	// Append new 32-bit instruction
			if (m_ConstantTable != null)
			{	// Check if constant table would become out of range
				if (!m_ConstantTable.CheckCodeSpace(m_uiCurrentOffset, 4))
					AppendConstantTable(true);
			}
			m_code.AppendEntry(instruction32);
			m_uiCurrentOffset += instruction32.CodeSize;
			return;
		}
		/// <summary>
		/// Special version of the instruction generator that also checks
		/// the size of a code fragment before generating it but without
		/// expanding the constant table.
		/// </summary>
		/// <param name="usInstruction"></param>
		/// <param name="uiSizeNeeded"></param>
		private InstructionEntry AppendInstruction(ushort usInstruction, uint uiSizeNeeded)
		{
			if (m_ConstantTable != null)
			{
				// The space for the whole fragment is checked up front so the table is never
				// inserted inside the fragment.
				if (!m_ConstantTable.CheckCodeSpace(m_uiCurrentOffset, uiSizeNeeded))
					AppendConstantTable(true);
			}
			InstructionEntry ie = AppendInstruction(usInstruction);
			return ie;
		}
		private InstructionEntry AppendAlignedInstruction(ushort usInstruction)
		{
			if (m_ConstantTable != null)
			{	// Check if constant table would become out of range
				// 4 bytes are reserved because aligning the instruction may add padding.
				if (!m_ConstantTable.CheckCodeSpace(m_uiCurrentOffset, 4))
					AppendConstantTable(true);
			}
			bool bNoAlignment = true;
			if (bVersionGreaterEqualV35900)
				bNoAlignment = m_bBPWithNOP;
			InstructionEntry cce = new InstructionEntry(usInstruction, bNoAlignment);
			cce.SetAlignment(true);
			m_code.AppendEntry(cce);
			m_uiCurrentOffset += cce.CodeSize;
			return cce;
		}
		/// <summary>
		/// Adds a string constant to the code stream.
		/// </summary>
		/// <param name="sce"></param>
		private void AppendInstruction(StringConstantEntry sce)
		{	// Append new $00 terminated string
			// Strings are appended without checking the constant table range.
			m_code.AppendEntry(sce);
			m_uiCurrentOffset += sce.CodeSize;
		}
		/// <summary>
		/// Adds a jump table to the compiled code stream.
		/// </summary>
		/// <param name="jt"></param>
		private void AppendInstruction(JumpTable jt)
		{
			if (m_ConstantTable != null)
				Assert(m_ConstantTable.CheckCodeSpace(m_uiCurrentOffset, jt.CodeSize), "Constant table needed");
			m_code.AppendEntry(jt);
			m_uiCurrentOffset += jt.CodeSize;
		}
		#endregion Instruction generation

		/// <summary>
		/// Checks if an unsigned value can be encoded in 20 bits (two's complement)
		/// </summary>
		/// <param name="uiValue"></param>
		/// <returns></returns>
		public bool FitsInSigned20(uint uiValue)
		{
			// Fits when bits 19-31 are all equal: 0x0007ffff and 0xfff80000 fit, 0x00080000 does
			// not.
			uint uiValue2 = uiValue & 0xfff80000;
			if (uiValue2 == 0xfff80000 || uiValue2 == 0x00000000)
				return true;
			return false;
		}
		/// <summary>
		/// Checks if an unsigned value can be encoded in 28 bits (two's complement)
		/// </summary>
		/// <param name="uiValue"></param>
		/// <returns></returns>
		public bool FitsInSigned28(uint uiValue)
		{
			// Fits when bits 27-31 are all equal, i.e. -0x8000000..0x7ffffff.
			uint uiValue2 = uiValue & 0xf8000000;
			if (uiValue2 == 0xf8000000 || uiValue2 == 0x00000000)
				return true;
			return false;
		}
		private bool FitsInUnSigned12(uint uiValue)
		{
			// Range 0..0xfff.
			uint uiValue2 = uiValue & 0xfffff000;
			if (uiValue2 == 0x00000000)
				return true;
			return false;
		}
		private bool FitsInSigned16(uint uiValue)
		{
			// Range -32768..32767 as two's complement.
			uint uiValue2 = uiValue & 0xffff8000;
			if (uiValue2 == 0xffff8000 || uiValue2 == 0x00000000)
				return true;
			return false;
		}
		private bool FitsInSigned8(uint uiValue)
		{
			// Range -128..127, e.g. 0xffffff80 fits, 0x80 does not.
			uint uiValue2 = uiValue & 0xFFFFFF80;
			if (uiValue2 == 0xFFFFFF80 || uiValue2 == 0x00000000)
				return true;
			return false;
		}
		private bool FitsInSigned8(ulong ulValue)
		{
			ulong ulValue2 = ulValue & 0xFFFFFFFFFFFFFF80;
			if (ulValue2 == 0xFFFFFFFFFFFFFF80 || ulValue2 == 0x00000000)
				return true;
			return false;
		}
		private bool IsCalleeSavedRegister(IRegister Reg)
		{
			// General purpose registers above R7 are callee saved
			if (Reg.Type == RegisterType.GENERAL_PURPOSE)
			{
				// R0-R7 are caller saved; among the other registers only numbers 12-15 are callee
				// saved.
				if (Reg.Num <= 7u)
					return false;
				else
					return true;
			}
			else
			{
				if (Reg.Num == 12u || Reg.Num == 13u || Reg.Num == 14u || Reg.Num == 15u)
					return true;
			}
			return false;
		}
		private void CodeLoadByteConstImmediate(byte b, uint uiRegister)
		{
			AppendInstruction(MakeInstruction(0xE, uiRegister, b));
		}
		private void CodeAddImmediate(byte b, IRegister RegDest)
		{
			AppendInstruction(MakeInstruction(7, RegDest.Num, b));
		}
		/// <summary>
		/// float to double
		/// </summary>
		/// <param name="RegSource"></param>
		/// <param name="RegDest"></param>
		private void CodeConvertSingleToDouble(IRegister RegSource, IRegister RegDest)
		{
			Assert(FPU && _64BitFPU, "64 Bit FPU expected");
			AppendInstruction(MakeInstruction(0xf, RegSource.Num, 0x01, 0x0d));	//FLDS FRm ,FPUL
			AppendInstruction(MakeInstruction(0xf, RegDest.Num, 0x0a, 0x0d));	//FCNVSD FPUL,DRn
		}
		/// <summary>
		/// double to float
		/// </summary>
		/// <param name="RegSource"></param>
		/// <param name="RegDest"></param>
		private void CodeConvertDoubleToSingle(IRegister RegSource, IRegister RegDest)
		{
			Assert(FPU, "No FPU");
			AppendInstruction(MakeInstruction(0xf, RegSource.Num, 0x0b, 0x0d));	//FCNVDS DRm,FPUL
			AppendInstruction(MakeInstruction(0xf, RegDest.Num, 0x00, 0x0d));	//FSTS FPUL,FRn
		}
		private void CodePush(IRegister RegSrc, MultipleInstructionEntry mie, bool bWithPartner = true)
		{
			ushort usPush = 0;
			if (RegSrc.Type == RegisterType.FLOATING_POINT)
			{
				Assert(FPU, "No FPU");
				usPush = MakeInstruction(0x0f, R_SP.Num, RegSrc.Num, 0x0b);						//FMOV.S FRm, @-R15
				if (mie == null)
					AppendInstruction(usPush);
				else
					mie.Add(usPush);
				m_nCodegenStack += 4;
				if (bWithPartner && RegSrc.PartnerReg != null)
				{
					usPush = MakeInstruction(0x0f, R_SP.Num, RegSrc.PartnerReg.Num, 0x0b);	//FMOV.S FRm, @-R15
					if (mie == null)
						AppendInstruction(usPush);
					else
						mie.Add(usPush);
					m_nCodegenStack += 4;
				}
			}
			else
			{
				usPush = MakeInstruction(0x02, R_SP.Num, RegSrc.Num, 0x6);
				if (mie == null)
					AppendInstruction(usPush);
				else
					mie.Add(usPush);
				m_nCodegenStack += 4;
			}
			if (m_nCodegenStack > m_nMaxCodegenStack)
				m_nMaxCodegenStack = m_nCodegenStack;
		}
		private void CodePop(IRegister RegDest, bool bWithPartner = true)
		{
			if (RegDest.Type == RegisterType.FLOATING_POINT)
			{
				Assert(FPU, "No FPU");
				if (bWithPartner && RegDest.PartnerReg != null)
				{
					AppendInstruction(MakeInstruction(0x0f, RegDest.PartnerReg.Num, R_SP.Num, 9));	//FMOV @R15+,RegDest	
					m_nCodegenStack -= 4;
				}
				AppendInstruction(MakeInstruction(0x0f, RegDest.Num, R_SP.Num, 9));	//FMOV @R15+,RegDest	
				m_nCodegenStack -= 4;
			}
			else
			{
				AppendInstruction(MakeInstruction(0x06, RegDest.Num, R_SP.Num, 0x06));	//MOV.L @R15+,RegDest		
				m_nCodegenStack -= 4;
			}
		}
		/// <summary>
		/// Sign extends the last significant bit of a register.
		/// </summary>
		/// <param name="Reg">register to be sign extended</param>
		/// <param name="tc">type class</param>
		private void CodeSignExtension(IRegister Reg, TypeClass tc)
		{
			// Size in bits; 32-bit values need no extension.
			int nSize = Adapter.GetTypeSize(tc) * 8;
			ushort usInstruction = 0;

			switch (nSize) // extend to int format(32-Bit)
			{
				case 8: usInstruction = MakeInstruction(0x6, Reg.Num, Reg.Num, 14);	// Upper bits of reg are set to the sign bit
					break;
				case 16: usInstruction = MakeInstruction(0x6, Reg.Num, Reg.Num, 15);	// Upper bits of reg are set to the sign bit
					break;
				case 32:                                    // Standard register type --> no sign extension
					return;
				default: Assert(false, "Invalid type");
					break;
			}
			AppendInstruction(usInstruction);
		}

		/// <summary>
		/// Erases the last significant bit of register by setting it to zero.
		/// </summary>
		/// <param name="Reg">register to be masked</param>
		/// <param name="tc"></param>
		private void CodeZeroExtension(IRegister Reg, TypeClass tc)
		{
			int nSize = Adapter.GetTypeSize(tc) * 8;
			ushort usInstruction = 0;

			switch (nSize) // extend to int format(32-Bit)
			{
				case 8: usInstruction = MakeInstruction(0x6, Reg.Num, Reg.Num, 12);	// Upper bits of reg are set to 0
					break;
				case 16: usInstruction = MakeInstruction(0x6, Reg.Num, Reg.Num, 13);	// Upper bits of reg are set to 0
					break;
				case 32:
					return;
				default: Assert(false, "Invalid Type");
					break;
			}
			AppendInstruction(usInstruction);
		}
		/// <summary>
		/// Extends the (un)signed last significant bit of a register by setting its higher bits to 
		/// zero or sign extends to a n:32 bit register.
		/// </summary>
		/// <param name="Reg">register to be masked or extended</param>
		/// <param name="tc">data type of value stored in Reg</param>
		private void CodeMaskRegister(IRegister Reg, TypeClass tc)
		{
			int nSize = Adapter.GetTypeSize(tc) * 8;

			// sign extend/set to zero is a concern only for 8,16 bit
			if (nSize == 32)
				return;
			// Only 8- and 16-bit types reach this point.
			Assert(nSize == 8 || nSize == 16, "Unexpected type");
			// the procedure becomes less complex by:
			//  - always using an unsigned AND
			//  - on the shift-right side set the first three bits of the extended part of the register to 1

			CodeZeroExtension(Reg, tc);

			IRegister TempReg = AllocateRegister(TypeClass.DINT);
			CodeMove(Reg, TempReg);
			// move left so that the sign moves to bit 31
			if (nSize == 8)
				AppendInstruction(MakeInstruction(0x4, TempReg.Num, 1, 0x08));
			else
				AppendInstruction(MakeInstruction(0x4, TempReg.Num, 2, 0x08));

			CodeOperator(Operator.AND, TypeClass.DWORD, Reg, TempReg, ref Reg);
			FreeRegister(TempReg);

			// The 8-bit case is finished by repeating the step with the 16-bit width.
			if (nSize == 8) 
				CodeMaskRegister(Reg, TypeClass.WORD);
		}

		/// <summary>
		/// Shifts a register value nByteCount times by a constant number of positions.
		/// </summary>
		/// <param name="Reg"></param>
		/// <param name="nByteCount"></param>
		/// <param name="bLeft"></param>
		private void CodeShiftImmediate(IRegister Reg, int nByteCount, bool bLeft)
		{
			// Only whole bytes 0..3 are shifted; e.g. 3 bytes becomes a 16-bit shift followed by
			// an 8-bit shift.
			Assert(nByteCount >= 0 && nByteCount < 4, "Invalid constant shift");
			if (nByteCount == 0)
				return;
			if (nByteCount >= 2)
			{
				// SHLL16 or SHLR16
				if (bLeft)
					AppendInstruction(MakeInstruction(0x4, Reg.Num, 2, 0x08));
				else
					AppendInstruction(MakeInstruction(0x4, Reg.Num, 2, 0x09));
				nByteCount -= 2;
			}
			if (nByteCount > 0)
			{	// SHLL8 or SHLR8
				if (bLeft)
					AppendInstruction(MakeInstruction(0x4, Reg.Num, 1, 0x08));
				else
					AppendInstruction(MakeInstruction(0x4, Reg.Num, 1, 0x09));
				nByteCount--;
			}
			Assert(nByteCount == 0, "Invalid constant shift");
		}

		/// <summary>
		/// Generates compiled code for the shift operators SHL and SHR where the shift amount is
		/// a runtime variable rather than a constant. The code loops, shifting by one bit
		/// and decrementing the shift count until the count is zero.
		/// </summary>
		/// <param name="op">SHL or SHR</param>
		/// <param name="Regn">data register to be shifted; on exit contains the result</param>
		/// <param name="Regm">shift count; UDINT or at least 1 byte long</param>
		/// <param name="tc">Type of the target data (SINT, INT, DINT or UDINT) possibly needed because of the sign</param>
		private void CodeSH2OP(Operator op, IRegister Regn, IRegister Regm, TypeClass tc)
		{
			switch (op)
			{
				case Operator.SHL:
				case Operator.SHR:
					bool bSigned = Adapter.IsSigned(tc);
					string strLabel1 = Adapter.MakeUniqueLabel("__ShiftBackendLabel__");
					string strLabel2 = Adapter.MakeUniqueLabel("__ShiftBackendLabel__");
					DefineLabel(strLabel1);
					// Loop top: when the count in Regm is zero, jump to the end; Regn is shifted
					// one bit per pass.
					CodeJump(Regm, strLabel2, true);

					bool bLeft = op == Operator.SHL;
					ushort usInstruction = 0;
					ushort usShifting = 0;
					if (bSigned)
					{
						if (bLeft)
							usInstruction = 0x4020;		//  SHAL Regn
						else
							usInstruction = 0x4021;		//  SHAR Regn
					}
					else if (bLeft)
						usInstruction = 0x4000;		//  SHLL Regn
					else
						usInstruction = 0x4001;		//  SHLR Regn
					usShifting = (ushort)(Regn.Num << 8);
					usInstruction |= usShifting;
					AppendInstruction(usInstruction);

					// Adds immediate -1 to Regm, so the count register is consumed and is zero on
					// exit.
					usInstruction = 0x70ff;		// Add Regm, -1				// Shiftcounter--
					usShifting = (ushort)((ushort)Regm.Num << 8);
					usInstruction |= usShifting;
					AppendInstruction(usInstruction);

					CodeJump(strLabel1);
					DefineLabel(strLabel2);
					// extension according to data type for LEFT-Shift
					if (bLeft)
					{
						if (bSigned)
							CodeSignExtension(Regn, tc);	
						else if (!bVersionGreaterEqualV34010)
							CodeZeroExtension(Regn, tc);
					}
					break;
				default:
					Assert(false, "Unknown operator");		// Catch missing operators
					break;
			}
		}
		private void CodeMoveToGPR(IRegister RegSource, IRegister RegDest)
		{
			Assert(FPU, "No FPU");
			AppendInstruction(MakeInstruction(0xf, RegSource.Num, 0x3, 0x0d));	//FTRC FRm, FPUL
			AppendInstruction(MakeInstruction(0, RegDest.Num, 0x05, 0x0a));		//STS FPUL, Reg
		}
		private void CodeMoveT(IRegister Reg)
		{
			AppendInstruction(MakeInstruction(0, Reg.Num, 2, 0x09));
		}
		private void CodeCmpGt0(IRegister Reg)
		{
			AppendInstruction(MakeInstruction(4, Reg.Num, 1, 5));
		}
		/// <summary>
		/// Moves the contents of RegSrc to RegDest.
		/// </summary>
		/// <param name="RegSource">GPR</param>
		/// <param name="RegDest">FPR or F64R</param>
		private void CodeMoveToFPR(IRegister RegSource, IRegister RegDest)
		{
			Assert(FPU, "No FPU");
			AppendInstruction(MakeInstruction(0x04, RegSource.Num, 0x05, 0x0a)); //LDS RegSource, FPUL
			AppendInstruction(MakeInstruction(0x0f, RegDest.Num, 0x2, 0x0d));	//FLOAT FPUL, FRn
		}
		#endregion IRiscBackEnd specific operations
	}
}
