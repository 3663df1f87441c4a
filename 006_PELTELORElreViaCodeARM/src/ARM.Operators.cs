/*
 * Turns address arithmetic and language-model operators into 32-bit ARM instruction words appended
 * to the code stream. CodeLoadAddress folds a base register, a scaled index and a constant offset
 * into one destination register. CodeOperator dispatches on the operator: real types go to the FPU
 * path and L types to their own path. Integer operators are built by OR-ing register numbers into
 * fixed opcode templates, or by chaining other code helpers, sometimes calling CodeOperator again
 * for a sub-step. Temporary registers are allocated and freed within the same call, and
 * compare-and-swap and exchange-add need exclusive load/store support.
 */
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.CodeFramework; (not in the host stand-in; nothing of it is used)

// using _3S.ElreVia.RiscGeneric; (not in the host stand-in; nothing of it is used)


namespace PELTELOR.ElreVia.CodeARM
{
    public partial class ARM : IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10,
                          IRiscBackEnd9, IRiscBackEnd8,
                          IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3,
                          IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndDisassembler,
                          IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess,
                          ITryCatchBackEnd, IAtomicLoadStore64BackEnd
    {
        /// <summary>
        /// Emits RegDest = RegBase + RegIndex * nScale + nOffset. For example, base r1, index r2,
        /// scale 4 and offset 8 become a shift of r2 left by 2 into a temporary, then ADD RegDest,
        /// r1, temp, then ADD RegDest, RegDest, #8. An nScale of 1 or less skips the shift, and a
        /// null RegIndex with a zero offset becomes a plain move.
        /// </summary>
        public void CodeLoadAddress(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
        {
            // Holds the shifted copy of the index, so the caller's index register is never
            // modified; it is freed on both exit paths below.
            IRegister IndexShift = null;

            if (nScale > 1)
            {
                // A scale above 1 only makes sense with an index, so a null RegIndex here is
                // reported through Assert.
                Assert(RegIndex != null, "No index register");

                //Multiply the index with nScale.
                uint Shift = 0;
                // The scale becomes a left-shift count: 2, 4 and 8 give 1, 2 and 3. Any other
                // value asserts and leaves the shift at 0.
                switch (nScale)
                {
                    case 2: Shift = 1; break;
                    case 4: Shift = 2; break;
                    case 8: Shift = 3; break;
                    default: Assert(false, "Unknown scale"); break;
                }

                IndexShift = AllocateRegister(TypeClass.DInt);
                //mov   Rdest, Rindex, lsl #scale
                uint nInst = MakeEmptyInstruction(SA_COP_AL);
                nInst = InsertBits(nInst, 26, 20, 8);	// opcode
                nInst = InsertBits(nInst, IndexShift.Num, 12, 4);
                nInst = InsertBits(nInst, Shift, 7, 5);
                nInst = InsertBits(nInst, RegIndex.Num, 0, 4);
                AppendInstruction(nInst);
                // From here on the shifted temporary stands in for the index, so the ADD below
                // uses the scaled value.
                RegIndex = IndexShift;
            }
            bool bIgnoreSign = false;
            if (RegIndex == null && nOffset == 0)
            {
                //MOV      RegDest, RegBase
                AppendInstruction(0xE1A00000u | RegDest.Num << 12 | RegBase.Num);
                if (IndexShift != null)
                    FreeRegister(IndexShift);
                return;
            }
            // Once the index is added, RegDest already holds base + index, so the offset step
            // below adds onto RegDest rather than RegBase.
            if (RegIndex != null)
            {
                // ADD       RegDest, RegBase, RegIndex
                AppendInstruction(0xE0800000u | RegDest.Num << 12 | RegBase.Num << 16 | RegIndex.Num);
                bIgnoreSign = true;
            }
            if (nOffset != 0)
            {
                IRegister RegOff = null;
                // Only offsets from 0 to 255 are encoded as an immediate. Larger or negative ones
                // are loaded into a register first. A negative offset is passed as its
                // two's-complement uint, so the 32-bit ADD wraps and subtracts: -4 becomes
                // 0xFFFFFFFC.
                if ((nOffset > 255) || (nOffset < 0))
                {
                    RegOff = AllocateRegister(TypeClass.DWord);
                    CodeLoadConstant((uint)nOffset, RegOff, false, -1);
                    if (bIgnoreSign)
                        AppendInstruction(0xE0800000u | RegDest.Num << 12 | RegDest.Num << 16 | RegOff.Num);
                    else
                        AppendInstruction(0xE0800000u | RegDest.Num << 12 | RegBase.Num << 16 | RegOff.Num);
                    FreeRegister(RegOff);
                }
                else
                {
                    //ADD       RegDest, RegBase, #nOffset
                    if (bIgnoreSign)
                        AppendInstruction(0xE2800000u | RegDest.Num << 12 | RegDest.Num << 16 | (uint)nOffset);
                    else
                        AppendInstruction(0xE2800000u | RegDest.Num << 12 | RegBase.Num << 16 | (uint)nOffset);
                }
            }
            if (IndexShift != null)
                FreeRegister(IndexShift);
        }

        /// <summary>
        /// Emits code for one operator applied to Reg1 and Reg2 with the result in RegDest. The
        /// order of the checks matters: MemoryBarrier, GetLTick and Sel are handled for every type
        /// class before real and L types are sent to their own routines. Any operator that matches
        /// no branch ends at the final Assert.
        /// </summary>
        public void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
        {
            // Real types reach CodeFPUOperator further down, so an FPU for the type class must be
            // present.
            if (Adapter.IsReal(tc))
                Assert(bFPU(tc), "Operator needs FPU");

            if (op == Operator.MemoryBarrier)
            {
                //DMB
                AppendInstruction(0xF57FF05F);
                return;
            }
            if (op == Operator.GetLTick)
            {
                Assert(false, "__GetLTick not supported");
                return;
            }
            // Selection: compares Reg1 with zero and moves Reg2 into RegDest only when they are
            // equal. When Reg1 is nonzero, RegDest keeps whatever value it held before.
            if (op == Operator.Sel)
            {
                //CMP      <Rn>, #0
                uint Inst = MakeEmptyInstruction(SA_COP_AL);
                Inst = InsertBits(Inst, Reg1.Num, 16, 4);
                Inst = InsertBits(Inst, 0x35, 20, 8);
                AppendInstruction(Inst);
                CodeMove(SA_COP_EQ, Reg2, RegDest);
                return;
            }
            if (Adapter.IsReal(tc))
            {
                CodeFPUOperator(op, tc, Reg1, Reg2, RegDest);
                return;
            }
            if (Adapter.IsLType(tc))
            {
                CodeOperatorLType(op, tc, Reg1, Reg2, RegDest);
                return;
            }
            // Test-and-set on the word addressed by Reg1. The result in Reg1, which must also be
            // RegDest, is nonzero if the word was already set or if the exclusive store did not
            // complete.
            if (op == Operator.Test_And_Set)
            {
                if (_bLoadStoreRegisterExclusive)
                {
                    Assert(_bLoadStoreRegisterExclusive, "Operator TEST_AND_SET needs external function call");
                    Assert(tc == TypeClass.DWord, "DWORD type expected for operator Test_And_Set");
                    Assert(Reg1 == RegDest, "Invalid register usage");

                    IRegister regImmediate = AllocateRegister(TypeClass.DWord);
                    IRegister regLoad = AllocateRegister(TypeClass.DWord);
                    IRegister regStore = AllocateRegister(TypeClass.DWord);
                    // Reads the old value exclusively, then tries to store 1. regStore receives
                    // the store status, and OR-ing it with the old value gives 0 only when the
                    // word was 0 and the 1 was written.
                    CodeLoadExclusive(TypeClass.DWord, Reg1, regLoad);
                    CodeLoadConstant(1, TypeClass.DWord, regImmediate);
                    CodeStoreExclusive(TypeClass.DWord, Reg1, regImmediate, regStore);
                    CodeOperator(Operator.Or, TypeClass.DWord, regStore, regLoad, ref Reg1);
                    FreeRegister(regStore);
                    FreeRegister(regLoad);
                    FreeRegister(regImmediate);
                }
                else
                {

                    // SWP
                    IRegister RegSingle = AllocateRegister(TypeClass.Bool);
                    CodeLoadConstant(1u, RegSingle, false, 0);
                    // In this branch the swap returns the old value into RegSingle and a move
                    // copies it to RegDest. The other branch lets the SWP write the old value
                    // straight into RegDest.
                    if (bVersionGreaterEqualV351400)
                    {
                        //SWP      RegSingle, RegSingle, [Reg1]
                        uint Inst = MakeEmptyInstruction(SA_COP_AL);
                        Inst |= RegSingle.Num << 12;
                        Inst |= Reg1.Num << 16;
                        Inst |= 0x01000090;
                        Inst |= RegSingle.Num;
                        Inst |= RegSingle.Num;
                        AppendInstruction(Inst);
                        CodeMove(RegSingle, RegDest);
                    }
                    else
                    {
                        // SWP
                        uint Inst = MakeEmptyInstruction(SA_COP_AL);
                        Inst |= RegDest.Num << 12;
                        Inst |= Reg1.Num << 16;
                        Inst |= 0x01000090;
                        Inst |= RegSingle.Num;
                        Inst |= RegSingle.Num;
                        AppendInstruction(Inst);
                    }
                    FreeRegister(RegSingle);
                }
                return;
            }

            // Reg1 is the address, Reg2 the expected value, and RegDest carries the new value in
            // and the result out: 1 if the swap happened, 0 otherwise. That is why RegDest must
            // differ from both other registers.
            if (op == Operator.CompareAndSwap)
            {
                Assert(_bLoadStoreRegisterExclusive, "Operator __COMPARE_AND_SWAP needs external function call");
                Assert (tc == TypeClass.DWord, "DWORD type expected for operator __COMPARE_AND_SWAP");
                Assert (Reg1 != RegDest && Reg2 != RegDest, "Invalid register usage");

                string ZALDETOR_NE = Adapter.MakeUniqueLabel("ZALDETOR_NE");
                string ZALDETOR_EQ = Adapter.MakeUniqueLabel("ZALDETOR_EQ");
                IRegister regLoad = AllocateRegister(TypeClass.DWord);
                IRegister regStore = AllocateRegister(TypeClass.DWord);
                // If the exclusively loaded value differs from Reg2, control jumps to the mismatch
                // path. Otherwise RegDest is stored exclusively, and the store status, 0 on
                // success, is turned into 1 by the Boolean Not, which XORs with 1.
                CodeLoadExclusive(TypeClass.DWord, Reg1, regLoad);
                CodeJump(Operator.NotEqual, TypeClass.DWord, Reg2, regLoad, ZALDETOR_NE);
                CodeStoreExclusive(TypeClass.DWord, Reg1, RegDest, regStore);
                CodeOperator(Operator.Not, TypeClass.Bool, regStore, null, ref RegDest);
                CodeJump(ZALDETOR_EQ);

                DefineLabel(ZALDETOR_NE);
                CodeStoreExclusive(TypeClass.DWord, Reg1, regLoad, regStore); // reset exclusive access state
                CodeLoadConstant(0, TypeClass.DWord, RegDest);

                DefineLabel(ZALDETOR_EQ);
                FreeRegister(regStore);
                FreeRegister(regLoad);
                return;
            }

            // Atomic exchange-add: memory at Reg1 gains Reg2, and RegDest receives the value held
            // before the addition.
            if (op == Operator.__XADD)
            {
                Assert(_bLoadStoreRegisterExclusive, "Operator __XADD needs external function call");
                Assert(tc == TypeClass.DInt, "DINT type expected for operator __XADD");
                string XAdd = Adapter.MakeUniqueLabel("__xadd__");
                // The label sits before the exclusive load. The conditional jump on the store
                // status in regStore can therefore return here and repeat the whole
                // read-modify-write when the exclusive store fails.
                DefineLabel(XAdd);
                IRegister regLoad = AllocateRegister(tc);
                IRegister regOldLoad = AllocateRegister(tc);
                IRegister regStore = AllocateRegister(tc);
                CodeLoadExclusive(TypeClass.DInt, Reg1, regLoad);
                // The pre-add value is kept in regOldLoad because regLoad is overwritten by the
                // sum that gets stored.
                CodeMove(regLoad, regOldLoad);
                CodeOperator(Operator.Add, tc, Reg2, regLoad, ref regLoad);
                CodeStoreExclusive(TypeClass.DInt, Reg1, regLoad, regStore);
                CodeJump(regStore, XAdd, false);
                CodeMove(regOldLoad, RegDest);
                FreeRegister(regLoad);
                FreeRegister(regOldLoad);
                FreeRegister(regStore);
                return;
            }

            // All of these operators map to a single register-form data-processing instruction: Rd
            // goes in bits 12-15, Rn in bits 16-19 and Rm in bits 0-3. The logical and bitwise
            // variants share one encoding, and AddR/SubR encode exactly as Add/Sub with Reg1 as
            // the first operand.
            if (op == Operator.Add || op == Operator.Sub
                   || op == Operator.AddR || op == Operator.SubR
                   || op == Operator.And || op == Operator.BitAnd
                   || op == Operator.Or || op == Operator.BitOr
                   || op == Operator.Xor || op == Operator.BitXor)
            {
                uint Inst = MakeEmptyInstruction(SA_COP_AL);
                uint Rd = RegDest.Num << 12;
                uint Rn = Reg1.Num << 16;
                uint Rm = Reg2.Num;
                uint OpCode = 0;

                switch (op)
                {
                    case Operator.Add:
                    case Operator.AddR: OpCode = 0x00800000;
                        break;
                    case Operator.Sub:
                    case Operator.SubR: OpCode = 0x00400000;
                        break;
                    case Operator.And:
                    case Operator.BitAnd: OpCode = 0x00000000;
                        break;
                    case Operator.Xor:
                    case Operator.BitXor: OpCode = 0x00200000;
                        break;
                    case Operator.Or:
                    case Operator.BitOr: OpCode = 0x01800000;
                        break;
                    default: Assert(false, "Unknown operator");
                        break;
                }

                AppendInstruction(Inst | Rd | Rn | Rm | OpCode);
                return;
            }
            // MUL uses a different field layout from the other arithmetic: the destination goes in
            // bits 16-19, one source in bits 0-3 and the other in bits 8-11.
            if (op == Operator.Mul || op == Operator.MulR)
            {
                //MUL      <Rd>, <Rm>, <Rs>
                uint Inst = MakeEmptyInstruction(SA_COP_AL);
                uint Rd = RegDest.Num << 16;
                uint Rm = Reg1.Num;
                uint Rs = Reg2.Num << 8;
                uint OpCode = 0x00000090;
                AppendInstruction(Inst | Rd | Rm | Rs | OpCode);
                return;
            }
            // Absolute value: after comparing Reg1 with 0, both following instructions run only
            // when Reg1 is negative. They load 0xFFFFFFFF and multiply by it, which negates in
            // 32-bit arithmetic: -7 times -1 gives 7.
            if (op == Operator.Abs)
            {
                //CMP      <Rn>, #0
                uint Inst = MakeEmptyInstruction(SA_COP_AL);
                Inst = InsertBits(Inst, Reg1.Num, 16, 4);
                Inst = InsertBits(Inst, 0x035, 20, 8);
                AppendInstruction(Inst);

                IRegister RegTemp = AllocateRegister(TypeClass.DWord);

                //LDRLT    RegTemp, =0xFFFFFFFF
                Inst = MakeEmptyInstruction(SA_COP_LT);
                // The constant is loaded PC-relative. InsertConstantReference records the
                // 0xFFFFFFFF entry against this instruction so the constant's location can be
                // filled into the load.
                Inst = InsertBits(Inst, 0x59, 20, 8);
                Inst = InsertBits(Inst, R_PC.Num, 16, 4);
                Inst = InsertBits(Inst, RegTemp.Num, 12, 4);
                uint nRef = 1;
                InstructionEntry Entry = AppendInstruction(Inst, nRef);
                InsertConstantReference(Entry, TypeClass.DWord, 0xffffffff, false, -1, -1);

                //MULLT    RegDest, Reg1, RegTemp
                Inst = MakeEmptyInstruction(SA_COP_LT);
                Inst = InsertBits(Inst, RegDest.Num, 16, 4);
                Inst = InsertBits(Inst, Reg1.Num, 8, 4);
                Inst = InsertBits(Inst, RegTemp.Num, 0, 4);
                Inst = InsertBits(Inst, 0x9, 4, 4);
                AppendInstruction(Inst);

                FreeRegister(RegTemp);
                return;
            }

            if (op == Operator.Rol || op == Operator.Ror || op == Operator.Shl || op == Operator.Shr)
            {
                uint Inst;
                // A left rotation is turned into a right rotation by 32 minus the count; rotating
                // left by 3 becomes rotating right by 29. Reg2 is overwritten with the adjusted
                // count.
                if (op == Operator.Rol)
                {
                    //RSB      Reg2, Reg2, #32
                    Inst = MakeEmptyInstruction(SA_COP_AL);
                    Inst = InsertBits(Inst, 0x26, 20, 8);
                    Inst = InsertBits(Inst, Reg2.Num, 16, 4);
                    Inst = InsertBits(Inst, Reg2.Num, 12, 4);
                    Inst = InsertBits(Inst, 32, 0, 8);
                    AppendInstruction(Inst);
                }

                int nSize = Adapter.GetTypeSize(tc);
                // A rotation of a value narrower than 4 bytes only works if the value fills the
                // register. For example, byte 0xAB is spread to 0xABABABAB; rotating that right by
                // 4 gives 0xBABABABA, whose low byte 0xBA is the 8-bit rotation.
                if ((op == Operator.Ror || op == Operator.Rol) && nSize < 4)
                {
                    // Repeat the value over the whole 32 bit register
                    IRegister RegAddress = AllocateRegister(TypeClass.DWord);
                    // RegAddress starts at the old stack pointer, and 4 bytes are reserved below
                    // it. RecordCodegenStack keeps the tracked stack depth in step with that SUB.
                    CodeMove(R_SP, RegAddress);
                    //SUB      SP, SP, #4
                    Inst = MakeEmptyInstruction(SA_COP_AL);
                    Inst = Inst | 0x02400000 | R_SP.Num << 16 | R_SP.Num << 12 | 4;
                    AppendInstruction(Inst);
                    RecordCodegenStack(4);
                    TypeClass tcStore = TypeClass.Byte;
                    if (nSize == 2)
                        tcStore = TypeClass.Word;
                    // Stores the low byte or halfword of Reg1 4 / nSize times at descending
                    // addresses, so the 4 reserved bytes hold copies of it. CodePop then reads the
                    // assembled word back into Reg1.
                    for (int i = 0; i < 4 / nSize; i++)
                    {
                        //SUB      RegAddress, RegAddress, #nSize
                        Inst = MakeEmptyInstruction(SA_COP_AL);
                        Inst = Inst | 0x02400000 | RegAddress.Num << 16 | RegAddress.Num << 12 | (uint)nSize;
                        AppendInstruction(Inst);
                        CodeStore(tcStore, RegAddress, null, 0, Reg1, -1);
                    }
                    CodePop(Reg1);
                    FreeRegister(RegAddress);
                }

                //MOV      <Rd>, <Rm>, <shift> <Rs>
                Inst = MakeEmptyInstruction(SA_COP_AL);
                uint Rd = RegDest.Num << 12;
                uint Rm = Reg1.Num;
                uint Rs = Reg2.Num << 8;
                uint OpCode = 0;
                // Rotations use one shift type for both directions. A right shift chooses a
                // different encoding for signed and unsigned type classes, so signed values shift
                // arithmetically and unsigned ones logically.
                switch (op)
                {
                    case Operator.Rol:
                    case Operator.Ror: OpCode = 0x01A00070;
                        break;
                    case Operator.Shl: OpCode = 0x01A00010;
                        break;
                    case Operator.Shr:
                        if (Adapter.IsSigned(tc))
                            OpCode = 0x01A00050;
                        else
                            OpCode = 0x01A00030;
                        break;
                }
                AppendInstruction(Inst | Rd | Rm | Rs | OpCode);

                // Shifting and rotating work on the full 32 bits, so narrow results are extended
                // back to their type. A signed Shl is sign-extended, rotations are sign- or
                // zero-extended by signedness, and an unsigned Shl is left as is.
                if (bVersionGreaterEqualV35000)
                {
                    bool bSigned = Adapter.IsSigned(tc);
                    if (op == Operator.Shl && bSigned)
                        CodeSignExtend(RegDest, tc);
                    if (op == Operator.Ror || op == Operator.Rol)
                    {
                        if (bSigned)
                            CodeSignExtend(RegDest, tc);
                        else
                            CodeZeroExtend(RegDest, tc);
                    }
                    return;
                }
                // Otherwise, for types of 1 or 2 bytes, every shift except Shr is masked with 0xFF
                // or 0xFFFF. USInt 0xF0 shifted left by 4 gives 0xF00, which the mask reduces to
                // 0x00. After a Shl, Int and SInt are then sign-extended.
                if (nSize <= 2 && op != Operator.Shr)
                {
                    IRegister RegMask = AllocateRegister(TypeClass.DWord);
                    ushort nMask = 255;
                    if (nSize == 2)
                        nMask = 65535;
                    CodeLoadConstant((uint)nMask, RegMask, false, -1);
                    CodeOperator(Operator.And, tc, RegMask, RegDest, ref RegDest);
                    if (op == Operator.Shl)
                    {
                        if (tc == TypeClass.Int || tc == TypeClass.SInt)
                            CodeSignExtend(RegDest, tc);
                    }
                    FreeRegister(RegMask);
                }
                return;
            }

            if (op == Operator.Not)
            {
                // A Boolean is inverted by XOR with 1, which only flips bit 0; other types take a
                // bitwise NOT, and narrow unsigned ones then clear the bits above the type width.
                if (tc == TypeClass.Bool || tc == TypeClass.Bit)
                {
                    uint Inst = MakeEmptyInstruction(SA_COP_AL);
                    uint Rd = RegDest.Num << 12;
                    uint Rn = Reg1.Num << 16;
                    uint OpCode = 0x02200001;
                    AppendInstruction(Inst | Rd | Rn | OpCode);
                }
                else
                {
                    // This branch takes the bitwise NOT of the whole register. For example, USInt
                    // 0x0F becomes 0xFFFFFFF0, which the Byte/USInt case masks to 0xF0. Type
                    // classes without a case keep the full inverted word.
                    uint Inst = MakeEmptyInstruction (SA_COP_AL);
					uint Rd = RegDest.Num << 12;
					uint Rn = Reg1.Num;
					uint OpCode = 0x01e00000;
					AppendInstruction (Inst | Rd | Rn | OpCode);
					switch (tc)
					{
						case TypeClass.Byte:
						case TypeClass.USInt:
							Inst = MakeEmptyInstruction (SA_COP_AL);
							Rd = RegDest.Num << 12;
							Rn = RegDest.Num << 16;
							OpCode = 0x020000ff;
							AppendInstruction (Inst | Rd | Rn | OpCode);
							break;
						case TypeClass.Word:
						case TypeClass.UInt:
						case TypeClass.Enum:
							Inst = MakeEmptyInstruction (SA_COP_AL);
							Rd = RegDest.Num << 12;
							Rn = RegDest.Num << 16;
							OpCode = 0x03c008ff;
							AppendInstruction (Inst | Rd | Rn | OpCode);
							OpCode = 0x03c004ff;
							AppendInstruction (Inst | Rd | Rn | OpCode);
							break;
					}
                }
                return;
            }

            if (op == Operator.Equal 
                || op == Operator.NotEqual
                || op == Operator.Greater
                || op == Operator.GreaterOrEqual
                || op == Operator.Less
                || op == Operator.LessOrEqual
                || op == Operator.NotEqualExchange
                || op == Operator.EqualExchange
                || op == Operator.Exchange_Lower
                || op == Operator.Exchange_LowerOrEqual
                || op == Operator.Exchange_Greater
                || op == Operator.Exchange_GreaterOrEqual)
            {
                // String comparisons are handed to the front end. Every other type gets a CMP of
                // Reg1 with Reg2, then two conditional moves.
                if (Adapter.IsString(tc))
					((IRiscFrontEnd)FrontEnd).CodeStringCompare(op, tc, Reg1, Reg2, ref RegDest);
				else
				{
					uint Inst = MakeEmptyInstruction(SA_COP_AL);
					uint Rn = Reg1.Num << 16;
					uint Rm = Reg2.Num;
					uint OpCode = 0x01500000;
					AppendInstruction(Inst | Rn | Rm | OpCode);

					// cond and cond2 are complementary, so exactly one of the two moves below
					// writes RegDest: 1 when the relation holds, 0 otherwise. Each Exchange_
					// operator uses the same conditions as its plain counterpart.
					byte cond = 0;
					byte cond2 = 0;
					switch (op)
					{
						case Operator.Equal:
						case Operator.EqualExchange :
							cond = SA_COP_EQ;
							cond2 = SA_COP_NE;
							break;
						case Operator.NotEqual:
						case Operator.NotEqualExchange :
							cond = SA_COP_NE;
							cond2 = SA_COP_EQ;
							break;
						case Operator.Greater :
						case Operator.Exchange_Greater :
							// Unsigned types use the unsigned conditions. With Reg1 = 0xFFFFFFFF
							// and Reg2 = 1, Greater is true unsigned but false signed, where it
							// means -1 > 1.
							if (!Adapter.IsSigned(tc))
							{
								cond = SA_COP_HI;
								cond2 = SA_COP_LS;
							}
							else
							{
								cond = SA_COP_GT;
								cond2 = SA_COP_LE;
							}
							break;
						case Operator.GreaterOrEqual :
						case Operator.Exchange_GreaterOrEqual :
							if (!Adapter.IsSigned(tc))
							{
								cond = SA_COP_HS;
								cond2 = SA_COP_LO;
							}
							else
							{
								cond = SA_COP_GE;
								cond2 = SA_COP_LT;
							}
							break;
						case Operator.Exchange_Lower :
						case Operator.Less :
							if (!Adapter.IsSigned(tc))
							{
								cond = SA_COP_LO;
								cond2 = SA_COP_HS;
							}
							else
							{
								cond = SA_COP_LT;
								cond2 = SA_COP_GE;
							}
							break;
						case Operator.Exchange_LowerOrEqual :
						case Operator.LessOrEqual :
							if (!Adapter.IsSigned(tc))
							{
								cond = SA_COP_LS;
								cond2 = SA_COP_HI;
							}
							else
							{
								cond = SA_COP_LE;
								cond2 = SA_COP_GT;
							}
							break;
					}
					Inst = MakeEmptyInstruction (cond);
					uint Rd = RegDest.Num << 12;
					OpCode = 0x03A00001;
					AppendInstruction (Inst | Rd | OpCode);
					Inst = MakeEmptyInstruction (cond2);
					OpCode = 0x03A00000;
					AppendInstruction (Inst | Rd | OpCode);
				}
                return;
            }

            // Reg1 holds an address. The DInt there is loaded, increased by Reg2 and stored back
            // as a plain load, add and store without exclusive access.
            if (op == Operator.Increment)
            {
                IRegister RegTemp = AllocateRegister(TypeClass.DInt);
                CodeLoad(TypeClass.DInt, Reg1, null, 0, RegTemp, -1);
                CodeOperator(Operator.Add, TypeClass.DInt, RegTemp, Reg2, ref RegTemp);
                CodeStore(TypeClass.DInt, Reg1, null, 0, RegTemp, -1);
                FreeRegister(RegTemp);
                return;
            }
            if (op == Operator.Div || op == Operator.DivR)
            {
                // The hardware divide is emitted only when _bDIV is set, choosing the signed or
                // unsigned encoding by type. The quotient goes in bits 16-19, the dividend in bits
                // 0-3 and the divisor in bits 8-11.
                if (_bDIV)
                {
                    uint Inst = MakeEmptyInstruction(SA_COP_AL);
					uint Rd = RegDest.Num << 16;
					uint Rn = Reg1.Num;
					uint Rm = Reg2.Num << 8;
					uint OpCode = 0;
					if (Adapter.IsSigned (tc))
						OpCode = 0x0710f010;
					else
						OpCode = 0x0730f010;
					AppendInstruction (Inst | Rd | Rn | Rm | OpCode);
                }
				else
					Assert (false, "Operator not implemented native");
                return;
            }
            if (op == Operator.Pow || op == Operator.Mod)
            {
                Assert(false, "Operator not implemented native");
                return;
            }

            if (op == Operator.Min || op == Operator.Max)
            {
                // String Min/Max go through the front end, which writes the result back into Reg1;
                // that is why Reg1 must be RegDest.
                if (Adapter.IsString(tc))
                {
                    Assert(Reg1 == RegDest, "Wrong destination register");
                    FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
                }
                else
                {
                    // Compares Reg1 with Reg2, and the complementary conditions move exactly one
                    // of them into RegDest. For a signed Min of 3 and -2, 3 < -2 is false, so the
                    // GE move copies -2.
                    uint Inst = MakeEmptyInstruction(SA_COP_AL);
                    uint Rn = Reg1.Num << 16;
                    uint Rm = Reg2.Num;
                    uint OpCode = 0x01500000;
                    AppendInstruction(Inst | Rn | Rm | OpCode);

                    byte cond = 0;
                    byte cond2 = 0;
                    if (op == Operator.Min)
                    {
                        if (!Adapter.IsSigned(tc))
                        {
                            cond = SA_COP_LO;
                            cond2 = SA_COP_HS;
                        }
                        else
                        {
                            cond = SA_COP_LT;
                            cond2 = SA_COP_GE;
                        }
                    }
                    else
                    {
                        if (!Adapter.IsSigned(tc))
                        {
                            cond = SA_COP_HI;
                            cond2 = SA_COP_LS;
                        }
                        else
                        {
                            cond = SA_COP_GT;
                            cond2 = SA_COP_LE;
                        }
                    }
                    CodeMove(cond, Reg1, RegDest);
                    CodeMove(cond2, Reg2, RegDest);
                }
                return;
            }
            Assert(false, "Operator not defined");
        }
    }
}
