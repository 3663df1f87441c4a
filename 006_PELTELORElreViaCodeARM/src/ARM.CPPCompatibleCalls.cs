using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;
// using _3S.ElreVia.TargetSettings; (not in the host stand-in; nothing of it is used)


namespace PELTELOR.ElreVia.CodeARM
{
    public partial class ARM :
        IRiscBackEnd13, // (V3.5SP12)
		IRiscBackEnd12, // (V3.5SP10)
		IRiscBackEnd11, // (V3.5SP9)
		IRiscBackEnd10, // (V3.5SP7)
		IRiscBackEnd9, // (V3.5SP6)
        IRiscBackEnd8, // (V3.5SP4)
        IRiscBackEnd7, // (V3.5SP3)
        IRiscBackEnd6, // .net -> int64 code generation for X/Y operations, bool<->ptr casts, division,modulo on longs -> external funcs
        IRiscBackEnd5, // .net -> int64 code generation for *, +, - operators, arithmetic assignments (*=, +=, -=), -(unary minus)
        IRiscBackEnd4, // .net -> int64 code generation for load/store, int32<->int64 casts, sdword<->real casts, real<->real casts, int64 comparisons
        IRiscBackEnd3, // CmpLive
        IRiscBackEnd2, // .net -> backend & CmpLive general
        IRiscBackEnd, // DisableFlags
        IRiscBackEndDirectCall, // .net -> direct call generation
        IRiscBackEndDisassembler, // .net -> disassembler generation
        IRiscBackEndExceptionInfo, // .net -> exception information generation
        ICPPCompatibleBackEnd, // .net -> c++ compatible signature calls
        IRiscBackEndMisalignedAccess, // .net -> OperandCreator
		ITryCatchBackEnd, // .net -> TryCatchCodeGeneration
        IAtomicLoadStore64BackEnd
    {

        #region Constants

        // SoftARM Bedingungscodes für bedingte Sprünge:
        private static readonly byte SA_COP_EQ = 0;
        private static readonly byte SA_COP_NE = 1;
        private static readonly byte SA_COP_HS = 2;
        private static readonly byte SA_COP_LO = 3;
        private static readonly byte SA_COP_HI = 8;
        private static readonly byte SA_COP_LS = 9;
        private static readonly byte SA_COP_GE = 10;
        private static readonly byte SA_COP_LT = 11;
        private static readonly byte SA_COP_GT = 12;
        private static readonly byte SA_COP_LE = 13;
        private static readonly byte SA_COP_AL = 14;

        // Offsets in stack or in memory must not be greater then MAXOFF.
        private static readonly UInt16 SA_MAXOFF = 1023;
        // Offsets that are used in conditional jump instructions must not be greater than this:
        private static readonly UInt32 SA_MAXBRAPOS = (4194302 / 2);
        // All labels must be inside this distance to the current address:
        private static readonly UInt32 SA_MAXBRA = 16777215;
        // Offsets in stack or in memory must not be greater then MAXOFF.
        private static readonly UInt16 SA_MAXFPUOFF = 255;
        // Opcode for instructions cop, cmp and nop:
        private static readonly UInt32 OC_SA_NOP = (UInt32)6 << 28;

        #endregion

        #region Member functions

        /// <summary>
        /// Builds the per-argument type class list for a call site. The result is the shared
        /// m_tcInputs list, which is cleared and refilled on every call, so a caller must not keep
        /// it across another GetInputTypes call.
        /// </summary>
        private List<TypeClass> GetInputTypes(SortedList<int, IAssignmentExpression> sortedInputAssigns) {
            // Generate typeclass list
            if (m_tcInputs == null) {
                m_tcInputs = new List<TypeClass>();
            }
            m_tcInputs.Clear();
            for (int i = 0; i < sortedInputAssigns.Count; i++) {
                IAssignmentExpression ae = sortedInputAssigns.Values[i];
                TypeClass tc = ae.Type.Class;
                // ARM backends should also support union typing
                bool bIsUnion = false;
                if (ae.Type.Class == TypeClass.USERDEF) {
                    IUserdefType utype = ae.Type as IUserdefType;
                    bIsUnion = IsInterfaceUnion(utype);
                }
                // Anything that is neither scalar nor an interface union is reported as an error
                // and recorded as DWORD, so the list keeps one entry per argument and later
                // index-based lookups stay aligned.
                if (!Adapter.IsScalar(tc) && !bIsUnion) {
                    tc = TypeClass.DWORD; // fall-back, error will be reported anyway
                    AppendError("Structured value types not allowed in external function calls");
                }
                m_tcInputs.Add(tc);
            }

            return m_tcInputs;
        }

        /// <summary>
        /// Builds the type class list from a callee's own input variables, for the prologue. This
        /// overload also overwrites the shared m_tcInputs list.
        /// </summary>
        private List<TypeClass> GetInputTypes(SortedList<int, IVariable> alInputVariables) {
            // Generate typeclass list
            if (m_tcInputs == null) {
                m_tcInputs = new List<TypeClass>();
            }
            m_tcInputs.Clear();
            for (int i = 0; i < alInputVariables.Count; i++) {
                IVariable iv = alInputVariables.Values[i];
                // The dereferenced class is used first; a REFTOTYPE input and any USERDEF type are
                // then both passed as a single pointer-sized value.
                TypeClass tc = iv.CompiledType.DeRefType.Class;
                // Operator support for VAR_INPUT, POINTER TO
                if (iv.CompiledType.Class == TypeClass.REFTOTYPE) {
                    tc = TypeClass.POINTER; // VAR_INPUT needs address
                } else if (tc == TypeClass.USERDEF) {
                    tc = TypeClass.POINTER; // simulate void pointer
                }
                m_tcInputs.Add(tc);
            }

            return m_tcInputs;
        }

        /// <summary>
        /// Marks the argument registers r0..r3 that the inputs occupy and returns their byte size.
        /// For example, under Clang the inputs (DINT, LINT) give r0, then r1 skipped for 8-byte
        /// alignment, then r2/r3. The mask is 0b1111 and the result is 16.
        /// </summary>
        private int GetParameterRegisterMask(List<TypeClass> tcInputs, out UInt16 usMask) {
            usMask = 0;

            int curReg = 0; // Current register
            foreach (TypeClass tc in tcInputs) {
                bool bIsLType = Adapter.IsLType(tc);
                // Under Clang an L-type value must start in an even register. The skipped odd
                // register is still put in the mask so the prologue stores it and the saved area
                // keeps the stack layout.
                if (Clang && bIsLType) {
                    if (curReg % 2 != 0) {
                        // Skip one register to align to 8 bytes
                        SetRegister(ref usMask, (uint)curReg);
                        curReg++;
                        if (curReg > 3) {
                            break;
                        }
                    }
                }

                // Set register(pair) for this parameter
                SetRegister(ref usMask, (uint)curReg);
                curReg++;
                if (bIsLType) {
                    if (curReg <= 3) {
                        SetRegister(ref usMask, (uint)curReg);
                    }
                    curReg++;
                }
                // Only four argument registers exist. curReg can reach 5 when a pair starts at r3,
                // but only r3 is put in the mask then.
                if (curReg > 3) {
                    break;
                }
            }

            // The returned value counts 4 bytes for every argument register position stepped
            // over, including any skipped for alignment.
            return Math.Min(curReg, 4) * 4;
        }

        /// <summary>
        /// Returns the argument register, or register pair, for the parameter at iIndexParameter.
        /// It walks the earlier parameters with the same alignment rules as
        /// GetParameterRegisterMask. It returns null when the parameter starts beyond r3 and is
        /// passed on the stack.
        /// </summary>
        private IRegister GetParameterRegister(int iIndexParameter, List<TypeClass> tcInputs, IRegisterManager2 localRegMan) {
            // Find register for parameter with given index
            int iReg = 0; // Current register
            TypeClass tc = TypeClass.VOID;
            for (int i = 0; i <= iIndexParameter; i++) {
                tc = tcInputs[i];
                if (tc == TypeClass.USERDEF) {
                    // pointer is stored as DWORD
                    tc = TypeClass.DWORD;
                } else {
                    Assert(Adapter.IsScalar(tc), "Scalar type expected");
                }
                int iRegWidth = 0;
                if (Adapter.IsLType(tc)) {
                    iRegWidth = 2;
                    // This odd-register skip must match the one in GetParameterRegisterMask, or
                    // the prologue and the call site would disagree on where a parameter lives.
                    if (Clang && iReg % 2 != 0) {
                        // skip one register to align to 8 bytes
                        iReg++;
                    }
                } else {
                    iRegWidth = 1;
                }
                if (i == iIndexParameter) {
                    // This is the parameter we're looking for
                    break;
                }
                iReg += iRegWidth;
            }

            if (iReg > 3) {
                // parameter on stack
                return null;
            }

            IRegister rRetVal = null;
            // Select the register to be used for passing this parameter
            if (!Adapter.IsLType(tc)) {
                rRetVal = localRegMan.GetRegister((uint)iReg, RegisterType.INT); // We don't care about floats here
                Assert(rRetVal.Usage == 0 && rRetVal.PartnerReg == null, "Register already in use");
            } else {
                IRegister r1 = localRegMan.GetRegister((uint)iReg, RegisterType.INT); // We don't care about floats here
                Assert(r1.Usage == 0 && r1.PartnerReg == null, "Register already in use");
                // An L-type starting at r3 gets only r3 with no partner. The caller sees
                // PartnerReg == null and places the upper word on the stack.
                if (iReg < 3) {
                    IRegister r2 = localRegMan.GetRegister((uint)iReg + 1, RegisterType.INT); // We don't care about floats here
                    Assert(r2.Usage == 0 && r2.PartnerReg == null, "Register already in use");
                    rRetVal = MakeRegisterPair(r1, r2, tc);
                } else {
                    rRetVal = r1;
                }
            }

            return rRetVal;
        }

        /// <summary>
        /// Saves the incoming argument registers of a C++-compatible block with one store-multiple,
        /// so the parameters lie in memory next to each other. Returns the number of bytes pushed,
        /// or 0 on a stack alignment mismatch, in which case nothing is stored.
        /// </summary>
        private int GenerateCPPCompatibleProlog(ISignature signature) {
            if (Clang) {
                // Clang needs a stack alignment of 8 here, and every other compiler needs 4. The
                // assert text names 4 in both branches.
                if (m_nStackAlignment != 8) {
                    Assert(false, "CPP compatible calls needs a stack alignment of 4!");
                    return 0;
                }
            } else {
                if (m_nStackAlignment != 4) {
                    Assert(false, "CPP compatible calls needs a stack alignment of 4!");
                    return 0;
                }
            }
            SortedList<int, IVariable> Inputs = SortVariables(signature.AllInputs);
            List<TypeClass> tcInputs = GetInputTypes(Inputs);
            UInt16 usMask = 0;
            int nParameterRegisterSize = GetParameterRegisterMask(tcInputs, out usMask);
            if (nParameterRegisterSize > 0) {
                CodeStoreMultiple(usMask);
            }
            return nParameterRegisterSize;
        }

        /// <summary>
        /// Loads the single output of a C++-compatible block into r0, or into r0/r1 for an L-type,
        /// from its frame slot. The signature must have exactly one output, otherwise nothing is
        /// emitted.
        /// </summary>
        private void GenerateCPPCompatibleEpilog(ISignature signature) {
            IVariable[] Outputs = signature.Outputs;
            if (Outputs == null || Outputs.Length != 1) {
                Assert(false, "Invalid c++ compatible attribute");
                return;
            }

            IVariable CPPReturn = Outputs[0];
            TypeClass tcReturn;
            if (bVersionGreaterEqualV351400) {
                if (!Adapter.IsScalar(CPPReturn.CompiledType.Class)
                    && Adapter.IsLikeScalar(CPPReturn.CompiledType)) {
                    tcReturn = TypeClass.DWORD;
                } else if (CPPReturn.CompiledType.Class == TypeClass.REF) {
                    tcReturn = CPPReturn.CompiledType.BaseType.Class;
                } else {
                    tcReturn = CPPReturn.CompiledType.Class;
                }
            } else {
                tcReturn = CPPReturn.CompiledType.DeRefType.Class;
            }
            if (tcReturn == TypeClass.USERDEF) {
            // Pointer stored as POINTER
                tcReturn = TypeClass.POINTER;
            }
            Assert(Adapter.IsScalar(tcReturn), "Scalar type expected");
            IRegister RegReturn = null;
            if (Adapter.IsLType(tcReturn)) {
                IRegister r1 = RegMan.GetRegister(0, RegisterType.INT);
                IRegister r2 = RegMan.GetRegister(1, RegisterType.INT);
                RegReturn = MakeRegisterPair(r1, r2, TypeClass.LWORD);
            } else {
                RegReturn = RegMan.GetRegister(0, RegisterType.INT);
            }
            Assert(RegReturn.Usage == 0 &&
                ((RegReturn.PartnerReg == null)
                || (RegReturn.PartnerReg.Usage == 0)),
                "Register already in use");
            CodeCPPEpilogLoad(tcReturn, RegReturn, CPPReturn.DataLocation.Offset);
        }

        /// <summary>
        /// nOffset is the frame-pointer-relative slot of the value and must be negative, because
        /// the LDR encoding below always subtracts the offset.
        /// </summary>
        private void CodeCPPEpilogLoad(TypeClass tc, IRegister RegReturn, int nOffset) {
            Assert(nOffset < 0, "c++ epilog load");

            // A 64-bit value is split into two 32-bit loads. In little-endian order the low word
            // is at nOffset and goes to RegReturn, while the high word is at nOffset + 4 and goes
            // to the partner register. Motorola order swaps which word is at each address.
            if (Adapter.IsLType(tc)) {
                if (!MotorolaByteOrder) {
                    CodeCPPEpilogLoad(TypeClass.DWORD, RegReturn.PartnerReg, nOffset + 4);
                    CodeCPPEpilogLoad(TypeClass.DWORD, RegReturn, nOffset);
                } else {
                    CodeCPPEpilogLoad(TypeClass.DWORD, RegReturn.PartnerReg, nOffset);
                    CodeCPPEpilogLoad(TypeClass.DWORD, RegReturn, nOffset + 4);
                }
                return;
            }

            Assert(FitsInImmediate(nOffset), "c++ epilog load");

            // Only the low 12 bits of the absolute offset fit the immediate field. For example,
            // nOffset -8 gives 0x008, which loads from FP - 8.
            UInt32 Address = (UInt32)Math.Abs(nOffset) & 0xFFF;
            UInt32 Instruction = MakeEmptyInstruction(SA_COP_AL);                   // Condition: always
            UInt32 RegR = RegReturn.Num << 12;                                          // RegisterD
            UInt32 RegS = R_FP.Num << 16;                                           // RegisterA
            UInt32 InstrType = 0x05100000;                                          // 0x0510 0000 LDR (pre-indexed, negative offset)

            AppendInstruction(Instruction | RegR | RegS | InstrType | Address);
        }

        /// <summary>
        /// Reports whether type is a user-defined type whose signature carries the UNION flag. A
        /// USERDEF whose signature is not found in m_scope counts as no union.
        /// </summary>
        private bool IsInterfaceUnion(IType type) {
            if (type.Class == TypeClass.USERDEF) {
                IUserdefType updType = type as IUserdefType;
                ISignature signatureType = m_scope[updType.SignatureId]; // Access signature via scope instead of cache
                if (signatureType != null) {
                    if (signatureType.GetFlag(SignatureFlag.UNION)) {
                        // Flag is set, type is an interface union
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Computes the C++ instance pointer from the block pointer in R_IP and stores it at
        /// nInstancePtrOffset from the frame pointer. The order matters: R_IP is read by both loads
        /// before it is overwritten by the add.
        /// </summary>
        public void InitCPPInstancePointer(int nInstancePtrOffset) {
            IRegister tmp = AllocateRegister(TypeClass.POINTER);

            // Dereference FB pointer to find instance pointer storage (vtbl)
            CodeLoad(TypeClass.POINTER, R_IP, null, 0, tmp, -1);
            // The word just below the pointed-to object holds the offset that is added to R_IP.
            CodeLoad(TypeClass.POINTER, tmp, null, (Int32)(-4), tmp, -1); // vtbl pointer at parameter pointer - 4

            // Calculate instance pointer
            CodeOperator(Operator.ADD, TypeClass.DINT, R_IP, tmp, ref R_IP);

            // Set instance pointer
            CodeStore(TypeClass.POINTER, R_FP, null, nInstancePtrOffset, R_IP, -1);

            FreeRegister(tmp);
        }

        public IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget) {
            return GenerateExternalFunctionCall(call, signToCall, expCallTarget, (IRegister[])null);
        }

        /// <summary>
        /// Emits a call to an external or C++-compatible function. Used registers are pushed first.
        /// Each argument is then evaluated straight into its r0..r3 register or stored into the
        /// outgoing stack area. After the call the stack is freed, the registers are restored, and
        /// the result is returned in a register that the caller owns, with its usage already set.
        /// </summary>
        public IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget, params IRegister[] regsLocked) {
            // 1. Setup param registers
            SortedList<int, IAssignmentExpression> Inputs = SortInputAssigns(signToCall, call.InputAssigns, CPPCompatible(signToCall));
            List<TypeClass> tcInputs = new List<TypeClass>(GetInputTypes(Inputs));

            // Stack used registers
            CodePushAllUsedRegisters();

            // Setup new level (uses param registers)
            SetupNewRegisterLevel(regsLocked);

            // remove locked restrictions
            m_regManTemp.Reset();

            // This must be computed after the register level is set up and m_regManTemp is reset,
            // because GetParameterRegister asserts that the argument registers are unused.
            int nParameterStackSize = GetParameterStackSize(tcInputs, m_regManTemp);

            if (nParameterStackSize > 0) {
                // allocate stack space
                if (m_nStackAlignment > 4) {
                    // With an alignment above 4 the total is rounded up. For example, 12 bytes
                    // with an alignment of 8 become 16, so SP stays aligned at the call.
                    nParameterStackSize = Align(nParameterStackSize, m_nStackAlignment);
                }
                CodeAllocateStack(nParameterStackSize);
            }

            int curStackOffset = 0;
            // Setup next level (reg for params, others on stack)
            for (int nParam = 0; nParam < Inputs.Count; nParam++) {
                IAssignmentExpression iArgExpr = Inputs.Values[nParam];

                bool bFakeUnion = false;
                TypeClass tc = tcInputs[nParam];
                if (tc == TypeClass.USERDEF) {
                    // UNION case
                    Assert(IsInterfaceUnion(iArgExpr.Type as IUserdefType), "Structured value types not allowed in external function calls");
                    if (bVersionGreaterEqualV351600) {
                        // Pass pointer to top-level union as first component argument.
                        tc = TypeClass.DWORD;
                    }
                    bFakeUnion = true;
                }
                bool bParamInReg = false;
                // tmpParameterRegister may be null --> parameter passed on stack
                IRegister tmpParameterRegister = GetParameterRegister(nParam, tcInputs, RegMan);
                bool bAsRealDirectly = Adapter.IsReal(tc) && bFPU(tc);
                // This is an L-type that was split between r3 and the stack. r3 is marked used
                // here, and the frontend allocates the rvalue itself. The low word is moved to r3
                // and the high word is stored at the current stack offset.
                if ((tmpParameterRegister != null) && Adapter.IsLType(tc) && (tmpParameterRegister.PartnerReg == null)) {
                    bParamInReg = true;
                    // remove locked restriction, param registers are locked already
                    tmpParameterRegister.Use();
                    // the rvalue should be executed directly in the param register
                    // trick: FrontEnd.Generate() will use NextRegister
                    NextRegister = null;
                } else if ((tmpParameterRegister != null) && (tmpParameterRegister.PartnerReg != null)) {
                    // the rvalue should be executed directly in the param register
                    // trick: FrontEnd.Generate() will use NextRegister
                    NextRegister = null;
                    tmpParameterRegister.Use();
                    tmpParameterRegister.PartnerReg.Use();
                } else if (!bAsRealDirectly) {
                    // the rvalue should be executed directly in the param register
                    // trick: FrontEnd.Generate() will use NextRegister
                    NextRegister = tmpParameterRegister;
                }
                IRegister rvalue = null;
                if ((bVersionGreaterEqualV351060 && !bVersionGreaterEqualV351100) || bVersionGreaterEqualV351120) {
                    System.Reflection.MethodInfo m = FrontEnd.GetType().GetMethod("GenerateRValue");
                    if (m != null && m.GetParameters().Length == 1) {
                        object[] args = new object[] { iArgExpr as IExpression };
                        rvalue = (IRegister)m.Invoke(FrontEnd, args);
                    }
                } else {
                    // get rvalue of assign expression
                    rvalue = FrontEnd.Generate(iArgExpr.RValue);
                    // Fake ptr to union case
                    if (bFakeUnion) CodeLoad(TypeClass.DWORD, rvalue, null, 0, rvalue, -1);
                }
                // Whatever register the frontend chose, after this block the argument sits in the
                // register GetParameterRegister assigned. Registers that are not the target are
                // freed.
                if (tmpParameterRegister != null) {
                    if (tmpParameterRegister != rvalue) {
                        // rvalue was generated by frontend but is not in tmpParamReg, move stuff

                        // pair nicht in NextRegister, oder von FrontEnd allokiert
                        if (!bParamInReg && (rvalue.PartnerReg != null)) {
                            Assert((tmpParameterRegister.PartnerReg != null)
                                   && (rvalue.PartnerReg != tmpParameterRegister.PartnerReg),
                                   "Invalid register usage");
                        }
                        if (bParamInReg) {
                            // tmpParamReg is in use (is set by user)
                            // rvalue comes from frontend but is not in tmpParamReg
                            // frontend may not have allocated a partner register either, free that one
                            Assert(tmpParameterRegister.Usage == 1, "Invalid register usage");
                            IRegister pptmp = rvalue.PartnerReg;
                            FreeRegister(rvalue);
                            if (bAsRealDirectly) {
                                CodeMoveFPUToGPR(rvalue, tmpParameterRegister);
                                CodeStore(TypeClass.REAL, R_SP, null, curStackOffset, pptmp, -1);
                            } else {
                                CodeMove(rvalue, tmpParameterRegister);
                                CodeStore(TypeClass.DWORD, R_SP, null, curStackOffset, pptmp, -1);
                            }
                            // The spilled upper word uses the first 4 bytes of the stack area.
                            // GetParameterStackSize counted those same 4 bytes for this case.
                            curStackOffset += 4;
                        } else {
                            // tmpParamReg is not in use
                            // rvalue comes from frontend, move to tmpParamReg
                            if (rvalue.PartnerReg != null) {
                                Assert(tmpParameterRegister.Usage == 1
                                       && tmpParameterRegister.PartnerReg.Usage == 1,
                                       "Invalid register usage");
                            } else {
                                Assert(tmpParameterRegister.Usage == 0, "Invalid register usage");
                            }
                            if (bAsRealDirectly) {
                                CodeMoveFPR_to_GPR(rvalue, tmpParameterRegister);
                            } else {
                                CodeMove(rvalue, tmpParameterRegister);
                            }
                            FreeRegister(rvalue);
                        }
                    } else {
                        // rvalue was generated in param register by frontend
                        Assert(tmpParameterRegister.Usage == 1, "Invalid register usage");
                        if (rvalue.PartnerReg != null) {
                            Assert(tmpParameterRegister.PartnerReg == rvalue.PartnerReg
                                && tmpParameterRegister.PartnerReg.Usage == 1,
                                "Invalid register usage");
                        }
                    }
                } else {
                    // parameter on stack
                    if (Clang) {
                        // Under Clang a 64-bit stack argument starts on an 8-byte boundary, and
                        // narrower arguments always take a full 32-bit slot. The same padding is
                        // counted in GetParameterStackSize.
                        if (Adapter.IsLType(tc)) {
                            curStackOffset = Align(curStackOffset, 8);
                        } else {
                            tc = TypeClass.DWORD;
                        }
                    }

                    CodeStore(tc, R_SP, null, curStackOffset, rvalue, -1);
                    // Each stack argument advances by 4 bytes, or by 8 for L-types. This must
                    // match GetParameterStackSize, or stores could run past the allocated area.
                    curStackOffset += 4;
                    if (Adapter.IsLType(tc)) curStackOffset += 4;
                    FreeRegister(rvalue);
                }
                // NextRegister is reset so the next argument, or code after the call, does not
                // target this parameter register.
                NextRegister = null;
            }

            // 2. Call
            CodeCall(expCallTarget);
            DefineBreakpoint(call);
            // 3. Restore stack
            if (nParameterStackSize > 0) CodeFreeStack(nParameterStackSize);
            // 4. Restore registers (including output)
            TypeClass tcReturn;
            // External functions return at most one value. When there is none, DWORD is used as a
            // placeholder so the code below runs unchanged.
            Assert(signToCall.Outputs.Length <= 1, "Invalid signature for external call");
            if (signToCall.Outputs.Length >= 1) {
                IVariable output = signToCall.Outputs[0];
                if (bVersionGreaterEqualV351400) {
                    if (!Adapter.IsScalar(output.CompiledType.Class)
                        && Adapter.IsLikeScalar(output.CompiledType)) {
                        tcReturn = TypeClass.DWORD;
                    } else if (output.CompiledType.Class == TypeClass.REF) {
                        tcReturn = output.CompiledType.BaseType.Class;
                    } else {
                        tcReturn = output.CompiledType.Class;
                    }
                } else {
                    tcReturn = output.CompiledType.DeRefType.Class;
                }
                if (!Adapter.IsScalar(tcReturn)) {
                    AppendError("Structured return value not allowed in external function calls");
                    tcReturn = TypeClass.DWORD; // fall-back, error will be reported anyway
                }
            } else {
                tcReturn = TypeClass.DWORD; // kind of void
            }
            RestoreRegisterLevel();
            bool bReturnIsReal = Adapter.IsReal(tcReturn) && bFPU(tcReturn);
            bool bReturnIsDouble = Adapter.IsLType(tcReturn);
            IRegister rRetVal1 = RegMan.GetRegister(0, RegisterType.INT);
            IRegister rRetVal2 = RegMan.GetRegister(1, RegisterType.INT);
            // The result is copied out of r0 (and r1 for an L-type) when it must go to an FPU
            // register, or when the pop of the saved registers would overwrite r0/r1.
            bool bRetRegInUse = rRetVal1.Usage > 0;
            bool bRetPairRegInUse = rRetVal2.Usage > 0;
            bool bNeedsCopy = bReturnIsReal
                || (bRetRegInUse)
                || (bReturnIsDouble && bRetPairRegInUse);
            if (bNeedsCopy) {
                IRegister retvalue = null;
                retvalue = AllocateRegister(tcReturn);
                if (bReturnIsReal) {
                    if (bReturnIsDouble) {
                        CodeMoveGPR_to_FPR(m_regReturnL, retvalue);
                    } else {
                        CodeMoveGPR_to_FPR(m_regReturn, retvalue);
                    }
                } else {
                    if (bReturnIsDouble) {
                        CodeMove(m_regReturnL, retvalue);
                    } else {
                        CodeMove(m_regReturn, retvalue);
                    }
                }
                if (CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)12, (ushort)0)) {
                    retvalue.Free();
                    if (retvalue.PartnerReg != null) retvalue.PartnerReg.Free();
                }
                CodePopAllUsedRegisters(retvalue);
                if (CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)12, (ushort)0)) {
                    retvalue.Use();
                    if (retvalue.PartnerReg != null) retvalue.PartnerReg.Use();
                }
                return retvalue;
            }

