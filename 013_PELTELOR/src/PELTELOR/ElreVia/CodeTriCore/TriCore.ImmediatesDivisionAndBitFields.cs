using System;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeTriCore
{
    public partial class TriCore : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, ICodeRelocater, IRiscBackEndMisalignedAccess
    {
        /// <summary>
        /// encode offset10 of the instruction format offset-regoffset
        /// the offset may have values from -512 to +511
        /// </summary>
        /// <param name="nOffset">the offset</param>
        /// <param name="uiInstruction">the instruction is changed in the offset10 bits</param>
        private void Set_offset10(ref uint uiInstruction, int nOffset)
        {
            // Bits 0..5 of the offset go to instruction bits 16..21 and bits 6..9 go to bits
            // 28..31. For example, -1 (0xFFFFFFFF) gives 0x3F and 0xF. Bits above 9 are dropped,
            // so the range check must come first.
            if (FitsInImmediate(nOffset, 10, true))
            {
                //offset is smaller than +-512 the low part could be used
                uint uio10 = 0;
                uint uio4 = 0;
                if (nOffset != 0)
                {
                    uio10 = BitHelper.GetBits((uint)nOffset, 0, 6);
                    uio4 = BitHelper.GetBits((uint)nOffset, 6, 4);
                }
                BitHelper.SetBits(ref uiInstruction, 16, 6, uio10);
                BitHelper.SetBits(ref uiInstruction, 28, 4, uio4);
            }
            else
            {
                // Out-of-range offsets only report an error and leave uiInstruction unchanged. The
                // caller still gets no failure result.
                Adapter.AddError(UserErrorMessages.LoadString("Offset10TooLittle"));
            }
        }

        /// <summary>
        /// encode offset16 of the instruction format offset-regoffset
        /// the offset may have values from -32768 to +32767
        /// </summary>
        /// <param name="uiInstruction">the instruction</param>
        /// <param name="nOffset">the offset</param>
        private bool Set_offset16(ref uint uiInstruction, int nOffset)
        {
            // The same split as offset10, plus bits 10..15 going to instruction bits 22..27. For
            // example, 0x1234 gives 0x34, 0x8 and 0x04.
            if (FitsInImmediate(nOffset, 16, true))
            {
                uint uio10 = 0;
                uint uio4 = 0;
                uint uio6 = 0;
                if (nOffset != 0)
                {
                    uio10 = BitHelper.GetBits((uint)nOffset, 0, 6);
                    uio4 = BitHelper.GetBits((uint)nOffset, 6, 4);
                    uio6 = BitHelper.GetBits((uint)nOffset, 10, 6);
                }
                BitHelper.SetBits(ref uiInstruction, 16, 6, uio10);
                BitHelper.SetBits(ref uiInstruction, 28, 4, uio4);
                BitHelper.SetBits(ref uiInstruction, 22, 6, uio6);
                return true;
            }
            // On false nothing has been written into uiInstruction. The caller must handle the
            // failure, because no error is reported here.
            return false;
        }

        /// <summary>
        /// set the disp15 value in the instruction
        /// </summary>
        /// <param name="uiInstruction">the instruction</param>
        public void Set_disp15(ref uint uiInstruction, int nDisp15)
        {
            // The accepted range is -16384..16383. A negative value is cast to uint and its low 15
            // bits form the two's-complement field.
            if (FitsInImmediate(nDisp15, 15, true))
            {
                uint uiDisp15 = (uint)nDisp15;
                BitHelper.SetBits(ref uiInstruction, 16, 15, uiDisp15);
            }
            else
            {
                Adapter.AddError(UserErrorMessages.LoadString("Disp15TooSmall"));
            }
        }

        /// <summary>
        /// set the disp24 value in the instruction
        /// </summary>
        /// <param name="uiInstruction">the instruction</param>
        public void Set_disp24(ref uint uiInstruction, int nDisp24)
        {
            // The accepted range is -8388608..8388607. For example, 0x123456 puts 0x3456 into bits
            // 16..31 and 0x12 into bits 8..15.
            if (FitsInImmediate(nDisp24, 24, true))
            {
                uint uiDisp24 = (uint)nDisp24;
                uint uiLow16 = BitHelper.GetBits(uiDisp24, 0, 16);
                uint uiHigh8 = BitHelper.GetBits(uiDisp24, 16, 8);
                BitHelper.SetBits(ref uiInstruction, 16, 16, uiLow16);
                BitHelper.SetBits(ref uiInstruction, 8, 8, uiHigh8);
            }
            else
            {
                Adapter.AddError(UserErrorMessages.LoadString("Disp24TooSmall"));
            }
        }

        /// <summary>
        /// The 16-bit immediate sits at instruction bits 12..27. The range is -32768..32767 when
        /// signed and 0..65535 when unsigned.
        /// </summary>
        private bool Set_immediate16(ref uint uiInstruction, int nImmediate, bool bSigned)
        {
            if (FitsInImmediate(nImmediate, 16, bSigned))
            {
                BitHelper.SetBits(ref uiInstruction, 12, 16, (uint)nImmediate);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The 9-bit immediate sits at instruction bits 12..20. The range is -256..255 when signed
        /// and 0..511 when unsigned.
        /// </summary>
        private bool Set_immediate9(ref uint uiInstruction, int nImmediate, bool bSigned)
        {
            if (FitsInImmediate(nImmediate, 9, bSigned))
            {
                BitHelper.SetBits(ref uiInstruction, 12, 9, (uint)nImmediate);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Byte and word sizes are checked against the 10-bit offset range (-512..511). 4 and 8
        /// byte sizes are checked against the 16-bit range (-32768..32767). Any other size asserts
        /// and reports false.
        /// </summary>
        private bool FitsInImmediateTyped(int nOffset, int nTypeSize)
        {
            switch (nTypeSize)
            {
                case 1:
                case 2:
                    return FitsInImmediate(nOffset, 10, true);
                case 4:
                case 8:
                    return FitsInImmediate(nOffset, 16, true);
            }
            Assert(false, "type size is not supported (FitsInImmediateTyped)");
            return false;
        }

        /// <summary>
        /// test if an immediate value fits into the immediate fields
        /// </summary>
        public bool FitsInImmediate(int nImmediate, int nSize, bool bSigned)
        {
            // The cast keeps the bit pattern, so a negative value becomes a large unsigned number.
            // In the unsigned branch this means every negative value fails.
            uint uiImmediate = (uint)nImmediate;

            if (bSigned)
            {
                //sign expansion to int
                uint bits;
                // Each mask covers the field's sign bit and all bits above it. For example, the
                // mask for size 9 starts at bit 8, giving a range of -256..255.
                switch (nSize)
                {
                    case 9:
                        bits = 0xffffff00;
                        break;
                    case 10:
                        bits = 0xfffffe00;
                        break;
                    case 15:
                        bits = 0xffffc000;
                        break;
                    case 16:
                        bits = 0xffff8000;
                        break;
                    case 24:
                        bits = 0xff800000;
                        break;
                    default:
                        Assert(false, "type size is not supported for signed immediate values (FitsInImmediate)");
                        return false;
                }

                // test the sign
                uint t = bits & uiImmediate;
                // The value fits only when the masked bits are all equal, which means all ones for
                // a negative value or all zeros for a positive one. For example, with size 10,
                // -512 gives t == bits (fits) and 512 gives t = 0x200 (does not fit).
                if ((t == bits) || (t == 0)) return true;
                return false;
            }
            else
            {
                //compare unsigned
                switch (nSize)
                {
                    // Only 4 is accepted as an unsigned size, never as a signed one. Asking for
                    // signed size 4 asserts.
                    case 4: 
                        if (uiImmediate > 0x0000000f)
                            return false;
                        break;
                    case 9:
                        if (uiImmediate > 0x000001ff)
                            return false;
                        break;
                    case 10:
                        if (uiImmediate > 0x000003ff)
                            return false;
                        break;
                    case 15:
                        if (uiImmediate > 0x00007fff)
                            return false;
                        break;
                    case 16:
                        if (uiImmediate > 0x0000ffff)
                            return false;
                        break;
                    case 24:
                        if (uiImmediate > 0x00ffffff)
                            return false;
                        break;
                    default:
                        Assert(false, "type size is not supported for unsigned immediate values  (FitsInImmediate)");
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The test determines if a register is an Adress register.
        /// </summary>
        /// <param name="reg">The register</param>
        /// <returns>true - the register is an address register</returns>
        public bool IsAddressRegister(IRegister reg)
        {
            if (reg == null)
            {
                Assert(false, "a null register will be checked (IsAddressRegister)");
                return false;
            }
            return reg.Type == RegisterType.aRegister;
        }

        /// <summary>
        /// The test determines if a register is a data register.
        /// </summary>
        /// <param name="reg">The register</param>
        /// <returns>true - the register is a data register</returns>
        private bool IsDataRegister(IRegister reg)
        {
            if (reg == null)
            {
                Assert(false, "a null register will be checked (IsDataRegister)");
                return false;
            }
            return reg.Type == RegisterType.dRegister;
        }

        /// <summary>
        /// Test if a register and its partner is a a dbouble register. All Registers d0,d2,d4,..., 
        /// a0,a2,a4,... are the first register of a double register pair.
        /// </summary>
        private bool IsDoubleRegister(IRegister reg)
        {
            if (reg == null)
            {
                Assert(false, "a null register will be checked (IsDoubleRegister)");
                return false;
            }
            // Only even-numbered registers that have a partner count as a pair start, so an odd
            // register never qualifies even if it has a partner.
            return (reg.PartnerReg != null && reg.Num % 2 == 0);
        }

        /// <summary>
        /// Encode division between two registers. For remainder calculation the flag bDiv must set to false.
        /// The 2 operands RegOp, RegOpB can be a pointer or a data register (conventional notation).
        /// Pointer on pointer operations are not supported. 
        /// The RegDest must be a data register (the next higher registers are allocated).
        /// </summary>
        /// <param name="RegOpA">first operand register</param>
        /// <param name="RegOpB">second operand register</param>
        /// <param name="RegDest">result register</param>
        /// <param name="bDiv">the operation is division, remainder else</param>
        private void CodeDivRegister(IRegister RegOpA, IRegister RegOpB, IRegister RegDest, TypeClass tc, bool bDiv)
        {
            IRegister RegWork = RegDest; // work register is DRegDest
            IRegister RegOpBT = RegOpB;  // operand register B is DRegOpB (only used as an input)
            IRegister RegOpAT = RegOpA;  // operand register A is DRegOpA (only used as an input)

            // From this version on, non-data operands are copied into temporary data registers.
            // Older versions reject them with an error.
            if (bVersionGreaterEqualV3520)
            {
                ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref RegOpAT, ref RegOpBT, ref RegWork);
            }
            else if (!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
            {
                Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed", Adapter.GetOperatorText(Operator.Div)));
                return;
            }

            // The divide-by-zero check is emitted before the division so it tests the divisor
            // actually used (RegOpBT). Doing it later would let a zero divisor reach the division
            // steps.
            if (bVersionGreaterEqualV33140 && _bGenerateTrapForDivByZero)
            {
                CodeGenerateTrapForDivByZero(RegOpBT, TRICORE_SWTRAP_DIVIDEBYZERO, tc == TypeClass.REAL);
            }
            
            // allocate a double register and use op1 = 107 'unsinged division step' twice        
            //
            IRegister RegDoubleReg = AllocateRegister(TypeClass.LINT);

            //encode unsigned steps with remainder
            //
            uint uiEncodeUnSignStepsRem = 0;

            //op1 = 107 'unsinged division step'  RC/DIV  rc = rd/rb remainder
            Set_op1(ref uiEncodeUnSignStepsRem, 0x6B);
            Set_rb(ref uiEncodeUnSignStepsRem, RegOpBT);            //rb    divisor
            Set_rd(ref uiEncodeUnSignStepsRem, RegDoubleReg);       //rd hi dividend
            Set_rc(ref uiEncodeUnSignStepsRem, RegDoubleReg);       //rc hi quotient        

            //encode unsigned steps with rest first then div
            //
            uint uiEncodeUnSignStepsRestThenDiv = uiEncodeUnSignStepsRem;
            BitHelper.SetBits(ref uiEncodeUnSignStepsRem, 20, 4, (uint)0x0F);   //rest in this instruction
            BitHelper.SetBits(ref uiEncodeUnSignStepsRestThenDiv, 20, 4, (uint)0x0E);   //rest in next instruction


            //encode unsigned steps only div
            //
            uint uiEncodeUnSignStepsDiv = uiEncodeUnSignStepsRem;
            BitHelper.SetBits(ref uiEncodeUnSignStepsDiv, 20, 4, 0x0D);   //div in this instruction

            //encode unsigned shifted division
            //
            uint uiEncodeUnSignDiv = 0;
            Set_op1(ref uiEncodeUnSignDiv, 0x4B);                   // op1 = 'division between two data registers shifted'
            SetOperandsInInstruction(RegOpAT, RegOpBT, RegDoubleReg, ref uiEncodeUnSignDiv);

            // Signed division emits the shifted divide, then steps of the remainder form, then one
            // final divide step. Unsigned emits the same number of steps plus one, all of the
            // rest-then-divide form. The counts depend on type size: 4 bytes gives 4 or 5 steps, 2
            // bytes gives 2 or 3, and 1 byte gives 1 or 2.
            switch (Adapter.GetTypeSize(tc))
            {
                case 4:
                    if (Adapter.IsSigned(tc))
                    {
                        Set_op2(ref uiEncodeUnSignDiv, 0x1A);               // op2 = '32 bit signed division shifted'
                        AppendInstruction(uiEncodeUnSignDiv);
                        AppendInstruction(uiEncodeUnSignStepsRem);      //  4x call the unsigned steps
                        AppendInstruction(uiEncodeUnSignStepsRem);
                        AppendInstruction(uiEncodeUnSignStepsRem);
                        AppendInstruction(uiEncodeUnSignStepsRem);
                        AppendInstruction(uiEncodeUnSignStepsDiv);       // call last unsigned step
                    }
                    else
                    {
                        Set_op2(ref uiEncodeUnSignDiv, 0x0A);              // op2 = '32 bit unsigned division shifted'
                        AppendInstruction(uiEncodeUnSignDiv);
                        AppendInstruction(uiEncodeUnSignStepsRestThenDiv);    //  4x call the unsigned steps
                        AppendInstruction(uiEncodeUnSignStepsRestThenDiv);
                        AppendInstruction(uiEncodeUnSignStepsRestThenDiv);
                        AppendInstruction(uiEncodeUnSignStepsRestThenDiv);
                    }
                    break;

                case 2:
                    if (Adapter.IsSigned(tc))
                    {
                        Set_op2(ref uiEncodeUnSignDiv, 0x3A);              // op2 = '16 bit signed division shifted'
                        AppendInstruction(uiEncodeUnSignDiv);
                        AppendInstruction(uiEncodeUnSignStepsRem);      // 2x call the unsigned steps
                        AppendInstruction(uiEncodeUnSignStepsRem);
                        AppendInstruction(uiEncodeUnSignStepsDiv);       // call last unsigned step
                    }
                    else
                    {
                        Set_op2(ref uiEncodeUnSignDiv, 0x2A);              // op2 = '16 bit unsigned division shifted'
                        AppendInstruction(uiEncodeUnSignDiv);
                        AppendInstruction(uiEncodeUnSignStepsRestThenDiv);    // 2x call the unsigned steps
                        AppendInstruction(uiEncodeUnSignStepsRestThenDiv);
                    }
                    break;

                case 1:
                    if (Adapter.IsSigned(tc))
                    {
                        Set_op2(ref uiEncodeUnSignDiv, 0x5A);                // op2 = '8 bit signed division shifted'
                        AppendInstruction(uiEncodeUnSignDiv);
                        AppendInstruction(uiEncodeUnSignStepsRem);      //1x  call the unsigned step
                        AppendInstruction(uiEncodeUnSignStepsDiv);      //1x  call last unsigned step
                    }
                    else
                    {
                        Set_op2(ref uiEncodeUnSignDiv, 0x4A);              // op2 = '8 bit unsigned division shifted'
                        AppendInstruction(uiEncodeUnSignDiv);
                        AppendInstruction(uiEncodeUnSignStepsRestThenDiv);    //1x  call the unsigned steps
                    }
                    break;

                default:
                    // On an unsupported size the temporary operand registers and the pair are
                    // released and no result is moved into RegDest.
                    Assert(false, "type size is not supported (CodeDivRegister)");
                    CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegOpAT, RegOpBT, RegWork, NO_MOVE);
                    FreeRegister(RegDoubleReg);
                    return;
            }

            // Which half is copied decides between quotient and remainder. Swapping them would
            // turn division into remainder and the reverse.
            if (bDiv)
            {
                CodeMoveRegister(RegDoubleReg, RegWork, false); //extract the quotient from the double register, remainder (upper half part low part of double register)
            }
            else
            {
                CodeMoveRegister(RegDoubleReg.PartnerReg, RegWork, false); //extract the remainder from the double register, quotient (lower half part high part of double register)
            }

            CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegOpAT, RegOpBT, RegWork, MOVE_TO_ORGDEST);
            // The pair is freed only after the result has been copied out of it.
            FreeRegister(RegDoubleReg);
        }

        private void CodeGenerateTrapForDivByZero(IRegister RegOp, uint uiTrapTin, bool bReal)
        {
            Assert(IsDataRegister(RegOp), "operand must be data register (CodeGenerateTrapForDivByZero)");

            uint op = 0;
            IRegister RegOpB = RegOp;

            // For REAL the divisor is masked with 0x7FFFFFFF, which clears the sign bit, so that
            // -0.0 traps as well as +0.0. Both conditions are evaluated, because & does not
            // short-circuit.
            if (bVersionGreaterEqualV351500 &  bReal)
            {
                RegOpB = AllocateRegister(TypeClass.DWORD);
                // must clear exponent and sign
                CodeLoadConstant(0x7FFFFFFF, TypeClass.DWORD, RegOpB);
                CodeOperator(Operator.BoolAnd, TypeClass.DWORD, RegOp, RegOpB, ref RegOpB);
            }

            Set_op1(ref op, 0xF6);
            Set_rb(ref op, RegOpB);
            // This writes 0x06 into bits 8..11 of the compare instruction.
            BitHelper.SetBits(ref op, 8, 4, 0x06);  //rd=d0
            AppendInstruction(op);

            op = 0;
            Set_op1(ref op, 0xAD);
            // The trap number fills bits 12..20. Values wider than 9 bits do not fit this field.
            BitHelper.SetBits(ref op, 12, 9, uiTrapTin);  //TIN
            BitHelper.SetBits(ref op, 21, 7, 0x04);  //TYPE=SW Class A
            AppendInstruction(op);

            // A NOP always follows the trap instruction.
            AppendInstruction(TRICORE_NOP);

            // This frees the masked copy allocated above and uses the same condition, so it only
            // frees what was allocated.
            if (bVersionGreaterEqualV351500 & bReal)
            {
                FreeRegister(RegOpB);
            }

        }

        /// <summary>
        /// The instruction performs boolean and logical operations on data registers.
        /// The command works on d-data registers immediate and register
        /// The operators are '&', '&&', 'OR', '||', '^'
        /// To reduce the code size, the command has to be sorted (Relocater.cs method
        /// DoOptimizationDisplacement2, and CreateList.cs method InsertMinMaxTriCore).
        /// </summary>
        /// <param name="op">The operator.</param>
        /// <param name="RegOpA">A register model of the first operant.</param>
        /// <param name="RegOpB">A register model of the second operant.</param>
        /// <param name="RegDest">A register model of the destination</param>
        /// <example>RegDest = RegOpA & RegOpB;</example>
        private void CodeBoolOpRegister(Operator op, IRegister RegOpA, IRegister RegOpB, IRegister RegDest, bool bLogical)
        {

            IRegister RegWork = RegDest; // work register is DRegDest
            IRegister RegOpAT = RegOpA;  // operand register A is DRegOpA ((only used as an input)
            IRegister RegOpBT = RegOpB;  // operand register B is DRegOpB (only used as an input)

            // All three operands become data registers here. The CleanUp calls below must receive
            // the same original/temporary pairs, so they can move the result back and free the
            // temporaries.
            if (bVersionGreaterEqualV3520)
            {
                ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref RegOpAT, ref RegOpBT, ref RegWork);

            }
            else if (!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) ||
                    !IsDataRegister(RegDest))
            {
                Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed", Adapter.GetOperatorText(op)));
                return;
            }

            uint code = 0;
            Set_op1(ref code, 0x0F);
            SetOperandsInInstruction(RegOpAT, RegOpBT, RegWork, ref code);

            // Shl chooses between sub-opcode 0 (bLogical) and 1.
            switch (op)
            {
                case Operator.BoolAnd:
                case Operator.BoolAndLogical:
                    Set_op2(ref code, 8);
                    break;
                case Operator.BoolOr:
                case Operator.BoolOrLogical:
                    Set_op2(ref code, 10);
                    break;
                case Operator.BoolXor:
                case Operator.BoolXorLogical:
                    Set_op2(ref code, 12);
                    break;
                case Operator.Shl:
                    if (bLogical) Set_op2(ref code, 0);
                    else Set_op2(ref code, 1);
                    break;
                default:
                    Assert(false, "operator is not supported (CodeBoolOpRegister)");
                    // Unsupported operators release the temporaries without writing to RegDest.
                    CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegOpAT, RegOpBT, RegWork, NO_MOVE);
                    return;
            }

            //Use this instruction for boolean and, or, exclusive or
            // d15.1 = d15.1 <op> d15.1
            AppendInstruction(code); // d
            CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegOpAT, RegOpBT, RegWork, MOVE_TO_ORGDEST);
        }

        /// <summary>
        /// The instruction perfoms conditional operations on data and pointer register.
        /// The command works on d-data registers with all possible combinations
        /// of register and immediates. The command works on p-pointer register
        /// with all possible combinations (pointer, data, immediate).
        /// to reduce the code size the command has to be sorted
        /// (Relocater.cs method DoOptimizationDisplacement2 and 
        /// CreateList.cs method InsertMinMaxTRiCore).
        /// A mixed operation is not possible between pointer and data.
        /// The operators are '==', '!' '<=' '<' '>' '>='.
        ///  </summary>
        ///  <param name="op">The operator.</param>
        ///  <param name="RegOpA">A register model of the first operant.</param>
        ///  <param name="RegOpB">A register model of the second operant.</param>
        ///  <param name="RegDest">A register model of the destination</param>
        ///  <param name="bSigned">A variable type in the source is signed.</param>
        /// <example>RegDest = RegOpA ">" RegOpB;</example>
        private void CodeSetOnConditionRegister(Operator op, IRegister RegOpA, IRegister RegOpB, IRegister RegDest, bool bSigned)
        {
            // Comparison results can only be written to a data register. A non-data destination
            // gets a temporary DINT, and on older versions it is rejected with an error.
            IRegister RegTemp = RegDest; // used if RegDest is not DReg

            if (!IsDataRegister(RegDest)) // not a data register then a alternative is used
            {
                if (bVersionGreaterEqualV3520)
                {
                    RegTemp = AllocateRegister(TypeClass.DINT);  // first create a temporary data register
                }
                else
                {
                    Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowedInDest", Adapter.GetOperatorText(op)));
                    return;
                }
            }

            IRegister RegOpAT = RegOpA; // used for temporary operand register
            IRegister RegOpBT = RegOpB; // used for temporary operand register

            IRegister RegT = null;

            // allow pointer data mixed instructions if V3300
            //
            if (bVersionGreaterEqualV3300)
            {

                if (IsAddressRegister(RegOpA) && IsDataRegister(RegOpB))
                {
                    RegOpAT = AllocateRegister(TypeClass.DWORD);
                    CodeMove(RegOpA, RegOpAT);
                    RegT = RegOpAT;
                }
                else if (IsDataRegister(RegOpA) && IsAddressRegister(RegOpB))
                {
                    RegOpBT = AllocateRegister(TypeClass.DWORD);
                    CodeMove(RegOpB, RegOpBT);
                    RegT = RegOpBT;
                }

            }

            //insert the instruction old d registers
            //
            uint code = 0;
            SetOperandsInInstruction(RegOpAT, RegOpBT, RegTemp, ref code);

            //test the d combination
            if (IsDataRegister(RegOpAT) && IsDataRegister(RegOpBT))
            {
                //d registers only
                Set_op1(ref code, 0xB);

                // Only equal, not-equal, less-than and greater-or-equal are encoded (the callers swap
                // the operands for the others). Any other operator asserts.
                switch (op)
                {
                    case Operator.Ge:
                        if (bSigned) Set_op2(ref code, 0x14);
                        else Set_op2(ref code, 0x15);
                        break;
                    case Operator.Lt:
                        if (bSigned) Set_op2(ref code, 0x12);
                        else Set_op2(ref code, 0x13);
                        break;
                    case Operator.Eq:
                    case Operator.NotNe:
                        // Data-register equal and not-equal use one code regardless of
                        // bSigned, unlike the ordered comparisons.
                        Set_op2(ref code, 0x10);    // unsigned only if simulation type struct pointer
                        break;
                    case Operator.Ne:
                    case Operator.NotEq:
                        Set_op2(ref code, 0x11);    // unsigned only if simulation type struct pointer
                        break;
                    default:
                        Assert(false, "operator is not supported on data registers (CodeSetOnConditionRegister)");
                        if (RegT != null) FreeRegister(RegT);
                        if (RegDest != RegTemp) FreeRegister(RegTemp);
                        return;
                }
            }
            else if (IsAddressRegister(RegOpAT) && IsAddressRegister(RegOpBT))
            {
                //ok the combination of old d registers or a registers
                Set_op1(ref code, 0x1);

                // Address-register comparisons use a separate opcode group, and the ordered
                // comparisons here are unsigned.
                switch (op)
                {
                    case Operator.Ge:
                        Set_op2(ref code, 0x43);
                        break;
                    case Operator.Lt:
                        Set_op2(ref code, 0x42);
                        break;
                    case Operator.Eq:
                    case Operator.NotNe:
                        Set_op2(ref code, 0x40);   // unsigned only
                        break;
                    case Operator.Ne:
                    case Operator.NotEq:
                        Set_op2(ref code, 0x41);   // unsigned only
                        break;
                    default:
                        Assert(false, "operator is not supported on address registers (CodeSetOnConditionRegister)");
                        if (RegT != null) FreeRegister(RegT);
                        if (RegDest != RegTemp) FreeRegister(RegTemp);
                        return;
                }
            }
            else
            {
                // A register not possible in one instruction
                Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", Adapter.GetOperatorText(op)));
                // Every early exit frees both possible temporaries, so allocations made above do
                // not leak.
                if (RegT != null) FreeRegister(RegT);
                if (RegDest != RegTemp) FreeRegister(RegTemp);
                return;
            }

            //allocate a data register dest then set at the end
            AppendInstruction(code);
            // The result is moved to the original destination if a temporary data register was
            // used.
            CleanUpDRegOperand(RegDest, RegTemp, MOVE_TO_ORGDEST);

            //free the additional register
            if (RegT != null) FreeRegister(RegT);
        }

        /// <summary>
        /// The instruction perfoms conditional operations on data and pointer register
        /// with 9 bit immediates.
        /// this command has the same function as "CodeSetOnConditionRegister"
        /// </summary>
        private bool CodeSetOnConditionImmediate(Operator op, IRegister RegOpA, int nImmediate, ref IRegister RegDest, bool bSigned)
        {
            uint code = 0;

            // The immediate is checked before any register changes. Returning false here leaves
            // nothing to clean up and nothing emitted.
            if (!Set_immediate9(ref code, nImmediate, bSigned)) return false;

            IRegister RegTemp = RegDest;
            IRegister RegOpAT = RegOpA;  // operand register A is DRegOpA (only used as an input)

            // Unlike the register form, this conversion is not gated by version.
            Change1stOperandAndDestToDRegs(RegOpA, RegDest, ref RegOpAT, ref RegTemp);

            Set_op1(ref code, 0x8B);
            SetOperandsInInstruction(RegOpAT, null, RegTemp, ref code);

            switch (op)
            {
                case Operator.GtEqual:
                    if (bSigned) Set_op2_wc9(ref code, 0x14);
                    else Set_op2_wc9(ref code, 0x15);
                    break;
                case Operator.Lt:
                    if (bSigned) Set_op2_wc9(ref code, 0x12);
                    else Set_op2_wc9(ref code, 0x13);
                    break;
                case Operator.Equals: case Operator.Equal:
                case Operator.EqualEx:
                    Set_op2_wc9(ref code, 0x10);
                    break;
                case Operator.LogicNonEqual: case Operator.NotEqual:
                case Operator.NotEqualEx:
                    Set_op2_wc9(ref code, 0x11);
                    break;
                default:
                    Assert(false, "operator is not supported (CodeSetOnConditionImmediate)");
                    CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegOpAT, RegTemp, NO_MOVE);
                    return false;
            }

            AppendInstruction(code);
            // RegDest is passed by ref and may be replaced by the register that actually holds the
            // result.
            CleanUp1stDRegOperandAndChangeToNewDest(RegOpA, ref RegDest, RegOpAT, RegTemp);
            return true;
        }

        /// <summary>
        /// The instruction performs boolean and logical operations on data registers and immediates.
        /// The command works on d-data registers immediate and register
        /// The operators are '&', '&&', 'OR', '||', '^'
        /// To reduce the code size, the command has to be sorted (Relocater.cs method
        /// DoOptimizationDisplacement2, and CreateList.cs method InsertMinMaxTriCore).
        /// </summary>
        /// <param name="op">The operator.</param>
        /// <param name="RegOpA">A register model of the first operant.</param>
        /// <param name="nImmediate">An extended immediate as second operant.</param>
        /// <param name="RegDest">A register model of the destination</param>
        private bool CodeBoolOpImmediate(Operator op, IRegister RegOpA, int nImmediate, IRegister RegDest, bool bLogical)
        {
            IRegister RegWork = RegDest; // work register is DRegDest
            IRegister RegOpAT = RegOpA;  // operand register A is DRegOpA (only used as an input)

            // On older versions non-data operands are rejected before anything is emitted.
            if (bVersionGreaterEqualV3520)
            {
                Change1stOperandAndDestToDRegs(RegOpA, RegDest, ref RegOpAT, ref RegWork);
            }
            else if (!IsDataRegister(RegOpA) || !IsDataRegister(RegDest))
            {
                Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed", Adapter.GetOperatorText(op)));
                return false;
            }

            uint code = 0;
            Set_op1(ref code, 0x8F);
            SetOperandsInInstruction(RegOpAT, null, RegWork, ref code);

            // Only Shl takes a signed 9-bit immediate (-256..255). The other operators accept
            // 0..511, so a negative mask fails here and false is returned.
            if (op == Operator.BoolNot)
            {
                // not has no immediate force 0
                Set_immediate9(ref code, 0, false);
            }
            else if (op == Operator.Shl)
            {
                if (!Set_immediate9(ref code, nImmediate, true))
                {
                    // On failure the temporaries are released without a move, and false tells the
                    // caller nothing was emitted.
                    CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegOpAT, RegWork, NO_MOVE);
                    return false;
                }
            }
            else
            {
                if (!Set_immediate9(ref code, nImmediate, false))
                {
                    CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegOpAT, RegWork, NO_MOVE);
                    return false;
                }
            }

            switch (op)
            {
                case Operator.BoolAnd:
                case Operator.BoolAndLogical:
                    Set_op2_wc9(ref code, 0x8);
                    break;
                case Operator.BoolOr:
                case Operator.BoolOrLogical:
                    Set_op2_wc9(ref code, 0xA);
                    break;
                case Operator.BoolXor:
                case Operator.BoolXorLogical:
                    Set_op2_wc9(ref code, 0xC);
                    break;
                case Operator.BoolNot:
                    Set_op2_wc9(ref code, 0xB);
                    break;
                case Operator.Shl:
                    if (bLogical) Set_op2_wc9(ref code, 0x0);
                    else Set_op2_wc9(ref code, 0x1);
                    break;
                default:
                    Assert(false, "operator is not supported (CodeBoolOpImmediate)");
                    CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegOpAT, RegWork, NO_MOVE);
                    return false;
            }

            AppendInstruction(code);
            // The result goes back to RegDest only after the instruction has been appended.
            CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegOpAT, RegWork, MOVE_TO_ORGDEST);
            return true;
        }

        /// <summary>
        /// extract last bits depending on tc type
        /// </summary>
        private void CodeExtractType(IRegister RegDest, TypeClass tc, bool bSigned)
        {
            // Width is size in bytes times 8. For example, a 2-byte type extracts bits 0..15 and
            // sign- or zero-extends them.
            uint uiWidth = (uint)(Adapter.GetTypeSize(tc) * 8);
            CodeExtractBitsImmediate(RegDest, 0, uiWidth, RegDest, bSigned);
        }

        private void CodeExtractBitsImmediate(IRegister RegSrc, uint uiPos, uint uiWidth, IRegister RegDest, bool bSigned)
        {
            // A 32-bit width needs no extraction. The width field is 5 bits, so the value 32 could
            // not be encoded anyway.
            if (uiWidth == 32) return; // type is already in reg compiler generated

            IRegister RegWork = RegDest; // work register is DRegDest
            IRegister RegOpAT = RegSrc;  // operand register A is DRegOpA (only used as an input)

            if (bVersionGreaterEqualV3520)
            {
                Change1stOperandAndDestToDRegs(RegSrc, RegDest, ref RegOpAT, ref RegWork);
            }
            else if (!IsDataRegister(RegSrc) || !IsDataRegister(RegDest))
            {
                Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed", "ExtractBits"));
                return;
            }

            // A field must lie within 32 bits. For example, pos 24 with width 16 is rejected,
            // because 24 + 16 > 32.
            if (uiPos < 0 || uiWidth <= 0 || uiPos + uiWidth > 32 || uiPos >= 32)
            {
                Adapter.AddError(UserErrorMessages.LoadString("ParamOutOfRangeInBitOp", "ExtractBits"));
                return;
            }

            uint code = 0;
            Set_op1(ref code, 0x37);
            SetOperandsInInstruction(RegOpAT, null, RegWork, ref code);
            // Width goes to bits 16..20 and position to bits 23..27. Both are below 32 after the
            // check above.
            BitHelper.SetBits(ref code, 16, 5, uiWidth);
            BitHelper.SetBits(ref code, 23, 5, uiPos);
            // Bits 21..22 choose sign extension (2) or zero extension (3) of the extracted field.
            if (bSigned) BitHelper.SetBits(ref code, 21, 2, 0x2);               //op2 = EXTR
            else BitHelper.SetBits(ref code, 21, 2, 0x3);                       //op2 = EXTR.U

            AppendInstruction(code);
            CleanUp1stDRegOperandAndDest(RegSrc, RegDest, RegOpAT, RegWork, MOVE_TO_ORGDEST);
        }

        /// <summary>
        /// inserts bits
        /// </summary>
        private void CodeInsertBitsImmediate(IRegister RegOpA, IRegister RegOpB, uint uiPos, uint uiWidth, IRegister RegDest)
        {
            IRegister RegWork = RegDest;  // work register is DRegDest
            IRegister RegOpAT = RegOpA;   // operand register A is DRegOpA (only used as an input)
            IRegister RegOpBT = RegOpB;   // operand register A is DRegOpB (only used as an input)

            if (bVersionGreaterEqualV3520)
            {
                ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref RegOpAT, ref RegOpBT, ref RegWork);
            }
            else if (!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
            {
                Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed", "InsertBits"));
                return;
            }

            // This uses the same range rule as extraction: pos + width must not exceed 32.
            if (uiPos < 0 || uiWidth <= 0 || uiPos + uiWidth > 32 || uiPos >= 32)
            {
                Adapter.AddError(UserErrorMessages.LoadString("ParamOutOfRangeInBitOp", "InsertBits"));
                return;
            }

            uint code = 0;
            Set_op1(ref code, 0x37);
            SetOperandsInInstruction(RegOpAT, RegOpBT, RegWork, ref code);
            BitHelper.SetBits(ref code, 16, 5, uiWidth);
            // Bits 21..22 stay 0, which selects insertion.
            BitHelper.SetBits(ref code, 23, 5, uiPos);
            //2: op2 INSERT nothing to change

            AppendInstruction(code);
            // RegDest receives the result of inserting from RegOpB into RegOpA.
            CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegOpAT, RegOpBT, RegWork, MOVE_TO_ORGDEST);
        }

        /// <summary>
        /// The commands loads the destination register with a  immediate 16 bit value.
        /// The destination register must be bigger or equal than immediate.
        /// The command stores lower or upper part of d register. 
        /// The command works on d-data registers for a-pointer use CodeMoveHighToAddress.
        /// If an immediate value at the destination register is forced, then all other bits are cleared.
        /// The method use the two triple core instruction for the immediate load. Not all values are allowed.
        /// No other constants allowed the CbaCode has to handle other cases.
        /// A mixture of a and d registers is not allowed.
        /// </summary>		
        /// <param name="nImmediate">The constant.</param>
        /// <param name="DRegDest">A register model of the destionation</param>
        /// <returns>the code instruction</returns>
        private InstructionEntry CodeMoveImmediate(int nImmediate, IRegister DRegDest, bool bSigned)
        {
            // On newer versions an address destination only asserts and encoding continues. On
            // older versions it is an error and null is returned.
            if (!IsDataRegister(DRegDest))
            {
                if (bVersionGreaterEqualV3520)
                    Assert(false, "a constant will be moved to an address register (CodeMoveImmediate)");
                else
                {
                    Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowedInMoveConst"));
                    return null;
                }
            }

            uint code = 0;
            Set_rc(ref code, DRegDest);

            // null is returned without appending when the value does not fit. The signed range is
            // -32768..32767 and the unsigned range is 0..65535, and callers must load other
            // constants another way.
            if (!Set_immediate16(ref code, nImmediate, bSigned)) return null;
            if (bSigned) Set_op1(ref code, 0x3B);       // op1: MOV
            else Set_op1(ref code, 0xBB);               // op1: MOV.U

            return AppendInstruction(code);             // rc = value        
        }

        /// <summary>
        /// The command stores the upper 16 bit of a immediate 16 bit value into a pointer register.
        /// The command works on a-pointer registers.
        ///  For d-data use CodeMoveImmediate.
        /// </summary>
        /// <param name="nImmediate"> The constant.</param>
        /// <param name="ARegDest">The register model of the address destination.</param>
        /// <returns>the code instruction</returns>
        private InstructionEntry CodeMoveHighToAddress(int nImmediate, IRegister ARegDest)
        {
            Assert(IsAddressRegister(ARegDest), "destination must be an address register (CodeMoveHighToAddress)");

            uint code = 0;
            Set_op1(ref code, 0x91);                    // op1: MOVH. A        
            Set_rc(ref code, ARegDest);

            // The value is checked as signed, so halves above 0x7FFF must be passed as negative
            // numbers to be accepted.
            if (!Set_immediate16(ref code, nImmediate, true))   // ra = value << 16
                return null;

            return AppendInstruction(code);             // rc = value        
        }

        /// <summary>
        /// the command subtracts data registers RegOpB from RegOpA and stores the result in RegDest.
        /// the method handles the conventinal notation (pointer on pointer operations not allowed)
        /// </summary>
        /// <param name="RegOpA">operand register A</param>
        /// <param name="RegOpB">operand register B</param>
        /// <param name="RegDest">destination register</param>
        private void CodeSubRegister(IRegister RegOpA, IRegister RegOpB, IRegister RegDest)
        {
            uint code = 0;

            IRegister RegWork = RegDest; // work register is DRegDest
            IRegister RegOpAT = RegOpA;  // operand register A is DRegOpA (only used as an input)
            IRegister RegOpBT = RegOpB;  // operand register A is DRegOpB (only used as an input)

            // Subtraction follows the same operand conversion and cleanup rules as the other
            // register operations.
            if (bVersionGreaterEqualV3520)
            {
                ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref RegOpAT, ref RegOpBT, ref RegWork);
            }
            else if (!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
            {
                Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed", Adapter.GetOperatorText(Operator.Sub)));
                return;
            }

            Set_op1(ref code, 0x0B);
            Set_op2(ref code, 0x08);
            // The order of operands matters here: the result is RegOpA minus RegOpB.
            SetOperandsInInstruction(RegOpAT, RegOpBT, RegWork, ref code);

            AppendInstruction(code);

            CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegOpAT, RegOpBT, RegWork, MOVE_TO_ORGDEST);
        }

    };
}
