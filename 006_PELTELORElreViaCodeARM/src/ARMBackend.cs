/*
 * Emits ARM machine words for a code generator: 64-bit loads, conditional branches, FPU
 * arithmetic, compares, loads, stores, multi-register push/pop, and moves between core and FPU
 * registers. Each method starts from MakeEmptyInstruction with a condition code, sets fields with
 * InsertBits, BitHelper, SetPrecision, SetPQRS and SetFPUReg, then either appends the word or
 * returns it for the caller to append. bFPU gates every FPU path, and the FPU compare paths copy
 * the FPU flags to the core flags before any conditional instruction reads them.
 */
using System;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CodeARM
{
	public partial class ARM : IRiscBackEnd13
	{
		/// <summary>
		/// Loads a 64-bit value into RegDest and its PartnerReg with a single multi-register load.
		/// Base, index and offset are first folded into one address held in RegDest. The partner
		/// register is used as scratch for the offset constant. Both registers are overwritten by
		/// the load, so neither may carry an input that is still needed.
		/// </summary>
		private void CodeLoadLType(TypeClass tc, IRegister RegBasePrm, IRegister RegIndexPrm, int nOffset, IRegister RegDest)
		{
			Assert(Adapter.IsLType(tc), "64 bit type expected");
			IRegister RegBase = RegBasePrm;
			IRegister RegIndex = RegIndexPrm;

			// When an index is present, base plus index is computed into RegDest, which then
			// becomes the base for the rest of the method.
			if (RegIndex != null)
			{
				CodeOperator(Operator.Add, TypeClass.DInt, RegBase, RegIndex, ref RegDest);
				RegBase = RegDest;
			}

			// The offset is loaded as a constant into the partner register and added to the
			// current base. For example, base r1, no index, offset 8 and RegDest r4/r5 give r5 =
			// 8, then r4 = r1 + r5.
			if (nOffset != 0)
			{
				CodeLoadConstant((uint)nOffset, RegDest.PartnerReg, false, -1);

				CodeOperator(Operator.Add, TypeClass.DInt, RegBase, RegDest.PartnerReg, ref RegDest);
				RegBase = RegDest;
			}

			uint ins = MakeEmptyInstruction(SA_COP_AL);
			ins = InsertBits(ins, 0x089, 20, 8);
			ins = InsertBits(ins, RegBase.Num, 16, 4);
			// Builds the register-list bitmask from one bit per destination register. For example,
			// r4 and r5 give (1<<4)|(1<<5) = 0x30, which goes into the low 16 bits.
			uint uiRlist = (1u << (int)RegDest.Num) | (1u << (int)RegDest.PartnerReg.Num);
			ins = InsertBits(ins, uiRlist, 0, 16);
			AppendInstruction(ins);
		}

		/// <summary>
		/// Emits a conditional branch to stLabel. The condition is chosen from the comparison
		/// operator and from whether the operands are signed.
		/// </summary>
		private void CodeJump(Operator opCondition, TypeClass tcOperands, string stLabel)
		{
			// m_globaldatainfo is invalidated before the branch is emitted.
			m_globaldatainfo.Invalidate();
			byte bCOP = 0;

			switch (opCondition)
			{
				case Operator.Equal:
					// zero flag set
				case Operator.AssignedEqual:
					// zero flag set
					bCOP = SA_COP_EQ;
					break;
				case Operator.Unequal:
					// zero flag clear
				case Operator.AssignedUnequal:
					// zero flag clear
					bCOP = SA_COP_NE;
					break;
				case Operator.Greater:
					// (carry  set && zero  clear) 
				case Operator.AssignedGreater:
					//(signed: greater than) (unsigned: higher)
					if (!Adapter.IsSigned(tcOperands))
					{
						bCOP = SA_COP_HI;
					}
					else
					{
						bCOP = SA_COP_GT;
					}
					break;
				case Operator.GreaterEqual:
					// carry set
				case Operator.AssignedGreaterEqual:
					//(signed: greater or equal) (unsigned: higher or same)
					if (!Adapter.IsSigned(tcOperands))
					{
						bCOP = SA_COP_HS;
					}
					else
					{
						bCOP = SA_COP_GE;
					}
					break;
				case Operator.Less:
					// carry clear
				case Operator.AssignedLess:
					//(signed: less than) (unsigned: lower)
					if (!Adapter.IsSigned(tcOperands))
					{
						bCOP = SA_COP_LO;
					}
					else
					{
						bCOP = SA_COP_LT;
					}
					break;
				case Operator.LessEqual:
					// (carry  clear  ||  zero  set)
				case Operator.AssignedLessEqual:
					//(signed: less or equal) (unsigned: lower or same)
					if (!Adapter.IsSigned(tcOperands))
					{
						bCOP = SA_COP_LS;
					}
					else
					{
						bCOP = SA_COP_LE;
					}
					break;
				default:
					// For an unknown operator, the assert fires and bCOP stays 0; that value is
					// still passed on as the branch condition.
					Assert(false, "Unknown operator");
					break;
			}
			uint inst = MakeEmptyInstruction(bCOP);
			inst |= 0x0A000000;

			AppendBranchInstruction(inst, true);
			// Records a use of the label right after the branch word is appended.
			m_code.UseLabel(stLabel);
			// A NOP follows the branch only when bVersionGreaterEqualV3300 is false.
			if (!bVersionGreaterEqualV3300)
				AppendInstruction(NopCode);
		}

		/// <summary>
		/// Reports whether values of a REAL type are handled by the FPU. Non-real types assert and
		/// return false, and no FPU returns false. A double FPU accepts both types. A single FPU
		/// rejects LReal but accepts Real. Any other FPUType value falls through to true.
		/// </summary>
		public bool bFPU(TypeClass tc)
		{
			if (!Adapter.IsReal(tc))
			{
				Assert(false, "No REAL type");
				return false;
			}

			if (_FPUType == FPUType.None)
			{
				return false;
			}
			else if (_FPUType == FPUType.Double)
			{
				return true;
			}
			else if (_FPUType == FPUType.Single && tc == TypeClass.LReal)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The offset must be a multiple of 4 and is measured in words. It fits when the word count
		/// lies in -255..255. For example, 1020 gives 255 and fits, while 1024 gives 256 and does
		/// not.
		/// </summary>
		bool FitsInFPUOffset(int nOffset)
		{
			Assert(nOffset % 4 == 0, "Unaligned FPU offset");
			nOffset /= 4;

			if (nOffset < -255 || nOffset > 255)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds, but does not append, an FPU multi-register transfer of uiCount registers
		/// starting at uiFirstFPUReg, addressed through RegBase. It always uses Real precision.
		/// </summary>
		uint GetPushPopFPURegs(bool bPush, IRegister RegBase, uint uiFirstFPUReg, uint uiCount)
		{
			Assert(RegBase.Type == RegisterType.GPReg,  "Wrong register type");
			Assert(bFPU(TypeClass.Real), "FPU type not supported");

			uint ins = MakeEmptyInstruction(SA_COP_AL);
			SetPrecision(ref ins, TypeClass.Real);
			BitHelper.SetBits(ref ins, 25, 3, 6);
			if (bPush)
			{
				BitHelper.SetBit(ref ins, 20, false);
				BitHelper.SetBit(ref ins, 24, true);
				BitHelper.SetBit(ref ins, 23, false);
				BitHelper.SetBit(ref ins, 21, true);
				// The push grows the tracked code-generation stack by uiCount*4 bytes, and the pop
				// below shrinks it by the same amount. Push and pop calls must be paired with
				// equal counts to keep this tracking balanced.
				RecordCodegenStack((int)uiCount*4);
			}
			else
			{
				BitHelper.SetBit(ref ins, 20, true);
				BitHelper.SetBit(ref ins, 24, false);
				BitHelper.SetBit(ref ins, 23, true);
				BitHelper.SetBit(ref ins, 21, true);
				RecordCodegenStack(-((int)uiCount*4));
			}

			// The register count occupies 8 bits, so values above 255 do not fit this field.
			BitHelper.SetBits(ref ins, 0, 8, uiCount);
			BitHelper.SetBits(ref ins, 16, 4, RegBase.Num);

			SetFPUReg(ref ins, uiFirstFPUReg, TypeClass.Real, FPURegister.Fd);

			return ins;
		}



		/// <summary>
		/// Builds, but does not append, a single FPU load or store at RegBase plus nOffset; bLoad
		/// selects the direction. The offset must pass FitsInFPUOffset.
		/// </summary>
		uint GetFPULoadStore(bool bLoad, TypeClass tc, IRegister RegBase, int nOffset, IRegister RegFPU)
		{
			Assert(RegBase.Type == RegisterType.GPReg,  "Wrong register type");
			Assert(RegFPU.Type == RegisterType.FPUReg,  "Wrong register type");

			Assert(bFPU(tc), "FPU type not supported");
			Assert(FitsInFPUOffset(nOffset), "FPU Offset too big");

			uint ins = MakeEmptyInstruction(SA_COP_AL);
			BitHelper.SetBits(ref ins, 25, 3, 6);

			SetPrecision(ref ins, tc);

			BitHelper.SetBit(ref ins, 20, bLoad);
			BitHelper.SetBit(ref ins, 24, true);
			BitHelper.SetBit(ref ins, 21, false);

			// The sign goes into bit 23 and the magnitude is stored in words. For example, -8
			// clears bit 23 and stores 2.
			if (nOffset >= 0)
			{
				BitHelper.SetBit(ref ins, 23, true);
			}
			else
			{
				BitHelper.SetBit(ref ins, 23, false);
				nOffset *= -1;

			}

			BitHelper.SetBits(ref ins, 0, 8, (uint)(nOffset/4));
			BitHelper.SetBits(ref ins, 16, 4, RegBase.Num);

			SetFPUReg(ref ins, RegFPU, tc, FPURegister.Fd);

			return ins;

		}

		/// <summary>
		/// Emits an FPU operation. Arithmetic operators take Reg1 and Reg2 into RegDest. Sqrt and
		/// Abs read only Reg1. Comparisons set flags and optionally materialise a 0/1 result. Min
		/// and Max select between Reg1 and Reg2.
		/// </summary>
		void CodeFPUOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, IRegister RegDest)
		{
			Assert(Reg1.Type == RegisterType.FPUReg, "Wrong register type");

			if (Reg2 != null)
			{
				Assert(Reg2.Type == RegisterType.FPUReg, "Wrong register type");
			}

			Assert(bFPU(tc), "FPU type not supported");

			uint ins = MakeEmptyInstruction(SA_COP_AL);
			BitHelper.SetBits(ref ins, 24, 4, 14);

			switch (op)
			{
				case Operator.Add:
				case Operator.Minus:
				case Operator.Multiplication:
				case Operator.Divide:
				case Operator.AssignedAdd:
				case Operator.AssignedMinus:
				case Operator.AssignedMultiplication:
				case Operator.AssignedDivide:
					SetPrecision(ref ins, tc);
					SetFPUReg(ref ins, RegDest, tc, FPURegister.Fd);
					SetFPUReg(ref ins, Reg1, tc, FPURegister.Fn);
					// Reg2 is encoded without a null check here, so binary arithmetic needs a
					// non-null Reg2 even though the entry check allows null.
					SetFPUReg(ref ins, Reg2, tc, FPURegister.Fm);

					switch(op)
					{
						case Operator.Add:
						case Operator.AssignedAdd:
							SetPQRS(ref ins, 6);
							break;
						case Operator.Minus:
						case Operator.AssignedMinus:
							SetPQRS(ref ins, 7);
							break;
						case Operator.Multiplication:
						case Operator.AssignedMultiplication:
							SetPQRS(ref ins, 4);
							break;
						case Operator.Divide:
						case Operator.AssignedDivide:
							SetPQRS(ref ins, 8);
							break;
						default:
							Assert(false, "Invalid FPU operation");
							break;
					}
					AppendInstruction(ins);
					return;



				case Operator.Sqrt:
					SetPrecision(ref ins, tc);
					SetPQRS(ref ins, 15);
					BitHelper.SetBit(ref ins, 7, true);

					// Sqrt and Abs share the same encoding and differ only in the value 1 or 0
					// written at bit 16.
					BitHelper.SetBits(ref ins, 16, 4, 1);
					SetFPUReg(ref ins, RegDest, tc, FPURegister.Fd);
					SetFPUReg(ref ins, Reg1, tc, FPURegister.Fm);
					AppendInstruction(ins);
					return;

				case Operator.Abs:
					SetPrecision(ref ins, tc);
					SetPQRS(ref ins, 15);
					BitHelper.SetBit(ref ins, 7, true);

					BitHelper.SetBits(ref ins, 16, 4, 0);
					SetFPUReg(ref ins, RegDest, tc, FPURegister.Fd);
					SetFPUReg(ref ins, Reg1, tc, FPURegister.Fm);
					AppendInstruction(ins);
					return;

				case Operator.Min:
				case Operator.AssignedEqual:
				case Operator.AssignedGreater:
				case Operator.AssignedGreaterEqual:
				case Operator.AssignedLess:
				case Operator.AssignedLessEqual:
				case Operator.AssignedUnequal:
				case Operator.Less:
				case Operator.Equal:
				case Operator.Max:
				case Operator.Greater:
				case Operator.GreaterEqual:
				case Operator.LessEqual:
				case Operator.Unequal:
					SetPrecision(ref ins, tc);
					SetPQRS(ref ins, 15);
					BitHelper.SetBit(ref ins, 7, false);
					BitHelper.SetBits(ref ins, 16, 4, 4); //Compare
					SetFPUReg(ref ins, Reg1, tc, FPURegister.Fd);
					SetFPUReg(ref ins, Reg2, tc, FPURegister.Fm);
					AppendInstruction(ins);

					//Transfer NZCV flags from ARMs FPU to APSR
					ins = MakeEmptyInstruction(SA_COP_AL);
					BitHelper.SetBits(ref ins, 8, 20, 0xEF1FA);
					BitHelper.SetBit(ref ins, 4, true);
					AppendInstruction(ins);

					byte ECOP = 0;
					byte NotECOP = 0;

					switch (op)
					{
						case Operator.AssignedEqual:
						case Operator.Equal:
							ECOP = SA_COP_EQ;
							NotECOP = SA_COP_NE;
							break;
						case Operator.AssignedUnequal:
						case Operator.Unequal:
							ECOP = SA_COP_NE;
							NotECOP = SA_COP_EQ;
							break;
						case Operator.Max:
						case Operator.Greater:
						case Operator.AssignedGreater:
							ECOP = SA_COP_GT;
							NotECOP = SA_COP_LE;
							break;
						case Operator.GreaterEqual:
						case Operator.AssignedGreaterEqual:
							ECOP = SA_COP_GE;
							NotECOP = SA_COP_LT;
							break;
						case Operator.Less:
						case Operator.Min:
						case Operator.AssignedLess:
							ECOP = SA_COP_LT;
							NotECOP = SA_COP_GE;
							break;
						case Operator.LessEqual:
						case Operator.AssignedLessEqual:
							ECOP = SA_COP_LE;
							NotECOP = SA_COP_GT;
							break;
						default:
							break;
					}

					// For Min and Max the compare chooses between two conditional moves. For Max,
					// if Reg1 > Reg2 under GT, Reg1 is moved into RegDest; otherwise, under LE,
					// Reg2 is moved. Exactly one of the two moves executes.
					if (op == Operator.Max || op == Operator.Min)
					{
						CodeMove(ECOP, Reg1, RegDest);
						CodeMove(NotECOP, Reg2, RegDest);
						return;
					}

					// Writes 1 into RegDest under the true condition and 0 under its inverse, so
					// exactly one of the two moves writes. With no RegDest, only the flags are
					// left, presumably for a following conditional jump.
					if (RegDest != null)
					{
						uint MoveECOP = MakeEmptyInstruction(ECOP);
						uint Dest = RegDest.Num << 12;
						uint pq = 0x03A00001;
						AppendInstruction(MoveECOP | Dest | pq);

						uint MoveNotECOP = MakeEmptyInstruction(NotECOP);
						pq = 0x03A00000;
						AppendInstruction(MoveNotECOP | Dest | pq);
					}
					break;
				default:
					Assert(false, "Invalid FPU operation");
					return;
			}
		}

		/// <summary>
		/// Handles an FPU operation whose other operand is a constant, but only when that constant
		/// is zero and the operator is a comparison. It returns true when it emitted code and false
		/// otherwise, leaving the caller to emit the general form.
		/// </summary>
		public bool CodeFPUOperatorConst(Operator op, TypeClass tc, IRegister Reg1, Int64Union union, IRegister RegDest, bool bOp1IsConst)
		{

			Assert(Adapter.IsReal(tc), "Real expected");
			Assert(Reg1.Type == RegisterType.FPUReg, "Wrong register type");
			Assert(bFPU(tc), "FPU type not supported");
			
			// Real reads the float view of the union and LReal the double view. Any nonzero value
			// is rejected before anything is emitted.
			if (tc == TypeClass.Real)
			{
				if (union.m_float != 0)
				{
					return false;
				}
			}
			else
			{
				if (union.m_double != 0)
				{
					return false;
				}		
			}

			switch (op)
			{
				case Operator.AssignedEqual:
				case Operator.Equal:
				case Operator.AssignedGreater:
				case Operator.Greater:
				case Operator.AssignedGreaterEqual:
				case Operator.GreaterEqual:
				case Operator.AssignedLess:
				case Operator.Less:
				case Operator.AssignedLessEqual:
				case Operator.LessEqual:
				case Operator.AssignedUnequal:
				case Operator.Unequal:
					{
						// Compares Reg1 with zero, so no second FPU register is encoded.
						uint ARMstatement = MakeEmptyInstruction(SA_COP_AL);
						BitHelper.SetBits(ref ARMstatement, 23, 5, 0x1D);
						BitHelper.SetBits(ref ARMstatement, 16, 6, 0x35);
						SetFPUReg(ref ARMstatement, Reg1, tc, FPURegister.Fd);
						SetPrecision(ref ARMstatement, tc);
						BitHelper.SetBits(ref ARMstatement, 4, 4, 0x4); //Compare
						AppendInstruction(ARMstatement);

						//Transfer NZCV flags from ARMs FPU to APSR
						ARMstatement = MakeEmptyInstruction(SA_COP_AL);
						BitHelper.SetBits(ref ARMstatement, 8, 20, 0xEF1FA);
						BitHelper.SetBit(ref ARMstatement, 4, true);
						AppendInstruction(ARMstatement);

						byte ECOP = 0;
						byte NotECOP = 0;

						switch (op)
						{
							case Operator.AssignedEqual:
							case Operator.Equal:
								ECOP = SA_COP_EQ;
								NotECOP = SA_COP_NE;
								break;
							case Operator.AssignedUnequal:
							case Operator.Unequal:
								ECOP = SA_COP_NE;
								NotECOP = SA_COP_EQ;
								break;
							case Operator.Greater:
							case Operator.AssignedGreater:
								// When the constant is the first operand, the condition is
								// mirrored because 0 > x is the same as x < 0. Greater therefore
								// becomes LT, with GE as its inverse.
								ECOP = bOp1IsConst ? SA_COP_LT : SA_COP_GT;
								NotECOP = bOp1IsConst ? SA_COP_GE : SA_COP_LE;
								break;
							case Operator.AssignedGreaterEqual:
							case Operator.GreaterEqual:
								ECOP = bOp1IsConst ? SA_COP_LE : SA_COP_GE;
								NotECOP = bOp1IsConst ? SA_COP_GT : SA_COP_LT;
								break;
							case Operator.Less:
							case Operator.AssignedLess:
								ECOP = bOp1IsConst ? SA_COP_GT : SA_COP_LT;
								NotECOP = bOp1IsConst ? SA_COP_LE : SA_COP_GE;
								break;
							case Operator.LessEqual:
							case Operator.AssignedLessEqual:
								ECOP = bOp1IsConst ? SA_COP_GE : SA_COP_LE;
								NotECOP = bOp1IsConst ? SA_COP_LT : SA_COP_GT;
								break;
						}
						if (RegDest != null)
						{
							uint MoveECOP = MakeEmptyInstruction(ECOP);
							uint Dest = RegDest.Num << 12;
							uint pq = 0x03A00001;
							AppendInstruction(MoveECOP | Dest | pq);

							uint MoveNotECOP = MakeEmptyInstruction(NotECOP);
							pq = 0x03A00000;
							AppendInstruction(MoveNotECOP | Dest | pq);
						}
						return true;
					}

				default:
					break;
			}

			return false;
		}


		
		/// <summary>
		/// Copies a core register into an FPU register in single-register form (bit 20 clear).
		/// </summary>
		void CodeMoveGPRToFPU(IRegister RegGPRSrc, IRegister RegFPUDest)
		{
			Assert(RegGPRSrc.Type == RegisterType.GPReg, "GPR register expected");
			Assert(RegFPUDest.Type == RegisterType.FPUReg, "FPU register expected");
			uint ins = MakeEmptyInstruction(SA_COP_AL);
			SetPrecision(ref ins, TypeClass.Real);
			BitHelper.SetBits(ref ins, 24, 4, 14);
			BitHelper.SetBits(ref ins, 21, 3, 0);
			BitHelper.SetBit(ref ins, 20, false);
			// PartnerReg is cleared only while the FPU register field is encoded and is restored
			// afterwards, so the caller's register object keeps its pairing.
			IRegister FPUDestPartner = RegFPUDest.PartnerReg;
			RegFPUDest.PartnerReg = null;
			SetFPUReg(ref ins, RegFPUDest, TypeClass.Real, FPURegister.Fn);
			RegFPUDest.PartnerReg = FPUDestPartner;
			BitHelper.SetBits(ref ins, 12, 4, RegGPRSrc.Num);
			BitHelper.SetBits(ref ins, 4, 3, 1);
			AppendInstruction(ins);
		}


		
		/// <summary>
		/// Mirrors CodeMoveGPRToFPU with bit 20 set, copying the FPU register into the core
		/// register. The partner is handled the same way.
		/// </summary>
		void CodeMoveFPUToGPR(IRegister RegFPUSrc, IRegister RegGPRDest)
		{
			Assert(RegGPRDest.Type == RegisterType.GPReg, "GPR register expected");
			Assert(RegFPUSrc.Type == RegisterType.FPUReg, "FPU register expected");
			uint ins = MakeEmptyInstruction(SA_COP_AL);
			SetPrecision(ref ins, TypeClass.Real);
			BitHelper.SetBits(ref ins, 24, 4, 14);
			BitHelper.SetBits(ref ins, 21, 3, 0);
			BitHelper.SetBit(ref ins, 20, true);
			IRegister FPUSrcPartner = RegFPUSrc.PartnerReg;
			RegFPUSrc.PartnerReg = null;
			SetFPUReg(ref ins, RegFPUSrc, TypeClass.Real, FPURegister.Fn);
			RegFPUSrc.PartnerReg = FPUSrcPartner;
			BitHelper.SetBits(ref ins, 12, 4, RegGPRDest.Num);
			BitHelper.SetBits(ref ins, 4, 3, 1);
			AppendInstruction(ins);
		}
	}
}
