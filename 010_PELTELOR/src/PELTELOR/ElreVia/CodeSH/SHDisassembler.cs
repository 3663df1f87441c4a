/*
 * Turns SuperH machine words into assembly text appended to a caller-supplied StringBuilder, and
 * reports through its bool result whether the word was recognised. DisassembleInstruction handles
 * 16-bit words: it first matches whole no-operand encodings, then dispatches on the top nibble and
 * then on further nibbles or the low byte within each group. DisassembleInstruction32 handles a
 * narrow set of 32-bit encodings: the 20-bit immediate moves of group 0, and the displacement
 * moves and bit operations of group 3. Both methods are static and keep no state, and the CPU
 * argument only enables or rejects particular encodings. On every failure path each method appends
 * "???" and returns false, so the caller always receives some text.
 */
using System;
using System.Text;

namespace PELTELOR.ElreVia.CodeSH
{
	using _3S.ElreVia.Utilities;

	/// <summary>
	/// Disassembler
	/// </summary>
	public abstract class SHDisassembler
	{
		#region Constants

		/// <summary>
		/// The constants from DIV0U through SLEEP are complete 16-bit instruction words with no
		/// operand fields. DisassembleInstruction compares the whole word against them before any
		/// nibble decoding, so these exact values never reach the group switches.
		/// </summary>
		private const ushort OC_SH_DIV0U = 0x0019;
		private const ushort OC_SH_RTS = 0x000B;
		private const ushort OC_SH_NOP = 0x0009;
		private const ushort OC_SH_CLRT = 0x0008;
		private const ushort OC_SH_CLRS = 0x0048;
		private const ushort OC_SH_CLRMAC = 0x0028;
		private const ushort OC_SH_RTE = 0x002B;
		private const ushort OC_SH_SETT = 0x0018;
		private const ushort OC_SH_SETS = 0x0058;
		private const ushort OC_SH_SLEEP = 0x001B;
		private const ushort OC_SH_NOT_R0 = 0xCA01;

		#endregion

		#region Public methods

