/*
 * Emits SH machine instructions for operators on registers, and for an operator with a small
 * constant operand, and chooses registers for temporaries. CodeOperatorConst returns false
 * whenever the constant cannot be encoded directly, which leaves the register form in CodeOperator
 * to be used. CodeOperator dispatches on the operator. It calls itself for the upper halves of
 * 64-bit values and for composite sequences such as MOD and in-memory ADD, and hands string work,
 * 64-bit compares and MIN/MAX to FrontEnd. Many sequences use R_0 as implicit scratch, so a value
 * held in R_0 does not survive them. Temporaries come from AllocateRegister, which checks
 * candidates with IsSuitableRegister, and each one is released with FreeRegister.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.Core.Session; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Utilities;

using Debug = System.Diagnostics.Debug;
using TypeClass = _3S.ElreVia.Core.LanguageModel.TypeClass;
using RegisterType = _3S.ElreVia.Core.LanguageModel.RegisterType;
using Operator = _3S.ElreVia.Core.LanguageModel.Operator;

namespace PELTELOR.ElreVia.CodeSH
{
	public partial class SH : IRiscBackEnd12, IRiscBackEndDirectCall, IRiscBackEndMisalignedAccess, IRiscBackEndExceptionInfo, IRiscBackEndDisassembler
	{
        //
        // CodeOperatorConst  
        //
        public bool CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, Int64 l, ref IRegister RegDest, bool bOp1IsConst)
		{
			// Returning false emits nothing, so the caller can still fall back to the register
			// form with no partial code left behind.
			if (Adapter.IsReal(tc) || Adapter.IsLType(tc)) // no suitable constant instructions
				return false;

            // The encodings below always take the constant as the second operand. A constant first
            // operand is therefore only accepted when swapping the operands keeps the result.
            if (bOp1IsConst && !Adapter.IsCommutative(op))
                return false;

            switch (op)
			{
				case Operator.Add:
				case Operator.Sub: // 8bit Integer needed
                case Operator.Plus:
                case Operator.Minus:
                    {
                        Int64Union l64 = new Int64Union();
                        l64.m_long = l;
                        // Subtraction is encoded as adding the negated constant. For example, SUB
                        // 5 becomes an add of -5, which fits the signed 8-bit check; SUB 200
                        // becomes -200, which does not, so the method returns false.
                        if ((op == Operator.Sub) || (op == Operator.Minus))
                            l64.m_long = -l64.m_long; // add negative value

                        if (!FitsInSigned8(l64.m_ulong))
                            return false;

                        Byte Value = l64.m_byte0;

                        // The instruction adds in place to RegDest, so Reg1 has to be copied there
                        // first when the two registers differ.
                        if (Reg1 != RegDest)
                            CodeMove(Reg1, RegDest);

                        // The destination register number goes into bits 8-11 and the 8-bit
                        // immediate into the low byte, which is why the range checks above are
                        // needed.
                        UInt16 ins = (UInt16)(0x7000 | (RegDest.Num << 8) | Value);
                        AppendInstruction(ins);

                        return true;
                    }
				case Operator.And:
				case Operator.BitAnd:
				case Operator.Or:
				case Operator.BitOr:
                case Operator.Xor:
                case Operator.BitXor: // 8bit Integer needed
                    {
                        Int64Union l64 = new Int64Union();
                        l64.m_long = l;
                        // The check is unsigned over all 64 bits, so any negative constant is also
                        // rejected here, because its unsigned view exceeds 0xFF.
                        if (l64.m_ulong > 0xFF)
                            return false;

                        Byte Value = l64.m_byte0;
                        // This encoding names no register, only the immediate, so the operation
                        // runs on R_0. Reg1 is copied there unconditionally and the result is
                        // copied out afterwards, which overwrites whatever R_0 held.
                        CodeMove(Reg1, R_0);

                        UInt16 ins = 0;
                        if (op == Operator.And || op == Operator.BitAnd)
                            ins = 0xC900;
                        else if (op == Operator.Or || op == Operator.BitOr)
                            ins = 0xCB00;
                        else if (op == Operator.Xor || op == Operator.BitXor)
                            ins = 0xCA00;

                        ins = (UInt16)(ins | Value);
                        AppendInstruction(ins);

                        CodeMove(R_0, RegDest);
                        return true;
                    }
			}

			// Every other operator has no constant form here.
			return false;
		}

		//
		// CodeOperator  
		//
		public void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref  IRegister RegDest)
		{
			// Nibble values passed as the four arguments of MakeInstruction to assemble 16-bit
			// instruction words.
			const UInt32	REG0000		= 0x0;
			const UInt32	REG0001		= 0x1;
			const UInt32	REG0002		= 0x2;
			const UInt32	REG0003		= 0x3;
			const UInt32	REG0004		= 0x4;
			const UInt32	REG0005		= 0x5;
			const UInt32	REG0006		= 0x6;
			const UInt32	REG0007		= 0x7;
			const UInt32	REG0008		= 0x8;
			const UInt32	REG000A		= 0xA;
			const UInt32	REG000B		= 0xB;
			const UInt32	REG000D		= 0xD;
			const UInt32	REG000C		= 0xC;
			const UInt32	REG000E		= 0xE;
			const UInt32	REG000F		= 0xF;
			const UInt32	REG0009		= 0x9;

			bool bReal = Adapter.IsReal(tc);		// CPU supports REAL
			// LREAL is rejected when in 32-bit real mode; after the assertion no code is emitted.
			if (m_bReal32Mode && tc == TypeClass.LReal)
			{
				Assert(false, "Invalid FPU operation");
				return;
			}

			switch (op)
			{
				case Operator.TestAndSet:
					// TAS.B sets T when the byte at the address in Reg1 is zero and sets its top
					// bit; the second pair of instructions turns T into the byte's previous value.
					AppendInstruction(MakeInstruction(REG0004, Reg1.Num, REG0001, REG000B));
					CodeMoveT(RegDest);
					AppendInstruction(MakeInstruction(REG0002, RegDest.Num, RegDest.Num, REG0008));
					CodeMoveT(RegDest);
					break;
				case Operator.Complement:
					Assert(!bReal, "Operator NOT not defined for (L)REAL");
					// For BOOL and BIT the result comes from a compare against a constant loaded
					// into R_0 and read back through CodeMoveT. A bitwise NOT would also flip the
					// unused upper bits.
					if (tc == TypeClass.Bool || tc == TypeClass.Bit)
					{
						CodeLoadByteConstImmediate(1, 0);
						AppendInstruction(MakeInstruction(REG0003, R_0.Num, Reg1.Num, REG0006));
						CodeMoveT(RegDest);
					}
					else
					{
						// After the NOT, the narrowing steps below only run for 8-bit and 16-bit
						// types; 32-bit values keep the full result.
						AppendInstruction(MakeInstruction(REG0006, RegDest.Num, Reg1.Num, REG0007));
						// After the bitwise NOT, the result is narrowed to the width of the type:
						// unsigned 8-bit and 16-bit values are zero-extended, signed ones sign-extended.
						if (tc == TypeClass.Byte || tc == TypeClass.USInt)
							AppendInstruction(MakeInstruction(REG0006, RegDest.Num, RegDest.Num, REG000C));
						if (tc == TypeClass.SInt)
							AppendInstruction(MakeInstruction(REG0006, RegDest.Num, RegDest.Num, REG000E));
							
						if (tc == TypeClass.Word || tc == TypeClass.UInt)
							AppendInstruction(MakeInstruction(REG0006, RegDest.Num, RegDest.Num, REG000D));
						if (tc == TypeClass.Int)
							AppendInstruction(MakeInstruction(REG0006, RegDest.Num, RegDest.Num, REG000F));

						// For 64-bit integers the low half is complemented above and the high half
						// through the partner registers as a DWORD. Reg1Hi is a local copy, so a
						// register the recursive call swaps in is not written back to RegDest.
						if (Adapter.IsLInteger(tc))
						{            
							IRegister Reg1Hi = RegDest.PartnerReg;
							CodeOperator(Operator.Complement, TypeClass.DWord, Reg1.PartnerReg, null, ref Reg1Hi);
						}
					}
					break;

				case Operator.Abs:
				
					if( bReal ) 
					{
						Assert(FPU, "No FPU");
						if (tc == TypeClass.LReal)
							Assert(!_32BitFPU, "Operator Abs not implemented for LREAL");

						// The FPU instruction works in place on RegDest, so the operand is copied
						// there first.
						CodeMove(Reg1, RegDest);
						AppendInstruction(MakeInstruction(REG000F, RegDest.Num, REG0005, REG000D));
					}
					else 
					{
						// RegDest is tested against zero and then changed in place, so the copy
						// from Reg1 must come before the test.
						if (Reg1 != RegDest)
							CodeMove(Reg1, RegDest);
						CodeCmpGt0(RegDest);
						AppendInstruction(MakeInstruction(REG0008, REG0009, REG0000, REG0000), 4);
						AppendInstruction(MakeInstruction(REG0006, RegDest.Num,	RegDest.Num, REG000B));
					}
					
					break;
				
				//---------------------------------------------------------------------------
				// IEC Operator: ADD
				case Operator.Add:
				//---------------------------------------------------------------------------
				// IEC Operator: MUL
				case Operator.Mul:
				//---------------------------------------------------------------------------
				// IEC Operator: AND
				case Operator.And:
				case Operator.BitAnd:
				//---------------------------------------------------------------------------
				// IEC Operator: OR
				case Operator.Or:
				case Operator.BitOr:
				//---------------------------------------------------------------------------
				// IEC Operator: XOR
				case Operator.Xor:
				case Operator.BitXor:
				//---------------------------------------------------------------------------
				// Plus
				case Operator.Plus:
				//---------------------------------------------------------------------------
				// Times
				case Operator.Times:
				//---------------------------------------------------------------------------
				{
					// These operators give the same result with swapped operands, which lets the
					// code below work in place on whichever source register is also the
					// destination.
					if( bReal ) {
						Assert(FPU, "No FPU");
					}

					// without the SH2A extension integer multiplication goes through MACL
					if (!IsExtendedSH2A())
					{
						// The multiply leaves its result outside the general registers, so a
						// second instruction fetches it into RegDest. The break skips the in-place
						// register selection entirely.
						if (!bReal && (op == Operator.Mul || op == Operator.Times))
						{
							AppendInstruction(MakeInstruction(REG0000, Reg1.Num, Reg2.Num, REG0007));
							AppendInstruction(MakeInstruction(REG0000, RegDest.Num, REG0001, REG000A));
							break;
						}
					}

					IRegister FirstReg;
					IRegister SecondReg;
					bool bPopFirstRegister = false;

					// Working in place saves a temporary: if RegDest is Reg2, the operands are
					// swapped and the result lands in Reg2. Only when RegDest matches neither
					// source is Reg1 copied into a fresh register, which the tail moves to RegDest
					// and frees.
					if (RegDest == Reg1)
					{
						FirstReg = Reg1;
						SecondReg = Reg2; 
					}
					else if (RegDest == Reg2)
					{
						FirstReg = Reg2; 
						SecondReg = Reg1;
					}
					else
					{
						FirstReg = AllocateRegister(tc);
						CodeMove(Reg1, FirstReg);
						SecondReg = Reg2;
						bPopFirstRegister = true;
					}

					switch (op) 
					{
						case Operator.And:
						case Operator.BitAnd:
						case Operator.Or:
						case Operator.BitOr:
						case Operator.Xor:
						case Operator.BitXor:
							Assert(!bReal, "Operator not defined for (L)REAL");

							UInt16 ins = 0;
							if( op == Operator.And || op == Operator.BitAnd ) {
								ins = 0x2009;
							}
							else if( op == Operator.Or || op == Operator.BitOr ) {
								ins = 0x200B;
							}
							else if( op == Operator.Xor || op == Operator.BitXor ) {
								ins = 0x200A;
							}

							// FirstReg goes into bits 8-11 and SecondReg into bits 4-7 of the base
							// opcode chosen above.
							UInt16 shiftval = (UInt16)(FirstReg.Num << 8);
							UInt16 shiftval2 = (UInt16)(SecondReg.Num << 4);
							ins = (ushort)(ins | shiftval | shiftval2);
							AppendInstruction(ins);

							// 64-bit values repeat the same operation on the partner registers for
							// the high word.
							if (Adapter.IsLInteger(tc))
							{
								IRegister Reg1Hi		= RegDest.PartnerReg;
								IRegister Reg2Hi		= Reg2.PartnerReg;
								CodeOperator(op, TypeClass.DWord, Reg1.PartnerReg, Reg2Hi, ref Reg1Hi);
							}
							break;
					
						case Operator.Plus:
						case Operator.Add:
							if( bReal ) {
								AppendInstruction(MakeInstruction(REG000F, FirstReg.Num, SecondReg.Num, REG0000));
							}
							else
							{
								AppendInstruction(MakeInstruction(REG0003, FirstReg.Num, SecondReg.Num, REG000C));
							}
							break;
						case Operator.Mul:
						case Operator.Times:
							// The extended multiply encodes only FirstReg, so the other operand is
							// first placed in R_0.
							if( IsExtendedSH2A() && !bReal )
							{
								CodeMove(SecondReg, R_0);
								AppendInstruction(MakeInstruction(REG0004, FirstReg.Num, REG0008, REG0000));
							}
							else {
								AppendInstruction(MakeInstruction(REG000F, FirstReg.Num, SecondReg.Num, REG0002));
							}
							break;
						
						default:
							Assert(false, "Unknown operator");
							break;
					}

					// Only a temporary allocated above needs its result copied to RegDest and
					// freed.
					if (bPopFirstRegister)
					{
						CodeMove(FirstReg, RegDest);
						FreeRegister(FirstReg);
					}
					break;
				}

				//---------------------------------------------------------------------------
				// IEC Operator: ROL
				case Operator.Rol:
				//---------------------------------------------------------------------------
				// IEC Operator: ROR
				case Operator.Ror:
				//---------------------------------------------------------------------------
				// IEC Operator: SHL
				case Operator.Shl:
				//---------------------------------------------------------------------------
				// IEC Operator: SHR
				case Operator.Shr:
				//---------------------------------------------------------------------------
				// IEC Operator: SUB
				case Operator.Sub:
				//---------------------------------------------------------------------------
				// IEC Operator: DIV
				case Operator.Div:
				//---------------------------------------------------------------------------
				// IEC Operator: MOD
				case Operator.Mod:
				//---------------------------------------------------------------------------
				// Minus
				case Operator.Minus:
				//---------------------------------------------------------------------------
				// Divide
				case Operator.Divide:
				//---------------------------------------------------------------------------
				{
					if( bReal ) {
						Assert(FPU, "No FPU");
					}

					// 64-bit types are not handled in this group; every path below works on single
					// registers.
					Assert(!Adapter.IsLInteger(tc), "Operator needs external function for 64 Bit data types");

					IRegister FirstReg;
					IRegister SecondReg;
					bool bPopFirstRegister = false;

					// These operators are not commutative, so only Reg1 can serve as the in-place
					// operand. Otherwise a copy of Reg1 is made so that Reg1 keeps its value.
					if (RegDest == Reg1)
					{
						FirstReg = Reg1;
						SecondReg = Reg2;
					}
					else
					{
						FirstReg = AllocateRegister(tc);
						CodeMove(Reg1, FirstReg);
						SecondReg = Reg2;
						bPopFirstRegister = true;
					}

					switch (op)
					{
						case Operator.Div:
						case Operator.Divide:
							if( bReal )
							{
								// The real division leaves the inner switch by break, so the
								// common tail still moves and frees a temporary.
								AppendInstruction(MakeInstruction(REG000F, FirstReg.Num, SecondReg.Num, REG0003));
								break;
							}
							if (IsExtendedSH2A())
							{
								// As with the multiply, the divisor is staged in R_0 because the
								// instruction encodes only the dividend register. Signed and
								// unsigned types use different variants.
								CodeMove(SecondReg, R_0);
								if (Adapter.IsSigned(tc))
									AppendInstruction(MakeInstruction(REG0004, FirstReg.Num, REG0009, REG0004));
								else
									AppendInstruction(MakeInstruction(REG0004, FirstReg.Num, REG0008, REG0004));

								if (bPopFirstRegister)
								{
									CodeMove(FirstReg, RegDest);
									FreeRegister(FirstReg);
								}
							}
							else if (bPopFirstRegister)
							{
								FreeRegister(FirstReg);
							}
							// The integer path returns straight away and skips the common tail, so
							// the temporary is moved and freed here instead.
							return;

						case Operator.Mod:
							// The remainder is computed as a - (a / b) * b; for example, 17 MOD 5
							// gives 17 / 5 = 3, then 3 * 5 = 15, then 17 - 15 = 2. RegTemp keeps
							// the original dividend because the division overwrites FirstReg.
							if (IsExtendedSH2A())
							{
								IRegister RegTemp = AllocateRegister(TypeClass.DWord);
								CodeMove(FirstReg, RegTemp);
								CodeOperator(Operator.Div, tc, FirstReg, SecondReg, ref FirstReg);
								CodeOperator(Operator.Mul, tc, FirstReg, SecondReg, ref FirstReg);
								CodeOperator(Operator.Sub, tc, RegTemp, FirstReg, ref RegTemp);
								CodeMove(RegTemp, FirstReg);
								FreeRegister(RegTemp);
								if (bPopFirstRegister)
								{
									CodeMove(FirstReg, RegDest);
									FreeRegister(FirstReg);
									// Clearing the flag keeps the common tail from moving and
									// freeing the temporary a second time.
									bPopFirstRegister = false;
								}
							}
							break;

						case Operator.Sub:
						case Operator.Minus:
							if( bReal )
							{
								AppendInstruction(MakeInstruction(REG000F, FirstReg.Num, SecondReg.Num, REG0001));
							}
							else
							{
								AppendInstruction(MakeInstruction(REG0003, FirstReg.Num, SecondReg.Num, REG0008));
							}
							break;

						case Operator.Shl:
							Assert(!bReal, "Operator not defined for (L)REAL");
							if (IsSH2())
							{
								CodeSH2OP(Operator.Shl, FirstReg, SecondReg, tc);
								break;
							}
							// The shift works on the full register, so signed narrow types are
							// sign-extended again afterwards to restore their upper bits.
							AppendInstruction(MakeInstruction(REG0004, FirstReg.Num, SecondReg.Num, REG000D));
							if (Adapter.IsSigned(tc))
								CodeSignExtension(FirstReg, tc);
							break;

						case Operator.Shr:
							Assert(!bReal, "Operator not defined for (L)REAL");
							if (IsSH2())
							{
								CodeSH2OP(Operator.Shr, FirstReg, SecondReg, tc);
								break;
							}
							// negative shift count shifts to the right
							AppendInstruction(MakeInstruction(REG0006, R_0.Num, SecondReg.Num, REG000B));
							// The count is negated into R_0 above. Signed types use one shift
							// variant and unsigned types another, so the two cases can treat the
							// vacated high bits differently.
							if (Adapter.IsSigned(tc))
								AppendInstruction(MakeInstruction(REG0004, FirstReg.Num, R_0.Num, REG000C));
							else
								AppendInstruction(MakeInstruction(REG0004, FirstReg.Num, R_0.Num, REG000D));
							break;

						case Operator.Rol:
						case Operator.Ror:
						{
							Assert(!bReal, "Operator not defined for (L)REAL");

							IRegister RegCount = null;
							// In this branch the count is masked to 0..31, so a count of 33
							// rotates once. The mask goes through R_0, which is why FirstReg is
							// copied into R_0 only after the mask.
							if (bVersionGreaterEqualV35340)
							{
								RegCount = AllocateRegister(TypeClass.DInt);
								CodeOperatorConst(Operator.And, TypeClass.DWord, SecondReg, 31, ref RegCount, false);
								CodeMove(FirstReg, R_0);
								CodeMaskRegister(R_0, tc);
							}
							else
							{
								// Here the count is copied unmasked and R_0 is loaded first,
								// because nothing else touches R_0 before the loop.
								CodeMove(FirstReg, R_0);
								CodeMaskRegister(R_0, tc);
								RegCount = AllocateRegister(TypeClass.DInt);
								CodeMove(SecondReg, RegCount);
							}

							// Fresh labels for each expansion keep several rotates within one
							// function from clashing.
							string sLoopLabel = Adapter.MakeUniqueLabel("__ROxBackendLabel__");
							string sEndLabel = Adapter.MakeUniqueLabel("__ROxBackendLabel__");
							DefineLabel(sLoopLabel);
							// Each pass rotates R_0 by one bit and decrements RegCount; CodeJump
							// exits to the end label based on RegCount, at the loop head before
							// any rotation.
							CodeJump(RegCount, sEndLabel, true);
							if (op == Operator.Rol)
								AppendInstruction(MakeInstruction(REG0004, R_0.Num, REG0000, REG0004));
							else
								AppendInstruction(MakeInstruction(REG0004, R_0.Num, REG0000, REG0005));
							// decrement the shift count
							AppendInstruction(MakeInstruction(REG0007, RegCount.Num, REG000F, REG000F));
							CodeJump(sLoopLabel);
							DefineLabel(sEndLabel);
							CodeMove(R_0, FirstReg);
							// After the loop, the value in R_0 is copied back and extended to the
							// width of its type, signed or unsigned.
							if (Adapter.IsSigned(tc))
								CodeSignExtension(FirstReg, tc);
							else
								CodeZeroExtension(FirstReg, tc);
							FreeRegister(RegCount);
							break;
						}

						default:
							Assert(false, "Unknown operator");
							break;
					}

					if (bPopFirstRegister)
					{
						CodeMove(FirstReg, RegDest);
						FreeRegister(FirstReg);
					}
					break;
				}

				// IEC Operator: EQ
				case Operator.Equal:
				// IEC Operator: GT
				case Operator.Greater:
				// IEC Operator: GE
				case Operator.GreaterOrEqual:
				// IEC Operator: LE
				case Operator.LessOrEqual:
				// IEC Operator: LT
				case Operator.Less:
				// IEC Operator: NE
				case Operator.NotEqual:
				case Operator.IsEqual:
				case Operator.IsGreater:
				case Operator.IsGreaterOrEqual:
				case Operator.IsLessOrEqual:
				case Operator.IsLess:
				case Operator.IsNotEqual:
				{
					if (bReal)
						Assert(FPU, "No FPU");


					// Strings and 64-bit integers are compared by FrontEnd, which writes RegDest
					// itself, so the method returns here.
					if (Adapter.IsString(tc))
					{
						FrontEnd.CodeStringCompare(op, tc, Reg1, Reg2, ref RegDest);
						return;
					}
					if (Adapter.IsLInteger(tc))
					{
						FrontEnd.CodeLIntegerCompare(op, tc, Reg1, Reg2, ref RegDest);
						return;
					}

					// CodeCompareRegister reports whether the flag holds the inverse of the
					// requested relation. In that case the same two-step sequence used for
					// TestAndSet inverts the value just moved into RegDest.
					bool bNot = CodeCompareRegister(op, tc, Reg1, Reg2);

					CodeMoveT(RegDest);
					if (bNot)
					{
						AppendInstruction(MakeInstruction(REG0002, RegDest.Num, RegDest.Num, REG0008));
						CodeMoveT(RegDest);
					}
					break;
				}

				case Operator.PointerOffset:
					CodeLoadByteConstImmediate(0, R_0.Num);
					AppendInstruction(MakeInstruction(REG0003, Reg1.Num, R_0.Num, REG0006));

					// Which of the two conditional instructions is emitted depends only on whether
					// Reg2 is a register pair; the move into RegDest follows it.
					if (Reg2.PartnerReg != null)
						AppendInstruction(MakeInstruction(0x8, 0x9, 0x0, 0x1), 2);    // BF
					else
						AppendInstruction(MakeInstruction(0x8, 0x9, 0x0, 0x0), 2);    // BT


					CodeMove(Reg2, RegDest);
					break;

				case Operator.Min:
				case Operator.Max:
				{
					if (bReal)
						Assert(FPU, "No FPU");

					// FrontEnd.CodeMinMax takes no destination and writes its result into Reg1, so
					// the destination must already be Reg1.
					Assert(RegDest == Reg1, "Wrong destination register");
					FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
					break;
				}
				case Operator.MergeFloat:
				{
					Assert(FPU, "No FPU");
					CodeMoveToGPR(Reg1, RegDest);
					break;
				}

                case Operator.Assign:
                {
                    // This is an in-place add to memory: the DINT at the address in Reg1 is loaded
                    // into R_0, Reg2 is added and the sum is stored back, so a stored 10 with Reg2
                    // = 3 becomes 13. RegDest is not written.
                    CodeLoad(TypeClass.DInt, Reg1, null, 0, R_0, -1);
                    CodeOperator(Operator.Add, TypeClass.DInt, R_0, Reg2, ref R_0);
                    CodeStore(TypeClass.DInt, Reg1, null, 0, R_0, -1);
                    break;
                }
                default:

				Assert(false, "Unknown operator");
					break;
				
			}
		}


		//
		// CodeStringCopy
		//
		public  void CodeStringCopy( IRegister RegSrc, IRegister RegDest, UInt32 uiSize, TypeClass tc)
		{
			// Delegates the whole copy to FrontEnd.
			FrontEnd.CodeStringCopy(RegSrc,RegDest,uiSize, tc);
		}

		/// <summary>
		/// Decides whether a register, together with its partner, can hold a value of the given
		/// type. Rules: with an FPU, real values need Real registers, and LREAL needs a Real
		/// partner. REAL also accepts a Real pair when the 64-bit FPU is used outside 32-bit mode,
		/// and a single register in either case. Without an FPU, reals live in Normal registers,
		/// where LREAL needs a partner. Integers need Normal registers, with a Normal partner
		/// exactly when the type is a 64-bit type.
		/// </summary>
		private bool IsSuitableRegister(IRegister Reg, TypeClass tc)
		{
			if(Adapter.IsReal(tc))
			{
				if(FPU)
				{
					if(Reg.Type != RegisterType.Real)
						return false;
					if(tc == TypeClass.Real)
					{
						// A register with a partner that fails this test falls through to the
						// check below and is rejected.
						if(_64BitFPU && (!m_bReal32Mode))
						{
							if(Reg.PartnerReg != null && Reg.PartnerReg.Type == RegisterType.Real)
								return true;
						}
						if(Reg.PartnerReg == null)
							return true;
					}
					else if(tc == TypeClass.LReal)
					{
						if(Reg.PartnerReg != null && Reg.PartnerReg.Type == RegisterType.Real)
							return true;
					}
				}
				else
				{
					if(Reg.Type != RegisterType.Normal)
						return false;
					// Any partner must also be a Normal register, since a mixed pair cannot hold
					// the value.
					if((tc == TypeClass.LReal && Reg.PartnerReg == null) || (Reg.PartnerReg != null && Reg.PartnerReg.Type != RegisterType.Normal))
						return false;
					return true;
				}
			}
			else // integer
			{
				if(Reg.Type != RegisterType.Normal)
					return false;
				if(!Adapter.IsLType(tc) && Reg.PartnerReg == null)
					return true;
				if(Adapter.IsLType(tc) && Reg.PartnerReg != null && Reg.PartnerReg.Type == RegisterType.Normal)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Allocation first tries NextRegister, taking it only if it suits the type and is unused.
		/// It then marks the register and any partner as used, so FreeRegister must later release
		/// it. Otherwise RegMan supplies a single register or an even-aligned pair according to the
		/// FPU mode and type width.
		/// </summary>
		public IRegister AllocateRegister( TypeClass tc ) 
		{
			IRegister Reg = NextRegister;
			if( Reg != null && IsSuitableRegister(Reg,tc) && Reg.Usage == 0 )
			{
				Reg.Use();
				if(Reg.PartnerReg != null)
				{
					Reg.PartnerReg.Use();
				}
				return Reg;
			}
			if(FPU && tc == TypeClass.Real)
			{
				if(_64BitFPU && !m_bReal32Mode)
				{
					return RegMan.AllocateRegisterPair(RegisterType.Real, /*even*/true);
				}
				else
				{
					return RegMan.AllocateRegister(RegisterType.Real);
				}
			}
			else
				if(FPU && tc == TypeClass.LReal)
				{ 	
					return RegMan.AllocateRegisterPair(RegisterType.Real, /*even*/true);
				}
				else
				{
					// Without an FPU, or for integer types, 64-bit types get a register pair and
					// all other types a single Normal register.
					if(Adapter.IsLType(tc))
						return RegMan.AllocateRegisterPair(false);					
					else
						return RegMan.AllocateRegister(RegisterType.Normal);
				}
		}
	}
}
