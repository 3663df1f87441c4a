/*
 * Turns the raw bytes of one machine instruction into a single text line holding the address, a
 * breakpoint flag, the hex bytes and the mnemonic with its operands. The public
 * DisassembleInstruction loads the bytes into a shared static MemoryStream and BinaryReader. The
 * private decoder then reads an opcode byte and dispatches either to a case in one large switch or
 * to helper decoders, which read further bytes from the same reader. Operand fields are cut out of
 * each byte with BitHelper and rendered by the Get* helpers. Because the stream, reader and
 * current address are static, calls must not overlap.
 */
using System;
using System.Linq;
using System.Text;
using _3S.ElreVia.Utilities;
using System.IO;

namespace PELTELOR.ElreVia.CodeRX
{
	public abstract class RxDisassembler
	{
		#region Types

		/// <summary>
		/// Immediate width taken from a two-bit encoding field: 1, 2 and 3 give signed 8-, 16- and
		/// 24-bit values, 0 gives a full 32-bit value; ReadImmediate consumes that many bytes.
		/// </summary>
		private enum ImmType : byte
		{
			SIMM8 = 0x01,
			SIMM16 = 0x02,
			SIMM24 = 0x03,
			IMM32 = 0x00,
		}

		/// <summary>
		/// Addressing mode taken from a two-bit field: 0 is [reg], 1 adds an 8-bit displacement
		/// byte, 2 adds a 16-bit displacement, 3 is the register itself with no memory access.
		/// </summary>
		private enum AdrMode : byte
		{
			Reg = 0x03,
			RegIndirect = 0x00,
			RegIndirectDisp8 = 0x01,
			RegIndirectDisp16 = 0x02,
		}

		#endregion

		#region Attributs

		/// <summary>
		/// Scratch buffer that holds the bytes of the instruction being decoded; Init refills it on
		/// each call.
		/// </summary>
		private static MemoryStream _ms;

		/// <summary>
		/// Reader over _ms; every decode step pulls its bytes from here, so the stream position
		/// afterwards tells how many bytes the decoder consumed.
		/// </summary>
		private static BinaryReader _br;
		
		/// <summary>
		/// Output layout: address as 8 hex digits, the two-character breakpoint flag, the byte dump
		/// left-aligned in 16 columns (room for 8 bytes), then the decoded text.
		/// </summary>
		private static readonly string s_stInstructionFormat;
		
		/// <summary>
		/// Address of the instruction being decoded, added to relative displacements to print
		/// absolute branch targets.
		/// </summary>
		private static uint _uiInstructionAddress;

		#endregion

		#region Constructor

		/// <summary>
		/// A capacity of 8 matches the 8-byte limit that DisassembleInstruction enforces before
		/// decoding.
		/// </summary>
		static RxDisassembler()
		{
			s_stInstructionFormat = "{0:X8} {1} {2,-16} : {3}";
			_uiInstructionAddress = 0;
			_ms = new MemoryStream(8);
			_br = new BinaryReader(_ms);
		}

		#endregion

		#region Methods

		#region public methods

		#region DisassembleInstruction

		/// <summary>
		/// Appends one formatted line to sb and returns true only if the decoded text contains no
		/// '?'. Decoding is skipped for inputs longer than 8 bytes. Running past the end of the
		/// bytes throws inside the reader, which is caught and shown as "???". Bytes left unread
		/// are also shown as "???", so a line counts as valid only when the decoder consumes
		/// exactly every byte it was given.
		/// </summary>
		public static bool DisassembleInstruction(byte[] instruction, uint uiInstructionAddress, bool bBreakpoint, StringBuilder sb)
		{
			string stInstruction = "???";

			// Set before decoding because the branch cases read it to compute their targets.
			_uiInstructionAddress = uiInstructionAddress;

			try
			{
				if (instruction.Length <= 8)
				{
					Init(instruction);
					stInstruction = DisassembleInstruction();

					// Rejects a decode that used fewer bytes than supplied, e.g. a two-byte NOP
					// followed by a stray byte.
					if (_ms.Position != instruction.Length) {
						stInstruction = "???";
					}
				}
			}
			catch (Exception)
			{
				stInstruction = "???";
			}

			// Two spaces keep the columns aligned when no breakpoint is set.
			string stBreakpoint = "  ";

			if (bBreakpoint)
			{
				stBreakpoint = "BP";
			}

			// Each byte becomes two hex digits, so bytes 0xFD 0x72 print as "FD72".
			string stBytes = string.Empty;

			for (int i = 0; i < instruction.Length; i += 1)
			{
				stBytes += string.Format("{0:X2}", instruction[i]);
			}

			sb.AppendFormat(s_stInstructionFormat, uiInstructionAddress, stBreakpoint, stBytes, stInstruction);

			// A '?' can come from a full "???" or from a single unknown size letter or condition
			// inside otherwise valid text; either way the line is reported as failed.
			if (stInstruction.IndexOf('?') >= 0) {
				return false; // error;
			}
			else {
				return true;
			}
		}

		#endregion

		#endregion

		#region private methods

		#region Init

		/// <summary>
		/// Truncating to zero before writing discards the previous instruction's bytes. Rewinding
		/// to 0 is required, because after Write the position sits at the end and the first read
		/// would throw.
		/// </summary>
		private static void Init(byte[] byInstruction)
		{
			_ms.SetLength(0);
			_ms.Write(byInstruction, 0, byInstruction.Length);
			_ms.Position = 0;
		}

		#endregion

		#region Read methods

		private static int ReadSByte()
		{
			return _br.ReadSByte();
		}

		private static uint ReadUInt16()
		{
			return _br.ReadUInt16();
		}

		private static int ReadInt16()
		{
			return _br.ReadInt16();
		}

		private static int ReadInt32()
		{
			return _br.ReadInt32();
		}

		private static byte ReadByte()
		{
			return _br.ReadByte();
		}

		/// <summary>
		/// Reads a little-endian 24-bit value whose top byte is sign-extended. For bytes FE FF FF,
		/// sh = 0xFFFE and the signed top byte is -1, so (-1 &lt;&lt; 16) | 0xFFFE gives -2.
		/// </summary>
		private static int ReadInt24()
		{
			ushort sh = _br.ReadUInt16();
			return (((int)_br.ReadSByte()) << 16) | sh;
		}

		private static float ReadFloat()
		{
			return _br.ReadSingle();
		}

		/// <summary>
		/// Consumes 1, 2, 3 or 4 bytes according to the ImmType and returns the value as a signed
		/// int.
		/// </summary>
		private static int ReadImmediate(ImmType it)
		{
			switch (it)
			{
				case ImmType.SIMM8: return _br.ReadSByte();
				case ImmType.SIMM16: return _br.ReadInt16();
				case ImmType.SIMM24: return ReadInt24();
				case ImmType.IMM32: return _br.ReadInt32();
				default: throw new Exception("Immediate type?");
			}
		}

		#endregion

