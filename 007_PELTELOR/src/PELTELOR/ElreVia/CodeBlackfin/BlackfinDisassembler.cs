/*
 * Turns one raw Blackfin instruction word into a line of assembly-like text, appends it to a
 * StringBuilder, and reports whether the word was read as a 2-byte or a 4-byte instruction.
 * DisassembleInstruction is the only public entry point. It first splits on the numeric value,
 * then walks a long chain of inclusive range tests built on InBetween. Some ranges it formats
 * itself; others it hands, unchanged, to one of the private Disassemble..._16Bit or _32Bit
 * helpers, which test sub-ranges of the same absolute values. Operand fields are read by the small
 * Get_... extractors, signed fields pass through SignExt, and register numbers become names in
 * GetRegisterName. Families that are recognised but not decoded field by field are written as a //
 * note, and no state is kept between calls, so calls may come in any order.
 */
using System.Text;
using _3S.ElreVia;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeBlackfin
{
	/// <summary>
	/// Declared abstract but holds only static members, so it is used through the type name; every
	/// helper is private and is reached only from DisassembleInstruction.
	/// </summary>
	public abstract class BlackfinDisassembler
	{	
		/// <summary>
		/// Appends the text for uiInstruction to sb with no separator or newline, so a caller that
		/// reuses sb must add its own. Returns 2 for the 16-bit branch or 4 for the 32-bit branch.
		/// The size depends only on the numeric range, not on whether decoding succeeded, so an
		/// unknown opcode still reports a size. uiStartAddress is only used to print absolute
		/// targets of PC-relative branches, as uiStartAddress plus the signed byte offset.
		/// </summary>
		public static int DisassembleInstruction(uint uiInstruction, uint uiStartAddress, StringBuilder sb)
		{
			// 49151 is 0xBFFF. Every value at or below it is decoded as a 16-bit instruction.
			// Values from 49152 to 65535 match none of the 32-bit ranges, which all start at
			// 0xC0000000 or above, so they get the unknown note and still return 4.
			if (uiInstruction <= 49151u)
			{
				// Only 0 and 16 are named inside 0..47; the rest get the unknown note. Values in
				// gaps between the tested ranges, such as 48..79, fall through to the final else
				// of this chain.
				if (InBetween(uiInstruction, 0u, 47u))
				{
					switch (uiInstruction)
					{
					case 0u:
						sb.Append("NOP;");
						break;
					case 16u:
						sb.Append("RTS;");
						break;
					default:
						sb.Append("// unknown or not handled opcode");
						break;
					}
				}
				else if (InBetween(uiInstruction, 80u, 135u))
				{
					// The four 8-value blocks differ only in the operation printed, and within
					// each block bits 0-2 choose a group-1 pointer register. Example: 82 lies in
					// 80..87 and its low three bits are 2, so the text is JUMP (P2);.
					if (InBetween(uiInstruction, 80u, 87u))
					{
						sb.AppendFormat("JUMP ({0});", Get_ParamRegName(uiInstruction, 1u, 1u));
					}
					else if (InBetween(uiInstruction, 96u, 103u))
					{
						sb.AppendFormat("CALL ({0});", Get_ParamRegName(uiInstruction, 1u, 1u));
					}
					else if (InBetween(uiInstruction, 112u, 119u))
					{
						sb.AppendFormat("CALL (PC+{0});", Get_ParamRegName(uiInstruction, 1u, 1u));
					}
					else if (InBetween(uiInstruction, 128u, 135u))
					{
						sb.AppendFormat("JUMP (PC+{0});", Get_ParamRegName(uiInstruction, 1u, 1u));
					}
					else
					{
						sb.Append("// unknown opcode");
					}
				}
				else if (InBetween(uiInstruction, 176u, 181u))
				{
					// Bits 0-2 run from 0 to 5 across 176..181, so field values 4 and 5 print as
					// IP and GP through GetRegisterName.
					sb.AppendFormat("TESTSET ({0});", Get_ParamRegName(uiInstruction, 1u, 1u));
				}
				else if (InBetween(uiInstruction, 256u, 383u))
				{
					// Single push and pop share one layout: bits 0-2 are the register number and
					// bits 3-5 its group, both passed straight to GetRegisterName.
					uint uiReg = BitHelper.GetBits(uiInstruction, 0, 3);
					uint uiRegGroup = BitHelper.GetBits(uiInstruction, 3, 3);
					// Bit 6 separates pop (256..319) from push (320..383). Example: 263 gives
					// register 7 in group 0 and prints R7 = [SP++];. 326 gives register 6 in group
					// 0 and prints [--SP] = R6;.
					if (InBetween(uiInstruction, 256u, 319u))
					{
						sb.AppendFormat("{0} = [SP++];", GetRegisterName(uiReg, uiRegGroup));
					}
					else
					{
						sb.AppendFormat("[--SP] = {0};", GetRegisterName(uiReg, uiRegGroup));
					}
				}
				else if (InBetween(uiInstruction, 576u, 639u))
				{
					// Recognised families that are not decoded field by field produce only a
					// descriptive // note, so the output still reads as a comment rather than as
					// an instruction; the same pattern recurs in both chains.
					sb.Append("// operations on data or instruction cache");
				}
				else if (InBetween(uiInstruction, 512u, 536u))
				{
					if (InBetween(uiInstruction, 512u, 519u))
					{
						// Bits 0-2 name a data register in group 0, so 514 prints R2 = CC;. Only
						// the exact value 536 prints CC = !CC;, and 528..535 reach the unknown
						// branch.
						sb.AppendFormat("{0} = CC;", Get_ParamRegName(uiInstruction, 1u, 0u));
					}
					else if (InBetween(uiInstruction, 520u, 527u))
					{
						sb.AppendFormat("CC = {0};", Get_ParamRegName(uiInstruction, 1u, 0u));
					}
					else if (uiInstruction == 536u)
					{
						sb.Append("CC = !CC;");
					}
					else
					{
						sb.Append("// unknown opcode");
					}
				}
				else if (InBetween(uiInstruction, 768u, 1023u))
				{
					sb.Append("// operations on CC and arithmetic status bit");
				}
				else if (InBetween(uiInstruction, 1152u, 1533u))
				{
					// Multi-register push and pop: the P range end comes from bits 0-2 and the R
					// range end from bits 3-5. Both are written as plain numbers after the fixed
					// upper bound P5 or R7.
					if (InBetween(uiInstruction, 1152u, 1157u))
					{
						sb.AppendFormat("(P5:P{0:D}) = [SP++];", Get_1stParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 1216u, 1221u))
					{
						sb.AppendFormat("[--SP] = (P5:P{0:D});", Get_1stParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 1280u, 1336u))
					{
						// Example: 1304 is 1280 + 3*8, so bits 3-5 give 3 and the text is (R7:R3)
						// = [SP++];.
						sb.AppendFormat("(R7:R{0:D}) = [SP++];", Get_2ndParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 1344u, 1400u))
					{
						sb.AppendFormat("[--SP] = (R7:R{0:D});", Get_2ndParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 1408u, 1469u))
					{
						// Both fields are used here: 1434 = 1408 + 3*8 + 2 prints (R7:R3, P5:P2) =
						// [SP++];.
						sb.AppendFormat("(R7:R{0:D}, P5:P{1:D}) = [SP++];", Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 1472u, 1533u))
					{
						sb.AppendFormat("[--SP] = (R7:R{0:D}, P5:P{1:D});", Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
					}
					else
					{
						sb.Append("// unknown opcode");
					}
				}
				else if (InBetween(uiInstruction, 1536u, 2047u))
				{
					// Conditional moves print the destination from bits 3-5 and the source from
					// bits 0-2. Within 1536..2047, bit 6 moves the source to group 1, bit 7 moves
					// the destination to group 1, and bit 8 turns IF !CC into IF CC. Example: 1949
					// = 1792 + 128 + 3*8 + 5 prints IF CC P3 = R5;.
					if (InBetween(uiInstruction, 1536u, 1599u))
					{
						sb.AppendFormat("IF !CC {0} = {1};", Get_ParamRegName(uiInstruction, 2u, 0u), Get_ParamRegName(uiInstruction, 1u, 0u));
					}
					else if (InBetween(uiInstruction, 1600u, 1663u))
					{
						sb.AppendFormat("IF !CC {0} = {1};", Get_ParamRegName(uiInstruction, 2u, 0u), Get_ParamRegName(uiInstruction, 1u, 1u));
					}
					else if (InBetween(uiInstruction, 1664u, 1727u))
					{
						sb.AppendFormat("IF !CC {0} = {1};", Get_ParamRegName(uiInstruction, 2u, 1u), Get_ParamRegName(uiInstruction, 1u, 0u));
					}
					else if (InBetween(uiInstruction, 1728u, 1791u))
					{
						sb.AppendFormat("IF !CC {0} = {1};", Get_ParamRegName(uiInstruction, 2u, 1u), Get_ParamRegName(uiInstruction, 1u, 1u));
					}
					else if (InBetween(uiInstruction, 1792u, 1855u))
					{
						sb.AppendFormat("IF CC {0} = {1};", Get_ParamRegName(uiInstruction, 2u, 0u), Get_ParamRegName(uiInstruction, 1u, 0u));
					}
					else if (InBetween(uiInstruction, 1856u, 1919u))
					{
						sb.AppendFormat("IF CC {0} = {1};", Get_ParamRegName(uiInstruction, 2u, 0u), Get_ParamRegName(uiInstruction, 1u, 1u));
					}
					else if (InBetween(uiInstruction, 1920u, 1983u))
					{
						sb.AppendFormat("IF CC {0} = {1};", Get_ParamRegName(uiInstruction, 2u, 1u), Get_ParamRegName(uiInstruction, 1u, 0u));
					}
					else if (InBetween(uiInstruction, 1984u, 2047u))
					{
						sb.AppendFormat("IF CC {0} = {1};", Get_ParamRegName(uiInstruction, 2u, 1u), Get_ParamRegName(uiInstruction, 1u, 1u));
					}
					else
					{
						sb.Append("// unknown opcode");
					}
				}
				else if (InBetween(uiInstruction, 2048u, 3711u))
				{
					// The whole 2048..3711 block is handed off; the helper splits it further and
					// appends its own unknown note for values it does not test.
					DisassembleCompareRegisters_16Bit(uiInstruction, uiStartAddress, sb);
				}
				else if (InBetween(uiInstruction, 4096u, 12287u))
				{
					// The signed offset from bits 0-9, doubled, is computed once for the four
					// conditional forms. The JUMP.S block spans 4096 values, so that branch reads
					// a wider 12-bit offset of its own.
					int iPCRelM2 = GetPcRelM2(uiInstruction, 11u);
					if (InBetween(uiInstruction, 4096u, 5119u))
					{
						// uint plus int is evaluated as long in C#, so a negative offset subtracts
						// from the address instead of wrapping in 32 bits before the hex
						// formatting.
						sb.AppendFormat("IF !CC JUMP {0:D}; // -> @ 0x{1:X}", iPCRelM2, uiStartAddress + iPCRelM2);
					}
					else if (InBetween(uiInstruction, 5120u, 6143u))
					{
						sb.AppendFormat("IF !CC JUMP {0:D} (BP); // -> @ 0x{1:X}, branch predicted", iPCRelM2, uiStartAddress + iPCRelM2);
					}
					else if (InBetween(uiInstruction, 6144u, 7167u))
					{
						// Example: 6149 (0x1805) falls in 6144..7167. Bits 0-9 give 5, so the
						// offset is 10, and at address 0x100 the text is IF CC JUMP 10; // -> @
						// 0x10A.
						sb.AppendFormat("IF CC JUMP {0:D}; // -> @ 0x{1:X}", iPCRelM2, uiStartAddress + iPCRelM2);
					}
					else if (InBetween(uiInstruction, 7168u, 8191u))
					{
						sb.AppendFormat("IF CC JUMP {0:D} (bp); // -> @ 0x{1:X}, branch predicted", iPCRelM2, uiStartAddress + iPCRelM2);
					}
					else if (InBetween(uiInstruction, 8192u, 12287u))
					{
						// Bits 0-11 carry the offset here. Example: 12287 (0x2FFF) has 0xFFF in
						// its low 12 bits with bit 11 set, so it reads as -1 and the offset is -2.
						int iPCRelM2_ = GetPcRelM2(uiInstruction, 13u);
						sb.AppendFormat("JUMP.S {0:D}; // -> @ 0x{1:X}", iPCRelM2_, uiStartAddress + iPCRelM2_);
					}
					else
					{
						sb.Append("// unknown opcode");
					}
				}
				else if (InBetween(uiInstruction, 12288u, 16383u))
				{
					// Register-to-register move: bits 0-2 and 6-8 are the source number and group,
					// and bits 3-5 and 9-11 are the destination number and group. Example: 12374 =
					// 12288 + 64 + 16 + 6 gives source 6 in group 1 and destination 2 in group 0,
					// printing R2 = SP;.
					uint uiSrcNum1 = BitHelper.GetBits(uiInstruction, 0, 3);
					uint uiDstNum1 = BitHelper.GetBits(uiInstruction, 3, 3);
					uint uiSrcNum2 = BitHelper.GetBits(uiInstruction, 6, 3);
					uint uiDstNum2 = BitHelper.GetBits(uiInstruction, 9, 3);
					sb.AppendFormat("{0} = {1};", GetRegisterName(uiDstNum1, uiDstNum2), GetRegisterName(uiSrcNum1, uiSrcNum2));
				}
				else if (InBetween(uiInstruction, 16384u, 17023u))
				{
					if (InBetween(uiInstruction, 16384u, 16447u))
					{
						// In these shift, multiply and divide forms, the bits 0-2 register is
						// written first, as the one updated. Both registers are printed as R plus
						// the raw number, not through GetRegisterName, so a zero field prints R0.
						// Example: 16425 = 16384 + 5*8 + 1 prints R1 >>>= R5;.
						sb.AppendFormat("R{0:D} >>>= R{1:D};", Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 16448u, 16511u))
					{
						sb.AppendFormat("R{0:D} >>= R{1:D};", Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 16512u, 16575u))
					{
						sb.AppendFormat("R{0:D} <<= R{1:D};", Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 16576u, 16639u))
					{
						sb.AppendFormat("R{0:D} *= R{1:D};", Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 16640u, 16703u))
					{
						// {0} appears twice in the format, so the destination is repeated as the
						// left addend.
						sb.AppendFormat("R{0:D} = (R{0:D}+R{1:D}) << 1;", Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 16704u, 16767u))
					{
						sb.AppendFormat("R{0:D} = (R{0:D}+R{1:D}) << 2;", Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 16896u, 16959u))
					{
						// Values 16768..16895, between the shift-add and divide blocks, are not
						// tested and reach the unknown branch below.
						sb.AppendFormat("DIVQ(R{0:D},R{1:D});", Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 16960u, 17023u))
					{
						sb.AppendFormat("DIVS(R{0:D},R{1:D});", Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
					}
					else
					{
						sb.Append("// unknown opcode");
					}
				}
				else if (InBetween(uiInstruction, 17024u, 17279u))
				{
					if (InBetween(uiInstruction, 17024u, 17087u))
					{
						// The _lo and _byte suffixes and the (X) or (Z) tags are literal text;
						// only the two register numbers come from the instruction.
						sb.AppendFormat("R{0:D} = R{1:D}_lo (X);", Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 17088u, 17151u))
					{
						sb.AppendFormat("R{0:D} = R{1:D}_lo (Z);", Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 17152u, 17215u))
					{
						sb.AppendFormat("R{0:D} = R{1:D}_byte (X);", Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
					}
					else if (InBetween(uiInstruction, 17216u, 17279u))
					{
						sb.AppendFormat("R{0:D} = R{1:D}_byte (Z);", Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
					}
					else
					{
						sb.Append("// unknown opcode");
					}
				}
				else if (InBetween(uiInstruction, 17280u, 28671u))
				{
					// The helper receives the word unchanged and repeats the range tests on
					// absolute values, so its sub-ranges must stay inside the bounds tested here.
					DisassembleArithmeticStuff_16Bit(uiInstruction, uiStartAddress, sb);
				}
				else if (InBetween(uiInstruction, 32768u, 39743u))
				{
					// The same rule holds for both load/store helpers: they match absolute values
					// again, so moving a bound here means updating their tests too.
					DisassembleLoadStore_16Bit(uiInstruction, uiStartAddress, sb);
				}
				else if (InBetween(uiInstruction, 39936u, 40959u))
				{
					sb.Append("//store, load, modify operations on Iregs, Mregs and Dregs combinations");
				}
				else if (InBetween(uiInstruction, 40960u, 49151u))
				{
					DisassembleLoadStoreWithImmediate_16Bit(uiInstruction, uiStartAddress, sb);
				}
				else
				{
					sb.Append("// unknown or not handled opcode");
				}
				// Every 16-bit path reaches this point, including the unknown ones, so the
				// reported size is 2 whatever text was appended.
				return 2;
			}
			// From here on the word is treated as 32-bit; the first range starts at 3221225472,
			// which is 0xC0000000.
			if (InBetween(uiInstruction, 3221225472u, 3247888895u))
			{
				// The multiply and vector families at the start of the 32-bit space produce only a
				// note naming them.
				sb.Append("// vector multiply , multiply, multiply-Accumulate or move on accumulator and Dregs combinations");
			}
			else if (InBetween(uiInstruction, 3254788096u, 3281315839u))
			{
				sb.Append("// vector multiply and multiply 16-bit operands with Dregs lo/hi combinations");
			}
			else if (InBetween(uiInstruction, 3288334336u, 3288465407u))
			{
				sb.Append("// vector add//subtract with Dregs");
			}
			else if (InBetween(uiInstruction, 3288465408u, 3288718911u))
			{
				// Dual-operand 32-bit arithmetic takes the destination from bits 9-11, the first
				// source from bits 3-5 and the second source from bits 0-2. All three are printed
				// as R plus the raw number.
				if (InBetween(uiInstruction, 3288465408u, 3288469055u))
				{
					sb.AppendFormat("R{0:D}_lo = R{1:D}_lo + R{2:D}_lo (NS);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3288473600u, 3288477247u))
				{
					sb.AppendFormat("R{0:D}_lo = R{1:D}_lo + R{2:D}_lo (S);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3288481792u, 3288526399u))
				{
					sb.Append("// add with Dreg lo/hi combinations to Dreg_lo");
				}
				else if (InBetween(uiInstruction, 3288530944u, 3288534591u))
				{
					sb.AppendFormat("R{0:D}_lo = R{1:D}_lo - R{2:D}_lo (NS);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3288539136u, 3288542783u))
				{
					sb.AppendFormat("R{0:D}_lo = R{1:D}_lo - R{2:D}_lo (S);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3288547328u, 3288591935u))
				{
					sb.Append("// subtract with Dreg lo/hi combinations to Dreg_lo");
				}
				else if (InBetween(uiInstruction, 3288596480u, 3288600127u))
				{
					// Example: 0xC4040A1A is 3288599066, inside 3288596480..3288600127. Bits 9-11
					// give 5, bits 3-5 give 3 and bits 0-2 give 2, so the text is R5 = R3 + R2
					// (NS);.
					sb.AppendFormat("R{0:D} = R{1:D} + R{2:D} (NS);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3288604672u, 3288608319u))
				{
					sb.AppendFormat("R{0:D} = R{1:D}+ R{2:D} (S);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3288612864u, 3288616511u))
				{
					sb.AppendFormat("R{0:D} = R{1:D} - R{2:D} (NS);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3288621056u, 3288624703u))
				{
					sb.AppendFormat("R{0:D} = R{1:D} - R{2:D} (S);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3288629248u, 3288641535u))
				{
					sb.Append("// vector add / subtract with Dreg combinations");
				}
				else if (InBetween(uiInstruction, 3288662016u, 3288718911u))
				{
					sb.Append("// add//subtract with Dregs and Prescale down//up combinations to Dreg_lo");
				}
				else
				{
					sb.Append("// unknown or not handled opcode");
				}
			}
			else if (InBetween(uiInstruction, 3288727552u, 3288854464u))
			{
				if (InBetween(uiInstruction, 3288727552u, 3288763960u))
				{
					sb.Append("// vector max, min, abs with Dreg combinations");
				}
				else if (InBetween(uiInstruction, 3288793088u, 3288796735u))
				{
					// MAX and MIN repeat the destination as the first argument through the doubled
					// {0}; the bits 0-2 field is not printed.
					sb.AppendFormat("R{0:D} = MAX(R{0:D},R{1:D});", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3288809472u, 3288813119u))
				{
					sb.AppendFormat("R{0:D} = MIN(R{0:D},R{1:D});", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3288825856u, 3288829496u))
				{
					sb.AppendFormat("R{0:D} = ABS R{1:D};", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3288842240u, 3288846272u))
				{
					// Negation takes its source from bits 6-8 rather than from bits 3-5.
					sb.AppendFormat("R{0:D} = -R{1:D} (NS);", Get_DstParam(uiInstruction), Get_3rdParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3288850432u, 3288854464u))
				{
					sb.AppendFormat("R{0:D} = -R{1:D} (S);", Get_DstParam(uiInstruction), Get_3rdParam(uiInstruction));
				}
				else
				{
					sb.Append("// unknown or not handled opcode");
				}
			}
			else if (InBetween(uiInstruction, 3288858624u, 3288899584u))
			{
				// Only the single exact value 3288891392 is spelled out; every other value in this
				// block gets the accumulator note.
				if (uiInstruction == 3288891392u)
				{
					sb.Append("A1 = A0 = 0;");
				}
				else
				{
					sb.Append("// load immediate into accumulator or saturate accumulator (A0)");
				}
			}
			else if (InBetween(uiInstruction, 3288924160u, 3289009664u))
			{
				sb.Append("// move Dreg_lo from / to accumulator");
			}
			else if (InBetween(uiInstruction, 3289055232u, 3289112576u))
			{
				// The four exact accumulator encodings are tested before the small range; none of
				// them lies inside 3289055232..3289058816, so they do not shadow it.
				if (uiInstruction == 3289104384u)
				{
					sb.Append("A0 -= A1;");
				}
				else if (uiInstruction == 3289112576u)
				{
					sb.Append("A0 -= A1 (W32);");
				}
				else if (uiInstruction == 3289088000u)
				{
					sb.Append("A0 += A1;");
				}
				else if (uiInstruction == 3289096192u)
				{
					sb.Append("A0 += A1 (W32);");
				}
				else if (InBetween(uiInstruction, 3289055232u, 3289058816u))
				{
					// The destination comes from bits 9-11, through parameter 4 of
					// Get_ParamRegName, as a group-0 data register.
					sb.AppendFormat("{0} = (A0 += A1);", Get_ParamRegName(uiInstruction, 4u, 0u));
				}
				else
				{
					sb.Append("// modify / incremement Dreg and accumulator combinations");
				}
			}
			else if (InBetween(uiInstruction, 3289120768u, 3289173560u))
			{
				sb.Append("// add on sign, dual 16-bit accumulator extraction or round to half-word with Dregs and accumulator combinations");
			}
			else if (InBetween(uiInstruction, 3289194496u, 3289247736u))
			{
				sb.Append("// vector search (GT, GE, LE, LT) with Dregs");
			}
			else if (InBetween(uiInstruction, 3289251840u, 3289477056u))
			{
				sb.Append("// negate, absolute value with accumulator (A0) or vector negate, add / subtract with Dreg and accumulator combinations");
			}
			else if (InBetween(uiInstruction, 3289513984u, 3289935864u))
			{
				sb.Append("//quad 8-bit or dual 16-bit operations with Dreg pairs");
			}
			else if (InBetween(uiInstruction, 3290497024u, 3290562559u))
			{
				sb.Append("//vector add / subtract with dual / quad 16-, 32-, 40-bit on Dregs");
			}
			else if (InBetween(uiInstruction, 3290562560u, 3290816063u))
			{
				if (InBetween(uiInstruction, 3290562560u, 3290607167u))
				{
					sb.Append("// add with Dreg lo/hi combinations to Dreg_hi");
				}
				else if (InBetween(uiInstruction, 3290611712u, 3290615359u))
				{
					sb.AppendFormat("R{0:D}_hi = R{1:D}_hi + R{2:D}_hi (NS);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3290619904u, 3290623551u))
				{
					sb.AppendFormat("R{0:D}_hi = R{1:D}_hi + R{2:D}_hi (S);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3290628096u, 3290672703u))
				{
					sb.Append("// subtract with Dreg lo/hi combinations to Dreg_hi");
				}
				else if (InBetween(uiInstruction, 3290677248u, 3290680895u))
				{
					sb.AppendFormat("R{0:D}_hi = R{1:D}_hi - R{2:D}_hi (NS);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3290685440u, 3290689087u))
				{
					sb.AppendFormat("R{0:D}_hi = R{1:D}_hi - R{2:D}_hi (S);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3290759168u, 3290816063u))
				{
					sb.Append("// add//subtract with Dregs and Prescale down//up combinations to Dreg_hi");
				}
				else
				{
					sb.Append("// unknown or not handled opcode");
				}
			}
			else if (InBetween(uiInstruction, 3291021312u, 3291270712u))
			{
				sb.Append("// move Dreg_hi to accumulator, modify//increment Dreg_hi and accumulator, round to half word to Dreg_hi");
			}
			else if (InBetween(uiInstruction, 3291348992u, 3291496448u))
			{
				sb.Append("// negate, take absolute value to accumulator (A1)");
			}
			else if (InBetween(uiInstruction, 3291873280u, 3291946559u))
			{
				sb.Append("// quad 8-bit average or dual 16-bit add//clip operations with Dreg pairs");
			}
			else if (InBetween(uiInstruction, 3321888768u, 3322122296u))
			{
				// Register-controlled arithmetic and logical shifts are handed off; the helper
				// tests sub-ranges of this same interval.
				DisassembleALSHIFTS_32Bit(uiInstruction, uiStartAddress, sb);
			}
			else if (InBetween(uiInstruction, 3322150912u, 3322203711u))
			{
				sb.Append("// vector pack of Dreg_lo/hi combinations");
			}
			else if (InBetween(uiInstruction, 3322216448u, 3322400319u))
			{
				if (InBetween(uiInstruction, 3322216448u, 3322220039u))
				{
					// SIGNBITS and ONES write a half register named by bits 9-11 from the full
					// register in bits 0-2; bits 3-5 are not printed.
					sb.AppendFormat("R{0:D}_lo = SIGNBITS R{1:D};", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3322232832u, 3322301952u))
				{
					sb.Append("// SIGNBIT instructions with Dreg_lo/hi or accumulator");
				}
				else if (InBetween(uiInstruction, 3322331136u, 3322334727u))
				{
					sb.AppendFormat("R{0:D}_lo = ONES R{1:D};", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3322347520u, 3322400319u))
				{
					sb.Append("// Exponent detection with Dreg_lo/hi combinations to Dreg");
				}
				else
				{
					sb.Append("// unknown or not handled opcode");
				}
			}
			else if (InBetween(uiInstruction, 3322413056u, 3322531335u))
			{
				sb.Append("// BITMUX and VIT_MAX instructions on Dregs and accumulator");
			}
			else if (InBetween(uiInstruction, 3322544128u, 3322596927u))
			{
				if (InBetween(uiInstruction, 3322544128u, 3322547775u))
				{
					// EXTRACT and DEPOSIT take the destination from bits 9-11 and the source from
					// bits 0-2. The control register comes from bits 3-5 and is printed with _lo
					// in the EXTRACT forms.
					sb.AppendFormat("R{0:D} = EXTRACT(R{1:D}, R{2:D}_lo) (Z);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3322560512u, 3322564159u))
				{
					sb.AppendFormat("R{0:D} = EXTRACT(R{1:D}, R{2:D}_lo) (X);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3322576896u, 3322580543u))
				{
					sb.AppendFormat("R{0:D} = DEPOSIT(R{1:D}, R{2:D});", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
				}
				else if (InBetween(uiInstruction, 3322593280u, 3322596927u))
				{
					sb.AppendFormat("R{0:D} = DEPOSIT(R{1:D}, R{2:D}) (X);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_2ndParam(uiInstruction));
				}
				else
				{
					sb.Append("// unknown or not handled opcode");
				}
			}
			else if (InBetween(uiInstruction, 3322609664u, 3322695168u))
			{
				sb.Append("// bit-wise exclusive-OR with Dregs and accumulator combinations");
			}
			else if (InBetween(uiInstruction, 3322740736u, 3322777151u))
			{
				sb.Append("// byte-align instruction with 2 Dregs");
			}
			else if (InBetween(uiInstruction, 3330277760u, 3330326527u))
			{
				// Half-register immediate shifts cover 3330277760..3330326527, and full-register
				// ones start just above at 3330343168; each helper tests its own sub-ranges.
				DisassembleImmediateShiftsHalfRegs_32Bit(uiInstruction, uiStartAddress, sb);
			}
			else if (InBetween(uiInstruction, 3330343168u, 3330511352u))
			{
				DisassembleImmediateShifts_32Bit(uiInstruction, uiStartAddress, sb);
			}
			else if (uiInstruction == 3355645952u)
			{
				sb.Append("MNOP;");
			}
			else if (InBetween(uiInstruction, 3766484992u, 3774870527u))
			{
				sb.Append("// zero-overhead loop setup instruction");
			}
			else if (InBetween(uiInstruction, 3774873600u, 3825205247u))
			{
				// Immediate loads share this layout: bits 16-18 name the register and bits 19-20
				// its group, so only groups 0-3 can be chosen. The immediate sits in bits 0-15.
				// The two branch forms in the same block ignore these fields.
				uint uiRegNum = BitHelper.GetBits(uiInstruction, 16, 3);
				uint uiRegGroup = BitHelper.GetBits(uiInstruction, 19, 2);
				if (InBetween(uiInstruction, 3774873600u, 3776970751u))
				{
					// The _lo and _hi forms print the 16-bit value unsigned, in hex.
					sb.AppendFormat("{0}_lo = 0x{1:X};", GetRegisterName(uiRegNum, uiRegGroup), Get_uImmediate32(uiInstruction, 16u));
				}
				else if (InBetween(uiInstruction, 3776970752u, 3779067903u))
				{
					// The (X) form sign-extends the 16-bit value. Example: 0xE123FFFF gives
					// register 3, group 0 and value -1, printed R3 = -1 (X) // 0xFFFFFFFF;,
					// because {1:X} formats the int's 32-bit pattern.
					sb.AppendFormat("{0} = {1:D} (X) // 0x{1:X};", GetRegisterName(uiRegNum, uiRegGroup), Get_Immediate32(uiInstruction, 16u));
				}
				else if (InBetween(uiInstruction, 3779067904u, 3781165055u))
				{
					sb.AppendFormat("{0}_hi = 0x{1:X};", GetRegisterName(uiRegNum, uiRegGroup), Get_uImmediate32(uiInstruction, 16u));
				}
				else if (InBetween(uiInstruction, 3783262208u, 3785359359u))
				{
					sb.AppendFormat("{0} = {1:D} (Z)) // 0x{1:X};", GetRegisterName(uiRegNum, uiRegGroup), Get_uImmediate32(uiInstruction, 16u));
				}
				else if (InBetween(uiInstruction, 3791650816u, 3808428031u))
				{
					// Long jump and call read a signed 24-bit field from bits 0-23 and double it.
					// Example: 0xE2000010 gives 16, an offset of 32, so from 0x1000 the target
					// shown is 0x1020.
					int iPCRelM2 = GetPcRelM2(uiInstruction, 25u);
					sb.AppendFormat("JUMP.L {0:D}; // -> @ 0x{1:X}", iPCRelM2, uiStartAddress + iPCRelM2);
				}
				else if (InBetween(uiInstruction, 3808428032u, 3825205247u))
				{
					int iPCRelM2 = GetPcRelM2(uiInstruction, 25u);
					sb.AppendFormat("CALL {0:D}; // -> @ 0x{1:X}", iPCRelM2, uiStartAddress + iPCRelM2);
				}
				else
				{
					sb.Append("// unknown or not handled opcode");
				}
			}
			else if (InBetween(uiInstruction, 3825205248u, 3879731199u))
			{
				// 32-bit loads and stores with a constant offset go to their helper, which reads
				// the register fields from bits 16-21 itself.
				DisassembleLoadStoreWithImmediate_32Bit(uiInstruction, uiStartAddress, sb);
			}
			else if (InBetween(uiInstruction, 3892314112u, 3892379647u))
			{
				// LINK prints an unsigned frame size: bits 0-15 times 4, so a field of 3 prints
				// LINK 12;.
				sb.AppendFormat("LINK {0:D};", Get_uImmediateMod(uiInstruction, 0u, 18u, 4u));
			}
			else if (uiInstruction == 3892379648u)
			{
				sb.AppendFormat("UNLINK;");
			}
			else
			{
				sb.Append("// unknown or not handled opcode");
			}
			// Every 32-bit outcome, known or unknown, reports 4.
			return 4;
		}
		
		/// <summary>
		/// Inclusive at both ends, so a range's first and last values both match. Adjacent ranges
		/// in the chains therefore must not share an endpoint unless the earlier test is meant to
		/// win.
		/// </summary>
		private static bool InBetween(uint uiInstruction, uint uiMin, uint uiMax)
		{
			return uiInstruction >= uiMin && uiInstruction <= uiMax;
		}
		
		/// <summary>
		/// Sub-decodes the 3321888768..3322122296 block passed in by DisassembleInstruction. It
		/// uses the same layout as the other dual-operand 32-bit forms: destination from bits 9-11,
		/// shifted value from bits 3-5, and a shift amount from bits 0-2 printed as a _lo half.
		/// Each match returns at once, and anything left reaches the unknown note.
		/// </summary>
		private static void DisassembleALSHIFTS_32Bit(uint uiInstruction, uint uiStartAddress, StringBuilder sb)
		{
			if (InBetween(uiInstruction, 3321888768u, 3321892415u))
			{
				sb.AppendFormat("R{0:D}_lo = ASHIFT R{1:D}_lo BY R{2:D}_lo;", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				return;
			}
			if (InBetween(uiInstruction, 3321892864u, 3321900607u))
			{
				sb.Append("// ASHIFT Dreg_lo/hi combinations by Dreg_lo to Dreg_lo/hi combinations");
				return;
			}
			if (InBetween(uiInstruction, 3321901056u, 3321904703u))
			{
				sb.AppendFormat("R{0:D}_hi = ASHIFT R{1:D}_hi BY R{2:D}_lo;", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				return;
			}
			if (InBetween(uiInstruction, 3321905152u, 3321908799u))
			{
				sb.AppendFormat("R{0:D}_lo = ASHIFT R{1:D}_lo BY R{2:D}_lo (S);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				return;
			}
			if (InBetween(uiInstruction, 3321909248u, 3321916991u))
			{
				sb.Append("// ASHIFT Dreg_lo/hi combinations by Dreg_lo to Dreg_lo/hi combinations (S)");
				return;
			}
			if (InBetween(uiInstruction, 3321917440u, 3321921087u))
			{
				sb.AppendFormat("R{0:D}_hi = ASHIFT R{1:D}_hi BY R{2:D}_lo (S);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				return;
			}
			if (InBetween(uiInstruction, 3321921536u, 3321925183u))
			{
				sb.AppendFormat("R{0:D}_lo = LSHIFT R{1:D}_lo BY R{2:D}_lo;", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				return;
			}
			if (InBetween(uiInstruction, 3321925632u, 3321933375u))
			{
				sb.Append("// LSHIFT Dreg_lo/hi combinations by Dreg_lo to Dreg_lo/hi combinations");
				return;
			}
			if (InBetween(uiInstruction, 3321933824u, 3321937471u))
			{
				sb.AppendFormat("R{0:D}_hi = LSHIFT R{1:D}_hi BY R{2:D}_lo;", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				return;
			}
			if (InBetween(uiInstruction, 3321954304u, 3321990719u))
			{
				sb.Append("// Vector ASHIFT / LSHIFT to Dreg (V,S)");
				return;
			}
			if (InBetween(uiInstruction, 3322019840u, 3322023487u))
			{
				sb.AppendFormat("R{0:D} = ASHIFT R{1:D} BY R{2:D}_lo;", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				return;
			}
			if (InBetween(uiInstruction, 3322036224u, 3322039871u))
			{
				sb.AppendFormat("R{0:D} = ASHIFT R{1:D} BY R{2:D}_lo (S);", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				return;
			}
			if (InBetween(uiInstruction, 3322052608u, 3322056255u))
			{
				sb.AppendFormat("R{0:D} = LSHIFT R{1:D} BY R{2:D}_lo;", Get_DstParam(uiInstruction), Get_2ndParam(uiInstruction), Get_1stParam(uiInstruction));
				return;
			}
			if (InBetween(uiInstruction, 3322085376u, 3322122296u))
			{
				sb.Append("// ASHIFT / LSHIFT / ROTATE of accumulator by Dreg_lo to accumulator");
				return;
			}
			sb.Append("// unknown opcode");
		}
		
		/// <summary>
		/// Covers 3330277760..3330326527. The shift count is the unsigned 4-bit field at bits 3-6
		/// (0..15), the destination comes from bits 9-11 and the source from bits 0-2. Each of the
		/// first eight blocks prints a fixed operator. Each of the last four spans 4096 values and
		/// lets bit 8 pick &lt;&lt; when clear and &gt;&gt; when set.
		/// </summary>
		private static void DisassembleImmediateShiftsHalfRegs_32Bit(uint uiInstruction, uint uiStartAddress, StringBuilder sb)
		{
			if (InBetween(uiInstruction, 3330277760u, 3330281471u))
			{
				sb.AppendFormat("R{0:D}_lo = R{1:D}_lo >>> {2:D};", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
				return;
			}
			if (InBetween(uiInstruction, 3330281856u, 3330285567u))
			{
				sb.AppendFormat("R{0:D}_lo = R{1:D}_hi >>> {2:D};", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
				return;
			}
			if (InBetween(uiInstruction, 3330285952u, 3330289663u))
			{
				sb.AppendFormat("R{0:D}_hi = R{1:D}_lo >>> {2:D};", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
				return;
			}
			if (InBetween(uiInstruction, 3330290048u, 3330293759u))
			{
				sb.AppendFormat("R{0:D}_hi = R{1:D}_hi >>> {2:D};", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
				return;
			}
			if (InBetween(uiInstruction, 3330293760u, 3330297471u))
			{
				sb.AppendFormat("R{0:D}_lo = R{1:D}_lo >>> {2:D} (S);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
				return;
			}
			if (InBetween(uiInstruction, 3330297856u, 3330301567u))
			{
				sb.AppendFormat("R{0:D}_lo = R{1:D}_hi >>> {2:D} (S);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
				return;
			}
			if (InBetween(uiInstruction, 3330301952u, 3330305663u))
			{
				sb.AppendFormat("R{0:D}_hi = R{1:D}_lo >>> {2:D} (S);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
				return;
			}
			if (InBetween(uiInstruction, 3330306048u, 3330309759u))
			{
				sb.AppendFormat("R{0:D}_hi = R{1:D}_hi >>> {2:D} (S);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
				return;
			}
			if (InBetween(uiInstruction, 3330310144u, 3330314239u))
			{
				// Bit 8 only picks the direction; the count and registers are read the same way
				// either way. Example: with bit 8 clear and a count field of 3, the text is
				// R{d}_lo = R{s}_lo << 3 (S);.
				if (BitHelper.GetBit(uiInstruction, 8) == 0u)
				{
					sb.AppendFormat("R{0:D}_lo = R{1:D}_lo << {2:D} (S);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
					return;
				}
				sb.AppendFormat("R{0:D}_lo = R{1:D}_lo >> {2:D} (S);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
				return;
			}
			else
			{
				if (InBetween(uiInstruction, 3330314240u, 3330318335u))
				{
					if (BitHelper.GetBit(uiInstruction, 8) == 0u)
					{
						sb.AppendFormat("R{0:D}_lo = R{1:D}_hi << {2:D} (S);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
						return;
					}
					sb.AppendFormat("R{0:D}_lo = R{1:D}_hi >> {2:D} (S);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
					return;
				}
				else
				{
					if (InBetween(uiInstruction, 3330318336u, 3330322431u))
					{
						if (BitHelper.GetBit(uiInstruction, 8) == 0u)
						{
							sb.AppendFormat("R{0:D}_hi = R{1:D}_lo << {2:D} (S);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
							return;
						}
						sb.AppendFormat("R{0:D}_hi = R{1:D}_lo >> {2:D} (S);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
						return;
					}
					else
					{
						if (InBetween(uiInstruction, 3330322432u, 3330326527u))
						{
							if (BitHelper.GetBit(uiInstruction, 8) == 0u)
							{
								sb.AppendFormat("R{0:D}_hi = R{1:D}_hi << {2:D} (S);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
								return;
							}
							sb.AppendFormat("R{0:D}_hi = R{1:D}_hi >> {2:D} (S);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 4u));
							return;
						}
						else
						{
							sb.Append("// unknown opcode");
							return;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Full-register immediate shifts take the destination from bits 9-11, the source from bits
		/// 0-2 and an unsigned 5-bit count from bits 3-7 (0..31). ROT reads six bits, 3-8, giving
		/// 0..63.
		/// </summary>
		private static void DisassembleImmediateShifts_32Bit(uint uiInstruction, uint uiStartAddress, StringBuilder sb)
		{
			if (InBetween(uiInstruction, 3330343168u, 3330379775u))
			{
				sb.Append("// vector arithmetic or logical shift with Dreg and uImm5");
				return;
			}
			if (InBetween(uiInstruction, 3330408704u, 3330412543u))
			{
				sb.AppendFormat("R{0:D} = R{1:D} >>> {2:D};", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 5u));
				return;
			}
			if (InBetween(uiInstruction, 3330424832u, 3330428671u))
			{
				sb.AppendFormat("R{0:D} = R{1:D} << {2:D} (S);", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 5u));
				return;
			}
			if (InBetween(uiInstruction, 3330441216u, 3330445311u))
			{
				// Bit 8 switches between the left shift and the logical right shift here; it lies
				// just above the 5-bit count read from bits 3-7.
				if (BitHelper.GetBit(uiInstruction, 8) == 0u)
				{
					sb.AppendFormat("R{0:D} = R{1:D} << {2:D};", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 5u));
					return;
				}
				sb.AppendFormat("R{0:D} = R{1:D} >> {2:D};", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 5u));
				return;
			}
			else
			{
				if (InBetween(uiInstruction, 3330457600u, 3330461695u))
				{
					sb.AppendFormat("R{0:D} = ROT R{1:D} BY {2:D};", Get_DstParam(uiInstruction), Get_1stParam(uiInstruction), Get_uImmediate(uiInstruction, 6u));
					return;
				}
				if (InBetween(uiInstruction, 3330474240u, 3330511352u))
				{
					sb.Append("// arithmetic / logical shift or rotate with accumulator and uImm5/6");
					return;
				}
				sb.Append("// unknown opcode");
				return;
			}
		}
		
		/// <summary>
		/// Decodes 32-bit loads and stores with a signed constant offset. Bits 16-18 give the data
		/// register, and bits 19-21 give the pointer, which is always named in group 1. The offset
		/// is bits 0-15 scaled by the access size (4 for words, 2 for W, 1 for B), then
		/// sign-extended at the scaled width.
		/// </summary>
		private static void DisassembleLoadStoreWithImmediate_32Bit(uint uiInstruction, uint uiStartAddress, StringBuilder sb)
		{
			uint uiReg = BitHelper.GetBits(uiInstruction, 16, 3);
			uint uiPtr = BitHelper.GetBits(uiInstruction, 19, 3);
			if (InBetween(uiInstruction, 3825205248u, 3829399551u))
			{
				// Example: 0xE4190002 gives register 1, pointer 3 and field 2, so the offset is 8
				// and the text is R1 = [P3 + 8];. A field of 0xFFFF becomes 0x3FFFC with bit 17
				// set and prints as -4.
				sb.AppendFormat("R{0:D} = [{1} + {2:D}];", uiReg, GetRegisterName(uiPtr, 1u), Get_ImmediateMod(uiInstruction, 0u, 18u, 4u));
				return;
			}
			if (InBetween(uiInstruction, 3829399552u, 3833593855u))
			{
				// Half-word offsets are the 16 bits times 2 with the sign at bit 16, so the field
				// 0xFFFF prints -2.
				sb.AppendFormat("R{0:D} = W[{1} + {2:D}] (Z);", uiReg, GetRegisterName(uiPtr, 1u), Get_ImmediateMod(uiInstruction, 0u, 17u, 2u));
				return;
			}
			if (InBetween(uiInstruction, 3833593856u, 3837788159u))
			{
				// Byte offsets are the 16 bits unscaled with the sign at bit 15, spanning
				// -32768..32767.
				sb.AppendFormat("R{0:D} = B[{1} + {2:D}] (Z);", uiReg, GetRegisterName(uiPtr, 1u), Get_ImmediateMod(uiInstruction, 0u, 16u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 3841982464u, 3846176767u))
			{
				// Same word-offset layout as the first load, but the loaded register is named in
				// group 1.
				sb.AppendFormat("{0} = [{1} + {2:D}];", GetRegisterName(uiReg, 1u), GetRegisterName(uiPtr, 1u), Get_ImmediateMod(uiInstruction, 0u, 18u, 4u));
				return;
			}
			if (InBetween(uiInstruction, 3846176768u, 3850371071u))
			{
				sb.AppendFormat("R{0:D} = W[{1} + {2:D}] (X);", uiReg, GetRegisterName(uiPtr, 1u), Get_ImmediateMod(uiInstruction, 0u, 17u, 2u));
				return;
			}
			if (InBetween(uiInstruction, 3850371072u, 3854565375u))
			{
				sb.AppendFormat("R{0:D} = B[{1} + {2:D}] (X);", uiReg, GetRegisterName(uiPtr, 1u), Get_ImmediateMod(uiInstruction, 0u, 16u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 3858759680u, 3862953983u))
			{
				// The format arguments keep the load order ({0} data, {1} pointer, {2} offset),
				// and the text simply puts {0} on the right-hand side. These stores name the data
				// register in group 0.
				sb.AppendFormat("[{1} + {2:D}] = {0};", GetRegisterName(uiReg, 0u), GetRegisterName(uiPtr, 1u), Get_ImmediateMod(uiInstruction, 0u, 18u, 4u));
				return;
			}
			if (InBetween(uiInstruction, 3862953984u, 3867148287u))
			{
				sb.AppendFormat("W[{1} + {2:D}] = {0};", GetRegisterName(uiReg, 0u), GetRegisterName(uiPtr, 1u), Get_ImmediateMod(uiInstruction, 0u, 17u, 2u));
				return;
			}
			if (InBetween(uiInstruction, 3867148288u, 3871342591u))
			{
				sb.AppendFormat("B[{1} + {2:D}] = {0};", GetRegisterName(uiReg, 0u), GetRegisterName(uiPtr, 1u), Get_ImmediateMod(uiInstruction, 0u, 16u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 3875536896u, 3879731199u))
			{
				// Stores a group-1 register with the word-offset layout.
				sb.AppendFormat("[{1} + {2:D}] = {0};", GetRegisterName(uiReg, 1u), GetRegisterName(uiPtr, 1u), Get_ImmediateMod(uiInstruction, 0u, 18u, 4u));
				return;
			}
			sb.Append("// unknown opcode");
		}
		
		/// <summary>
		/// Covers 2048..3711 in 64-value blocks. Register compares take the left operand from bits
		/// 0-2 and the right from bits 3-5, and blocks with bit 6 set use group 1. Immediate
		/// compares take a 3-bit constant from bits 3-5: signed (-4..3) for ==, &lt; and &lt;=, and
		/// unsigned (0..7) for the (IU) forms.
		/// </summary>
		private static void DisassembleCompareRegisters_16Bit(uint uiInstruction, uint uiStartAddress, StringBuilder sb)
		{
			if (InBetween(uiInstruction, 2048u, 2111u))
			{
				// Example: 2065 = 2048 + 2*8 + 1 prints CC = R1==R2;.
				sb.AppendFormat("CC = {0}=={1};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 0u));
				return;
			}
			if (InBetween(uiInstruction, 2112u, 2175u))
			{
				sb.AppendFormat("CC = {0}=={1};", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 2176u, 2239u))
			{
				sb.AppendFormat("CC = {0}<{1};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 0u));
				return;
			}
			if (InBetween(uiInstruction, 2240u, 2303u))
			{
				sb.AppendFormat("CC = {0}<{1};", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 2304u, 2367u))
			{
				sb.AppendFormat("CC = {0}<={1};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 0u));
				return;
			}
			if (InBetween(uiInstruction, 2368u, 2431u))
			{
				sb.AppendFormat("CC = {0}<={1};", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 2432u, 2495u))
			{
				sb.AppendFormat("CC = {0}<{1} (IU);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 0u));
				return;
			}
			if (InBetween(uiInstruction, 2496u, 2559u))
			{
				sb.AppendFormat("CC = {0}<{1} (IU);", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 2560u, 2623u))
			{
				sb.AppendFormat("CC = {0}<={1} (IU);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 0u));
				return;
			}
			if (InBetween(uiInstruction, 2624u, 2687u))
			{
				sb.AppendFormat("CC = {0}<={1} (IU);", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
				return;
			}
			// Values 2945..3071 are not tested and reach the unknown note at the end.
			if (InBetween(uiInstruction, 2688u, 2944u))
			{
				sb.Append("// compare accumulator");
				return;
			}
			if (InBetween(uiInstruction, 3072u, 3135u))
			{
				// Example: 3132 = 3072 + 7*8 + 4 gives the signed constant -1 and prints CC =
				// R4==-1;.
				sb.AppendFormat("CC = {0}=={1:D};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_Immediate(uiInstruction, 3u));
				return;
			}
			if (InBetween(uiInstruction, 3136u, 3199u))
			{
				sb.AppendFormat("CC = {0}=={1:D};", Get_ParamRegName(uiInstruction, 1u, 1u), Get_Immediate(uiInstruction, 3u));
				return;
			}
			if (InBetween(uiInstruction, 3200u, 3263u))
			{
				sb.AppendFormat("CC = {0}<{1:D};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_Immediate(uiInstruction, 3u));
				return;
			}
			if (InBetween(uiInstruction, 3264u, 3327u))
			{
				sb.AppendFormat("CC = {0}<{1:D};", Get_ParamRegName(uiInstruction, 1u, 1u), Get_Immediate(uiInstruction, 3u));
				return;
			}
			if (InBetween(uiInstruction, 3328u, 3391u))
			{
				sb.AppendFormat("CC = {0}<={1:D};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_Immediate(uiInstruction, 3u));
				return;
			}
			if (InBetween(uiInstruction, 3392u, 3455u))
			{
				sb.AppendFormat("CC = {0}<={1:D};", Get_ParamRegName(uiInstruction, 1u, 1u), Get_Immediate(uiInstruction, 3u));
				return;
			}
			if (InBetween(uiInstruction, 3456u, 3519u))
			{
				// The (IU) forms use Get_uImmediate, so the bit pattern 7 prints as 7 instead of
				// -1.
				sb.AppendFormat("CC = {0}<{1:D} (IU);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_uImmediate(uiInstruction, 3u));
				return;
			}
			if (InBetween(uiInstruction, 3520u, 3583u))
			{
				sb.AppendFormat("CC = {0}<{1:D} (IU);", Get_ParamRegName(uiInstruction, 1u, 1u), Get_uImmediate(uiInstruction, 3u));
				return;
			}
			if (InBetween(uiInstruction, 3584u, 3647u))
			{
				sb.AppendFormat("CC = {0}<={1:D} (IU);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_uImmediate(uiInstruction, 3u));
				return;
			}
			if (InBetween(uiInstruction, 3648u, 3711u))
			{
				sb.AppendFormat("CC = {0}<={1:D} (IU);", Get_ParamRegName(uiInstruction, 1u, 1u), Get_uImmediate(uiInstruction, 3u));
				return;
			}
			sb.Append("// unknown opcode");
		}
		
		/// <summary>
		/// Sub-decodes 17280..28671 with the shared layout: parameter 1 is bits 0-2, parameter 2 is
		/// bits 3-5 and parameter 3 is bits 6-8, and the three-operand forms print parameter 3 as
		/// the destination. Immediates are read from bit 3 upward: five unsigned bits for bit
		/// numbers and shift counts, and seven signed bits for constant loads and adds.
		/// </summary>
		private static void DisassembleArithmeticStuff_16Bit(uint uiInstruction, uint uiStartAddress, StringBuilder sb)
		{
			if (InBetween(uiInstruction, 17280u, 17343u))
			{
				// Unary forms write the data register in bits 0-2 from the data register in bits
				// 3-5.
				sb.AppendFormat("{0} = -{1};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 0u));
				return;
			}
			if (InBetween(uiInstruction, 17344u, 17407u))
			{
				sb.AppendFormat("{0} = ~{1};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 0u));
				return;
			}
			if (InBetween(uiInstruction, 17408u, 17471u))
			{
				// These pointer forms use group 1 for both operands.
				sb.AppendFormat("{0} -= {1};", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 17472u, 17535u))
			{
				sb.AppendFormat("{0} = {1}<<2;", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 17600u, 17663u))
			{
				sb.AppendFormat("{0} = {1}>>2;", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 17664u, 17727u))
			{
				sb.AppendFormat("{0} = {1}>>1;", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 17728u, 17791u))
			{
				sb.AppendFormat("{0} += {1} (BREV);", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 17792u, 17919u))
			{
				// AppendFormat with an empty argument array appends the text as it is, since the
				// text holds no placeholders.
				sb.AppendFormat("// add with shift on Dreg", new object[0]);
				return;
			}
			if (InBetween(uiInstruction, 18432u, 18687u))
			{
				// The bit number is the unsigned 5-bit field at bits 3-7 (0..31); each operation
				// block is 256 values wide to hold it.
				sb.AppendFormat("CC = !BITTST({0},{1:D});", Get_ParamRegName(uiInstruction, 1u, 0u), Get_uImmediate(uiInstruction, 5u));
				return;
			}
			if (InBetween(uiInstruction, 18688u, 18943u))
			{
				sb.AppendFormat("CC = BITTST({0},{1:D});", Get_ParamRegName(uiInstruction, 1u, 0u), Get_uImmediate(uiInstruction, 5u));
				return;
			}
			if (InBetween(uiInstruction, 18944u, 19199u))
			{
				// Example: 19194 = 18944 + 31*8 + 2 lies in this block and prints BITSET(R2,31);.
				sb.AppendFormat("BITSET({0},{1:D});", Get_ParamRegName(uiInstruction, 1u, 0u), Get_uImmediate(uiInstruction, 5u));
				return;
			}
			if (InBetween(uiInstruction, 19200u, 19455u))
			{
				sb.AppendFormat("BITTGL({0},{1:D});", Get_ParamRegName(uiInstruction, 1u, 0u), Get_uImmediate(uiInstruction, 5u));
				return;
			}
			if (InBetween(uiInstruction, 19456u, 19711u))
			{
				sb.AppendFormat("BITCLR({0},{1:D});", Get_ParamRegName(uiInstruction, 1u, 0u), Get_uImmediate(uiInstruction, 5u));
				return;
			}
			if (InBetween(uiInstruction, 19712u, 19967u))
			{
				sb.AppendFormat("{0} >>>= {1:D};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_uImmediate(uiInstruction, 5u));
				return;
			}
			if (InBetween(uiInstruction, 19968u, 20223u))
			{
				sb.AppendFormat("{0} >>= {1:D};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_uImmediate(uiInstruction, 5u));
				return;
			}
			if (InBetween(uiInstruction, 20224u, 20479u))
			{
				sb.AppendFormat("{0} <<= {1:D};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_uImmediate(uiInstruction, 5u));
				return;
			}
			if (InBetween(uiInstruction, 20480u, 20991u))
			{
				// Example: 20753 = 20480 + 4*64 + 2*8 + 1 prints R4 = R2 + R1;.
				sb.AppendFormat("{0} = {1} + {2};", Get_ParamRegName(uiInstruction, 3u, 0u), Get_ParamRegName(uiInstruction, 2u, 0u), Get_ParamRegName(uiInstruction, 1u, 0u));
				return;
			}
			if (InBetween(uiInstruction, 20992u, 21503u))
			{
				// {2} is written before {1}, so the same fields print in the other order: 21265,
				// which is 20753 + 512, prints R4 = R1 - R2;.
				sb.AppendFormat("{0} = {2} - {1};", Get_ParamRegName(uiInstruction, 3u, 0u), Get_ParamRegName(uiInstruction, 2u, 0u), Get_ParamRegName(uiInstruction, 1u, 0u));
				return;
			}
			if (InBetween(uiInstruction, 21504u, 22015u))
			{
				sb.AppendFormat("{0} = {1} & {2};", Get_ParamRegName(uiInstruction, 3u, 0u), Get_ParamRegName(uiInstruction, 2u, 0u), Get_ParamRegName(uiInstruction, 1u, 0u));
				return;
			}
			if (InBetween(uiInstruction, 22016u, 22527u))
			{
				sb.AppendFormat("{0} = {1} | {2};", Get_ParamRegName(uiInstruction, 3u, 0u), Get_ParamRegName(uiInstruction, 2u, 0u), Get_ParamRegName(uiInstruction, 1u, 0u));
				return;
			}
			if (InBetween(uiInstruction, 22528u, 23039u))
			{
				sb.AppendFormat("{0} = {1} ´` {2};", Get_ParamRegName(uiInstruction, 3u, 0u), Get_ParamRegName(uiInstruction, 2u, 0u), Get_ParamRegName(uiInstruction, 1u, 0u));
				return;
			}
			if (InBetween(uiInstruction, 23040u, 23551u))
			{
				sb.AppendFormat("{0} = {1} + {2};", Get_ParamRegName(uiInstruction, 3u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u), Get_ParamRegName(uiInstruction, 1u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 23552u, 24575u))
			{
				sb.AppendFormat("// add with shift on Preg", new object[0]);
				return;
			}
			if (InBetween(uiInstruction, 24576u, 25599u))
			{
				// Seven signed bits from bit 3 give -64..63. Example: 25595 = 24576 + 127*8 + 3
				// prints R3 = -1 (X);.
				sb.AppendFormat("{0} = {1:D} (X);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_Immediate(uiInstruction, 7u));
				return;
			}
			if (InBetween(uiInstruction, 25600u, 26623u))
			{
				sb.AppendFormat("{0} += {1:D} (X);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_Immediate(uiInstruction, 7u));
				return;
			}
			if (InBetween(uiInstruction, 26624u, 27647u))
			{
				// Pointer forms in 26624..28671 use the same seven signed bits with a group-1
				// register.
				sb.AppendFormat("{0} = {1:D} (X);", Get_ParamRegName(uiInstruction, 1u, 1u), Get_Immediate(uiInstruction, 7u));
				return;
			}
			if (InBetween(uiInstruction, 27648u, 28671u))
			{
				sb.AppendFormat("{0} += {1:D} (X);", Get_ParamRegName(uiInstruction, 1u, 1u), Get_Immediate(uiInstruction, 7u));
				return;
			}
			sb.Append("// unknown opcode");
		}
		
		/// <summary>
		/// Sub-decodes 32768..39743, loads and stores through a pointer. The pointer is always a
		/// group-1 register. The data register comes from bits 0-2 or bits 6-8 depending on the
		/// form, and some forms use another field as a modifier register.
		/// </summary>
		private static void DisassembleLoadStore_16Bit(uint uiInstruction, uint uiStartAddress, StringBuilder sb)
		{
			if (InBetween(uiInstruction, 32768u, 33279u))
			{
				// Example: 32858 = 32768 + 1*64 + 3*8 + 2 prints R1 = [P3++P2];.
				sb.AppendFormat("{0} = [{1}++{2}];", Get_ParamRegName(uiInstruction, 3u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u), Get_ParamRegName(uiInstruction, 1u, 1u));
				return;
			}
			if (InBetween(uiInstruction, 33280u, 33791u))
			{
				// When bits 0-2 and 3-5 hold the same number, the post-modify form is printed as a
				// plain W[...] access. Comparing the group-0 names gives the same result as
				// comparing the two numbers.
				if (Get_ParamRegName(uiInstruction, 1u, 0u) == Get_ParamRegName(uiInstruction, 2u, 0u))
				{
					sb.AppendFormat("{0}_lo = W[{1}];", Get_ParamRegName(uiInstruction, 3u, 0u), Get_ParamRegName(uiInstruction, 1u, 1u));
					return;
				}
				sb.AppendFormat("{0}_lo = W[{1}++{2}];", Get_ParamRegName(uiInstruction, 3u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u), Get_ParamRegName(uiInstruction, 1u, 1u));
				return;
			}
			else
			{
				if (InBetween(uiInstruction, 33792u, 34303u))
				{
					// Same collapse as the _lo case above, tested on the raw field values.
					if (Get_1stParam(uiInstruction) == Get_2ndParam(uiInstruction))
					{
						sb.AppendFormat("{0}_hi = W[{1}];", Get_ParamRegName(uiInstruction, 3u, 0u), Get_ParamRegName(uiInstruction, 1u, 1u));
						return;
					}
					sb.AppendFormat("{0}_hi = W[{1}++{2}];", Get_ParamRegName(uiInstruction, 3u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u), Get_ParamRegName(uiInstruction, 1u, 1u));
					return;
				}
				else
				{
					if (InBetween(uiInstruction, 34305u, 34814u))
					{
						sb.AppendFormat("{0}_hi = W[{1}++{2}] (Z);", Get_ParamRegName(uiInstruction, 3u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u), Get_ParamRegName(uiInstruction, 1u, 1u));
						return;
					}
					if (InBetween(uiInstruction, 36352u, 36863u))
					{
						sb.AppendFormat("{0}_hi = W[{1}++{2}] (X);", Get_ParamRegName(uiInstruction, 3u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u), Get_ParamRegName(uiInstruction, 1u, 1u));
						return;
					}
					if (InBetween(uiInstruction, 34816u, 35327u))
					{
						// Stores in this block take the data register from bits 3-5, the pointer
						// from bits 0-2 and the modifier from bits 6-8, a different field order
						// from the loads above.
						sb.AppendFormat("[{1}++{2}] = {0};", Get_ParamRegName(uiInstruction, 2u, 0u), Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 3u, 1u));
						return;
					}
					if (InBetween(uiInstruction, 35328u, 35839u))
					{
						if (Get_1stParam(uiInstruction) == Get_2ndParam(uiInstruction))
						{
							sb.AppendFormat("W[{1}] = {0}_lo;", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 3u, 1u));
							return;
						}
						sb.AppendFormat("W[{1}++{2}] = {0}_lo;", Get_ParamRegName(uiInstruction, 2u, 0u), Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 3u, 1u));
						return;
					}
					else
					{
						if (InBetween(uiInstruction, 35840u, 36351u))
						{
							if (Get_1stParam(uiInstruction) == Get_2ndParam(uiInstruction))
							{
								sb.AppendFormat("W[{1}] = {0}_hi;", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 3u, 1u));
								return;
							}
							sb.AppendFormat("W[{1}++{2}] = {0}_hi;", Get_ParamRegName(uiInstruction, 2u, 0u), Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 3u, 1u));
							return;
						}
						else
						{
							if (InBetween(uiInstruction, 36864u, 36927u))
							{
								// From here on, single-register loads and stores take the data
								// register from bits 0-2 and the pointer from bits 3-5. Paired
								// 64-value blocks differ in bit 6, which selects group 0 or group
								// 1 for the data register.
								sb.AppendFormat("{0} = [{1}++];", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
								return;
							}
							if (InBetween(uiInstruction, 36928u, 36991u))
							{
								sb.AppendFormat("{0} = [{1}++];", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
								return;
							}
							if (InBetween(uiInstruction, 36992u, 37055u))
							{
								sb.AppendFormat("{0} = [{1}--];", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
								return;
							}
							if (InBetween(uiInstruction, 37056u, 37119u))
							{
								sb.AppendFormat("{0} = [{1}--];", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
								return;
							}
							if (InBetween(uiInstruction, 37120u, 37183u))
							{
								sb.AppendFormat("{0} = [{1}];", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
								return;
							}
							if (InBetween(uiInstruction, 37184u, 37247u))
							{
								sb.AppendFormat("{0} = [{1}];", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
								return;
							}
							if (InBetween(uiInstruction, 37376u, 37439u))
							{
								sb.AppendFormat("[{1}++] = {0};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
								return;
							}
							if (InBetween(uiInstruction, 37440u, 37503u))
							{
								sb.AppendFormat("[{1}++] = {0};", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
								return;
							}
							if (InBetween(uiInstruction, 37504u, 37567u))
							{
								sb.AppendFormat("[{1}--] = {0};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
								return;
							}
							if (InBetween(uiInstruction, 37568u, 37631u))
							{
								sb.AppendFormat("[{1}--] = {0};", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
								return;
							}
							// This 256-value block holds stores from both register groups; bit 6
							// picks the group of the register in bits 0-2.
							if (InBetween(uiInstruction, 37632u, 37887u))
							{
								if (BitHelper.GetBit(uiInstruction, 6) == 0u)
								{
									sb.AppendFormat("[{1}] = {0};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								sb.AppendFormat("[{1}] = {0};", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u));
								return;
							}
							else
							{
								if (InBetween(uiInstruction, 37888u, 37951u))
								{
									// Half-word and byte accesses follow the word forms: data
									// register in bits 0-2 and pointer in bits 3-5. Each block
									// fixes ++, -- or no update, and (Z) or (X) for loads.
									sb.AppendFormat("{0} = W[{1}++] (Z);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 37952u, 38015u))
								{
									sb.AppendFormat("{0} = W[{1}++] (X);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 38016u, 38079u))
								{
									sb.AppendFormat("{0} = W[{1}--] (Z);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 38080u, 38143u))
								{
									sb.AppendFormat("{0} = W[{1}--] (X);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 38144u, 38207u))
								{
									sb.AppendFormat("{0} = W[{1}] (Z);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 38208u, 38271u))
								{
									sb.AppendFormat("{0} = W[{1}] (X);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 38400u, 38463u))
								{
									sb.AppendFormat("W[{1}++] = {0};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 38528u, 38591u))
								{
									sb.AppendFormat("W[{1}--] = {0};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 38656u, 38719u))
								{
									sb.AppendFormat("W[{1}] = {0};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 38912u, 38975u))
								{
									sb.AppendFormat("{0} = B[{1}++] (Z);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 38976u, 39039u))
								{
									sb.AppendFormat("{0} = B[{1}++] (X);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 39040u, 39103u))
								{
									sb.AppendFormat("{0} = B[{1}--] (Z);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 39104u, 39167u))
								{
									sb.AppendFormat("{0} = B[{1}--] (X);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 39168u, 39231u))
								{
									sb.AppendFormat("{0} = B[{1}] (Z);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 39232u, 39295u))
								{
									sb.AppendFormat("{0} = B[{1}] (X);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 39424u, 39487u))
								{
									sb.AppendFormat("B[{1}++] = {0};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 39552u, 39615u))
								{
									sb.AppendFormat("B[{1}--] = {0};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								if (InBetween(uiInstruction, 39680u, 39743u))
								{
									sb.AppendFormat("B[{1}] = {0};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u));
									return;
								}
								sb.Append("// unknown opcode");
								return;
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Sub-decodes 40960..49151. Word forms take the unsigned 4-bit field at bits 6-9 times 4
		/// (0..60), and half-word forms take the same four bits times 2 (0..30). The data register
		/// is bits 0-2 and the pointer bits 3-5 in group 1, except in the FP-relative forms, which
		/// print a fixed FP.
		/// </summary>
		private static void DisassembleLoadStoreWithImmediate_16Bit(uint uiInstruction, uint uiStartAddress, StringBuilder sb)
		{
			if (InBetween(uiInstruction, 40960u, 41983u))
			{
				// Example: 41306 = 40960 + 5*64 + 3*8 + 2 prints R2 = [P3 + 20];.
				sb.AppendFormat("{0} = [{1} + {2:D}];", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u), Get_uImmediateMod(uiInstruction, 6u, 6u, 4u));
				return;
			}
			if (InBetween(uiInstruction, 41984u, 43007u))
			{
				sb.AppendFormat("{0} = W[{1} + {2:D}] (Z);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u), Get_uImmediateMod(uiInstruction, 6u, 5u, 2u));
				return;
			}
			if (InBetween(uiInstruction, 43008u, 44031u))
			{
				sb.AppendFormat("{0} = W[{1} + {2:D}] (X);", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u), Get_uImmediateMod(uiInstruction, 6u, 5u, 2u));
				return;
			}
			if (InBetween(uiInstruction, 44032u, 45055u))
			{
				sb.AppendFormat("{0} = [{1} + {2:D}];", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u), Get_uImmediateMod(uiInstruction, 6u, 6u, 4u));
				return;
			}
			if (InBetween(uiInstruction, 45056u, 46079u))
			{
				sb.AppendFormat("[{1} + {2:D}] = {0};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u), Get_uImmediateMod(uiInstruction, 6u, 6u, 4u));
				return;
			}
			if (InBetween(uiInstruction, 46080u, 47103u))
			{
				sb.AppendFormat("W[{1} + {2:D}] = {0};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ParamRegName(uiInstruction, 2u, 1u), Get_uImmediateMod(uiInstruction, 6u, 5u, 2u));
				return;
			}
			// In the FP-relative forms, bit 3 selects the data or pointer group for bits 0-2. The
			// offset is bits 4-8 times 4, sign-extended at bit 6. Example: a field of 31 gives
			// 124, which has bit 6 set and prints as -4; a field of 16 gives -64.
			if (InBetween(uiInstruction, 47104u, 47615u))
			{
				if (BitHelper.GetBit(uiInstruction, 3) == 0u)
				{
					sb.AppendFormat("{0} = [FP + {1:D}];", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ImmediateMod(uiInstruction, 4u, 7u, 4u));
					return;
				}
				sb.AppendFormat("{0} = [FP + {1:D}];", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ImmediateMod(uiInstruction, 4u, 7u, 4u));
				return;
			}
			else if (InBetween(uiInstruction, 47616u, 48127u))
			{
				if (BitHelper.GetBit(uiInstruction, 3) == 0u)
				{
					sb.AppendFormat("[FP + {1:D}] = {0};", Get_ParamRegName(uiInstruction, 1u, 0u), Get_ImmediateMod(uiInstruction, 4u, 7u, 4u));
					return;
				}
				sb.AppendFormat("[FP + {1:D}] = {0};", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ImmediateMod(uiInstruction, 4u, 7u, 4u));
				return;
			}
			else
			{
				// 48128..49151 stores a group-1 register with the word-offset layout and ends
				// exactly at the 16-bit limit of 49151.
				if (InBetween(uiInstruction, 48128u, 49151u))
				{
					sb.AppendFormat("[{1} + {2:D}] = {0};", Get_ParamRegName(uiInstruction, 1u, 1u), Get_ParamRegName(uiInstruction, 2u, 1u), Get_uImmediateMod(uiInstruction, 6u, 6u, 4u));
					return;
				}
				sb.Append("// unknown opcode");
				return;
			}
		}
		/// <summary>
		/// Reads the low nBitNrStart bits of uiValue as a two's-complement number. When bit
		/// nBitNrStart-1 is set, BitHelper is asked to set the 32 - nBitNrStart bits above the
		/// field from the all-ones value, and the cast to int then yields a negative number.
		/// Callers pass values already cut to the field width, so the clear-sign case returns them
		/// as they are. Example: 6 in a 3-bit field becomes 0xFFFFFFFE, which is -2.
		/// </summary>
		private static int SignExt(uint uiValue, int nBitNrStart)
		{
			if (BitHelper.GetBit(uiValue, nBitNrStart - 1) == 1u)
			{
				BitHelper.SetBits(ref uiValue, nBitNrStart, 32 - nBitNrStart, 4294967295u);
			}
			return (int)uiValue;
		}
		
		/// <summary>
		/// Maps a field position to a name: 1, 2 and 3 read bits 0-2, 3-5 and 6-8, and 4 reads bits
		/// 9-11. The number is then named in regGroup. Any other paramNum gives the literal unknown
		/// register text.
		/// </summary>
		private static string Get_ParamRegName(uint uiInstruction, uint paramNum, uint regGroup)
		{
			switch ((int)paramNum)
			{
			case 1:
				return GetRegisterName(Get_1stParam(uiInstruction), regGroup);
			case 2:
				return GetRegisterName(Get_2ndParam(uiInstruction), regGroup);
			case 3:
				return GetRegisterName(Get_3rdParam(uiInstruction), regGroup);
			case 4:
				return GetRegisterName(Get_DstParam(uiInstruction), regGroup);
			default:
				return "unknown register";
			}
		}
		
		/// <summary>
		/// The four field readers are each three bits wide, at bits 0, 3, 6 and 9; the upper two
		/// are used by the three-operand and 32-bit forms.
		/// </summary>
		private static uint Get_1stParam(uint uiInstruction)
		{
			return BitHelper.GetBits(uiInstruction, 0, 3);
		}
		
		private static uint Get_2ndParam(uint uiInstruction)
		{
			return BitHelper.GetBits(uiInstruction, 3, 3);
		}
		
		private static uint Get_3rdParam(uint uiInstruction)
		{
			return BitHelper.GetBits(uiInstruction, 6, 3);
		}
		
		private static uint Get_DstParam(uint uiInstruction)
		{
			return BitHelper.GetBits(uiInstruction, 9, 3);
		}
		
		/// <summary>
		/// Immediates in 16-bit forms start at bit 3, just above the first register field, and
		/// uiSize is their width.
		/// </summary>
		private static uint Get_uImmediate(uint uiInstruction, uint uiSize)
		{
			return BitHelper.GetBits(uiInstruction, 3, (int)uiSize);
		}
		
		/// <summary>
		/// Signed version of the field: 3 bits holding 5 (binary 101) read as -3.
		/// </summary>
		private static int Get_Immediate(uint uiInstruction, uint uiSize)
		{
			return SignExt(Get_uImmediate(uiInstruction, uiSize), (int)uiSize);
		}
		
		/// <summary>
		/// 32-bit immediates start at bit 0, below the register fields at bit 16 and up.
		/// </summary>
		private static uint Get_uImmediate32(uint uiInstruction, uint uiSize)
		{
			return BitHelper.GetBits(uiInstruction, 0, (int)uiSize);
		}
		
		private static int Get_Immediate32(uint uiInstruction, uint uiSize)
		{
			return SignExt(Get_uImmediate32(uiInstruction, uiSize), (int)uiSize);
		}
		
		/// <summary>
		/// uiSize is reduced by one before reading, so 11 reads 10 bits, 13 reads 12 and 25 reads
		/// 24. The signed field is then doubled into a byte offset. Example: width 11 with low bits
		/// 0x3FF gives -1, which is returned as -2.
		/// </summary>
		private static int GetPcRelM2(uint uiInstruction, uint uiSize)
		{
			uiSize -= 1u;
			return SignExt(BitHelper.GetBits(uiInstruction, 0, (int)uiSize), (int)uiSize) * 2;
		}
		
		/// <summary>
		/// Reads uiSize minus uiModulo/2 bits at uiPos and multiplies them by uiModulo, so the
		/// result again spans uiSize bits. (18, 4) reads 16 bits times 4, (17, 2) reads 16 bits
		/// times 2, and (16, 1) reads 16 bits unscaled because 1/2 is 0 in integer division.
		/// Example: a 16-bit field of 3 with modulo 4 gives 12.
		/// </summary>
		private static uint Get_uImmediateMod(uint uiInstruction, uint uiPos, uint uiSize, uint uiModulo)
		{
			uiSize -= uiModulo / 2u;
			return BitHelper.GetBits(uiInstruction, (int)uiPos, (int)uiSize) * uiModulo;
		}
		
		/// <summary>
		/// Sign-extends at the original uiSize, which is the width after scaling, so the sign bit
		/// is the top bit of the scaled value. Example: 0xFFFF with (18, 4) becomes 0x3FFFC and
		/// returns -4.
		/// </summary>
		private static int Get_ImmediateMod(uint uiInstruction, uint uiPos, uint uiSize, uint uiModulo)
		{
			return SignExt(Get_uImmediateMod(uiInstruction, uiPos, uiSize, uiModulo), (int)uiSize);
		}
		
		/// <summary>
		/// Turns a register number and group into its name. Group 0 gives R1..R7, with 0 spelled
		/// R_PARAM. Group 1 gives P0..P3, then IP, GP, SP and FP. Group 2 splits 0..3 as I0..I3 and
		/// 4..7 as M0..M3, and group 3 does the same with B and L. Group 4 names only 1, 3 and 7.
		/// </summary>
		private static string GetRegisterName(uint regNum, uint regGroup)
		{
			string registerName = "";
			switch (regGroup)
			{
			case 0u:
				if (regNum == 0u)
				{
					registerName = "R_PARAM";
				}
				else
				{
					registerName = "R" + regNum.ToString("d");
				}
				break;
			case 1u:
				if (regNum == 4u)
				{
					registerName = "IP";
				}
				else if (regNum == 5u)
				{
					registerName = "GP";
				}
				else if (regNum == 6u)
				{
					registerName = "SP";
				}
				else if (regNum == 7u)
				{
					registerName = "FP";
				}
				else
				{
					registerName = "P" + regNum.ToString("d");
				}
				break;
			case 2u:
				// Numbers 4..7 are lowered by 4 so the M registers count from 0; 6 prints M2.
				if (regNum > 3u)
				{
					regNum -= 4u;
					registerName = "M" + regNum.ToString("d");
				}
				else
				{
					registerName = "I" + regNum.ToString("d");
				}
				break;
			case 3u:
				// Same split as group 2: 0..3 print as B0..B3, and 7 prints L3.
				if (regNum > 3u)
				{
					regNum -= 4u;
					registerName = "L" + regNum.ToString("d");
				}
				else
				{
					registerName = "B" + regNum.ToString("d");
				}
				break;
			case 4u:
				if (regNum == 1u)
				{
					registerName = "A0.W";
				}
				else if (regNum == 3u)
				{
					registerName = "A1.W";
				}
				else if (regNum == 7u)
				{
					registerName = "RA";
				}
				break;
			}
			return registerName;
		}
	}
}
