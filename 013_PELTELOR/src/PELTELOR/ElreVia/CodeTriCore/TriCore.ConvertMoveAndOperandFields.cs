/*
 * Generates TriCore instruction words for a RISC back end. It covers scalar type conversion, bit
 * access on register values, stack pointer adjustment, constant loading, immediate addition and
 * the encoding of instruction fields. CodeConvert chooses a path from the source and target type
 * classes and the firmware version flags. For 64-bit values it pairs a register with its neighbour
 * through PartnerReg. The lower helpers build a 32-bit word with the Set_ field setters and append
 * it to m_code through AppendInstruction. Temporary registers come from the shared register
 * allocator and are returned with FreeRegister once the emitted code no longer needs them.
 */
using System;
using System.Collections;
using System.Diagnostics;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.Core.CompilerService; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Utilities;
// using _3S.ElreVia.Core.State; (not in the host stand-in; nothing of it is used)

namespace PELTELOR.ElreVia.CodeTriCore
{
    public partial class TriCore : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8,
                           IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3,
                           IRiscBackEnd2, IRiscBackEnd, ICodeRelocater, IRiscBackEndMisalignedAccess {

        #region IRiscBackEnd Members

        /// <summary>
        /// Returns the register that holds the converted value. This is usually RegSrc, converted
        /// in place, but widening to a 64-bit type can return a different register and free RegSrc,
        /// so callers must continue with the returned register.
        /// </summary>
        public IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit) {
            //If supported we just set the type using without emiting code
            if (bVersionGreaterEqualV35800)
            {
                if ((tcFrom == TypeClass.String && tcTo == TypeClass.String) || (tcFrom == TypeClass.WString && tcTo == TypeClass.WString)) {
                    return RegSrc;
                }
            }
            else if (tcFrom == tcTo) {
                // Older versions return any identical pair unchanged without emitting code.
                return RegSrc;
            }
            // Bool and Bit are converted into each other with no code.
            if (tcFrom == TypeClass.Bool && tcTo == TypeClass.Bit) {
                return RegSrc;
            }
            if (tcFrom == TypeClass.Bit && tcTo == TypeClass.Bool) {
                return RegSrc;
            }
            // Two LType classes keep their register pair as it is.
            if (Adapter.IsLType(tcFrom) && Adapter.IsLType(tcTo)) {
                return RegSrc;
            }
            // Real to real needs no instruction here.
            if (Adapter.IsReal(tcFrom) && Adapter.IsReal(tcTo)) {
                return RegSrc;
            }
            // Each flag is true when that side is both real and an LType. With an FPU only those
            // are asserted against; without one any real type is.
            bool bToLReal = Adapter.IsReal(tcFrom) && Adapter.IsLType(tcFrom);
            bool bFromLReal = Adapter.IsReal(tcTo) && Adapter.IsLType(tcTo);
            if (!FPU) {
                Assert(!Adapter.IsReal(tcFrom) && !Adapter.IsReal(tcTo), "real conversion type is not supported (CodeConvert)");
            } else {
                Assert(!bToLReal && !bFromLReal, "lreal conversion type is not supported (CodeConvert)");
            }
            // Past these assertions the pair is expected to be scalar and non-string.
            Assert(Adapter.IsScalar(tcFrom) && Adapter.IsScalar(tcTo), "only scalar conversion types are supported (CodeConvert)");
            Assert(!Adapter.IsString(tcFrom) && !Adapter.IsString(tcTo), "string conversion type is not supported (CodeConvert)");

            //1. Convert from or to LType
            if (Adapter.IsLType(tcTo)) //to LType = 64Bit
            {
                //Bug 15392: Conversion from SINT, BYTE and BOOL into LINT fails in implicit CAST.
                if (bVersionGreaterEqualV35800 && !bImplicit && Adapter.GetTypeSize(tcFrom) < 4) {
                    // For an explicit widening from a type under 4 bytes, this recursive call
                    // narrows the 32-bit register to the source width first so the upper bits
                    // match it. For example SInt to LInt calls CodeConvert(Reg, DInt, SInt), which
                    // reaches CodeExtractType(Reg, SInt, true) and sign-extends the low byte.
                    if (Adapter.IsSigned(tcFrom)) {
                        CodeConvert(RegSrc, TypeClass.DInt, tcFrom, false);
                    } else {
                        CodeConvert(RegSrc, TypeClass.DWord, tcFrom, false);
                    }
                }

                // A signed source fills the upper word with copies of the sign bit, so -5 gets a
                // partner of 0xFFFFFFFF and 7 gets a partner of 0.
                if (Adapter.IsSigned(tcFrom)) {
                    if (bVersionGreaterEqualV35800) {
                        // A pair needs an even low register with the partner at Num + 1. If the
                        // allocator returns any other register, it is freed and a fresh 64-bit
                        // register of tcTo is taken, which the code relies on to come with its own
                        // PartnerReg.
                        IRegister PartnerRegister = AllocateRegister(TypeClass.DWord);
                        if ((RegSrc.Num % 2 == 0) && (PartnerRegister.Num == RegSrc.Num + 1)) {
                            RegSrc.PartnerReg = PartnerRegister;
                        } else {
                            FreeRegister(PartnerRegister);
                            IRegister NewRegister = AllocateRegister(tcTo);
                            CodeMoveRegister(RegSrc, NewRegister, false);
                            FreeRegister(RegSrc);
                            RegSrc = NewRegister;
                        }
                        // The low word is copied into the partner and shifted right arithmetically
                        // by 31, leaving only the replicated sign bit.
                        CodeMoveRegister(RegSrc, RegSrc.PartnerReg, false);
                        PartnerRegister = RegSrc.PartnerReg;
                        // The shift must write into the partner itself; CodeOperatorConst may
                        // return a different register through the ref argument, which the
                        // assertion after it rejects.
                        if (!CodeOperatorConst(Operator.ArithShiftRight, TypeClass.DInt, RegSrc.PartnerReg, 31, ref PartnerRegister, false)) {
                            Assert(false, "Invalid operator usage");
                        }
                        Assert(PartnerRegister == RegSrc.PartnerReg, "Register changed!");
                        return RegSrc;
                    } else {
                        Assert(false, "conversion must be done externally (CodeConvert)");
                        return RegSrc;
                    }
                } else {
                    // An unsigned source gets a zeroed upper word. An even source reuses the next
                    // register as its partner when the allocator hands out exactly that one;
                    // otherwise the value moves to a fresh pair.
                    IRegister FreeReg;
                    if (RegSrc.Num % 2 == 0)
                    {
                        FreeReg = AllocateRegister(TypeClass.DWord);
                        if (FreeReg.Num == RegSrc.Num + 1) {
                            RegSrc.PartnerReg = FreeReg;
                            CodeClearRegister(FreeReg);
                            return RegSrc;
                        } else {
                            FreeRegister(FreeReg);
                            IRegister NewRegister = AllocateRegister(tcTo);
                            CodeMove(RegSrc, NewRegister);
                            CodeClearRegister(NewRegister.PartnerReg);
                            FreeRegister(RegSrc);
                            return NewRegister;
                        }
                    }
                    else
                    {
                        // For an odd source, the register just below it can serve as the low half.
                        // For example, a value in d5 with d4 allocated is moved to d4, d5 is
                        // cleared as the upper word, and d4 is returned.
                        IRegister FreeReg2 = AllocateRegister(TypeClass.DWord);
                        if (FreeReg2.Num == RegSrc.Num - 1)
                        {
                            FreeReg2.PartnerReg = RegSrc;
                            CodeMove(RegSrc, FreeReg2);
                            CodeClearRegister(RegSrc);
                            return FreeReg2;

                        }
                        else
                        {
                            FreeRegister(FreeReg2);
                            IRegister NewRegister = AllocateRegister(tcTo);
                            CodeMove(RegSrc, NewRegister);
                            CodeClearRegister(NewRegister.PartnerReg);
                            FreeRegister(RegSrc);
                            return NewRegister;
                        }
                    }
                }
            }
            // Narrowing from a 64-bit type. For targets ordered at or before Bit in TypeClass, the
            // two words are ORed so a value like 0x1_00000000, whose low word is 0, still tests
            // nonzero.
            if (Adapter.IsLType(tcFrom)) {
                if (tcTo <= TypeClass.Bit) {
                    CodeOperator(Operator.Bor, TypeClass.DWord, RegSrc, RegSrc.PartnerReg, ref RegSrc);
                }
                // The low word is then converted as a 32-bit DInt or DWord to the target, and the
                // partner is released and unlinked so the register is a plain 32-bit one again.
                if (Adapter.IsSigned(tcFrom)) {
                    CodeConvert(RegSrc, TypeClass.DInt, tcTo, bImplicit);
                } else {
                    CodeConvert(RegSrc, TypeClass.DWord, tcTo, bImplicit);
                }
                FreeRegister(RegSrc.PartnerReg);
                RegSrc.PartnerReg = null;
                return RegSrc;
            }
            //2. For implicit conversion between non-real values no code is needed.
            if (bImplicit && !Adapter.IsReal(tcFrom) && !Adapter.IsReal(tcTo)) {
                return RegSrc;
            }

            //3. Convert from and to Int, Uint, Bool, Bit, or to/from Real
            switch (tcTo) {
                case TypeClass.Bool:
                case TypeClass.Bit:
                    switch (tcFrom) {
                        case TypeClass.Byte:
                        case TypeClass.Word:
                        case TypeClass.DWord:
                        case TypeClass.SInt:
                        case TypeClass.Int:
                        case TypeClass.DInt:
                        case TypeClass.USInt:
                        case TypeClass.UInt:
                        case TypeClass.UDInt:
                        case TypeClass.Real:
                        case TypeClass.Time:
                        case TypeClass.Date:
                        case TypeClass.DateAndTime:
                        case TypeClass.TimeOfDay:
                        case TypeClass.Reference:
                        case TypeClass.Enum:
                            IRegister r = RegSrc;
                            // Compares the value with 0 and writes the result back into the same
                            // register, so any nonzero source becomes true. The assertion checks
                            // that no other register was substituted.
                            CodeSetOnConditionImmediate(Operator.LogicNonEqual, RegSrc, 0, ref r, false);
                            Assert(r == RegSrc, "register mismatch after call (CodeConvert)");
                            return r;
                        default:
                            // An unlisted source reports a user error and reaches the final return
                            // with RegSrc unchanged.
                            Adapter.AddError(UserErrorMessages.LoadString("ConversionNotSupported"));
                            break;
                    }
                    break;
                case TypeClass.Byte:
                case TypeClass.Word:
                case TypeClass.DWord:
                case TypeClass.SInt:
                case TypeClass.Int:
                case TypeClass.DInt:
                case TypeClass.USInt:
                case TypeClass.UInt:
                case TypeClass.UDInt:
                case TypeClass.Time:
                case TypeClass.Date:
                case TypeClass.DateAndTime:
                case TypeClass.TimeOfDay:
                case TypeClass.Reference:
                case TypeClass.Enum:
                    switch (tcFrom) {
                        case TypeClass.Bool:
                        case TypeClass.Bit: {
                                //Set high bits to 0 on condition to RegSrc != 0.
                                //(Need to set high bits only in case of conversion from Bool, Bit to Int, UInt, LInt, L)
                                IRegister r = RegSrc;
                                // Turns any nonzero Bool or Bit into a clean true value so no
                                // stray high bits survive in the wider integer.
                                CodeSetOnConditionImmediate(Operator.LogicNonEqual, RegSrc, 0, ref r, false);
                                Assert(r == RegSrc, "register mismatch after call (CodeConvert)");
                                return r;
                            }
                        case TypeClass.Real:
                            // Converts a float to an integer in place, rounding or truncation
                            // being up to the FPU helper; the target's signedness selects the
                            // variant.
                            FpuCodeConvertFloatToInt(RegSrc, RegSrc, Adapter.IsSigned(tcTo));
                            return RegSrc;
                        case TypeClass.Byte:
                        case TypeClass.Word:
                        case TypeClass.DWord:
                        case TypeClass.SInt:
                        case TypeClass.Int:
                        case TypeClass.DInt:
                        case TypeClass.USInt:
                        case TypeClass.UInt:
                        case TypeClass.UDInt:
                        case TypeClass.Time:
                        case TypeClass.Date:
                        case TypeClass.DateAndTime:
                        case TypeClass.TimeOfDay:
                        case TypeClass.Reference:
                        case TypeClass.Enum:
                            // Integer widths decide the extraction. Widening extends from the
                            // source width: signed sources are sign-extended and, for an unsigned
                            // target, then cut to the target width. For example, Int to DWord
                            // sign-extends 16 bits and then zero-extracts 4 bytes.
                            int nSizeFrom = Adapter.GetTypeSize(tcFrom);
                            int nSizeTo = Adapter.GetTypeSize(tcTo);
                            bool bSignedFrom = Adapter.IsSigned(tcFrom);
                            bool bSignedTo = Adapter.IsSigned(tcTo);
                            if (nSizeFrom < nSizeTo) {
                                if (bSignedFrom) {
                                    CodeExtractType(RegSrc, tcFrom, true);
                                    if (!bSignedTo) {
                                        CodeExtractType(RegSrc, tcTo, false);
                                    }
                                } else {
                                    CodeExtractType(RegSrc, tcFrom, false);
                                }
                            }
                            else if (bVersionGreaterEqualV35900 && nSizeFrom >= nSizeTo)
                            {
                                CodeExtractType(RegSrc, tcTo, bSignedTo);
                                // Leaves the inner switch; control passes to the outer break and
                                // the final return of RegSrc.
                                break;
                            } else if (nSizeFrom > nSizeTo) {
                                CodeExtractType(RegSrc, tcTo, bSignedTo);
                            } else if (nSizeFrom == nSizeTo && bSignedFrom != bSignedTo) {
                                CodeExtractType(RegSrc, tcTo, bSignedTo);
                            }

                            break;
                        default:
                            Adapter.AddError(UserErrorMessages.LoadString("ConversionNotSupported"));
                            break;
                    }
                    break;
                case TypeClass.Real:
                    switch (tcFrom) {
                        case TypeClass.Bool:
                        case TypeClass.Bit: {
                                //Set high bits to 0 on condition to RegSrc != 0
                                //(Need to set high bits only in case of conversion from Bool, Bit in Real)
                                IRegister r = RegSrc;
                                // Bool or Bit is normalised by the comparison first, so the
                                // unsigned int-to-float conversion yields exactly 0.0 or 1.0.
                                CodeSetOnConditionImmediate(Operator.LogicNonEqual, RegSrc, 0, ref r, false);
                                Assert(r == RegSrc, "register mismatch after call (CodeConvert)");
                                FpuCodeConvertIntToFloat(RegSrc, RegSrc, false);
                                return RegSrc;
                            }
                        case TypeClass.Byte:
                        case TypeClass.Word:
                        case TypeClass.DWord:
                        case TypeClass.SInt:
                        case TypeClass.Int:
                        case TypeClass.DInt:
                        case TypeClass.USInt:
                        case TypeClass.UInt:
                        case TypeClass.UDInt:
                        case TypeClass.Time:
                        case TypeClass.Date:
                        case TypeClass.DateAndTime:
                        case TypeClass.TimeOfDay:
                        case TypeClass.Reference:
                        case TypeClass.Enum:
                            // Applies only to signed sources narrower than 32 bits, such as SInt
                            // at 8 bits. DInt, at 32 bits, is passed unchanged.
                            if (bVersionGreaterEqualV3550 == false) {
                                //Bug 12704: in old firmware versions 
                                //we need to sign extend to 32 Bit
                                if (Adapter.IsSigned(tcFrom)) {
                                    int nSize = Adapter.GetTypeSize(tcFrom);
                                    if ((nSize * 8) < 32) {
                                        CodeExtractType(RegSrc, tcFrom, true);
                                    }
                                }
                            }
                            // The source's signedness picks a signed or unsigned integer-to-float
                            // conversion, done in place.
                            FpuCodeConvertIntToFloat(RegSrc, RegSrc, Adapter.IsSigned(tcFrom));
                            return RegSrc;
                    }
                    // Source types not listed for a Real target reach the final return without
                    // code or a reported error.
                    break;
                default:
                    Adapter.AddError(UserErrorMessages.LoadString("ConversionNotSupported"));
                    break;
            }
            // Returns RegSrc after an in-place conversion, or unchanged after a reported error.
            return RegSrc;

        }