		/// <summary>
		/// Main decoder. The first switch handles opcode bytes with fixed meanings and the prefix
		/// bytes 0x06, 0x7E, 0x7F and 0xFC–0xFF. Bytes it does not match fall through to the
		/// generic move block for opcodes whose top two bits are 11, then to a switch on the high
		/// nibble for short branches and short-form moves. Each path reads exactly the bytes its
		/// encoding needs. Anything unrecognized returns "???".
		/// </summary>
		private static string DisassembleInstruction()
		{
			byte by0 = ReadByte();
			byte by1;
			byte by2;

			int i;
			uint ui;
			byte by, by3, by4;
			string s;
			int word;
			uint unsigned;
			char c;
			byte by5;
			uint uiAdr;
			byte by6, by7;
			string reg, reg2, reg3;
			byte by8, by9;
			string reg4, sReg;
			byte byReg;


			char size;
			// Order matters here: specific opcodes such as 0xCF or 0xF0–0xFF match in this switch
			// before the generic 11xxxxxx move block below can claim them.
			switch (by0)
			{
				// Single-byte instructions return without reading further, so any extra input
				// bytes fail the position check in the caller.
				case 0: return "BRK"; //BRK
				case 2: return "RTS";	//RTS
				case 3: return "NOP"; //NOP

				case 6: return DisassembleMemex();

				case 255: return Disassemble3OpReg();

				case 0x04:
					// Branch text shows the raw displacement and then address plus displacement.
					// At 0x1000, a displacement of -2 prints the target 0x00000FFE.
					i = ReadInt24();
					return string.Format("{0,-9}{1}   (0x{2:X8})", "BRA.A", i, _uiInstructionAddress + i);
				case 0x05:
					i = ReadInt24();
					return string.Format("{0,-9}{1}   (0x{2:X8})", "BSR.A", i, _uiInstructionAddress + i);

				// 0x38	 00111000 | 16 bit (SIGNED) displacement;     // BRA.W  -> operant size: 16 bit
				// 0x39	 00111001 | 16 bit (SIGNED) displacement;     // BSR.W  -> operant size: 16 bit
				case 0x38:
					i = ReadInt16();
					return string.Format("{0,-9}{1}   (0x{2:X8})", "BRA.W", i, _uiInstructionAddress + i);
				case 0x39:
					i = ReadInt16();
					return string.Format("{0,-9}{1}   (0x{2:X8})", "BSR.W", i, _uiInstructionAddress + i);
				case 0x3A:
				// Bit 0 of the opcode is passed as a condition code, so only EQ (0) or NE (1) can
				// result.
				case 0x3B:
					by = BitHelper.GetBit(by0, 0);
					s = string.Format("B{0}.W", GetCondition(by));
					word = ReadInt16();
					return string.Format("{0,-9}{1}   (0x{2:X8})", s, word, _uiInstructionAddress + word);
				// Size comes from opcode bits 0–1: 0x3C gives B, 0x3D gives W and 0x3E gives L.
				// The base register is a 3-bit field, so it is limited to R0–R7.
				case 0x3C:
				case 0x3D:
				case 0x3E:
					c = GetSize(by0, 0);
					by3 = ReadByte();
					s = GetShortReg(by3, 4);
					// The 5-bit displacement is bit 7 of the operand byte as its high bit plus
					// bits 0–3. It is printed unscaled, unlike the FormatStore and FormatLoad
					// paths.
					unsigned = (uint)BitHelper.GetBit(by3, 7) << 4;
					unsigned |= (uint)BitHelper.GetBits(by3, 0, 4);

					by4 = ReadByte();
					// The immediate byte is sign-extended only for byte size; W and L print it as
					// 0–255.
					return string.Format("{0,-9}{1}, {2}[{3}]", "MOV." + c, (c == 'B') ? (int)(sbyte)by4 : by4, unsigned, s);
				// Prints a register range from the two nibbles of one byte, then an unsigned byte
				// count.
				case 0x3F:
					by5 = ReadByte();
					byte by6420 = by5;
					string stRegFirst = GetReg(by6420, 4);
					string ss2 = GetReg(by6420, 0);
					i = (int)ReadByte();
					return string.Format("{0,-9}#{1}, {2}-{3}", "RTSD", i, stRegFirst, ss2);
				// In each four-opcode group, the low two bits select the addressing mode for the
				// source operand, e.g. 0x4B is ADD with a register source.
				case 0x40:
				case 0x41:
				case 0x42:
				case 0x43:
					return DisassembleMemexUBorRs("SUB", GetAddressMode(by0, 0));
				case 0x44:
				case 0x45:
				case 0x46:
				case 0x47:
					return DisassembleMemexUBorRs("CMP", GetAddressMode(by0, 0));
				case 0x48:
				case 0x49:
				case 0x4A:
				case 0x4B:
					return DisassembleMemexUBorRs("ADD", GetAddressMode(by0, 0));
				case 0x4C:
				case 0x4D:
				case 0x4E:
				case 0x4F:
					return DisassembleMemexUBorRs("MUL", GetAddressMode(by0, 0));
				case 0x50:
				case 0x51:
				case 0x52:
				case 0x53:
					return DisassembleMemexUBorRs("AND", GetAddressMode(by0, 0));
				case 0x54:
				case 0x55:
				case 0x56:
				case 0x57:
					return DisassembleMemexUBorRs("OR", GetAddressMode(by0, 0));
				// Each opcode has a fixed mnemonic; the operand byte carries a 4-bit unsigned
				// immediate in its high nibble and the register in its low nibble.
				case 0x60:
					return DisassembleUImm4Rd("SUB");
				case 0x61:
					return DisassembleUImm4Rd("CMP");
				case 0x62:
					return DisassembleUImm4Rd("ADD");
				case 0x63:
					return DisassembleUImm4Rd("MUL");
				case 0x64:
					return DisassembleUImm4Rd("AND");
				case 0x65:
					return DisassembleUImm4Rd("OR");
				case 0x66:
					return DisassembleUImm4Rd("MOV.L");

				// This RTSD form carries only the byte count, unlike the 0x3F form, which also has
				// a register range.
				case 0x67:
					by6 = ReadByte();
					unsigned = by6;
					return string.Format("{0,-9}#{1}", "RTSD", unsigned);


				/* Bit Operation Opcodes
				 * 0x68 = SHLR                                                 
				 * 0x69 = SHLR                                                 
				 * 0x6A = SHAR                                                 
				 * 0x6B = SHAR
				 * 
				 * 0x6C = SHLL                                                 
				 * 0x6D = SHLL                                           
				 */

				case 0x68:
				// The opcode's bit 0 supplies the high bit of a 5-bit shift amount. For 0x69
				// followed by 0x23, the amount is (1 << 4) | 2 = 18, giving "SHLR #18,R3".
				case 0x69:
					return DisassembleImm5Rd("SHLR", by0);
				case 0x6A:
				case 0x6B:
					return DisassembleImm5Rd("SHAR", by0);
				case 0x6C:
				case 0x6D:
					return DisassembleImm5Rd("SHLL", by0);

				// The high nibble is the first register and the low nibble the last, printed as a
				// range such as R6-R12.
				case 0x6E:
					by7 = ReadByte();
					reg = GetReg(by7, 4);
					reg2 = GetReg(by7, 0);
					return string.Format("{0,-9}{1}-{2}", "PUSHM", reg, reg2);
				case 0x6F:
					by8 = ReadByte();
					reg3 = GetReg(by8, 4);
					reg4 = GetReg(by8, 0);
					return string.Format("{0,-9}{1}-{2}", "POPM", reg3, reg4);
				// The second byte decides everything. The values listed explicitly are string and
				// return instructions, with sizes taken from its low two bits. All other values
				// split into a high-nibble operation and a low-nibble register or field.
				case 0x7f:
					by9 = ReadByte();
					switch (by9)
					{
						case 0x80:
						case 0x81:
						case 0x82: return "SUNTIL." + GetSize(by9, 0);
						case 0x83: return "SCMPU";
						case 0x84:
						case 0x85:
						case 0x86: return "SWHILE." + GetSize(by9, 0);
						case 0x87: return  "SMOVU";
						case 0x88:
						case 0x89:
						case 0x8A: return  "SSTR." + GetSize(by9, 0);
						case 0x8B: return  "SMOVB";
						case 0x8C:
						case 0x8D:
						case 0x8E: return "RMPA." + GetSize(by9, 0);
						case 0x8F: return  "SMOVF";
						case 0x96: return   "WAIT";
						case 0x95: return   "RTE";
						case 0x94: return   "RTFI";
						case 0x93: return   "SATR";
						default:		/* JMP, JSR, BRA, BSR */
							{
								// High nibbles 8 and 9 never arrive here, because 0x80–0x8F match
								// above and 0x9x values other than 0x93–0x96 fall to the "???"
								// default.
								byte by4567 = (byte)BitHelper.GetBits(by9, 4, 4);
								string rs = GetReg(by9, 0);
								switch (by4567)
								{
									case 0x0: return string.Format("{0,-9}{1}", "JMP", rs);
									case 0x1: return string.Format("{0,-9}{1}", "JSR", rs);
									case 0x4: return string.Format("{0,-9}{1}", "BRA.L", rs);
									case 0x5: return string.Format("{0,-9}{1}", "BSR.L", rs);
									case 0xa: return string.Format("{0,-9}#{1}", "SETPSW", BitHelper.GetBits(by9, 0, 4));
									case 0xb: return string.Format("{0,-9}#{1}", "CLRPSW", BitHelper.GetBits(by9, 0, 4));
									case 0xc: return string.Format("{0,-9}0x{1:X1}", "PUSHC", BitHelper.GetBits(by9, 0, 4));
									case 0xe: return string.Format("{0,-9}0x{1:X1}", "POPC", BitHelper.GetBits(by9, 0, 4));
									default: return "???";
								}
							}
					}
				// The high nibble of the second byte picks the operation on the register in its
				// low nibble. High nibbles 6, 7 and 12 or more give "???".
				case 126:
					byte byR7 = ReadByte();

					by4 = (byte)BitHelper.GetBits(byR7, 4, 4);
					string sR7 = GetReg(byR7, 0);
					switch (by4)
					{
						case 0: return string.Format("{0,-9}{1}", "NOT", sR7);
						case 1: return string.Format("{0,-9}{1}", "NEG", sR7);
						case 2: return string.Format("{0,-9}{1}", "ABS", sR7);
						case 3: return string.Format("{0,-9}{1}", "SAT", sR7);
						case 4: return string.Format("{0,-9}{1}", "RORC", sR7);
						case 5: return string.Format("{0,-9}{1}", "ROLC", sR7);
						// For high nibbles 8, 9 and 10, bits 4–5 are 0, 1 and 2, so GetSize yields
						// B, W and L. For example, 0x7E 0x93 decodes as PUSH.W R3.
						case 8: case 9: case 10:
							char cSize = GetSize(byR7, 4);
							sReg = GetReg(byR7, 0);
							return string.Format("{0,-9}{1}", "PUSH." + cSize, sReg);
						case 11: return string.Format("{0,-9}{1}", "POP", sR7);
						default: return "???";
					}

				// The second byte is tested in three stages, in order. Top three bits 111 select
				// bit-manipulate-on-memory. High nibble 0xD selects store-on-condition. Anything
				// else goes to an exact-value switch that includes the memory forms of the
				// extended ALU operations.
				case 0xfc:
					{
						byte by10 = ReadByte();
						// Bits 2–4 of by10 are the bit number and bits 0–1 the addressing mode.
						// The low nibble of by11 is either 0xF, meaning BNOT, or a condition code
						// for BMcond.
						if (BitHelper.GetBits(by10, 5, 3) == (uint)7)
						{
							byte by11 = ReadByte();

							string stRegMem = GetReg(by11, 4);
							byte byBitPos = (byte)BitHelper.GetBits(by10, 2, 3);
							// Mode 3 has no branch below, so stRegDest stays "???" and the line is
							// reported as failed.
							AdrMode eAdrMode = GetAddressMode(by10, 0);
							string stRegDest = "???";

							if (eAdrMode == AdrMode.RegIndirect)
							{
								stRegDest = string.Format("[{0}].B", stRegMem);
							}
							else if (eAdrMode == AdrMode.RegIndirectDisp8)
							{
								ui = ReadByte();
								stRegDest = string.Format("{0}[{1}].B", ui, stRegMem);
							}
							else if (eAdrMode == AdrMode.RegIndirectDisp16)
							{
								ui = (uint)ReadUInt16();
								stRegDest = string.Format("{0}[{1}].B", ui, stRegMem);
							}

							if (BitHelper.GetBits(by11, 0, 4) == 0xF)
							{
								return string.Format("{0,-9}#{1}, {2}", "BNOT", byBitPos, stRegDest);
							}
							else
							{
								byte by012 = (byte)BitHelper.GetBits(by11, 0, 4);
								string ss = string.Format("BM{0}", GetCondition(by012));
								return string.Format("{0,-9}#{1}, {2}", ss, byBitPos, stRegDest);
							}
						}
						else if ((byte)(by10 >> 4) == 0x0d)
						{
							// Size comes from bits 2–3 and mode from bits 0–1 of by10. The
							// condition comes from the low nibble of the register byte and the
							// register from its high nibble.
							byReg = ReadByte();
							char cSize = GetSize(by10, 2);
							AdrMode eAdrMode = GetAddressMode(by10, 0);
							reg = GetReg(byReg, 4);
							string stCond = GetCondition((byte)BitHelper.GetBits(byReg, 0, 4));
							string stInstr = "???";
							s = "SC" + stCond + "." + cSize;
							// Mode 3 prints the bare register; the other modes print a memory
							// operand without a size suffix.
							switch (eAdrMode)
							{
								case AdrMode.Reg: stInstr = reg; break;
								case AdrMode.RegIndirect: stInstr = string.Format("[{0}]", reg); break;
								case AdrMode.RegIndirectDisp8:
									uiAdr = (uint)ReadByte();
									stInstr = string.Format("{0}[{1}]", uiAdr, reg);
									break;
								case AdrMode.RegIndirectDisp16:
									uiAdr = (uint)ReadUInt16();
									stInstr = string.Format("{0}[{1}]", uiAdr, reg);
									break;
							}
							return string.Format("{0,-9}{1}", s, stInstr);
						}
						else
						{
							// Values 0x10–0x47 reuse DisassembleMemexUBorRs, with the low two bits
							// of by10 as the addressing mode, just like the one-byte ALU opcodes
							// 0x40–0x57.
							switch (by10)
							{
								case 0x03: /* SBB */
									byte by1214 = ReadByte();
									return string.Format("{0,-9}{1}, {2}", "SBB", GetReg(by1214, 4), GetReg(by1214, 0));
								case 0x07:	/* NEG */
									byte bySrcDst4 = ReadByte();
									string stSrcDst4 = GetReg(bySrcDst4, 4);
									string stSrcDst0 = GetReg(bySrcDst4, 0);
									return string.Format("{0,-9}{1}, {2}", "NEG", stSrcDst4, stSrcDst0);
								case 0x0B:	/* ADC */
									byte by16 = ReadByte();
									return string.Format("{0,-9}{1}, {2}", "ADC", GetReg(by16, 4), GetReg(by16, 0));
								case 0x0F:	/* ABS */
									byte by17 = ReadByte();
									return string.Format("{0,-9}{1}, {2}", "ABS", GetReg(by17, 4), GetReg(by17, 0));
								case 0x3B:	/* NOT */
									byte by18 = ReadByte();
									return string.Format("{0,-9}{1}, {2}", "NOT", GetReg(by18, 4), GetReg(by18, 0));
								case 0x10:
								case 0x11:
								case 0x12:
								case 0x13: 
									return DisassembleMemexUBorRs("MAX", GetAddressMode(by10, 0));
								case 0x14:
								case 0x15:
								case 0x16:
								case 0x17:
									return DisassembleMemexUBorRs("MIN", GetAddressMode(by10, 0));
								case 0x18:
								case 0x19:
								case 0x1A:
								case 0x1B:
									return DisassembleMemexUBorRs("EMUL", GetAddressMode(by10, 0));
								case 0x1C:
								case 0x1D:
								case 0x1E:
								case 0x1F:
									return DisassembleMemexUBorRs("EMULU", GetAddressMode(by10, 0));
								case 0x20:
								case 0x21:
								case 0x22:
								case 0x23:
									return DisassembleMemexUBorRs("DIV", GetAddressMode(by10, 0));
								case 0x24:
								case 0x25:
								case 0x26:
								case 0x27:
									return DisassembleMemexUBorRs("DIVU", GetAddressMode(by10, 0));
								case 0x30:
								case 0x31:
								case 0x32:
								case 0x33:
									return DisassembleMemexUBorRs("TST", GetAddressMode(by10, 0));
								case 0x34:
								case 0x35:
								case 0x36:
								case 0x37:
									return DisassembleMemexUBorRs("XOR", GetAddressMode(by10, 0));
								case 0x40:
								case 0x41:
								case 0x42:
								case 0x43:
									return DisassembleMemexUBorRs("XCHG", GetAddressMode(by10, 0));
								case 0x44:
								case 0x45:
								case 0x46:
								case 0x47:
									return DisassembleMemexUBorRs("ITOF", GetAddressMode(by10, 0));

								case 0x60:
								case 0x61:
								case 0x62:
								case 0x63:
								case 0x64:
								case 0x65:
								case 0x66:
								case 0x67:
								case 0x68:
								case 0x69:
								case 0x6A:
								case 0x6B:
									string ss = "???";
									// Bits 2–3 of by10 select the operation: 0 is BSET, 1 is BCLR,
									// 2 is BTST. Value 3 cannot occur in 0x60–0x6B, because
									// 0x6C–0x6F are handled separately as BNOT.
									byte by11 = (byte)BitHelper.GetBits(by10, 2, 2);
									if (by11 == 1)
										ss = "BCLR";
									else if (by11 == 0)
										ss = "BSET";
									else if (by11 == 2)
										ss = "BTST";
									// The register in the low nibble supplies the bit number; the
									// high nibble is the target register or memory base.
									AdrMode eAdrMode = GetAddressMode(by10, 0);

									/* read addressing mode */

									byte by19 = ReadByte();
									reg2 = GetReg(by19, 0);
									reg = GetReg(by19, 4);

									sReg = "???";
									switch (eAdrMode)
									{
										case AdrMode.Reg: sReg = reg; break;
										case AdrMode.RegIndirect: sReg = string.Format("[{0}].B", reg); break;
										case AdrMode.RegIndirectDisp8:
											ui = ReadByte();
											sReg = string.Format("{0}[{1}].B", ui, reg);
											break;
										case AdrMode.RegIndirectDisp16:
											ui = (uint)ReadUInt16();
											sReg = string.Format("{0}[{1}].B", ui, reg);
											break;
									}
									return string.Format("{0,-9}{1}, {2}", ss, reg2, sReg);

								case 0x6C:
								case 0x6D:
								case 0x6E:
								case 0x6F:
									// Same operand layout as the BSET, BCLR and BTST group above,
									// with the mnemonic fixed to BNOT.
									eAdrMode = GetAddressMode(by10, 0);

									/* read addressing mode */
									by19 = ReadByte();
									reg2 = GetReg(by19, 0);
									reg = GetReg(by19, 4);

									sReg = "???";
									switch (eAdrMode)
									{
										case AdrMode.Reg: sReg = reg; break;
										case AdrMode.RegIndirect: sReg = string.Format("[{0}].B", reg); break;
										case AdrMode.RegIndirectDisp8:
											ui = ReadByte();
											sReg = string.Format("{0}[{1}].B", ui, reg);
											break;
										case AdrMode.RegIndirectDisp16:
											ui = (uint)ReadUInt16();
											sReg = string.Format("{0}[{1}].B", ui, reg);
											break;
									}
									return string.Format("{0,-9}{1}, {2}", "BNOT", reg2, sReg);

								case 0x80:
								case 0x81:
								case 0x82:
								case 0x83:
								case 0x84:
								case 0x85:
								case 0x86:
								case 0x87:
								case 0x88:
								case 0x89:
								case 0x8A:
								case 0x8B:
								case 0x8C:
								case 0x8D:
								case 0x8E:
								case 0x8F:
								case 0x90:
								case 0x91:
								case 0x92:
								case 0x93:
								case 0x94:
								case 0x95:
								case 0x96:
								case 0x97:
								case 0x98:
								case 0x99:
								case 0x9A:
								case 0x9B:
									ss = "???";
									// The high nibble of by10 is 8 or 9 and bits 2–3 pick the
									// float operation. 0x9C–0x9F are not listed, so the by11 value
									// 3 under nibble 9 never reaches this code.
									by4 = (byte)BitHelper.GetBits(by10, 4, 4);
									by11 = (byte)BitHelper.GetBits(by10, 2, 2);
									if (by4 == 8)
									{
										switch (by11)
										{
											case 0: ss = "FSUB"; break;
											case 1: ss = "FCMP"; break;
											case 2: ss = "FADD"; break;
											case 3: ss = "FMUL"; break;
										}
									}
									else if (by4 == 9)
									{
										switch (by11)
										{
											case 0: ss = "FDIV"; break;
											case 1: ss = "FTOI"; break;
											case 2: ss = "ROUND"; break;
										}
									}
									// Memory operands here always carry the .L suffix, since these
									// float operations work on 32-bit values.
									eAdrMode = GetAddressMode(by10, 0);

									/* read addressing mode */

									by19 = ReadByte();
									reg = GetReg(by19, 4);
									reg2 = GetReg(by19, 0);

									sReg = "???";
									switch (eAdrMode)
									{
										case AdrMode.Reg: sReg = reg; break;
										case AdrMode.RegIndirect: sReg = string.Format("[{0}].L", reg); break;
										case AdrMode.RegIndirectDisp8:
											ui = ReadByte();
											sReg = string.Format("{0}[{1}].L", ui, reg);
											break;
										case AdrMode.RegIndirectDisp16:
											ui = (uint)ReadUInt16();
											sReg = string.Format("{0}[{1}].L", ui, reg);
											break;
									}
									// The memory or register source comes first and the register
									// from the low nibble second.
									return string.Format("{0,-9}{1}, {2}", ss, sReg, reg2);
								default: return "???";
							}
						}

					}

				// Two bytes are read at once for every 0xFD form. Their high and low nibbles hold
				// registers, and immediates or a float follow only in the cases that read more
				// bytes.
				case 0xfd:
					{
						byte by20 = ReadByte();
						byte by21 = ReadByte();
						// High nibble 2 covers MOV with post-increment or pre-decrement. High
						// nibble 3 covers the MOVU variant, where bit 0 gives B or W and bit 1
						// must be set.
						by3 = (byte)(by20 >> 4);
						if ( by3 == 0x02 || by3 == 0x03)
						{
							bool b = ( by3 == 0x02 );
							char cz = '?';
							if (b)
							{
								cz = GetSize(by20, 0);
							}
							else
							{
								cz = 'B';
								if (BitHelper.GetBit(by20, 0) == 1)
									cz = 'W';
							}
							string cf2 = GetReg(by21, 0);
							string cf5 = GetReg(by21, 4);
							string s4 = "";
							if (!b)
							{
								s4 = "U";
								if (BitHelper.GetBit(by20, 1) != 1)
									return "???";
							}

							// Bits 2–3 pick the form: 0 and 1 store to [Rn+] and [-Rn], 2 and 3
							// load from them. The store forms exist only for MOV, so MOVU with 0
							// or 1 falls to "???".
							byte by023 = (byte)BitHelper.GetBits(by20, 2, 2);
							switch (by023)
							{
								case 0: if (b)
									{
										return string.Format("{0,-9}{1}, [{2}+]", "MOV." + cz, cf2, cf5);
									}
									break;
								case 1: if (b)
									{
										return string.Format("{0,-9}{1}, [-{2}]", "MOV." + cz, cf2, cf5);
									}
									break;
								case 2:
									return string.Format("{0,-9}[{1}+], {2}", "MOV" + s4 + "." + cz, cf5, cf2);
								case 3:
									return string.Format("{0,-9}[-{1}], {2}", "MOV" + s4 + "." + cz, cf5, cf2);
							}
							return "???";
						}

						// These range checks run before the exact switch on by20, so values
						// 0x80–0xFF never reach that switch.
						by4 = (byte)BitHelper.GetBits(by20, 5, 3);
						// The 5-bit bit number is by20 bits 0–4. The high nibble of by21 is 0xF
						// for BNOT or else a condition code for BMcond.
						if (by4 == 7)   /* Logic imm */
						{
							byte byImm = (byte)BitHelper.GetBits(by20, 0, 5);
							string stReg = GetReg(by21, 0);

							if (BitHelper.GetBits(by21, 4, 4) == 0xF)
							{
								return string.Format("{0,-9}#{1}, {2}", "BNOT", byImm, stReg);
							}
							else
							{
								by5 = (byte)BitHelper.GetBits(by21, 4, 4);
								string ss = "BM" + GetCondition(by5);
								return string.Format("{0,-9}#{1}, {2}", ss, byImm, stReg);
							}
						}
						else if (by4 == 4 || by4 == 5 || by4 == 6) /* Shifts Imm */
						{
							// The shift amount is by20 bits 0–4, e.g. 0xAB gives bits 5–7 = 5
							// (SHAR) and an amount of 11. The low nibble of by21 is printed last
							// and the high nibble before it.
							byte byImm = (byte)BitHelper.GetBits(by20, 0, 5);
							string ss = GetReg(by21, 0);
							string stSrcReg = GetReg(by21, 4);
							string instr = "???";
							if (by4 == 4) instr = "SHLR";
							else if (by4 == 5) instr = "SHAR";
							else if (by4 == 6) instr = "SHLL";
							return string.Format("{0,-9}#{1}, {2}, {3}", instr, byImm, stSrcReg, ss);
						}

						// The remaining cases each match one exact by20 value. Most print the two
						// nibbles of by21 as source and destination registers.
						switch (by20)
						{
							case 0: reg = GetReg(by21, 4); reg2 = GetReg(by21, 0); return string.Format("{0,-9}{1}, {2}", "MULHI", reg, reg2);
							case 1: reg = GetReg(by21, 4); reg2 = GetReg(by21, 0); return string.Format("{0,-9}{1}, {2}", "MULLO", reg, reg2);
							case 4: reg = GetReg(by21, 4); reg2 = GetReg(by21, 0); return string.Format("{0,-9}{1}, {2}", "MACHI", reg, reg2);
							case 5: reg = GetReg(by21, 4); reg2 = GetReg(by21, 0); return string.Format("{0,-9}{1}, {2}", "MACLO", reg, reg2);
							
							// The high nibble of by21 chooses MVTACHI (0) or MVTACLO (1); any
							// other value fails.
							case 23:
							/* check high bit */
								by3 = (byte)(by21 >> 4);
								if (by3 == 0)
								{
									string ss = GetReg(by21, 0);
									return string.Format("{0,-9}{1}", "MVTACHI", ss);
								}
								else if (by3 == 1)
								{
									string ss = GetReg(by21, 0);
									return string.Format("{0,-9}{1}", "MVTACLO", ss);
								}
								else
								return "???";
							// Only by21 values 0x00 and 0x10 are accepted, and the printed operand
							// is bit 4 of by21, so the output is 0 or 1.
							case 24:
								if (by21 == 0x10 || by21 == 0)
								{
									return string.Format("{0,-9}{1}", "RACW", BitHelper.GetBit(by21, 4));
								}
								return "???";
							// The high nibble selects MVFACHI (0) or MVFACMI (2); the mnemonics
							// printed start with MVF.
							case 31: /* MFACHI, MFACMI */
							/* check high bit */
								by3 = (byte)(by21 >> 4);
								if (by3 == 0)
								{
									string ss = GetReg(by21, 0);
									return string.Format("{0,-9}{1}", "MVFACHI", ss);
								}
								else if (by3 == 2)
								{
									string ss = GetReg(by21, 0);
									return string.Format("{0,-9}{1}", "MVFACMI", ss);
								}
								else
								return "???";

							case 96: reg = GetReg(by21, 4); reg2 = GetReg(by21, 0); return string.Format("{0,-9}{1}, {2}", "SHLR", reg, reg2);
							case 97: reg = GetReg(by21, 4); reg2 = GetReg(by21, 0); return string.Format("{0,-9}{1}, {2}", "SHAR", reg, reg2);
							case 98: reg = GetReg(by21, 4); reg2 = GetReg(by21, 0); return string.Format("{0,-9}{1}, {2}", "SHLL", reg, reg2);
							case 100: reg = GetReg(by21, 4); reg2 = GetReg(by21, 0); return string.Format("{0,-9}{1}, {2}", "ROTR", reg, reg2);
							case 101: reg = GetReg(by21, 4); reg2 = GetReg(by21, 0); return string.Format("{0,-9}{1}, {2}", "REVW", reg, reg2);
							case 102: reg = GetReg(by21, 4); reg2 = GetReg(by21, 0); return string.Format("{0,-9}{1}, {2}", "ROTL", reg, reg2);
							case 103: reg = GetReg(by21, 4); reg2 = GetReg(by21, 0); return string.Format("{0,-9}{1}, {2}", "REVL", reg, reg2);
							// The control register is printed as a hex number from the low nibble
							// of by21, not by name.
							case 104: /* MVTC */
								reg2 = GetReg(by21, 4);
								by6 = (byte)BitHelper.GetBits(by21, 0, 4);
								return string.Format("{0,-9}{1}, 0x{2:X2}", "MVTC", reg2, by6);
							case 106: /* MVFC */
								reg = GetReg(by21, 0);
								by7 = (byte)BitHelper.GetBits(by21, 4, 4);
								return string.Format("{0,-9}0x{1:X2}, {2}", "MVFC", by7, reg);

							// The pair of opcodes supplies by20 bit 0 as the high bit of a 5-bit
							// rotate count. For example, 0x6D with by21 0x43 gives 16 + 4 = 20.
							case 108:
							case 109: /* ROTR */
								unsigned = (uint)BitHelper.GetBit(by20, 0) << 4;
								unsigned |= (uint)BitHelper.GetBits(by21, 4, 4);
								reg = GetReg(by21, 0);
								return string.Format("{0,-9}#{1}, {2}", "ROTR", unsigned, reg);
							case 110:
							case 111: /* ROTL */
								unsigned = (uint)BitHelper.GetBit(by20, 0) << 4;
								unsigned |= (uint)BitHelper.GetBits(by21, 4, 4);
								reg = GetReg(by21, 0);
								return string.Format("{0,-9}#{1}, {2}", "ROTL", unsigned, reg);
							case 0x72:

								// The high nibble chooses the float operation. A 4-byte
								// single-precision immediate follows, so this form takes 7 bytes
								// in total.
								by3 = (byte)(by21 >> 4);
								s = GetReg(by21, 0);
								float fl = ReadFloat();
								string destreg3 = "???";
								switch (by3)
								{
									case 0: destreg3 = "FSUB"; break;
									case 1: destreg3 = "FCMP"; break;
									case 2: destreg3 = "FADD"; break;
									case 3: destreg3 = "FMUL"; break;
									case 4: destreg3 = "FDIV"; break;
								}
								return string.Format("{0,-9}#{1}, {2}", destreg3, fl, s);
								/* word imm */
							case 112:
							case 116:
							case 120:
							case 124:
								// The immediate width comes from bits 2–3 of by20: 0x70 gives
								// IMM32, 0x74 SIMM8, 0x78 SIMM16 and 0x7C SIMM24. The immediate is
								// read before the operation is chosen from the high nibble of
								// by21.
								word = ReadImmediate(GetImmediateType(by20, 2));
								by3 = (byte)(by21 >> 4);
								reg = GetReg(by21, 0);
								string stOp = "???";
								switch (by3)
								{
									case 2: stOp = "ADC"; break;
									case 4: stOp = "MAX"; break;
									case 5: stOp = "MIN"; break;
									case 6: stOp = "EMUL"; break;
									case 7: stOp = "EMULU"; break;
									case 8: stOp = "DIV"; break;
									case 9: stOp = "DIVU"; break;
									case 0xC: stOp = "TST"; break;
									case 0xD: stOp = "XOR"; break;
									case 0xE: stOp = "STZ";  break;
									case 0xF: stOp = "STNZ"; break;
								}
								return string.Format("{0,-9}#{1}, {2}", stOp, word, reg);
							/* dword imm */
							case 115:
							case 119:
							case 123:
							case 127:
								// Only a zero high nibble is accepted. The 32-bit-formatted
								// immediate is read with the width given by by20 bits 2–3, and the
								// control register number is printed from the low nibble.
								byte byHigh4 = (byte)(by21 >> 4);
								if (byHigh4 == 0)
								{
									word = ReadImmediate(GetImmediateType(by20, 2));
									byte byDest = (byte)BitHelper.GetBits(by21, 0, 4);
									return string.Format("{0,-9}#0x{1:X8}, 0x{2:X2}", "MVTC", word, byDest);
								}
								return "???";
							default:
								return "???";
						}

					}
				// Three-operand ADD: the low two bits of the opcode give the immediate width (0x70
				// is IMM32, 0x71 is SIMM8), and the registers come from the high and low nibbles
				// of the next byte.
				case 112: /* reg - imm */
				case 113:
				case 114:
				case 115:
					byte by21131 = ReadByte();
					reg = GetReg(by21131, 4);
					reg2 = GetReg(by21131, 0);
					// The immediate bytes follow the register byte, so they are read only after
					// it.
					int imm = ReadImmediate(GetImmediateType(by0, 0));
					return string.Format("{0,-9}#{1}, {2}, {3}", "ADD", imm, reg, reg2);

				// Opcode 0x75 has three special second-byte patterns, tested first. If the MVTIPL
				// check fails after reading its extra byte, decoding continues with that byte
				// already consumed.
				case 116:
				case 117:
				case 118:
				case 119:
					byte by22 = ReadByte();
					string dest = "???";
					by3 = (byte)BitHelper.GetBits(by22, 4, 4);
					ImmType it = GetImmediateType(by0, 0);
					byte by2342;
					// The interrupt priority level is the low nibble of the third byte.
					if (by0 == 117 && by22 == 0x70)
					{
						by4 = ReadByte();
						if ((byte)(by4 >> 4) == 0)
						{
							by6 = (byte)(BitHelper.GetBits(by4, 0, 4));
							return string.Format("{0,-9}0x{1:X2}", "MVTIPL", by6);
						}
					}
					// The vector number is an unsigned byte printed in decimal.
					if (by0 == 117 && by22 == 0x60)
					{
						by2 = ReadByte();
						return string.Format("{0,-9}#{1}, {2}", "INT", by2);
					}

					// This checks high nibble 4 only for 0x75; the other opcodes in this group
					// with that nibble reach the switch below and fail.
					if (by0 == 117 && BitHelper.GetBits(by22, 4, 4) == 0x4)
					{
						unsigned = (uint)ReadByte();
						dest = GetReg(by22, 0);
						return string.Format("{0,-9}#{1}, {2}", "MOV.L", unsigned, dest);
					}

					/* get target register right away */
					dest = GetReg(by22, 0);
					// High nibbles 0–3 read an immediate whose width comes from the opcode's low
					// two bits. High nibble 5 reads a single unsigned byte for CMP, whatever the
					// width bits say.
					switch (by3)
					{
						/* word, long */
						case 0: imm = ReadImmediate(it); return string.Format("{0,-9}#{1}, {2}", "CMP", imm, dest);
						case 1: imm = ReadImmediate(it); return string.Format("{0,-9}#{1}, {2}", "MUL", imm, dest);
						case 2: imm = ReadImmediate(it); return string.Format("{0,-9}#{1}, {2}", "AND", imm, dest);
						case 3: imm = ReadImmediate(it); return string.Format("{0,-9}#{1}, {2}", "OR", imm, dest);
						/* only byte */
						case 5: by2342 = ReadByte(); return string.Format("{0,-9}#{1}, {2}", "CMP", by2342, dest);
						default: return "???";
					}
				// The bit number is 5 bits: opcode bit 0 on top of the high nibble of the next
				// byte. 0x79 0x32 yields 16 + 3 = 19, printed as "BSET #19, R2".
				case 120: /* BSET #imm3, rd */
				case 121: /* BSET #imm3, rd */
				case 122: /* BCLR #imm3, rd */
				case 123: /* BCLR #imm3, rd */
				case 124: /* BTST #imm3, rd */
				case 125: /* BTST #imm3, rd */
					string mode = "???";
					if (by0 == 124 || by0 == 125)
					{
						mode = "BTST";
					}
					else if (by0 == 122 || by0 == 123)
					{
						mode = "BCLR";
					}
					else if (by0 == 120 || by0 == 121)
					{
						mode = "BSET";
					}

					byte by23 = ReadByte();
					string destreg = GetReg(by23, 0);
					unsigned = (uint)BitHelper.GetBit(by0, 0);
					unsigned = (unsigned << 4) | (uint)BitHelper.GetBits(by23, 4, 4);

					return string.Format("{0,-9}#{1}, {2}", mode, unsigned, destreg);

				// These three opcodes are caught here before the generic 11xxxxxx block, whose
				// load branch would otherwise treat them as register mode and fail.
				case 0xcf:	/* MOV.B  src, dest */
				case 0xdf:	/* MOV.W  src, dest */
				case 0xef:	/* MOV.L  src, dest */
					byte by23133 = ReadByte();
					reg = GetReg(by23133, 4);
					reg2 = GetReg(by23133, 0);
					// Opcode bits 4–5 give the size: 0xCF gives 0 (B), 0xDF gives 1 (W) and 0xEF
					// gives 2 (L).
					size = GetSize(by0, 4);
					s = "MOV." + size;
					return string.Format("{0,-9}{1}, {2}", s, reg, reg2);
				// The low two bits of the opcode give the mode. Mode 3 has no case, so sReg stays
				// "???".
				case 0xf0: /* MOV */
				case 0xf1:
				case 0xf2:
				case 0xf3:
					AdrMode addrMode = GetAddressMode(by0, 0);
					byte by25131 = ReadByte();
					reg = GetReg(by25131, 4);
					// The bit number is only 3 bits (0–7), since bit 3 of the same byte chooses
					// BCLR or BSET.
					byte by264 = (byte)BitHelper.GetBits(by25131, 0, 3);
					sReg = "???";
					switch (addrMode)
					{
						case AdrMode.RegIndirect:
							sReg = string.Format("[{0}].B", reg);
							break;
						case AdrMode.RegIndirectDisp8:
							uint ui8 = ReadByte();
							sReg = string.Format("{0}[{1}].B", ui8, reg);
							break;
						case AdrMode.RegIndirectDisp16:
							uint ui16 = (uint)ReadUInt16();
							sReg = string.Format("{0}[{1}].B", ui16, reg);
							break;
					}
					string bitOp = "???";
					if (BitHelper.GetBit(by25131, 3) == 1)
						bitOp = "BCLR";
					else
						bitOp = "BSET";
					return string.Format("{0,-9}#{1}, {2}", bitOp, by264, sReg);
				// One opcode range carries two instructions: bit 3 of the operand byte clear means
				// BTST with a 3-bit bit number. Set means PUSH, but only when bits 2–3 equal 2;
				// the size then comes from bits 0–1.
				case 0xf4: /* BTST #imm, dsp16[rs].B | Rs */
				case 0xf5:
				case 0xf6:
				case 0xf7:
					AdrMode edest = GetAddressMode(by0, 0);
					byte by2512 = ReadByte();
					reg = GetReg(by2512, 4);
					s = "???";
					switch (edest)
					{
						case AdrMode.RegIndirect:
							s = string.Format("[{0}]", reg);
							break;
						case AdrMode.RegIndirectDisp8:
							uint ui8 = ReadByte();
							s = string.Format("{0}[{1}]", ui8, reg);
							break;
						case AdrMode.RegIndirectDisp16:
							uint ui16 = (uint)ReadUInt16();
							s = string.Format("{0}[{1}]", ui16, reg);
							break;
					}
					// The memory operand is built before the operation is known, so a displacement
					// may be consumed even when the line ends as "???".
					if (BitHelper.GetBit(by2512, 3) == 0)
					{
						byte drain = (byte)BitHelper.GetBits(by2512, 0, 3);
						return string.Format("{0,-9}#{1}, {2}.B", "BTST", drain, s);
					}
					else /* 1 for push */
					{
						if (BitHelper.GetBits(by2512, 2, 2) == 2)
						{
							size = GetSize(by2512, 0);
							return string.Format("{0,-9}{1}", "PUSH." + size, s);
						}
					}
					return "???";

				// The addressing mode comes from the opcode's low two bits. Base register,
				// immediate width and size all come from the next byte. Any displacement is read
				// before the immediate because it comes first in the byte stream.
				case 0xf8: /* MOV.B #imm, rs[dsp16] */
				case 0xf9: /* MOV.W #imm, rs[dsp16] */
				case 0xfa: /* MOV.L #imm, rs[dsp16] */
					byte by2613 = ReadByte();
					reg = GetReg(by2613, 4);
					ImmType imtype = GetImmediateType(by2613, 2);
					char cs = GetSize(by2613, 0);
					AdrMode adm = GetAddressMode(by0, 0);
					sReg = "???";
					switch (adm)
					{
						case AdrMode.RegIndirect:
							 sReg = string.Format("[{0}].{1}", reg, cs);
							break;
						case AdrMode.RegIndirectDisp8:
							uint ui8 = ReadByte();
							 sReg = string.Format("{0}[{1}].{2}", ui8, reg, cs);
							break;
						case AdrMode.RegIndirectDisp16:
							uint ui16 = (uint)ReadUInt16();
							 sReg = string.Format("{0}[{1}].{2}", ui16, reg, cs);
							break;
					}
					// ReadImmediate runs inside the argument list, after the displacement bytes
					// have already been consumed.
					return string.Format("{0,-9}#{1}, {2}", "MOV."+cs, ReadImmediate(imtype), sReg);
				// The register is the high nibble and the immediate width is bits 2–3 of the same
				// byte.
				case 0xfb: /* MOV.L #imm, rd */
					byte by2814 = ReadByte();
					reg2 = GetReg(by2814, 4);
					ImmType immtype = GetImmediateType(by2814, 2);
					return string.Format("{0,-9}#{1}, {2}", "MOV.L", ReadImmediate(immtype), reg2);

				// Indexed forms [Rb,Ri]: bits 5–7 equal to 6 mean MOVU with bit 4 giving B or W.
				// Otherwise bits 6–7 equal to 1 mean a load and 0 mean a store, with size from
				// bits 4–5.
				case 0xfe: /* MOVU, MOV reg dest */
					byte by29 = ReadByte();
					char cz2;
					string r1, r2, s6, s7;
					if (BitHelper.GetBits(by29, 5, 3) == 6)
					{
						cz2 = 'B';
						if (BitHelper.GetBit(by29, 4) == 1)
						{
							cz2 = 'W';
						}
						s6 = GetReg(by29, 0);
						byte by31 = ReadByte();
						s7 = GetReg(by31, 4);
						string sd = GetReg(by31, 0);
						return string.Format("{0,-9}[{1},{2}], {3}", "MOVU." + cz2, s6, s7, sd);
					}
					else if (BitHelper.GetBits(by29, 6, 2) == 1)
					{
						// The base register is the low nibble of the first byte. The second byte
						// holds the index register in its high nibble and the destination in its
						// low nibble.
						char cz3 = GetSize(by29, 4);
						string s543 = GetReg(by29, 0);
						byte byr2 = ReadByte();
						r1 = GetReg(byr2, 4);
						r2 = GetReg(byr2, 0);
						return string.Format("{0,-9}[{1},{2}], {3}", "MOV." + cz3, s543, r1, r2);
					}
					else if (BitHelper.GetBits(by29, 6, 2) == 0)
					{
						char cz3 = GetSize(by29, 4);
						string s543 = GetReg(by29, 0);
						byte byr2 = ReadByte();
						r1 = GetReg(byr2, 4);
						r2 = GetReg(byr2, 0);
						// For the store, the value register is the low nibble of the second byte
						// and is printed first.
						return string.Format("{0,-9}{1}, [{2},{3}]", "MOV." + cz3, r2, s543, r1);
					}
					return "???";
			}

			byte by30;

			// This generic block covers the remaining opcodes 0xC0–0xEF. Bits 2–3 are the
			// destination mode and bits 0–1 the source mode; mode 3 means a register on that side.
			if (BitHelper.GetBits(by0, 6, 2) == 3)
			{
				byte sizeiom = (byte)BitHelper.GetBits(by0, 2, 2);
				byte connam = (byte)BitHelper.GetBits(by0, 0, 2);

				// The destination is a register, so this is a load using the source mode. Its
				// displacement is scaled by the size in FormatLoad.
				if (sizeiom == 3) /* from mem */
				{
					char cSize = GetSize(by0, 4);
					AdrMode addressMode = GetAddressMode(by0, 0);
					byte by34 = ReadByte();
					string regSrc, regDest;
					regSrc = GetReg(by34, 4);
					regDest = GetReg(by34, 0);

					uint disp = 0;

					if(addressMode == AdrMode.RegIndirect)
						disp = 0;
					else if(addressMode == AdrMode.RegIndirectDisp8)
					{
						disp = ReadByte();
					}
					else if(addressMode == AdrMode.RegIndirectDisp16)
					{
						disp = ReadUInt16();
					}
					else
					{
						return "???";
					}

					return FormatLoad(cSize, regSrc, disp, regDest, false);
				}
				else if (connam == 3) /* to mem */
				{
					// The source is a register, so this is a store using the destination mode from
					// bits 2–3.
					char cSize = GetSize(by0, 4);
					AdrMode addressMode = GetAddressMode(by0, 2);
					byte by33 = ReadByte();
					
					string regDest, regSrc;
					
					regDest = GetReg(by33, 0);
					regSrc = GetReg(by33, 4);
					
					uint disp = 0;
					if(addressMode == AdrMode.RegIndirect)
						disp = 0;
					else if (addressMode == AdrMode.RegIndirectDisp8)
					{
						disp = ReadByte();
					}
					else if(addressMode == AdrMode.RegIndirectDisp16)
					{
						disp = ReadUInt16();
					}
					else
					{
						return "???";
					}
					return FormatStore(cSize, regDest, regSrc, disp);
				}
				else
				{
					// Both sides are memory. Each displacement is read in order, source first,
					// then destination.
					char cSize = GetSize(by0, 4);
					AdrMode srcMode = GetAddressMode(by0, 0);
					AdrMode dstMode = GetAddressMode(by0, 2);
					byte by32 = ReadByte();
					string regSrc, regDest;
					
					regSrc = GetReg(by32, 4);
					regDest = GetReg(by32, 0);
					
					uint disp1 = 0;
					if(srcMode == AdrMode.RegIndirect)
						disp1 = 0;
					else if(srcMode == AdrMode.RegIndirectDisp8)
					{
						disp1 = ReadByte();
					}
					else if(srcMode == AdrMode.RegIndirectDisp16)
					{
						disp1 = ReadUInt16();
					}
					else
					{
						return "???";
					}

					string dispReg1 = "???";
					// Unlike FormatLoad and FormatStore, these displacements are printed in
					// decimal, with '#' and without scaling by the operand size.
					if (disp1 > 0)
					{
						dispReg1 = string.Format("#{0}[{1}]", disp1, regSrc);
					}
					else
					{
						dispReg1 = string.Format("[{0}]", regSrc);
					}

					uint disp2 = 0;
					if(dstMode == AdrMode.RegIndirect)
						disp2 = 0;
					else if(dstMode == AdrMode.RegIndirectDisp8)
					{
						disp2 = ReadByte();
					}
					else if(dstMode == AdrMode.RegIndirectDisp16)
					{
						disp2 = ReadUInt16();
					}
					else
					{
						return "???";
					}

					string dispReg2 = "???";
					if (disp2 > 0)
					{
						dispReg2 = string.Format("#{0}[{1}]", disp2, regDest);
					}
					else
					{
						dispReg2 = string.Format("[{0}]", regDest);
					}

					return string.Format("{0,-9}{1}, {2}", "MOV."+cSize, dispReg1, dispReg2);
				}
			}

			// Only opcodes not claimed earlier arrive here. High nibbles without a case, or cases
			// that break, end in the final "???".
			switch (by1 = (byte)(by0 >> 4))
			{
				case 0:
					// Bit 3 set marks BRA.S; clear falls through to "???", since the nibble-0
					// opcodes with meanings were handled earlier.
					if (BitHelper.GetBit(by0, 3) == 1)
					{
						uint disp = BitHelper.GetBits(by0, 0, 3);
						// A 3-bit distance of 0–2 stands for 8–10, so 0x08 branches 8 bytes ahead
						// and 0x0B branches 3 bytes ahead. The distance is never negative.
						if (disp < 3) { disp += 8; }
						return string.Format("{0,-9}{1}   (0x{2:X8})", "BRA.S", disp, _uiInstructionAddress + disp);
					}
					break;
				case 1: 
				{
					// Bit 3 is the condition (0 is EQ, 1 is NE) and bits 0–2 the distance, with
					// the same 0–2 to 8–10 mapping as BRA.S.
					byte byCond = BitHelper.GetBit(by0, 3);
					string stCond = string.Format("B{0}.S", GetCondition(byCond));
					uint disp = BitHelper.GetBits(by0, 0, 3);
					if (disp < 3) { disp += 8; }
					return string.Format("{0,-9}{1}   (0x{2:X8})", stCond, disp, _uiInstructionAddress + disp);
				}
				// 0x20 |4bit CONDITION, 8 bit SIGNED displacement;				 
				case 2: {
					byte byCond = (byte)BitHelper.GetBits(by0, 0, 4);
					string disp = string.Format("B{0}.B", GetCondition(byCond));
					// The full low nibble is the condition, and 0x0E gives "RA", so 0x2E prints as
					// BRA.B. The displacement is one signed byte.
					int iBCndby1 = (int)ReadSByte();
					return string.Format("{0,-9}{1}   (0x{2:X8})", disp, iBCndby1, _uiInstructionAddress + iBCndby1);
				}
				/* Data movement opcodes										 */
				case 5:
					// Only 0x58–0x5F reach this code, since 0x50–0x57 are matched earlier. Bit 2
					// picks B or W and bits 0–1 the mode; mode 3 is a register-to-register MOVU.
					if (BitHelper.GetBit(by0, 3) == 1)
					{
						char cSize = 'B';
						if (BitHelper.GetBit(by0, 2) == 1)
							cSize = 'W';

						AdrMode addressing = GetAddressMode(by0, 0);
						byte by28 = ReadByte();
						string regSrc = GetReg(by28, 4);
						string regDest = GetReg(by28, 0);

						if (addressing == AdrMode.Reg)
						{
							return string.Format("{0,-9}{1}, {2}", "MOVU." + cSize, regSrc, regDest);
						}
						else if(addressing == AdrMode.RegIndirect)
						{
							return FormatLoad(cSize, regSrc, 0, regDest, true);
						}
						else if(addressing == AdrMode.RegIndirectDisp8)
						{
							int disp = ReadByte();
							return FormatLoad(cSize, regSrc, (uint)disp, regDest, true);
						}
						else if(addressing == AdrMode.RegIndirectDisp16)
						{
							int disp = (int)ReadUInt16();
							return FormatLoad(cSize, regSrc, (uint)disp, regDest, true);
						}
				}
					// Reached when bit 3 is clear or when no addressing branch returned.
					return "???";

				case 8:
				case 9:
				case 10:
                case 11:
					// Opcodes 0x80–0xBF are short moves with 3-bit registers, limited to R0–R7.
					by30 = ReadByte();
					// The 5-bit scaled displacement is assembled as bits 0–2 of the opcode, then
					// bit 7 of the operand byte, then bit 3 of the operand byte; FormatLoad/FormatStore
					// multiply it by 2 or 4 afterwards.
					uint depl = (uint)(BitHelper.GetBits(by0, 0, 3) << 1);
					// For example, opcode 0x91 (bits 0–2 = 1) with an operand byte whose bit 7 is
					// 1 and bit 3 is 0 gives ((1<<1)|1)<<1 = 6. Size W then makes the printed
					// offset 12, shown as 0xC.
					depl |= BitHelper.GetBit(by30, 7);
					depl <<= 1;
					depl |= BitHelper.GetBit(by30, 3);
					// The 0xB0–0xBF range is MOVU, where bit 3 picks B or W instead of load or
					// store.
					if (by1 == 11)
					{
						c = 'B';
						if (BitHelper.GetBit(by0, 3) == 1)
							c = 'W';
						return FormatLoad(c, GetShortReg(by30, 4), depl, GetShortReg(by30, 0), true);
					}
					// Bits 4–5 give 0 for 0x8x (B), 1 for 0x9x (W) and 2 for 0xAx (L). Bit 3 clear
					// means a store and set means a load.
					size = GetSize(by0, 4);
					if (BitHelper.GetBit(by0, 3) == 0)
					{
						return FormatStore(size, GetShortReg(by30, 0), GetShortReg(by30, 4), depl);
					}
					else
					{
						return FormatLoad(size, GetShortReg(by30, 4), depl, GetShortReg(by30, 0), false);
					}
			}
			return "???";
		}