		/// <summary>
		/// Tries to disassemble SH-2 / SH-3 / SH-4 instruction.
		/// </summary>
		/// <param name="uiInstruction">Instruction to disassemble.</param>
		/// <param name="uiInstructionAddress">Address of the instruction (needed for relative addressing).</param>
		/// <param name="sb">Text output.</param>
		/// <param name="cpu">CPU type.</param>
		/// <returns>true if a disassembly succeeded. false if the instruction can not be disassembled (the output is set to '???').</returns>
		public static bool DisassembleInstruction32(UInt32 uiInstruction, UInt32 uiInstructionAddress, StringBuilder sb, SH_CPU cpu)
		{
			// Each field is read with BitHelper using a position and a count. c selects the
			// instruction group in the switch below, and only groups 0 and 3 are decoded. The
			// other fields are read for every word, even though each one is only meaningful for
			// some of the encodings.
			byte c = (byte)BitHelper.GetBits(uiInstruction, 28, 4);
			byte d = (byte)BitHelper.GetBit(uiInstruction, 23);
			byte imm = (byte)BitHelper.GetBits(uiInstruction, 12, 8);
			byte add = (byte)BitHelper.GetBits(uiInstruction, 16, 4);
			byte dest = (byte)BitHelper.GetBits(uiInstruction, 24, 4);
			byte src = (byte)BitHelper.GetBits(uiInstruction, 20, 4);
			UInt16 elem = (UInt16)BitHelper.GetBits(uiInstruction, 0, 12);
			byte bit = (byte)BitHelper.GetBits(uiInstruction, 20, 3);

			// Any group other than 0 or 3, and any unmatched sub-case inside those groups, falls
			// through to the shared "???" result at the end of the method.
			switch (c)
			{
				case 0:
					// The 20-bit immediate moves are accepted only for the two SH-2A CPU values.
					// For every other CPU, group 0 is rejected at once.
					if (cpu == SH_CPU.SH_2A || cpu == SH_CPU.SH_2A_Ex)
					{
						// Builds a 20-bit immediate: the low 16 bits of the word, plus the nibble
						// read at position 20 placed above them by SetBits. Shifting the Int32
						// left and then arithmetically right by 12 sign-extends bit 19. For
						// example, 0x80000 becomes 0xFFF80000, and it is printed with all eight
						// hex digits.
						UInt32 a = (UInt16)uiInstruction;
						BitHelper.SetBits(ref a, 16, 4, BitHelper.GetBits(uiInstruction, 20, 4));
						Int32 val32 = (Int32)a;
						val32 <<= 12;
						val32 >>= 12;

						// The add field picks the form. 0 prints the sign-extended immediate as
						// is. 1 is MOVI20S, which prints the value shifted left by 8. Any other
						// value leaves the if chain and reaches the "???" result.
						if (add == 0)
						{
							sb.AppendFormat("MOVI20\t#0x{0:X}, R{1:D}", val32, dest);
							return true;
						}
						else if (add == 1)
						{
							sb.AppendFormat("MOVI20S\t#0x{0:X}, R{1:D}", val32 << 8, dest);
							return true;
						}
					}
					else
					{
						sb.Append("???");
						return false;
					}

					break;

				case 3:
					{
						// The 12-bit displacement is unsigned: on an unsigned value the shift pair
						// only clears the bits above bit 11, so 0x800 stays 0x800.
						UInt32 disp = (UInt32)BitHelper.GetBits(uiInstruction, 0, 12);
						disp <<= 20;
						disp >>= 20;

						// imm selects the operation. From 0x10 to 0x19 it chooses store or load
						// and the access size. Other values are only tried as bit operations in
						// the default branch.
						switch (imm)
						{
							case 0x10:
								sb.AppendFormat("MOV.B\tR{0:D}, @(0x{1:X},R{2:D})", src, disp, dest);
								return true;

							case 0x11:
								// Word accesses scale the displacement by 2, long and single-float
								// accesses by 4, and double-float accesses by 8. For example, a
								// displacement field of 0x10 is printed as 0x20 for MOV.W and 0x40
								// for MOV.L.
								sb.AppendFormat("MOV.W\tR{0:D}, @(0x{1:X},R{2:D})", src, disp << 1, dest);
								return true;

							case 0x12:
								sb.AppendFormat("MOV.L\tR{0:D}, @(0x{1:X},R{2:D})", src, disp << 2, dest);
								return true;

							case 0x13:

								// For stores, a single bit of the word picks between the
								// single-precision FR form and the double-precision DR form. The
								// bit is read at position 20 here, while the load case below reads
								// it at position 24.
								if (BitHelper.GetBit(uiInstruction, 20) != 0)
								{
									sb.AppendFormat("FMOV.S\tFR{0:D}, @(0x{1:X},R{2:D})", src, disp << 2, dest);
								}
								else
								{
									sb.AppendFormat("FMOV.D\tDR{0:D}, @(0x{1:X},R{2:D})", src, disp << 3, dest);
								}

								return true;

							case 0x14:
								sb.AppendFormat("MOV.B\t@(0x{0:X},R{1:D}), R{2:D}", disp, src, dest);
								return true;

							case 0x15:
								sb.AppendFormat("MOV.W\t@(0x{0:X},R{1:D}), R{2:D}", disp << 1, src, dest);
								return true;

							case 0x16:
								sb.AppendFormat("MOV.L\t@(0x{0:X},R{1:D}), R{2:D}", disp << 2, src, dest);
								return true;

							case 0x17:

								if (BitHelper.GetBit(uiInstruction, 24) != 0)
								{
									sb.AppendFormat("FMOV.S\t@(0x{0:X},R{1:D}), FR{2:D}", disp << 2, src, dest);
								}
								else
								{
									sb.AppendFormat("FMOV.D\t@(0x{0:X},R{1:D}), DR{2:D}", disp << 3, src, dest);
								}

								return true;

							case 0x18:
								sb.AppendFormat("MOVU.B\t@(0x{0:X},R{1:D}), R{2:D}", disp, src, dest);
								return true;

							case 0x19:
								sb.AppendFormat("MOVU.W\t@(0x{0:X},R{1:D}), R{2:D}", disp << 1, src, dest);
								return true;

							default:
								// The bit operations are decoded only when d is zero. They print
								// bit as the bit number and elem as the unscaled 12-bit
								// displacement. An imm other than 0x90, 0x91 or 0x93 ends in
								// "???".
								if (d == 0)
								{
									switch (imm)
									{
										case 0x90:
											sb.AppendFormat("BCLR.B\t#{0}, @(0x{1:X}, R{2:D})", bit, elem, dest);
											return true;

										case 0x91:
											sb.AppendFormat("BSET.B\t#{0}, @(0x{1:X}, R{2:D})", bit, elem, dest);
											return true;

										case 0x93:
											sb.AppendFormat("BLD\t#{0}, @(0x{1:X}, R{2:D})", bit, elem, dest);
											return true;
									}
								}

								break;
						}
					}

					break;

				default:
					break;
			}

			// Not supported or invalid instruction.
			sb.Append("???");
			return false;
		}

