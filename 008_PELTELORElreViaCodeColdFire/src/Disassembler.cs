using System;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeColdFire
{
	public abstract class Disassembler
	{
		/// <summary>
		/// Holds the word array of the instruction being decoded, so helpers read it without taking
		/// it as a parameter; this makes DisassembleInstruction non-reentrant across threads.
		/// </summary>
		static ushort[] s_instr= null;
		/// <summary>
		/// Modes that can never be a destination: PC-relative and immediate operands are read-only.
		/// </summary>
		static AdrModeFlag s_NotDest = AdrModeFlag.PCDispl | AdrModeFlag.PCIndex | AdrModeFlag.Immediate;

		/// <summary>
		/// usInstruction holds the opcode word at index 0 followed by its extension words; the
		/// caller must supply as many words as the decoded instruction needs, since extension words
		/// are read by index without a length check.
		/// </summary>
		public static string DisassembleInstruction(ushort[] usInstruction, UInt32 uiInstructionAddress)
		{
			// Must be set before any helper runs, because every helper reads s_instr instead of a
			// parameter.
			s_instr = usInstruction;

			// Whole-word opcodes are matched first, so the bit-field switches below never see
			// them.
			if(s_instr[0] == 0x4AFC)
				return "ILLEGAL?";
			else if(s_instr[0] == 0x4E71)
				return "NOP";
			else if(s_instr[0] == 0x4AEC)
				return "PULSE?";
			else if(s_instr[0] == 0x4E75)
				return "RTS";

			// Bits 15 to 3 leave out only the register field, so these cases match instructions
			// whose only operand is a data or address register in bits 0 to 2.
			UInt32 uiBits15_3 = GetBits(s_instr[0], 3, 15);	// Bits 15 bis einschließlich 3
			switch (uiBits15_3)
			{

			case 0x0010:	// ORI.L
				// Bits 15 to 3 equal 0x0010 means the opcode word is 0x0080 to 0x0087, and the
				// register number is the low three bits.
				string sRegOriL = FormatRegister(GetRegister(s_instr[0], 0), true);
				// The 32-bit immediate spans words 1 and 2, high word first.
				return string.Format("{0,-8}{1},{2}", "ORI.L",	GetImmediate32(1, true),	sRegOriL);
			case 0x0050:	// ANDI.L
				string sRegAndiL = FormatRegister(GetRegister(s_instr[0], 0), true);
				return string.Format("{0,-8}{1},{2}", "ANDI.L",	GetImmediate32(1, true),	sRegAndiL);
			case 0x0090:	// SUBI.L
				string sRegSUbiL = FormatRegister(GetRegister(s_instr[0], 0), true);
				// Arithmetic immediates are shown in decimal, logical ones in hex, through the
				// bHex flag.
				return string.Format("{0,-8}{1},{2}", "SUBI.L",	GetImmediate32(1, false),	sRegSUbiL);
			case 0x00D0:	// ADDI.L
				string sRegAddiL = FormatRegister(GetRegister(s_instr[0], 0), true);
				return string.Format("{0,-8}{1},{2}", "ADDI.L",	GetImmediate32(1, false),	sRegAddiL);
			case 0x0150:	// EORI.L
				string sRegEoriL = FormatRegister(GetRegister(s_instr[0], 0), true);
				return string.Format("{0,-8}{1},{2}", "EORI.L", GetImmediate32(1, true),	sRegEoriL);
			case 0x0190:	// CMPI.L
				string sRegCmpiL = FormatRegister(GetRegister(s_instr[0], 0), true);
				return string.Format("{0,-8}{1},{2}", "CMPI.L", GetImmediate32(1, false),	sRegCmpiL);

			case 0x0810:	// NEGS.L
				string sRegNegsL = FormatRegister(GetRegister(s_instr[0], 0), true);
				return string.Format("{0,-8}{1}",	"NEGS.L",		sRegNegsL);
			case 0x0858:	// MOVE.W CCR
				string sRegMoveWCcr = FormatRegister(GetRegister(s_instr[0], 0), true);
				return string.Format("{0,-8}CCR,{1}", "MOVE.W",		sRegMoveWCcr);
			case 0x0890:	// NEG.L
				string sRegNegL = FormatRegister(GetRegister(s_instr[0], 0), true);
				return string.Format("{0,-8}{1}",	"NEG.L",		sRegNegL);
			case 0x0908:	// SWAP.W
				string sRegSwapW = FormatRegister(GetRegister(s_instr[0], 0), true);
				return string.Format("{0,-8}{1}", "SWAP.W", sRegSwapW);
			case 0x09CA:	// LINK.W A.
				string sRegLink = FormatRegister(GetRegister(s_instr[0], 0), false);
				// The displacement in word 1 is printed as raw hex, without a sign.
				return string.Format("{0,-8}{1},{2}", "LINK", sRegLink, GetDisplacement16(1));
			case 0x09CB:	// UNLK
				string sRegUnlink = FormatRegister(GetRegister(s_instr[0], 0), false);
				return string.Format("{0,-8}{1}", "UNLK", sRegUnlink);
			case 0x08D0:	// NOT.L
				string sRegNotL = FormatRegister(GetRegister(s_instr[0], 0), true);
				return string.Format("{0,-8}{1}",	"NOT.L",		sRegNotL);
				
			default:
				break;
			}

			UInt32 uiBits15_12 = GetBits(s_instr[0], 12, 15);	// Bits 15 bis einschließlich 12
			// When no exact match is found above, the top four bits select the opcode group; a
			// group that finds nothing breaks out to the MOVE check and then to "???".
			switch (uiBits15_12)	// Der 16 Bit String der bei der Instruction liegt wird auf Bits 15 bis einschließlich 12 überprüft. 
            {
            case 0x0:
				uint uiBits11_6 = GetBits(s_instr[0], 6, 11);
				uint uiBit5ToBit3 = GetBits(s_instr[0], 3, 5);
				uint uiOpMode = GetBits(s_instr[0], 6, 8);	// Bits 8 bis einschließlich 6
				int iRegCount = 8;
				string sMode = "B";
				// An effective-address mode of 0 means a data register, so the bit number is taken
				// modulo 32 instead of 8.
				if(uiBit5ToBit3 == 0)	// Datenregister: Langwort mit 32 Bits
				{
					iRegCount = 32;
					sMode = "L";
				}
				// Bits 11 to 6 with values 0x20 to 0x23 are the static bit forms, where the bit
				// number sits in extension word 1 and the effective address's own extension words
				// start at index 2.
				if (uiBits11_6 == 0x21 || uiBits11_6 == 0x22 || uiBits11_6 == 0x23 || uiBits11_6 == 0x20)
				{
					// Example: word 1 = 0x0025 with a memory operand gives 0x25 % 8 = 5.
					uint uiReg = (uint)(s_instr[1] % iRegCount);
					AdrModeFlag adrModes = s_NotDest | AdrModeFlag.AdrReg | AdrModeFlag.AbsShort | AdrModeFlag.AbsLong | AdrModeFlag.AdrIndex ;
					string sInstr = "???";
					if(uiBits11_6 == 0x21)
						sInstr = "BCHG." + sMode;
					else if(uiBits11_6 == 0x22)
						sInstr = "BCLR." + sMode;
					else if(uiBits11_6 == 0x23)
						sInstr = "BSET." + sMode;
					else if(uiBits11_6 == 0x20)
						sInstr = "BTST." + sMode;
					// In this form, bit 8 of the opcode word is clear.
					return string.Format("{0,-8}#{1},{2}", sInstr, uiReg, GetAdrMode(adrModes, 2));
				}
				else if (uiOpMode == 5 || uiOpMode == 6 || uiOpMode == 7 || uiOpMode == 4) 
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);
					string sInstr = "???";
					if(uiOpMode == 5)
						sInstr = "BCHG." + sMode;
					else if(uiOpMode == 6)
						sInstr = "BCLR." + sMode;
					else if(uiOpMode == 7)
						sInstr = "BSET." + sMode;
					else if(uiOpMode == 4)
						sInstr = "BTST." + sMode;
					return string.Format("{0,-8}{1},{2}", sInstr, sReg, GetAdrMode(s_NotDest | AdrModeFlag.AdrReg, 1));

				}
				break;
			case 0x4:
				// 0x4E4 in bits 15 to 4 equals opcode words 0x4E40 to 0x4E4F, so the trap vector
				// is the low nibble, 0 to F.
				if(GetBits(s_instr[0], 4, 15) == 0x4E4) // TRAP: Bits 15 bis 4 sind 0x4E4
				{
					UInt32 uiTrapNum = GetBits(s_instr[0], 0, 3);
					return string.Format("{0,-8}#{1:X1}", "TRAP", uiTrapNum);
				}
				UInt32 uiBits15_6 = GetBits(s_instr[0], 6, 15);
				if(uiBits15_6 == 0x121)	// PEA.L
				{
					return string.Format("{0,-8}{1}", "PEA.L", GetAdrMode(AdrModeFlag.DataReg | AdrModeFlag.AdrReg | AdrModeFlag.AdrPostInc | AdrModeFlag.AdrPreDec | AdrModeFlag.Immediate, 1));
				}
				if(uiBits15_6 == 0x113)	// MOVE.B <ea>,CCR
				{
					UInt32 uiSrcMode = GetBits(s_instr[0], 3, 5);
					UInt32 uiSrcReg = GetBits(s_instr[0], 0, 2);
					if(uiSrcMode == 0)
					{
						string sReg = FormatRegister(GetRegister(s_instr[0], 0), true);
						return string.Format("{0,-8}{1},CCR", "MOVE.B", sReg);
					}
					// Mode 7 with register 4 is the immediate form, where the byte value comes
					// from extension word 1.
					if(uiSrcMode == 7 && uiSrcReg == 4)
					{
						return string.Format("{0,-8}{1},CCR", "MOVE.B", s_instr[1]);
					}
				}
				else if(uiBits15_6 == 0x131)	// DIVS.L, DIVU.L, REMS.L, REMU.L
				{
					// Bit 15 of the extension word is clear for the 32-bit-result forms decoded
					// here.
					if(!GetBit(s_instr[1], 15))
					{
						// When the remainder register and the quotient register are the same, the
						// instruction is shown as a plain divide.
						if(GetRegister(s_instr[1], 12) == GetRegister(s_instr[1], 0))
						{
							string sReg = FormatRegister(GetRegister(s_instr[1], 0), true);
							// Bits 11 to 3 of the extension word equal 0x100 when only bit 11, the
							// signed flag, is set.
							if(GetBits(s_instr[1], 3, 11) == 0x100)
							{
								return string.Format("{0,-8}{1},{2}", "DIVS.L", GetAdrMode(AdrModeFlag.AdrReg, 2), sReg);
							}
							if(GetBits(s_instr[1], 3, 11) == 0)
							{
								return string.Format("{0,-8}{1},{2}", "DIVU.L", GetAdrMode(AdrModeFlag.AdrReg, 2), sReg);
							}
						}
						string sRegRemainder = FormatRegister(GetRegister(s_instr[1], 12), true);
						string sRegDividend = FormatRegister(GetRegister(s_instr[1], 0), true);
						string sAdrModeRem = GetAdrMode(s_NotDest | AdrModeFlag.AdrReg | AdrModeFlag.AdrIndex | AdrModeFlag.AbsShort | AdrModeFlag.AbsLong, 2);
						if(GetBits(s_instr[1], 3, 11) == 0x100)
						{
							return string.Format("{0,-8}{1},{2}:{3}", "REMS.L", sAdrModeRem, sRegDividend, sRegRemainder);
						}
						if(GetBits(s_instr[1], 3, 11) == 0)
						{
							return string.Format("{0,-8}{1},{2}:{3}", "REMU.L", sAdrModeRem, sRegDividend, sRegRemainder);
						}
					}
				}
				else if(uiBits15_6 == 0x130 && !GetBit(s_instr[1], 15))	// MULS.L, MULU.L
				{
					string sReg = FormatRegister(GetRegister(s_instr[1], 12), true);
					string sAdrModeMul = GetAdrMode(s_NotDest | AdrModeFlag.AdrReg | AdrModeFlag.AdrIndex | AdrModeFlag.AbsShort | AdrModeFlag.AbsLong, 2);
					// Bits 11 to 0 equal 0x800 when only bit 11, the signed flag, is set, with the
					// high-word register field cleared.
					if(GetBits(s_instr[1], 0, 11) == 0x800)
					{
						return string.Format("{0,-8}{1},{2}", "MULS.L", sAdrModeMul, sReg);
					}
					if(GetBits(s_instr[1], 0, 11) == 0)
					{
						return string.Format("{0,-8}{1},{2}", "MULU.L", sAdrModeMul, sReg);
					}
				}
				// EXT and EXTB take only a data-register operand, so their mode field in bits 5 to
				// 3 is zero.
				if(GetBits(s_instr[0], 9, 11) == 4 && GetBits(s_instr[0], 3, 5) == 0)	// EXT, EXTB
				{
					string sInstrExt = "???";
					UInt32 uiOpModeExt = GetOpMode();
					if(uiOpModeExt == 2)
					{
						sInstrExt = "EXT.W";
					}
					else if(uiOpModeExt == 3)
					{
						sInstrExt = "EXT.L";
					}
					else if(uiOpModeExt == 7)
					{
						sInstrExt = "EXTB.L";
					}
					string sReg = FormatRegister(GetRegister(s_instr[0], 0), true);
					return string.Format("{0,-8}{1}", sInstrExt, sReg);
				}
				// Opmode 7 in group 4 is tested only after the more specific patterns above, since
				// LEA shares that group.
				if(GetBits(s_instr[0], 6, 8) == 7)	// LEA.L
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), false);
					return string.Format("{0,-8}{1},{2}", "LEA.L", GetAdrMode(AdrModeFlag.DataReg | AdrModeFlag.AdrReg | AdrModeFlag.AdrPostInc | AdrModeFlag.AdrPreDec | AdrModeFlag.Immediate, 1), sReg);
				}
				UInt32 uiBitGroup11_6 = GetBits(s_instr[0], 6, 11);
				if(uiBitGroup11_6 == 0x3B)	// JMP
				{
					return string.Format("{0,-8}{1}", "JMP", GetAdrMode(AdrModeFlag.DataReg | AdrModeFlag.AdrReg | AdrModeFlag.AdrPostInc | AdrModeFlag.AdrPreDec | AdrModeFlag.Immediate, 1));
				}
				if(uiBitGroup11_6 == 0x3A)	// JSR
				{
					return string.Format("{0,-8}{1}", "JSR", GetAdrMode(AdrModeFlag.DataReg | AdrModeFlag.AdrReg | AdrModeFlag.AdrPostInc | AdrModeFlag.AdrPreDec | AdrModeFlag.Immediate, 1));
				}
				// Bit 10 selects the direction; 0x23 stores registers to memory, and 0x33 loads
				// them from memory.
				if(uiBitGroup11_6 == 0x23 || uiBitGroup11_6 == 0x33)	// MOVEM.L
				{
					UInt32 uiMovemMode = GetBits(s_instr[0], 3, 5);
					string sMovemAdr = "???";
					// Only the (An) mode (2) and the (d16,An) mode (5) are decoded; the register
					// mask occupies word 1, so a displacement is read from word 2.
					if(uiMovemMode == 2 || uiMovemMode == 5)
					{
						sMovemAdr = GetAdrMode(AdrModeFlag.None, 2);
					}
					string sRegList = string.Empty;
					for(int nBit = 0; nBit < 16; nBit++)	// Registermaske: Bits 0 bis 7 D0-D7, Bits 8 bis 15 A0-A7
					{
						if(GetBit(s_instr[1], nBit))
						{
							char cRegisterType = 'A';
							if(nBit < 8)
							{
								cRegisterType = 'D';
							}
							// Example: mask 0x8001 gives "D0,A7".
							sRegList = sRegList + cRegisterType + (nBit % 8) + ",";
						}
					}
					sRegList = sRegList.TrimEnd(',');
					if(GetBit(s_instr[0], 10))	// Speicher -> Register
					{
						return string.Format("{0,-8}{1},{2}", "MOVEM.L", sMovemAdr, sRegList);
					}
					return string.Format("{0,-8}{1},{2}", "MOVEM.L", sRegList, sMovemAdr);
				}
				UInt32 uiBits11_8 = GetBits(s_instr[0], 8, 11);
				if(uiBits11_8 == 2)	// CLR
				{
					UInt32 uiSizeClr = GetBits(s_instr[0], 6, 7);
					string sSizeClr = "???";
					if(uiSizeClr == 0)
					{
						sSizeClr = "B";
					}
					else if(uiSizeClr == 1)
					{
						sSizeClr = "W";
					}
					else if(uiSizeClr == 2)
					{
						sSizeClr = "L";
					}
					return string.Format("{0,-8}{1}", "CLR." + sSizeClr, GetAdrMode(s_NotDest | AdrModeFlag.AdrReg, 1));
				}
				if(uiBits11_8 == 10)	// TST
				{
					UInt32 uiSizeTst = GetBits(s_instr[0], 6, 7);
					string sSizeTst = "???";
					// A size field of 3 is also shown as .W.
					if(uiSizeTst == 0)
					{
						sSizeTst = "B";
					}
					else if(uiSizeTst == 1 || uiSizeTst == 3)
					{
						sSizeTst = "W";
					}
					else if(uiSizeTst == 2)
					{
						sSizeTst = "L";
					}
					return string.Format("{0,-8}{1}", "TST." + sSizeTst, GetAdrMode(AdrModeFlag.None, 1));
				}
				break;
			case 0x5:
				UInt32 uiInstrBits8_3 = GetBits(s_instr[0], 3, 11);
				// Bits 11 to 3 equal 0x3F when the opcode word is 0x51F8 to 0x51FF.
				if(uiInstrBits8_3 == 0x3F)	// TPF
				{
					UInt32 uiTNum = GetBits(s_instr[0], 0, 2); // Opmode in Bits 0 bis 2
					if(uiTNum == 2)
					{
						return "TPF.W";
					}
					else if(uiTNum == 3)
					{
						return "TPF.L";
					}
					else if(uiTNum == 4)
					{
						return "TPF";
					}
				}
				// Bits 7 to 3 equal 24 (11000b) for a size field of 3 with a data-register mode,
				// which is the Scc encoding.
				if(GetBits(s_instr[0], 3, 7) == 24) // Scc
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 0), true);
					return string.Format("{0,-8}{1}", "S" + GetCondition() + ".B", sReg);
				}
				UInt32 uiShiftedBits = GetBits(s_instr[0], 6, 8);
				switch (uiShiftedBits)
				{
					case 0x2: // ADDQ
						UInt32 uiAddValue = GetBits(s_instr[0], 9, 11);
						// A zero in the three-bit quick field stands for 8, so the range is 1 to
						// 8.
						if(uiAddValue == 0)
						{
							uiAddValue = 8;
						}
						return string.Format("{0,-8}#{1},{2}", "ADDQ.L", uiAddValue, GetAdrMode(s_NotDest, 1));
					case 0x6: // SUBQ
						UInt32 uiSubValue = GetBits(s_instr[0], 9, 11);
						if(uiSubValue == 0)
						{
							uiSubValue = 8;
						}
						return string.Format("{0,-8}#{1},{2}", "SUBQ.L", uiSubValue, GetAdrMode(s_NotDest, 1));
				}
				break;
			case 0x6:
				// The 8-bit displacement is sign-extended: 0xFE gives -2.
				int iDisplacement = (sbyte)GetBits(s_instr[0], 0, 7); // cast sbyte has -128 - 127
				string sBitmode = "B";
				// A displacement byte of 0 means the 16-bit displacement is taken from word 1.
				if(iDisplacement == 0) // Bsp. .B -> .W
				{
					iDisplacement = (Int16)s_instr[1]; // 16-Bit-Displacement mit Vorzeichen
					sBitmode = "W";
				}
				else if(iDisplacement == -1)
				{
					// A displacement byte of 0xFF (-1) selects a 32-bit displacement, which is not
					// decoded here.
					return "???";
				}
				// The target is relative to the instruction address plus 2; adding a negative
				// displacement wraps correctly in unsigned arithmetic. Example: an instruction at
				// 0x1000 with displacement -4 gives 0x00000FFE.
				UInt32 uiOffset = (UInt32)iDisplacement + uiInstructionAddress + 2;		// Sprungziel: Befehlsadresse + 2 + Displacement
				UInt32 uiCondition = GetBits(s_instr[0], 8, 11);
				if(uiCondition == 0)		
				{
					// The displacement is printed in decimal and the target address in hex.
					return string.Format("{0,-8}{1}   (@{2:X8})", "BRA." + sBitmode, iDisplacement, uiOffset);
				}
				else if(uiCondition == 1)		
				{
					return string.Format("{0,-8}{1}   (@{2:X8})", "BSR." + sBitmode, iDisplacement, uiOffset);
				}
				return string.Format("{0,-8}{1}   (@{2:X8})", "B" +  GetCondition() + "." + sBitmode, iDisplacement, uiOffset);
			case 0x7:
				if(!GetBit(s_instr[0], 8))
				{
					// The low byte is sign-extended, so 0xFF is printed as -1.
					short sVal = (short)(sbyte)(s_instr[0] & 0xFF);
					string sReg = FormatRegister(GetRegister(s_instr[0], 9),true);
					return string.Format("{0,-8}#{1},{2}", "MOVEQ", sVal, sReg);
				}
				break;
			case 0x8:	// hier soll ODER oder DIVISION erkannt werden
				UInt32 uiOpMode8 = GetBits(s_instr[0], 6, 8);
				if(uiOpMode8 == 7)				// string: 111, DIVS.W
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "DIVS.W", GetAdrMode(AdrModeFlag.AdrReg, 1), sReg);
				}
				if(uiOpMode8 == 3)				// string: 011, DIVU.W
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "DIVU.W", GetAdrMode(AdrModeFlag.AdrReg, 1), sReg);
				}
				if(uiOpMode8 == 2)				// string: 010, ODER.L DataReg
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "OR.L", GetAdrMode(AdrModeFlag.AdrReg, 1), sReg);
				}
				if(uiOpMode8 == 6)				// string: 110, ODER.L AdrReg
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "OR.L", sReg, GetAdrMode(AdrModeFlag.AdrReg, 1));
				}
				break;
			case 0x9:
				// Bits 8 to 3 equal 0x30 for opmode 6 with mode 0, the register-to-register SUBX
				// form; this is checked before SUB, which uses the same opmode.
				if(GetBits(s_instr[0], 3, 8) == 0x30) 			// Compare Bits SUBX
				{
					string sRegSrc = FormatRegister(GetRegister(s_instr[0], 0), true);
					string sRegDst = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "SUBX.L", sRegSrc, sRegDst);
				}
				UInt32 uiOpMode9 = GetOpMode();
				if(uiOpMode9 == 2) // Compare Bits SUB
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "SUB.L", GetAdrMode(AdrModeFlag.None, 1), sReg);
				}
				if(uiOpMode9 == 6) // Compare Bits SUB
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "SUB.L", sReg, GetAdrMode(s_NotDest | AdrModeFlag.AdrReg | AdrModeFlag.DataReg, 1));
				}
				if(uiOpMode9 == 7) // Compare Bits SUBA
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), false);
					return string.Format("{0,-8}{1},{2}", "SUBA.L", GetAdrMode(AdrModeFlag.None, 1), sReg);
				}
				break;
			case 0xB:
				UInt32 uiOpMode11 = GetOpMode();
				if(uiOpMode11 == 2)  // Compare Bits CMP
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "CMP", GetAdrMode(AdrModeFlag.None, 1), sReg);
				}
				if(uiOpMode11 == 7) // Compare Bits CMPA
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), false);
					return string.Format("{0,-8}{1},{2}", "CMPA", GetAdrMode(AdrModeFlag.None, 1), sReg);
				}
				if(uiOpMode11 == 6) // Compare Bits EOR
				{
					string sRegSource = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "EOR", sRegSource, GetAdrMode(s_NotDest | AdrModeFlag.AdrReg, 1));
				}
				break;
			case 0xC:
				UInt32 uiOpMode12 = GetBits(s_instr[0], 6, 8);
				if(uiOpMode12 == 2) // Compare Bits AND.L
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "AND.L", GetAdrMode(AdrModeFlag.AdrReg, 1), sReg);
				}
				if(uiOpMode12 == 3) // Compare Bits MULU.W
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "MULU.W", GetAdrMode(AdrModeFlag.AdrReg, 1), sReg);
				}
				if(uiOpMode12 == 6) // Compare Bits AND.L
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "AND.L", sReg, GetAdrMode(s_NotDest | AdrModeFlag.DataReg | AdrModeFlag.AdrReg, 1));
				}
				if(uiOpMode12 == 7) // Compare Bits MULS.W
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "MULS.W", GetAdrMode(AdrModeFlag.AdrReg, 1), sReg);
				}
				break;
			case 0xD:
				UInt32 uiOpMode13 = GetBits(s_instr[0], 6, 8);
				if(uiOpMode13 == 2)	// Compare Bits ADD.L
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);
					return string.Format("{0,-8}{1},{2}", "ADD.L", GetAdrMode(AdrModeFlag.None, 1), sReg);
				}
				if(uiOpMode13 == 6)
				{
					// In opmode 6, a mode field of 0 is ADDX; any other mode is ADD with a memory
					// destination.
					if(GetBits(s_instr[0], 3, 5) == 0)  // Compare Bits ADD.L ADDX
					{
						string sRegSrc = FormatRegister(GetRegister(s_instr[0], 9), true);
						string sRegDst = FormatRegister(GetRegister(s_instr[0], 0), true);
						// The register in bits 0 to 2 is printed first as the source, and the
						// register in bits 9 to 11 is the destination.
						return string.Format("{0,-8}{1},{2}", "ADDX.L", sRegDst, sRegSrc);
					}
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), true);		// Compare Bits ADD.L
					return string.Format("{0,-8}{1},{2}", "ADD.L", sReg, GetAdrMode(s_NotDest | AdrModeFlag.DataReg | AdrModeFlag.AdrReg, 1));
				}
				if(uiOpMode13 == 7)		// Compare Bits ADDA.L
				{
					string sReg = FormatRegister(GetRegister(s_instr[0], 9), false);
					return string.Format("{0,-8}{1},{2}", "ADDA.L", GetAdrMode(AdrModeFlag.None, 1), sReg);
				}
				break;
			case 0xE:
				UInt32 uiOpMode14 = GetBits(s_instr[0], 6, 7);
				UInt32 uiBitPart14 = GetBits(s_instr[0], 3, 4);
				if(uiOpMode14 == 2)
				{
					// Bits 4 and 3 choose the arithmetic shift (0) or the logical shift (1); other
					// values are not decoded.
					if(uiBitPart14 == 0 || uiBitPart14 == 1)
					{
						bool boolDirection = GetBit(s_instr[0], 5); 					// true: Schiebeweite aus Register; false: Schiebeweite direkt
						bool boolType = GetBit(s_instr[0], 8);							// true: shift left; false: shift right
						string sReg = FormatRegister(GetRegister(s_instr[0], 0), true);
						string sInstr = "???";
						if(uiBitPart14 == 0)
						{
							sInstr = "ASR.L";
							if(boolType) // shift left arithmetically
							{
								sInstr = "ASL.L";
							}
						}
						else if(uiBitPart14 == 1)
						{
							sInstr = "LSR.L";
							if(boolType) // shift left logically
							{
								sInstr = "LSL.L";
							}
						}
						string sReg2;
						if(boolDirection)
						{
							sReg2 = FormatRegister(GetRegister(s_instr[0], 9),true);
							return string.Format("{0,-8}{1},{2}", sInstr, sReg2, sReg);
						}
						uint uiCountVal = GetBits(s_instr[0], 9, 11);
						if(uiCountVal == 0)			
						{
							uiCountVal = 8; // 0 steht für eine Schiebeweite von 8
						}
						return string.Format("{0,-8}#{1},{2}",	sInstr, uiCountVal, sReg);
					}
				}
				break;
			case 0xF:
				UInt32 uiOpMode15 = GetBits(s_instr[0], 6, 7);
				string sInstr15 = "???";
				if(uiOpMode15 == 0)
				{
					sInstr15 = "B";
				}
				else if(uiOpMode15 == 1)
				{
					sInstr15 = "W";
				}
				else if(uiOpMode15 == 2)
				{
					sInstr15 = "L";
				}
				return string.Format("{0,-8}{1}", "WDDATA." + sInstr15, GetAdrMode(s_NotDest | AdrModeFlag.AdrReg | AdrModeFlag.DataReg, 1));
			}
			// MOVE is recognized only when no group above has returned, and only for top bits 00
			// with a nonzero size field.
			if(GetBits(s_instr[0], 14, 15) == 0 && GetBits(s_instr[0], 12, 13) != 0)	
			{
				uint uiBit13_12 = GetBits(s_instr[0], 12, 13);	// Operandengröße von MOVE und MOVEA
				if(GetBits(s_instr[0], 6, 8) == 1)
				{
					// A size field of 3 means word and 2 means long; MOVEA has no byte form.
					if(uiBit13_12 == 3 || uiBit13_12 == 2) // MOVEA.W und MOVEA.L
					{
						string sMode = "???";
						if(uiBit13_12 == 3)
						{
							sMode = "W";
						}
						else if(uiBit13_12 == 2)
						{
							sMode = "L";
						}
						string sReg = FormatRegister(GetRegister(s_instr[0], 9), false);
						string sAdrMode = GetAdrMode(AdrModeFlag.None, 1);
						return string.Format("{0,-8}{1},{2}", "MOVEA." + sMode, sAdrMode, sReg);
					}
				}
				if(uiBit13_12 == 1 || uiBit13_12 == 2 || uiBit13_12 == 3) // MOVE
				{
					string sMode = "???";
					if(uiBit13_12 == 1) // MOVE .B
					{
						sMode = "B";
					}
					else if(uiBit13_12 == 3) // MOVE .W
					{
						sMode = "W";
					}
					else if(uiBit13_12 == 2) // MOVE .L
					{
						sMode = "L";
					}
					// The destination extension words follow the source's, so their start index
					// depends on how many words the source used.
					string sAdrMode = GetAdrModeForMove();
					return string.Format("{0,-8}{1}", "MOVE." + sMode, sAdrMode);
				}
			}
			return	"???";	// Wenn String nicht das entspricht, wird' Fragezeichen zurückgegeben, falscher Wert / falsche Instruction
		}

		/// <summary>
		/// Both ends are inclusive, so the width is nTo - nFrom + 1. Example: (6, 8) takes 3 bits.
		/// </summary>
		private static UInt32 GetBits(UInt16 us, int nFrom, int nTo) // Liefert die Bits von nFrom bis einschließlich nTo
		{
			return BitHelper.GetBits(us, nFrom, nTo - nFrom + 1);
		}

		private static Boolean GetBit(UInt16 us, int nBit)
		{
			return BitHelper.GetBit(us, nBit) == 1;
		}

		private static byte GetRegister(UInt16 us, int nPos)
		{
			byte byRegister = (byte)BitHelper.GetBits(us, nPos, 3);
			return byRegister;
		}
		private static string FormatRegister(int nRegister, Boolean bData)
		{
			char cRegisterType ='D';
			if (!bData)
			{
				cRegisterType ='A';
			}
			return string.Format("{0}{1}", cRegisterType, nRegister);
		}
		private static string GetDisplacement16(int nIndex)
		{
			return string.Format("#{0:X4}", s_instr[nIndex]);
		}
		private static string GetDisplacement8(int nIndex)
		{
			return string.Format("#{0:X2}", (byte)s_instr[nIndex]);
		}
		private static string GetImmediate32(int nIndex, Boolean bHex)
		{
			// The high word is at nIndex and the low word at nIndex + 1.
			uint uiVal = ((uint)s_instr[nIndex] << 16) | s_instr[nIndex + 1];
			if (bHex)
			{
				return string.Format("#0x{0:X8}", uiVal);
			}
			else
			{
				return string.Format("#{0}", uiVal);
			}
		}
		private static uint GetOpMode()
		{
			return GetBits(s_instr[0], 6, 8);
		}
		private static string GetCondition()
		{
			uint uiCondi = GetBits(s_instr[0], 8, 11);
			switch (uiCondi)
			{
				case 0x4:
					return "CC";
					
				case 0x5:
					return "CS";
					
				case 0x7:
					return "EQ";
					
				case 0xC:
					return "GE";
					
				case 0xE:
					return "GT";
					
				case 0x2:
					return "HI";
					
				case 0xF:
					return "LE";
					
				case 0x3:
					return "LS";
					
				case 0xD:
					return "LT";
					
				case 0xB:
					return "MI";
					
				case 0x6:
					return "NE";
					
				case 0xA:
					return "PL";
					
				case 0x8:
					return "VC";
					
				case 0x9:
					return "VS";
					
				default:
					return "???";
					
				
			}

		}
		private static string GetAdrModeForMove()
		{
			int nNextIndex = 1;
			string sSource = GetAdrMode(AdrModeFlag.None, 1, ref nNextIndex);
			if(GetBits(s_instr[0], 3, 5) == 7 && GetRegister(s_instr[0], 0) == 4 && GetBits(s_instr[0], 12, 13) == 2)
			{
				nNextIndex = 3;	// MOVE.L #imm: 32-bit immediate uses words 1 and 2
			}
			byte byDestMode = (byte)GetBits(s_instr[0], 6, 8);
			byte byDestRegister = GetRegister(s_instr[0], 9);
			// The destination fields are swapped compared with a source operand: the mode is in
			// bits 8 to 6 and the register in bits 11 to 9.
			string sDest = GetAdrMode(AdrModeFlag.AdrReg | s_NotDest, byDestRegister, byDestMode, nNextIndex, ref nNextIndex);
			return sSource + "," + sDest;
		}
		private static string GetAdrMode(AdrModeFlag adrModesIncorrect, int nIndex)
		{
			// -1 marks that the caller does not need the index after the operand.
			int nNextIndex = -1;
			return GetAdrMode(adrModesIncorrect, nIndex, ref nNextIndex);
		}
		private static string GetAdrMode(AdrModeFlag adrModesIncorrect, int nIndex, ref int nNextIndex)
		{
			byte byMode = (byte)GetBits(s_instr[0], 3, 5);
			byte byRegister = GetRegister(s_instr[0], 0);
			return GetAdrMode(adrModesIncorrect, byRegister, byMode, nIndex, ref nNextIndex);
		}
		/// <summary>
		/// Each mode whose flag is set in adrModesIncorrect is printed as "???". nNextIndex is set
		/// to the index just past any extension words this mode uses.
		/// </summary>
		private static string GetAdrMode(AdrModeFlag adrModesIncorrect, byte byRegister, byte byMode, int nIndex, ref int nNextIndex)
		{
			switch (byMode)
			{
				case 0: // DataRegisterDirect Dn
					if((adrModesIncorrect & AdrModeFlag.DataReg) == AdrModeFlag.DataReg)
					{
						return "???";
					}					
					return FormatRegister(byRegister, true);
					
								
				case 1: // AddressRegisterDirect An
					if((adrModesIncorrect & AdrModeFlag.AdrReg) == AdrModeFlag.AdrReg)
					{
						return "???";
					}										
					return FormatRegister(byRegister, false);							
								
				case 2: // AddressRegisterIndirect (An)
					if((adrModesIncorrect & AdrModeFlag.Adr) == AdrModeFlag.Adr)
					{
						return "???";
					}									
					return "(" + FormatRegister(byRegister,false) + ")";
			
				case 3:	// AddressRegisterIndirectWithPostincrement (An)+
					if((adrModesIncorrect & AdrModeFlag.AdrPostInc) == AdrModeFlag.AdrPostInc)
					{
						return "???";
					}
					return "(" + FormatRegister(byRegister, false) + ")+";
				case 4:	// AddressRegisterIndirectWithPredecrement -(An)
					if((adrModesIncorrect & AdrModeFlag.AdrPreDec) == AdrModeFlag.AdrPreDec)
					{
						return "???";
					}
					return "-(" + FormatRegister(byRegister, false) + ")";
				case 5: // AddressRegisterIndirectWithDisplacement (d16, An)
					if((adrModesIncorrect & AdrModeFlag.AdrDispl) == AdrModeFlag.AdrDispl)
					{
						return "???";
					}
					nNextIndex = nIndex + 1;
					string sVal16 = GetDisplacement16(nIndex);
					return "(" + sVal16 + "," + FormatRegister(byRegister, false) + ")";
				case 6: // AdrModeFlag.AdrIndex // AddressRegisterIndirectWithScaledIndexAnd8BitDisplacement	(d8, An, Xn.SIZE * SCALEFOCTOR)
					if((adrModesIncorrect & AdrModeFlag.AdrIndex) == AdrModeFlag.AdrIndex)
					{
						return "???";
					}
					nNextIndex = nIndex + 1;
					string sReg = FormatRegister(byRegister, false);	// An
					string sVal8 = GetDisplacement8(nIndex);		// d8
					bool bDataReg = !GetBit(s_instr[nIndex], 15);
					UInt32 uiSize = GetBits(s_instr[nIndex], 9, 10);
					string sSize = "???";
					switch (uiSize)
					{
					    case 0x00:
					        sSize = "1";
							break;
						case 0x01:
					        sSize = "2";
							break;
						case 0x02:
					        sSize = "4";
							break;
						default:
							break;
					}
					string sXReg = FormatRegister(GetRegister(s_instr[nIndex], 12), bDataReg);
					return "(" + sVal8 + "," + sReg + "," + sXReg + "*" + sSize + ")";
				case 7: // Erweiterte Adressierungsarten
					switch (byRegister)
					{
				        case 0x02: // ProgramCounterIndirectWithDisplacement (d16, PC)
							if((adrModesIncorrect & AdrModeFlag.PCDispl) == AdrModeFlag.PCDispl)
							{
								return "???";
							}
					        nNextIndex = nIndex + 1;
							sVal16 = GetDisplacement16(nIndex);
							return "(" + sVal16 + ",PC)";			
						case 0x03: // ProgramCounterIndirectWithScaledIndexAnd8BitDisplacement (d8, PC, Xn. SIZE * SCALE FACTOR)
							if((adrModesIncorrect & AdrModeFlag.PCIndex) == AdrModeFlag.PCIndex)
							{
								return "???";
							}
						    nNextIndex = nIndex + 1;
							sVal8 = GetDisplacement8(nIndex);
							bDataReg = !GetBit(s_instr[nIndex], 15); 
							uiSize = GetBits(s_instr[nIndex], 9, 10);
							sXReg = FormatRegister(GetRegister(s_instr[nIndex], 12), bDataReg);
							// The scale field is shown as 1 << size, so a field of 3 prints *8,
							// whereas mode 6 prints "???" for that value.
							return "(" + sVal8 + ",PC," + sXReg + "*" + (1 << (int)uiSize).ToString() + ")";
						case 0x00: // AbsoluteShortAddressing (xxx).W
							if((adrModesIncorrect & AdrModeFlag.AbsShort) == AdrModeFlag.AbsShort)
							{
								return "???";
							}
							nNextIndex = nIndex + 1;
							return string.Format("({0:X4}).W", s_instr[nIndex]);
						case 0x01: // AbsoluteLongAddressing (xxx).L 						
							if((adrModesIncorrect & AdrModeFlag.AbsLong) == AdrModeFlag.AbsLong)
							{
								return "???";
							}
					        nNextIndex = nIndex + 2; // 2 für LWORD
							UInt32 uiVal32 = ((UInt32)s_instr[nIndex] << 16) | s_instr[nIndex + 1];	
							return string.Format("({0:X8}).L", uiVal32);
						case 0x04: // ImmediateData (#<data>)
							if((adrModesIncorrect & AdrModeFlag.Immediate) == AdrModeFlag.Immediate)
							{
								return "???";
							}
					        nNextIndex = nIndex + 1;
							// When the immediate is in the last word of the array, it is printed
							// as a 16-bit value; otherwise it is printed as 32 bits.
							if(nIndex == s_instr.Length - 1) // WORD (16 bit) DATEN
							{
								ushort usData = s_instr[nIndex];
								return string.Format("#{0:X4}", usData);
							}
							UInt32 uiData = ((UInt32)s_instr[nIndex] << 16) | s_instr[nIndex + 1];
							return string.Format("#{0:X8}", uiData);
						default:
							break;

					}
					break;
				default:
					break;

			}
			return "???";
		}
	}
}