		/// <summary>
		/// Decodes the instruction after prefix byte 0x06. The next byte packs the memory operand
		/// size (bits 6–7), the operation (bits 2–5) and the addressing mode (bits 0–1). A register
		/// byte follows, and then the displacement when the mode needs one. Operation 8 reads an
		/// extra sub-opcode byte before the register byte.
		/// </summary>
		private static string DisassembleMemex()
		{
			byte by0 = ReadByte();
			string size = GetMemex(by0);
			AdrMode mode = GetAddressMode(by0, 0);

			byte by4;

			// Values 6, 7 and 9–15 have no case, so ss stays "???" and no register byte is read.
			by4 = (byte)BitHelper.GetBits(by0, 2, 4);
			string ss = "???";
			string reg = "???";
			string reg2 = "???";
			switch (by4)
			{
				/* SUB Rsrc,Rdest	*/
				case 0: ss = "SUB"; byte by1 = ReadByte(); reg = GetReg(by1, 4); reg2 = GetReg(by1, 0); break;
				/* CMP Rsrc,Rdest	*/
				case 1: ss = "CMP"; byte by2 = ReadByte(); reg = GetReg(by2, 4); reg2 = GetReg(by2, 0); break;
				/* ADD Rsrc,Rdest	*/
 				case 2: ss = "ADD"; byte by3 = ReadByte(); reg = GetReg(by3, 4); reg2 = GetReg(by3, 0); break;
				/* MUL Rsrc,Rdest	*/
				case 3: ss = "MUL"; byte by5 = ReadByte(); reg = GetReg(by5, 4); reg2 = GetReg(by5, 0); break;
				/* AND Rsrc,Rdest	*/
				case 4: ss = "AND"; byte by6 = ReadByte(); reg = GetReg(by6, 4); reg2 = GetReg(by6, 0); break;
				/* OR Rsrc,Rdest	*/
				case 5: ss = "OR"; byte by7 = ReadByte(); reg = GetReg(by7, 4); reg2 = GetReg(by7, 0); break;
				/* 1000 xxxx */
				case 8:
					byte by4b = ReadByte();
					byte byRegs = ReadByte();
					reg = GetReg(byRegs, 4);
					reg2 = GetReg(byRegs, 0);
					// The sub-opcode is matched exactly. SBB and ADC are accepted only with size
					// L; any other value leaves the mnemonic "???" and the line fails.
					switch (by4b)
					{
						case 0: if (size == "L") { ss = "SBB"; } break;
						/* ADC Rsrc                        */
						case 2: if (size == "L") { ss = "ADC"; } break;
						case 4: ss = "MAX"; break;
						/* MIN Rsrc,Rdest                  */
						case 5: ss = "MIN"; break;
						/* EMUL Rsrc,Rdest                 */
						case 6: ss = "EMUL"; break;
						/* EMULU Rsrc,Rdest                */
						case 7: ss = "EMULU"; break;
						/* DIV Rsrc,Rdest                  */
						case 8: ss = "DIV"; break;
						/* DIVU Rsrc,Rdest                 */
						case 9: ss = "DIVU"; break;
						case 0xC: ss = "TST"; break;
						case 0xD: ss = "XOR"; break;
						case 0x10: ss = "XCHG"; break;
						case 0x11: ss = "ITOF"; break;
					}
					break;
			}
			string s6 = "???";
			// Mode 3 has no case, so the operand stays "???". The displacement is printed raw, not
			// scaled by size.
			switch (mode)
			{
				case AdrMode.RegIndirect: s6 = string.Format("[{0}].{1}", reg, size); break;
				case AdrMode.RegIndirectDisp8:
					uint ui = ReadByte();
					s6 = string.Format("{0}[{1}].{2}", ui, reg, size);
					break;
				case AdrMode.RegIndirectDisp16:
					uint dui = ReadUInt16();
					s6 = string.Format("{0}[{1}].{2}", dui, reg, size);
					break;
			}

			return string.Format("{0,-9}{1}, {2}", ss, s6, reg2);
		}

