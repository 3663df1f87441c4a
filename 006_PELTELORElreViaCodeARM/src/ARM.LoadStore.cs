/*
 * Emits ARM load, store, stack-adjust and constant-load instructions for a code generator, packing
 * register numbers and offsets into 32-bit instruction words and appending them with
 * AppendInstruction. Values that don't fit an instruction's immediate field are first loaded into
 * a register, either as an 8-bit immediate or through a constant reference that
 * InsertConstantReference records for a PC-relative load. Scratch registers come from
 * AllocateRegister and are released with FreeRegister before each method returns. The misaligned
 * paths compute one address and then split each value into single-byte loads or stores, whose
 * order follows MotorolaByteOrder and several version flags.
 */
using System;
using _3S.ElreVia.Core.Components;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM
{
    public partial class ARM
    {
        /// <summary>
        /// <see cref="IRiscBackEndCodeGeneration"/>
        /// </summary>
        /// <param name="nSize"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="reg"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="bCodegenStack"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <returns><see cref="IRiscBackEndCodeGeneration"/></returns>
        public InstructionEntry CodeAllocateStack(int nSize, IRegister reg, bool bCodegenStack)
        {
            // Sizes must be multiples of 4, and of 8 when m_nStackAlignment exceeds 4. Both checks
            // are assertions, so the emitted code relies on the caller keeping that alignment.
            this.Assert(nSize % 4 == 0, "Stack not aligned");
            if (this.m_nStackAlignment > 4)
            {
                this.Assert(nSize % 8 == 0, "Stack not 8 byte aligned");
            }
            if (reg != null)
            {
                this.Assert(reg.Type == RegisterType.GPR, "Invalid register type");
            }
            InstructionEntry instructionEntry = null;
            // Sizes up to 255 go straight into the instruction's low 8 bits, and larger ones first
            // go into a register. Example: 252 takes the immediate branch below, while 256 takes
            // this branch and is loaded through CodeLoadConstant.
            if (nSize > 255)
            {
                // A caller-supplied GPR is used as scratch and is left holding nSize. Otherwise a
                // temporary DWord register is allocated here and freed after the instruction is
                // appended.
                IRegister regSize = reg;
                if (reg == null)
                {
                    regSize = this.AllocateRegister(TypeClass.DWord);
                }
                // Only this branch sets the returned entry, to whatever CodeLoadConstant returns;
                // because nSize exceeds 255 here, that is the pooled load's entry. The immediate
                // branch returns null.
                instructionEntry = this.CodeLoadConstant((uint)nSize, regSize, false, -1);
                uint instr = MakeEmptyInstruction(ARM.SA_COP_AL);
                uint opcode = 4194304u;
                // SP goes into both the first-operand field (bit 16) and the destination field
                // (bit 12), so the instruction updates SP in place, with regSize in the low 4 bits
                // as the second operand.
                uint regOp1Bits = this.R_SP.Num << 16;
                uint regDestBits = this.R_SP.Num << 12;
                uint regOp2Bits = regSize.Num;
                instr = (instr | opcode | regOp1Bits | regDestBits | regOp2Bits);
                this.AppendInstruction(instr);
                if (reg == null)
                {
                    this.FreeRegister(regSize);
                }
            }
            else
            {
                // SP is again both operand and destination, and nSize, at most 255 here, fills the
                // low bits directly.
                uint instr = MakeEmptyInstruction(ARM.SA_COP_AL);
                uint opcode = 37748736u;
                uint regOp1Bits = (uint)((int)this.R_SP.Num << 16);
                uint regDestBits = (uint)((int)this.R_SP.Num << 12);
                uint immediate = (uint)nSize;
                instr = (instr | opcode | regOp1Bits | regDestBits | immediate);
                this.AppendInstruction(instr);
            }
            // Stack growth is counted in one of two places: RecordCodegenStack when bCodegenStack
            // is set, otherwise the m_nStack counter. A matching CodeFreeStack call must pass the
            // same flag so that the same counter is reduced.
            if (bCodegenStack)
            {
                this.RecordCodegenStack(nSize);
            }
            else
            {
                this.m_nStack += nSize;
            }
            return instructionEntry;
        }

        /// <summary>
        /// <see cref="IRiscBackEndCodeGeneration"/>
        /// </summary>
        /// <param name="nSize"><see cref="IRiscBackEndCodeGeneration"/></param>
        public void CodeFreeStack(int nSize)
        {
            // Uses no caller register and counts the release against m_nStack rather than the
            // codegen stack record.
            this.CodeFreeStack(nSize, null, false);
        }

        /// <summary>
        /// <see cref="IRiscBackEndCodeGeneration"/>
        /// </summary>
        /// <param name="nSize"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="reg"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="bCodegenStack"><see cref="IRiscBackEndCodeGeneration"/></param>
        public void CodeFreeStack(int nSize, IRegister reg, bool bCodegenStack)
        {
            // Unlike allocation, this asserts only 4-byte alignment, whatever m_nStackAlignment
            // is.
            this.Assert(nSize % 4 == 0, "Stack not aligned");
            if (reg != null)
            {
                this.Assert(reg.Type == RegisterType.GPR, "Invalid register type");
            }
            // Same split as CodeAllocateStack: up to 255 bytes as an immediate, more through a
            // register loaded by CodeLoadConstant. The constant-load entry is not returned here.
            if (nSize > 255)
            {
                IRegister regSize = reg;
                if (reg == null)
                {
                    regSize = this.AllocateRegister(TypeClass.DWord);
                }
                this.CodeLoadConstant((uint)nSize, regSize, false, -1);
                uint instr = MakeEmptyInstruction(ARM.SA_COP_AL);
                uint opcode = 8388608u;
                uint regOp1Bits = this.R_SP.Num << 16;
                uint regDestBits = this.R_SP.Num << 12;
                uint regOp2Bits = regSize.Num;
                instr = (instr | opcode | regOp1Bits | regDestBits | regOp2Bits);
                this.AppendInstruction(instr);
                if (reg == null)
                {
                    this.FreeRegister(regSize);
                }
            }
            else
            {
                uint instr = MakeEmptyInstruction(ARM.SA_COP_AL);
                uint opcode = 41943040u;
                uint regOp1Bits = (uint)((int)this.R_SP.Num << 16);
                uint regDestBits = (uint)((int)this.R_SP.Num << 12);
                uint immediate = (uint)nSize;
                instr = (instr | opcode | regOp1Bits | regDestBits | immediate);
                this.AppendInstruction(instr);
            }
            // The codegen record receives -nSize, while m_nStack is reduced by nSize, mirroring
            // the additions made when the stack was allocated.
            if (bCodegenStack)
            {
                this.RecordCodegenStack(-nSize);
            }
            else
            {
                this.m_nStack -= nSize;
            }
        }

        /// <summary>
        /// <see cref="IRiscBackEndCodeGeneration"/>
        /// </summary>
        /// <param name="l"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="tc"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegDest"><see cref="IRiscBackEndCodeGeneration"/></param>
        public void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest)
        {
            // Only scalar type classes are accepted. l is reinterpreted through Int64Union so the
            // same 64 bits can be read as one unsigned long or as two 32-bit words.
            this.Assert(this.Adapter.IsScalar(tc), "Unknown constant type");
            Int64Union int64Union = default(Int64Union);
            int64Union.m_long = l;
            // Booleans collapse to 0 or 1 from any non-zero 64-bit pattern, so l = 256 loads 1,
            // and a single 8-bit immediate load always suffices.
            if (tc == TypeClass.Bool)
            {
                this.Assert(RegDest.Type == RegisterType.GPR, "Invalid register type");
                byte ui = 0;
                if (int64Union.m_ulong != 0ul)
                {
                    ui = 1;
                }
                this.CodeLoadConstant((uint)ui, RegDest, false, -1);
                return;
            }
            // A Real or LReal held in the FPU is loaded PC-relative with offset 0.
            // InsertConstantReference then registers a pooled constant holding the full 64-bit
            // pattern against that instruction.
            if ((tc == TypeClass.Real || tc == TypeClass.LReal) && this.bFPU(tc))
            {
                this.Assert(RegDest.Type == RegisterType.FPU, "Invalid register type");
                uint fpuLoadStore = this.GetFPULoadStore(true, tc, this.R_PC, 0, RegDest);
                InstructionEntry instruction = this.AppendInstruction(fpuLoadStore);
                this.InsertConstantReference(instruction, tc, int64Union.m_ulong, false, -1, -1);
                return;
            }
            // Every other type goes through GPRs: m_uint0 goes into RegDest and, for L types,
            // m_uint1 goes into RegDest.PartnerReg, so a 64-bit value needs a register that has a
            // partner.
            this.Assert(RegDest.Type == RegisterType.GPR, "Invalid register type");
            this.CodeLoadConstant(int64Union.m_uint0, RegDest, false, -1);
            if (this.Adapter.IsLType(tc))
            {
                this.CodeLoadConstant(int64Union.m_uint1, RegDest.PartnerReg, false, -1);
            }
        }

        /// <summary>
        /// Loads a 32-bit value into a GPR in one of two ways: an 8-bit immediate when ui is at
        /// most 255 and no relocation is needed, otherwise a PC-relative load whose constant is
        /// registered with InsertConstantReference. Returns the appended entry for the pooled form
        /// and null for the immediate form. Example: 200 fits the immediate, while 300, or any
        /// value with bRelocate set, goes to the pool.
        /// </summary>
        private InstructionEntry CodeLoadConstant(uint ui, IRegister RegDest, bool bRelocate, int iArea)
        {
            uint instr = 0u;
            uint opcode = 0u;
            uint firstBits = 0u;
            uint secondBits = 0u;
            bool bFromPool = ui > 255u | bRelocate;
            if (bFromPool)
            {
                instr = MakeEmptyInstruction(ARM.SA_COP_AL);
                opcode = 93323264u;
                // R_PC goes into the base field at bit 16, so the load reads relative to the
                // program counter, and RegDest goes into the destination field at bit 12.
                firstBits = (uint)((int)this.R_PC.Num << 16);
                secondBits = (uint)((int)RegDest.Num << 12);
                InstructionEntry instructionEntry = this.AppendInstruction(instr | opcode | firstBits | secondBits);
                // The pooled constant is recorded as a DWord, with the relocation flag and area
                // passed through and -1 as the last argument; CodeGenerateAbsoluteCallRelocation
                // passes a signature id in that position instead.
                this.InsertConstantReference(instructionEntry, TypeClass.DWord, (ulong)ui, bRelocate, iArea, -1);
                return instructionEntry;
            }
            instr = MakeEmptyInstruction(ARM.SA_COP_AL);
            opcode = 60817408u;
            firstBits = (uint)((int)RegDest.Num << 12);
            // The cast to byte keeps only the low 8 bits, which is the whole value because this
            // branch is reached only when ui is at most 255.
            secondBits = (uint)((byte)ui);
            this.AppendInstruction(instr | opcode | firstBits | secondBits);
            return null;
        }

        /// <summary>
        /// Emits the same PC-relative pooled load as the relocating form of CodeLoadConstant, but
        /// with a constant of 0 marked for relocation and tagged with nSignatureId instead of
        /// carrying a value of its own.
        /// </summary>
        public void CodeGenerateAbsoluteCallRelocation(IRegister RegDest, int nSignatureId)
        {
            uint instr = MakeEmptyInstruction(ARM.SA_COP_AL);
            uint opcode = 93323264u;
            uint regBaseBits = (uint)((int)R_PC.Num << 16);
            uint regDestBits = (uint)((int)RegDest.Num << 12);
            InstructionEntry instructionEntry = AppendInstruction(instr | opcode | regBaseBits | regDestBits);
            InsertConstantReference(instructionEntry, TypeClass.DWord, 0uL, true, -1, nSignatureId);
        }

        /// <summary>
        /// <see cref="IRiscBackEndCodeGeneration"/>
        /// </summary>
        /// <param name="st"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="tc"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegDest"><see cref="IRiscBackEndCodeGeneration"/></param>
        public void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest)
        {
            // The current R_LR value is saved into a scratch register first, because the sequence
            // below ends by copying R_LR into RegDest and then restores R_LR from this copy.
            IRegister reg = this.AllocateRegister(TypeClass.DWord);
            this.CodeMove(this.R_LR, reg);
            StringConstantEntry stringConstantEntry = null;
            // String constants use Encoding.Default, and every other type class is encoded as
            // UTF-16, big-endian when MotorolaByteOrder is set.
            if (tc == TypeClass.String)
            {
                stringConstantEntry = new StringConstantEntry(st, Encoding.Default);
            }
            else
            {
                if (this.MotorolaByteOrder)
                {
                    stringConstantEntry = new StringConstantEntry(st, Encoding.BigEndianUnicode);
                }
                else
                {
                    stringConstantEntry = new StringConstantEntry(st, Encoding.Unicode);
                }
            }
            // The entry's code size must be a whole number of 4-byte words, because it is counted
            // in words just below.
            this.Assert(stringConstantEntry.CodeSize % 4u == 0u, "Alignment of string constant");
            uint nWords = stringConstantEntry.CodeSize / 4u;
            uint instr = MakeEmptyInstruction(ARM.SA_COP_AL);
            // The instruction carries nWords - 1 in its low 24 bits and is appended with a size of
            // (nWords + 3) * 4 bytes, followed directly by the string entry in m_code. Example: a
            // 12-byte entry gives nWords 3, a field value of 2 and a size of 24 bytes.
            instr = InsertBits(instr, 11u, 24, 4);
            instr = InsertBits(instr, nWords - 1u, 0, 24);
            this.AppendInstruction(instr, (nWords + 3u) * 4u);
            this.m_code.AppendEntry(stringConstantEntry);
            // RegDest receives whatever R_LR holds after the emitted sequence. R_LR then gets its
            // saved value back and the scratch register is freed.
            this.CodeMove(this.R_LR, RegDest);
            this.CodeMove(reg, this.R_LR);
            this.FreeRegister(reg);
        }

        /// <summary>
        /// <see cref="IRiscBackEndCodeGeneration"/>
        /// </summary>
        /// <param name="tc"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegBase"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegIndex"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="nOffset"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegDest"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="nScale"><see cref="IRiscBackEndCodeGeneration"/></param>
        public void CodeLoad(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
        {
            // Loads a value of type class tc from RegBase + RegIndex * nScale + nOffset into
            // RegDest. It chooses among an FPU load, the L-type and halfword helpers, and the word
            // or byte encodings built at the end, and frees every temporary it allocates before
            // returning.
            uint instr = 0u;
            uint regDestBits = 0u;
            uint regBaseBits = 0u;
            uint addressBits = 0u;
            IRegister regScaled = null;
            // Scales 2, 4 and 8 become shifts of 1, 2 and 3, any other value above 1 fails the
            // assertion, and 0 or 1 means no scaling. A new register receives the scaled index,
            // and RegIndex is pointed at it for the rest of the method.
            if (nScale > 1)
            {
                this.Assert(RegIndex != null, "No index register");
                uint shift = 0u;
                switch (nScale)
                {
                    case 2:
                        shift = 1u;
                        break;
                    case 4:
                        shift = 2u;
                        break;
                    case 8:
                        shift = 3u;
                        break;
                    default:
                        this.Assert(false, "Unknown scale");
                        break;
                }
                regScaled = this.AllocateRegister(TypeClass.DInt);
                instr = MakeEmptyInstruction(ARM.SA_COP_AL);
                // Builds one instruction with regScaled in the destination field (bit 12), the
                // original index in the low 4 bits and the shift count in the 5-bit field at bit
                // 7. Example: nScale 4 puts 2 in that field.
                instr = InsertBits(instr, 26u, 20, 8);
                instr = InsertBits(instr, regScaled.Num, 12, 4);
                instr = InsertBits(instr, shift, 7, 5);
                instr = InsertBits(instr, RegIndex.Num, 0, 4);
                this.AppendInstruction(instr);
                RegIndex = regScaled;
            }
            // FPU loads take only a base register plus an offset that FitsInFPUOffset accepts, so
            // any index or too-large offset is first folded into an address register.
            if (this.Adapter.IsReal(tc) && this.bFPU(tc))
            {
                if (RegIndex == null && this.FitsInFPUOffset(nOffset))
                {
                    uint fpuLoadStore = this.GetFPULoadStore(true, tc, RegBase, nOffset, RegDest);
                    this.AppendInstruction(fpuLoadStore);
                }
                else
                {
                    if (RegIndex != null)
                    {
                        // Adds RegBase to RegIndex and writes the sum into the RegIndex register
                        // itself, which is the scaled temporary when a scale was applied.
                        this.CodeOperator(Operator.Add, TypeClass.DInt, RegBase, RegIndex, ref RegIndex);
                        if (!this.FitsInFPUOffset(nOffset))
                        {
                            // An offset the FPU form cannot encode is loaded into a temporary and
                            // added into the address register, after which the offset passed on is
                            // 0.
                            IRegister regOffset = this.AllocateRegister(TypeClass.DInt);
                            this.CodeLoadConstant((uint)nOffset, regOffset, false, -1);
                            this.CodeOperator(Operator.Add, TypeClass.DInt, regOffset, RegIndex, ref RegIndex);
                            this.FreeRegister(regOffset);
                            nOffset = 0;
                        }
                        uint fpuLoadStore = this.GetFPULoadStore(true, tc, RegIndex, nOffset, RegDest);
                        this.AppendInstruction(fpuLoadStore);
                    }
                    else
                    {
                        // With no index, the offset is loaded into a temporary and RegBase is
                        // added to it, so the FPU load uses that register with offset 0.
                        IRegister regAddress = this.AllocateRegister(TypeClass.DInt);
                        this.CodeLoadConstant((uint)nOffset, regAddress, false, -1);
                        this.CodeOperator(Operator.Add, TypeClass.DInt, RegBase, regAddress, ref regAddress);
                        nOffset = 0;
                        uint fpuLoadStore = this.GetFPULoadStore(true, tc, regAddress, nOffset, RegDest);
                        this.AppendInstruction(fpuLoadStore);
                        this.FreeRegister(regAddress);
                    }
                }
                if (regScaled != null)
                {
                    this.FreeRegister(regScaled);
                }
                return;
            }
            // 64-bit integer types go to CodeLoadLType, which receives the index after any
            // scaling, and the scaled temporary is freed once it returns.
            if (this.Adapter.IsLType(tc))
            {
                this.CodeLoadLType(tc, RegBase, RegIndex, nOffset, RegDest);
                if (regScaled != null)
                {
                    this.FreeRegister(regScaled);
                }
                return;
            }
            int typeSize = this.Adapter.GetTypeSize(tc);
            bool isSigned = this.Adapter.IsSigned(tc);
            // Halfwords of either sign, and signed bytes, use CodeLoadHalfword. Only 4-byte values
            // and unsigned bytes reach the encodings below.
            if (typeSize == 2 || (typeSize == 1 && isSigned))
            {
                this.CodeLoadHalfword(RegBase, RegIndex, nOffset, RegDest, typeSize, isSigned, tc);
                if (regScaled != null)
                {
                    this.FreeRegister(regScaled);
                }
                return;
            }
            instr = MakeEmptyInstruction(ARM.SA_COP_AL);
            regDestBits = (uint)((int)RegDest.Num << 12);
            regBaseBits = (uint)((int)RegBase.Num << 16);
            addressBits = 0u;
            // An offset that FitsInImmediate is encoded as its magnitude in the low 12 bits, with
            // a separate constant for positive and negative offsets at each size. Example: nOffset
            // -8 gives offset12 8 and the negative-offset constant.
            if (RegIndex == null && this.FitsInImmediate(nOffset))
            {
                uint offset12 = (uint)(Math.Abs(nOffset) & 4095);
                if (nOffset >= 0)
                {
                    if (typeSize == 4)
                    {
                        addressBits = (93323264u | offset12);
                    }
                    else
                    {
                        if (typeSize == 1)
                        {
                            addressBits = (97517568u | offset12);
                        }
                    }
                }
                else
                {
                    if (typeSize == 4)
                    {
                        addressBits = (84934656u | offset12);
                    }
                    else
                    {
                        if (typeSize == 1)
                        {
                            addressBits = (89128960u | offset12);
                        }
                    }
                }
            }
            IRegister regOffsetTemp = null;
            // A large offset becomes an index register. RegDest serves as that scratch register
            // because the load overwrites it anyway, unless RegDest is also RegBase, whose value
            // must survive until the load; in that case a temporary is used.
            if (RegIndex == null && !this.FitsInImmediate(nOffset))
            {
                IRegister regOffset = RegDest;
                if (RegDest == RegBase)
                {
                    regOffset = this.AllocateRegister(TypeClass.DWord);
                    regOffsetTemp = regOffset;
                }
                this.CodeLoadConstant((uint)nOffset, regOffset, false, -1);
                RegIndex = regOffset;
                nOffset = 0;
            }
            IRegister regSumTemp = null;
            // With an index and a non-zero offset, the offset is loaded into regSum and the index
            // added, so a single register carries both. RegDest is reused unless it equals
            // RegIndex or RegBase, because loading the constant into it would overwrite an address
            // operand first.
            if (RegIndex != null && nOffset != 0)
            {
                IRegister regSum = RegDest;
                if (RegDest == RegIndex || RegDest == RegBase)
                {
                    regSum = this.AllocateRegister(TypeClass.DWord);
                    regSumTemp = regSum;
                }
                this.CodeLoadConstant((uint)nOffset, regSum, false, -1);
                this.CodeOperator(Operator.Add, TypeClass.Int, regSum, RegIndex, ref regSum);
                RegIndex = regSum;
                nOffset = 0;
            }
            // At this point every indexed case has nOffset 0, so the register-offset form is used
            // with RegIndex in the low 4 bits. One constant selects the word form for size 4 and
            // another is used for any other size.
            if (RegIndex != null && nOffset == 0)
            {
                if (typeSize == 4)
                {
                    addressBits = (RegIndex.Num | 126877696u);
                }
                else
                {
                    addressBits = (RegIndex.Num | 131072000u);
                }
            }
            // Temporaries are freed only after the instruction that reads them has been appended.
            this.AppendInstruction(instr | regDestBits | regBaseBits | addressBits);
            if (regOffsetTemp != null)
            {
                this.FreeRegister(regOffsetTemp);
            }
            if (regSumTemp != null)
            {
                this.FreeRegister(regSumTemp);
            }
            if (regScaled != null)
            {
                this.FreeRegister(regScaled);
            }
        }

        /// <summary>
        /// <see cref="IRiscBackEndCodeGeneration"/>
        /// </summary>
        /// <param name="tc"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegBase"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegIndex"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="nOffset"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegSrc"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="nScale"><see cref="IRiscBackEndCodeGeneration"/></param>
        public void CodeStore(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale)
        {
            // Stores RegSrc at RegBase + RegIndex * nScale + nOffset using the same case split as
            // CodeLoad. The difference is that RegSrc must keep its value, so every address
            // scratch register here is a fresh temporary.
            uint instr = 0u;
            uint regSrcBits = 0u;
            uint regBaseBits = 0u;
            uint addressBits = 0u;
            IRegister regScaled = null;
            // Same scaling step as CodeLoad: 2, 4 and 8 become shifts of 1, 2 and 3 into a new
            // register.
            if (nScale > 1)
            {
                this.Assert(RegIndex != null, "No index register");
                uint shift = 0u;
                switch (nScale)
                {
                    case 2:
                        shift = 1u;
                        break;
                    case 4:
                        shift = 2u;
                        break;
                    case 8:
                        shift = 3u;
                        break;
                    default:
                        this.Assert(false, "Unknown scale");
                        break;
                }
                regScaled = this.AllocateRegister(TypeClass.DInt);
                instr = MakeEmptyInstruction(ARM.SA_COP_AL);
                instr = InsertBits(instr, 26u, 20, 8);
                instr = InsertBits(instr, regScaled.Num, 12, 4);
                instr = InsertBits(instr, shift, 7, 5);
                instr = InsertBits(instr, RegIndex.Num, 0, 4);
                this.AppendInstruction(instr);
                RegIndex = regScaled;
            }
            // FPU stores fold the address the same way FPU loads do, passing false to
            // GetFPULoadStore to select a store.
            if (this.Adapter.IsReal(tc) && this.bFPU(tc))
            {
                if (RegIndex == null && this.FitsInFPUOffset(nOffset))
                {
                    uint fpuLoadStore = this.GetFPULoadStore(false, tc, RegBase, nOffset, RegSrc);
                    this.AppendInstruction(fpuLoadStore);
                }
                else
                {
                    if (RegIndex != null)
                    {
                        this.CodeOperator(Operator.Add, TypeClass.DInt, RegBase, RegIndex, ref RegIndex);
                        if (!this.FitsInFPUOffset(nOffset))
                        {
                            IRegister regOffset = this.AllocateRegister(TypeClass.DInt);
                            this.CodeLoadConstant((uint)nOffset, regOffset, false, -1);
                            this.CodeOperator(Operator.Add, TypeClass.DInt, regOffset, RegIndex, ref RegIndex);
                            this.FreeRegister(regOffset);
                            nOffset = 0;
                        }
                        uint fpuLoadStore = this.GetFPULoadStore(false, tc, RegIndex, nOffset, RegSrc);
                        this.AppendInstruction(fpuLoadStore);
                    }
                    else
                    {
                        IRegister regAddress = this.AllocateRegister(TypeClass.DInt);
                        this.CodeLoadConstant((uint)nOffset, regAddress, false, -1);
                        this.CodeOperator(Operator.Add, TypeClass.DInt, RegBase, regAddress, ref regAddress);
                        nOffset = 0;
                        uint fpuLoadStore = this.GetFPULoadStore(false, tc, regAddress, nOffset, RegSrc);
                        this.AppendInstruction(fpuLoadStore);
                        this.FreeRegister(regAddress);
                    }
                }
                if (regScaled != null)
                {
                    this.FreeRegister(regScaled);
                }
                return;
            }
            if (this.Adapter.IsLType(tc))
            {
                this.CodeStoreLType(tc, RegBase, RegIndex, nOffset, RegSrc);
                if (regScaled != null)
                {
                    this.FreeRegister(regScaled);
                }
                return;
            }
            instr = MakeEmptyInstruction(ARM.SA_COP_AL);
            regSrcBits = (uint)((int)RegSrc.Num << 12);
            regBaseBits = (uint)((int)RegBase.Num << 16);
            addressBits = 0u;
            int typeSize = this.Adapter.GetTypeSize(tc);
            // Only 2-byte values go to CodeStoreHalfword. Signed and unsigned bytes share the byte
            // form below, since the code distinguishes only by size here.
            if (typeSize == 2)
            {
                this.CodeStoreHalfword(RegBase, RegIndex, nOffset, RegSrc);
                if (regScaled != null)
                {
                    this.FreeRegister(regScaled);
                }
                return;
            }
            // Immediate offsets use the magnitude of nOffset in the low 12 bits, with separate
            // constants for positive and negative offsets and for word and byte size.
            if (RegIndex == null && this.FitsInImmediate(nOffset))
            {
                uint offset12 = (uint)(Math.Abs(nOffset) & 4095);
                if (nOffset >= 0)
                {
                    if (typeSize == 4)
                    {
                        addressBits = (92274688u | offset12);
                    }
                    else
                    {
                        if (typeSize == 1)
                        {
                            addressBits = (96468992u | offset12);
                        }
                    }
                }
                else
                {
                    if (typeSize == 4)
                    {
                        addressBits = (83886080u | offset12);
                    }
                    else
                    {
                        if (typeSize == 1)
                        {
                            addressBits = (88080384u | offset12);
                        }
                    }
                }
            }
            IRegister regOffsetTemp = null;
            // A large offset is loaded into a new temporary, never into RegSrc, because RegSrc
            // still holds the value to be stored.
            if (RegIndex == null && !this.FitsInImmediate(nOffset))
            {
                IRegister regOffset = this.AllocateRegister(TypeClass.DWord);
                regOffsetTemp = regOffset;
                this.CodeLoadConstant((uint)nOffset, regOffset, false, -1);
                RegIndex = regOffset;
                nOffset = 0;
            }
            IRegister regSumTemp = null;
            // Index plus offset is summed into another temporary, so neither RegIndex nor RegSrc
            // is overwritten.
            if (RegIndex != null && nOffset != 0)
            {
                IRegister regSum = this.AllocateRegister(TypeClass.DWord);
                regSumTemp = regSum;
                this.CodeLoadConstant((uint)nOffset, regSum, false, -1);
                this.CodeOperator(Operator.Add, TypeClass.Int, regSum, RegIndex, ref regSum);
                RegIndex = regSum;
                nOffset = 0;
            }
            if (RegIndex != null && nOffset == 0)
            {
                if (typeSize == 4)
                {
                    addressBits = (RegIndex.Num | 125829120u);
                }
                else if (typeSize == 1)
                {
                    addressBits = (RegIndex.Num | 130023424u);
                }
            }
            // The temporaries are released only after the store instruction that uses them has
            // been appended.
            this.AppendInstruction(instr | regSrcBits | regBaseBits | addressBits);
            if (regOffsetTemp != null)
            {
                this.FreeRegister(regOffsetTemp);
            }
            if (regSumTemp != null)
            {
                this.FreeRegister(regSumTemp);
            }
            if (regScaled != null)
            {
                this.FreeRegister(regScaled);
            }
        }

        /// <summary>
        /// <see cref="IRiscBackEndCodeGeneration"/>
        /// </summary>
        /// <param name="tcOrig"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegBase"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegIndex"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="nOffset"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegDestOrig"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="nScale"><see cref="IRiscBackEndCodeGeneration"/></param>
        public void CodeLoadMisaligned(TypeClass tcOrig, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDestOrig, int nScale)
        {
            // The byte-wise path runs when bVersionGreaterEqualV35400 is set, or when
            // bVersionGreaterEqualV34570 is set and bVersionGreaterEqualV35000 is not. Every other
            // flag combination falls back to an ordinary CodeLoad.
            if (!this.bVersionGreaterEqualV35400)
            {
                if (!this.bVersionGreaterEqualV34570 || this.bVersionGreaterEqualV35000)
                {
                    this.CodeLoad(tcOrig, RegBase, RegIndex, nOffset, RegDestOrig, nScale);
                    return;
                }
            }
            // The full address, including index, scale and offset, is computed once into
            // regAddress, so each byte load below needs only a small offset from it.
            IRegister regAddress = this.AllocateRegister(TypeClass.DInt);
            this.CodeLoadAddress(RegBase, RegIndex, nOffset, regAddress, nScale);
            IRegister regValue = RegDestOrig;
            TypeClass typeClass = tcOrig;
            bool bFloatInFPU = this.Adapter.IsReal(tcOrig) && this.bFPU(tcOrig);
            // A float bound for the FPU is assembled in a GPR (DWord, or LWord for LReal) and
            // moved across at the end, because the byte loads write only GPRs.
            if (bFloatInFPU)
            {
                this.Assert(regValue.Type == RegisterType.FPU, "Invalid register type");
                typeClass = TypeClass.DWord;
                if (tcOrig == TypeClass.LReal)
                {
                    typeClass = TypeClass.LWord;
                }
                regValue = this.AllocateRegister(typeClass);
            }
            // 64-bit values take two 32-bit byte-wise loads, one into the register and one into
            // its partner. With MotorolaByteOrder the partner receives the word at offset 0; with
            // V35500 also set, that word is read from bytes 3 down to 0 and the other from bytes 7
            // down to 4.
            if (this.Adapter.IsLType(typeClass))
            {
                IRegister regFirst = regValue;
                IRegister regSecond = regValue.PartnerReg;
                if (this.MotorolaByteOrder)
                {
                    regFirst = regValue.PartnerReg;
                    regSecond = regValue;
                }
                this.CodeLoadMisaligned32(TypeClass.DWord, regAddress, 0, regFirst);
                int nSecondOffset = 4;
                // Without V35500, the big-endian second word uses offset -4 instead, together with
                // the +4 start that CodeLoadMisaligned32 applies in that mode.
                if (this.MotorolaByteOrder && !this.bVersionGreaterEqualV35500)
                {
                    nSecondOffset = -4;
                }
                this.CodeLoadMisaligned32(TypeClass.DWord, regAddress, nSecondOffset, regSecond);
            }
            else
            {
                this.CodeLoadMisaligned32(typeClass, regAddress, 0, regValue);
            }
            // The assembled bits are moved into the original FPU register, and then the GPR
            // temporary is released.
            if (bFloatInFPU)
            {
                this.CodeMoveGPR_to_FPR(regValue, RegDestOrig);
                this.FreeRegister(regValue);
            }
            this.FreeRegister(regAddress);
        }

        /// <summary>
        /// Builds a value of up to 4 bytes from single-byte loads at RegBase + nOffset. The first
        /// byte goes straight into RegDest, and each further byte goes into regByte and is then
        /// merged into RegDest shifted by 8 * i bits. Example, little-endian DWord at offset 0:
        /// bytes 0, 1, 2 and 3 with shifts 0, 8, 16 and 24.
        /// </summary>
        private void CodeLoadMisaligned32(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegDest)
        {
            // RegBase must differ from RegDest because the first byte load overwrites RegDest
            // while RegBase is still needed for the remaining bytes.
            this.Assert(RegBase != RegDest, "Invalid misaligned load");
            this.Assert(RegDest.Type == RegisterType.GPR, "Invalid register type");
            bool bSigned = this.Adapter.IsSigned(tc);
            int typeSize = this.Adapter.GetTypeSize(tc);
            this.Assert(typeSize > 0 && typeSize <= 4, "Invalid misaligned load");
            // With MotorolaByteOrder the walk starts at the highest byte and moves down. With
            // V35500 the start is nOffset + typeSize - 1, for example 3 for a DWord at offset 0,
            // reading 3, 2, 1, 0; older versions start at nOffset + 4.
            if (this.MotorolaByteOrder)
            {
                if (this.bVersionGreaterEqualV35500)
                {
                    nOffset += (typeSize - 1);
                }
                else
                {
                    nOffset += 4;
                }
            }
            IRegister regByte = this.AllocateRegister(TypeClass.DWord);
            this.CodeLoad(TypeClass.Byte, RegBase, null, nOffset, RegDest, -1);
            for (int i = 1; i < typeSize; i++)
            {
                if (this.MotorolaByteOrder)
                {
                    nOffset--;
                }
                else
                {
                    nOffset++;
                }
                TypeClass tcByte = TypeClass.Byte;
                // For a signed tc, only the final byte, the one merged with the largest shift, is
                // loaded as SInt, and every earlier byte loads unsigned.
                if (bSigned && i == typeSize - 1)
                {
                    tcByte = TypeClass.SInt;
                }
                this.CodeLoad(tcByte, RegBase, null, nOffset, regByte, -1);
                // The merge instruction names RegDest as both first operand (bit 16) and
                // destination (bit 12), with regByte as second operand in the low 4 bits and 8 * i
                // in the 5-bit shift field at bit 7.
                uint instr = MakeEmptyInstruction(ARM.SA_COP_AL);
                instr = InsertBits(instr, RegDest.Num, 16, 4);
                instr = InsertBits(instr, RegDest.Num, 12, 4);
                instr = InsertBits(instr, regByte.Num, 0, 4);
                instr = InsertBits(instr, 12u, 21, 4);
                instr = InsertBits(instr, (uint)(8 * i), 7, 5);
                this.AppendInstruction(instr);
            }
            this.FreeRegister(regByte);
        }

        /// <summary>
        /// <see cref="IRiscBackEndCodeGeneration"/>
        /// </summary>
        /// <param name="tcOrig"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegBase"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegIndex"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="nOffset"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="RegSrcOrig"><see cref="IRiscBackEndCodeGeneration"/></param>
        /// <param name="nScale"><see cref="IRiscBackEndCodeGeneration"/></param>
        public void CodeStoreMisaligned(TypeClass tcOrig, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrcOrig, int nScale)
        {
            // Same version gate as CodeLoadMisaligned. Outside it, the value is stored with an
            // ordinary CodeStore.
            if (!this.bVersionGreaterEqualV35400)
            {
                if (!this.bVersionGreaterEqualV34570 || this.bVersionGreaterEqualV35000)
                {
                    this.CodeStore(tcOrig, RegBase, RegIndex, nOffset, RegSrcOrig, nScale);
                    return;
                }
            }
            IRegister regAddress = this.AllocateRegister(TypeClass.DInt);
            this.CodeLoadAddress(RegBase, RegIndex, nOffset, regAddress, nScale);
            IRegister regValue = RegSrcOrig;
            TypeClass typeClass = tcOrig;
            // An FPU float is first copied into a GPR temporary (DWord, or LWord for LReal)
            // because the byte stores read only GPRs. The temporary is freed after the bytes are
            // written.
            bool bFloatInFPU = this.Adapter.IsReal(tcOrig) && this.bFPU(tcOrig);
            if (bFloatInFPU)
            {
                this.Assert(regValue.Type == RegisterType.FPU, "Invalid register type");
                typeClass = TypeClass.DWord;
                if (tcOrig == TypeClass.LReal)
                {
                    typeClass = TypeClass.LWord;
                }
                regValue = this.AllocateRegister(typeClass);
                this.CodeMoveFPR_to_GPR(RegSrcOrig, regValue);
            }
            // 64-bit values take two 32-bit byte-wise stores, and under MotorolaByteOrder the
            // partner register goes first, mirroring the load path.
            if (this.Adapter.IsLType(typeClass))
            {
                IRegister regFirst = regValue;
                IRegister regSecond = regValue.PartnerReg;
                if (this.MotorolaByteOrder)
                {
                    regFirst = regValue.PartnerReg;
                    regSecond = regValue;
                }
                this.CodeStoreMisaligned32(TypeClass.DWord, regAddress, 0, regFirst);
                int nSecondOffset = 4;
                // The store path switches this offset at V35500, as the load path does, so both
                // paths place the second word at the same bytes.
                if (this.MotorolaByteOrder && !this.bVersionGreaterEqualV35500)
                {
                    nSecondOffset = -4;
                }
                this.CodeStoreMisaligned32(TypeClass.DWord, regAddress, nSecondOffset, regSecond);
            }
            else
            {
                this.CodeStoreMisaligned32(typeClass, regAddress, 0, regValue);
            }
            if (bFloatInFPU)
            {
                this.FreeRegister(regValue);
            }
            this.FreeRegister(regAddress);
        }

        /// <summary>
        /// Writes the low typeSize bytes of RegSrc one at a time from a working copy in regByte. It
        /// starts at the same byte-order-dependent offset that CodeLoadMisaligned32 uses, so a
        /// store and a later load of the same value touch the same bytes in the same order.
        /// </summary>
        private void CodeStoreMisaligned32(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegSrc)
        {
            this.Assert(RegBase != RegSrc, "Invalid misaligned store");
            this.Assert(RegSrc.Type == RegisterType.GPR, "Invalid register type");
            int typeSize = this.Adapter.GetTypeSize(tc);
            this.Assert(typeSize > 0 && typeSize <= 4, "Invalid misaligned load");
            IRegister regByte = this.AllocateRegister(TypeClass.DWord);
            if (this.MotorolaByteOrder)
            {
                if (this.bVersionGreaterEqualV35500)
                {
                    nOffset += (typeSize - 1);
                }
                else
                {
                    nOffset += 4;
                }
            }
            // regByte is filled from RegSrc by one instruction, with RegSrc in the low 4 bits and
            // regByte at bit 12. Only regByte is shifted afterwards, so RegSrc keeps its value.
            uint instr = MakeEmptyInstruction(ARM.SA_COP_AL);
            instr = InsertBits(instr, 13u, 21, 4);
            instr = InsertBits(instr, RegSrc.Num, 0, 4);
            instr = InsertBits(instr, regByte.Num, 12, 4);
            this.AppendInstruction(instr);
            // Each byte is stored with no index register, so CodeStore uses either its
            // immediate-offset form or its large-offset temporary for it.
            this.CodeStore(TypeClass.Byte, RegBase, null, nOffset, regByte, -1);
            for (int i = 1; i < typeSize; i++)
            {
                if (this.MotorolaByteOrder)
                {
                    nOffset--;
                }
                else
                {
                    nOffset++;
                }
                // Each step shifts regByte in place by 8 bits so the next byte of the value sits
                // in the low 8 bits that the byte store writes. Example, little-endian DWord at
                // offset 0: the stores go to offsets 0, 1, 2 and 3.
                uint shiftInstr = MakeEmptyInstruction(ARM.SA_COP_AL);
                shiftInstr = InsertBits(shiftInstr, regByte.Num, 12, 4);
                shiftInstr = InsertBits(shiftInstr, regByte.Num, 0, 4);
                shiftInstr = InsertBits(shiftInstr, 13u, 21, 4);
                shiftInstr = InsertBits(shiftInstr, 2u, 4, 3);
                shiftInstr = InsertBits(shiftInstr, 8u, 7, 5);
                this.AppendInstruction(shiftInstr);
                this.CodeStore(TypeClass.Byte, RegBase, null, nOffset, regByte, -1);
            }
            this.FreeRegister(regByte);
        }
    }
}
