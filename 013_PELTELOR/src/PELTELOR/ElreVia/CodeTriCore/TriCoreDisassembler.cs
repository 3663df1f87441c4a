/*
 * Decodes one TriCore word, either one 32-bit instruction or two 16-bit halves, into assembler
 * text. DisassembleInstruction picks the path by bit 0. Decode32 extracts every field it might
 * need up front, then switches on the low opcode byte and, where opcodes share that byte, on a
 * secondary field, so all cases reuse the same register and offset values. Small helpers format
 * registers, addresses and branch targets. Any case that does not decode yields "???", which the
 * caller detects by searching the text.
 */
using System.Text;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeTriCore
{
	/// <summary>
	/// Writes one instruction word of the TriCore back end as assembler text: the formats and
	/// opcodes the back end codes (RR, RC, RLC, RRR, RRPW, BO, BOL, B, BRC, BRR, SYS; a word
	/// whose bit 0 is clear holds two 16-bit instructions). Returns the bytes decoded, 0 where
	/// the word is no instruction it knows (the text then holds "???").
	/// </summary>
	internal static class TriCoreDisassembler
	{
		private static readonly string[] s_astLoadTypes = { "LD.B", "LD.BU", "LD.H", "LD.HU", "LD.W", "LD.D", "LD.A", "LD.DA" };
		private static readonly string[] s_astStoreTypes = { "ST.B", null, "ST.H", null, "ST.W", "ST.D", "ST.A", "ST.DA" };

		public static int DisassembleInstruction(uint uiInstruction, uint uiAddress, StringBuilder sb)
		{
			// The low halfword is decoded at the word's address and the high one at address + 2;
			// both go into one text joined by " ; ".
			string st = (uiInstruction & 1) != 0 ? Decode32(uiInstruction, uiAddress)
				: Decode16((ushort)uiInstruction, uiAddress) + " ; " + Decode16((ushort)(uiInstruction >> 16), uiAddress + 2);
			sb.Append(st);
			// The text is appended even when decoding fails, so the caller gets "???" together
			// with a count of 0.
			return st.Contains("???") ? 0 : 4;
		}

		private static uint Bits(uint ui, int nPos, int nLen)
		{
			return BitHelper.GetBits(ui, nPos, nLen);
		}

		private static int Signed(uint ui, int nLen)
		{
			// Shifting the field to the top and back arithmetically copies its top bit upward:
			// Signed(0x1FF, 9) is 0xFF800000 as int shifted right 23, which is -1.
			return (int)(ui << (32 - nLen)) >> (32 - nLen);
		}

		private static string D(uint n) { return "d" + n; }

		private static string A(uint n) { return "a" + n; }

		private static string E(uint n) { return "e" + n; }

		private static string Op(string stMnemonic, params string[] astOperands)
		{
			// The mnemonic is padded to ten characters and the operands are joined with bare
			// commas.
			return string.Format("{0,-10}{1}", stMnemonic, string.Join(",", astOperands));
		}

		private static string Decode32(uint ui, uint uiAddress)
		{
			// Register fields: a is bits 8..11, b bits 12..15, d bits 24..27, c bits 28..31.
			uint a = Bits(ui, 8, 4), b = Bits(ui, 12, 4), c = Bits(ui, 28, 4), d = Bits(ui, 24, 4);
			uint op2 = Bits(ui, 20, 8);
			int const9 = (int)Bits(ui, 12, 9);
			uint const16 = Bits(ui, 12, 16);
			// BOL: off16 = bits 16..21, 28..31 and 22..27; BO: off10 = bits 16..21 and 28..31.
			int off16 = Signed(Bits(ui, 16, 6) | (Bits(ui, 28, 4) << 6) | (Bits(ui, 22, 6) << 10), 16);
			int off10 = Signed(Bits(ui, 16, 6) | (Bits(ui, 28, 4) << 6), 10);
			int disp15 = Signed(Bits(ui, 16, 15), 15);
			// The 24-bit displacement takes bits 16..31 as its low part and bits 8..15 as its high
			// byte.
			int disp24 = Signed(Bits(ui, 16, 16) | (Bits(ui, 8, 8) << 16), 24);
			switch (ui & 0xFF)
			{
				case 0x01:
					switch (op2)
					{
						case 0x00: return Op("MOV.AA", A(c), A(b));
						case 0x01: return Op("ADD.A", A(c), A(a), A(b));
						case 0x02: return Op("SUB.A", A(c), A(a), A(b));
						case 0x40: return Op("EQ.A", D(c), A(a), A(b));
						case 0x41: return Op("NE.A", D(c), A(a), A(b));
						case 0x42: return Op("LT.A", D(c), A(a), A(b));
						case 0x43: return Op("GE.A", D(c), A(a), A(b));
						case 0x4C: return Op("MOV.D", D(c), A(b));
						case 0x60: return Op("ADDSC.A", A(c), A(b), D(a), "#" + Bits(ui, 16, 2));
						case 0x63: return Op("MOV.A", A(c), D(b));
					}
					break;
				case 0x0B:
					{
						string st = Name(op2, 0x00, "ADD", 0x08, "SUB", 0x10, "EQ", 0x11, "NE", 0x12, "LT", 0x13, "LT.U", 0x14, "GE", 0x15, "GE.U",
							0x18, "MIN", 0x19, "MIN.U", 0x1A, "MAX", 0x1B, "MAX.U", 0x1C, "ABS");
						if (op2 == 0x1F)
							return Op("MOV", D(c), D(b));
						if (st != null)
							return op2 == 0x1C ? Op(st, D(c), D(b)) : Op(st, D(c), D(a), D(b));
					}
					break;
				case 0x0F:
					{
						string st = Name(op2, 0x00, "SH", 0x01, "SHA", 0x08, "AND", 0x09, "NAND", 0x0A, "OR", 0x0B, "NOR", 0x0C, "XOR", 0x0D, "XNOR");
						if (st != null)
							return Op(st, D(c), D(a), D(b));
					}
					break;
				case 0x8B:
				case 0x8F:
					{
						uint op2rc = Bits(ui, 21, 7);
						string st = (ui & 0xFF) == 0x8B
							? Name(op2rc, 0x00, "ADD", 0x08, "RSUB", 0x10, "EQ", 0x11, "NE", 0x12, "LT", 0x13, "LT.U", 0x14, "GE", 0x15, "GE.U", 0x18, "MIN", 0x1A, "MAX")
							: Name(op2rc, 0x00, "SH", 0x01, "SHA", 0x08, "AND", 0x0A, "OR", 0x0B, "NOR", 0x0C, "XOR");
						// Shifts, the signed comparisons, ADD, RSUB, MIN and MAX take a signed constant.
						bool bSigned = (ui & 0xFF) == 0x8B ? op2rc != 0x13 && op2rc != 0x15 : op2rc <= 0x01;
						// A 9-bit field of 0x1FF prints as #-1 where signed and as #511 otherwise.
						if (st != null)
							return Op(st, D(c), D(a), "#" + (bSigned ? Signed((uint)const9, 9) : const9));
					}
					break;
				case 0x53:
					if (Bits(ui, 21, 7) == 0x01)
						return Op("MUL", D(c), D(a), "#" + Signed((uint)const9, 9));
					break;
				case 0x73:
					switch (Bits(ui, 16, 12))
					{
						case 0x0A: return Op("MUL", D(c), D(a), D(b));
						// Codes 0x6A and 0x68 write a 64-bit product into an e register.
						case 0x6A: return Op("MUL", E(c), D(a), D(b));
						case 0x68: return Op("MUL.U", E(c), D(a), D(b));
					}
					break;
				case 0x4B:
					// Bits 16..17 equal to 1 mark the FPU group; otherwise only the two DVINIT
					// codes are known.
					if (Bits(ui, 16, 2) == 1)
					{
						// The FPU's conversions, multiplication, division and comparison.
						string st = Name(op2, 0x00, "CMP.F", 0x04, "MUL.F", 0x05, "DIV.F", 0x10, "FTOI", 0x12, "FTOU", 0x14, "ITOF", 0x16, "UTOF");
						// Codes from 0x10 up are conversions with a single source.
						if (st != null)
							return op2 >= 0x10 ? Op(st, D(c), D(a)) : Op(st, D(c), D(a), D(b));
					}
					else if (op2 == 0x1A || op2 == 0x0A)
						return Op(op2 == 0x1A ? "DVINIT" : "DVINIT.U", E(c), D(a), D(b));
					break;
				case 0x6B:
					{
						string st = Name(Bits(ui, 20, 4), 0x02, "ADD.F", 0x03, "SUB.F", 0x0D, "DVADJ", 0x0E, "DVSTEP.U", 0x0F, "DVSTEP");
						// The .F forms take c, d and a as data registers, while DVADJ and DVSTEP
						// take e registers for the destination and first source.
						if (st != null)
							return st.EndsWith(".F") ? Op(st, D(c), D(d), D(a)) : Op(st, E(c), E(d), D(b));
					}
					break;
				case 0x2B:
					{
						string st = Name(Bits(ui, 20, 4), 0x04, "SEL", 0x05, "SELN");
						if (st != null)
							return Op(st, D(c), D(a), D(d), D(b));
					}
					break;
				case 0x37:
					{
						string st = Name(Bits(ui, 21, 2), 0, "INSERT", 2, "EXTR", 3, "EXTR.U");
						// INSERT has the extra source register b; EXTR and EXTR.U read only a.
						string stPos = "#" + Bits(ui, 23, 5), stWidth = "#" + Bits(ui, 16, 5);
						if (st == "INSERT")
							return Op(st, D(c), D(a), D(b), stPos, stWidth);
						if (st != null)
							return Op(st, D(c), D(a), stPos, stWidth);
					}
					break;
				// MOV and ADDI show their constant signed and in decimal; MOV.U, MOVH and the
				// high-half adds show it as four hex digits.
				case 0x3B: return Op("MOV", D(c), "#" + Signed(const16, 16));
				case 0xBB: return Op("MOV.U", D(c), "#0x" + const16.ToString("X4"));
				case 0x7B: return Op("MOVH", D(c), "#0x" + const16.ToString("X4"));
				case 0x91: return Op("MOVH.A", A(c), "#0x" + const16.ToString("X4"));
				case 0x1B: return Op("ADDI", D(c), D(a), "#" + Signed(const16, 16));
				case 0x9B: return Op("ADDIH", D(c), D(a), "#0x" + const16.ToString("X4"));
				case 0x11: return Op("ADDIH.A", A(c), A(a), "#0x" + const16.ToString("X4"));
				// Long-offset loads list the register first, stores the address first.
				case 0x19: return Op("LD.W", D(a), Address(b, off16));
				case 0x99: return Op("LD.A", A(a), Address(b, off16));
				case 0xD9: return Op("LEA", A(a), Address(b, off16));
				case 0x59: return Op("ST.W", Address(b, off16), D(a));
				case 0xB5: return Op("ST.A", Address(b, off16), A(a));
				case 0x79: return Op("LD.B", D(a), Address(b, off16));
				case 0x39: return Op("LD.BU", D(a), Address(b, off16));
				case 0xC9: return Op("LD.H", D(a), Address(b, off16));
				case 0xB9: return Op("LD.HU", D(a), Address(b, off16));
				case 0xE9: return Op("ST.B", Address(b, off16), D(a));
				case 0xF9: return Op("ST.H", Address(b, off16), D(a));
				case 0x09:
				case 0x89:
				case 0x49:
					{
						// Bits 4..5 of this field choose the addressing mode, bit 3 must be clear,
						// and bits 0..2 index the load and store tables.
						uint op2bo = Bits(ui, 22, 6);
						string stMode = Mode(b, op2bo >> 4, off10);
						// SWAP.W is recognised only with 0x20, the base-plus-offset mode; anything
						// else returns "???" at once.
						if ((ui & 0xFF) == 0x49)
							return op2bo == 0x20 ? Op("SWAP.W", stMode, D(a)) : "???";
						string st = (ui & 0xFF) == 0x09 ? s_astLoadTypes[op2bo & 7] : s_astStoreTypes[op2bo & 7];
						// The null store entries, mode 3 and a set bit 3 all break out to "???".
						if (st == null || (op2bo & 0x08) != 0 || stMode == null)
							break;
						// Type 6 moves an address register, type 5 an e register and every other
						// type a data register.
						string stReg = (op2bo & 7) == 6 ? A(a) : (op2bo & 7) == 5 ? E(a) : D(a);
						return (ui & 0xFF) == 0x09 ? Op(st, stReg, stMode) : Op(st, stMode, stReg);
					}
				case 0x1D: return Op("J", Target(uiAddress, disp24));
				case 0x5D: return Op("CALL", Target(uiAddress, disp24));
				case 0x2D:
					if (op2 == 0x00)
						return Op("CALLI", A(a));
					break;
				// Bit 31 chooses the zero or nonzero form, as it picks JEQ or JNE below, where b
				// is a signed 4-bit constant (0xF is -1).
				case 0xBD: return Op(Bits(ui, 31, 1) == 0 ? "JZ.A" : "JNZ.A", A(a), Target(uiAddress, disp15));
				case 0xDF: return Op(Bits(ui, 31, 1) == 0 ? "JEQ" : "JNE", D(a), "#" + Signed(b, 4), Target(uiAddress, disp15));
				case 0xAD:
					// SYSCALL shows its 9-bit constant unsigned.
					if (Bits(ui, 21, 7) == 0x04)
						return Op("SYSCALL", "#" + const9);
					break;
				case 0x0D:
					// System instructions are told apart by bits 22..27.
					switch (Bits(ui, 22, 6))
					{
						case 0x00: return "NOP";
						case 0x06: return "RET";
						case 0x08: return "SVLCX";
						case 0x09: return "RSLCX";
					}
					break;
			}
			return "???";
		}

		private static string Decode16(ushort us, uint uiAddress)
		{
			if (us == 0x0000)
				return "NOP";
			// The 4-bit displacement is unsigned and counts halfwords: 3 at 0x100 targets
			// 0x00000106.
			if ((us & 0xFF) == 0xF6)
				return Op("JNZ", D(Bits(us, 12, 4)), Target(uiAddress, (int)Bits(us, 8, 4)));
			return "???";
		}

		/// <summary>The name at the code in the list of code/name pairs; null for none.</summary>
		private static string Name(uint uiCode, params object[] aPairs)
		{
			for (int i = 0; i < aPairs.Length; i += 2)
			{
				// The codes arrive as boxed int literals, and a boxed int unboxes only as int, so
				// the cast goes through int before the comparison.
				if ((uint)(int)aPairs[i] == uiCode)
					return (string)aPairs[i + 1];
			}
			return null;
		}

		private static string Address(uint b, int nOffset)
		{
			// The offset prints signed right after the bracket, as in "[a10]-4".
			return string.Format("[{0}]{1}", A(b), nOffset);
		}

		/// <summary>The BO addressing modes: post-increment, pre-increment, base and offset.</summary>
		private static string Mode(uint b, uint uiMode, int nOffset)
		{
			switch (uiMode)
			{
				// Post-increment prints as "[aN+]" and pre-increment as "[+aN]"; mode 3 returns
				// null, which the caller turns into "???".
				case 0: return string.Format("[{0}+]{1}", A(b), nOffset);
				case 1: return string.Format("[+{0}]{1}", A(b), nOffset);
				case 2: return string.Format("[{0}]{1}", A(b), nOffset);
			}
			return null;
		}

		/// <summary>A displacement counts halfwords from the instruction.</summary>
		private static string Target(uint uiAddress, int nDisp)
		{
			// The uint addition wraps, so a negative displacement subtracts: -2 at 0x1000 gives
			// 0x00000FFC.
			return string.Format("0x{0:X8}", uiAddress + (uint)(nDisp * 2));
		}
	}
}