		/// <summary>
		/// Decodes after prefix 0xFF: the first byte's high nibble chooses the operation and its
		/// low nibble is printed last. The second byte's high and low nibbles are printed first and
		/// second. Nibble values 1 and 6–15 leave the mnemonic "???".
		/// </summary>
		private static string Disassemble3OpReg()
		{
			byte by0 = ReadByte();
			byte by1 = ReadByte();
			string ss = GetReg(by1, 0);
			string dsc = GetReg(by1, 4);
			string reg = GetReg(by0, 0);
			byte by2arith = (byte)BitHelper.GetBits(by0, 4, 4);
			string mode = "???";
			switch (by2arith)
			{
				case 0x0: mode = "SUB"; break;
				case 0x2: mode = "ADD"; break;
				case 0x3: mode = "MUL"; break;
				case 0x4: mode = "AND"; break;
				case 0x5: mode = "OR"; break;
			}
			return string.Format("{0,-9}{1}, {2}, {3}", mode, dsc, ss, reg);
		}

		/// <summary>
		/// The 4-bit unsigned immediate is the high nibble, so operand byte 0x53 gives "#5, R3".
		/// </summary>
		private static string DisassembleUImm4Rd(string stOpcode)
		{
			byte by21 = ReadByte();
			string reg = GetReg(by21, 0);
			string imm = string.Format("#{0}", by21 >> 4);
			return string.Format("{0,-9}{1}, {2}", stOpcode, imm, reg);
		}

