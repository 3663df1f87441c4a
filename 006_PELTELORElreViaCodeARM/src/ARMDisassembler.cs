/*
 * Turns one 32-bit ARM word into a line of assembler text, or into a DCD data line when no pattern
 * matches. Decode tests the word against a chain of bit masks in a fixed order and hands each
 * matching class to a helper that pulls out the register, shift and offset fields. Every helper
 * builds its text through Op, which joins mnemonic, condition and suffix and pads them to a
 * column. The helpers share only the read-only name tables. Each returns null for encodings it
 * leaves out, and that null reaches the caller as a failure.
 */
using System.Text;

namespace PELTELOR.ElreVia.CodeARM
{
	/// <summary>
	/// Disassembles one 32-bit ARM instruction for the listings (InstructionEntry.Disassemble): the
	/// instructions this back end generates, that is data processing, multiply and divide, loads
	/// and stores (word, byte, halfword, double, multiple, exclusive, swap), branches, DMB and the
	/// VFP instructions of the FPU code. NOP is the code's own 0x60000000. A branch and a
	/// PC-relative load show their target address after the operands, "(@address)".
	/// </summary>
	internal static class ARMDisassembler
	{
		/// <summary>
		/// Indexed by the four condition bits; 14 prints no suffix, and 15 never reaches this table
		/// because Decode handles it first.
		/// </summary>
		private static readonly string[] s_stCond = { "EQ", "NE", "HS", "LO", "MI", "PL", "VS", "VC", "HI", "LS", "GE", "LT", "GT", "LE", "", "" };
		private static readonly string[] s_stDataProcessing = { "AND", "EOR", "SUB", "RSB", "ADD", "ADC", "SBC", "RSC", "TST", "TEQ", "CMP", "CMN", "ORR", "MOV", "BIC", "MVN" };
		private static readonly string[] s_stShift = { "LSL", "LSR", "ASR", "ROR" };

		/// <summary>
		/// Appends the instruction's mnemonic and operands; false (and the word as data) when the
		/// word is no instruction this disassembler knows.
		/// </summary>
		public static bool DisassembleInstruction(uint uiInstruction, uint uiAddress, StringBuilder sb)
		{
			// A null from Decode means no pattern matched; the word is then written as "DCD"
			// padded to eight columns, followed by the word in hex.
			string st = Decode(uiInstruction, uiAddress);
			sb.Append(st ?? string.Format("{0,-8}0x{1:X8}", "DCD", uiInstruction));
			return st != null;
		}

