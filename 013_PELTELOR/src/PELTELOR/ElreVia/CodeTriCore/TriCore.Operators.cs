/*
 * Emits TriCore machine code for one binary or unary operator on registers, as the CodeOperator
 * method of the TriCore back end. Real types go to the FPU path. All other operators start from
 * one 32-bit instruction word with ra, rb and rc already set. A switch then either finishes that
 * word with opcode fields or delegates to helper emitters and FrontEnd routines.
 * Operand/destination register-class mismatches are handled by temporaries when the
 * bVersionGreaterEqual flags allow and otherwise reported through Adapter.AddError. RegDest is
 * passed by ref because several cases hand back a different result register and free the one the
 * caller supplied.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using _3S.ElreVia.Core.LanguageModel;
// using Target = _3S.ElreVia.Core.Target; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.Target.OtvInfo; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Commands;
// using _3S.ElreVia.Core.WorkspaceInfo; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.Documents; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.DeviceComponent; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.Session; (not in the host stand-in; nothing of it is used)
// using PELTELOR.ElreVia.CodeTriCore.CodeGeneratorCmds; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core;
using _3S.ElreVia.Utilities;
// using _3S.ElreVia.FlashDatabaseAccess; (not in the host stand-in; nothing of it is used)


namespace PELTELOR.ElreVia.CodeTriCore
{
	#region BackEnd (CPU TriCore)

	/// <summary>
	/// code generation for the BackEnd (CPU) TriCore
	/// </summary>
	public partial class TriCore : IRiscBackEnd12
	{
		/// <summary>
		/// call code method and adapter method CodeOperator() with the correct parameters
		/// </summary>
		/// <param name="op">operator</param>
		/// <param name="tc">Type code</param>
		/// <param name="RegOpA">RegOpA</param>
		/// <param name="RegOpB">RegOpB</param>
		/// <param name="RegDest">Destination register</param>
		public void CodeOperator(Operator op, TypeClass tc, IRegister RegOpA, IRegister RegOpB, ref IRegister RegDest)
		{
			// Instruction word that the inline-encoded cases build up field by field and hand to
			// AppendInstruction.
			uint Instruction;
			#region float
			// Sel is kept out of the float path even for real types, so a real-typed Sel reaches
			// the Sel case below.
			if (op != Operator.Sel && Adapter.IsReal(tc))
			{
				// One error text covers both a missing FPU and an operator FpuCodeOperator reports
				// as unhandled.
				if (this.FPU)
				{
					if (false == FpuCodeOperator(op, tc, RegOpA, RegOpB, ref RegDest))
						Adapter.AddError(UserErrorMessages.LoadString("OperationNeedsFPU", Adapter.GetOperatorText(op)));
				}
				else
					Adapter.AddError(UserErrorMessages.LoadString("OperationNeedsFPU", Adapter.GetOperatorText(op)));
				// Real-typed operators never fall through to the integer encodings below.
				return;
			}
			#endregion    // float

			// Register slots are filled before the switch so cases that only need opcode fields
			// can emit directly; some cases overwrite these slots or reset the word.
			Instruction = 0;
			Set_ra(ref Instruction, RegOpA);
			// RegOpB is null for unary operators, so rb is then left at zero.
			if (null != RegOpB) Set_rb(ref Instruction, RegOpB);

			// Holds the caller's original destination when it is replaced by an address register;
			// it is freed on the exit paths instead of being used as the result.
			var regTempDest = null as IRegister;
			if (null != RegDest)
			{
				// Comparisons are excluded because their result is a truth value, not a pointer,
				// even for pointer-typed operands.
				if (TypeNeedsAddressRegister(tc) && !IsAddressRegister(RegDest) && !IsComparison(op))
				{
					// Under bVersionGreaterEqualV3211 a fresh pointer register becomes the result
					// and reaches the caller through the ref parameter.
					if (bVersionGreaterEqualV3211)
					{
						regTempDest = RegDest;
						RegDest = AllocateRegister(TypeClass.Pointer);
					}
					else
					{
						// Without bVersionGreaterEqualV3211 an address-register operand is reused
						// as the destination; if neither operand is one, RegDest stays as given.
						if (IsAddressRegister(RegOpA)) RegDest = RegOpA;
						else if (IsAddressRegister(RegOpB)) RegDest = RegOpB;
					}

				}
				Set_rc(ref Instruction, RegDest);

			}


			// Declared once at method scope because unbraced switch sections share one scope, so
			// these locals are reused across cases.
			IRegister TempDest;
			IRegister RegTempB;
			IRegister tempReg;
			IRegister RegTempA;
			IRegister RegDestTemp;
			bool bCreateTempDest;
			IRegister TempInOpA, TempInOpB, TempDestOp;
			string ZeroLab, ReadyLab;
			IRegister OpA, OpB;
			int Size;
			switch (op)
			{
				#region Add

				// Each of the four register-class combinations gets its own opcode pair; with
				// bVersionGreaterEqualV3520 a mismatched destination is replaced by a temporary of
				// the right class that is copied over after the add.
				case Operator.Add:
				case Operator.AddAssign:
					TempDest = null;
					// operate on 2 address registers
					if (IsAddressRegister(RegOpA) && IsAddressRegister(RegOpB))
					{
						// Address plus address gives an address result, so a data-register
						// destination needs the pointer temporary.
						if (!IsAddressRegister(RegDest))
						{
							if (!bVersionGreaterEqualV3520)
							{
								Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
								if (null != regTempDest) FreeRegister(regTempDest);
								return;
							}
							TempDest = AllocateRegister(TypeClass.Pointer);
							Set_rc(ref Instruction, TempDest);
						}
						// Opcode fields for the address-plus-address encoding.
						Set_op1(ref Instruction, 1);
						Set_op2(ref Instruction, 1);
					}
					// operate on 2 data registers
					else if (IsDataRegister(RegOpA) && IsDataRegister(RegOpB))
					{
						if (!IsDataRegister(RegDest))
						{
							if (!bVersionGreaterEqualV3520)
							{
								Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
								if (null != regTempDest) FreeRegister(regTempDest);
								return;
							}
							TempDest = AllocateRegister(TypeClass.DWord);
							Set_rc(ref Instruction, TempDest);
						}
						// Opcode fields for the data-plus-data encoding.
						Set_op1(ref Instruction, 11);
						Set_op2(ref Instruction, 0);
					}
					// data register + address register -> address register
					else if (IsDataRegister(RegOpA) && IsAddressRegister(RegOpB))
					{
						// Zero written into the 2-bit field at bit 16; both mixed data/address
						// cases use the same value.
						uint IntAdd = 0;

						if (!IsAddressRegister(RegDest))
						{
							if (!bVersionGreaterEqualV3520)
							{
								Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
								if (null != regTempDest) FreeRegister(regTempDest);
								return;
							}
							TempDest = AllocateRegister(TypeClass.Pointer);
							Set_rc(ref Instruction, TempDest);
						}

						Set_op1(ref Instruction, 1);
						Set_op2(ref Instruction, 96);

						BitHelper.SetBits(ref Instruction, 16, 2, IntAdd);
					}
					// address register + data register -> address register
					else if (IsAddressRegister(RegOpA) && IsDataRegister(RegOpB))
					{
						uint IntAdd = 0;

						if (!IsAddressRegister(RegDest))
						{
							if (!bVersionGreaterEqualV3520)
							{
								Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
								if (null != regTempDest) FreeRegister(regTempDest);
								return;
							}
							TempDest = AllocateRegister(TypeClass.Pointer);
							Set_rc(ref Instruction, TempDest);
						}
						//exchange b and a
						Set_ra(ref Instruction, RegOpB);
						// After the exchange the mixed address-plus-data case encodes exactly like
						// the data-plus-address case above: data register in ra, address register
						// in rb.
						Set_rb(ref Instruction, RegOpA);

						Set_op1(ref Instruction, 1);
						Set_op2(ref Instruction, 96);
						BitHelper.SetBits(ref Instruction, 16, 2, IntAdd);
					}

					// If no combination matched, the word is still appended with only the register
					// slots set before the switch.
					AppendInstruction(Instruction);

					// The result was computed in the right register class; CodeMove converts it
					// into the caller's destination.
					if (null != TempDest) //Copy TempDest to RegDest
					{
						CodeMove(TempDest, RegDest);
						FreeRegister(TempDest);
					}
					break;
				#endregion

				#region Sub

				case Operator.Sub:
				case Operator.SubAssign:
				{
					// regSubTempOp holds an operand moved across register classes; regSubTempDest
					// holds a result computed in a class other than RegDest's.
					IRegister regSubTempOp = null;
					IRegister regSubTempDest = null;
					// Set only when bVersionGreaterEqualV3400 is on and the difference of two
					// address registers lands in an address register.
					var bCreateRegisterPair = false;

					// operate on 2 address registers
					if (IsAddressRegister(RegOpA) && IsAddressRegister(RegOpB))
					{
						// Destination is a 'Data' register
						if (!IsAddressRegister(RegDest) && bVersionGreaterEqualV3520)
						{
							// Pointer temporary keeps both operands and the result in address
							// registers; it is copied into the data destination after the
							// instruction.
							regSubTempDest = AllocateRegister(TypeClass.Pointer);
							Set_rc(ref Instruction, regSubTempDest);
						}
						else if (IsAddressRegister(RegDest))
						{
							// The difference is later moved into a DInt register that replaces the
							// address destination.
							if (bVersionGreaterEqualV3400) bCreateRegisterPair = true;
						}
						else
						{
							// Reached only when the destination is not an address register and
							// bVersionGreaterEqualV3520 is off.
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
							if (null != regTempDest) FreeRegister(regTempDest);
							return;
						}
						Set_op1(ref Instruction, 1);
						Set_op2(ref Instruction, 2);
					}
						// operate on 2 data registers
					else if (IsDataRegister(RegOpA) && IsDataRegister(RegOpB))
					{
						// Same class rule as for Add: a non-data destination is reported unless
						// bVersionGreaterEqualV3520 is set.
						if (!IsDataRegister(RegDest))
						{
							if (!bVersionGreaterEqualV3520)
							{
								Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
								if (null != regTempDest) FreeRegister(regTempDest);
								return;
							}
							regSubTempDest = AllocateRegister(TypeClass.DWord);
							Set_rc(ref Instruction, regSubTempDest);
						}
						Set_op1(ref Instruction, 11);
						Set_op2(ref Instruction, 8);
					}
					// operate on an address and a data register
					else if (IsAddressRegister(RegOpA) && IsDataRegister(RegOpB))
					{
						if (IsAddressRegister(RegDest))
						{
							// The data operand is copied into a pointer temporary so the
							// address-register subtraction can be used with both operands in
							// address registers.
							regSubTempOp = AllocateRegister(TypeClass.Pointer);
							CodeMove(RegOpB, regSubTempOp);
							Set_rb(ref Instruction, regSubTempOp);
							Set_op1(ref Instruction, 1);
							Set_op2(ref Instruction, 2);
						}
						else
						{
							if (!bVersionGreaterEqualV3520)
							{
								Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
								if (null != regTempDest) FreeRegister(regTempDest);
								return;
							}
							// With a data destination the address operand is copied into a DWord
							// temporary instead, so the data-register subtraction is used.
							regSubTempOp = AllocateRegister(TypeClass.DWord);
							CodeMove(RegOpA, regSubTempOp);
							Set_ra(ref Instruction, regSubTempOp);
							Set_op1(ref Instruction, 11);
							Set_op2(ref Instruction, 8);
						}
					}
						// operate on a data and an address register
					else if (IsDataRegister(RegOpA) && IsAddressRegister(RegOpB))
					{
						// The data-minus-address order has no form without temporaries, so it is
						// supported only under bVersionGreaterEqualV3520.
						if (bVersionGreaterEqualV3520)
						{
							if (IsAddressRegister(RegDest))
							{
								regSubTempOp = AllocateRegister(TypeClass.Pointer);
								CodeMove(RegOpA, regSubTempOp);
								Set_ra(ref Instruction, regSubTempOp);
								Set_op1(ref Instruction, 1);
								Set_op2(ref Instruction, 2);
							}
							else
							{
								// Data result: the address operand B goes to a data temporary and
								// the data-register opcode pair is used.
								regSubTempOp = AllocateRegister(TypeClass.DWord);
								CodeMove(RegOpB, regSubTempOp);
								Set_rb(ref Instruction, regSubTempOp);
								Set_op1(ref Instruction, 11);
								Set_op2(ref Instruction, 8);
							}
						}
						else
						{
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
							if (null != regTempDest) FreeRegister(regTempDest);
							return;
						}
					}
					// Emitted once for every combination that did not return early.
					AppendInstruction(Instruction);

					// regTempDest is overwritten here with the address destination, so the final
					// FreeRegister at the end of the method releases that register while the
					// caller receives the DInt copy.
					if (bCreateRegisterPair)
					{
						regTempDest = RegDest;
						RegDest = AllocateRegister(TypeClass.DInt);
						CodeMove(regTempDest, RegDest);
					}

					// Copies a result computed in the other register class back into the caller's
					// destination before releasing the temporary.
					if (null != regSubTempDest)
					{
						CodeMove(regSubTempDest, RegDest);
						FreeRegister(regSubTempDest);
					}

					if (null != regSubTempOp) FreeRegister(regSubTempOp);
					break;
				}
				#endregion

				#region Mul

				case Operator.Mul:
				case Operator.MulAssign:
				{
					// Start out equal to the caller's registers; ChangeAllOperandsToDRegs may
					// replace them with data registers that CleanUpAllDRegOperands later releases.
					var RegMulA = RegOpA;
					var RegMulB = RegOpB;
					var RegMulDest = RegDest;
					IRegister regUnsignedResult = null;

					// Without bVersionGreaterEqualV3520 every operand and the destination must
					// already be data registers.
					if (bVersionGreaterEqualV3520)
					{
						ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref RegMulA, ref RegMulB, ref RegMulDest);
						this.SetOperandsInInstruction(RegMulA, RegMulB, RegMulDest, ref Instruction);
					}
					else if (!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
					{
						Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
						if (null != regTempDest) FreeRegister(regTempDest);
						return;
					}

					// The 12-bit field at bit 16 picks the multiply variant from signedness and
					// from whether the destination is a double register.
					Set_op1(ref Instruction, 115);
					if (Adapter.IsSigned(tc))
					{
						if (IsDoubleRegister(RegMulDest))
							BitHelper.SetBits(ref Instruction, 16, 12, 106);
						else
							BitHelper.SetBits(ref Instruction, 16, 12, 10);
					}
					else
					{
						// An unsigned multiply into a single register goes through an LInt
						// temporary; only the register copied by CodeMoveRegister reaches RegDest.
						if (!IsDoubleRegister(RegMulDest))
						{
							regUnsignedResult = AllocateRegister(TypeClass.LInt);
							Set_rc(ref Instruction, regUnsignedResult);
						}
						BitHelper.SetBits(ref Instruction, 16, 12, 104);
					}

					AppendInstruction(Instruction);

					// The result was already moved into RegDest, so cleanup runs with NO_MOVE to
					// avoid a second copy from RegMulDest.
					if (null != regUnsignedResult)
					{
						CodeMoveRegister(regUnsignedResult, RegDest, false);
						FreeRegister(regUnsignedResult);
						this.CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegMulA, RegMulB, RegMulDest, NO_MOVE);
					}
					else
						this.CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegMulA, RegMulB, RegMulDest, MOVE_TO_ORGDEST);
					break;
				}
				#endregion

				// Division is fully delegated; Modulo calls the same helper with the last argument
				// false.
				case Operator.Div:
				case Operator.DivAssign:
					CodeDivRegister(RegOpA, RegOpB, RegDest, tc, true);
					break;

				#region Or,Xor,And

				case Operator.Or:
				case Operator.And:
				case Operator.Xor:
				case Operator.OrAssign:
				case Operator.AndAssign:
				case Operator.XorAssign:
					// The low word is handled first; L types repeat the operation on the
					// PartnerReg halves, so all three registers must have partners.
					CodeBoolOpRegister(op, RegOpA, RegOpB, RegDest, true);
					if (Adapter.IsLType(tc))
						CodeBoolOpRegister(op, RegOpA.PartnerReg, RegOpB.PartnerReg, RegDest.PartnerReg, true);
					break;

				#endregion

				#region Comparison

				// Equality tests: an address-register destination is swapped for a DInt temporary
				// because the truth value is data.
				case Operator.Eq:
				case Operator.Ne:
				case Operator.NotEq:
				case Operator.NotNe:
					TempDest = RegDest;
					bCreateTempDest = false;
					if (IsAddressRegister(RegDest))
					{
						TempDest = AllocateRegister(TypeClass.DInt);
						bCreateTempDest = true;
					}
					if (Adapter.IsString(tc))
						FrontEnd.CodeStringCompare(op, tc, RegOpA, RegOpB, ref TempDest);
					else if (Adapter.IsLType(tc))
						FrontEnd.CodeLIntegerCompare(op, tc, RegOpA, RegOpB, ref TempDest);
					else
						CodeSetOnConditionRegister(op, RegOpA, RegOpB, TempDest, false);

					// The address register given as destination is freed and the DInt temporary
					// becomes the result returned through RegDest.
					if (bCreateTempDest) FreeRegister(RegDest);
					if (RegDest != TempDest)
						RegDest = TempDest;
					break;

				// Strings and L types go to FrontEnd helpers; everything else is rewritten as an
				// Lt or Ge test, swapping operands as needed.
				case Operator.Ge:
				case Operator.Gt:
				case Operator.Le:
				case Operator.Lt:
				case Operator.NotGe:
				case Operator.NotLe:
				case Operator.NotGt:
				case Operator.NotLt:
					TempDest = RegDest;
					bCreateTempDest = false;
					if (IsAddressRegister(RegDest))
					{
						TempDest = AllocateRegister(TypeClass.DInt);
						bCreateTempDest = true;
					}
					if (Adapter.IsString(tc))
						FrontEnd.CodeStringCompare(op, tc, RegOpA, RegOpB, ref TempDest);
					else if (Adapter.IsLType(tc))
						FrontEnd.CodeLIntegerCompare(op, tc, RegOpA, RegOpB, ref TempDest);
					else
					{
						//1st swap args , then test passes
						bool needSwap = false;
						//3rd negate result
						bool needNeg = true;

						// needNeg selects the Lt test and its absence the Ge test; no separate
						// negation is emitted. Example: a > b swaps to b < a, a <= b swaps to b >=
						// a, a >= b stays Ge, and Lt and NotGe fall to the default Lt(a, b).
						switch (op)
						{
							case Operator.Gt:
							case Operator.NotLe:
								needSwap = true;
								break;

							case Operator.Ge:
							case Operator.NotLt:
								needNeg = false;
								break;

							case Operator.Le:
							case Operator.NotGt:
								needSwap = true;
								needNeg = false;
								break;
						}

						TempInOpA = RegOpA;
						TempInOpB = RegOpB;
						if (needSwap)
						{
							TempInOpA = RegOpB;
							TempInOpB = RegOpA;
						}

						// The last argument of CodeSetOnConditionRegister is true exactly for
						// signed types.
						if (needNeg)
						{
							if (!Adapter.IsSigned(tc))
								CodeSetOnConditionRegister(Operator.Lt, TempInOpA, TempInOpB, TempDest, false);
							else
								CodeSetOnConditionRegister(Operator.Lt, TempInOpA, TempInOpB, TempDest, true);
						}
						else if (!Adapter.IsSigned(tc))
							CodeSetOnConditionRegister(Operator.Ge, TempInOpA, TempInOpB, TempDest, false);
						else
							CodeSetOnConditionRegister(Operator.Ge, TempInOpA, TempInOpB, TempDest, true);
					}
					if (bCreateTempDest) FreeRegister(RegDest);
					if (RegDest != TempDest)
						RegDest = TempDest;
					break;



				#endregion

				#region Not

				case Operator.Not:
					// For Bool and Bit, logical not is the test RegOpA < 1: 0 gives 1 and 1 gives
					// 0.
					if (tc == TypeClass.Bool || tc == TypeClass.Bit)
						CodeSetOnConditionImmediate(Operator.Lt, RegOpA, 1, ref RegDest, false);
					else
					{
						// The bitwise form can set bits above the type width; types under 32 bits
						// are cut back to their width, so a 1-byte type (8 < 32) is extracted
						// unsigned.
						CodeBoolOpImmediate(op, RegOpA, 0, RegDest, true);
						if (Adapter.GetTypeSize(tc) * 8 < 32)
							CodeExtractType(RegDest, tc, false);
					}
					break;

				#endregion

				#region Neg

				// Reads two words through the address in OpA at offsets 0 and 4, derives a value
				// from bit fields of each, updates them with RegOpB, and writes both words back.
				case Operator.Neg:
					TempInOpA = AllocateRegister(TypeClass.DInt);
					TempInOpB = AllocateRegister(TypeClass.DInt);
					TempDestOp = AllocateRegister(TypeClass.DInt);
					RegTempB = AllocateRegister(TypeClass.DInt);
					OpA = RegOpA;
					OpB = RegOpB;
					// The loads and stores need an address register, so a data-register RegOpA is
					// copied into a pointer temporary.
					if (!IsAddressRegister(RegOpA))
					{
						OpA = AllocateRegister(TypeClass.Pointer);
						CodeMove(RegOpA, OpA);
					}
					// Under bVersionGreaterEqualV3500 an address-register RegOpB is copied into a
					// DWord temporary before it takes part in the Add.
					if (bVersionGreaterEqualV3500 && IsAddressRegister(RegOpB))
					{
						OpB = AllocateRegister(TypeClass.DWord);
						CodeMove(RegOpB, OpB);
					}
					// Both words are loaded before either is changed, because the combined field
					// is built from fields of both.
					CodeLoad(TypeClass.DInt, OpA, null, 0, TempDestOp, -1);
					CodeLoad(TypeClass.DInt, OpA, null, 4, RegTempB, -1);
					//split A
					CodeExtractBitsImmediate(TempDestOp, 12, 16, TempInOpA, false);
					//split B
					CodeExtractBitsImmediate(RegTempB, 12, 16, TempInOpB, false);
					// Recursive calls to CodeOperator reuse the integer Xor and Add paths above on
					// data registers.
					CodeBoolOpImmediate(Operator.UCompl, TempInOpB, 16, TempInOpB, true);
					CodeOperator(Operator.Xor, TypeClass.DWord, TempInOpB, TempInOpA, ref TempInOpB);
					CodeOperator(Operator.Add, TypeClass.DInt, OpB, TempInOpB, ref TempInOpB);
					//insert Result
					CodeInsertBitsImmediate(TempDestOp, TempInOpB, 12, 16, TempDestOp);


					// The same immediate helper is applied with -16 before the second insert into
					// the word at offset 4.
					CodeBoolOpImmediate(Operator.UCompl, TempInOpB, -16, TempInOpB, true);
					CodeInsertBitsImmediate(RegTempB, TempInOpB, 12, 16, RegTempB);
					//patch operand
					CodeStore(TypeClass.DInt, OpA, null, 4, RegTempB, -1);
					CodeStore(TypeClass.DInt, OpA, null, 0, TempDestOp, -1);

					// Releases every temporary, including OpA and OpB, under the same conditions
					// that allocated them.
					FreeRegister(TempInOpA);
					FreeRegister(TempInOpB);
					FreeRegister(TempDestOp);
					FreeRegister(RegTempB);
					if (!IsAddressRegister(RegOpA))
						FreeRegister(OpA);
					if (bVersionGreaterEqualV3500 && IsAddressRegister(RegOpB))
						FreeRegister(OpB);
					break;

				#endregion

				#region And( PLCOpenNot), Compl

				case Operator.UCompl:
					CodeBoolOpRegister(op, RegOpA, RegOpB, RegDest, true);
					break;

				// RegOpB is first multiplied by -1 through CodeOperatorConst into a DInt
				// temporary; that negated value then goes with RegOpA to the UCompl emitter.
				case Operator.Compl:
					tempReg = AllocateRegister(TypeClass.DInt);
					// The constant is passed through the shared ms_Int64Union field as its m_long
					// member.
					ms_Int64Union.m_long = -1L;
					CodeOperatorConst(Operator.Mul, TypeClass.DInt, RegOpB, ms_Int64Union.m_long, ref tempReg, false);
					// The last argument is false for signed types and true for unsigned ones.
					if (Adapter.IsSigned(tc))
						CodeBoolOpRegister(Operator.UCompl, RegOpA, tempReg, RegDest, false);
					else
						CodeBoolOpRegister(Operator.UCompl, RegOpA, tempReg, RegDest, true);
					FreeRegister(tempReg);
					break;

				#endregion

				#region Mod
				// tempOpL, tempOpR and tempReg start as the caller's registers and may be replaced
				// by data-register copies depending on the flags.
				case Operator.Modulo:
					tempReg = RegDest;
					IRegister tempOpR = RegOpB, tempOpL = RegOpA;
					// Under bVersionGreaterEqualV3520 all three registers are moved to data
					// registers; under bVersionGreaterEqualV33010 only the left operand and the
					// result, after the checks below.
					if (bVersionGreaterEqualV3520)
					{
						ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref tempOpL, ref tempOpR, ref tempReg);
					}
					else if (bVersionGreaterEqualV33010)
					{
						// The divisor must already be a data register when only the first operand
						// and destination can be converted.
						if (!IsDataRegister(RegOpB))
						{
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInMod2ndParam"));
							if (null != regTempDest) FreeRegister(regTempDest);
							return;
						}

						// A data left operand cannot yield an address-register result on this
						// path.
						if (IsDataRegister(RegOpA) && IsAddressRegister(RegDest))
						{
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
							if (null != regTempDest) FreeRegister(regTempDest);
							return;
						}
						Change1stOperandAndDestToDRegs(RegOpA, RegDest, ref tempOpL, ref tempReg);
					}
					else
					{
						// Without either flag, every register must already be a data register.
						if (!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
						{
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
							if (null != regTempDest) FreeRegister(regTempDest);
							return;
						}
					}

					// Unique labels allow several MOD operations in one code body without label
					// clashes.
					ZeroLab = Adapter.MakeUniqueLabel("__MOD_LABEL_NOT_NULL");
					ReadyLab = Adapter.MakeUniqueLabel("__MOD_LABEL_READY");
					// A zero divisor skips the division: for example 7 MOD 0 yields 0, while 7 MOD
					// 3 jumps to ZeroLab and divides.
					CodeJump(tempOpR, ZeroLab, false);

					//result is 0 if opB is 0
					CodeMoveImmediate(0, tempReg, false);
					CodeJump(ReadyLab);

					DefineLabel(ZeroLab);
					// The last argument is false here, while the Div case passes true.
					CodeDivRegister(tempOpL, tempOpR, tempReg, tc, false);

					DefineLabel(ReadyLab);

					// Both branches meet at ReadyLab; the cleanup copies the result from tempReg
					// into RegDest when they differ.
					CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, tempOpL, tempOpR, tempReg, MOVE_TO_ORGDEST);

					break;

				#endregion

				#region Min, Max

				case Operator.Min:
					// MIN overwrites its first operand, so the caller must pass the same register
					// as operand and destination.
					Assert(RegOpA == RegDest, "destination must be the first operand in operator 'MIN' (CodeOperator)");
					// String and L-type minimums are left to FrontEnd, which receives no
					// destination register.
					if (Adapter.IsString(tc) || Adapter.IsLType(tc))
					{
						FrontEnd.CodeMinMax(op, tc, RegOpA, RegOpB);
						if (null != regTempDest) FreeRegister(regTempDest);
						return;
					}
					else
					{
						RegDestTemp = RegDest;
						RegTempA = RegOpA;
						RegTempB = RegOpB;
						if (bVersionGreaterEqualV3520)
						{
							ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref RegTempA, ref RegTempB, ref RegDestTemp);
							this.SetOperandsInInstruction(RegTempA, RegTempB, RegDestTemp, ref Instruction);
						}
						else if (!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
						{
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
							if (null != regTempDest) FreeRegister(regTempDest);
							return;
						}
						// Only 1-, 2- and 4-byte types are encoded inline; signedness picks one of
						// two op2 values.
						Set_op1(ref Instruction, 11);
						Size = Adapter.GetTypeSize(tc);
						if (Size == 1 || Size == 2 || Size == 4)
						{
							if (Adapter.IsSigned(tc))
								Set_op2(ref Instruction, 24);
							else
								Set_op2(ref Instruction, 25);
						}
						else
						{
							Adapter.AddError(UserErrorMessages.LoadString("TypeSizeMismatchInOp", Adapter.GetOperatorText(op)));
							// Cleanup with NO_MOVE releases data-register copies without writing
							// an unfinished result to RegDest.
							this.CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegTempA, RegTempB, RegDestTemp, NO_MOVE);
							if (null != regTempDest) FreeRegister(regTempDest);
							return;
						}
						AppendInstruction(Instruction);
						this.CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegTempA, RegTempB, RegDestTemp, MOVE_TO_ORGDEST);
					}
					break;

				case Operator.Max:
				{
					// Same scheme as Min with its own op2 pair; the locals are separate variables
					// named with a 2 suffix.
					Assert(RegOpA == RegDest, "destination must be the first operand in operator 'MAX' (CodeOperator)");
					if (Adapter.IsString(tc) || Adapter.IsLType(tc))
					{
						FrontEnd.CodeMinMax(op, tc, RegOpA, RegOpB);
						if (null != regTempDest) FreeRegister(regTempDest);
						return;
					}
					else
					{
						var RegDestTemp2 = RegDest;
						var RegTempA2 = RegOpA;
						var RegTempB2 = RegOpB;
						if (bVersionGreaterEqualV3520)
						{
							ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref RegTempA2, ref RegTempB2, ref RegDestTemp2);
							this.SetOperandsInInstruction(RegTempA2, RegTempB2, RegDestTemp2, ref Instruction);
						}
						else if (!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
						{
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
							if (null != regTempDest) FreeRegister(regTempDest);
							return;
						}
						Set_op1(ref Instruction, 11);
						Size = Adapter.GetTypeSize(tc);
						if (Size == 1 || Size == 2 || Size == 4)
						{
							if (Adapter.IsSigned(tc))
								Set_op2(ref Instruction, 26);
							else
								Set_op2(ref Instruction, 27);
						}
						else
						{
							Adapter.AddError(UserErrorMessages.LoadString("TypeSizeMismatchInOp", Adapter.GetOperatorText(op)));
							this.CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegTempA2, RegTempB2, RegDestTemp2, NO_MOVE);
							if (null != regTempDest) FreeRegister(regTempDest);
							return;
						}
						AppendInstruction(Instruction);
						this.CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegTempA2, RegTempB2, RegDestTemp2, MOVE_TO_ORGDEST);
					}
					break;
				}
				#endregion

				// Single-operand case: only RegOpA and the destination are checked and converted.
				case Operator.Address:
				{
					var RegTempDest = RegDest;
					var RegTempOp = RegOpA;

					if (bVersionGreaterEqualV3520)
					{
						Change1stOperandAndDestToDRegs(RegOpA, RegDest, ref RegTempOp, ref RegTempDest);
						this.SetOperandsInInstruction(RegTempOp, null, RegTempDest, ref Instruction);
					}
					else if (!IsDataRegister(RegOpA) || !IsDataRegister(RegDest))
					{
						Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
						if (null != regTempDest) FreeRegister(regTempDest);
						return;
					}

					// rb is set again from RegTempOp after the operand placement, so the rb slot
					// holds the operand.
					Set_op1(ref Instruction, 11);
					Set_rb(ref Instruction, RegTempOp);

					Size = Adapter.GetTypeSize(tc);
					// Types other than 1, 2 or 4 bytes are reported and the data-register copies
					// are released without moving a result.
					if (Size == 1 || Size == 2 || Size == 4)
						Set_op2(ref Instruction, 28);
					else
					{
						Adapter.AddError(UserErrorMessages.LoadString("TypeSizeMismatchInOp", Adapter.GetOperatorText(op)));
						this.CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegTempOp, RegTempDest, NO_MOVE);
						if (null != regTempDest) FreeRegister(regTempDest);
						return;
					}
					AppendInstruction(Instruction);
					this.CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegTempOp, RegTempDest, MOVE_TO_ORGDEST);

					break;
				}
				#region Ror,Rol

				case Operator.Ror:
				case Operator.Rol:
				{
					// Rotation works in place, so operand A and the destination must share a
					// register number.
					Assert(RegOpA.Num == RegDest.Num,
						"destination must be the first operand in operator 'ROL/ROR'  (CodeOperator)");
					RegDestTemp = RegDest;
					RegTempB = RegOpB;
					RegTempA = RegOpA;
					if (bVersionGreaterEqualV3520)
					{
						ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref RegTempA, ref RegTempB, ref RegDestTemp);
						this.SetOperandsInInstruction(RegTempA, RegTempB, RegDestTemp, ref Instruction);
					}
					else if (!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
					{
						Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
						if (null != regTempDest) FreeRegister(regTempDest);
						return;
					}

					IRegister NewRb = RegTempB;
					// Rol is emitted as the same right rotate by width minus count: for a 16-bit
					// type, rotating left by 3 becomes rotating right by 16 - 3 = 13.
					if (op == Operator.Rol)
					{
						NewRb = AllocateRegister(TypeClass.DInt);
						CodeMoveImmediate(Adapter.GetTypeSize(tc) * 8, NewRb, false);
						CodeSubRegister(NewRb, RegTempB, NewRb);
					}
					IRegister NewRa = null;
					// For types narrower than 32 bits, NewRa is derived from the operand with
					// immediate 32 - width (16 for a 2-byte type) and placed in rb instead of the
					// operand.
					if (Adapter.GetTypeSize(tc) * 8 < 32)
					{
						NewRa = AllocateRegister(TypeClass.DInt);
						CodeBoolOpImmediate(Operator.UCompl, RegTempA, 32 - Adapter.GetTypeSize(tc) * 8, NewRa, true);
						Set_rb(ref Instruction, NewRa);
					}
					else
						Set_rb(ref Instruction, RegTempA);
					// The count goes in rd and operand A in ra; the 3-bit field at bit 21 is set
					// to 4.
					Set_rd(ref Instruction, NewRb);
					Set_ra(ref Instruction, RegTempA);

					Set_op1(ref Instruction, 23);
					BitHelper.SetBits(ref Instruction, 21, 3, 4);
					AppendInstruction(Instruction);

					// Narrow results are cut back to the type width, sign-extended for signed
					// types, before the temporaries are released.
					if (Adapter.GetTypeSize(tc) * 8 < 32)
					{
						CodeExtractType(RegDestTemp, tc, Adapter.IsSigned(tc));
						FreeRegister(NewRa);
					}

					if (op == Operator.Rol)
						FreeRegister(NewRb);
					this.CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegTempA, RegTempB, RegDestTemp, MOVE_TO_ORGDEST);
					break;
				}
				#endregion

				#region Sel
				case Operator.Sel:
				{
					// String and L-type selection is done by FrontEnd and returns without the
					// register conversions below.
					if (Adapter.IsString(tc) || Adapter.IsLType(tc))
					{
						FrontEnd.CodeSel(tc, RegOpA, RegOpB, RegDest);
						if (null != regTempDest) FreeRegister(regTempDest);
						return;
					}
					RegDestTemp = RegDest;
					RegTempB = RegOpB;
					RegTempA = RegOpA;
					// Under bVersionGreaterEqualV3520 operands are only moved to data registers;
					// the register slots are then set directly below.
					if (bVersionGreaterEqualV3520)
					{
						ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref RegTempA, ref RegTempB, ref RegDestTemp);
					}
					else if (!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
					{
						Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
						if (null != regTempDest) FreeRegister(regTempDest);
						return;
					}
					Set_op1(ref Instruction, 43);
					Set_op2_short(ref Instruction, 5);

					// Register layout for this encoding: B in ra, the destination in rb and rc,
					// and A in rd.
					Set_ra(ref Instruction, RegTempB);
					Set_rb(ref Instruction, RegDestTemp);
					Set_rd(ref Instruction, RegTempA);
					Set_rc(ref Instruction, RegDestTemp);
					AppendInstruction(Instruction);
					this.CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegTempA, RegTempB, RegDestTemp, MOVE_TO_ORGDEST);
					break;
				}
				#endregion

				case Operator.Assignment:
					// Under bVersionGreaterEqualV351500 the operand must be the address
					// destination; a Bool register loaded with 1 is paired with it in the emitted
					// instruction and becomes the result.
					if (bVersionGreaterEqualV351500)
					{
						Assert(RegOpA == RegDest && IsAddressRegister(RegOpA), "Invalid register usage");
						IRegister Temp = AllocateRegister(TypeClass.Bool);
						CodeLoadConstant(1, Temp, false, 0);
						uint Instruction2 = 0;
						Set_op1(ref Instruction2, 73);
						Set_op2_wo10(ref Instruction2, 32);
						Set_rb(ref Instruction2, RegOpA);
						Set_ra(ref Instruction2, Temp);
						AppendInstruction(Instruction2);
						// The address register is freed and the caller receives the Bool register
						// through RegDest.
						FreeRegister(RegDest);
						RegDest = Temp;
					}
					else
					{
						// Otherwise a data operand is copied into a pointer register when
						// bVersionGreaterEqualV3520 is set; without it, only an address operand is
						// accepted.
						var regTemp = RegOpA;
						var regTempNew2 = RegDest;

						if (bVersionGreaterEqualV3520)
						{
							//Move to A-Register
							if (IsDataRegister(RegOpA))
							{
								regTemp = AllocateRegister(TypeClass.Pointer);
								CodeMove(RegOpA, regTemp);
								Set_ra(ref Instruction, regTemp);
							}
						}
						else if (!IsAddressRegister(RegOpA))
						{
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp",
								Adapter.GetOperatorText(op)));
							if (null != regTempDest) FreeRegister(regTempDest);
							return;
						}
						// The word is reset, so ra, rb and rc set earlier in the method do not
						// carry over into this encoding.
						Instruction = 0;
						Set_op1(ref Instruction, 73);
						Set_op2_wo10(ref Instruction, 32);
						Set_rb(ref Instruction, regTemp);
						//Create new RegDest
						if (IsAddressRegister(RegDest))
						{
							// An address destination is replaced by a Bool register, because the
							// result lands in the ra slot of this encoding.
							regTempNew2 = AllocateRegister(TypeClass.Bool);
						}
						Set_ra(ref Instruction, regTempNew2);
						AppendInstruction(Instruction);
						//Clean up
						if ((RegDest != regTempNew2))
						{
							// When the destination was replaced, the original is freed and the new
							// register is returned through RegDest.
							FreeRegister(RegDest);
							RegDest = regTempNew2;
						}
						if (RegOpA != regTemp)
						{
							// Frees the pointer copy made for a data operand.
							FreeRegister(regTemp);
						}
					}
					break;

				// Unhandled operators only produce an error; RegDest is left unchanged.
				default:
					Adapter.AddError(UserErrorMessages.LoadString("OpNotSupported", Adapter.GetOperatorText(op)));
					break;
			}

			// Releases the original destination that was replaced by an address register before
			// the switch, or by the Sub register-pair step.
			if (null != regTempDest) FreeRegister(regTempDest);
		}
	}

	#endregion
}