		/// <summary>
		/// by0 is the opcode byte, whose bit 0 becomes bit 4 of the 5-bit shift amount.
		/// </summary>
		private static string DisassembleImm5Rd(string stOpcode, byte by0)
		{
			byte by21 = ReadByte();
			string reg = GetReg(by21, 0);
			uint unsigned = (uint)BitHelper.GetBit(by0, 0) << 4;
			unsigned |= (uint)BitHelper.GetBits(by21, 4, 4);
			return string.Format("{0,-9}#{1},{2}", stOpcode, unsigned, reg);        
		}

		/// <summary>
		/// Reads the register byte and then the displacement that adrMode requires. Memory operands
		/// are tagged .UB; mode 3 prints the plain source register.
		/// </summary>
		private static string DisassembleMemexUBorRs(string stOpCode, AdrMode adrMode)
		{
			byte by0 = ReadByte();
			string reg = GetReg(by0, 4);
			string reg2 = GetReg(by0, 0);
			string s6 = "???";
					switch (adrMode)
					{
						case AdrMode.Reg: s6 = reg; break;
						case AdrMode.RegIndirect: s6 = string.Format("[{0}].UB", reg); break;
						case AdrMode.RegIndirectDisp8:
							uint ui = ReadByte();
							s6 = string.Format("{0}[{1}].UB", ui, reg);
							break;
						case AdrMode.RegIndirectDisp16:
							uint dui = ReadUInt16();
							s6 = string.Format("{0}[{1}].UB", dui, reg);
							break;
					}
			return string.Format("{0,-9}{1}, {2}", stOpCode, s6, reg2);
		}