        /// <summary>
        /// No jump table object is built; callers receive null.
        /// </summary>
        public IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd) {
            return null;
        }

        /// <summary>
        /// Emits no code for a jump table.
        /// </summary>
        public void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable rjt) {
        }
        /// <summary>
        /// Delegates to CodeMoveRegister with its flag set to true; CodeConvert calls
        /// CodeMoveRegister with false in one place and CodeMove in others.
        /// </summary>
        public void CodeMove(IRegister RegSrc, IRegister RegDest) {
            CodeMoveRegister(RegSrc, RegDest, true);
        }
        /// <summary>
        /// Only 32-bit registers are accepted (asserted by the missing partner). A count of at most
        /// 255 always fits the 16-bit signed immediate of CodeAddImmediate, so a false result comes
        /// from the register kinds and not from the value.
        /// </summary>
        public void CodeIncrement(IRegister Reg, byte byCount) {
            Debug.Assert(Reg.PartnerReg == null);
            if (!CodeAddImmediate(Reg, byCount, Reg)) {
                Adapter.AddError(UserErrorMessages.LoadString("Const16TooBig", "ADD"));
            }
        }
        /// <summary>
        /// Memory copy code is produced entirely by the front end.
        /// </summary>
        public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count) {
            FrontEnd.CodeMemcopy(RegSrc, RegDest, count);
        }
        /// <summary>
        /// String copy code is likewise left to the front end, with size and type class passed
        /// through.
        /// </summary>
        public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc) {

            FrontEnd.CodeStringCopy(RegSrc, RegDest, uiSize, tc);
        }

        /// <summary>
        /// Reports that no type class supports direct access, for any access kind.
        /// </summary>
        public bool HasDirectAccess(TypeClass tc, Access access) {
            return false;
        }

        /// <summary>
        /// Valid bit numbers are 0 to 63, but an out-of-range number only records an error and
        /// generation continues.
        /// </summary>
        public void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr) {
            if (nBitNr >= (8 * 8) || nBitNr < 0) {
                Adapter.AddError(UserErrorMessages.LoadString("BitNrOutOfRange"));
            }
            // Bits above 31 live in the upper word. Get reads from RegSrc's partner, while other
            // kinds write RegDest's partner, and the number is rebased, so bit 40 becomes bit 8 of
            // the partner.
            if (nBitNr > 31) {
                if (access == Access.Get) {
                    if (RegSrc.PartnerReg == null) {
                        Adapter.AddError(UserErrorMessages.LoadString("OperationNeeds64BitInt"));
                    }
                    RegSrc = RegSrc.PartnerReg;
                } else {
                    if (RegDest.PartnerReg == null) {
                        Adapter.AddError(UserErrorMessages.LoadString("OperationNeeds64BitInt"));
                    }
                    RegDest = RegDest.PartnerReg;
                }
                nBitNr -= 32;
            }

            if (access == Access.Get) {
                // Extracts a single bit at nBitNr from RegSrc into RegDest.
                CodeExtractBitsImmediate(RegSrc, (uint)nBitNr, 1, RegDest, false);
                return;
            }
            // Any access other than Get, Clear, Set or SetReset emits nothing.
            if (access != Access.Clear && access != Access.Set && access != Access.SetReset) {
                return;
            }
            // RegSrc controls a conditional jump to the skip label. For Set and Clear the mask
            // step runs only on the path that does not jump. For SetReset that path sets the bit
            // and the jump target clears it.
            IRegister tmpReg = AllocateRegister(TypeClass.DWord);
            string strSkipSRElem = Adapter.MakeUniqueLabel("__SetResetLabel__");
            CodeJump(RegSrc, strSkipSRElem, true);
            switch (access) {
                case Access.Set:
                    //Create Mask in tmpReg
                    ms_Int64Union.m_ulong = 0;
                    // Only the low 32 bits of the shared union are used as the mask; bit 3 gives
                    // 0x8, loaded as a DWord constant.
                    ms_Int64Union.m_uint0 = 1u << nBitNr;
                    CodeLoadConstant(ms_Int64Union.m_long, TypeClass.DWord, tmpReg);

                    //Set Bit
                    CodeBoolOpRegister(Operator.Bor, RegDest, tmpReg, RegDest, false);

                    DefineLabel(strSkipSRElem);
                    break;
                case Access.Clear:
                    //Create Mask in tmpReg
                    ms_Int64Union.m_ulong = 0;
                    // Inverted mask, so bit 3 gives 0xFFFFFFF7 and the AND clears only that bit.
                    ms_Int64Union.m_uint0 = ~(1u << nBitNr);
                    CodeLoadConstant(ms_Int64Union.m_long, TypeClass.DWord, tmpReg);

                    //Clear Bit
                    CodeBoolOpRegister(Operator.And, RegDest, tmpReg, RegDest, false);

                    DefineLabel(strSkipSRElem);
                    break;
                case Access.SetReset:
                    //Create Mask in tmpReg
                    ms_Int64Union.m_ulong = 0;
                    ms_Int64Union.m_uint0 = 1u << nBitNr;
                    CodeLoadConstant(ms_Int64Union.m_long, TypeClass.DWord, tmpReg);

                    //Set Bit
                    CodeBoolOpRegister(Operator.Bor, RegDest, tmpReg, RegDest, false);

                    //Jump to Lable
                    string strSetResetLabel2 = Adapter.MakeUniqueLabel("__SRBackendLabel2__");
                    // Jumps over the reset block once the bit has been set, so only one of the two
                    // blocks runs.
                    CodeJump(strSetResetLabel2);

                    DefineLabel(strSkipSRElem);

                    ms_Int64Union.m_ulong = 0;
                    ms_Int64Union.m_uint0 = ~(1u << nBitNr);
                    CodeLoadConstant(ms_Int64Union.m_long, TypeClass.DWord, tmpReg);

                    //Reset Bit
                    CodeBoolOpRegister(Operator.And, RegDest, tmpReg, RegDest, false);

                    DefineLabel(strSetResetLabel2);
                    break;
            }
            // The mask register is released after every branch of the switch.
            FreeRegister(tmpReg);

        }

        public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr) {
            // This overload only asserts in debug builds and emits no code.
            Debug.Assert(false, "use of the function is obsolete (CodeMemoryBitAccess)");
        }

        public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc) {
            // Asserts and emits no code, whatever type class is given.
            Assert(false, "direct memory access is not possible (CodeMemoryBitAccess)");
        }

        /// <summary>
        /// Raises the stack pointer by nStackToClear, which must be a multiple of 4. When the
        /// amount does not fit CodeAddImmediate's 16-bit field, for example 40000, it is loaded
        /// into a temporary data register and added register to register.
        /// </summary>
        public void CodeFreeStack(int nStackToClear) {
            Assert(nStackToClear % 4 == 0, "stack is not aligned (CodeFreeStack)");
            IRegister NewReg = StackPointer;
            if (!CodeAddImmediate(StackPointer, nStackToClear, StackPointer)) {
                //16 Bit überschritten
                IRegister DxReg = AllocateRegister(TypeClass.DInt);
                // Casting through uint keeps the 32-bit bit pattern, so the loaded constant is a
                // non-negative 64-bit value.
                CodeLoadConstant((long)(uint)(nStackToClear), TypeClass.DInt, DxReg);
                CodeOperator(Operator.Add, TypeClass.DInt, StackPointer, DxReg, ref NewReg);
                FreeRegister(DxReg);
            }
            // The addition must write back into StackPointer itself; any other result register is
            // asserted against.
            Assert(NewReg == StackPointer, "register mismatch after call (CodeFreeStack)");
        }

        /// <summary>
        /// Lowers the stack pointer by nStackToCreate; the stack grows toward lower addresses here.
        /// </summary>
        public void CodeAllocateStack(int nStackToCreate) {
            Assert(nStackToCreate % 4 == 0, "stack is not aligned (CodeAllocateStack)");
            IRegister NewReg = StackPointer;
            if (!CodeAddImmediate(StackPointer, -nStackToCreate, StackPointer)) {
                //16 Bit überschritten
                IRegister DxReg = AllocateRegister(TypeClass.DInt);
                // Negating first gives the two's-complement pattern, so -40000 becomes 0xFFFF63C0;
                // adding that 32-bit value wraps and subtracts 40000 from the stack pointer.
                CodeLoadConstant((long)(uint)(-nStackToCreate), TypeClass.DInt, DxReg);
                CodeOperator(Operator.Add, TypeClass.DInt, StackPointer, DxReg, ref NewReg);
                FreeRegister(DxReg);
            }
            Assert(NewReg == StackPointer, "register mismatch after call (CodeAllocateStack)");
        }

        /// <summary>
        /// No optimisation pass is applied to the compiled entries or labels.
        /// </summary>
        public void OptimizeCode(ArrayList alCompiledEntries, Hashtable htLabels) {
        }

        #endregion

        #region Utility functions

        /// <summary>
        /// Address registers 10 to 15 and data registers 8 to 15 count as upper context; everything
        /// else is not.
        /// </summary>
        private bool IsUpperContextRegister(IRegister Reg) {
            if (IsAddressRegister(Reg) && (Reg.Num >= 10) && (Reg.Num <= 15)) {
                return true;
            }
            if (IsDataRegister(Reg) && (Reg.Num >= 8) && (Reg.Num <= 15)) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Callee-saved means upper context or the R_IP register.
        /// </summary>
        private bool IsCalleeSavedRegister(IRegister Reg) {
            if (IsUpperContextRegister(Reg)) {
                return true;
            }
            if (Reg == R_IP) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True exactly for the signed 16-bit range, -32768 to 32767.
        /// </summary>
        private bool FitsInShort(int nOffset) {

            return (nOffset <= 32767) && (nOffset >= -32768);
        }

        /// <summary>
        /// Loads a 32-bit constant. A zero with no relocation becomes a plain register clear. An
        /// address-register target is built in a temporary data register and moved at the end,
        /// because the move and immediate instructions used here target a data register.
        /// </summary>
        private void CodeLoadConstant(uint ui, IRegister RegDest, bool bRelocate, int iArea) {
            if (ui == 0 && !bRelocate) {
                CodeClearRegister(RegDest);
                return;
            }

            uint uiInstruction = 0;
            IRegister RegPhys = RegDest;

            if (IsAddressRegister(RegDest)) {
                RegPhys = AllocateRegister(TypeClass.DWord);
            }

            // Values that fit a signed 16-bit immediate, including 0xFFFFFFFF, which casts to -1,
            // take a single move unless relocation is requested.
            if (FitsInImmediate((int)ui, 16, true) && !bRelocate) {

                CodeMoveImmediate((int)ui, RegPhys, true);

            } else {
                // Otherwise the low halfword is moved first, and a second word carries the high
                // halfword with RegPhys in both ra and rc. For example 0x12345678 splits into
                // 0x5678 and 0x1234. A relocation is attached to the first entry.
                ms_Int32Union.m_uint = ui;
                InstructionEntry Ent = CodeMoveImmediate(ms_Int32Union.m_ushort0, RegPhys, false);
                if (Ent == null) {
                    Adapter.AddError(UserErrorMessages.LoadString("Constant2Big"));
                }
                Set_op1(ref uiInstruction, 0x9b);
                Set_ra(ref uiInstruction, RegPhys);
                Set_rc(ref uiInstruction, RegPhys);
                Set_immediate16(ref uiInstruction, ms_Int32Union.m_ushort1, false);
                AppendInstruction(uiInstruction);
                if (bRelocate) {
                    Ent.SetRelocation(iArea);
                }
            }

            if (IsAddressRegister(RegDest)) {
                CodeMove(RegPhys, RegDest);
                FreeRegister(RegPhys);
            }
        }

        /// <summary>
        /// A data register is cleared with a zero move immediate; any other register uses
        /// CodeMoveHighToAddress with 0.
        /// </summary>
        private void CodeClearRegister(IRegister Reg) {
            if (IsDataRegister(Reg)) {
                CodeMoveImmediate(0, Reg, false);
            } else {
                CodeMoveHighToAddress(0, Reg);
            }
        }

        private bool CodeAddImmediate(IRegister RegSrc, int nImmediate, IRegister RegDest) {

            uint uiInstruction = 0;
            IRegister RegPhys = RegSrc;

            if (IsDataRegister(RegDest)) {

                Set_op1(ref uiInstruction, 0x1b);
                Set_rc(ref uiInstruction, RegDest);
                if (!Set_immediate16(ref uiInstruction, nImmediate, true)) {
                    return false;
                }
                if (!IsDataRegister(RegSrc)) {
                    if (bVersionGreaterEqualV3520) {
                        RegPhys = AllocateRegister(TypeClass.DWord);
                        CodeMove(RegSrc, RegPhys);
                    } else {
                        return false;
                    }
                }
                Set_ra(ref uiInstruction, RegPhys);

            } else if (IsAddressRegister(RegDest)) {

                // Address targets use a different opcode and field layout: the target goes in ra,
                // the source in rb, and the value in a 16-bit offset field.
                Set_op1(ref uiInstruction, 0xd9);
                Set_ra(ref uiInstruction, RegDest);
                if (!Set_offset16(ref uiInstruction, nImmediate)) {
                    return false;
                }
                if (!IsAddressRegister(RegSrc)) {
                    if (bVersionGreaterEqualV3520) {
                        RegPhys = AllocateRegister(TypeClass.Pointer);
                        CodeMove(RegSrc, RegPhys);
                    } else {
                        return false;
                    }
                }
                Set_rb(ref uiInstruction, RegPhys);

            }
            AppendInstruction(uiInstruction);
            if (RegPhys != RegSrc) {
                FreeRegister(RegPhys);
            }
            return true;
        }

        //erzeugt instruction und schreibt sie in den instructionstream
        private InstructionEntry AppendInstruction(uint uiInstruction) {

            // Wraps the word in an InstructionEntry, appends it to m_code and returns the entry so
            // a caller can refer to it afterwards.
            InstructionEntry inst = new InstructionEntry(uiInstruction);
            m_code.AppendEntry(inst);
            return inst;
        }

        //schreibt instruction in den instructionstream
        private void AppendInstruction(IRiscCompiledCodeEntry cce) {
            // Appends an already built entry without wrapping it.
            m_code.AppendEntry(cce);
        }

        #region Set_... funktionen

        public void Set_op1(ref uint uiInstruction, uint uiValue) {
            // The two numbers read as start bit and width. op1 fills bits 0 to 7, and op2 and its
            // shorter variants start at bits 20, 21 or 22.
            BitHelper.SetBits(ref uiInstruction, 0, 8, uiValue);
        }
        private void Set_op2(ref uint uiInstruction, uint uiValue) {
            BitHelper.SetBits(ref uiInstruction, 20, 8, uiValue);
        }
        private void Set_op2_short(ref uint uiInstruction, uint uiValue) {
            BitHelper.SetBits(ref uiInstruction, 20, 4, uiValue);
        }
        private void Set_op2_wc9(ref uint uiInstruction, uint uiValue) {
            BitHelper.SetBits(ref uiInstruction, 21, 7, uiValue);
        }
        private void Set_op2_wo10(ref uint uiInstruction, uint uiValue) {
            BitHelper.SetBits(ref uiInstruction, 22, 6, uiValue);
        }
        public void Set_ra(ref uint uiInstruction, IRegister reg) {
            // A null register records an error and leaves the field as it was, so the caller still
            // appends the word.
            if (reg == null) {
                Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed"));
                return;
            }
            // Register fields are 4 bits wide, holding register numbers 0 to 15; ra sits at bit 8.
            BitHelper.SetBits(ref uiInstruction, 8, 4, reg.Num);
        }
        private void Set_rb(ref uint uiInstruction, IRegister reg) {
            if (reg == null) {
                Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed"));
                return;
            }
            // rb occupies the 4 bits starting at bit 12.
            BitHelper.SetBits(ref uiInstruction, 12, 4, reg.Num);
        }
        private void Set_rc(ref uint uiInstruction, IRegister reg) {
            if (reg == null) {
                Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed"));
                return;
            }
            // rc occupies the top 4 bits, starting at bit 28.
            BitHelper.SetBits(ref uiInstruction, 28, 4, reg.Num);
        }
        private void Set_rd(ref uint uiInstruction, IRegister reg) {
            if (reg == null) {
                Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed"));
                return;
            }
            // rd occupies the 4 bits starting at bit 24.
            BitHelper.SetBits(ref uiInstruction, 24, 4, reg.Num);
        }

        #endregion

        #endregion
    }
}