		/// <summary>
		/// Tries to disassemble SH-2 / SH-2A / SH-3 / SH-4 instruction.
		/// </summary>
		/// <param name="wInstruction">Instruction to disassemble.</param>
		/// <param name="uiInstructionAddress">Address of the instruction (needed for relative addressing).</param>
		/// <param name="sb">Text output.</param>
		/// <param name="cpu">CPU type.</param>
		/// <returns>true if a disassembly succeeded. false if the instruction can not be disassembled (the output is set to '???').</returns>
		public static bool DisassembleInstruction(ushort wInstruction, UInt32 uiInstructionAddress, StringBuilder sb, SH_CPU cpu)
		{
			// Splits the word into four nibbles. highNib picks the group, nib3 and nib2 are
			// usually the two register numbers, and nib1 or lowByte selects the operation within
			// the group. lowByte doubles as the 8-bit immediate or displacement.
			byte highNib = (byte)((wInstruction & 0xF000) >> 12);
			byte nib3 = (byte)((wInstruction & 0x0F00) >> 8);
			byte nib2 = (byte)((wInstruction & 0x00F0) >> 4);
			byte nib1 = (byte)((wInstruction & 0x000F));
			byte lowByte = (byte)((nib2 << 4) | nib1);

			// Exact-match cases return before the group dispatch. For example, 0x0009 is printed
			// as NOP instead of being decoded as a group 0 word.
			switch (wInstruction)
			{
				case OC_SH_DIV0U:
					sb.Append("DIV0U");
					return true;

				case OC_SH_RTS:
					sb.Append("RTS");
					return true;

				case OC_SH_NOP:
					sb.Append("NOP");
					return true;

				case OC_SH_CLRT:
					sb.Append("CLRT");
					return true;

				case OC_SH_CLRS:
					sb.Append("CLRS");
					return true;

				case OC_SH_CLRMAC:
					sb.Append("CLRMAC");
					return true;

				case OC_SH_RTE:
					sb.Append("RTE");
					return true;

				case OC_SH_SETT:
					sb.Append("SETT");
					return true;

				case OC_SH_SETS:
					sb.Append("SETS");
					return true;

				case OC_SH_SLEEP:
					sb.Append("SLEEP");
					return true;
			}

			// Each group case either appends text and breaks to the final return true, or appends
			// "???" and returns false.
			switch (highNib)
			{
				// Group 0 runs two separate switches one after the other. A word that matches
				// neither one is reported as "???". A word that matched both would append both
				// texts.
				case 0x0:
					// Neither switch below reports whether it matched, so the builder length is
					// saved here. It is compared afterwards to find out whether any text was
					// appended.
					int nTextLength = sb.Length;
					switch (lowByte)
					{
						case 0x02:
							sb.AppendFormat("STC\tSR, R{0:D}", nib3);
							break;

						case 0x03:
							sb.AppendFormat("BSRF\tR{0:D}", nib3);
							break;

						case 0x0A:
							sb.AppendFormat("STS\tMACH, R{0:D}", nib3);
							break;

						case 0x12:
							sb.AppendFormat("STC\tGBR, R{0:D}", nib3);
							break;

						case 0x1A:
							sb.AppendFormat("STS\tMACL, R{0:D}", nib3);
							break;

						case 0x22:
							sb.AppendFormat("STC\tVBR, R{0:D}", nib3);
							break;

						case 0x23:
							sb.AppendFormat("BRAF\tR{0:D}", nib3);
							break;

						case 0x29:
							sb.AppendFormat("MOVT\tR{0:D}", nib3);
							break;

						case 0x2A:
							sb.AppendFormat("STS\tPR, R{0:D}", nib3);
							break;

						case 0x5A:
							sb.AppendFormat("STS\tFPUL, R{0:D}", nib3);
							break;

						case 0x6A:
							sb.AppendFormat("STS\tFPSCR, R{0:D}", nib3);
							break;
					}

					// The low nibbles used by the lowByte cases above (2, 3, 9 and A) do not occur
					// among these cases, so with the current tables at most one of the two
					// switches appends text.
					switch (nib1)
					{
						case 0x4:
							sb.AppendFormat("MOV.B\tR{0:D}, @(R0, R{1:D})", nib2, nib3);
							break;

						case 0x5:
							sb.AppendFormat("MOV.W\tR{0:D}, @(R0, R{1:D})", nib2, nib3);
							break;

						case 0x6:
							sb.AppendFormat("MOV.L\tR{0:D}, @(R0, R{1:D})", nib2, nib3);
							break;

						case 0x7:
							sb.AppendFormat("MUL.L\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xC:
							sb.AppendFormat("MOV.B\t@(R0, R{0:D}), R{1:D}", nib2, nib3);
							break;

						case 0xD:
							sb.AppendFormat("MOV.W\t@(R0, R{0:D}), R{1:D}", nib2, nib3);
							break;

						case 0xE:
							sb.AppendFormat("MOV.L\t@(R0, R{0:D}), R{1:D}", nib2, nib3);
							break;

						case 0xF:
							sb.AppendFormat("MAC.L\t@R{0:D}+, @R{1:D}+", nib2, nib3);
							break;
					}

					// An unchanged length means that neither switch matched. Only this group uses
					// the length check, because its switches have no default branch.
					if (sb.Length == nTextLength)
					{
						sb.Append("???");
						return false;
					}

					break;

				case 0x1:
					// The 4-bit displacement counts in units of the long access size, so it is
					// scaled by 4 before printing.
					sb.AppendFormat("MOV.L\tR{0:D}, @(0x{1:X2}, R{2:D})", nib2, nib1 << 2, nib3);
					break;

				case 0x2:
					// Store and logic forms are printed with nib2 as the source and nib3 as the
					// destination. Low nibble 3 has no case and falls to the default.
					switch (nib1)
					{
						case 0x0:
							sb.AppendFormat("MOV.B\tR{0:D}, @R{1:D}", nib2, nib3);
							break;

						case 0x1:
							sb.AppendFormat("MOV.W\tR{0:D}, @R{1:D}", nib2, nib3);
							break;

						case 0x2:
							sb.AppendFormat("MOV.L\tR{0:D}, @R{1:D}", nib2, nib3);
							break;

						case 0x4:
							sb.AppendFormat("MOV.B\tR{0:D}, @-R{1:D}", nib2, nib3);
							break;

						case 0x5:
							sb.AppendFormat("MOV.W\tR{0:D}, @-R{1:D}", nib2, nib3);
							break;

						case 0x6:
							sb.AppendFormat("MOV.L\tR{0:D}, @-R{1:D}", nib2, nib3);
							break;

						case 0x7:
							sb.AppendFormat("DIV0S\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x8:
							sb.AppendFormat("TST\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x9:
							sb.AppendFormat("AND\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xA:
							sb.AppendFormat("XOR\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xB:
							sb.AppendFormat("OR\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xC:
							sb.AppendFormat("CMP/STR\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xD:
							sb.AppendFormat("XTRCT\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xE:
							sb.AppendFormat("MULU.W\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xF:
							sb.AppendFormat("MULS.W\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						default:
							sb.Append("???");
							return false;
					}

					break;

				case 0x3:
					// Low nibbles 1 and 9 have no case here, so those words are reported as "???".
					switch (nib1)
					{
						case 0x0:
							sb.AppendFormat("CMP/EQ\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x2:
							sb.AppendFormat("CMP/HS\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x3:
							sb.AppendFormat("CMP/GE\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x4:
							sb.AppendFormat("DIV1\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x5:
							sb.AppendFormat("DMULU.L\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x6:
							sb.AppendFormat("CMP/HI\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x7:
							sb.AppendFormat("CMP/GT\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x8:
							sb.AppendFormat("SUB\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xA:
							sb.AppendFormat("SUBC\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xB:
							sb.AppendFormat("SUBV\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xC:
							sb.AppendFormat("ADD\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xD:
							sb.AppendFormat("DMULS.L\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xE:
							sb.AppendFormat("ADDC\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xF:
							sb.AppendFormat("ADDV\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						default:
							sb.Append("???");
							return false;
					}

					break;

				case 0x4:
					// Most of this group is selected by the full low byte, with nib3 as the only
					// register. Bytes that match no case are retried on the low nibble alone in
					// the default branch.
					switch (lowByte)
					{
						case 0x00:
							sb.AppendFormat("SHLL\t@R{0:D}", nib3);
							break;

						case 0x01:
							sb.AppendFormat("SHLR\t@R{0:D}", nib3);
							break;

						case 0x02:
							sb.AppendFormat("STS.L\tMACH, @-R{0:D}", nib3);
							break;

						case 0x03:
							sb.AppendFormat("STC.L\tSR, @-R{0:D}", nib3);
							break;

						case 0x04:
							sb.AppendFormat("ROTL\t@R{0:D}", nib3);
							break;

						case 0x05:
							sb.AppendFormat("ROTR\t@R{0:D}", nib3);
							break;

						case 0x06:
							sb.AppendFormat("LDS.L\t@R{0:D}+, MACH", nib3);
							break;

						case 0x07:
							sb.AppendFormat("LDC.L\t@R{0:D}+, SR", nib3);
							break;

						case 0x08:
							sb.AppendFormat("SHLL2\t@R{0:D}", nib3);
							break;

						case 0x09:
							sb.AppendFormat("SHLR2\t@R{0:D}", nib3);
							break;

						case 0x0A:
							sb.AppendFormat("LDS\tR{0:D}, MACH", nib3);
							break;

						case 0x0B:
							sb.AppendFormat("JSR\t@R{0:D}", nib3);
							break;

						case 0x4B:

							// JSR/N is printed only for the SH-2A CPU values. For any other CPU
							// the word is rejected, not decoded as some other instruction.
							if (cpu == SH_CPU.SH_2A || cpu == SH_CPU.SH_2A_Ex)
							{
								sb.AppendFormat("JSR/N\t@R{0:D}", nib3);
							}
							else
							{
								sb.Append("???");
								return false;
							}

							break;

						case 0x0C:
							sb.AppendFormat("SHAD\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x0D:
							sb.AppendFormat("SHLD\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x0E:
							sb.AppendFormat("LDC\tR{0:D}, SR", nib3);
							break;

						case 0x10:
							sb.AppendFormat("DT\tR{0:D}", nib3);
							break;

						case 0x11:
							sb.AppendFormat("CMP/PZ\tR{0:D}", nib3);
							break;

						case 0x12:
							sb.AppendFormat("STS.L\tMACL, @-R{0:D}", nib3);
							break;

						case 0x13:
							sb.AppendFormat("STC.L\tGBR, @-R{0:D}", nib3);
							break;

						case 0x15:
							sb.AppendFormat("CMP/PL\tR{0:D}", nib3);
							break;

						case 0x16:
							sb.AppendFormat("LDS.L\t@R{0:D}+, MACL", nib3);
							break;

						case 0x17:
							sb.AppendFormat("LDC.L\t@R{0:D}+, GBR", nib3);
							break;

						case 0x18:
							sb.AppendFormat("SHLL8\t@R{0:D}", nib3);
							break;

						case 0x19:
							sb.AppendFormat("SHLR8\t@R{0:D}", nib3);
							break;

						case 0x1A:
							sb.AppendFormat("LDS\tR{0:D}, MACL", nib3);
							break;

						case 0x1B:
							sb.AppendFormat("TAS.B\t@R{0:D}", nib3);
							break;

						case 0x1E:
							sb.AppendFormat("LDC\tR{0:D}, GBR", nib3);
							break;

						case 0x20:
							sb.AppendFormat("SHAL\t@R{0:D}", nib3);
							break;

						case 0x21:
							sb.AppendFormat("SHAR\t@R{0:D}", nib3);
							break;

						case 0x22:
							sb.AppendFormat("STS.L\tPR, @-R{0:D}", nib3);
							break;

						case 0x23:
							sb.AppendFormat("STC.L\tVBR, @-R{0:D}", nib3);
							break;

						case 0x24:
							sb.AppendFormat("ROTCL\t@R{0:D}", nib3);
							break;

						case 0x25:
							sb.AppendFormat("ROTCR\t@R{0:D}", nib3);
							break;

						case 0x26:
							sb.AppendFormat("LDS.L\t@R{0:D}+, PR", nib3);
							break;

						case 0x27:
							sb.AppendFormat("LDC.L\t@R{0:D}+, VBR", nib3);
							break;

						case 0x28:
							sb.AppendFormat("SHLL16\t@R{0:D}", nib3);
							break;

						case 0x29:
							sb.AppendFormat("SHLR16\t@R{0:D}", nib3);
							break;

						case 0x2A:
							sb.AppendFormat("LDS\tR{0:D}, PR", nib3);
							break;

						case 0x2B:
							sb.AppendFormat("JMP\t@R{0:D}", nib3);
							break;

						case 0x2E:
							sb.AppendFormat("LDC\tR{0:D}, VBR", nib3);
							break;

						case 0x52:
							sb.AppendFormat("STS.L\tFPUL, @-R{0:D}", nib3);
							break;

						case 0x5A:
							sb.AppendFormat("LDS\tR{0:D}, FPUL", nib3);
							break;

						case 0x56:
							sb.AppendFormat("LDS.L\t@R{0:D}+, FPUL", nib3);
							break;

						case 0x62:
							sb.AppendFormat("STS.L\tFPSCR, @-R{0:D}", nib3);
							break;

						case 0x66:
							sb.AppendFormat("LDS.L\t@R{0:D}+, FPSCR", nib3);
							break;

						case 0x6A:
							sb.AppendFormat("LDS\tR{0:D}, FPSCR", nib3);
							break;

						case 0x80:

							if (cpu == SH_CPU.SH_2A || cpu == SH_CPU.SH_2A_Ex)
							{
								sb.AppendFormat("MULR\tR0, R{0:D}", nib3);
							}
							else
							{
								sb.Append("???");
								return false;
							}

							break;

						case 0x84:

							if (cpu == SH_CPU.SH_2A || cpu == SH_CPU.SH_2A_Ex)
							{
								sb.AppendFormat("DIVU\tR0, R{0:D}", nib3);
							}
							else
							{
								sb.Append("???");
								return false;
							}

							break;

						case 0x94:

							if (cpu == SH_CPU.SH_2A || cpu == SH_CPU.SH_2A_Ex)
							{
								sb.AppendFormat("DIVS\tR0, R{0:D}", nib3);
							}
							else
							{
								sb.Append("???");
								return false;
							}

							break;

						default:
							// This fallback catches the two-register forms whose nib2 is not zero.
							// With nib2 zero they already matched the 0x0C and 0x0D cases above,
							// so SHAD prints the same text on both paths.
							switch (nib1)
							{
								case 0xC:
									sb.AppendFormat("SHAD\tR{0:D}, R{1:D}", nib2, nib3);
									break;

								case 0xD:
									sb.AppendFormat("SHLD\t@R{0:D}, @R{1:D}", nib2, nib3);
									break;

								case 0xF:
									sb.AppendFormat("MAC.W\t@R{0:D}+, @R{1:D}+", nib2, nib3);
									break;

								default:
									sb.Append("???");
									return false;
							}

							break;
					}

					break;

				case 0x5:
					// The 4-bit displacement is scaled by 4. For example, 0x5123 prints MOV.L
					// @(0x0C, R2), R1.
					sb.AppendFormat("MOV.L\t@(0x{0:X2}, R{1:D}), R{2:D}", nib1 << 2, nib2, nib3);
					break;

				case 0x6:
					switch (nib1)
					{
						case 0x0:
							sb.AppendFormat("MOV.B\t@R{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x1:
							sb.AppendFormat("MOV.W\t@R{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x2:
							sb.AppendFormat("MOV.L\t@R{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x3:
							sb.AppendFormat("MOV\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x4:
							sb.AppendFormat("MOV.B\t@R{0:D}+, R{1:D}", nib2, nib3);
							break;

						case 0x5:
							sb.AppendFormat("MOV.W\t@R{0:D}+, R{1:D}", nib2, nib3);
							break;

						case 0x6:
							sb.AppendFormat("MOV.L\t@R{0:D}+, R{1:D}", nib2, nib3);
							break;

						case 0x7:
							sb.AppendFormat("NOT\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x8:
							sb.AppendFormat("SWAP.B\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0x9:
							sb.AppendFormat("SWAP.W\t@R{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xA:
							sb.AppendFormat("NEGC\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xB:
							sb.AppendFormat("NEG\tR{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xC:
							sb.AppendFormat("EXTU.B\t@R{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xD:
							sb.AppendFormat("EXTU.W\t@R{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xE:
							sb.AppendFormat("EXTS.B\t@R{0:D}, R{1:D}", nib2, nib3);
							break;

						case 0xF:
							sb.AppendFormat("EXTS.W\t@R{0:D}, R{1:D}", nib2, nib3);
							break;

						default:
							sb.Append("???");
							return false;
					}

					break;

				case 0x7:
					// The immediate is printed as the unsigned low byte, so 0xFF appears as 0xFF
					// and is not shown as a negative number.
					sb.AppendFormat("ADD\t#0x{0:X2}, R{1:D}", lowByte, nib3);
					break;

				case 0x8:
					// In this group nib3 selects the operation. For the byte and word moves, nib2
					// is the base register and nib1 is the displacement, which is doubled for word
					// access.
					switch (nib3)
					{
						case 0x0:
							sb.AppendFormat("MOV.B\tR0, @(0x{0:X2}, R{1:D})", nib1, nib2);
							break;

						case 0x1:
							sb.AppendFormat("MOV.W\tR0, @(0x{0:X2}, R{1:D})", nib1 << 1, nib2);
							break;

						case 0x4:
							sb.AppendFormat("MOV.B\t@(0x{0:X2}, R{1:D}), R0", nib1, nib2);
							break;

						case 0x5:
							sb.AppendFormat("MOV.W\t@(0x{0:X2}, R{1:D}), R0", nib1 << 1, nib2);
							break;

						case 0x8:
							sb.AppendFormat("CMP/EQ\t#{0:X2}, R0", lowByte);
							break;

						case 0x9:
							// The branch target is the instruction address plus 4, plus twice the
							// signed displacement. For example, at 0x1000 with 0x10 the target is
							// 0x1024, with 0xF0 it is 0x0FE4.
							uint disp1 = (uint)(uiInstructionAddress + ((sbyte)lowByte << 1) + 4);
							sb.AppendFormat("BT\t0x{0:X2}  (@{1:X8})", lowByte, disp1);
							break;

						case 0xB:
							// This uses the same target arithmetic as BT. Casting through sbyte
							// makes low bytes of 0x80 and above step backwards.
							uint disp2 = (uint)(uiInstructionAddress + ((sbyte)lowByte << 1) + 4);
							sb.AppendFormat("BF\t0x{0:X2}  (@{1:X8})", lowByte, disp2);
							break;

						case 0xD:
							// The delayed-branch forms print only the raw displacement byte,
							// without a computed target address.
							sb.AppendFormat("BT/S\t0x{0:X2}", lowByte);
							break;

						case 0xF:
							sb.AppendFormat("BF/S\t0x{0:X2}", lowByte);
							break;

						default:
							sb.Append("???");
							return false;
					}

					break;

				case 0x9:
					// The target is address plus 4 plus twice the displacement. For example, 0x1002
					// with 3 gives 0x100C.
					uint disp3 = (uint)(uiInstructionAddress + (lowByte << 1) + 4);
					sb.AppendFormat("MOV.W\t@(0x{0:X2}, PC), R{1:D}  (0x{2:X8})", lowByte, nib3, disp3);
					break;

				case 0xA:
					// The 12-bit displacement is sign-extended by hand: when bit 11 is set, all
					// higher bits are filled with ones.
					uint br1 = (uint)(wInstruction & 0x0FFF);

					if ((br1 & 0x0800) == 0x0800)
					{
						br1 |= (uint)0xFFFFF000;
					}

					// The uint arithmetic wraps, so a negative displacement subtracts. For
					// example, 0xAFFE at 0x2000 gives a displacement of 0xFFFFFFFE and a target of
					// 0x2000. The displacement is then printed as FFFFFFFE, because X3 only sets a
					// minimum width.
					uint disp4 = (uint)(uiInstructionAddress + (br1 << 1) + 4);
					sb.AppendFormat("BRA\t0x{0:X3} (@{1:X8})", br1, disp4);
					break;

				case 0xB:
					// The shift left by 4 and the ushort cast drop the top nibble, and the shift
					// right brings back the unsigned 12-bit field. For example, 0xB123 prints
					// 0x123, with no sign extension and no target address.
					ushort br2 = (ushort)(wInstruction << 4);
					br2 >>= 4;
					sb.AppendFormat("BSR\t0x{0:X3}", br2);
					break;

				case 0xC:
					// The GBR-relative moves scale lowByte by the access size: 1 for byte, 2 for
					// word and 4 for long. The logic and test forms use lowByte unscaled as an
					// immediate.
					switch (nib3)
					{
						case 0x0:
							sb.AppendFormat("MOV.B\tR0, @(0x{0:X2}, GBR)", lowByte);
							break;

						case 0x1:
							sb.AppendFormat("MOV.W\tR0, @(0x{0:X2}, GBR)", lowByte << 1);
							break;

						case 0x2:
							sb.AppendFormat("MOV.L\tR0, @(0x{0:X2}, GBR)", lowByte << 2);
							break;

						case 0x3:
							sb.AppendFormat("TRAPA\t#0x{0:X2}", lowByte);
							break;

						case 0x4:
							sb.AppendFormat("MOV.B\t@(0x{0:X2}, GBR), R0", lowByte);
							break;

						case 0x5:
							sb.AppendFormat("MOV.W\t@(0x{0:X2}, GBR), R0", lowByte << 1);
							break;

						case 0x6:
							sb.AppendFormat("MOV.L\t@(0x{0:X2}, GBR), R0", lowByte << 2);
							break;

						case 0x7:
							// The address is scaled by 4 from the instruction address plus 4 and,
							// as in the MOV.L PC-relative case below, rounded down to a multiple of 4.
							uint disp5 = (uint)(uiInstructionAddress + (lowByte << 2) + 4);
							// Clearing the two low bits rounds the address down to a multiple of
							// 4. For example, lowByte 1 at address 0x1002 gives 0x100A, which is
							// printed as 0x1008.
							disp5 &= ~3U;
							sb.AppendFormat("MOVA\t@(0x{0:X2}, PC), R0  (@{1:X8})", lowByte, disp5);
							break;

						case 0x8:
							sb.AppendFormat("TST\t0x{0:X2}, R0", lowByte);
							break;

						case 0x9:
							sb.AppendFormat("AND\t0x{0:X2}, R0", lowByte);
							break;

						case 0xA:
							sb.AppendFormat("XOR\t0x{0:X2}, R0", lowByte);
							break;

						case 0xB:
							sb.AppendFormat("OR\t0x{0:X2}, R0", lowByte);
							break;

						case 0xC:
							sb.AppendFormat("TST.B\t0x{0:X2}, @(R0, GBR)", lowByte);
							break;

						case 0xD:
							sb.AppendFormat("AND.B\t0x{0:X2}, @(R0, GBR)", lowByte);
							break;

						case 0xE:
							sb.AppendFormat("XOR.B\t0x{0:X2}, @(R0, GBR)", lowByte);
							break;

						case 0xF:
							sb.AppendFormat("OR.B\t0x{0:X2}, @(R0, GBR)", lowByte);
							break;

						default:
							sb.Append("???");
							return false;
					}

					break;

				case 0xD:
					// The calculation is the same as for MOVA. For example, lowByte 2 at 0x1002
					// gives 0x100E, which rounds down to 0x100C.
					uint disp6 = (uint)(uiInstructionAddress + (lowByte << 2) + 4);
					disp6 &= ~3U;
					sb.AppendFormat("MOV.L\t@(0x{0:X2}, PC), R{1:D} (@{2:X8})", lowByte, nib3, disp6);
					break;

				case 0xE:
					// The immediate is printed as the unsigned low byte, and nib3 is the
					// destination register.
					sb.AppendFormat("MOV\t#0x{0:X2}, R{1:D}", lowByte, nib3);
					break;

				case 0xF:
					// nib1 selects the floating-point operation. Low nibble 0xF has no case and is
					// rejected.
					switch (nib1)
					{
						case 0x0:
							sb.AppendFormat("FADD\tFR{0:D}, FR{1:D}", nib2, nib3);
							break;

						case 0x1:
							sb.AppendFormat("FSUB\tFR{0:D}, FR{1:D}", nib2, nib3);
							break;

						case 0x2:
							sb.AppendFormat("FMUL\tFR{0:D}, FR{1:D}", nib2, nib3);
							break;

						case 0x3:
							sb.AppendFormat("FDIV\tFR{0:D}, FR{1:D}", nib2, nib3);
							break;

						case 0x4:
							sb.AppendFormat("FCMP/EQ\tFR{0:D}, FR{1:D}", nib2, nib3);
							break;

						case 0x5:
							sb.AppendFormat("FCMP/GT\tFR{0:D}, FR{1:D}", nib2, nib3);
							break;

						case 0x6:
							sb.AppendFormat("FMOV.S\t@(R0, R{0:D}), FR{1:D}", nib2, nib3);
							break;

						case 0x7:
							sb.AppendFormat("FMOV.S\tFR{0:D}, @(R0, R{1:D})", nib2, nib3);
							break;

						case 0x8:
							sb.AppendFormat("FMOV.S\t@R{0:D}, FR{1:D}", nib2, nib3);
							break;

						case 0x9:
							sb.AppendFormat("FMOV.S\t@R{0:D}+, FR{1:D}", nib2, nib3);
							break;

						case 0xA:
							sb.AppendFormat("FMOV.S\tFR{0:D}, @R{1:D}", nib2, nib3);
							break;

						case 0xB:
							sb.AppendFormat("FMOV.S\tFR{0:D}, @-R{1:D}", nib2, nib3);
							break;

						case 0xC:
							sb.AppendFormat("FMOV.S\tFR{0:D}, FR{1:D}", nib2, nib3);
							break;

						case 0xD:
							// The single-register forms use nib2 as a further opcode field and
							// nib3 as the register. nib2 values 7 and 0xC to 0xF reach the
							// default.
							switch (nib2)
							{
								case 0x0:
									sb.AppendFormat("FSTS\tFPUL, FR{0:D}", nib3);
									break;

								case 0x1:
									sb.AppendFormat("FLDS\tFR{0:D}, FPUL", nib3);
									break;

								case 0x2:
									sb.AppendFormat("FLOAT\tFPUL, FR{0:D}", nib3);
									break;

								case 0x3:
									sb.AppendFormat("FTRC\tFR{0:D}, FPUL", nib3);
									break;

								case 0x4:
									sb.AppendFormat("FNEG\tFR{0:D}", nib3);
									break;

								case 0x5:
									sb.AppendFormat("FABS\tFR{0:D}", nib3);
									break;

								case 0x6:
									sb.AppendFormat("FSQRT\tFR{0:D}", nib3);
									break;

								case 0x8:
									sb.AppendFormat("FLDI0\tFR{0:D}", nib3);
									break;

								case 0x9:
									sb.AppendFormat("FLDI1\tFR{0:D}", nib3);
									break;

								case 0xA:

									// The comparison with SH_4 depends on the declared order of
									// the SH_CPU values. Any value ordered at or after SH_4
									// accepts this conversion.
									if (cpu >= SH_CPU.SH_4)
									{
										sb.AppendFormat("FCNVSD\tFPUL, FR{0:D}", nib3);
									}
									else
									{
										sb.Append("???");
										return false;
									}

									break;

								case 0xB:

									if (cpu >= SH_CPU.SH_4)
									{
										sb.AppendFormat("FCNVDS\tFR{0:D}, FPUL", nib3);
									}
									else
									{
										sb.Append("???");
										return false;
									}

									break;

								default:
									sb.Append("???");
									return false;
							}

							break;

						case 0xE:
							sb.AppendFormat("FMAC\tFR0, FR{0:D}, FR{1:D}", nib2, nib3);
							break;

						default:
							sb.Append("???");
							return false;
					}

					break;

				default:
					sb.Append("???");
					return false;
			}

			// Reached only after a group case has appended its text and left its switch through
			// break.
			return true;
		}
		#endregion
	}
}