		/// <summary>
		/// The displacement arrives in units of the operand size and is scaled here: ×4 for L, ×2
		/// for W, ×1 for B. A scaled value of 0 prints as plain [reg]; otherwise it prints in hex,
		/// e.g. W with 5 gives "0xA[R1]".
		/// </summary>
		private static string FormatStore(char cSize, string stRegSrc, string stRegAddress, uint uiDisplacement)
		{
			string st = "MOV." + cSize;

			if (cSize == 'L')
			{
				uiDisplacement *= 4;
			}
			else if (cSize == 'W')
			{
				uiDisplacement *= 2;
			}
			if (uiDisplacement > 0)
			{
				return string.Format("{0,-9}{1}, 0x{2:X}[{3}]", st, stRegSrc, uiDisplacement, stRegAddress);
			}
			else
			{
				return string.Format("{0,-9}{1}, [{2}]", st, stRegSrc, stRegAddress);
			}
		}

		/// <summary>
		/// Same scaling and zero handling as FormatStore, with the operand order reversed and MOVU
		/// chosen instead of MOV when bUnsigned is set.
		/// </summary>
		private static string FormatLoad(char cSize, string stRegAddress, uint uiDisplacement, string stRegDest, bool bUnsigned)
		{
			string st = string.Empty;
			if (bUnsigned)
			{
				st = "MOVU." + cSize;
			}
			else
			{
				st = "MOV." + cSize;
			}
			if (cSize == 'L')
			{
				uiDisplacement *= 4;
			}
			else if (cSize == 'W')
			{
				uiDisplacement *= 2;
			}
			if (uiDisplacement > 0)
			{
				return string.Format("{0,-9}0x{1:X}[{2}], {3}", st, uiDisplacement, stRegAddress, stRegDest);
			}
			else
			{
				return string.Format("{0,-9}[{1}], {2}", st, stRegAddress, stRegDest);
			}
		}

