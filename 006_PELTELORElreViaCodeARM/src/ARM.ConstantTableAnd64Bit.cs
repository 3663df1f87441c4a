using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq; 
using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.Core.DeclarationModel; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM
{
	public partial class ARM: IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IAtomicLoadStore64BackEnd
	{
		#region CodeGeneration

		//Überprüft ob der aktuelle Constant-Pool fertig ist und schreibt die Konst. in den Codepool
		private void CheckConstantTable(uint uiSpaceRequired)
		{
			//Achtung: Es ist immer Platz für den Prolog einzuplanen

			if (m_ConstantTable != null)
			{
				uint StartAddress = m_ConstantTable.StartAddress;
				// The pool is flushed once the code about to be emitted would reach within 16
				// bytes of the pool start, leaving room for the branch-over prolog and keeping
				// every pending PC-relative reference in range.
				if (m_code.CurrentOffset + uiSpaceRequired >= StartAddress - 16) // wenn Konstanten geschrieben werden müssen
				{
					
					// The branch offset counts words of the pool to skip; on V3300 and later one
					// word less is used, because the NOP word is then left out of the prolog.
					uint datatableSize =	m_ConstantTable.CodeSize / 4;
					if(bVersionGreaterEqualV3300) datatableSize--;
					Assert(datatableSize < SA_MAXBRAPOS, "PC relative offset too big");

					//BRA-Befehl
					InstructionEntry brapre = new InstructionEntry(MakeBranchInstruction(SA_COP_AL, false, (uint)datatableSize ), 0);
					// testweise mit NOP, falls eine alte Runtime benutzt wird, die den Prolog fehlinterpretiert
					InstructionEntry nop = null;
					// Below V3300 a NOP follows the branch, so older runtimes still see the prolog
					// layout they expect.
					if(!bVersionGreaterEqualV3300) nop = new InstructionEntry(NopCode, 0);

					// The prolog must be attached before references are resolved, so that
					// resolution sees the final layout of the pool.
					ConstantTablePrologEntry prolog = new ConstantTablePrologEntry(brapre, nop);
					m_ConstantTable.Prolog = prolog;

					// Generate RST instructions at the appropriate places and relocate the source code
					Assert(m_ConstantTable.ResolveReferences(m_code.CurrentOffset), "Unable to resolve constant references");

					// The pool goes into the code stream at the current offset, and the field is
					// cleared so the next constant starts a new pool.
					m_code.AppendEntry(m_ConstantTable);
					m_ConstantTable = null;

				}
			}
		}


			/// <summary>
			/// Registers a constant used by instruction ie, creating a pool on demand whose start
			/// lies at most the PC-relative reach past the current offset.
			/// </summary>
			private void InsertConstantReference(InstructionEntry ie, TypeClass tc, ulong ulConstValue, bool bRelocate, int iArea, int nSignatureIdReloc)
			{
				//Neue ConstantTable erzeugen
				if (m_ConstantTable == null)
				{

					// ensure that all constants are located exactly after, not before the instruction is reached
					Assert(m_code.CurrentOffset % 4 == 0, "Misalignment");
					// Offsets are in words, so the reach in bytes is four times the word count;
					// real constants use the FPU load range instead.
					uint maxoff = SA_MAXOFF * 4u;
					if(Adapter.IsReal(tc)) maxoff = SA_MAXFPUOFF * 4u;
					m_ConstantTable = new ConstantTable(this, m_code.CurrentOffset + maxoff);
				}

				//FP und FPU umstellen
				if(Adapter.IsReal(tc) && ! m_ConstantTable.bContainsReal)
				{
					// The first real constant may pull the pool start earlier so it stays within
					// FPU load range; Math.Min keeps an earlier start already set by an integer
					// constant.
					uint tempFP = Math.Min(m_ConstantTable.StartAddress, m_code.CurrentOffset + SA_MAXFPUOFF * 4u);
					m_ConstantTable.StartAddress = tempFP;
				}
				
				//Referenz in den ConstantPool einfügen
				m_ConstantTable.InsertConstantReference(ie, tc, ulConstValue, bRelocate, iArea, nSignatureIdReloc);

			}
			//push GPR registers
			private void PushGPRRegisters(params IRegister[] RegsToPush)
			{
				// Builds the 16-bit register list for the block transfer, one bit per register
				// number; a duplicate register sets the same bit again.
				ushort us = 0;
				ushort s = 1;
				foreach (IRegister Reg in RegsToPush)
				{
					us |= (ushort) (s << (int)Reg.Num);
				}
				// An empty list emits nothing, so no instruction is written and the tracked stack
				// depth is unchanged.
				if (us != 0)
				{
					uint uiData = BitHelper.MakeLong( us, 0xE92D ); //Push(Multiple)
					AppendInstruction(uiData);
					// The stack depth grows by 4 bytes per argument, counting duplicates, even
					// though a repeated register is pushed only once.
					RecordCodegenStack(RegsToPush.Length * 4);
				}
			}

			//Pop GPR registers
			private void PopGPRRegisters(params IRegister[] RegsToPop)
			{
				// Same register-list mask as PushGPRRegisters; the pop must use the same list so
				// the recorded depth returns to its earlier value.
				ushort us = 0;
				ushort s = 1;
				foreach (IRegister Reg in RegsToPop)
				{
					us |= (ushort) (s << (int)Reg.Num);
				}
				if (us != 0)
				{
					uint uiData = BitHelper.MakeLong( us, 0xE8BD ); //Pop(Multiple)
					AppendInstruction(uiData);
					// Negative delta undoes the depth recorded by the matching push.
					RecordCodegenStack(- (RegsToPop.Length * 4));
				}
			}
			


			//Calculates the shifter operand from a given bit number
			private ushort GetShifterOperand(int nBitNr)
			{
				// MSB        LSB
				// | ROT | IMM |
				// |  4  |  8  |

				ushort s = 0;
				Assert(nBitNr >= 0, "Bit number < 0");
				byte nRot = 0; 
				byte nImm = 0;
				// Bits 0 to 7 fit directly into the 8-bit immediate with no rotation; for example
				// bit 5 gives 0x020.
				if (nBitNr < 8)
				{
					s = (ushort) (1 << nBitNr);
				}
				else
				{
					// The immediate is rotated right by twice the 4-bit field. For an even bit, 1
					// rotated right by (32 - n) lands on bit n; for example n = 10 gives a
					// rotation of 22, field 11, result 0xB01.
					nRot = (byte) (32 - nBitNr);
					if (nBitNr % 2 == 0)
					{
						nImm = 1;
					}
					else
					{
						// For an odd bit the immediate is 2 (bit 1) and one more step of rotation
						// is added, which keeps the rotation even; for example n = 9 gives 32 - 9
						// + 1 = 24, field 12, result 0xC02.
						nImm = 2;
						nRot += 1;
					}
					nRot = (byte) (nRot >> 1);
					Assert((nRot >= 0) && (nRot <= 0x0f), "GetShifterOperand");
					Assert((nImm >= 0) && (nImm <= 0xff), "GetShifterOperand");
					s = (ushort) ((( nRot << 8 ) | nImm ));
				}
				Assert(s <= 0x0fff, "GetShifterOperand"); //Maximal 12Bit
				return s;
			}


		//Lädt einen Halbwort Wert in eine Register
		//Assertion: Nur eine Adressierungsvariante erlaubt
		private void CodeLoadHalfword(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nSize, bool bSigned, TypeClass tc)
		{

			// vorläufig mit varianten-spezifischem Code arbeiten
			// bei einem Einsatz von LDRH, muss auf MOVCC->MOVSNE Konversion zugegriffen werden
			uint instr = MakeEmptyInstruction(SA_COP_AL);
			IRegister regtmp = null;
			IRegister RegTmp2 = null;


			// The destination is used as scratch only when it is neither base nor index, because
			// loading a large offset into it would otherwise overwrite an address operand before
			// the load.
			if (RegIndex != RegDest && RegBase != RegDest)
			{
				RegTmp2 = RegDest;
			}
			else
			{
				RegTmp2 = AllocateRegister(TypeClass.DWord);
				regtmp = RegTmp2;
			}
			
			// Bits 7 and 4 set mark the halfword/signed-byte encoding; S (0x40) and H (0x20) then
			// choose the variant.
			instr |= 0x90;		//Condition-Independend: bits 7,4 forced to 1
			if (nSize == 2)
			{
				instr |= 0x20;	//Size
			}
			if (bSigned)
			{
				instr |= 0x40;	//Sign
			}
			uint RdD = RegDest.Num << 12;
			uint RnD = RegBase.Num << 16;
			// add, pre indexing, immediate offset, no writeback
			uint lOffsetOrReg = 0;

			// The immediate form holds 0 to 255 in two nibbles, with the sign in the U bit; for
			// example an offset of 0x3C puts 3 in bits 11..8 and C in bits 3..0.
			if ((RegIndex == null) && (nOffset >= -255 && nOffset <= 255))
			{
				// split offset into two 4 bit parts
				byte loffset = (byte)Math.Abs(nOffset);
				byte lLowPart = (byte) (loffset >> 4);
				byte lUpperPart = (byte) ( (byte)(loffset << 4) >> 4);

				if (nOffset >= 0)
				{
					// Despite the names, lUpperPart is the low nibble and lLowPart the high
					// nibble. 0x01D00000 sets P, U, the immediate flag and L; 0x01500000 is the
					// same with U cleared, which subtracts the offset.
					lOffsetOrReg = 0x01d00000u | lUpperPart | (((uint)lLowPart) << 8);
				}
				else
				{
					lOffsetOrReg = 0x01500000u | lUpperPart | (((uint)lLowPart) << 8);
				}
			}

			//laden der konstante

			if (RegIndex == null)
			{
				// Offsets outside ±255 cannot be encoded as immediates, so they are loaded into
				// scratch and used as a register index.
				if ((nOffset > 255) || (nOffset < -255))
				{
					CodeLoadConstant((uint)nOffset, RegTmp2, false, -1);
					RegIndex = RegTmp2;
					nOffset = 0;
				}
			}
			//Andern : Wenn nOffset!=0 und lOffsetOrReg=0, dann offset addieren
			if ((RegIndex != null) && (nOffset != 0))
			{
				CodeLoadConstant((uint)nOffset, RegTmp2, false, -1);
				CodeOperator(Operator.PLUS, tc, RegTmp2, RegIndex, ref RegTmp2);
				RegIndex = RegTmp2;
				nOffset = 0;
			}

			// mov imm12, rotation-value, <shifter_op>
			// add, pre indexing, register offset
			// |31 3028 2726 2524 2322 2120 19 18 17 16|15 14 13 12 11 10 9 8|7 6 5 4 3 2 1 0|
			// |cond |1 0 0|P|U|0|W|L|  Rn  |  Rd  |offset high nibble|1 0 1 1|offset low nibble |
			
			if ((RegIndex != null) && (nOffset == 0))
			{
				// Register-offset form with P, U and L set and the immediate flag clear; this
				// replaces any immediate encoding computed above.
				lOffsetOrReg = RegIndex.Num | 0x01900000;
			}

			AppendInstruction(instr | RdD | RnD | lOffsetOrReg);

			// regtmp is non-null only when a register was allocated, so the caller's destination
			// is never freed.
			if (regtmp != null)
			{
				FreeRegister(regtmp);
			}
		}

		//Speichert einen Wert des Registers in den Hauptspeicher
		//Assertion: Nur eine Adressierungsvariante erlaubt
		private void CodeStoreHalfword(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc)
		{

			// vorläufig mit varianten-spezifischem Code arbeiten
			// bei einem Einsatz von LDRH, muss auf MOVCC->MOVSNE Konversion zugegriffen werden
			uint instr = MakeEmptyInstruction(SA_COP_AL);
			// A scratch register is always allocated here, since the source value must survive and
			// cannot serve as scratch.
			IRegister regtmp = AllocateRegister(TypeClass.DWord);
			

			// Bits 7, 5 and 4 select the unsigned-halfword store encoding; L stays clear in the
			// offset masks below.
			instr |= 0b10110000;
			
			uint RdD = RegSrc.Num << 12;
			uint RnD = RegBase.Num << 16;
			// add, pre indexing, immediate offset, no writeback
			uint lOffsetOrReg = 0;

			if ((RegIndex == null) && (nOffset >= -255 && nOffset <= 255))
			{
				// split offset into two 4 bit parts
				byte loffset = (byte)Math.Abs(nOffset);
				byte lLowPart = (byte) (loffset >> 4);
				byte lUpperPart = (byte) ( (byte)(loffset << 4) >> 4);

				if (nOffset >= 0)
				{
					lOffsetOrReg = 0x01c00000u | lUpperPart | (((uint)lLowPart) << 8);
				}
				else
				{
					lOffsetOrReg = 0x01400000u | lUpperPart | (((uint)lLowPart) << 8);
				}
			}

			//laden der konstante

			if (RegIndex == null)
			{
				if ((nOffset > 255) || (nOffset < -255))
				{
					CodeLoadConstant((uint)nOffset, regtmp, false, -1);
					RegIndex = regtmp;
					nOffset = 0;
				}
			}
			//Andern : Wenn nOffset!=0 und lOffsetOrReg=0, dann offset addieren
			if ((RegIndex != null) && (nOffset != 0))
			{
				CodeLoadConstant((uint)nOffset, regtmp, false, -1);
				CodeOperator(Operator.PLUS, TypeClass.Int, regtmp, RegIndex, ref regtmp);
				RegIndex = regtmp;
				nOffset = 0;
			}

			// mov imm12, rotation-value, <shifter_op>
			// add, pre indexing, register offset
			// |31 3028 2726 2524 2322 2120 19 18 17 16|15 14 13 12 11 10 9 8|7 6 5 4 3 2 1 0|
			// |cond |1 0 0|P|U|0|W|L|  Rn  |  Rd  |offset high nibble|1 0 1 1|offset low nibble |
			
			if ((RegIndex != null) && (nOffset == 0))
			{
				lOffsetOrReg = RegIndex.Num | 0x01800000;
			}

			// Freeing before the store is possible only because nothing is allocated between the
			// free and the append.
			FreeRegister(regtmp);
			AppendInstruction(instr | RdD | RnD | lOffsetOrReg);

		}

		//Sign extends value in register
		private void CodeSignExtend(IRegister Reg, TypeClass tc)
		{
			int size = Adapter.GetTypeSize(tc) * 8;

            // 32-bit values need no extension.
            if (size == 32)
                return;// bit of a cheat here -this is a bit of a optimization for struct members (e.g. u16 extended to u32 no action is required)

            // The value is pushed and read back with a signed load from the stack top, which
            // performs the sign extension in memory.
            CodePush(Reg);
			//Type Sign
			uint instr = MakeEmptyInstruction(SA_COP_AL);
			instr |= 0b10010000;
			if (size > 8) instr |= 0b100000;	//Size
			instr |= 0b1000000;					//Sign

			//Ziel reg & Quelle/Wert aus Stack ??? R13 ???
			uint RdD = Reg.Num <<12;
			uint RnD = R_SP.Num << 16;												
			// P, U, immediate flag and L: a signed load from [SP, #rot].
			uint lOffsetOrReg = 0x01d00000; //Bit 24, Bit 23, Bit 22, Bit 20;
			byte rot = 0;
			// On big-endian targets the low-order bytes sit at the higher address, so the load
			// offset is 2 for halfwords and 3 for bytes.
			if (MotorolaByteOrder)
			{
				if (size == 16)
					rot = 0b0000010;
				else if (size == 8)
					rot = 0b0000011;
			}
			lOffsetOrReg |= rot;

			AppendInstruction(instr | RdD | RnD | lOffsetOrReg);

			// Drops the 4 bytes pushed above, so the stack depth is balanced.
			CodeFreeStack(4, null, true);
		}


		//Zero extneds value in register
		private void CodeZeroExtend(IRegister Reg, TypeClass tc)
		{
			int size = Adapter.GetTypeSize(tc) * 8;
            if (size == 32)
                return; //again a bit of an optimization no extension 

			IRegister regtmp = AllocateRegister(TypeClass.DWord);

			uint mask = 255;
			if(size > 8) mask = 65535;
			
			CodeLoadConstant(mask, regtmp, false, -1);
            // Masks to 0xFF or 0xFFFF; any size above 8 bits but below 32 is treated as 16.
            CodeOperator(Operator.AND, TypeClass.DWord, regtmp, Reg, ref Reg);
			FreeRegister(regtmp);
		}

	
		//Operator for 64 bit type (LINT, ULINT, LWORD) on left and right operand
		private void CodeOperatorLType(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, IRegister RegDest)
		{
			// Operands are register pairs: the low word in the register itself and the high word
			// in PartnerReg.
			Assert(this.Adapter.IsLType(tc) && (! this.Adapter.IsReal(tc)), "LOperator not defined for type");
			switch(op)
			{
				case Operator.PLUS:
				case Operator.PLUS_EX:
					//ADDS 32Bit Part - lowest significant bits
					uint instr = MakeEmptyInstruction(SA_COP_AL);
					uint RdD = RegDest.Num << 12;
					uint RnD = Reg1.Num << 16;
					uint Rm = Reg2.Num;
					// Opcode field 9 is ADD with S set, so the carry from the low word reaches the
					// ADC below; the two instructions must stay adjacent in this order.
					uint ShiftImm = 9 << 20;
					AppendInstruction(instr | RdD | RnD | Rm | ShiftImm);
					
					//ADC 32Bit Part - highest significant bits
					instr = MakeEmptyInstruction(SA_COP_AL);
					RdD = RegDest.PartnerReg.Num << 12;
					RnD = Reg1.PartnerReg.Num << 16;
					Rm = Reg2.PartnerReg.Num;
					// ADC adds the high words plus the carry from the low-word ADDS.
					ShiftImm = 10 << 20;
					AppendInstruction(instr | RdD | RnD | Rm | ShiftImm);
					break;
				case Operator.NOT:
					CodeOperator(op, TypeClass.DWord, Reg1, null, ref RegDest);
					IRegister dummyRegDestPartner = RegDest.PartnerReg;
					CodeOperator(op, TypeClass.DWord, Reg1.PartnerReg, null, ref dummyRegDestPartner);
					RegDest.PartnerReg = dummyRegDestPartner;
					break;
				case Operator.AND:
				case Operator.OR:
				case Operator.XOR:
				case Operator.BITAND:
				case Operator.BITOR:
				case Operator.BITXOR:
					CodeOperator(op, TypeClass.DWord, Reg1, Reg2, ref RegDest);
					IRegister dummyRegDestPartnerX = RegDest.PartnerReg;
					CodeOperator(op, TypeClass.DWord, Reg1.PartnerReg, Reg2.PartnerReg, ref dummyRegDestPartnerX);
					RegDest.PartnerReg = dummyRegDestPartnerX;
					break;
				case Operator.EQUAL:
				case Operator.NOTEQUAL:
				case Operator.EQUAL_EX:
				case Operator.NOTEQUAL_EX:
					//Compare most significant bits
					instr = MakeEmptyInstruction(SA_COP_AL);
					RnD = Reg1.PartnerReg.Num << 16;
					Rm = Reg2.PartnerReg.Num;
					// CMP of the high words; when they differ, NE writes the final result at once
					// and the later EQ-conditioned instructions are skipped.
					ShiftImm = 21 << 20;
					AppendInstruction(instr | RnD | Rm | ShiftImm);
					instr = MakeEmptyInstruction(SA_COP_NE);
					RdD = RegDest.Num << 12;
					// Opcode 58 << 20 is MOV with an immediate, here 0 or 1, into the low register
					// of RegDest only.
					ShiftImm = (op == Operator.EQUAL || op == Operator.EQUAL_EX) ? ((uint)58 << 20) : ((uint)58 << 20 | 1);
					AppendInstruction(instr | RdD | ShiftImm);
					//Compare least significant bits
					instr = MakeEmptyInstruction(SA_COP_EQ);
					RnD = Reg1.Num << 16;
					Rm = Reg2.Num;
					ShiftImm = 21 << 20;
					// Only when the high words are equal are the low words compared; the flags
					// then decide the final MOV.
					AppendInstruction(instr | RnD | Rm | ShiftImm);					
					instr = MakeEmptyInstruction(SA_COP_EQ);
					RdD = RegDest.Num << 12;
					ShiftImm = (op == Operator.EQUAL || op == Operator.EQUAL_EX) ? ((uint)58 << 20 | 1) : ((uint)58 << 20);
					AppendInstruction(instr | RdD | ShiftImm);	

					//Overwrite result if LS-part is not equal
					instr = MakeEmptyInstruction(SA_COP_NE);
					RdD = RegDest.Num << 12;
					ShiftImm = (op == Operator.EQUAL || op == Operator.EQUAL_EX) ? ((uint)58 << 20) : ((uint)58 << 20 | 1);
					AppendInstruction(instr | RdD | ShiftImm);					
					break;
				case Operator.GREATER_EQUAL:
				case Operator.GREATER:
				case Operator.LESS_EQUAL:
				case Operator.LESS:
				case Operator.LESS_EX:
				case Operator.GREATER_EX:
				case Operator.LESS_EQUAL_EX:
				case Operator.GREATER_EQUAL_EX:
				{
					//Compare most significant bits
					instr = MakeEmptyInstruction(SA_COP_AL);
					RnD = Reg1.PartnerReg.Num << 16;
					Rm = Reg2.PartnerReg.Num;
					ShiftImm = 21 << 20;
					AppendInstruction(instr | RnD | Rm | ShiftImm);
					byte condMS = 0;
					byte condMS_NEG = 0;
					byte condLS = 0;
					switch(op)
					{
						case Operator.GREATER:
						case Operator.GREATER_EX:
							// The high words decide with signed or unsigned conditions by type;
							// the low words always compare unsigned. condLS is the condition under
							// which the result is false.
							if (!this.Adapter.IsSigned(tc)) { condMS = SA_COP_HI; condMS_NEG = SA_COP_LO; }
							else { condMS = SA_COP_GT; condMS_NEG = SA_COP_LT; }
							condLS = SA_COP_LS;
							break;
						case Operator.GREATER_EQUAL:
						case Operator.GREATER_EQUAL_EX:
							if (!this.Adapter.IsSigned(tc)) { condMS = SA_COP_HI; condMS_NEG = SA_COP_LO; }
							else { condMS = SA_COP_GT; condMS_NEG = SA_COP_LT; }
							condLS = SA_COP_LO;
							break;
						case Operator.LESS:
						case Operator.LESS_EX:
							if (!this.Adapter.IsSigned(tc)) { condMS = SA_COP_LO; condMS_NEG = SA_COP_HI; }
							else { condMS = SA_COP_LT; condMS_NEG = SA_COP_GT; }
							condLS = SA_COP_HS;
							break;
						case Operator.LESS_EQUAL:
						case Operator.LESS_EQUAL_EX:
							if (!this.Adapter.IsSigned(tc)) { condMS = SA_COP_LO; condMS_NEG = SA_COP_HI; }
							else { condMS = SA_COP_LT; condMS_NEG = SA_COP_GT; }
							condLS = SA_COP_HI;
							break;
					}

					//Compare Most significant bits
					string lLabelFalse = Adapter.MakeUniqueLabel("__64BitCompare1__");
					string lLabelTrue = Adapter.MakeUniqueLabel("__64BitCompare2__");
					string lLabelEnd = Adapter.MakeUniqueLabel("__64BitCompareEnd__");
					// A strict high-word inequality settles the result: the negated condition
					// branches to false and the matching one to true.
					instr = MakeEmptyInstruction(condMS_NEG);
					instr |= 0b1010 << 24;
					AppendBranchInstruction(instr, true);
					m_code.UseLabel(lLabelFalse);
					instr = MakeEmptyInstruction(condMS);
					instr |= 0b1010 << 24;
					AppendBranchInstruction(instr, true);
					m_code.UseLabel(lLabelTrue);
					//Compare least significant bits
					instr = MakeEmptyInstruction(SA_COP_AL);
					RnD = Reg1.Num << 16;
					Rm = Reg2.Num;
					ShiftImm = 21 << 20;
					// High words are equal here, so the low-word unsigned compare decides the
					// result.
					AppendInstruction(instr | RnD | Rm | ShiftImm);
					instr = MakeEmptyInstruction(condLS);
					instr |= 0b1010 << 24;
					AppendBranchInstruction(instr, true);
					m_code.UseLabel(lLabelFalse);
					m_code.DefineLabel(lLabelTrue);
					instr = MakeEmptyInstruction(SA_COP_AL);
					RdD = RegDest.Num << 12;
					ShiftImm = (uint)58 << 20 | 1;
					AppendInstruction(instr | RdD | ShiftImm);	
					CodeJump(lLabelEnd);
					m_code.DefineLabel(lLabelFalse);
					instr = MakeEmptyInstruction(SA_COP_AL);
					ShiftImm = (uint)58 << 20;
					AppendInstruction(instr | RdD | ShiftImm);
					m_code.DefineLabel(lLabelEnd);
					break;
				}
				case Operator.MINUS:
				case Operator.MINUS_EX:
					//SUBS 32Bit Part - lowest significant bits
					instr = MakeEmptyInstruction(SA_COP_AL);
					RdD = RegDest.Num << 12;
					RnD = Reg1.Num << 16;
					Rm = Reg2.Num;
					// SUBS sets the borrow so that SBC (13) can subtract it from the high word.
					ShiftImm = 5 << 20;
					AppendInstruction(instr | RdD | RnD | Rm | ShiftImm);
					//SBC 32Bit Part - highest significant bits
					instr = MakeEmptyInstruction(SA_COP_AL);
					RdD = RegDest.PartnerReg.Num << 12;
					RnD = Reg1.PartnerReg.Num << 16;
					Rm = Reg2.PartnerReg.Num;
					ShiftImm = 13 << 20;
					AppendInstruction(instr | RdD | RnD | Rm | ShiftImm);					
					break;
				case Operator.MUL:
				case Operator.MUL_EX:
					IRegister Reg1Temp = AllocateRegister(TypeClass.DWord);
					IRegister Reg2Temp = AllocateRegister(TypeClass.DWord);
					// Cross products low1*high2 and high1*low2 feed only the high word; overflow
					// above 64 bits is discarded.
					CodeOperator(op, TypeClass.DWord, Reg1, Reg2.PartnerReg, ref Reg1Temp);
					CodeOperator(op, TypeClass.DWord, Reg1.PartnerReg, Reg2, ref Reg2Temp);
					CodeOperator(Operator.PLUS, TypeClass.DWord, Reg1Temp, Reg2Temp, ref Reg1Temp);
					IRegister Reg2Dest = RegDest;
					// UMULL writes its high half into Reg2Dest, which must not overwrite an input
					// that the later low-word multiply still reads.
					if(RegDest == Reg1 || RegDest == Reg2) Reg2Dest = RegDest.PartnerReg;
					//UMULL
					instr = MakeEmptyInstruction(SA_COP_AL);
					uint RnDtemp = Reg2Temp.Num << 16;
					uint RdDtemp = Reg2Dest.Num << 12;
					uint RsD = Reg1.Num << 8;
					uint Rmtemp = Reg2.Num;
					// UMULL: RdHi is taken from Reg2Temp's field and RdLo from Reg2Dest,
					// multiplying Reg1 by Reg2.
					uint ShiftRelatedinfos = 1 << 23 | 1 << 7 | 1 << 4;
					AppendInstruction(instr | RnDtemp | RdDtemp | RsD | Rmtemp | ShiftRelatedinfos);
					CodeOperator(op, TypeClass.DWord, Reg1, Reg2, ref RegDest);
					IRegister dummyRegDestPartnerY = RegDest.PartnerReg;
					CodeOperator(Operator.PLUS, TypeClass.DWord, Reg1Temp, Reg2Temp, ref dummyRegDestPartnerY);
					RegDest.PartnerReg = dummyRegDestPartnerY;
					FreeRegister(Reg1Temp);
					FreeRegister(Reg2Temp);
					break;
				default:
					Assert(false, "LOperator not defined for type");
					break;
			}
		}

		

		/// <summary>
		/// Generates a 64 bit store (STRD) instruction. Register RegSrc must specify an even register of the pair (and not the
		/// partner register).
		/// </summary>
		/// <param name="tc">The size of data to atomically store (only 64 bit sizes are allowed).</param>
		/// <param name="RegBasePrm">Base register containing the absolute address to store at.</param>
		/// <param name="RegIndexPrm">Optional index register, which is added after applying the scale.</param>
		/// <param name="nOffset">Optional offset</param>
		/// <param name="nScale">Optional scale factor which is multiplied to the content of the index register.</param>
		/// <param name="RegSrc">Register pair, where data is taken from.</param>
		/// <returns>true if code generation is successful; false otherwise (unsupported type)</returns>
		public bool CodeStoreAbsoluteAtomic64(TypeClass tc, IRegister RegBasePrm, IRegister RegIndexPrm, int nOffset, int nScale, IRegister RegSrc)
		{
			// A false return tells the caller to fall back to a non-atomic store.
			if (!_bAtomicReadWrite64)
				return false;

			// Applies only to 64-bit integers, or LReal without an FPU, which then lives in a
			// register pair.
			if ((Adapter.IsLInteger(tc)) || ((tc == TypeClass.LReal) && !bFPU(TypeClass.LReal)))
			{
				if (nScale > 1)
				{
					Assert(RegIndexPrm != null, "No index register");
					uint scale = 0;
					switch (nScale)
					{
						case 2: scale = 1; break;
						case 4: scale = 2; break;
						case 8: scale = 3; break;
						default: Assert(false, "Unknown scale"); break;
					}
					uint instr = MakeEmptyInstruction(SA_COP_AL);
					// Scales the index in place, RegIndexPrm = RegIndexPrm << log2(nScale), so the
					// caller's index register is changed.
					instr = InsertBits(instr, 0x1a, 20, 8); 
					instr = InsertBits(instr, RegIndexPrm.Num, 12, 4);
					instr = InsertBits(instr, scale, 7, 5);
					instr = InsertBits(instr, RegIndexPrm.Num, 0, 4);
					AppendInstruction(instr);
				}
				//Add offset
				IRegister tempBase = RegBasePrm;
				IRegister tempIndex = RegIndexPrm;
				IRegister RegAddress = null;
				if ((nOffset != 0) || (tempIndex != null))
				{
					RegAddress = AllocateRegister(TypeClass.DWord);
				}
				if (nOffset != 0)
				{
					CodeLoadConstant((uint)nOffset, RegAddress, false, -1);
					CodeOperator(Operator.PLUS, TypeClass.DInt, tempBase, RegAddress, ref RegAddress);
					tempBase = RegAddress;
				}

				//Add index register if given (register indirect)
				if (tempIndex != null)
				{
					CodeOperator(Operator.PLUS, TypeClass.DInt, tempBase, tempIndex, ref RegAddress);
					tempBase = RegAddress;
				}

				//Now code store instruction  strd RegSrc(LO) RegSrc(HI) [RegAddress]
				bool bFreeTempReg = false;
				if (bVersionGreaterEqualV35900)
				{
					//needs a even register in the pair
					if (RegSrc.Num % 2 != 0 || RegSrc.Num + 1 != RegSrc.PartnerReg.Num)
					{
						bFreeTempReg = true;
						IRegister RegTemp = AllocateRegisterPairForAtomicAccess();
						CodeMove(RegSrc, RegTemp);
						RegSrc = RegTemp;
					}
				}
				// STRD with immediate offset 0: the address is tempBase, and the data is RegSrc
				// with RegSrc+1.
				uint instr2 = 0b11100001110000000000000011110000;
				BitHelper.SetBits(ref instr2, 16, 4, tempBase.Num);
				BitHelper.SetBits(ref instr2, 12, 4, RegSrc.Num);
				AppendInstruction(instr2);
			
				// release the temporary registers
				if (bFreeTempReg)
					FreeRegister(RegSrc);
				if (RegAddress != null)
					FreeRegister(RegAddress);

			
				return true;
			}
			return false;
		}
		private void CodeStoreLType(TypeClass tc, IRegister RegBasePrm, IRegister RegIndexPrm, int nOffset, IRegister RegSrc)
		{
			Assert(this.Adapter.IsLType(tc), "64 bit type expected");
			IRegister tempBase = RegBasePrm;
			IRegister tempIndex = RegIndexPrm;
			IRegister RegAddress = null;
			if ((nOffset != 0) || (tempIndex != null))
			{
				RegAddress = AllocateRegister(TypeClass.DWord);
			}
			if (nOffset != 0)
			{
				CodeLoadConstant((uint)nOffset, RegAddress, false, -1);
				CodeOperator(Operator.PLUS, TypeClass.DInt, tempBase, RegAddress, ref RegAddress);
				tempBase = RegAddress;
			}
			
			//Add index register if given
			if (tempIndex != null)
			{
				CodeOperator(Operator.PLUS, TypeClass.DInt, tempBase, tempIndex, ref RegAddress);
				tempBase = RegAddress;
			}

			//Now the data must be stored to the address
			//"Store multiple" opcode: STMIA Rn, {register list}
			uint instr = MakeEmptyInstruction(SA_COP_AL);
			instr = InsertBits(instr, 0x88, 20, 8); 
			instr = InsertBits(instr, tempBase.Num, 16, 4);
			// STMIA stores registers in ascending number order, so the low word lands at the lower
			// address only if its register number is below the partner's.
			uint registers = 1u << (int)RegSrc.Num;
			registers |= 1u << (int)RegSrc.PartnerReg.Num;
			instr = InsertBits(instr, registers, 0, 16);
			AppendInstruction(instr);
			
			if (RegAddress != null)
				FreeRegister(RegAddress);
		}

		/// <summary>
		/// Generates a 64 bit load (LDRD) instruction into a register pair allocated for atomic access.
		/// </summary>
		/// <param name="tc">64 bit type to load</param>
		/// <param name="RegBasePrm">Base register containing the absolute address to read from.</param>
		/// <param name="RegIndexPrm">Optional index register, which is added after applying the scale.</param>
		/// <param name="nOffset">Optional offset</param>
		/// <param name="nScale">Optional scale factor which is multiplied to the content of the index register.</param>
		/// <param name="bLoaded">true if the data has been correctly loaded, otherwise false.</param>
		/// <returns>Register containing the 64 bit data. </returns>
		public IRegister CodeLoadAbsoluteAtomic64(TypeClass tc, IRegister RegBasePrm, IRegister RegIndexPrm, int nOffset, int nScale, out bool bLoaded)
		{
			bLoaded = false;
			if (!_bAtomicReadWrite64)
				return null;

			if ((Adapter.IsLInteger(tc)) || ((tc == TypeClass.LReal) && !bFPU(TypeClass.LReal)))
			{
				if (nScale > 1)
				{
					Assert(RegIndexPrm != null, "No index register");
					uint scale = 0;
					switch (nScale)
					{
						case 2: scale = 1; break;
						case 4: scale = 2; break;
						case 8: scale = 3; break;
						default: Assert(false, "Unknown scale"); break;
					}
					uint instr = MakeEmptyInstruction(SA_COP_AL);
					instr = InsertBits(instr, 0x1a, 20, 8); 
					instr = InsertBits(instr, RegIndexPrm.Num, 12, 4);
					instr = InsertBits(instr, scale, 7, 5);
					instr = InsertBits(instr, RegIndexPrm.Num, 0, 4);
					AppendInstruction(instr);
				}
				IRegister tempBase = RegBasePrm;
				IRegister tempIndex = RegIndexPrm;
				// The result pair doubles as the address register; its partner is scratch for the
				// offset until the LDRD overwrites both.
				IRegister RegAddress = AllocateRegisterPairForAtomicAccess();

				//Add index register if given (register indirect)
				if (tempIndex != null)
				{
					CodeOperator(Operator.PLUS, TypeClass.DInt, tempBase, tempIndex, ref RegAddress);
					tempBase = RegAddress;
				}
				//Add offset
				if (nOffset != 0)
				{
					CodeLoadConstant((uint)nOffset, RegAddress.PartnerReg, false, -1);
					CodeOperator(Operator.PLUS, TypeClass.DInt, tempBase, RegAddress.PartnerReg, ref RegAddress);
					tempBase = RegAddress;
				}
				//Now code load instruction  ldrd r0 r1 [r0]
				uint instr2 = 0b11100001110000000000000011010000;
				BitHelper.SetBits(ref instr2, 16, 4, tempBase.Num);
				BitHelper.SetBits(ref instr2, 12, 4, RegAddress.Num);
				AppendInstruction(instr2);
			
				//IMPORTANT: Do not access the partner register directly, since this will sabotage everything
				//The result is accessible through a virtual (non-used) 64 bit register
				bLoaded = true;
				return RegAddress;
			}
			return null;
		}
		#endregion

	}
}
