/*
 * Emits machine code for operators in two cases: floating-point operators run on the FPU, and
 * integer operators have one constant operand. FpuCodeOperator builds a 32-bit instruction word
 * from register fields and fixed opcode fields. It hands comparisons to the set-on-condition
 * helpers and builds Max and Min from a compare and branches. Abs goes to
 * FpuCodeOperatorOneIparam, which calls back into FpuCodeOperator for a multiply by -1.
 * CodeOperatorConst returns false for cases it does not emit, and rewrites Sub, Shr, and division
 * or multiplication by powers of two onto Add or Shl with changed immediates.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.IdentifierService; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.Core.RemoteDebuggingService; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.TargetBmpService; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.TargetSettings;
// using _3S.ElreVia.Debugger.DebuggerService; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Utilities;
using System.Resources;

namespace PELTELOR.ElreVia.CodeTriCore
{
	public partial class TriCore : ICodeRelocater, IRiscBackEndMisalignedAccess, IRiscBackEnd, IRiscBackEnd2, IRiscBackEnd3, IRiscBackEnd4, IRiscBackEnd5, IRiscBackEnd6, IRiscBackEnd7, IRiscBackEnd8, IRiscBackEnd9, IRiscBackEnd10, IRiscBackEnd11, IRiscBackEnd12
	{
		/// <summary>
		/// Returns true once code has been emitted, false for operators not in the switch;
		/// comparisons return the result of the helpers they call.
		/// </summary>
		private bool FpuCodeOperator(Operator op, TypeClass tc, IRegister RegOpA, IRegister RegOpB, ref IRegister RegDest)
		{
			// Generate code for operator with FPU

			Assert(FPU && Adapter.IsReal(tc), "operator is either not supported by the FPU or not of type 'REAL' (FpuCodeOperator)");

			if (op == Operator.Abs)
			{
				// Abs takes only one operand, so RegOpB is not used on this path.
				return FpuCodeOperatorOneIparam(op, tc, RegOpA, ref RegDest);
			}

			// pointers not allowed in fpu
			if (!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
			{
				// The error is recorded but code generation goes on, so an instruction is still
				// appended below.
				Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowedInFPU"));
			}

			// default 'REAL' operation
			uint uOp = 0x00010000;
			// The word starts with bit 16 set; SetOperandsInInstruction fills the register fields,
			// then each case sets its opcode fields on top.
			SetOperandsInInstruction(RegOpA, RegOpB, RegDest, ref uOp);

			switch (op)
			{
				case Operator.Add:
				case Operator.AddAssign:
					Set_op1(ref uOp, 0x6B);
					Set_op2_short(ref uOp, 0x02);
					// Add and Sub overwrite register fields after SetOperandsInInstruction, while
					// Mul and Div keep the fields exactly as it placed them.
					Set_rd(ref uOp, RegOpB);
					AppendInstruction(uOp);
					break;

				case Operator.Sub:
				case Operator.SubAssign:
					Set_op1(ref uOp, 0x6B);
					Set_op2_short(ref uOp, 0x03);
					// Sub puts RegOpB in the ra field and RegOpA in the rd field, so the two
					// operands are swapped against the layout that SetOperandsInInstruction set.
					Set_ra(ref uOp, RegOpB);
					Set_rd(ref uOp, RegOpA);
					AppendInstruction(uOp);
					break;

				case Operator.Mul:
				case Operator.MulAssign:
					Set_op1(ref uOp, 0x4B);
					Set_op2(ref uOp, 0x04);
					AppendInstruction(uOp);
					break;

				case Operator.Div:
				case Operator.DivAssign:
					// The trap check runs only when both flags are set, and it comes before the
					// divide so that RegOpB is tested before use; the last argument is true only
					// for R8.
					if (bVersionGreaterEqualV33140 && _bGenerateTrapForDivByZero)
					{
						CodeGenerateTrapForDivByZero(RegOpB, TRICORE_SWTRAP_FPU_DIVIDEBYZERO, tc == TypeClass.R8);
					}
					Set_op1(ref uOp, 0x4B);
					Set_op2(ref uOp, 0x05);
					AppendInstruction(uOp);
					break;

				case Operator.Equal:
				case Operator.Gt:
				case Operator.Lt:
				case Operator.LtEx:
				case Operator.GtEx:
				case Operator.EqualEx:
					return FpuCodeSetOnConditionRegister(op, RegOpA, RegOpB, ref RegDest);

				// NotEqual is Equal followed by "result < 1", which turns a 1 into 0 and a 0 into
				// 1, given that the compare yields 0 or 1.
				case Operator.NotEqual:
				case Operator.NotEqualEx:
					return FpuCodeSetOnConditionRegister(Operator.Equal, RegOpA, RegOpB, ref RegDest)
						&& CodeSetOnConditionImmediate(Operator.Lt, RegDest, 1, ref RegDest, bSigned: true);

				// GtEqual is built as not-Lt and LtEqual as not-Gt, with the same "< 1" inversion.
				case Operator.GtEqual:
				case Operator.GtEqualEx:
					return FpuCodeSetOnConditionRegister(Operator.Lt, RegOpA, RegOpB, ref RegDest)
						&& CodeSetOnConditionImmediate(Operator.Lt, RegDest, 1, ref RegDest, bSigned: true);

				case Operator.LtEqual:
				case Operator.LtEqualEx:
					return FpuCodeSetOnConditionRegister(Operator.Gt, RegOpA, RegOpB, ref RegDest)
						&& CodeSetOnConditionImmediate(Operator.Lt, RegDest, 1, ref RegDest, bSigned: true);

				// RegTemp holds A > B. When A is not the destination, a true flag branches to copy
				// A, and otherwise B is copied. When A is the destination, a true flag skips
				// straight to the end and A stays. Example: A=2, B=5 gives flag 0, so B moves into
				// RegDest.
				case Operator.Max:
					{
						string SMaxLabelReady = Adapter.MakeUniqueLabel("__MAX_LABEL_READY");
						string SMaxLabelFirst = Adapter.MakeUniqueLabel("__MAX_LABEL_TAKE_FIRST");

						// The flag is an integer value, so an I8 register is taken and freed after
						// the ready label.
						IRegister RegTemp = AllocateRegister(TypeClass.I8);
						FpuCodeSetOnConditionRegister(Operator.Gt, RegOpA, RegOpB, ref RegTemp);

						if (RegOpA != RegDest)
						{
							CodeJump(RegTemp, SMaxLabelFirst, false);
							if (RegOpB != RegDest)
							{
								CodeMove(RegOpB, RegDest);
							}
							CodeJump(SMaxLabelReady);
							DefineLabel(SMaxLabelFirst);
							CodeMove(RegOpA, RegDest);
						}
						else
						{
							CodeJump(RegTemp, SMaxLabelReady, false);
							if (RegOpB != RegDest)
							{
								CodeMove(RegOpB, RegDest);
							}
						}

						DefineLabel(SMaxLabelReady);
						FreeRegister(RegTemp);
						break;
					}

				// Mirrors Max, with Lt as the compare, so a true flag keeps A.
				case Operator.Min:
					{
						string SMinLabelReady = Adapter.MakeUniqueLabel("__MIN_LABEL_READY");
						string SMinLabelFirst = Adapter.MakeUniqueLabel("__MIN_LABEL_TAKE_FIRST");

						IRegister RegTemp = AllocateRegister(TypeClass.I8);
						FpuCodeSetOnConditionRegister(Operator.Lt, RegOpA, RegOpB, ref RegTemp);

						if (RegOpA != RegDest)
						{
							CodeJump(RegTemp, SMinLabelFirst, false);
							if (RegOpB != RegDest)
							{
								CodeMove(RegOpB, RegDest);
							}
							CodeJump(SMinLabelReady);
							DefineLabel(SMinLabelFirst);
							CodeMove(RegOpA, RegDest);
						}
						else
						{
							CodeJump(RegTemp, SMinLabelReady, false);
							if (RegOpB != RegDest)
							{
								CodeMove(RegOpB, RegDest);
							}
						}

						DefineLabel(SMinLabelReady);
						FreeRegister(RegTemp);
						break;
					}

				default:
					return false;
			} // switch

			return true;
		}

		/// <summary>
		/// Handles only Abs and returns false for any other operator.
		/// </summary>
		private bool FpuCodeOperatorOneIparam(Operator op, TypeClass tc, IRegister RegOpA, ref IRegister RegDest)
		{
			// Generate code for operator with one input parameter using FPU

			Assert(FPU && Adapter.IsReal(tc), "operator is either not supported by the FPU or not of type 'REAL' (CodeOperatorFPU)");

			// pointers not allowed in fpu
			if (!IsDataRegister(RegOpA) || !IsDataRegister(RegDest))
			{
				Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowedInFPU"));
			}

			if (op == Operator.Abs)
			{
				string SAbsLabelReady = Adapter.MakeUniqueLabel("__ABS_LABEL_READY");

				IRegister RegTemp = AllocateRegister(TypeClass.I8);
				// RegTemp is loaded with 0 and then overwritten with the flag A < 0, so one
				// register serves both as the zero operand and as the result.
				FpuCodeMoveImmediate(0, RegTemp, bSigned: false);
				FpuCodeSetOnConditionRegister(Operator.Lt, RegOpA, RegTemp, ref RegTemp);

				if (RegOpA == RegDest)
				{
					// The flag test is the reverse of the one used in Max and Min, so the multiply
					// is skipped when A is not below zero and A is left in place.
					CodeJump(RegTemp, SAbsLabelReady, true);
					FpuCodeMoveImmediate(-1, RegTemp, bSigned: true); // 0xffffffff = -1
					FpuCodeOperator(Operator.Mul, tc, RegOpA, RegTemp, ref RegDest);
				}
				else
				{
					// A second label is needed here because a non-negative A must still be copied
					// into the separate destination.
					string SAbsLabelPositiv = Adapter.MakeUniqueLabel("__ABS_LABEL_POSITIV");

					CodeJump(RegTemp, SAbsLabelPositiv, true);
					FpuCodeMoveImmediate(-1, RegTemp, bSigned: true); // 0xffffffff = -1
					FpuCodeOperator(Operator.Mul, tc, RegOpA, RegTemp, ref RegDest);
					CodeJump(SAbsLabelReady);

					DefineLabel(SAbsLabelPositiv);
					CodeMove(RegOpA, RegDest);
				}

				DefineLabel(SAbsLabelReady);
				FreeRegister(RegTemp);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Emits immediate-form code for integer operators and returns false for combinations it
		/// does not handle; division by a constant zero returns true without emitting code.
		/// </summary>
		public bool CodeOperatorConst(Operator op, TypeClass tc, IRegister RegOpA, long lImmediate, ref IRegister RegDest, bool bOp1IsConst)
		{
			// The union splits the 64-bit immediate into halves: index 0 is the low word used as
			// the 32-bit operand, and index 1 is the high word.
			Int64Union unionImmediate = new Int64Union { m_long = lImmediate };
			// A constant first operand only works for commutative operators: 5 - x cannot be
			// emitted as x - 5.
			if (bOp1IsConst && !Adapter.IsCommutative(op))
			{
				return false;
			}

			if (!Adapter.IsScalar(tc) || Adapter.IsReal(tc))
			{
				return false;
			}

			bool bIsLongOp = Adapter.IsLType(tc);
			// For 32-bit types the high word must be a sign extension. -3 has 0xffffffff there and
			// passes, while 0x100000000 has 1 and gets an error, yet the low word is still used.
			if (!bIsLongOp && unionImmediate.m_uint1 != 0 && unionImmediate.m_uint1 != 0xffffffff)
			{
				Adapter.AddError(UserErrorMessages.LoadString("OpConstant2Big"));
			}

			uint uOp = 0;
			switch (op)
			{
				case Operator.Add:
				case Operator.AddAssign:
					if (bIsLongOp)
					{
						return false;
					}

					return CodeAddImmediate(RegOpA, unionImmediate.m_int0, RegDest);

				case Operator.Sub:
				case Operator.SubAssign:
					if (bIsLongOp)
					{
						return false;
					}

					// x - 5 becomes x + (-5) on the low word.
					return CodeAddImmediate(RegOpA, -1 * unionImmediate.m_int0, RegDest);

				case Operator.Shl:
					if (bIsLongOp)
					{
						return false;
					}

					return CodeBoolOpImmediate(op, RegOpA, unionImmediate.m_int0, RegDest, bLogical: true);

				case Operator.Shr:
					if (bIsLongOp)
					{
						return false;
					}

					if (Adapter.IsSigned(tc))
					{
						// Shr is emitted as Shl with a negated count, so x >> 3 shifts by -3;
						// signed types get the arithmetic form and unsigned types the logical
						// form.
						return CodeBoolOpImmediate(Operator.Shl, RegOpA, -1 * unionImmediate.m_int0, RegDest, bLogical: false);
					}
					else
					{
						return CodeBoolOpImmediate(Operator.Shl, RegOpA, -1 * unionImmediate.m_int0, RegDest, bLogical: true);
					}

				case Operator.Div:
				case Operator.DivAssign:
					// An error is recorded and true is returned, so no code is emitted for this
					// operator.
					if (lImmediate == 0)
					{
						Adapter.AddError(UserErrorMessages.LoadString("DivisionByZero"));
						return true;
					}

					if (bIsLongOp || lImmediate < 0)
					{
						return false;
					}

					// Dividing by 1 becomes a plain move, or nothing at all when source and
					// destination are the same register.
					if (bVersionGreaterEqualV3530 && lImmediate == 1)
					{
						// <op> mov_d instead of div_u
						if (RegOpA != RegDest)
						{
							CodeMove(RegOpA, RegDest);
						}
						return true;
					}

					long lld = 0;
					// Only unsigned types use this path: an arithmetic shift of a negative value
					// rounds down (-7 >> 1 = -4), while division gives -3.
					if (!Adapter.IsSigned(tc) && IsResolvableByShift(lImmediate, ref lld))
					{
						// power of 2 optimization
						IRegister RegTempDest = RegDest;
						IRegister RegTempOp1 = RegOpA;
						Change1stOperandAndDestToDRegs(RegOpA, RegDest, ref RegTempOp1, ref RegTempDest);

						// The recursive Shr call in turn becomes Shl with a negative count; x / 8
						// becomes a right shift by the count in lld.
						bool bResult = CodeOperatorConst(Operator.Shr, tc, RegTempOp1, lld, ref RegTempDest, bOp1IsConst);
						if (bResult)
						{
							// RegDest is passed by ref and may be replaced by the data-register
							// temporary; on failure the temporaries are released without moving
							// anything.
							CleanUp1stDRegOperandAndChangeToNewDest(RegOpA, ref RegDest, RegTempOp1, RegTempDest);
						}
						else
						{
							CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegTempOp1, RegTempDest, NO_MOVE);
						}
						return bResult;
					}

					return false;

				case Operator.Mul:
				case Operator.MulAssign:
					{
						if (bIsLongOp)
						{
							return false;
						}

						if (bVersionGreaterEqualV3530)
						{
							// special optimization possible for some immediate values
							if (lImmediate == 0)
							{
								// mov_d with zero is smaller
								CodeMoveImmediate(0, RegDest, bSigned: false);
								return true;
							}
							else if (lImmediate == 1)
							{
								// mov_d is smaller
								if (RegOpA != RegDest)
								{
									CodeMove(RegOpA, RegDest);
								}
								return true;
							}

							// A power-of-two multiplier becomes a left shift by the count that
							// IsResolvableByShift returns.
							long lNewImmediate = 0;
							if (IsResolvableByShift(lImmediate, ref lNewImmediate))
							{
								// power of 2 optimization
								return CodeOperatorConst(Operator.Shl, tc, RegOpA, lNewImmediate, ref RegDest, bOp1IsConst);
							}
						}

						IRegister RegTempDest = RegDest;
						IRegister RegTempOp1 = RegOpA;
						// From this version on, the operands are moved into data registers; older
						// versions instead reject pointer registers with an error.
						if (bVersionGreaterEqualV3520)
						{
							// only dx allowed; create 'pseudo'-move to dx
							Change1stOperandAndDestToDRegs(RegOpA, RegDest, ref RegTempOp1, ref RegTempDest);
						}
						else
						{
							if (!IsDataRegister(RegOpA) || !IsDataRegister(RegDest))
							{
								// ptr in data mismatch
								Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
								return false;
							}
						}

						uOp = 0;

						// immediate
						if (!Set_immediate9(ref uOp, unionImmediate.m_int0, true))
						{
							// When Set_immediate9 rejects the constant, the temporaries are
							// released with NO_MOVE and false is returned.
							CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegTempOp1, RegTempDest, NO_MOVE);
							return false;
						}

						// instruction
						Set_op1(ref uOp, 0x53);
						SetOperandsInInstruction(RegTempOp1, null, RegTempDest, ref uOp);
						Set_op2_wc9(ref uOp, 0x01);

						AppendInstruction(uOp);

						// MOVE_TO_ORGDEST copies the result out of the data-register temporary
						// back into the caller's destination.
						CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegTempOp1, RegTempDest, MOVE_TO_ORGDEST);
						return true;
					}

				case Operator.And:
				case Operator.Or:
				case Operator.Xor:
				case Operator.AndAssign:
				case Operator.OrAssign:
				case Operator.XorAssign:
					// The high word must be zero, so negative constants such as -1 (high word
					// 0xffffffff) are not handled here.
					if (unionImmediate.m_int1 != 0)
					{
						return false;
					}
					if (!CodeBoolOpImmediate(op, RegOpA, unionImmediate.m_int0, RegDest, true))
					{
						return false;
					}
					// For 64-bit types, the low word is done above and the partner registers get
					// the same operator with 0 through the shared ms_Int64Union. The assert checks
					// that the recursive call kept the high destination in the pair.
					if (bIsLongOp)
					{
						ms_Int64Union.m_ulong = 0;
						IRegister RegDestHigh = RegDest.PartnerReg;
						CodeOperatorConst(op, TypeClass.I4, RegOpA.PartnerReg, ms_Int64Union.m_long, ref RegDestHigh, bOp1IsConst);
						Assert(RegDestHigh == RegDest.PartnerReg, "register mismatch after call (CodeOperatorConst)");
					}
					return true;

				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.EqualEx:
				case Operator.NotEqualEx:
					if (bIsLongOp)
					{
						return false;
					}
					return CodeSetOnConditionImmediate(op, RegOpA, unionImmediate.m_int0, ref RegDest, true);

				case Operator.GtEqual:
				case Operator.Gt:
				case Operator.LtEqual:
				case Operator.Lt:
				case Operator.LtEx:
				case Operator.GtEx:
				case Operator.LtEqualEx:
				case Operator.GtEqualEx:
					if (bIsLongOp)
					{
						return false;
					}

					// Every ordered compare is reduced to Lt or GtEqual: x > c becomes x >= c+1,
					// and x <= c becomes x < c+1, so x <= 5 is emitted as x < 6.
					bool bNegateCmp = false;
					bool bNegateLogic = true;
					switch (op)
					{
						case Operator.Gt:
						case Operator.GtEx:
							bNegateCmp = true;
							bNegateLogic = false;
							break;

						case Operator.GtEqual:
						case Operator.GtEqualEx:
							bNegateLogic = false;
							break;

						case Operator.LtEqual:
						case Operator.LtEqualEx:
							bNegateCmp = true;
							break;
					}

					int iCompareValue = unionImmediate.m_int0;
					if (bNegateCmp)
					{
						++iCompareValue;
					}

					if (bNegateLogic)
					{ 
						// The signedness of tc chooses the signed or unsigned form of the compare,
						// since the same bit pattern orders differently in each.
						if (!Adapter.IsSigned(tc))
						{
							return CodeSetOnConditionImmediate(Operator.Lt, RegOpA, iCompareValue, ref RegDest, false);
						}
						else
						{
							return CodeSetOnConditionImmediate(Operator.Lt, RegOpA, iCompareValue, ref RegDest, true);
						}
					}
					else
					{
						if (!Adapter.IsSigned(tc))
						{
							return CodeSetOnConditionImmediate(Operator.GtEqual, RegOpA, iCompareValue, ref RegDest, false);
						}
						else
						{
							return CodeSetOnConditionImmediate(Operator.GtEqual, RegOpA, iCompareValue, ref RegDest, true);
						}
					}

				default:
					return false;
			} // switch
		}
	}
}
