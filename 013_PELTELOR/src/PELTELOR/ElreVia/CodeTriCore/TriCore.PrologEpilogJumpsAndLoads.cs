/*
 * Emits TriCore instruction words into the per-POU code object `m_code`, covering prolog and
 * epilog, branches, labels, calls, constant loads and memory loads. GeneratePOUProlog creates
 * `m_code`, resets register, stack and global-pointer state, and leaves an empty push entry that
 * GeneratePOUEpilog fills once the body has shown which registers were used. GenerateCode then
 * repeats branch encoding until no branch changes and serializes the result. `m_GlobalDataInfo`
 * caches which global address `R_GP_FLOATING` currently holds; jumps, labels and calls invalidate
 * it because code after them can be reached with other register contents. The
 * `bVersionGreaterEqual*` flags select between encodings and behaviours of different target
 * versions throughout.
 */
using System;
using System.Linq;
using System.Collections;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.Compiler; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Utilities;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.CodeTriCore
{
    #region Back-End: TriCore

    public partial class TriCore : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, ICodeRelocater, IRiscBackEndMisalignedAccess
    {
        #region Code Generation

        /// <summary>
        /// Gives a base register plus offset for a global address. From v3430 on it reuses
        /// `R_GP_FLOATING` when the cached area is valid and the distance to the cached address
        /// passes `FitsInImmediateTyped` for size 2. Example: cached 0x1000, requested 0x1010,
        /// delta 16; if 16 is accepted, `nOffset` is 16 and no code is emitted. Older versions
        /// delegate to the pre-v3430 routine.
        /// </summary>
        public IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset)
        {
            if (bVersionGreaterEqualV3430)
            {
                if (m_GlobalDataInfo.IsAreaValid(iArea))
                {
                    int nDelta = nAddress - m_GlobalDataInfo.CurrentLoadedAddress;
                    if (FitsInImmediateTyped(nDelta, 2))
                    {
                        nOffset = nDelta;
                        return R_GP_FLOATING;
                    }
                }

                // Reload path: loads the full address into `R_GP_FLOATING` with offset 0 and
                // records it as current, so later nearby addresses in the same area can reuse it.
                nOffset = 0;
                this.CodeLoadConstant((uint)nAddress, R_GP_FLOATING, true, iArea);
                m_GlobalDataInfo.SetCurrent(nAddress, iArea);
                return R_GP_FLOATING;
            }

            return this.GetGlobalDataPointerLessThanV3430(nAddress, iArea, out nOffset);
        }

        /// <summary>
        /// From v351100 on, sets `bMisaligned` from the type size. Size 2 needs an even address,
        /// sizes 4 and 8 need a multiple of 4, and sizes 1 and 3 are never flagged. Example: a
        /// 4-byte access at 0x1002 gives 0x1002 % 4 = 2, so it is misaligned. Other sizes and older
        /// versions leave it false. The register and offset then come from the overload that takes
        /// the type class.
        /// </summary>
        public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned)
        {
            bMisaligned = false;
            if (bVersionGreaterEqualV351100)
            {
                switch (Adapter.GetTypeSize(tc))
                {
                    case 3:
                        break;
                    case 1:
                        bMisaligned = false;
                        break;
                    case 2:
                        bMisaligned = nAddress % 2 != 0;
                        break;
                    case 4:
                    case 8:
                        bMisaligned = nAddress % 4 != 0;
                        break;
                }
            }
            return this.GetGlobalDataPointer(tc, nAddress, iArea, out nOffset);
        }

        /// <summary>
        /// Picks the data area for the global pointer. With v3400 and an `ICodeAdapter3`, it takes
        /// the first area flagged Data, or -1 if none has that flag. From v3213 it uses area 0,
        /// otherwise the caller's `iArea`. This must run before any other emitter for the POU,
        /// because it replaces `m_code` and clears the register manager, the global-pointer cache
        /// and both codegen stack counters.
        /// </summary>
        public void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iArea, ICompiledPOU cpou)
        {
            if (bVersionGreaterEqualV3400 && Adapter is ICodeAdapter3)
            {
                m_GlobalDataInfo.Area = -1;
                foreach (IArea area in (Adapter as ICodeAdapter3).GetAreasRecursive())
                    if ((area.Flags & DataSegmentFlags.Data) != 0)
                    {
                        m_GlobalDataInfo.Area = area.Index;
                        break;
                    }
            }
            else if (bVersionGreaterEqualV3213)
            {
                m_GlobalDataInfo.Area = 0;
            }
            else
            {
                m_GlobalDataInfo.Area = iArea;
            }

            m_code = this.FrontEnd.CreateDefaultCompiledCode() as IRiscCompiledCode2;
            m_RegMan.Reset();
            m_GlobalDataInfo.Invalidate();
            m_bInstancePointerUsed = false;
            m_bParamRegUsed = false;
            m_nCodegenStack = 0;
            m_nMaxCodegenStack = 0;

            // Copies the stack pointer into the frame pointer before the frame is allocated.
            this.CodeMove(R_SP, R_FP);
            if (nStackSize > 0)
                this.CodeAllocateStack(nStackSize);

            // The push entry is appended now but stays empty until GeneratePOUEpilog. Only after
            // the body is generated is it known which registers must be saved, and they must be
            // saved at this spot, after the frame allocation.
            m_PrologPush = new MultipleInstructionEntry();
            m_code.AppendEntry(m_PrologPush);

            // At a system entry, versions before v3430 load the fixed global pointer `R_GP_FIX`
            // once. v3400+ skips this when no Data area was found (area -1), and from v3430
            // `R_GP_FLOATING` is loaded on demand instead.
            if (bSystemEntry)
            {
                if (!bVersionGreaterEqualV3430)
                {
                    if (bVersionGreaterEqualV3400)
                    {
                        if (m_GlobalDataInfo.Area >= 0)
                            this.CodeLoadConstant((uint)this.GlobalDataPtrStartAddress, R_GP_FIX, true, m_GlobalDataInfo.Area);
                    }
                    else if (bVersionGreaterEqualV3213)
                    {
                        this.CodeLoadConstant((uint)this.GlobalDataPtrStartAddress, R_GP_FIX, true, 0);
                    }
                    else
                    {
                        this.CodeLoadConstant((uint)this.GlobalDataPtrStartAddress, R_GP_FIX, true, iArea);
                    }
                }
                // Except in the POU named `__RELOCATE__CODE`, this runs only when exactly one
                // `SysCpuDebugHandler` signature exists. It loads that signature's FP data
                // location into `R_BP`, then loads the DWORD stored there into `R_BP` itself. No
                // match, or several matches, emit nothing.
                if (cpou.Name != "__RELOCATE__CODE")
                {
                    // debugging: activate CPU debugging information
                    ISignature[] _signatures = m_scope.FindSignature("SysCpuDebugHandler");
                    if (_signatures != null && _signatures.Length == 1)
                    {
                        CodeLoadConstant((uint)_signatures[0].FPDataLocation.Offset, R_BP, true, (int)_signatures[0].FPDataLocation.Area);
                        CodeLoad(TypeClass.T_DWORD, R_BP, null, 0, R_BP, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the registers to save, address registers first and then data registers. Only
        /// registers that were ever used and are not upper-context registers count. Before v3420, a
        /// system exit keeps only the callee-saved ones. The order of `RESave` is the push order,
        /// and pops later run in reverse.
        /// </summary>
        public void GeneratePOUEpilog(bool bSystemExit, int nStackSize)
        {
            ArrayList l = m_RegMan.GetRegisterList(RegisterType.Address);
            ArrayList RESave = new ArrayList();

            foreach (IRegister r in l)
            {
                // save upper context registers only at task boundaries and 
                // save callee-saved registers only at system entry or at task boundaries 
                // AND only if they have been used
                if (!this.IsUpperContextRegister(r) && (this.bVersionGreaterEqualV3420 || !bSystemExit || this.IsCalleeSavedRegister(r)) && r.EverUsed)
                    RESave.Add(r);
            }
            l = m_RegMan.GetRegisterList(RegisterType.Data);
            foreach (IRegister r in l)
            {
                // save upper context registers only at task boundaries and 
                // save callee-saved registers only at system entry or at task boundaries 
                // AND only if they have been used
                if (!this.IsUpperContextRegister(r) && (this.bVersionGreaterEqualV3420 || !bSystemExit || this.IsCalleeSavedRegister(r)) && r.EverUsed)
                    RESave.Add(r);
            }
            // The instance pointer is saved only if it was used this POU. Before v3420, a system
            // exit saves it only when it is callee-saved.
            if (m_bInstancePointerUsed && (this.bVersionGreaterEqualV3420 || !bSystemExit || bSystemExit && this.IsCalleeSavedRegister(R_IP)))
            {
                RESave.Add(R_IP);
            }
            // Only at a system exit are the global pointers and `R_PARAM` considered. `R_GP_FIX`
            // is added only before v3430, matching the prolog that loaded it. `R_PARAM` is added
            // from v3420 on, or when an external call marked it used.
            if (bSystemExit)
            {
                if (!bVersionGreaterEqualV3430 && !this.IsUpperContextRegister(R_GP_FIX) && this.IsCalleeSavedRegister(R_GP_FIX))
                    RESave.Add(R_GP_FIX);
                if (!this.IsUpperContextRegister(R_GP_FLOATING) && this.IsCalleeSavedRegister(R_GP_FLOATING))
                    RESave.Add(R_GP_FLOATING);
                if (this.bVersionGreaterEqualV3420 || m_bParamRegUsed)
                {
                    if (this.IsCalleeSavedRegister(R_PARAM))
                        RESave.Add(R_PARAM);
                }
            }

            // Above `TRICORE_NUM_OF_SINGLE_REGSAVES` registers, a single SVLCX in the prolog
            // replaces the individual pushes. Otherwise each push word is added to the prolog
            // entry only (append flag false), but `m_nCodegenStack` still grows by 4 per register.
            bool done = false;
            if (RESave.Count > TriCore.TRICORE_NUM_OF_SINGLE_REGSAVES)
            {
                m_PrologPush.Add(TRICORE_SVLCX);
                done = true;
            }
            else
            {
                foreach (IRegister r in RESave)
                    // these ones need to be pushed
                    m_PrologPush.Add(CodePush(r, false));
            }

            // Restore mirrors the save. RSLCX pairs with SVLCX; otherwise registers are popped
            // last-to-first, so each pop reads back the slot its own push wrote.
            if (done)
            {
                AppendInstruction(TRICORE_RSLCX);
            }
            else
            {
                for (int i = RESave.Count - 1; i >= 0; i--)
                {
                    IRegister r = RESave[i] as IRegister;
                    CodePop(r);
                }
            }

            if (nStackSize > 0)
                this.CodeFreeStack(nStackSize);

            AppendInstruction(TriCore.TRICORE_RET);

            // Clears per-POU state after RET. The push and pop counts must cancel out to zero
            // here. The deepest codegen stack seen is stored on the current POU as
            // `CodeGeneratorStackSize`.
            m_RegMan.Reset();
            m_GlobalDataInfo.Area = -1;
            m_bInstancePointerUsed = false;
            m_bParamRegUsed = false;
            Assert(m_nCodegenStack == 0, "stack is not fully cleared (GeneratePOUEpilog)");
            (Adapter.CurrentPOU as ICompiledPOU5).CodeGeneratorStackSize = m_nMaxCodegenStack;
        }

        /// <summary>
        /// Call after GeneratePOUEpilog: branch encodings are settled first so that
        /// `m_code.Generate` serializes final distances.
        /// </summary>
        public ICompiledCode GenerateCode(ICompiledPOU cpou)
        {
            OptimizeJumpInstructions();
            m_code.Generate(cpou);
            return m_code;
        }

        /// <summary>
        /// Each pass takes every label and each instruction index that uses it, computes the
        /// current distance with `GetDistance`, and lets the branch entry re-encode itself.
        /// Distances are recomputed on every pass, so any pass in which a branch reports a change
        /// is followed by another full pass. The loop stops after the first pass in which no branch
        /// changes.
        /// </summary>
        private void OptimizeJumpInstructions()
        {
            bool bChanged;
            do
            {
                bChanged = false;
                IList<IRiscCompiledCodeEntry> entryList = m_code.InstructionList;
                foreach (IRiscLabel L in m_code.LabelTable.Values)
                {
                    int[] lUsageTable = L.Usages;
                    int nLabelIndex = L.InstructionIndex;
                    for (int i = 0; i < lUsageTable.Length; i++)
                    {
                        BranchInstructionEntry jmp = entryList[lUsageTable[i]] as BranchInstructionEntry;
                        int nDistance = m_code.GetDistance(nLabelIndex, lUsageTable[i]);
                        // Any branch that changes marks the pass as changed; the loop repeats
                        // until a whole pass reports no change.
                        bChanged |= jmp.Code(nDistance, this, L.LabelString);
                    }
                }
            } while (bChanged);
        }

        /// <summary>
        /// Appends the branch entry before `UseLabel`, so the recorded usage belongs to this
        /// branch. Before v35900 a NOP follows the branch. The global-pointer cache is then dropped
        /// from v3430 on, or only its address is dropped on older versions, since the jump target
        /// may be reached with other pointer contents.
        /// </summary>
        public void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse)
        {
            AppendInstruction(new BranchInstructionEntry(RegCond, bJumpIfFalse, bVersionGreaterEqualV35900));
            m_code.UseLabel(stLabel);
            if (!bVersionGreaterEqualV35900)
                AppendInstruction(TRICORE_NOP);
            if (bVersionGreaterEqualV3430)
                m_GlobalDataInfo.Invalidate();
            else
                m_GlobalDataInfo.InvalidateOnlyAddress();
        }

        /// <summary>
        /// Unconditional form of the jump above, with the same NOP and cache handling.
        /// </summary>
        public void CodeJump(string stLabel)
        {
            AppendInstruction(new BranchInstructionEntry());
            m_code.UseLabel(stLabel);
            if (!bVersionGreaterEqualV35900)
                AppendInstruction(TRICORE_NOP);
            if (bVersionGreaterEqualV3430)
                m_GlobalDataInfo.Invalidate();
            else
                m_GlobalDataInfo.InvalidateOnlyAddress();
        }

        /// <summary>
        /// Emits no instruction and returns false. From v3430 on it only invalidates the
        /// global-pointer cache.
        /// </summary>
        public bool CodeJump(Operator opCondition, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, string stLabel)
        {
            if (bVersionGreaterEqualV3430)
                m_GlobalDataInfo.Invalidate();
            return false;
        }

        /// <summary>
        /// Constant-operand variant: likewise emits nothing and returns false, invalidating the
        /// cache only from v3430 on.
        /// </summary>
        public bool CodeJump(Operator opCondition, TypeClass tcOperands, IRegister Reg, Int64 l, string stLabel)
        {
            if (bVersionGreaterEqualV3430)
                m_GlobalDataInfo.Invalidate();
            return false;
        }

        /// <summary>
        /// A label can be reached by jumps from code with other register contents, so the cached
        /// global pointer is dropped before the label is defined.
        /// </summary>
        public string DefineLabel(string stLabel)
        {
            if (bVersionGreaterEqualV3430)
                m_GlobalDataInfo.Invalidate();
            else
                m_GlobalDataInfo.InvalidateOnlyAddress();
            return m_code.DefineLabel(stLabel);
        }

        public void CodeNop()
        {
            AppendInstruction(TRICORE_NOP);
        }

        /// <summary>
        /// A null register yields a NOP word with no stack accounting. Otherwise it builds a store
        /// word with base `R_SP` and offset -4, choosing the op2 value by whether the source is an
        /// address or a data register. Each push adds 4 to `m_nCodegenStack` and raises the
        /// recorded maximum when exceeded.
        /// </summary>
        private uint CodePush(IRegister RegSrc, bool bAppendInstruction)
        {
            if (RegSrc == null)
                return TRICORE_NOP;

            uint uiInstruction = 0;
            this.Set_op1(ref uiInstruction, 0x89);
            if (this.IsAddressRegister(RegSrc))
                this.Set_op2_wo10(ref uiInstruction, 0x16);
            else
                this.Set_op2_wo10(ref uiInstruction, 0x14);
            this.Set_ra(ref uiInstruction, RegSrc);
            this.Set_rb(ref uiInstruction, this.R_SP);
            this.Set_offset10(ref uiInstruction, -4);

            if (bAppendInstruction)
                AppendInstruction(uiInstruction);

            m_nCodegenStack += 4;
            if (m_nCodegenStack > m_nMaxCodegenStack)
                m_nMaxCodegenStack = m_nCodegenStack;

            return uiInstruction;
        }

        /// <summary>
        /// Counterpart of CodePush, with base `R_SP` and offset +4, always appended, and 4 taken
        /// off `m_nCodegenStack`. A null register appends a NOP and leaves the counter unchanged.
        /// </summary>
        private void CodePop(IRegister RegDest)
        {
            if (RegDest == null)
            {
                AppendInstruction(TRICORE_NOP);
                return;
            }

            uint uiInstruction = 0;
            this.Set_op1(ref uiInstruction, 0x9);
            if (this.IsAddressRegister(RegDest))
                this.Set_op2_wo10(ref uiInstruction, 6);
            else
                this.Set_op2_wo10(ref uiInstruction, 4);
            this.Set_ra(ref uiInstruction, RegDest);
            this.Set_rb(ref uiInstruction, this.R_SP);
            this.Set_offset10(ref uiInstruction, 4);
            AppendInstruction(uiInstruction);
            m_nCodegenStack -= 4;
        }


        /// <summary>
        /// Inserts bits to memory.
        /// </summary>
        /// <param name="uiInput">The input.</param>
        /// <param name="uiToInsert">The to insert.</param>
        /// <param name="nBitNrStart">The bit nr start.</param>
        /// <param name="nLength">The length.</param>
        private uint InsertBits(uint uiInput, uint uiToInsert, int nBitNrStart, int nLength)
        {
            // Shifts the value to the start bit and ORs it into the input; `nLength` is not used.
            // Example: input 0x1, value 0x3, start 4 gives 0x31.
            return (uiToInsert << nBitNrStart) | uiInput;
        }

        #endregion

        #region Calls

        /// <summary>
        /// External calls return at once. For internal calls, any data register that is still in
        /// use and not callee-saved triggers the assert. The result is null on every path.
        /// </summary>
        public object PrepareCall(bool bExternal)
        {
            if (bExternal)
                return null;

            foreach (IRegister r in m_RegMan.GetRegisterList(RegisterType.Data))
            {
                if (r.Usage > 0 && !this.IsCalleeSavedRegister(r))
                {
                    Assert(false, "Expression too complex: Use temporary results!");
                    return null;
                }
            }
            return null;
        }

        public void FinishCall(bool bExternal, object o)
        {
            return;
        }

        /// <summary>
        /// Calls the function given by RegAddress.
        /// </summary>
        public void CodeCall(IRegister RegAddress, bool bExternal)
        {
            // An external call is wrapped in SVLCX and RSLCX, and the stack pointer is copied to
            // `R_PARAM` before it. That marks `R_PARAM` as used so a system-exit epilog saves it.
            // An internal call gets a NOP first. The call word takes `RegAddress` in its ra field.
            // Afterwards the global-pointer cache is invalidated, as with jumps.
            Assert(this.IsAddressRegister(RegAddress), "input must be an address register (CodeCall)");

            if (bExternal)
            {
                AppendInstruction(TRICORE_SVLCX); // pcx is saved in system stack
                this.CodeMove(StackPointer, R_PARAM); // for parameter access
                m_bParamRegUsed = true;
            }
            else
            {
                // dummy instruction to satisfy compiler condition for fpb calls
                this.CodeNop();
            }

            uint uiInstruction = 0;
            this.Set_op1(ref uiInstruction, 0x2d);
            this.Set_ra(ref uiInstruction, RegAddress);
            AppendInstruction(uiInstruction);

            if (bExternal)
            {
                AppendInstruction(TRICORE_RSLCX);
            }
            if (bVersionGreaterEqualV3430)
                m_GlobalDataInfo.Invalidate();
            else
                m_GlobalDataInfo.InvalidateOnlyAddress();
        }

        #endregion

        #region Load/Store/LoadConst

        /// <summary>
        /// Loads constant from scalar types [T_BOOL] - [T_UDINT] and [T_LREAL] (addresses).
        /// </summary>
        /// <param name="l">The l.</param>
        /// <param name="tc">The tc.</param>
        /// <param name="RegDest">The reg dest.</param>
        public void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest)
        {
            // `Int64Union` splits `l` into `m_uint0` and `m_uint1`. BOOL becomes 1 or 0 (example:
            // 42 gives 1), and REAL uses `m_uint0` only. LREAL and other L-types load `m_uint0`
            // into `RegDest` and `m_uint1` into its `PartnerReg`. Non-scalar types trip the
            // assert.
            Int64Union x = new Int64Union();
            x.m_long = l;

            switch (tc)
            {
                case TypeClass.T_BOOL:
                    byte bConstant = (x.m_ulong != 0) ? ((byte)(1)) : ((byte)(0));
                    this.CodeLoadConstant(bConstant, RegDest, false, -1);
                    break;
                case TypeClass.T_REAL:
                    this.CodeLoadConstant(x.m_uint0, RegDest, false, -1);
                    break;
                case TypeClass.T_LREAL:
                    this.CodeLoadConstant(x.m_uint0, RegDest, false, -1);
                    this.CodeLoadConstant(x.m_uint1, RegDest.PartnerReg, false, -1);
                    break;
                default:
                    Assert(Adapter.IsScalar(tc), "constant type is not scalar (CodeLoadConstant)");
                    this.CodeLoadConstant(x.m_uint0, RegDest, false, -1);
                    if (Adapter.IsLType(tc))
                        this.CodeLoadConstant(x.m_uint1, RegDest.PartnerReg, false, -1);
                    break;
            }
        }

        /// <summary>
        /// Keeps `R_RA` in a temporary pointer register, because the instruction emitted here
        /// leaves its result in `R_RA`. STRING data uses `Encoding.Default`; any other type is
        /// encoded as Unicode.
        /// </summary>
        public void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest)
        {
            // this is the physical address
            IRegister sc = this.AllocateRegister(TypeClass.T_POINTER);
            this.CodeMove(R_RA, sc);
            StringConstantEntry SCentry = null;
            if (tc == TypeClass.T_STRING)
            {
                SCentry = new StringConstantEntry(st, Encoding.Default);
            }
            else
            {
                SCentry = new StringConstantEntry(st, Encoding.Unicode);
            }
            uint ui = 0;
            this.Set_op1(ref ui, 0x5d);
            // The displacement is `(CodeSize + 4) >> 1`. Example: 12 bytes of string data give 16
            // >> 1 = 8.
            this.Set_disp24(ref ui, (ushort)((SCentry.CodeSize + 4) >> 1));
            AppendInstruction(ui);
            // append the data at the end of the instruction list. 
            m_code.AppendEntry(SCentry);
            // After the string data entry, the value now in `R_RA` goes to `RegDest`, then `R_RA`
            // is restored from the temporary and the temporary is freed.
            this.CodeMove(R_RA, RegDest);
            this.CodeMove(sc, R_RA);
            this.FreeRegister(sc);
        }

        /// <summary>
        /// A direct base-plus-offset load is used unless there is an index register or the offset
        /// fails `FitsInImmediateTyped` for the type size. In either of those cases the effective
        /// address is built in a temporary pointer register `AReg`. `bAccuAssigned` records this,
        /// so the temporary (by then `ARegBase`) is freed at the end.
        /// </summary>
        public void CodeLoad(TypeClass tc, IRegister ARegBase, IRegister DRegIndex, int nOffset, IRegister RegDest, int nScale)
        {
            Assert(IsAddressRegister(ARegBase), "base must be an address register (CodeLoad)");
            if (nScale > 1)
                Assert(DRegIndex != null, "index register is missed by this addressing mode (CodeLoad)");

            int nTypeSize = Adapter.GetTypeSize(tc);
            bool bSigned = Adapter.IsSigned(tc);

            uint uiInstruction;
            bool bAccuAssigned = false;

            bool bOffsetFits = FitsInImmediateTyped(nOffset, nTypeSize);
            if (DRegIndex != null || bOffsetFits == false) // we need address computation
            {
                IRegister AReg = this.AllocateRegister(TypeClass.T_POINTER);

                if (DRegIndex != null)
                {
                    Assert(IsDataRegister(DRegIndex), "index must be a data register (CodeLoad)");
                    uiInstruction = 0;
                    this.Set_op1(ref uiInstruction, 0x1);
                    this.Set_op2(ref uiInstruction, 0x60);

                    this.SetOperandsInInstruction(DRegIndex, ARegBase, AReg, ref uiInstruction);

                    // The scale is encoded as its base-2 logarithm in bits 16-17: 2 gives 1, 4
                    // gives 2, 8 gives 3, and 1 or less gives 0. Any other scale trips the assert
                    // and leaves 0.
                    uint uiScale = 0;
                    if (nScale > 1)
                    {
                        switch (nScale)
                        {
                            case 2: uiScale = 1; break;
                            case 4: uiScale = 2; break;
                            case 8: uiScale = 3; break;
                            default: Assert(false, "scale is not supported (CodeLoad)"); break;
                        }
                    }
                    BitHelper.SetBits(ref uiInstruction, 16, 2, uiScale);
                    AppendInstruction(uiInstruction);
                    ARegBase = AReg;
                }
                // A too-large offset is added to the base through a temporary holding the
                // constant: a data register from v3211 on, an address register before. The offset
                // is then 0, and the sum in `AReg` becomes the base.
                if (bOffsetFits == false)
                {
                    if (bVersionGreaterEqualV3211)
                    {
                        IRegister cReg = this.AllocateRegister(TypeClass.T_DINT);
                        this.CodeLoadConstant((uint)nOffset, cReg, false, -1);
                        this.CodeOperator(Operator.ADD, TypeClass.T_DINT, ARegBase, cReg, ref AReg);
                        this.FreeRegister(cReg);
                    }
                    else
                    {
                        IRegister aReg = this.AllocateRegister(TypeClass.T_POINTER);
                        this.CodeLoadConstant((uint)nOffset, aReg, false, -1);
                        this.CodeOperator(Operator.ADD, TypeClass.T_DINT, ARegBase, aReg, ref AReg);
                        this.FreeRegister(aReg);
                    }
                    nOffset = 0;
                    ARegBase = AReg;
                }
                bAccuAssigned = true;
            }

            uiInstruction = 0;
            // Sizes 1 and 2 choose signed or unsigned op2 values. A non-data destination is
            // reported as a user error, but the word is still emitted. The offset field is written
            // only when the offset is nonzero.
            switch (nTypeSize)
            {
                case 1:
                case 2:
                    if (!IsDataRegister(RegDest))
                        Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowedInLoadBW", new object[0])); // #20465
                    this.Set_op1(ref uiInstruction, 0x9);
                    if (nTypeSize == 1)
                    {
                        if (bSigned == true)
                            this.Set_op2_wo10(ref uiInstruction, 0x20);
                        else
                            this.Set_op2_wo10(ref uiInstruction, 0x21);
                    }
                    else
                    {
                        if (bSigned == true)
                            this.Set_op2_wo10(ref uiInstruction, 0x22);
                        else
                            this.Set_op2_wo10(ref uiInstruction, 0x23);
                    }
                    if (nOffset != 0)
                        this.Set_offset10(ref uiInstruction, nOffset);
                    this.Set_rb(ref uiInstruction, ARegBase);
                    this.Set_ra(ref uiInstruction, RegDest);
                    AppendInstruction(uiInstruction);
                    break;
                // The op1 value depends on whether the destination is an address or a data
                // register. If the offset cannot be placed in the 16-bit field, a user error is
                // reported and the word is still appended.
                case 4:
                    if (IsAddressRegister(RegDest))
                        this.Set_op1(ref uiInstruction, 0x99);
                    else
                        this.Set_op1(ref uiInstruction, 0x19);
                    if (nOffset != 0)
                    {
                        if (!this.Set_offset16(ref uiInstruction, nOffset))
                            Adapter.AddError(UserErrorMessages.LoadString("Offset16TooSmall", new object[0])); // #20466
                    }
                    this.Set_rb(ref uiInstruction, ARegBase);
                    this.Set_ra(ref uiInstruction, RegDest);
                    AppendInstruction(uiInstruction);
                    break;
                // An 8-byte load whose offset is not a signed 10-bit immediate becomes two DWORD
                // loads, at offset and offset+4, into `RegDest` and its partner. The temporary is
                // freed before this early return.
                case 8:
                    if (!this.FitsInImmediate(nOffset, 10, true))
                    {
                        this.CodeLoad(TypeClass.T_DWORD, ARegBase, null, nOffset, RegDest, -1);
                        this.CodeLoad(TypeClass.T_DWORD, ARegBase, null, nOffset + 4, RegDest.PartnerReg, -1);
                        if (bAccuAssigned)
                            FreeRegister(ARegBase);
                        return;
                    }
                    if (IsAddressRegister(RegDest))
                        this.Set_op2_wo10(ref uiInstruction, 0x27);
                    else
                        this.Set_op2_wo10(ref uiInstruction, 0x25);
                    this.Set_op1(ref uiInstruction, 0x9);
                    if (nOffset != 0)
                        this.Set_offset10(ref uiInstruction, nOffset);
                    this.Set_rb(ref uiInstruction, ARegBase);
                    this.Set_ra(ref uiInstruction, RegDest);
                    AppendInstruction(uiInstruction);
                    break;
                default:
                    Assert(false, "type size is unknown (CodeLoad)");
                    break;
            }

            if (bAccuAssigned)
                FreeRegister(ARegBase);
        }     


        /// <summary>
        /// Loads the code misaligned.
        /// </summary>
        /// <param name="tc">The tc.</param>
        /// <param name="RegBase">The reg base.</param>
        /// <param name="RegIndex">Index of the reg.</param>
        /// <param name="nOffset">The n offset.</param>
        /// <param name="RegDest">The reg dest.</param>
        /// <param name="nScale">The n scale.</param>
        public void CodeLoadMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
        {
            if (!this.bVersionGreaterEqualV351100)
            {
                this.CodeLoad(tc, RegBase, RegIndex, nOffset, RegDest, nScale);
            }
            else
            {
                IRegister RAddress = this.AllocateRegister(TypeClass.T_POINTER);
                this.CodeLoadAddress(RegBase, RegIndex, nOffset, RAddress, nScale);

                if (this.Adapter.IsLType(tc))
                {
                    this.CodeLoadMisaligned32(TypeClass.T_DWORD, RAddress, 0, RegDest);
                    this.CodeLoadMisaligned32(TypeClass.T_DWORD, RAddress, 4, RegDest.PartnerReg);
                }
                else
                {
                    this.CodeLoadMisaligned32(tc, RAddress, 0, RegDest);
                }

                this.FreeRegister(RAddress);
            }
        }

        /// <summary>
        /// Loads the code misaligned32.
        /// </summary>
        /// <param name="tc">The tc.</param>
        /// <param name="RegBase">The reg base.</param>
        /// <param name="nOffset">The n offset.</param>
        /// <param name="RegDest">The reg dest.</param>
        private void CodeLoadMisaligned32(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegDest)
        {
            Assert(!(RegBase == RegDest), "Invalid misaligned load");
            Assert(RegDest.Type == RegisterType.Data, "Invalid register type");
            Assert(RegBase.Type == RegisterType.Address, "Invalid register type");

            bool bSigned = this.Adapter.IsSigned(tc);
            int nTypeSize = this.Adapter.GetTypeSize(tc);
            Assert((nTypeSize > 0) && (nTypeSize <= 4), "Invalid misaligned load");

            IRegister tmpReg = this.AllocateRegister(TypeClass.T_DWORD);
            this.CodeLoad(TypeClass.T_BYTE, RegBase, null, nOffset, RegDest, -1);
            for (int i = 1; i < nTypeSize; i++)
            {
                nOffset++;
                TypeClass type = TypeClass.T_BYTE;
                // For signed types the highest byte is loaded as SINT, so its sign bit fills the
                // upper bits before the shift and OR.
                if (bSigned && (i == (nTypeSize - 1)))
                {
                    type = TypeClass.T_SINT;
                }
                this.CodeLoad(type, RegBase, null, nOffset, tmpReg, -1);
                if (!this.CodeOperatorConst(Operator.SHL, TypeClass.T_DWORD, tmpReg, i * 8, ref tmpReg, false))
                {
                    Assert(false, "Invalid operator");
                }
                this.CodeOperator(Operator.OR, TypeClass.T_DWORD, tmpReg, RegDest, ref RegDest);
            }

            this.FreeRegister(tmpReg);
        }

        #endregion
    }

    #endregion
}