		/// <summary>
		/// The tests run from the narrowest pattern to the broadest: BX, swap, exclusive, multiply
		/// and the extra loads and stores all lie inside the bits-27..26-zero space that
		/// DataProcessing takes, so moving that test up would misname them.
		/// </summary>
		private static string Decode(uint ui, uint uiAddress)
		{
			if (ui == 0x60000000)
				return "NOP";
			uint cond = ui >> 28;
			// Condition 0xF is the unconditional space; only DMB is recognised there, with option
			// 0xF shown as SY and any other option as an immediate.
			if (cond == 0xF)
				return (ui & 0xFFFFFFF0) == 0xF57FF050 ? Op("DMB", "", (ui & 0xF) == 0xF ? "SY" : "#" + (ui & 0xF)) : null;
			string c = s_stCond[cond];
			if ((ui & 0x0FFFFFD0) == 0x012FFF10)
				return Op((ui & 0x20) != 0 ? "BLX" : "BX", c, R(ui));
			if ((ui & 0x0FD0F0F0) == 0x0710F010)
				return Op((ui & 0x00200000) != 0 ? "UDIV" : "SDIV", c, R(ui >> 16) + ", " + R(ui) + ", " + R(ui >> 8));
			if ((ui & 0x0FB00FF0) == 0x01000090)
				return Op((ui & 0x00400000) != 0 ? "SWPB" : "SWP", c, R(ui >> 12) + ", " + R(ui) + ", [" + R(ui >> 16) + "]");
			if ((ui & 0x0F800F90) == 0x01800F90)
				return Exclusive(ui, c);
			if ((ui & 0x0FC000F0) == 0x00000090)
				return Op(((ui & 0x00200000) != 0 ? "MLA" : "MUL") + S(ui), c, R(ui >> 16) + ", " + R(ui) + ", " + R(ui >> 8)
					+ ((ui & 0x00200000) != 0 ? ", " + R(ui >> 12) : ""));
			if ((ui & 0x0F8000F0) == 0x00800090)
				return Op(((ui & 0x00400000) != 0 ? "S" : "U") + ((ui & 0x00200000) != 0 ? "MLAL" : "MULL") + S(ui), c,
					R(ui >> 12) + ", " + R(ui >> 16) + ", " + R(ui) + ", " + R(ui >> 8));
			// Bits 7 and 4 set with bits 6..5 nonzero; zero in bits 6..5 is the multiply and swap
			// forms already handled above.
			if ((ui & 0x0E000090) == 0x00000090 && (ui & 0x60) != 0)
				return ExtraLoadStore(ui, c);
			if ((ui & 0x0C000000) == 0x00000000)
				return DataProcessing(ui, c);
			// With bit 25 set, bit 4 set marks another class, so only immediate offsets and
			// register offsets with bit 4 clear decode as LDR/STR.
			if ((ui & 0x0C000000) == 0x04000000 && (ui & 0x02000010) != 0x02000010)
				return LoadStore(ui, c, uiAddress);
			if ((ui & 0x0E000000) == 0x08000000)
				return LoadStoreMultiple(ui, c);
			if ((ui & 0x0E000000) == 0x0A000000)
			{
				// Shifting left 8 drops the condition and opcode, and the arithmetic shift right 6
				// sign-extends the 24-bit field while multiplying it by 4: a field of 0xFFFFFE
				// becomes 0xFFFFFE00, which is -512, and -512 >> 6 is -8.
				int nOffset = (int)(ui << 8) >> 6;
				// The PC reads 8 ahead, so that -8 targets the branch itself; the printed nOffset
				// + 8 (0 here) is relative to the instruction's own address.
				uint uiTarget = (uint)(uiAddress + 8 + nOffset);
				return Op((ui & 0x01000000) != 0 ? "BL" : "B", c, string.Format("{0}   (@{1:X8})", nOffset + 8, uiTarget));
			}
			if ((ui & 0x0E00) == 0x0A00)
				return Vfp(ui, c);
			return null;
		}

		private static string DataProcessing(uint ui, string c)
		{
			uint op = (ui >> 21) & 0xF;
			bool bS = (ui & 0x00100000) != 0;
			// The compare opcodes without S are other instructions (status register moves).
			if (op >= 8 && op <= 11 && !bS)
				return null;
			string op2;
			if ((ui & 0x02000000) != 0)
			{
				// The 8-bit immediate is rotated right by twice the 4-bit field: byte 0xFF with
				// field 4 rotates by 8 and gives 0xFF000000.
				int nRotate = (int)((ui >> 8) & 0xF) * 2;
				uint uiImm = ui & 0xFF;
				uiImm = nRotate == 0 ? uiImm : (uiImm >> nRotate) | (uiImm << (32 - nRotate));
				op2 = "#" + Hex(uiImm);
			}
			else
				op2 = ShiftedRegister(ui);
			string stName = s_stDataProcessing[op];
			// TST, TEQ, CMP and CMN have no destination and always set flags, so they print Rn and
			// op2 without an S suffix.
			if (op >= 8 && op <= 11)
				return Op(stName, c, R(ui >> 16) + ", " + op2);
			if (op == 13 || op == 15)
				return Op(stName + (bS ? "S" : ""), c, R(ui >> 12) + ", " + op2);
			return Op(stName + (bS ? "S" : ""), c, R(ui >> 12) + ", " + R(ui >> 16) + ", " + op2);
		}