		/// <summary>
		/// Four bits give register names R0 through R15.
		/// </summary>
		private static string GetReg(uint ui, int nPos)
		{
			return string.Format("R{0}", BitHelper.GetBits(ui, nPos, 4));
		}

		/// <summary>
		/// Three bits give only R0 through R7, for encodings whose register fields are three bits
		/// wide.
		/// </summary>
		private static string GetShortReg(uint ui, int nPos)
		{
			return string.Format("R{0}", BitHelper.GetBits(ui, nPos, 3));
		}

		/// <summary>
		/// The two-bit field converts straight to AdrMode, so all four values map to a member.
		/// </summary>
		private static AdrMode GetAddressMode(byte by, int nPos)
		{
			return (AdrMode)(byte)BitHelper.GetBits(by, nPos, 2);
		}

		private static ImmType GetImmediateType(byte by, byte byPos)
		{
			return (ImmType)(byte)BitHelper.GetBits(by, byPos, 2);
		}

		/// <summary>
		/// The field value 3 has no size letter and yields '?', which marks the whole line as
		/// failed in DisassembleInstruction.
		/// </summary>
		private static char GetSize(byte by, byte byPos)
		{
			char c = '?';
			switch (BitHelper.GetBits(by, byPos, 2))
			{
				case 0x00: c = 'B'; break;
				case 0x01: c = 'W'; break;
				case 0x02: c = 'L'; break;
			}
			return c;
		}

