/*
 * Emits SH machine code for procedure calls, stack adjustment, constant loading, branches,
 * global-data addressing and memory loads. Internal calls are bracketed by PrepareCall and
 * FinishCall: the first pushes live caller-saved registers and returns their list, and the second
 * pops that list in reverse. External calls do all saving and restoring inside CodeCall and hand
 * the stack pointer to the callee in R_PARAM. Integer constants go through
 * CodeLoad32BitIntegerConstant, which picks the shortest encoding and otherwise places the value
 * in a constant table. R_0 is used as scratch by the stack, constant and load code, and R_GP holds
 * a global data base cached in m_globaldatainfo, which every call and jump invalidates.
 */
using System;
using System.Collections;
using System.Text;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeSH
{
    public partial class SH : IRiscBackEnd12,
        IRiscBackEnd11,
        IRiscBackEnd10,
        IRiscBackEnd9,
        IRiscBackEnd8,
        IRiscBackEnd7,
        IRiscBackEnd6,
        IRiscBackEnd5,
        IRiscBackEnd4,
        IRiscBackEnd3,
        IRiscBackEnd2,
        IRiscBackEnd,
        IRiscBackEndDirectCall,
        IRiscBackEndMisalignedAccess,
        IRiscBackEndExceptionInfo,
        IRiscBackEndDisassembler
    {
        /// <summary>
        /// Pushes R_PARAM first when it is in use, then each in-use caller register and, with an
        /// FPU, each in-use float register, in list order. CodePopUsedRegisters pops the same set
        /// in exactly reverse order. The set is chosen by Usage each time, so Usage must be the
        /// same at both calls for the stack to balance.
        /// </summary>
        private void CodePushUsedRegisters()
        {
            ArrayList list = new ArrayList();

            list.AddRange(RegMan.GetRegisterList(RegisterType.Caller));
            if (FPU)
            {
                list.AddRange(RegMan.GetRegisterList(RegisterType.RFloat));
            }

            if (R_PARAM.Usage > 0)
            {
                CodePush(R_PARAM, null, true);
            }
            foreach (IRegister reg in list)
            {
                if(reg.Usage>0)
                {
                    CodePush(reg, null, true);
                }
            }
        }

        /// <summary>
        /// Walks the same list backwards and pops R_PARAM last, because CodePushUsedRegisters
        /// pushed it first.
        /// </summary>
        private void CodePopUsedRegisters()
        {
            ArrayList list = new ArrayList();

            list.AddRange(RegMan.GetRegisterList(RegisterType.Caller));
            if (FPU)
            {
                list.AddRange(RegMan.GetRegisterList(RegisterType.RFloat));
            }

            for(int i=list.Count-1;i>=0;i--)
            {
                IRegister r=list[i] as IRegister;

                if(r.Usage>0)
                {
                    CodePop(r, true);
                }
            }

            if (R_PARAM.Usage > 0)
            {
                CodePop(R_PARAM, true);
            }
        }

        /// <summary>
        /// Saves live registers before an internal call and returns what FinishCall needs to
        /// restore them. External calls return null because CodeCall saves everything itself on
        /// that path. The result is a List&lt;IRegister&gt; in push order, or null when nothing was
        /// pushed.
        /// </summary>
        public object PrepareCall(bool bExternal)
        {
            if(bExternal)
            {
                return null;
            }
            System.Collections.Generic.List<IRegister> list = null;
            // On extended SH2A a live R_PARAM is saved as well. It enters the list first, so
            // FinishCall pops it last.
            if (IsExtendedSH2A() && R_PARAM.Usage > 0)
            {
                CodePush(R_PARAM, null, true);
                list=new System.Collections.Generic.List<IRegister>();
                list.Add(R_PARAM);
            }
            foreach(IRegister reg in RegMan.GetRegisterList(RegisterType.Caller))
            {
                // Only live registers that the callee does not preserve need saving; callee-saved
                // ones survive the call anyway.
                if(reg.Usage>0  && !IsCalleeSavedRegister(reg))
                {
                    // Saving live caller registers around a nested call is only done for the
                    // version ranges tested here: at least V35810, or from V35752 up to but
                    // excluding V35800. Otherwise the expression is rejected through Assert and
                    // null is returned.
                    if ((bVersionGreaterEqualV35810 || bVersionGreaterEqualV35752 && !bVersionGreaterEqualV35800))
                    {
                        if (list == null)
                        {
                            list = new System.Collections.Generic.List<IRegister>();
                        }
                        CodePush(reg, null, true);
                        list.Add(reg);
                    }
                    else
                    {
                        Assert(false, "Expression too complex: Use temporary results!");
                        return null;
                    }
                }
            }

            // Float registers follow the same rule with their own thresholds: V35850, or V35761
            // below V35800. They are pushed with the third CodePush argument false, unlike the
            // integer registers.
            foreach (IRegister reg in RegMan.GetRegisterList(RegisterType.RFloat))
            {
                if (reg.Usage > 0 && !IsCalleeSavedRegister(reg))
                {
                    if (bVersionGreaterEqualV35850 || bVersionGreaterEqualV35761 && !bVersionGreaterEqualV35800)
                    {
                        if (list == null)
                        {
                            list = new System.Collections.Generic.List<IRegister>();
                        }
                        CodePush(reg, null, false);
                        list.Add(reg);
                    }
                    else
                    {
                        Assert(false, "Expression too complex: Use temporary results!");
                        return null;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Pops the registers recorded by PrepareCall in reverse push order. A null object means
        /// nothing was saved, which includes every external call.
        /// </summary>
        public void FinishCall(bool bExternal, object o)
        {
            if(o==null)
            {
                return;
            }
            System.Collections.Generic.List<IRegister> list=o as System.Collections.Generic.List<IRegister>;

            for(int i=list.Count-1;i>=0;i--)
            {
                CodePop(list[i],false);
            }
        }

        public void CodeCall(IRegister RegAddress, bool bExternal)
        {
            CodeCall(RegAddress, bExternal, false);
        }

        /// <summary>
        /// For internal calls only the jump is emitted. For external calls a full save frame is
        /// built around it: R_PARAM's value is parked in a temporary, R_PARAM is loaded with the
        /// stack pointer, and live non-callee-saved and special registers are pushed. After the
        /// jump everything is popped in mirrored order, so adding a push on one side needs the
        /// matching pop at the mirrored position.
        /// </summary>
        public void CodeCall(IRegister RegAddress, bool bExternal, bool bGenerateExceptionInfo)
        {
            ArrayList list = new ArrayList();

            list.AddRange(RegMan.GetRegisterList(RegisterType.Caller));
            if(FPU)
            {
                list.AddRange(RegMan.GetRegisterList(RegisterType.RFloat));
            }

            IRegister RegTempRegister=null;
            IRegister RegTempPartner=null;
            bool bRestoreParam=true;

            if (bExternal)
            {
                // R_PARAM is about to be overwritten with the stack pointer, so a live value is
                // copied into a freshly allocated DWord register. Its partner link is detached for
                // the move and reattached after the call.
                if (R_PARAM.Usage > 0)
                {
                    RegTempRegister = AllocateRegister(TypeClass.DWord);
                    if (R_PARAM.PartnerReg != null)
                    {
                        RegTempPartner = R_PARAM.PartnerReg;
                        R_PARAM.PartnerReg = null;
                    }
                    CodeMove(R_PARAM, RegTempRegister);
                    // If the call address itself is in R_PARAM, the jump goes through the
                    // temporary instead. In that case R_PARAM is not restored from the temporary
                    // afterwards.
                    if (R_PARAM == RegAddress)
                    {
                        RegAddress = RegTempRegister;
                        bRestoreParam = false;
                    }
                }
                // The callee receives the stack pointer as it is before any of the following
                // pushes.
                CodeMove(StackPointer, R_PARAM);

                foreach (IRegister reg in list)
                {
                    if (reg.Usage > 0 && !IsCalleeSavedRegister(reg))
                    {
                        CodePush(reg, null, true);
                    }
                }

                // From V33020 on, R_IP must be callee-saved, so it is asserted rather than pushed.
                // Older versions push it only when the instance pointer is in use.
                if(bVersionGreaterEqualV33020)
                {
                    Assert(IsCalleeSavedRegister(R_IP), "Invalid instance pointer");
                }
                else if (m_bInstancePointerUsed && !IsCalleeSavedRegister(R_IP))
                {
                    CodePush(R_IP, null, true);
                }

                if (!IsCalleeSavedRegister(R_GP))
                {
                    CodePush(R_GP, null, true);
                }
                if (R_GP_RTS!=null && !IsCalleeSavedRegister(R_GP_RTS))
                {
                    CodePush(R_GP_RTS, null, true);
                }
                
                if (!IsCalleeSavedRegister(R_FP))
                {
                    CodePush(R_FP, null, true);
                }

                if (!IsCalleeSavedRegister(R_BP))
                {
                    CodePush(R_BP, null, true);
                }

                // With an FPU outside Real32 mode, the precision mode is set with (false, false)
                // for the call. Afterwards it becomes (true, false), or (false, false) in Real32
                // mode.
                if (FPU && !m_bReal32Mode)
                {
                    SetPrecisionMode(false, false);
                }

                // With exception info the frame gets two extra words: the old R_FP, then R_FP
                // holding CGConstants.STACKMARKER32. R_FP then enters the callee as 0.
                if (bGenerateExceptionInfo)
                {
                    CodePush(R_FP, null, true);
                    CodeLoadConstant(CGConstants.STACKMARKER32, TypeClass.DWord, R_FP);
                    CodePush(R_FP, null, true);
                    CodeLoadConstant(0L, TypeClass.DWord, R_FP);
                }

                // R_0 is pushed last, so it is the first register popped after the call.
                CodePush(R_0, null, true);
            }

            // Dropped for internal and external calls alike, so GetGlobalDataPointer does not
            // reuse a base loaded before the call.
            m_globaldatainfo.Invalidate();
            // Extended SH2A uses a single jump form and no nop is appended. Other variants emit
            // the jsr through RegAddress followed by a nop in its delay slot.
            if(IsExtendedSH2A())
            {
                AppendInstruction(MakeInstruction(4, RegAddress.Num, 4, 0xb));
            }
            else
            {                                                    // jsr StackAddress 
                AppendInstruction(MakeInstruction(4, RegAddress.Num, 0, 0xb), 4);
                AppendInstruction(OC_SH_NOP);                                 // nop (delay)
            }

            if (bExternal)
            {
                // Pops mirror the pushes in exact reverse: R_0, the exception words, precision
                // mode, R_BP, R_FP, R_GP_RTS, R_GP, R_IP, then the register list backwards.
                CodePop(R_0, true);

                // The first pop takes the stack marker into R_FP, and the second restores the R_FP
                // saved before it.
                if (bGenerateExceptionInfo)
                {
                    CodePop(R_FP, true);
                    if (bVersionGreaterEqualV351600)
                    {
                        CodePush(R_GP, null, true);                     // workaround, to get local R_GP current value in the afterwards popped framepointer.
                        CodePop(R_GP, true);
                    }
                    CodePop(R_FP, true);
                }

                if (FPU)
                {
                    if (m_bReal32Mode)
                    {
                        SetPrecisionMode(false, false);
                    }
                    else
                    {
                        SetPrecisionMode(true, false);
                    }
                }

                if (!IsCalleeSavedRegister(R_BP))
                {
                    CodePop(R_BP, true);
                }
                if (!IsCalleeSavedRegister(R_FP))
                {
                    CodePop(R_FP, true);
                }
                if (R_GP_RTS != null && !IsCalleeSavedRegister(R_GP_RTS))
                {
                    CodePop(R_GP_RTS, true);
                }
                if (!IsCalleeSavedRegister(R_GP))
                {
                    CodePop(R_GP, true);
                }

                if (bVersionGreaterEqualV33020)
                {
                    Assert(IsCalleeSavedRegister(R_IP), "Invalid instance pointer");
                }
                else if (m_bInstancePointerUsed && !IsCalleeSavedRegister(R_IP))
                {
                    CodePop(R_IP, true);
                }

                // The list holds the registers pushed before R_IP, so walking it backwards matches
                // that push order.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    IRegister reg = list[i] as IRegister;
                    if (reg.Usage > 0 && !IsCalleeSavedRegister(reg))
                    {
                        CodePop(reg, true);
                    }
                }
                // R_PARAM held the stack pointer during the call, so its value is copied back from
                // the temporary unless the temporary served as the call address. In both cases the
                // partner link is reattached and the temporary is freed.
                if (RegTempRegister != null)
                {
                    if (bRestoreParam)
                    {
                        CodeMove(RegTempRegister, R_PARAM);
                    }
                    if (RegTempPartner != null)
                    {
                        R_PARAM.PartnerReg = RegTempPartner;
                    }
                    FreeRegister(RegTempRegister);
                }
            }
        }

        /// <summary>
        /// Generates code to copy <paramref name="count"/>-bytes from <paramref name="RegSrc"/>to <paramref name="RegDest"/>
        /// </summary>
        public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count)
        {
			FrontEnd.CodeMemcopy(RegSrc, RegDest, count);
        }

        #region IRiscBackEnd interface implementation
        ////////////////////////////////////////////////////////////////////////////////
        //  IRiscBackEnd interface implementation

        public void CodeNop()
        {
            AppendInstruction(OC_SH_NOP);
        }

        /// <summary>
        /// Moves SP down by nSize bytes, which must be a multiple of 4. A size that fits the signed
        /// 8-bit immediate becomes one add of -nSize: for 16, GetBits gives 16, negation gives -16,
        /// stored as byte 0xF0. Larger sizes are loaded into R_0, which is overwritten, and
        /// subtracted from SP.
        /// </summary>
        public void CodeAllocateStack(int nSize)
        {
            Assert(nSize % 4 == 0, "Stack not aligned");
            if(!FitsInSigned8((uint)nSize))
            {
                CodeLoad32BitIntegerConstant((uint)nSize, R_0.Num, false, -1);
                AppendInstruction(MakeInstruction(3, R_SP.Num, R_0.Num, 0x8)); //sub
            }
            else
            {
                int si = (int)BitHelper.GetBits((uint)nSize, 0, 8);
                si = -si;
                AppendInstruction(MakeInstruction(7, R_SP.Num, (byte)si)); //add
            }
        }

        /// <summary>
        /// Adds nSize back to SP, either as an 8-bit immediate or through R_0, which is overwritten
        /// on the large path.
        /// </summary>
        public void CodeFreeStack(int nSize)
        {
            Assert(nSize % 4 == 0, "Stack not aligned");
            if(!FitsInSigned8((uint)nSize))
            {
                CodeLoad32BitIntegerConstant((uint)nSize, R_0.Num, false, -1);
                AppendInstruction(MakeInstruction(3, R_SP.Num, R_0.Num, 0xc)); //add
            }
            else
            {
                int si = (int)BitHelper.GetBits((uint)nSize, 0, 8);
                AppendInstruction(MakeInstruction(7, R_SP.Num, (byte)si)); //add
            }
        }

        /// <summary>
        /// Tries, in order: an 8-bit immediate, the extended SH2A 32-bit instruction with a 20-bit
        /// immediate, a 16-bit constant-table entry, and a 32-bit constant-table entry. A relocated
        /// value skips every shorter form and always lands in the 32-bit entry, which carries
        /// bRelocate and iArea.
        /// </summary>
        public void CodeLoad32BitIntegerConstant(uint uiConstant, uint uiRegister, bool bRelocate, int iArea)
        {
            if(FitsInSigned8(uiConstant) && !bRelocate)
            {
                CodeLoadByteConstImmediate((byte)uiConstant, uiRegister);
            }
            else
            {
                // The 32-bit word takes the register in bits 24-27, constant bits 16-19 in bits
                // 20-23, and constant bits 0-15 in the low half. For register 3 and 0x12345:
                // 0x03000000 + 0x00100000 + 0x2345 = 0x03102345.
                if(IsExtendedSH2A() && !bRelocate && FitsInSigned20(uiConstant))
                {
                    uint v=0;
                    BitHelper.SetBits(ref v, 24, 4, uiRegister);
                    BitHelper.SetBits(ref v, 20, 4, BitHelper.GetBits(uiConstant, 16, 4));
                    BitHelper.SetBits(ref v, 0, 16, BitHelper.GetBits(uiConstant, 0, 16));
                    AppendInstruction(new Instruction32Entry(v));
                }
                else
                {
                    if(FitsInSigned16(uiConstant) && !bRelocate)
                    {
                        // The table-load instruction is built with displacement 0 and appended
                        // together with its table entry.
                        ConstantTableEntry cte=new ConstantTableEntry(SHConstantType.SH_16Bit, uiConstant, false, -1, false);
                        LoadConstantInstructionEntry lcie=new LoadConstantInstructionEntry(MakeInstruction(9, uiRegister, 0), cte, true);
                        AppendInstruction(lcie, cte);
                    }
                    else
                    {
                        ConstantTableEntry cte=new ConstantTableEntry(SHConstantType.SH_32Bit, uiConstant, bRelocate, iArea, false);
                        LoadConstantInstructionEntry lcie=new LoadConstantInstructionEntry(MakeInstruction(13, uiRegister, 0), cte, true);
                        AppendInstruction(lcie, cte);
                    }
                }
            }
        }

        /// <summary>
        /// The first instruction targets R_0 and refers to the 32-bit table entry. The second names
        /// uiRegister and R_0, so R_0 is overwritten.
        /// </summary>
        public void CodeLoad32BitRealConstant(uint uiConstant, uint uiRegister)
        {
            ConstantTableEntry cte=new ConstantTableEntry(SHConstantType.SH_32Bit, uiConstant, false, -1, false);
            LoadConstantInstructionEntry lcie=new LoadConstantInstructionEntry(MakeInstruction(12, 7, 0), cte, true);
            AppendInstruction(lcie, cte);
            AppendInstruction(MakeInstruction(15, uiRegister, R_0.Num, 0x8));
        }

        /// <summary>
        /// Int64Union splits the long into its halves m_uint0 and m_uint1, and no relocation is
        /// requested.
        /// </summary>
        public void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest)
        {
            Int64Union union = new Int64Union();
            union.m_long = l;
            CodeLoadConstant(union, tc, RegDest, false, -1);
        }

        void CodeLoadConstant(Int64Union union, TypeClass tc, IRegister RegDest, bool bRelocate, int iArea)
        {
            switch (tc)
            {
                // Real uses only m_uint0. With an FPU the bits load as a single float and are
                // widened in place when a 64-bit FPU runs outside Real32 mode. Without an FPU they
                // load as a plain integer bit pattern.
                case TypeClass.Real:
                    if (FPU)
                    {
                        CodeLoad32BitRealConstant(union.m_uint0, RegDest.Num);
                        if (_64BitFPU && !m_bReal32Mode)
                        {
                            CodeConvertSingleToDouble(RegDest, RegDest);
                        }
                    }
                    else
                    {
                        CodeLoad32BitIntegerConstant(union.m_uint0, RegDest.Num, bRelocate, iArea);
                    }
                    break;

                // With an FPU, m_uint0 goes into the partner register and m_uint1 into RegDest.
                // Without one, control jumps to the 64-bit integer case, which uses the opposite
                // placement.
                case TypeClass.LReal:
                    if (FPU)
                    {
                        CodeLoad32BitRealConstant(union.m_uint0, RegDest.PartnerReg.Num);
                        CodeLoad32BitRealConstant(union.m_uint1, RegDest.Num);
                    }
                    else
                        goto case TypeClass.LWord;
                    break;

                // 64-bit integer and time types load m_uint0 into RegDest and m_uint1 into its
                // partner. Relocation is never applied to them, even when requested.
                case TypeClass.LWord:
                case TypeClass.LInt:
                case TypeClass.ULInt:
                case TypeClass.LTime:
                case TypeClass.LDate:
                case TypeClass.LDateAndTime:
                case TypeClass.LTimeOfDay:
                    CodeLoad32BitIntegerConstant(union.m_uint0, RegDest.Num, false, -1);
                    CodeLoad32BitIntegerConstant(union.m_uint1, RegDest.PartnerReg.Num, false, -1);
                    break;

                // Every other type loads the low 32 bits and keeps relocation and area.
                default:
                    CodeLoad32BitIntegerConstant(union.m_uint0, RegDest.Num, bRelocate, iArea);
                    break;
            }
        }

        /// <summary>
        /// String type text is encoded with Encoding.Default; any other type class uses UTF-16,
        /// big-endian under MotorolaByteOrder and little-endian otherwise. The text is embedded
        /// inline in the code, and RegDest receives its address from PR.
        /// </summary>
        public void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest)
        {
            StringConstantEntry sc = null;
            if (tc == TypeClass.String)
            {
                sc = new StringConstantEntry(st, Encoding.Default);
            }

            else if (this.MotorolaByteOrder)
            {
                sc = new StringConstantEntry(st, Encoding.BigEndianUnicode);
            }
            else
                sc = new StringConstantEntry(st, Encoding.Unicode);

            // The pending constant table is asked whether the string plus its surrounding
            // instructions can be emitted at the current offset. That is five 16-bit instructions
            // (10 bytes), or 12 bytes on the aligned path from V35400. If not, the table is
            // emitted first.
            if (m_ConstantTable != null)
            {
                uint codelen = 10;
                if (bVersionGreaterEqualV35400)
                {
                    codelen = 12;
                }
                if (m_ConstantTable.CheckCodeSpace(m_uiCurrentOffset, sc.CodeSize + codelen) == false)
                {
                    AppendConstantTable(true);
                }
            }
            // PR is saved in R0 here and restored from it at the end, so only R0 and RegDest
            // change.
            AppendInstruction(0x2A); // sts pr, r0
            // The branch-and-link jumps over the string, with sc.CodeSize given in 2-byte units.
            // The nop fills its delay slot, so PR then holds the address right after the nop,
            // which is the string's first byte.
            if (bVersionGreaterEqualV35400)
            {
                AppendAlignedInstruction(MakeInstruction(11, sc.CodeSize >> 1));
            }
            else
            {
                AppendInstruction(MakeInstruction(11, sc.CodeSize >> 1)).SetAlignment(true);
            }
            AppendInstruction(OC_SH_NOP); // nop
            AppendInstruction(sc);

            AppendInstruction(MakeInstruction(0, RegDest.Num, 2, 10)); // sts pr, rd
            AppendInstruction(0x402A); // lds r0, pr

        }

        /// <summary>
        /// No compare-against-constant jump is generated: the cached base is dropped and false is
        /// returned.
        /// </summary>
        public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel)
        {
            m_globaldatainfo.Invalidate();
            return false;
        }

        /// <summary>
        /// 64-bit and string operands are declined with false. Otherwise CodeCompareRegister emits
        /// the compare and reports whether the branch is taken on a false result. The branch is
        /// appended with a 32-bit table entry created with its last flag set, the label is marked
        /// as used, and true is returned.
        /// </summary>
        public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, string stLabel)
        {
            m_globaldatainfo.Invalidate();

            if (Adapter.IsLType(tcOperands) || Adapter.IsString(tcOperands))
            {
                return false;
            }

            bool bJumpIfFalse = CodeCompareRegister(op, tcOperands, Reg1, Reg2);

            ConstantTableEntry cte = new ConstantTableEntry(SHConstantType.SH_32Bit, 0, false, -1, true);
            BranchInstruction bi = new BranchInstruction(cte, bJumpIfFalse);
            AppendInstruction(bi, cte);
            m_code.UseLabel(stLabel);
            return true;
        }

        /// <summary>
        /// Same branch-plus-table-entry pattern without a condition.
        /// </summary>
        public void CodeJump(string stLabel)
        {
            m_globaldatainfo.Invalidate();
            ConstantTableEntry cte = new ConstantTableEntry(SHConstantType.SH_32Bit, 0, false, -1, true);
            BranchInstruction bi = new BranchInstruction(cte);
            AppendInstruction(bi, cte);
            m_code.UseLabel(stLabel);
        }

        /// <summary>
        /// Branches on RegCond, and bJumpIfFalse selects the sense of the test.
        /// </summary>
        public void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse)
        {
            m_globaldatainfo.Invalidate();
            ConstantTableEntry cte = new ConstantTableEntry(SHConstantType.SH_32Bit, 0, false, -1, true);
            BranchInstruction bi = new BranchInstruction(cte, RegCond, bJumpIfFalse);
            AppendInstruction(bi, cte);
            m_code.UseLabel(stLabel);
        }

        /// <summary>
        /// bMisaligned is only computed from V33200 on; before that it stays false. 2-byte data is
        /// misaligned at odd addresses, 4- and 8-byte data when the address is not a multiple of 4,
        /// and other sizes never. Example: a 4-byte value at 6 gives 6 % 4 = 2, so it is
        /// misaligned.
        /// </summary>
        public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned)
        {
            bMisaligned = false;
            if(bVersionGreaterEqualV33200)
            {
                switch(Adapter.GetTypeSize(tc))
                {
                    default:
                    case 3:
                    case 1:
                        bMisaligned = false;
                        break;
                    case 2:
                        bMisaligned = (nAddress % 2) != 0;
                        break;
                    case 4:
                    case 8:
                        bMisaligned = (nAddress % 4) != 0;
                        break;
                }
            }

            return GetGlobalDataPointer(tc, nAddress, iArea, out nOffset);
        }
        /// <summary>
        /// On extended SH2A, non-LReal accesses can reuse R_GP above the cached base when the
        /// displacement, scaled by type size, fits 12 unsigned bits. All other cases go to the
        /// size-independent overload.
        /// </summary>
        public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset)
        {
            if (IsExtendedSH2A() && tc != TypeClass.LReal)
            {
                // Non-scalar types are checked as byte-sized, so their displacement is taken
                // unscaled.
                if (!Adapter.IsScalar(tc)) // no supported type (e.g. with Micrsoft pointer model).
                {
                    tc = TypeClass.Byte;
                }

                if (m_globaldatainfo.IsAreaValid(iArea))
                {
                    int diff = nAddress - m_globaldatainfo.CurrentLoadedAddress;
                    // Only addresses at or above the loaded base qualify. nOffset is returned in
                    // bytes; only the range test uses the scaled value. Example: base 0x1000 and a
                    // DWord at 0x1010 give 16 >> 2 = 4, which fits, and nOffset is 16.
                    if (diff >= 0)
                    {
                        int nTypeSize = Adapter.GetTypeSize(tc);
                        if (nTypeSize == 2)
                        {
                            diff >>= 1;
                        }
                        else if (nTypeSize == 4 || nTypeSize == 8 && tc != TypeClass.LReal)
                        {
                            diff >>= 2;
                            // An 8-byte access is checked in 4-byte units plus one, which covers
                            // the word after it: the same 16-byte difference gives 5.
                            if (nTypeSize == 8)
                            {
                                diff++;
                            }
                                //ugh: 64 bit access to gp only aligned to 32 bits.
                                // it is important to change that if we change the SH toolchain.

                        }
                        else if (nTypeSize != 1)
                        {
                            Assert(false, "Unexpected type");
                        }

                        if (FitsInUnSigned12((uint)diff))
                        {
                            nOffset = nAddress - m_globaldatainfo.CurrentLoadedAddress;
                            return R_GP;
                        }
                    }
                }
            }

            return GetGlobalDataPointer(nAddress, iArea, out nOffset);
        }
        /// <summary>
        /// Reuses R_GP when the cached base belongs to iArea and the difference fits a signed
        /// 16-bit value. Otherwise a new base is loaded into R_GP and recorded in m_globaldatainfo.
        /// In both cases the caller addresses the data as R_GP plus nOffset.
        /// </summary>
        public IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset)
        {
            if (m_globaldatainfo.IsAreaValid(iArea))
            {
                int iDiff = nAddress - m_globaldatainfo.CurrentLoadedAddress;

                if (FitsInSigned16((uint)iDiff))
                {
                    // remain within the last setted 64K boundary
                    nOffset = iDiff;
                    return R_GP;
                }
            }

            // exceeds the last setted 64K boundary, we need to load a new one.
            nOffset = 0;

            // align address for extended SH for use of MOV.W Rm, @(disp:19, R12)
            if (IsExtendedSH2A())
            {
                // Example: 0x2005 is lowered to 0x2000 and nOffset becomes 5.
                while (nAddress % 8 != 0)
                {
                    nAddress--;
                    nOffset++;
                }
            }

            // Recorded before the load is emitted, and the cached address is the aligned base, not
            // nAddress as passed in.
            m_globaldatainfo.SetCurrent(nAddress, iArea);

            // For the RTS data area the address loads without relocation and R_GP_RTS is added, so
            // R_GP ends as R_GP_RTS plus the address.
            if (iArea == m_nRTSGlobalDatapointerArea)
            {
                CodeLoad32BitIntegerConstant((uint)nAddress, R_GP.Num, false, -1);
                CodeOperator(Operator.Plus, TypeClass.DWord, R_GP_RTS, R_GP, ref R_GP);
            }
            else
            {
                // Other areas use a relocated constant. A pending breakpoint gets GP area -1 and
                // offset 0 before that load, and no breakpoint may remain pending afterwards.
                IBreakpoint2 bp = Code4.PendingBreakpoint as IBreakpoint2;
                if (bp != null)
                {
                    bp.AreaGPRegister = -1;
                    bp.OffsetGPRegister = 0;
                }
                CodeLoad32BitIntegerConstant((uint)nAddress, R_GP.Num, true, iArea);
                Assert(Code4.PendingBreakpoint == null, "Invalid breakpoint data");
            }
            return R_GP;
        }

        /// <summary>
        /// Returns false whenever no direct form applies, and CodeLoad then uses its generic
        /// sequence; true means the load was fully emitted. nScale is unused here.
        /// </summary>
        bool CodeLoadExtendedSH2A(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
        {
            Assert(IsExtendedSH2A(), "Invalid load");

            if (nOffset < 0) // will never happen! only used for interposit results.
            {
                return false;
            }

            // Without an FPU, LReal is treated as LWord and goes through integer registers.
            if (!FPU && tc == TypeClass.LReal)
            {
                if (tc == TypeClass.LReal)
                {
                    tc = TypeClass.LWord;
                }
                if (tc == TypeClass.Real)
                {
                    tc = TypeClass.DWord;
                }
            }

            // Indexed and Real loads are never handled here.
            if (RegIndex != null || tc == TypeClass.Real)
            {
                return false;
            }

            int nTypeSize = Adapter.GetTypeSize(tc);
            // A 4-byte integer at offset 0 to 60, in steps of 4, fits the 16-bit form, whose low
            // nibble is nOffset / 4: offset 20 encodes 5.
            if(nTypeSize==4 && !Adapter.IsReal(tc) && 
                nOffset >= 0 && nOffset <= (0xf << 2) && (nOffset % 4) == 0)
                // special case: shortform instruction
            {
                AppendInstruction(MakeInstruction(5, RegDest.Num, RegBase.Num, (uint)nOffset >> 2));
                return true;
            }

            // The remaining forms are 32-bit words: fixed opcode bits in v, RegDest in bits 24-27,
            // RegBase in bits 20-23 and a 12-bit displacement scaled by access size. An offset
            // that is misaligned, or too large after scaling, returns false.
            bool bSigned = Adapter.IsSigned(tc);

            // long format instruction
            switch(nTypeSize)
            {
                case 0:
                // Byte loads take the displacement unscaled and choose a sign- or zero-extending
                // opcode.
                case 1:
                {
                    if (!FitsInUnSigned12((uint)nOffset))
                    {
                        return false;
                    }

                    uint v = 0;
                    if(bSigned)
                    {
                        v=0x30014000;
                    }
                    else
                    {
                        v=0x30018000;
                    }
                    BitHelper.SetBits(ref v, 24, 4, RegDest.Num);
                    BitHelper.SetBits(ref v, 20, 4, RegBase.Num);
                    BitHelper.SetBits(ref v, 0, 12, (uint)nOffset);
                    AppendInstruction(new Instruction32Entry(v));
                }
                break;
                case 2:
                {
                    // Halfword loads require an even offset and store offset / 2, so offset 4094
                    // stores 2047.
                    if ((nOffset % 2) != 0 || 
                        !FitsInUnSigned12((uint)nOffset>>1))
                    {
                        return false;
                    }

                    uint v = 0;
                    if (bSigned)
                    {
                        v = 0x30015000;
                    }
                    else
                    {
                        v = 0x30019000;
                    }
                    BitHelper.SetBits(ref v, 24, 4, RegDest.Num);
                    BitHelper.SetBits(ref v, 20, 4, RegBase.Num);
                    BitHelper.SetBits(ref v, 0, 12, (uint)nOffset >> 1);
                    AppendInstruction(new Instruction32Entry(v));
                }
                break;
                case 4:
                {
                    // 4-byte loads reaching here (real data, or offsets above 60) require a
                    // multiple of 4 and store offset / 4.
                    if ((nOffset % 4) != 0 ||
                        !FitsInUnSigned12((uint)nOffset>>2))
                    {
                        return false;
                    }

                    uint v = 0x30016000;
                    BitHelper.SetBits(ref v, 24,4, RegDest.Num);
                    BitHelper.SetBits(ref v, 20,4, RegBase.Num);
                    BitHelper.SetBits(ref v, 0,12, (uint)nOffset >> 2);
                    AppendInstruction(new Instruction32Entry(v));
                }
                break;
                case 8:
                {
                    // 8-byte real data needs an 8-byte-aligned offset, stores offset / 8, and
                    // requires an even destination register number.
                    if (Adapter.IsReal(tc))
                    {
                        if ((nOffset % 8) != 0 ||
                            !FitsInUnSigned12((uint)nOffset >> 3))
                        {
                            return false;
                        }

                        uint v = 0x30017000;
                        Assert(RegDest.Num % 2 == 0, "Invalid register usage");
                        BitHelper.SetBits(ref v, 24, 4, RegDest.Num);
                        BitHelper.SetBits(ref v, 20, 4, RegBase.Num);
                        BitHelper.SetBits(ref v, 0, 12, (uint)nOffset >> 3);
                        AppendInstruction(new Instruction32Entry(v));
                    }
                    else // long/ ulong
                    {
                        // 64-bit integers become two DWord loads at nOffset and nOffset + 4.
                        // RegDest takes the first word in little-endian order, and its partner
                        // takes it under MotorolaByteOrder. Each half goes through CodeLoad and so
                        // back through this method.
                        IRegister RegDestHigh=RegDest;
                        IRegister RegDestLow=RegDest.PartnerReg;

                        if(MotorolaByteOrder)
                        {
                            RegDestHigh=RegDest.PartnerReg;
                            RegDestLow=RegDest;
                        }

                        CodeLoad(TypeClass.DWord, RegBase, null, nOffset, RegDestHigh, -1);
                        CodeLoad(TypeClass.DWord, RegBase, null, nOffset + 4, RegDestLow, -1);
                    }
                }
                break;
                default:
                    Assert(false, "Unknown type size");
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Tries the extended SH2A forms first, except for LReal. Otherwise it builds the
        /// displacement in R_0 and leaves addressing to the four-argument CodeLoad, with bAdd
        /// telling whether R_0 was filled.
        /// </summary>
        public void CodeLoad(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
        {
            if (IsExtendedSH2A() && tc != TypeClass.LReal && CodeLoadExtendedSH2A(tc, RegBase, RegIndex, nOffset, RegDest, nScale))
            {
                return;
            }
            // The index is shifted by nScale first. With nOffset 8 and an index register, R_0
            // becomes 8 and then index + 8.
            CodeShiftIndexRegister(RegIndex, nScale);

            bool bAdd = false;

            if (RegIndex != null || nOffset != 0)
            {
                bAdd = true;

                if (nOffset != 0)
                {
                    CodeLoad32BitIntegerConstant((uint)nOffset, R_0.Num, false, -1);
                    if (RegIndex != null)
                    {
                        CodeOperator(Operator.Plus, TypeClass.DInt, RegIndex, R_0, ref R_0);
                    }
                }
                else
                {
                    IRegister RegPartner = null;
                    // From V351200 the index's partner link is detached for the move into R_0 and
                    // restored after it.
                    if (bVersionGreaterEqualV351200 && RegIndex.PartnerReg != null)
                    {
                        RegPartner = RegIndex.PartnerReg;
                        RegIndex.PartnerReg = null;
                    }
                    
                    CodeMove(RegIndex, R_0);

                    if (RegPartner != null)
                    {
                        RegIndex.PartnerReg = RegPartner;
                    }
                }
            }

            CodeLoad(tc, RegBase, bAdd, RegDest);
        }
        #endregion

    }
}