		/// <summary>Rm with its shift: by an immediate, or (bit 4) by the register Rs.</summary>
		private static string ShiftedRegister(uint ui)
		{
			// Bits 6..5 pick the shift type; bit 4 chooses an amount in Rs (bits 11..8) over a
			// 5-bit immediate.
			uint uiType = (ui >> 5) & 3;
			if ((ui & 0x10) != 0)
				return R(ui) + ", " + s_stShift[uiType] + " " + R(ui >> 8);
			uint uiAmount = (ui >> 7) & 0x1F;
			// An immediate amount of 0 means no shift for LSL, RRX for ROR, and a shift by 32 for
			// LSR and ASR, which is why 0 prints as #32 on the last line.
			if (uiAmount == 0 && uiType == 0)
				return R(ui);
			if (uiAmount == 0 && uiType == 3)
				return R(ui) + ", RRX";
			return R(ui) + ", " + s_stShift[uiType] + " #" + (uiAmount == 0 ? 32 : uiAmount);
		}

		private static string LoadStore(uint ui, string c, uint uiAddress)
		{
			bool bLoad = (ui & 0x00100000) != 0, bUp = (ui & 0x00800000) != 0;
			string stName = (bLoad ? "LDR" : "STR") + ((ui & 0x00400000) != 0 ? "B" : "");
			string stOffset;
			string stTarget = "";
			// Bit 25 clear means a 12-bit immediate offset; set means a register offset, passed
			// with bit 4 cleared so ShiftedRegister takes its immediate-shift path.
			if ((ui & 0x02000000) == 0)
			{
				// A zero immediate leaves the offset null, so Address prints just "[Rn]".
				uint uiImm = ui & 0xFFF;
				stOffset = uiImm == 0 ? null : "#" + (bUp ? "" : "-") + Hex(uiImm);
				// For a pre-indexed access off the PC, the effective address is shown too: at
				// 0x100 with offset 4 down it is 0x100 + 8 - 4 = 0x104; negating through int and
				// back to uint makes the addition wrap into a subtraction.
				if (((ui >> 16) & 0xF) == 15 && (ui & 0x01000000) != 0)
					stTarget = string.Format("   (@{0:X8})", uiAddress + 8 + (bUp ? uiImm : (uint)-(int)uiImm));
			}
			else
				stOffset = (bUp ? "" : "-") + ShiftedRegister(ui & ~0x10u);
			return Op(stName, c, R(ui >> 12) + ", " + Address(ui, stOffset) + stTarget);
		}

		/// <summary>Halfword, signed byte and doubleword loads and stores.</summary>
		private static string ExtraLoadStore(uint ui, string c)
		{
			bool bLoad = (ui & 0x00100000) != 0, bUp = (ui & 0x00800000) != 0;
			// Bits 6..5: 1 is halfword; 2 and 3 are signed byte and signed halfword for loads, but
			// with L clear they encode LDRD and STRD.
			uint sh = (ui >> 5) & 3;
			string stName = bLoad ? (sh == 1 ? "LDRH" : sh == 2 ? "LDRSB" : "LDRSH") : (sh == 1 ? "STRH" : sh == 2 ? "LDRD" : "STRD");
			string stOffset;
			if ((ui & 0x00400000) != 0)
			{
				// Bit 22 set splits an 8-bit immediate into bits 11..8 and 3..0: nibbles 0x1 and
				// 0x4 give 0x14; bit 22 clear names an offset register in bits 3..0.
				uint uiImm = ((ui >> 4) & 0xF0) | (ui & 0xF);
				stOffset = uiImm == 0 ? null : "#" + (bUp ? "" : "-") + Hex(uiImm);
			}
			else
				stOffset = (bUp ? "" : "-") + R(ui);
			// The doubleword forms list Rt and Rt+1; R masks to four bits, so adding 1 to the
			// unmasked field still yields the next register.
			string stRt = R(ui >> 12) + (!bLoad && sh != 1 ? ", " + R((ui >> 12) + 1) : "");
			return Op(stName, c, stRt + ", " + Address(ui, stOffset));
		}