		/// <summary>
		/// The top two bits of the memex byte give the size text; value 3 yields "UW".
		/// </summary>
		private static string GetMemex(byte by)
		{
			string st = "??";
			switch(BitHelper.GetBits(by, 6, 2))
			{
				case 0x00: st = "B"; break;
				case 0x01: st = "W"; break;
				case 0x02: st = "L"; break;
				case 0x03: st = "UW"; break;
			}
			return st;
		}

		/// <summary>
		/// Codes 0 to 14 have names, with 14 being "RA"; 15 and any larger value yield "???".
		/// </summary>
		private static string GetCondition(byte byCondition)
		{
			switch (byCondition)
			{
				case 0x00: { return "EQ"; }
				case 0x01: { return "NE"; }
				case 0x02: { return "GEU"; }
				case 0x03: { return "LTU"; }
				case 0x04: { return "GTU"; }
				case 0x05: { return "LEU"; }
				case 0x06: { return "PZ"; }
				case 0x07: { return "N"; }
				case 0x08: { return "GE"; }
				case 0x09: { return "LT"; }
				case 0x0a: { return "GT"; }
				case 0x0b: { return "LE"; }
				case 0x0c: { return "O"; }
				case 0x0d: { return "NO"; }
				case 0x0e: { return "RA"; }
				default: { return "???"; }
			}
		}

		#endregion

		#endregion
	}
}
