/*
 * Part of the TriCore back end. It encodes 32-bit instruction words for register moves, sign and
 * zero extension, FPU int/float conversions, FPU comparisons and float constants, and it emits NOP
 * padding and inline string constants. Words are built by setting opcode and register fields with
 * the Set_ helpers and are appended through AppendInstruction. Operations that need data registers
 * follow a fixed order: a Change...DReg helper copies an address-register operand into a temporary
 * data register, the operation runs, and the matching CleanUp helper optionally moves the result
 * back and frees the temporaries. DoRelocation separately patches finished code in a stream by
 * adding a data base address.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeTriCore
{
	public partial class TriCore : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6,
						   IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, ICodeRelocater, IRiscBackEndMisalignedAccess
	{
		//
		// instruction codes for special tricore instructions
		//
		public static readonly uint TRICORE_NOP = 0x0000000D;
		public static readonly uint TRICORE_RET = (0x0D << 0) | (0x06 << 22);
		public static readonly uint TRICORE_JMP = (0x1D);                     // unconditional jump
		public static readonly uint TRICORE_SVLCX = (0x0D << 0) | (0x08 << 22);  // save lower context
		public static readonly uint TRICORE_RSLCX = (0x0D << 0) | (0x09 << 22);  // restore lower context

		private static readonly int TRICORE_NUM_OF_GP_REGISTERS = 16;
		private static readonly int TRICORE_NUM_OF_ADR_REGISTERS = 16;
		private static readonly int TRICORE_NUM_OF_SINGLE_REGSAVES = 3;

		// software traps to call on an error
		private static readonly uint TRICORE_SWTRAP_DIVIDEBYZERO = (0x00);
		private static readonly uint TRICORE_SWTRAP_FPU_DIVIDEBYZERO = (0x01);


		/// <summary>
		/// Values for the bMove argument of the CleanUp helpers. MOVE_TO_ORGDEST copies the
		/// temporary back into the original register before freeing it; NO_MOVE only frees it.
		/// </summary>
		private static readonly bool MOVE_TO_ORGDEST = true;
		private static readonly bool NO_MOVE = false;

		#region IRiscBackEnd10 Members

		/// <summary>
		/// Source of the FPU flag read by the FPU property.
		/// </summary>
		private Options m_Options = new Options();
		private GlobalDataInfo m_GlobalDataInfo = new GlobalDataInfo();
		private bool _bGenerateTrapForDivByZero = true;

		public TriCore()
		{
		}

		/// <summary>
		/// Emits one move and picks the opcode pair from the register kinds: data to data, data to
		/// address, address to address, or address to data.
		/// </summary>
		private void CodeMoveRegister(IRegister RegSrc, IRegister RegDest, bool bDoubleMove)
		{
			// Returning here also skips the partner move, so a 64-bit pair moved onto itself
			// produces no code at all.
			if (RegSrc == RegDest)
				return;

			uint uiInstruction = 0;

			if (IsDataRegister(RegSrc)) // mov %Dd,%Dd
			{
				if (IsDataRegister(RegDest))
				{
					Set_op1(ref uiInstruction, 0x0B); // ADD
					Set_op2(ref uiInstruction, 0x1F); // RR
				}
				else
				{ // mov %Ad,%Dd
					Set_op1(ref uiInstruction, 0x01); // MOV.A
					Set_op2(ref uiInstruction, 0x63); // RR
				}
			}
			else
			if (IsAddressRegister(RegDest))
			{     // mov %Aa,%Aa
				Set_op1(ref uiInstruction, 0x01);
				Set_op2(ref uiInstruction, 0x00);
			}
			else
			{     // mov %Dd,%Ad
				Set_op1(ref uiInstruction, 0x01); // MOV.D
				Set_op2(ref uiInstruction, 0x4C); // RR
			}

			Set_rb(ref uiInstruction, RegSrc);
			Set_rc(ref uiInstruction, RegDest);
			AppendInstruction(uiInstruction);

			// if we move a register which is part of a 64 bit integer, move also the second part
			if (RegSrc.PartnerReg != null & bDoubleMove)
			{
				// A 64-bit source needs a partner in the destination; without one, a user error is
				// recorded.
				if (RegDest.PartnerReg == null)
					Adapter.AddError(UserErrorMessages.LoadString("64BitIntNeededInDest"));

				CodeMoveRegister(RegSrc.PartnerReg, RegDest.PartnerReg, bDoubleMove);
			}
		}

		/// <summary>
		/// With bVersionGreaterEqualV3520 set, an address register is copied into a temporary data
		/// register, extended there, moved back and freed. Without that flag, an address register
		/// is rejected with an error and no code is emitted. Signed types are sign extended and
		/// others zero extended.
		/// </summary>
		public void CodeExtendRegister(TypeClass tc, IRegister Reg)
		{
			IRegister DReg = Reg;

			if (bVersionGreaterEqualV3520)
			{
				ChangeOperandToDReg(Reg, ref DReg);
			}
			else if (!IsDataRegister(Reg))
			{
				Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed", "ExtendRegister"));
				return;
			}

			if (Adapter.IsSigned(tc))
			{
				CodeSignExtend(DReg, tc);
			}
			else
			{
				CodeZeroExtend(DReg, tc);
			}

			CleanUpDRegOperand(Reg, DReg, MOVE_TO_ORGDEST);
		}

		private void CodeSignExtend(IRegister DReg, TypeClass tc)
		{
			// The shift count is the number of unused upper bits. A 1-byte type gives 32 - 8 = 24
			// and a 2-byte type gives 16. A type of 4 or more bytes gives 0 or less and emits
			// nothing.
			int nShift = 32 - Adapter.GetTypeSize(tc) * 8;
		
			if (nShift <= 0)
				return;

			if (!IsDataRegister(DReg))
			{
				if (bVersionGreaterEqualV3520)
				{
					Assert(false, "An address register will get sign extended");
				}
				else
				{
					Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed", "SignExtend"));
					return;
				}
			}


			// Shifts left by nShift so the type's top bit lands in bit 31. It then calls the same
			// helper with -nShift and the last argument false to bring the bits back down.
			CodeBoolOpImmediate(Operator.Shl, DReg, nShift, DReg, true);

			CodeBoolOpImmediate(Operator.Shl, DReg, nShift*(-1), DReg, false);
		}

		private void CodeZeroExtend(IRegister DReg, TypeClass tc)
		{
			// Size in bits. A 32-bit type needs no masking, and a larger size only trips the
			// assert below.
			int nSize = Adapter.GetTypeSize(tc) * 8;

			if (nSize == 8 * 4)
				return;

			Assert(nSize < 8 * 4, "Invalid type for zero extension");

			if (!IsDataRegister(DReg))
			{
				if (bVersionGreaterEqualV3520)
				{
					Assert(false, "An address register will get zero extended");
				}
				else
				{
					Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed", "ZeroExtend"));
					return;
				}
			}

			// An 8-bit type keeps mask 0xFF; any size from 9 to 31 bits, in practice 16, uses
			// 0xFFFF.
			uint nBitMask = 0x000000FF;

			if (nSize > 8)
			{
				nBitMask = 0x0000FFFF;
			}

			// If the AND can't take the mask as an immediate, the mask is loaded into a temporary
			// DWord register and ANDed register to register. The temporary is freed afterwards.
			if (!CodeBoolOpImmediate(Operator.BoolAnd, DReg, (int)nBitMask, DReg, true))
			{
				IRegister RegTemp = AllocateRegister(TypeClass.DWord);
				CodeLoadConstant(nBitMask, RegTemp, false, -1);
				CodeOperator(Operator.BoolAnd, TypeClass.DWord, RegTemp, DReg, ref DReg);
				FreeRegister(RegTemp);
			}
		}

		#endregion

		// return true if tc based objects require the usage of an address register ... 
		// i.e. they usually need to be loaded with the help of an address
		// 
		private bool TypeNeedsAddressRegister(TypeClass tc)
		{
			// With bVersionGreaterEqualV3530 every non-scalar type counts. Otherwise only strings
			// and user-defined types count, besides pointers and references.
			if (bVersionGreaterEqualV3530)
			{
				return tc == TypeClass.Pointer || tc == TypeClass.Reference || !Adapter.IsScalar(tc);
			}

			return tc == TypeClass.Pointer || tc == TypeClass.Reference || Adapter.IsString(tc) || tc == TypeClass.Userdef;
		}

		private bool IsComparison(Operator op)
		{
			// Relies on enum order: the comparisons occupy two contiguous inclusive ranges,
			// Equals..LessEquals and ULessEquals..UGreaterEquals.
			if (Operator.Equals <= op && op <= Operator.LessEquals) return true;
			if (Operator.ULessEquals <= op && op <= Operator.UGreaterEquals) return true;
			return false;
		}

		/// <summary>
		/// Returns true when lImmediate is an exact power of two and sets lShift to the exponent. 8
		/// gives log2 3.0, lShift 3 and true; 12 gives 3.58, lShift 3 and false. lShift is written
		/// even when the result is false.
		/// </summary>
		private bool IsResolvableByShift(long lImmediate, ref long lShift)
		{
			double nValue = Math.Log((double)lImmediate, (double)2.0);

			lShift = (long)nValue;

			return nValue == lShift;
		}

		#region FPU Code Generation

		public bool FPU { get { return m_Options.FPU; } }

		/// <summary>
		/// Emits itof or utof from RegSrc into RegDest, with bSigned choosing op2. An
		/// address-register operand only records a user error; the instruction is still appended.
		/// </summary>
		private void FpuCodeConvertIntToFloat(IRegister RegSrc, IRegister RegDest, bool bSigned)
		{
			Assert(FPU, "FPU is not available (FpuCodeConvertIntToFloat)");

			if (!IsDataRegister(RegSrc) || !IsDataRegister(RegDest))
			{
				Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowedInFPU", "ConvertIntToFloat"));
			}

			// itof / utof
			uint uiInstruction = (0x1 << 16);

			Set_ra(ref uiInstruction, RegSrc);
			Set_rc(ref uiInstruction, RegDest);
			Set_op1(ref uiInstruction, 0x4B);

			if (bSigned)
			{
				Set_op2(ref uiInstruction, 0x14);
			}
			else
			{
				Set_op2(ref uiInstruction, 0x16);
			}

			AppendInstruction(uiInstruction);
		}

		/// <summary>
		/// The counterpart of FpuCodeConvertIntToFloat: the same encoding, with op2 0x10 or 0x12
		/// choosing ftoi or ftou.
		/// </summary>
		private void FpuCodeConvertFloatToInt(IRegister RegSrc, IRegister RegDest, bool bSigned)
		{
			Assert(FPU, "FPU is not available (FpuCodeConvertFloatToInt)");

			if (!IsDataRegister(RegSrc) || !IsDataRegister(RegDest))
			{
				Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowedInFPU", "ConvertFloatToInt"));
			}

			// ftoi / ftou
			uint uiInstruction = (0x1 << 16);

			Set_ra(ref uiInstruction, RegSrc);
			Set_rc(ref uiInstruction, RegDest);
			Set_op1(ref uiInstruction, 0x4B);

			if (bSigned)
			{
				Set_op2(ref uiInstruction, 0x10);
			}
			else
			{
				Set_op2(ref uiInstruction, 0x12);
			}

			AppendInstruction(uiInstruction);
		}

		/// <summary>
		/// The FPU compare writes a bit field into RegDest, and the condition is then reduced to 0
		/// or 1 by testing one exact field value: 1 for less-or-equal, 2 for equal, 1 for
		/// less-than.
		/// </summary>
		private bool FpuCodeSetOnConditionRegister(Operator op, IRegister RegOpA, IRegister RegOpB, ref IRegister RegDest)
		{
			Assert(FPU, "FPU is not available (FpuCodeSetOnConditionRegister)");

			if (!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
			{
				Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowedInFPU", Adapter.GetOperatorText(op)));
			}

			// f*
			uint uiInstruction = (0x1 << 16);

			Set_ra(ref uiInstruction, RegOpA);
			Set_rb(ref uiInstruction, RegOpB);
			Set_rc(ref uiInstruction, RegDest);
			Set_op1(ref uiInstruction, 0x4B);

			// RegDest now holds the raw compare field. Each case replaces it in place with 0 or 1
			// through an immediate equality test, and a failed test is passed on as false.
			AppendInstruction(uiInstruction);

			switch(op)
			{
				case Operator.LessEquals:
				case Operator.ULessEquals:
											if ( CodeSetOnConditionImmediate(Operator.Equals, RegDest, 1, ref RegDest, true) == false ) {
												return false;
											}

					return true;

				case Operator.Equals:
				case Operator.UEquals:
											if ( CodeSetOnConditionImmediate(Operator.Equals, RegDest, 2, ref RegDest, true) == false ) {
												return false;
											}

					return true;

				case Operator.LessThan:
				case Operator.ULessThan:
											if ( CodeSetOnConditionImmediate(Operator.Equals, RegDest, 1, ref RegDest, true) == false ) {
												return false;
											}

					return true;

				default:
					// Other operators leave the raw compare in RegDest and return false.
					Assert(false, "operator is not supported (FpuCodeSetOnConditionRegister)" );

					break;
			} // switch

			return false;
		}

		/// <summary>
		/// Leaves a float value of nImmediate in RegDest. 0 is loaded as integer 0, whose all-zero
		/// bits are also IEEE +0.0, and -1 takes a single movh. Any other value is loaded as an
		/// integer and converted in place. Returns false only when the integer load fails.
		/// </summary>
		private bool FpuCodeMoveImmediate(int nImmediate, IRegister RegDest, bool bSigned)
		{
			Assert(FPU, "FPU is not available (FpuCodeMoveImmediate)");

			if (!IsDataRegister(RegDest))
			{
				Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowedInFPU", "= const"));
			}
            
			if (nImmediate == 0)
			{
				CodeMoveImmediate(nImmediate, RegDest, false);
				return true;
			}

			if (nImmediate == -1)
			{
				// movh with the upper half of -1.0 as IEEE float
				uint uiInstruction = 0;
				Set_op1(ref uiInstruction, 0x7B);
				Set_rc(ref uiInstruction, RegDest);
				Set_immediate16(ref uiInstruction, 0xBF80, false);
				AppendInstruction(uiInstruction);
				return true;
			}

			if (CodeMoveImmediate(nImmediate, RegDest, bSigned) == null)
			{
				return false;
			}

			FpuCodeConvertIntToFloat(RegDest, RegDest, bSigned);
			return true;
		}

		#endregion

		#region InterfaceBackEnd

		/// <summary>
		/// Reports the global data info's current area as an int.
		/// </summary>
		public int GetStatusCode()
		{
			return (int)m_GlobalDataInfo.Area;
		}

		/// <summary>
		/// Patches a data relocation at nCodeOffset by adding nDataBaseAddress, then restores the
		/// stream position. A qualifying pair of words is patched as one 32-bit value split across
		/// both words; anything else is patched as a single word.
		/// </summary>
		public void DoRelocation(System.IO.Stream bytestream, int nCodeOffset, int nDataBaseAddress)
		{
			long lReturnPosition = bytestream.Position;

			byte[] pData = new byte[4];
			byte pArea, pCArea, pDArea;
			Int32Union uiInstruction1 = Int32Union.Empty();
			Int32Union uiInstruction2 = Int32Union.Empty();
			Int32Union RelocatedData = Int32Union.Empty();

			bytestream.Position = nCodeOffset;
			bytestream.Read(pData, 0, 4);

			uiInstruction1.SetBytes(pData);

			// get area number
			pArea = (byte)BitHelper.GetBits(uiInstruction1.m_uint, 28, 4);

			// we may need to relocate a two instruction sequence at position [offset/relocation base]
			if ((byte)BitHelper.GetBits(uiInstruction1.m_uint, 0, 8) == 0xBB)
			{
				bytestream.Position = nCodeOffset + 4;
				bytestream.Read(pData, 0, 4);

				uiInstruction2.SetBytes(pData);

				// The second word qualifies only if its low byte is 0x9B and its 4-bit fields at
				// bits 8 and 28 both equal the first word's area field.
				pCArea = (byte)BitHelper.GetBits(uiInstruction2.m_uint, 8, 4);

				// get area number
				pDArea = (byte)BitHelper.GetBits(uiInstruction2.m_uint, 28, 4);

				// find out if we have a special instruction sequence  
				if ((byte)BitHelper.GetBits(uiInstruction2.m_uint, 0, 8) == 0x9B && pArea == pCArea && pArea == pDArea)
				{
					// Bits 12..27 of each word hold one 16-bit half. Adding the base to the joined
					// value lets a carry from the first half reach the second, which adding to
					// each half separately would lose.
					RelocatedData.m_ushort0 = (ushort)BitHelper.GetBits(uiInstruction1.m_uint, 12, 16);
					RelocatedData.m_ushort1 = (ushort)BitHelper.GetBits(uiInstruction2.m_uint, 12, 16);

					RelocatedData.m_uint += (uint)nDataBaseAddress;

					BitHelper.SetBits(ref uiInstruction1.m_uint, 12, 16, RelocatedData.m_ushort0);
					BitHelper.SetBits(ref uiInstruction2.m_uint, 12, 16, RelocatedData.m_ushort1);

					bytestream.Position = nCodeOffset;
					uiInstruction1.ToArray(0, pData);
					bytestream.Write(pData, 0, 4);

					bytestream.Position = nCodeOffset + 4;
					uiInstruction2.ToArray(0, pData);
					bytestream.Write(pData, 0, 4);

					// restore position in stream
					bytestream.Position = lReturnPosition;
					return;
				}
			}


			// otherwise just relocate our area
			Assert(uiInstruction1.m_uint < 0x10000000, "Offset in relocation is too large. Can't differenciate between data- and code relocation.");
			// In the single-word case the whole word is the value, and the assert requires its top
			// four bits to be zero. For example, 0x00000120 with base 0x1000 becomes 0x00001120.
			uiInstruction1.m_uint = uiInstruction1.m_uint + (uint)nDataBaseAddress;

			uiInstruction1.GetBytes(pData);
			bytestream.Position = nCodeOffset;
			bytestream.Write(pData, 0, 4);

			// restore position in stream
			bytestream.Position = lReturnPosition;
		}

		/// <summary>
		/// Only CONSTBUFFER and AREAS are reported as supported; every other property is false.
		/// </summary>
		public bool GetProperty(CodegeneratorProperties cgpProperty)
		{
			if (cgpProperty == CodegeneratorProperties.CONSTBUFFER) return true;
			if (cgpProperty == CodegeneratorProperties.AREAS) return true;

			return false;
		}

		/// <summary>
		/// The type class is ignored; the result depends only on address and area.
		/// </summary>
		public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset)
		{
			return GetGlobalDataPointer(nAddress, iArea, out nOffset);
		}

		/// <summary>
		/// Places the string bytes inline in the code and obtains their address through RA. The
		/// call jumps over the data, so afterwards RA holds the address just after the call, where
		/// the data begins. RA is saved in a temporary before the call and restored after.
		/// </summary>
		public void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister RegDest)
		{
			// Save the return address on the stack - since we call there
			IRegister RegTempPush = AllocateRegister(TypeClass.Pointer);
			CodeMove(R_RA, RegTempPush);

			StringConstantEntry strConst = new StringConstantEntry(st, bytes);

			// create a long call to the string data
			uint uiInstruction = 0;
			Set_op1(ref uiInstruction, 0x5D);           // call _disp24
			// The displacement is in half-words. A 12-byte string entry gives (12 + 4) / 2 = 8,
			// which is 16 bytes: the 4-byte call plus the data. The ushort cast keeps only the low
			// 16 bits.
			Set_disp24(ref uiInstruction, (ushort)((strConst.CodeSize + 4) / 2));  // divide by 2 in hw-units

			// The call must be appended before the string entry, so that the data starts exactly
			// at the call's return address.
			AppendInstruction(uiInstruction);

			// add the data at the end of the function code...
			m_code.AppendEntry(strConst);

			// we added string data which will destroy the return address...
			// restore the address from stack and delete it from there
			CodeMove(R_RA, RegDest);
			// Restoring RA has to come after RegDest has taken the data address from it.
			CodeMove(RegTempPush, R_RA);

			FreeRegister(RegTempPush);
		}

		public int StringConstantAlignment { get { return 4; } }

		public IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget)
		{
			Assert(false, "Not implemented");
			return null;
		}

		#endregion

		#region Helper code sequences

		/// <summary>
		/// A null register leaves its field untouched, so callers set only the fields an
		/// instruction uses.
		/// </summary>
		private void SetOperandsInInstruction(IRegister RegOpA, IRegister RegOpB, IRegister RegDest, ref uint uiInstruction)
		{
			if (RegOpA != null)
			{
				Set_ra(ref uiInstruction, RegOpA);
			}

			if (RegOpB != null)
			{
				Set_rb(ref uiInstruction, RegOpB);
			}

			if (RegDest != null)
			{
				Set_rc(ref uiInstruction, RegDest);
			}
		}

		/// <summary>
		/// Leaves DRegOp unchanged for a data register. For an address register it points DRegOp at
		/// a new DInt register holding a copy, which CleanUpDRegOperand must later release.
		/// </summary>
		private void ChangeOperandToDReg(IRegister RegOp, ref IRegister DRegOp)
		{
			if (IsAddressRegister(RegOp))
			{
				DRegOp = AllocateRegister(TypeClass.DInt);
				CodeMove(RegOp, DRegOp);
			}
		}

		private void Change1stOperandAndDestToDRegs(IRegister RegOpA, IRegister RegDest, ref IRegister DRegOpA, ref IRegister DRegDest)
		{
			// If operand and destination are the same address register, both map to one temporary
			// so the operation stays in place.
			if (IsAddressRegister(RegOpA))
			{
				DRegOpA = AllocateRegister(TypeClass.DInt);
				CodeMove(RegOpA, DRegOpA);

				if (RegOpA == RegDest)
				{
					DRegDest = DRegOpA;
				}
			}

			// A separate address-register destination gets a temporary without a copy, since it is
			// only written.
			if (IsAddressRegister(RegDest) && RegOpA != RegDest)
			{
				DRegDest = AllocateRegister(TypeClass.DInt);
			}
		}

		private void ChangeAllOperandsToDRegs(IRegister RegOpA, IRegister RegOpB, IRegister RegDest,
											  ref IRegister DRegOpA, ref IRegister DRegOpB, ref IRegister DRegDest)
		{
			Change1stOperandAndDestToDRegs(RegOpA, RegDest, ref DRegOpA, ref DRegDest);
			ChangeOperandToDReg(RegOpB, ref DRegOpB);
		}

		/// <summary>
		/// Does nothing when no temporary was made, that is when RegOp == DRegOp.
		/// </summary>
		private void CleanUpDRegOperand(IRegister RegOp, IRegister DRegOp, bool bMove)
		{
			if (RegOp != DRegOp)
			{
				if (bMove == MOVE_TO_ORGDEST)
					CodeMove(DRegOp, RegOp);

				FreeRegister(DRegOp);
			}
		}

		private void CleanUp1stDRegOperandAndDest(IRegister RegOpA, IRegister RegDest,
												  IRegister DRegOpA, IRegister DRegDest, bool bMove)
		{
			// Copies the result back if asked. It frees the destination temporary unless the
			// operand temporary shares it, since that one is freed below and must not be freed
			// twice.
			if (DRegDest != RegDest)
			{
				if (bMove == MOVE_TO_ORGDEST)
					CodeMove(DRegDest, RegDest);

				if (DRegDest != DRegOpA)
				{
					FreeRegister(DRegDest);
				}
			}

			if (RegOpA != DRegOpA)
			{
				FreeRegister(DRegOpA);
			}
		}

		/// <summary>
		/// Instead of copying back, hands the temporary to the caller: RegDest is freed and
		/// replaced by the destination temporary or by the shared operand temporary.
		/// </summary>
		private void CleanUp1stDRegOperandAndChangeToNewDest(IRegister RegOpA, ref IRegister RegDest,
															 IRegister DRegOpA, IRegister DRegDest)
		{
			if (DRegDest != RegDest && DRegDest != DRegOpA)
			{
				FreeRegister(RegDest);
				RegDest = DRegDest;
			}

			if (RegOpA != DRegOpA)
			{
				if (DRegDest == DRegOpA)
				{
					FreeRegister(RegDest);
					RegDest = DRegOpA;
				}
				else
				{
					FreeRegister(DRegOpA);
				}
			}
		}

		private void CleanUpAllDRegOperands(IRegister RegOpA, IRegister RegOpB, IRegister RegDest,
											IRegister DRegOpA, IRegister DRegOpB, IRegister DRegDest, bool bMove)
		{
			CleanUp1stDRegOperandAndDest(RegOpA, RegDest, DRegOpA, DRegDest, bMove);
			// The second operand is input only, so its temporary is freed without a copy back.
			CleanUpDRegOperand(RegOpB, DRegOpB, NO_MOVE);
		}

		#endregion

		/// <summary>
		/// Pads with 4-byte NOPs: 12 bytes gives 3 and 0 gives none. A negative size emits a single
		/// NOP. Sizes that are not a multiple of 4 trip the assert and are rounded down.
		/// </summary>
		public void CodeNops(int nSizeBytes)
		{
			if (nSizeBytes < 0)
			{
				AppendInstruction(TRICORE_NOP);
				return;
			}

			Debug.Assert(nSizeBytes % 4 == 0);
			int nNops = nSizeBytes / 4;

			for (int i = 0; i < nNops; i++)
			{
				AppendInstruction(TRICORE_NOP);
			}
		}

		public int GetExternalInputSize(int iIndexInput, IVariable varInput)
		{
			return -1;
		}

		public bool FPUSupport { get { return FPU; } }

		/// <summary>
		/// Reports an atomic access call as needed for every type and for both reads and writes.
		/// </summary>
		public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
		{
			return true;
		}

		public bool SupportSetNextStatement { get { return false; } }

		public int FloatingGPRegister { get { return -1; } }
	}
}