		/// <summary>[Rn, offset]{!} before (bit 24), [Rn], offset after the access.</summary>
		private static string Address(uint ui, string stOffset)
		{
			string stBase = R(ui >> 16);
			// Bit 24 clear puts the offset after the brackets; the "!" for bit 21 appears only in
			// the pre-indexed form.
			if ((ui & 0x01000000) == 0)
				return "[" + stBase + "]" + (stOffset == null ? "" : ", " + stOffset);
			return "[" + stBase + (stOffset == null ? "" : ", " + stOffset) + "]" + ((ui & 0x00200000) != 0 ? "!" : "");
		}

		private static string Exclusive(uint ui, string c)
		{
			string[] stSize = { "", "D", "B", "H" };
			string stSuffix = stSize[(ui >> 21) & 3];
			if ((ui & 0x00100000) != 0)
				return (ui & 0xF) == 0xF ? Op("LDREX" + stSuffix, c, R(ui >> 12) + (stSuffix == "D" ? ", " + R((ui >> 12) + 1) : "") + ", [" + R(ui >> 16) + "]") : null;
			// The status register from bits 15..12 comes first, then Rt from bits 3..0 (and Rt+1
			// for the doubleword), then the base.
			return Op("STREX" + stSuffix, c, R(ui >> 12) + ", " + R(ui) + (stSuffix == "D" ? ", " + R(ui + 1) : "") + ", [" + R(ui >> 16) + "]");
		}

		private static string LoadStoreMultiple(uint ui, string c)
		{
			bool bLoad = (ui & 0x00100000) != 0, bWriteBack = (ui & 0x00200000) != 0;
			uint uiMode = (ui >> 23) & 3;   // P and U: DA, IA, DB, IB
			var sbList = new StringBuilder("{");
			// Bit i names Ri, so registers come out in ascending order; the separator is added
			// once the builder holds more than the opening brace.
			for (int i = 0; i < 16; i++)
			{
				if ((ui & (1u << i)) != 0)
					sbList.Append(sbList.Length > 1 ? ", " : "").Append(R((uint)i));
			}
			sbList.Append('}');
			// PUSH and POP are shown only for SP with write-back, no "^" bit, and IA for loads or
			// DB for stores; other combinations stay LDM/STM.
			if (((ui >> 16) & 0xF) == 13 && bWriteBack && (ui & 0x00400000) == 0 && uiMode == (bLoad ? 1u : 2u))
				return Op(bLoad ? "POP" : "PUSH", c, sbList.ToString());
			string[] stMode = { "DA", "IA", "DB", "IB" };
			return Op((bLoad ? "LDM" : "STM") + stMode[uiMode], c, R(ui >> 16) + (bWriteBack ? "!" : "") + ", " + sbList + ((ui & 0x00400000) != 0 ? "^" : ""));
		}