            // Here r0/r1 were free before the call, so the result is handed back in place and
            // marked used.
            CodePopAllUsedRegisters(null);
            IRegister ret = null;
            if (bReturnIsDouble) {
                ret = MakeRegisterPair(rRetVal1, rRetVal2, TypeClass.LWORD);
            } else {
                ret = rRetVal1;
            }
            ret.Use();
            if (ret.PartnerReg != null) ret.PartnerReg.Use();
            return ret;
        }

        /// <summary>
        /// Calculates the aligned stack size in bytes for the given type classes.
        /// </summary>
        /// <param name="tcInputs">The type classes to be aligned.</param>
        /// <param name="localRegMan">Register manager to be used.</param>
        /// <returns>The aligned stack size in bytes for the given type classes.</returns>
        private int GetParameterStackSize(List<TypeClass> tcInputs, IRegisterManager2 localRegMan) {
            int nStackSizeInBytes = 0;

            // Parameter are aligned by size
            for (int i = 0; i < tcInputs.Count; i++) {
                IRegister r = GetParameterRegister(i, tcInputs, localRegMan);
                TypeClass tc = tcInputs[i];
                if (r != null) {
                    if (Adapter.IsLType(tc)
                        && r.PartnerReg == null
                    ) {
                        nStackSizeInBytes += 4;
                    }
                }
                else {
                    int tcSize = Adapter.GetTypeSize(tc);
                    if (tcSize <= 4) {
                        tcSize = 4;
                    } else if (tcSize <= 8) {
                        tcSize = 8;
                        if (Clang) {
                            nStackSizeInBytes = Align(nStackSizeInBytes, 8);
                        }
                    } else {
                        // TypeClass.LREAL etc
                        tcSize = 4;
                        Assert(false, "Invalid parameter size in external function call");
                    }
                    nStackSizeInBytes += tcSize;
                }
            }

            return nStackSizeInBytes;
        }

        /// <summary>
        /// Tests whether the given signature represents a CPPCompatible call
        /// </summary>
        /// <param name="sign">The signature.</param>
        /// <returns>True if the given signature represents a CPPCompatible call.</returns>
        private bool CPPCompatible(ISignature sign) {
            // Only functions and function blocks that carry the CPPCOMPATIBLE or CPPEXTERNAL
            // attribute count as C++-compatible.
            if ((sign.POUType == Operator.FUNCTION_BLOCK) || (sign.POUType == Operator.FUNCTION)) {
                if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE) || sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPEXTERNAL)) {
                    return true;
                }
            }

            return false;
        }

        // Helper class for register allocating sorting
        private class RegisterAscendingComparer : IComparer {
            #region IComparer Members
            /// <summary>
            /// Registers numbered above 3 sort first and in ascending order, before r0..r3. When
            /// both are r0..r3, or only y is above 3, the result is 1. This means the comparison is
            /// not symmetric.
            /// </summary>
            int IComparer.Compare(Object x, Object y) {
                IRegister r1 = x as IRegister;
                IRegister r2 = y as IRegister;

                bool r1InMemory = r1.Num > 3;
                bool r2InMemory = r2.Num > 3;

                if (r1InMemory && r2InMemory) {
                    return r1.Num.CompareTo(r2.Num);
                }

                if (r1InMemory) {
                    return -1;
                }
                return 1;
            }
            #endregion
        }
        
        #endregion

        public enum FPUType {
            None = 0,
            /// <summary>
            /// Implements single precision floating point arithmetics
            /// </summary>
            Single = 1,
            /// <summary>
            /// Implements double precision floating point arithmetics
            /// </summary>
            Double = 2
        }
    }
}