		/// <summary>The VFP instructions (coprocessors 10 and 11); bit 8 selects double precision.</summary>
		private static string Vfp(uint ui, string c)
		{
			bool bDouble = (ui & 0x100) != 0;
			// A single register number is Vd*2 plus the extra bit, a double is the extra bit*16
			// plus Vd: Vd 3 with the bit set gives S7 or D19.
			string stD = bDouble ? D((ui >> 12) & 0xF, (ui >> 22) & 1) : S((ui >> 12) & 0xF, (ui >> 22) & 1);
			string stN = bDouble ? D((ui >> 16) & 0xF, (ui >> 7) & 1) : S((ui >> 16) & 0xF, (ui >> 7) & 1);
			string stM = bDouble ? D(ui & 0xF, (ui >> 5) & 1) : S(ui & 0xF, (ui >> 5) & 1);
			string stF = bDouble ? ".F64" : ".F32";
			if ((ui & 0x0FE00E00) == 0x0C400A00)
			{
				// two core registers to or from a double register (or two single registers)
				string stRegs = R(ui >> 12) + ", " + R(ui >> 16);
				// The single-precision form moves a consecutive pair starting at Sm.
				string stV = bDouble ? stM : stM + ", " + SNext(ui & 0xF, (ui >> 5) & 1);
				return (ui & 0x00100000) != 0 ? Op("VMOV", c, stRegs + ", " + stV) : Op("VMOV", c, stV + ", " + stRegs);
			}
			if ((ui & 0x0E000000) == 0x0C000000)
			{
				bool bLoad = (ui & 0x00100000) != 0, bUp = (ui & 0x00800000) != 0;
				uint uiImm = ui & 0xFF;
				// P set with W clear is VLDR/VSTR, whose 8-bit offset counts words: 3 prints #0xC.
				if ((ui & 0x01200000) == 0x01000000)
					return Op(bLoad ? "VLDR" : "VSTR", c, stD + ", [" + R(ui >> 16) + (uiImm == 0 ? "" : ", #" + (bUp ? "" : "-") + Hex(uiImm * 4)) + "]");
				// The 8-bit field counts words, so a double list holds half as many registers: a
				// count of 16 from D8 prints {D8-D15}.
				uint uiCount = bDouble ? uiImm / 2 : uiImm;
				uint uiFirst = bDouble ? ((ui >> 12) & 0xF) | ((ui >> 18) & 0x10) : (((ui >> 12) & 0xF) << 1) | ((ui >> 22) & 1);
				string stList = "{" + (bDouble ? "D" : "S") + uiFirst + (uiCount > 1 ? "-" + (bDouble ? "D" : "S") + (uiFirst + uiCount - 1) : "") + "}";
				bool bWriteBack = (ui & 0x00200000) != 0;
				// On SP with write-back, an incrementing load is VPOP and a decrementing store is
				// VPUSH.
				if (((ui >> 16) & 0xF) == 13 && bWriteBack && bUp == bLoad)
					return Op(bLoad ? "VPOP" : "VPUSH", c, stList);
				return Op((bLoad ? "VLDM" : "VSTM") + (bUp ? "IA" : "DB"), c, R(ui >> 16) + (bWriteBack ? "!" : "") + ", " + stList);
			}
			if ((ui & 0x0F000F10) == 0x0E000A10)
			{
				uint uiReg = (ui >> 21) & 7;
				if (uiReg == 7)
				{
					// VMRS / VMSR: the status register FPSCR
					if ((ui & 0x000F0000) != 0x00010000)
						return null;
					// Only bits 19..16 equal to 1 (FPSCR) pass the test above; bit 20 clear writes
					// the core register into FPSCR.
					if ((ui & 0x00100000) == 0)
						return Op("VMSR", c, "FPSCR, " + R(ui >> 12));
					return Op("VMRS", c, (((ui >> 12) & 0xF) == 15 ? "APSR_nzcv" : R(ui >> 12)) + ", FPSCR");
				}
				// Any other value of bits 23..21 is taken as a move between a core register and
				// the single register in bits 19..16 and bit 7.
				string stS = S((ui >> 16) & 0xF, (ui >> 7) & 1);
				return (ui & 0x00100000) != 0 ? Op("VMOV", c, R(ui >> 12) + ", " + stS) : Op("VMOV", c, stS + ", " + R(ui >> 12));
			}
			if ((ui & 0x0F000F10) == 0x0E000B10)
			{
				// a core register to or from a half of a double register
				string stScalar = D((ui >> 16) & 0xF, (ui >> 7) & 1) + "[" + ((ui >> 21) & 1) + "]";
				return (ui & 0x00100000) != 0 ? Op("VMOV", c, R(ui >> 12) + ", " + stScalar) : Op("VMOV", c, stScalar + ", " + R(ui >> 12));
			}
			// VFP data processing needs bits 27..24 equal to 1110 and bit 4 clear; everything else
			// is unknown.
			if ((ui & 0x0F000010) != 0x0E000000)
				return null;
			bool bOp = (ui & 0x40) != 0;
			// The mask 0xB keeps bits 23, 21 and 20 and skips bit 22, the register extension bit;
			// bit 6 then picks one of each pair, e.g. 0x3 is VADD with bit 6 clear and VSUB with
			// it set.
			switch ((ui >> 20) & 0xB)
			{
				case 0x0: return Op(bOp ? "VMLS" : "VMLA", c, stF, stD + ", " + stN + ", " + stM);
				case 0x1: return Op(bOp ? "VNMLA" : "VNMLS", c, stF, stD + ", " + stN + ", " + stM);
				case 0x2: return Op(bOp ? "VNMUL" : "VMUL", c, stF, stD + ", " + stN + ", " + stM);
				case 0x3: return Op(bOp ? "VSUB" : "VADD", c, stF, stD + ", " + stN + ", " + stM);
				case 0x8: return bOp ? null : Op("VDIV", c, stF, stD + ", " + stN + ", " + stM);
				// 0xB is the one-operand group, which needs bit 6 set and is told apart by bits
				// 19..16 below.
				case 0xB: break;
				default: return null;
			}
			if (!bOp)
				return null;
			bool bBit7 = (ui & 0x80) != 0;
			string stSm = S(ui & 0xF, (ui >> 5) & 1);
			string stSd = S((ui >> 12) & 0xF, (ui >> 22) & 1);
			switch ((ui >> 16) & 0xF)
			{
				case 0x0: return Op(bBit7 ? "VABS" : "VMOV", c, stF, stD + ", " + stM);
				case 0x1: return Op(bBit7 ? "VSQRT" : "VNEG", c, stF, stD + ", " + stM);
				case 0x4: return Op(bBit7 ? "VCMPE" : "VCMP", c, stF, stD + ", " + stM);
				case 0x5: return Op(bBit7 ? "VCMPE" : "VCMP", c, stF, stD + ", #0.0");
				case 0x7:
					// Converting between precisions flips the register kind: a double source
					// writes a single Sd, a single source a double Dd.
					return bBit7 ? Op("VCVT", c, bDouble ? ".F32.F64" : ".F64.F32", (bDouble ? stSd : D((ui >> 12) & 0xF, (ui >> 22) & 1)) + ", " + stM) : null;
				// Integers sit in single registers, so the source is always Sm; bit 7 set means
				// signed.
				case 0x8: return Op("VCVT", c, stF + (bBit7 ? ".S32" : ".U32"), stD + ", " + stSm);
				case 0xC:
				// Float to integer: bit 16 gives the sign, bit 7 clear gives VCVTR, and the result
				// lands in a single Sd.
				case 0xD: return Op(bBit7 ? "VCVT" : "VCVTR", c, ((ui & 0x10000) != 0 ? ".S32" : ".U32") + stF, stSd + ", " + stM);
				default: return null;
			}
		}

		private static string Op(string stName, string stCond, string stOperands) => Op(stName, stCond, "", stOperands);

		/// <summary>
		/// The condition sits between name and suffix, as in VADDEQ.F32, and the whole is padded to
		/// seven characters before the operands.
		/// </summary>
		private static string Op(string stName, string stCond, string stSuffix, string stOperands) =>
			stOperands.Length == 0 ? stName + stCond + stSuffix : string.Format("{0,-7} {1}", stName + stCond + stSuffix, stOperands);

		private static string S(uint ui) => (ui & 0x00100000) != 0 ? "S" : "";

		private static string R(uint uiReg)
		{
			switch (uiReg & 0xF)
			{
				case 13: return "SP";
				case 14: return "LR";
				case 15: return "PC";
				default: return "R" + (uiReg & 0xF);
			}
		}

		private static string S(uint uiVd, uint uiD) => "S" + ((uiVd << 1) | uiD);

		private static string SNext(uint uiVd, uint uiD) => "S" + (((uiVd << 1) | uiD) + 1);

		private static string D(uint uiVd, uint uiD) => "D" + ((uiD << 4) | uiVd);

		/// <summary>
		/// Values below 10 print in decimal, the rest in hex: 9 is "9", 10 is "0xA".
		/// </summary>
		private static string Hex(uint ui) => ui < 10 ? ui.ToString() : "0x" + ui.ToString("X");
	}
}
