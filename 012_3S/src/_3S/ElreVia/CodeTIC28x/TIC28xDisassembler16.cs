using System;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.CodeTIC28x
{
	// Disassembles TI C28 16-bit instruction
	public class TIC28xDisassembler16
	{
        /// <summary>
        /// Formats one instruction word as "address marker code:      text" into sb and returns
        /// false when the text contains '?', which is how undecodable words are reported to the
        /// caller. The caller owns sb; this method only appends to it and adds no line break, so
        /// separating lines is up to the caller. codeGen is dereferenced without a check, so it
        /// must not be null.
        /// </summary>
        public static bool DisassembleInstruction( ushort usInstruction, uint uiInstructionAddress,
            bool bBreakpoint, System.Text.StringBuilder sb,CodeTI codeGen )
        {
            // The FPU flag from codeGen decides whether the floating-point encodings (high byte
            // 0xad, 0xe5, and 0xff with low high nibble 15) are decoded; with it off those words
            // fall through to "???".
            string sInstruction = Disassemble(usInstruction,uiInstructionAddress,codeGen.FPU);
			// Two spaces keep the column width equal to "BP" so that the hex code and text line up
			// whether or not a breakpoint is set.
			string sBPMarker = "  ";
			if (bBreakpoint)
				sBPMarker = "BP";
            // Address as eight hex digits and the instruction as four, e.g. address 0x3F8000 with
            // word 0x9A05 and no breakpoint gives "003F8000    9A05:      MOVB      AL,#5".
            sb.AppendFormat("{0:X8} {1} {2:X4}:      {3}",
				uiInstructionAddress, sBPMarker, usInstruction, sInstruction);
            // Any '?' in the text counts as failure, including the "???" fallback of Disassemble.
            // The line has already been appended at this point, so the caller gets the marked line
            // and the false result together.
            if (sInstruction.IndexOf('?') >= 0)
				return false;
			return true;
		}

        /// <summary>
        /// Decodes a single 16-bit word into mnemonic and operands. The word is first matched by
        /// its top four bits and then by its full high byte. The order matters because a 4-bit
        /// opcode group claims every high byte in its range, e.g. the 0x4_ group covers 0x40..0x4f.
        /// A group returns only when its extra bit checks pass; otherwise it breaks and the
        /// high-byte table is tried. Anything unmatched ends as "???".
        /// </summary>
        private static string Disassemble(ushort usInstruction, uint uiInstructionAddress, bool bFPUEnabled)
        {
            // Splits the word into bytes and nibbles, e.g. 0x5C3A gives low byte 0x3A, high byte
            // 0x5C, nibbles A, 3, C, 5.
            byte ucLowByte = (byte)(usInstruction & 0xff);
            byte ucHighByte = (byte)((usInstruction & 0xff00) >> 8);
            byte ucLowLowNibble = (byte)(ucLowByte & 0xf);
            byte ucLowHighNibble = (byte)(ucLowByte >> 4);
            byte ucHighLowNibble = (byte)(ucHighByte & 0xf);
            byte ucHighHighNibble = (byte)(ucHighByte >> 4);

            // Check for instructions with 4-bit opcode in high nibble
            switch (ucHighHighNibble)
            {
            // The bit number to test is the high byte's low nibble (0..15), and the addressing
            // mode is the whole low byte.
            case 4:
                // TBIT loc16,#bit - Test Bit
                return string.Format("{0,-10}{1},#{2}", "TBIT", Common.Loc(ucLowByte, true), ucHighLowNibble);
            // Bit 3 of the high byte must be set and the register field must be at most 5. High
            // bytes 0x58..0x5d decode here, while 0x5e and 0x5f fall through to the separate MOV
            // AR6/AR7 entries below.
            case 5:
                // MOVZ AR{n},loc16 - Move Zero Extend
                byte AR = (byte)BitHelper.GetBits(ucHighByte,0,3);
                // When this check fails, the break hands the word to the high-byte table, where
                // 0x50..0x57 have their own opcodes.
                if((BitHelper.GetBit(ucHighByte,3)==1) && (AR<=5) )
                {
                return string.Format("{0,-10}AR{1},{2}", "MOVZ", AR, Common.Loc(ucLowByte, true));
                }
                break;
            // The offset is the signed low byte counted in 16-bit words, so it is doubled before
            // being added to the address. For example, at address 0x100 with low byte 0x05 the
            // target is 0x10A.
            case 6:
                // SB disp8,cond - Short (10-bit) Conditional Branch
                Int32 iAddr = (Int32)(uiInstructionAddress + (sbyte)ucLowByte * 2);
                // The raw signed displacement is shown next to the computed target address in
                // parentheses.
                return string.Format("{0,-10}{1},{2}  (0x{3:X8})", "SB", (sbyte)ucLowByte, Common.Cond(ucHighLowNibble), iAddr);
            // Only high bytes 0x78..0x7f decode here; 0x70..0x77 break and are decoded by the
            // high-byte table (XOR, ADD, SUB, POP/PUSH, NOP).
            case 7:
                // AR is reused from the case 5 declaration because switch sections share one
                // scope.
                AR = (byte)BitHelper.GetBits(ucHighByte,0,3);
                if( BitHelper.GetBit(ucHighByte,3)==1 )
                {
                    // MOV loc16,AR{n} - Move A Register Along with a Data-Page Pointer
                    return string.Format("{0,-10}{1},AR{2}", "MOV", Common.Loc(ucLowByte, true), AR);
                }
                // Falls through to the high-byte table when bit 3 of the high byte is clear.
                break;
            // Only high bytes 0xb8..0xbb, where bits 3..2 are 10, are MOVZ DP; the rest of 0xb_
            // goes to the high-byte table.
            case 11:
                if (BitHelper.GetBits(ucHighByte, 2, 2) == 2)
                {
                    // MOVZ DP,#10bitOFFSET - Move Zero Extend to 16-bit
                    ushort usOffset = (ushort)BitHelper.GetBits(usInstruction, 0, 10);
					// This case shows eight hex digits, while MOV DP below shows four, so the two
					// DP forms print differently for the same offset.
					return string.Format("{0,-10}DP,#0x{1:X8}", "MOVZ", usOffset); 
                }
                break;
            // High bytes 0xd8..0xdf hold ADDB/SUBB XARn: bit 7 of the low byte selects subtract,
            // and the other seven bits are the unsigned amount. High bytes 0xd0..0xd5 hold MOVB
            // XARn with a full 8-bit value.
            case 0x0d:
                // MOVB XARn,#8bit  - Move 8-bit Immediate to XARn Register or 
                // ADDB/SUBB XARn,#7bit - Add/Subtract 7-bit Unsigned Immediate
                byte xar = (byte)BitHelper.GetBits(ucHighByte,0,3);
                if( BitHelper.GetBit(ucHighByte,3)==1 )
                {
                    // Masks the low 7 bits, e.g. 0x85 becomes 5 for SUBB.
                    byte b7 = (byte)(usInstruction & 0x7f);
                    if( BitHelper.GetBit(ucLowByte, 7)==1 )
                    {
                        return string.Format("{0,-10}XAR{1},#{2}", "SUBB", xar, b7);
                    }
                    else
                    {
                        return string.Format("{0,-10}XAR{1},#{2}", "ADDB", xar, b7);
                    }

                }
                else if( xar<=5 )
                {
                    return string.Format("{0,-10}XAR{1},#{2}", "MOVB", xar, ucLowByte);
                }
                break;
            // Only high bytes 0xf8..0xfb decode as MOV DP; other 0xf_ bytes continue in the
            // high-byte table.
            case 0x0f:
                if (BitHelper.GetBits(ucHighByte, 2, 2) == 2)
                {
                    //  MOV DP,#10bitOFF - Move Zero Extend to 16-bit
                    ushort usOffset = (ushort)BitHelper.GetBits(usInstruction, 0, 10);
					return string.Format("{0,-10}DP,#0x{1:X4}", "MOV", usOffset); 
                }
                break;
            }

            // Check for instructions with 8-bit opcode in high byte
            switch (ucHighByte)
            {
            case 0x00:
                // In the 0x00 block the low byte is read nibble by nibble. Codes 0x00..0x1f are
                // handled here, and 0x20..0x3f (top three bits 001) are TRAP.
                switch (ucLowHighNibble)
                {
                case 0:
                    switch (ucLowLowNibble)
                    {
                    case 1:
                        // ABORTI - Abort Interrupt
                        return "ABORTI";
                    case 2:
                        // POP IFR - Pop Return Address
                        return string.Format("{0,-10}IFR", "POP");
                    case 3:
                        // POP AR1H:AR0H - Pop High Part of AR1:AR0
                        return string.Format("{0,-10}AR1H:AR0H", "POP");
                    case 4:
                        // PUSH RPC - Push Return Program Counter
                        return string.Format("{0,-10}RPC", "PUSH");
                    case 5:
                        // PUSH AR1H:AR0H - Push High Part of AR1:AR0
                        return string.Format("{0,-10}AR1H:AR0H", "PUSH");
                    case 6:
                        // LRETR - Long Return and Restore RPC
                        return "LRETR";
                    case 7:
                        // POP RPC - Pop Return Address
                        return string.Format("{0,-10}RPC", "POP");
                    }
                    // Unlisted low-nibble values, such as 0x00 and 0x08..0x0f, fall on to the TRAP
                    // test, which then fails, and end as "???".
                    break;
                case 1:
                    // INTR INTx - Interrupt
                    return string.Format("{0,-10}INT{1}", "INTR", ucLowLowNibble);
                }
                // A TRAP vector is the low five bits, 0..31, e.g. low byte 0x25 gives TRAP 0x05.
                if( BitHelper.GetBits( ucLowByte,5,3)==1 )
                {
                    // TRAPK vector - Software Interrupt
                    byte vector = (byte)BitHelper.GetBits( ucLowByte, 0, 5);
                    return string.Format("{0,-10}0x{1:X2}", "TRAP", vector);
                }
                break;
            case 0x01:
                // SUBU ACC,loc16 - Unsigned 32-bit Subtract
                return string.Format("{0,-10}ACC,{1}", "SUBU", Common.Loc(ucLowByte, true));
            case 0x02:
                // MOVB ACC,#8bit - Move 8-Bit Unsigned Immediate
                return string.Format("{0,-10}ACC,#{1}", "MOVB", ucLowByte);
            case 0x03:
                // SUBL ACC,loc32 - Long (32-bit) Subtract
                return string.Format("{0,-10}ACC,{1}", "SUBL", Common.Loc(ucLowByte, false));
            case 0x04:
                // SUB ACC,loc16<<16 - Shifted (16-bit) Subtract
                return string.Format("{0,-10}ACC,{1}<<#16", "SUB", Common.Loc(ucLowByte, true));
            case 0x05:
                // ADD ACC,loc16<<16 - Shifted (16-bit) Add
                return string.Format("{0,-10}ACC,{1}<<#16", "ADD", Common.Loc(ucLowByte, true));
            case 0x06:
                // Low byte 0xbe is read as POP ACC rather than as a loc32 operand; all other
                // values go through Common.Loc.
                if( ucLowByte==0xbe )
                {
                    // POP ACC - Pop Accumulator
                    return string.Format("{0,-10}ACC", "POP");
                }
                // MOVL ACC,loc32 - Move 32-Bit Value to Accumulator
                return string.Format("{0,-10}ACC,{1}", "MOVL", Common.Loc(ucLowByte, false));
            case 0x07:
                // ADDL ACC,loc32 - Long (32-bit) Add
                return string.Format("{0,-10}ACC,{1}", "ADDL", Common.Loc(ucLowByte, false));
            case 0x09:
                // ADDB ACC,#8bit - Add 8-bit Unsigned Immediate
                return string.Format("{0,-10}ACC,#{1}", "ADDB", ucLowByte);
            case 0x0a:
                // INC loc16 - Increment
                return string.Format("{0,-10}{1}", "INC", Common.Loc(ucLowByte, true));
            case 0x0b:
                // DEC loc16 - Decrement
                return string.Format("{0,-10}{1}", "DEC", Common.Loc(ucLowByte, true));
            case 0x0c:
                // ADDCU ACC,loc16 - Unsigned Add with Carry
                return string.Format("{0,-10}ACC,{1}", "ADDCU", Common.Loc(ucLowByte, true));
            case 0x0d:
                // ADDU ACC,loc16 - Unsigned 32-bit Add
                return string.Format("{0,-10}ACC,{1}", "ADDU", Common.Loc(ucLowByte, true));
            case 0x0e:
                // MOVU ACC,loc16 - Move Unsigned 16-bit to 32-bit Accumulator
                return string.Format("{0,-10}ACC,{1}", "MOVU", Common.Loc(ucLowByte, true));
            case 0x0f:
                // CMPL ACC,loc32 - Long (32-bit) Compare ACC - 32-bit Opera
                return string.Format("{0,-10}ACC,{1}", "CMPL", Common.Loc(ucLowByte, false));
            case 0x10:
                // Low byte 0xac is a register-only form, so it is checked before the operand
                // decode.
                if( ucLowByte==0xac )
                {
                    // ADDL ACC,P<<PM - P Register Left-Shift to Accumulator
                    return string.Format("{0,-10}ACC,P<<PM", "ADDL");
                }
                // MOVA T,loc16 - Move P Register with Accumulator Shift
                return string.Format("{0,-10}T,{1}", "MOVA", Common.Loc(ucLowByte, true));
            case 0x11:
                if( ucLowByte==0xac )
                {
                    // SUBL ACC,P<<PM - Subtract P Register Left-Shift from Accumulator
                    return string.Format("{0,-10}ACC,P<<PM", "SUBL");
                }
                // MOVS T,loc16 - Move P Register with Sign Extension
                return string.Format("{0,-10}T,{1}", "MOVS", Common.Loc(ucLowByte, true));
            case 0x13:
                // MPYS P,T,loc16 - Signed Multiply of Product
                return string.Format("{0,-10}P,T,{1}", "MPYS", Common.Loc(ucLowByte, true));
            case 0x16:
                if( ucLowByte==0xac )
                {
                    // MOVL ACC,P<<PM - Move P to Accumulator with Shift
                    return string.Format("{0,-10}ACC,P<<PM", "MOVL");
                }
                // MOVP T,loc16 - Move P Register with Product Shift 
                return string.Format("{0,-10}T,{1}", "MOVP", Common.Loc(ucLowByte, true));
            case 0x17:
                // MPYA P,T,loc16 - Multiply Accumulator of Product
                return string.Format("{0,-10}P,T,{1}", "MPYA", Common.Loc(ucLowByte, true));
            case 0x19:
                // SUBB ACC,#8bit - Subtract 8-Bit Unsigned Immediate From ACC
                return string.Format("{0,-10}ACC,#{1}", "SUBB", ucLowByte);
            case 0x1d:
                // SBBU ACC,loc16 - Unsigned 32-bit With Borrow
                return string.Format("{0,-10}ACC,{1}", "SBBU", Common.Loc(ucLowByte, true));
            case 0x1e:
                // In this block 0xbe and 0xbd are the pop and push special cases; every other low
                // byte is a memory store of ACC.
                if( ucLowByte==0xbe )
                {
                    // POP ACC - Pop Accumulator
                    return string.Format("{0,-10}ACC", "POP");
                }
                if( ucLowByte==0xbd )
                {
                    // PUSH ACC - Push Accumulator 
                    return string.Format("{0,-10}ACC", "PUSH");
                }
                // MOVL loc32,ACC - Move from ACC to Memory
                return string.Format("{0,-10}{1},ACC", "MOVL", Common.Loc(ucLowByte, false));
            case 0x20:
                // MOV loc16,IER - Move 16-bit Memory Value to IER Register
                return string.Format("{0,-10}{1},IER", "MOV", Common.Loc(ucLowByte, true));
            case 0x21:
                // MOV loc16,T - Move T Register to Memory
                return string.Format("{0,-10}{1},T", "MOV", Common.Loc(ucLowByte, true));
            case 0x22:
                // PUSH loc16: Push mem16
                return string.Format("{0,-10}{1}","PUSH", Common.Loc(ucLowByte,true));
            case 0x23:
                // MOV IER,loc16 - Move 16-bit Memory Value to IER Register
                return string.Format("{0,-10}IER,{1}", "MOV", Common.Loc(ucLowByte, true));
            case 0x24:
                // PREAD loc16,*XAR7 - Read Program Space
                return string.Format("{0,-10}{1},*XAR7", "PREAD", Common.Loc(ucLowByte, true));
            case 0x25:
                // MOV ACC,loc16<<16 - Move 16-bit Value to ACC with Shift
                return string.Format("{0,-10}ACC,{1}<<#16", "MOV", Common.Loc(ucLowByte, true));
            case 0x26:
                // PWRITE *XAR7,loc16 - Write Program Space
                return string.Format("{0,-10}*XAR7,{1}", "PWRITE", Common.Loc(ucLowByte, true));
            case 0x27:
                // MOVL PL,loc32  - Load Least Significant P Register
                return string.Format("{0,-10}PL,{1}", "MOVL", Common.Loc(ucLowByte, true));
            case 0x29:
                // CLRC {SXM,OVM,TC,C,INTM,DBGM,PAGE0,VMAP} - Clear 16-bit Status Register Bit
                switch(ucLowByte)
                {
                    case 0x01: return string.Format("{0,-10}SXM","CLRC");
                    case 0x02: return string.Format("{0,-10}OVM","CLRC");
                    case 0x04: return string.Format("{0,-10}TC","CLRC");
                    case 0x08: return string.Format("{0,-10}C","CLRC");
                    case 0x10: return string.Format("{0,-10}INTM","CLRC");
                    case 0x20: return string.Format("{0,-10}DBGM","CLRC");
                    case 0x40: return string.Format("{0,-10}PAGE0","CLRC");
                    // The inner test is always true inside case 0x80, so the second return here is
                    // never reached.
                    case 0x80: if( ucLowByte==0x80 ) return string.Format("{0,-10}VMAP","CLRC");
                        return string.Format("{0,-10}#{1}","CLRC",ucLowByte);
                    default: return string.Format("{0,-10}#{1}","CLRC",ucLowByte);
                }
                break;
            case 0x2a:
                // POP loc16 - Pop 16-bit Value Off the Stack
                return string.Format("{0,-10}{1}","POP",Common.Loc(ucLowByte,true));
            case 0x2b:
                // MOV loc16,#0
                return string.Format("{0,-10}{1},#0","MOV",Common.Loc(ucLowByte,true));
            case 0x2d:
                // MOV T,loc16 - Move Memory Value to T Register
                return string.Format("{0,-10}T,{1}", "MOV", Common.Loc(ucLowByte, true));
            case 0x2f:
                // MOV PH,loc16 - Move 16-bit Memory Value to High P Register
                return string.Format("{0,-10}PH,{1}", "MOV", Common.Loc(ucLowByte, true));
            case 0x30:
                // MPYXU ACC,T,loc16 - Multiply
                return string.Format("{0,-10}ACC,T,{1}", "MPYXU", Common.Loc(ucLowByte, true));
              case 0x31:
                // MPYB P,T,#8bit - Signed by Unsigned
                return string.Format("{0,-10}P,T,#{1}", "MPYB", ucLowByte);
            case 0x32:
                // MPYXU P,T,loc16 - Multiply
                return string.Format("{0,-10}P,T,{1}", "MPYXU", Common.Loc(ucLowByte, true));
            case 0x33:
                // MPY P,T,loc16 - Multiply Signed by Signed
                return string.Format("{0,-10}P,T,{1}", "MPY", Common.Loc(ucLowByte, true));
            case 0x35:
                // MPYB ACC,T,#8bit - Signed by Unsigned
                return string.Format("{0,-10}ACC,T,#{1}", "MPYB", ucLowByte);
            case 0x36:
                // MPYU ACC,T,loc16 - Unsigned by Unsigned
                return string.Format("{0,-10}ACC,T,{1}", "MPYU", Common.Loc(ucLowByte, true));
            case 0x37:
                // MPYU P,T,loc16 - Unsigned by Unsigned
                return string.Format("{0,-10}P,T,{1}", "MPYU", Common.Loc(ucLowByte, true));
            case 0x38:
                // MOVB AL.MSB,loc16 - Move 16-Bit Memory Value to AL MSB
                return string.Format("{0,-10}AL.MSB,{1}", "MOVB", Common.Loc(ucLowByte, true));
            case 0x39:
                // MOVB AH.MSB,loc16 - Move 16-Bit Memory Value to AH MSB
                return string.Format("{0,-10}AH.MSB,{1}", "MOVB", Common.Loc(ucLowByte, true));
            case 0x3a:
                    if( ucLowByte==0xbd )
                    {
                        // PUSH XAR0
                        return string.Format("{0,-10}XAR0", "PUSH");
                    }
                    else if( ucLowByte==0xbe )
                    {
                        // POP XAR0
                        return string.Format("{0,-10}XAR0", "POP");
                    }
                    // MOVL loc32,XAR0 - Move Both 16-Bit Halves
                    return string.Format("{0,-10}{1},XAR0", "MOVL", Common.Loc(ucLowByte, false));
            case 0x3b:
                // As with CLRC, any other mask is printed as a raw immediate, so SETC never yields
                // "???".
                switch(ucLowByte)
                {
                    case 0x01: return string.Format("{0,-10}SXM","SETC");
                    case 0x02: return string.Format("{0,-10}OVM","SETC");
                    case 0x04: return string.Format("{0,-10}TC","SETC");
                    case 0x08: return string.Format("{0,-10}C","SETC");
                    case 0x10: return string.Format("{0,-10}INTM","SETC");
                    case 0x20: return string.Format("{0,-10}DBGM","SETC");
                    case 0x40: return string.Format("{0,-10}PAGE0","SETC");
                    case 0x80: return string.Format("{0,-10}VMAP","SETC");
                    default: return string.Format("{0,-10}#{1}","SETC",ucLowByte);
                }
            case 0x3c:
                // MOVB loc16,AL.LSB - Move 8-Bit Memory Value to AL LSB
                return string.Format("{0,-10}{1},AL.LSB", "MOVB", Common.Loc(ucLowByte, true));
            case 0x3d:
                // MOVB loc16,AH.LSB - Move 8-Bit Memory Value to AH LSB
                return string.Format("{0,-10}{1},AH.LSB", "MOVB", Common.Loc(ucLowByte, true));
            case 0x3e:
                // XAR registers 0..7 come from the low three bits; bit 3 chooses between MOV
                // XARn,PC (set, nibble 5) and LCR (clear, nibble 6).
                switch( ucLowHighNibble )
                {
                    case 0x05:
                        if( BitHelper.GetBit(ucLowByte,3)==1 )
                        {
                            // MOV XARn,PC - Move Program Counter to XARn Register
                            byte n = (byte)BitHelper.GetBits(ucLowByte,0,3);
                            return string.Format("{0,-10}XAR{1},PC", "MOV", n);
                        }
                        break;
                    case 0x06:
                        if( BitHelper.GetBit(ucLowByte,3)==0 )
                        {
                            // LCR *XAR{n} - Long Call
                            byte n = (byte)BitHelper.GetBits(ucLowByte,0,3);
                            return string.Format("{0,-10}*XAR{1}", "LCR", n);
                        }
                        break;
                }
                break;
            case 0x3f:
                // MOV loc16,P - Move P Register to Memory
                return string.Format("{0,-10}{1},P", "MOV", Common.Loc(ucLowByte, true));
            case 0x50:
                // ORB AL,#8bit - OR 8-bit Unsigned Immediate with AL
                return string.Format("{0,-10}AL,#{1}", "ORB", ucLowByte);
            case 0x51:
                // ORB AH,#8bit - OR 8-bit Unsigned Immediate with AH
                return string.Format("{0,-10}AH,#{1}", "ORB", ucLowByte);
            case 0x52:
                // CMPB AL,#8bit - Compare 8-bit Unsigned Immediate to AL
                return string.Format("{0,-10}AL,#{1}", "CMPB", ucLowByte);
            case 0x53:
                // CMPB AH,#8bit - Compare 8-bit Unsigned Immediate to AH
                return string.Format("{0,-10}AH,#{1}", "CMPB", ucLowByte);
            case 0x54:
                // CMP AL,loc16 - Compare AL Register to Memory
                return string.Format("{0,-10}AL,{1}", "CMP", Common.Loc(ucLowByte, true));
            case 0x55:
                // CMP AH,loc16 - Compare AH Register to Memory
                return string.Format("{0,-10}AH,{1}", "CMP", Common.Loc(ucLowByte, true));
            case 0x56:
                // The nibble patterns are checked first. A low byte that matches none of them, or
                // 0x33 falling through the ZAPA check, is then looked up in the exact-value table
                // below.
                switch( ucLowHighNibble )
                {
                case 3:
                    if( ucLowLowNibble==3 )
                    {
                        // ZAPA
                        return string.Format("{0,-10}", "ZAPA");
                    }
                    break;
                // The shift field holds count minus one, so nibble 0..3 means a shift of 1..4 (the
                // field stores count-1).
                case 8:
                    // ASR64 ACC:P,#shift1to4 - 64-bit Signed Shift Right
                    return string.Format("{0,-10}ACC:P,#{1}", "ASR64", ucLowLowNibble + 1);
                case 9:
                    // LSR64 ACC:P,#shift1to4 - 64-bit Unsigned Shift Right
                    return string.Format("{0,-10}ACC:P,#{1}", "LSR64", ucLowLowNibble + 1);
                case 10:
                    // LSL64 ACC:P,#shift1to4 - 64-bit Shift Left
                    return string.Format("{0,-10}ACC:P,#{1}", "LSL64", ucLowLowNibble + 1);
                // 0x56FF is plain XRET, and every other 0x56F_ is XRETC with the nibble read as
                // the condition.
                case 15:
                    if( ucLowByte==0xff )
                    {
                        // XRET - Extended Return From Interrupt
                        return "XRET";
                    }
                    // XRETC cond - Extended Conditional Return from Interrupt or Subroutine
                    // The decoding of the instruction is based on the following special case:
                    // For example, XRETC UNCF (without a condition) is encoded as XRETC EQ 
                    return string.Format("{0,-10}{1}", "XRETC", Common.Cond(ucLowLowNibble));
                }
                switch( ucLowByte )
                {
                case 0x10:
                    // ASRL ACC,T - Long (ACC) Shift Right
                    return string.Format("{0,-10}ACC,T", "ASRL");
                case 0x14:
                    // XB *AL - Load B1 and B2 Registers Indirectly
                    return string.Format("{0,-10}*AL", "XB");
                case 0x16:
                    // CLRC AMODE - Clear AMODE to Normal Addressing Mode
                    return string.Format("{0,-10}AMODE", "CLRC");
                case 0x18:
                    // CMPR 2
                    return string.Format("{0,-10}2", "CMPR");
                case 0x19:
                    // CMPR 1
                    return string.Format("{0,-10}1", "CMPR");
                case 0x1a:
                    // SETC M0M1MAP - Set M0 and M1 Vectors to Point To Memory
                    return string.Format("{0,-10}M0M1MAP", "SETC");
                case 0x1b:
                    // CLRC XF - Clear XF Pin To Low
                    return string.Format("{0,-10}XF", "CLRC");
                case 0x1c:
                    // CMPR 3
                    return string.Format("{0,-10}3", "CMPR");
                case 0x1d:
                    // CMPR 0
                    return string.Format("{0,-10}0", "CMPR");
                case 0x1e:
                    // LPADDR
                    return "LPADDR";
                case 0x1f:
                    // SETC OBJMODE - Set Object Mode (Compatibility Mode)
                    return string.Format("{0,-10}OBJMODE", "SETC");
                case 0x20:
                    // NORM ACC,*- - Normalize ACC Indirectly
                    return string.Format("{0,-10}ACC,*--", "NORM");
                case 0x22:
                    // LSRL ACC,T - Long (ACC) Logical Shift Right
                    return string.Format("{0,-10}ACC,T", "LSRL");
                case 0x24:
                    // NORM ACC,* - Normalize ACC Indirectly
                    return string.Format("{0,-10}ACC,*", "NORM");
                case 0x26:
                    // SETC XF - Set XF Pin To High
                    return string.Format("{0,-10}XF", "SETC");
                case 0x2c:
                    // ASR64 ACC:P,T - 64-bit Signed Shift Right
                    return string.Format("{0,-10}ACC:P,T", "ASR64");
                case 0x30:
                    // NORM ACC,*0-- - Normalize ACC Indirectly
                    return string.Format("{0,-10}ACC,*0--", "NORM");
                case 0x33:
                    // NEGTC ACC - 32-bit Conditional Negate
                    return string.Format("{0,-10}ACC", "NEGTC");
                case 0x34:
                    // XCALL *AL  - Indirect Call
                    return string.Format("{0,-10}*AL", "XCALL");
                case 0x35:
                    // CSB ACC - Cumulative Set Bits
                    return string.Format("{0,-10}ACC", "CSB");
                case 0x36:
                    // CLRC OBJMODE - Clear Object Mode (Enhanced Mode)
                    return string.Format("{0,-10}OBJMODE", "CLRC");
                case 0x38:
                    // MOV PM,AL - Move AL To ACC High, PM To AL
                    return string.Format("{0,-10}PM,AL", "MOV");
                case 0x39:
                    // MOV PM,AH - Move AH To ACC High, PM To AH
                    return string.Format("{0,-10}PM,AH", "MOV");
                case 0x3b:
                    // LSLL ACC,T - Long (ACC) Logical Shift Left
                    return string.Format("{0,-10}ACC,T", "LSLL");
                case 0x3e:
                    // SAT64 ACC:P - Saturate the 64-bit Value in P:ACC 
                    return string.Format("{0,-10}ACC:p", "SAT64");
                // Both this entry and case 0x1a print a M0M1MAP form; here the mnemonic is CLRC.
                case 0x3f:
                    // CLRC M0M1MAP
                    return string.Format("{0,-10}M0M1MAP", "CLRC");
                case 0x52:
                    // LSL64 ACC:P,T - 64-bit Shift Left
                    return string.Format("{0,-10}ACC:P,T", "LSL64");
                case 0x56:
                    // MOV TL,#0
                    return string.Format("{0,-10}TL,#0", "MOV");
                case 0x58:
                    // NEG64 ACC:P - 64-bit Negate
                    return string.Format("{0,-10}ACC:P", "NEG64");
                case 0x5a:
                    // NORM ACC,*++ - Normalize ACC Indirectly
                    return string.Format("{0,-10}ACC,*++", "NORM");
                case 0x5b:
                    // LSR64 ACC:P,T - 64-bit Shift Right
                    return string.Format("{0,-10}ACC:P,T", "LSR64");
                case 0x5c:
                    // CLRC OVC
                    return string.Format("{0,-10}OVC", "CLRC");
                case 0x5e:
                    // CMP64 ACC:P - 64-bit Compare
                    return string.Format("{0,-10}ACC:P", "CMP64");
                case 0x5f:
                    // ABSTC ACC - 32-bit Absolute Value of 2s-Complement Number
                    return string.Format("{0,-10}ACC", "ABSTC");
                case 0x70:
                    // FLIP AL - Flip A0 and A1 Bits in AL
                    return string.Format("{0,-10}AL", "FLIP");
                case 0x71:
                    // FLIP AH - Flip A0 and A1 Bits in AH
                    return string.Format("{0,-10}AH", "FLIP");
                case 0x77:
                    // NORM ACC,*0++ - Normalize ACC Indirectly
                    return string.Format("{0,-10}ACC,*0++", "NORM");
                }
                break;
            case 0x57:
                // MOVH loc16,P - Move P High Register to Memory
                return string.Format("{0,-10}{1},P", "MOVH", Common.Loc(ucLowByte, true));
            case 0x5e:
                // MOV AR6,loc16 - Move 16-Bit Memory Value to AR6
                return string.Format("{0,-10}AR6,{1}", "MOV", Common.Loc(ucLowByte, true));
            case 0x5f:
                // MOV AR7,loc16 - Move 16-Bit Memory Value to AR7
                return string.Format("{0,-10}AR7,{1}", "MOV", Common.Loc(ucLowByte, true));
            case 0x70:
                // XOR AL,loc16 - XOR 16-bit Memory Value with AL
                return string.Format("{0,-10}AL,{1}", "XOR", Common.Loc(ucLowByte, true));
            case 0x71:
                // XOR AH,loc16 - XOR 16-bit Memory Value with AH
                return string.Format("{0,-10}AH,{1}", "XOR", Common.Loc(ucLowByte, true));
            case 0x72:
                // ADD loc16,AL - Add 16-bit Memory Value with AL
                return string.Format("{0,-10}{1},AL", "ADD", Common.Loc(ucLowByte, true));
            case 0x73:
                // ADD loc16,AH - Add 16-bit Memory Value with AH
                return string.Format("{0,-10}{1},AH", "ADD", Common.Loc(ucLowByte, true));
            case 0x74:
                // SUB loc16,AL - Subtract AL From Memory
                return string.Format("{0,-10}{1},AL", "SUB", Common.Loc(ucLowByte, true));
            case 0x75:
                // SUB loc16,AH - Subtract AH From Memory
                return string.Format("{0,-10}{1},AH", "SUB", Common.Loc(ucLowByte, true));
            case 0x76:
                switch (ucLowByte)
                {
                case 0x00:
                    // POP ST1 - Pop Top of Stack to ST1
                    return string.Format("{0,-10}ST1", "POP");
                case 0x01:
                    // POP DP:ST1 - Pop Top of Stack to DP:ST1
                    return string.Format("{0,-10}DP:ST1", "POP");
                case 0x02:
                    // IRET
                    return "IRET";
                case 0x03:
                    // POP DP
                    return string.Format("{0,-10}DP", "POP");
                case 0x04:
                    // LC *XAR7  - Least Significant Byte Load of Program Counter
                    return string.Format("{0,-10}*XAR7", "LC");
                case 0x05:
                    // POP AR3:AR2
                    return string.Format("{0,-10}AR3:AR2", "POP");
                case 0x06:
                    // POP AR5:AR4
                    return string.Format("{0,-10}AR5:AR4", "POP");
                case 0x07:
                    // POP AR1:AR0
                    return string.Format("{0,-10}AR1:AR0", "POP");
                case 0x08:
                    // PUSH ST1
                    return string.Format("{0,-10}ST1", "PUSH");
                case 0x09:
                    // PUSH DP:ST1
                    return string.Format("{0,-10}DP:ST1", "PUSH");
                case 0x0a:
                    // PUSH IFR
                    return string.Format("{0,-10}IFR", "PUSH");
                case 0x0b:
                    // PUSH DP
                    return string.Format("{0,-10}DP", "PUSH");
                case 0x0c:
                    // PUSH AR5:AR4
                    return string.Format("{0,-10}AR5:AR4", "PUSH");
                case 0x0d:
                    // PUSH AR1:AR0
                    return string.Format("{0,-10}AR1:AR0", "PUSH");
                case 0x0e:
                    // PUSH DBGIER
                    return string.Format("{0,-10}DBGIER", "PUSH");
                case 0x0f:
                    // PUSH AR3:AR2
                    return string.Format("{0,-10}AR3:AR2", "PUSH");
                case 0x10:
                    // LRETE - Long Return and Enable Interrupts
                    return "LRETE";
                case 0x11:
                    // POP P
                    return string.Format("{0,-10}P", "POP");
                case 0x12:
                    // POP DBGIER
                    return string.Format("{0,-10}DBGIER", "POP");
                case 0x13:
                    // POP ST0
                    return string.Format("{0,-10}ST0", "POP");
                case 0x14:
                    // LRET - Long Return
                    return "LRET";
                case 0x15:
                    // POP T:ST0
                    return string.Format("{0,-10}T:ST0", "POP");
                case 0x16:
                    // INTR NMI
                    return string.Format("{0,-10}NMI", "INTR");
                case 0x17:
                    // NASP
                    return "NASP";
                case 0x18:
                    // PUSH ST0
                    return string.Format("{0,-10}ST0", "PUSH");
                case 0x19:
                    // PUSH T:ST0
                    return string.Format("{0,-10}T:ST0", "PUSH");
                case 0x1a:
                    // EDIS
                    return "EDIS";
                case 0x1b:
                    // ASP
                    return "ASP";
                case 0x1c:
                    // INTR EMUINT
                    return string.Format("{0,-10}EMUINT", "INTR");
                case 0x1d:
                    // PUSH P
                    return string.Format("{0,-10}P", "PUSH");
                case 0x20:
                    //  LB *XAR7 - Load Program Counter Long Branch
                    return string.Format("{0,-10}*XAR7", "LB");
                case 0x21:
                    // IDLE
                    return "IDLE";
                case 0x22:
                    // EALLOW
                    return "EALLOW";
                case 0x24:
                    // ESTOP1
                    return "ESTOP1";
                case 0x25:
                    // ESTOP0
                    return "ESTOP0";
                }
                break;
            case 0x77:
                {
                    //  NOP #8bit
                    string sImm = string.Empty;
                    // A zero operand prints as "NOP " with a trailing space and no value. This
                    // result is not padded to ten columns like the other mnemonics.
                    if( ucLowByte != 0 )
                        sImm = string.Format("{0}",ucLowByte);
                    return "NOP "+sImm;
                }
            case 0x80:
                // MOVZ AR7,loc16
                return string.Format("{0,-10}AR7,{1}", "MOVZ", Common.Loc(ucLowByte, true));
            case 0x81:
                // ADD ACC,loc16
                return string.Format("{0,-10}ACC,{1}", "ADD", Common.Loc(ucLowByte, true));
            case 0x82:
                // 0xbe in the low byte stands for POP of the register. The high-byte blocks
                // 0x82..0x8e load an XAR from memory, and blocks 0xa0..0xc3 store one.
                if( ucLowByte==0xbe )
                {
                    // POP XAR3
                    return string.Format("{0,-10}XAR3", "POP");
                }
                // MOVL XAR3,loc32 - Move Both 16-Bit Halves
                return string.Format("{0,-10}XAR3,{1}", "MOVL", Common.Loc(ucLowByte, false));
            case 0x83:
                if( ucLowByte==0xbe )
                {
                    // POP XAR5
                    return string.Format("{0,-10}XAR5", "POP");
                }
                // MOVL XAR5,loc32 - Move Both 16-Bit Halves
                return string.Format("{0,-10}XAR5,{1}", "MOVL", Common.Loc(ucLowByte, false));
            case 0x85:
                // MOV ACC,loc16
                return string.Format("{0,-10}ACC,{1}", "MOV", Common.Loc(ucLowByte, true));
            case 0x86:
                if( ucLowByte==0xbe )
                {
                    // POP XAR2
                    return string.Format("{0,-10}XAR2", "POP");
                }
                // MOVL XAR2,loc32 - Move Both 16-Bit Halves
                return string.Format("{0,-10}XAR2,{1}", "MOVL", Common.Loc(ucLowByte, false));
            case 0x87:
                // MOVL XT,loc32 - Move Low Part of P Register to Memory
                return string.Format("{0,-10}XT,{1}", "MOVL", Common.Loc(ucLowByte, false));
            case 0x88:
                // MOVZ AR6,loc16
                return string.Format("{0,-10}AR6,{1}", "MOVZ", Common.Loc(ucLowByte, true));
            case 0x89:
                // AND ACC,loc16
                return string.Format("{0,-10}ACC,{1}", "AND", Common.Loc(ucLowByte, true));
            case 0x8a:
                if( ucLowByte==0xbe )
                {
                    // POP XAR4
                    return string.Format("{0,-10}XAR4", "POP");
                }
                // MOVL XAR4,loc32 - Move Both 16-Bit Halves
                return string.Format("{0,-10}XAR4,{1}", "MOVL", Common.Loc(ucLowByte, false));
            case 0x8b:
                if( ucLowByte==0xbe )
                {
                    // POP XAR1
                    return string.Format("{0,-10}XAR1", "POP");
                }
                // MOVL XAR1,loc32 - Move Both 16-Bit Halves
                return string.Format("{0,-10}XAR1,{1}", "MOVL", Common.Loc(ucLowByte, false));
            case 0x8e:
                if( ucLowByte==0xbe )
                {
                    // POP XAR0
                    return string.Format("{0,-10}XAR0", "POP");
                }
                // MOVL XAR0,loc32 - Move Both 16-Bit Halves
                return string.Format("{0,-10}XAR0,{1}", "MOVL", Common.Loc(ucLowByte, false));
            case 0x90:
                // ANDB AL,#8bit - AND 8-bit Unsigned Immediate with AL
                return string.Format("{0,-10}AL,#{1}", "ANDB", ucLowByte);
            case 0x91:
                // ANDB AH,#8bit - AND 8-bit Unsigned Immediate with AH
                return string.Format("{0,-10}AH,#{1}", "ANDB", ucLowByte);
            case 0x92:
                // MOV AL,loc16 - Move 16-Bit Memory Value to AL
                return string.Format("{0,-10}AL,{1}", "MOV", Common.Loc(ucLowByte, true));
            case 0x93:
                // MOV AH,loc16 - Move 16-Bit Memory Value to AH
                return string.Format("{0,-10}AH,{1}", "MOV", Common.Loc(ucLowByte, true));
            case 0x94:
                // ADD AL,loc16 - Add AL Register with Memory
                return string.Format("{0,-10}AL,{1}", "ADD", Common.Loc(ucLowByte, true));
            case 0x95:
                // ADD AH,loc16 - Add AH Register with Memory
                return string.Format("{0,-10}AH,{1}", "ADD", Common.Loc(ucLowByte, true));
            case 0x96:
                // MOV loc16,AL - Move 16-Bit Memory Value to AL
                return string.Format("{0,-10}{1},AL", "MOV", Common.Loc(ucLowByte, true));
            case 0x97:
                // MOV loc16,AH - Move 16-Bit Memory Value to AH
                return string.Format("{0,-10}{1},AH", "MOV", Common.Loc(ucLowByte, true));
            case 0x98:
                // OR loc16,AL - OR AL Register with Memory
                return string.Format("{0,-10}{1},AL", "OR", Common.Loc(ucLowByte, true));
            case 0x99:
                // OR loc16,AH - OR AH Register with Memory
                return string.Format("{0,-10}{1},AH", "OR", Common.Loc(ucLowByte, true));
            case 0x9a:
                // MOVB AL,#8bit - Move 8-bit Unsigned Immediate to AL
                return string.Format("{0,-10}AL,#{1}", "MOVB", ucLowByte);
            case 0x9b:
                // MOVB AH,#8bit - Move 8-bit Unsigned Immediate to AH
                return string.Format("{0,-10}AH,#{1}", "MOVB", ucLowByte);
            // These ADDB forms print the immediate as signed, e.g. 0xFF gives -1; the other 8-bit
            // immediates in this file print as unsigned.
            case 0x9c:
                // ADDB AL,#8bit - Add 8-Bit Signed Immediate to AL
                return string.Format("{0,-10}AL,#{1}", "ADDB", (sbyte)ucLowByte);
            case 0x9d:
                // ADDB AH,#8bit - Add 8-Bit Signed Immediate to AH
                return string.Format("{0,-10}AH,#{1}", "ADDB", (sbyte)ucLowByte);
            case 0x9e:
                // SUB AL,loc16 - Subtract Memory From AL
                return string.Format("{0,-10}AL,{1}", "SUB", Common.Loc(ucLowByte, true));
            case 0x9f:
                // SUB AH,loc16 - Subtract Memory From AH
                return string.Format("{0,-10}AH,{1}", "SUB", Common.Loc(ucLowByte, true));
            case 0xa0:
                if( ucLowByte==0xbe )
                {
                    // POP XAR5
                    return string.Format("{0,-10}XAR5", "POP");
                }
                if( ucLowByte==0xbd )
                {
                    // PUSH XAR5 
                    return string.Format("{0,-10}XAR5", "PUSH");
                }
                // MOVL loc32,XAR5 - Move Both 16-Bit Halves
                return string.Format("{0,-10}{1},XAR5", "MOVL", Common.Loc(ucLowByte, false));
            case 0xa2:
                if( ucLowByte==0xbe )
                {
                    // POP XAR3
                    return string.Format("{0,-10}XAR3", "POP");
                }
                if( ucLowByte==0xbd )
                {
                    // PUSH XAR3 
                    return string.Format("{0,-10}XAR3", "PUSH");
                }
                // MOVL loc32,XAR3 - Move Both 16-Bit Halves
                return string.Format("{0,-10}{1},XAR3", "MOVL", Common.Loc(ucLowByte, false));
            case 0xa3:
                // MOVL P,loc32 - Move Memory to P Register
                return string.Format("{0,-10}P,{1}", "MOVL", Common.Loc(ucLowByte, false));
            case 0xa5:
                // DMOV loc16 - Move Memory Location to Next Higher
                return string.Format("{0,-10}{1}", "DMOV", Common.Loc(ucLowByte, true));
            case 0xa6:
                // MOVDL XT,loc32 - Move 32-Bit Memory Value (with Sign Extension) into XT Register
                return string.Format("{0,-10}XT,{1}", "MOVDL", Common.Loc(ucLowByte, true));
            case 0xa7:
                // MOVAD T,loc16 - Move Accumulator Shifted by T[15:12] to Memory
                return string.Format("{0,-10}T,{1}", "MOVAD", Common.Loc(ucLowByte, true));
            case 0xa8:
                if( ucLowByte==0xbe )
                {
                    // POP XAR4
                    return string.Format("{0,-10}XAR4", "POP");
                }
                if( ucLowByte==0xbd )
                {
                    // PUSH XAR4 
                    return string.Format("{0,-10}XAR4", "PUSH");
                }
                // MOVL loc32,XAR4 - Move Both 16-Bit Halves
                return string.Format("{0,-10}{1},XAR4", "MOVL", Common.Loc(ucLowByte, false));
            case 0xa9:
                // MOVL loc32,P - Move  P Register to Memory
                return string.Format("{0,-10}{1},P", "MOVL", Common.Loc(ucLowByte, false));
            case 0xaa:
                if( ucLowByte==0xbe )
                {
                    // POP XAR2
                    return string.Format("{0,-10}XAR2", "POP");
                }
                if( ucLowByte==0xbd )
                {
                    // PUSH XAR2 
                    return string.Format("{0,-10}XAR2", "PUSH");
                }
                // MOVL loc32,XAR2 - Move Both 16-Bit Halves
                return string.Format("{0,-10}{1},XAR2", "MOVL", Common.Loc(ucLowByte, false));
            case 0xab:
                if( ucLowByte==0xbd )
                {
                    // PUSH XT - Push (Push16)XT Register onto the Stack
                    return string.Format("{0,-10}XT", "PUSH");
                }
                // MOVL loc32,XT - Move XT Register to Memory
                return string.Format("{0,-10}{1},XT", "MOVL", Common.Loc(ucLowByte, false));
            case 0xad:
                // MOVST0 #flagsmask - Move Flags From ST0
                if( bFPUEnabled )
                    return string.Format("{0,-10}#0x{1:X2}","MOVST0",ucLowByte);
                break;
            case 0xae:
                // SUB ACC,loc16
                return string.Format("{0,-10}ACC,{1}", "SUB", Common.Loc(ucLowByte, true));
            case 0xaf:
                // OR ACC,loc16
                return string.Format("{0,-10}ACC,{1}", "OR", Common.Loc(ucLowByte, true));
            case 0xb2:
                if( ucLowByte==0xbe )
                {
                    // POP XAR1
                    return string.Format("{0,-10}XAR1", "POP");
                }
                if( ucLowByte==0xbd )
                {
                    // PUSH XAR1
                    return string.Format("{0,-10}XAR1", "PUSH");
                }
                // MOVL loc32,XAR1 - Move Both 16-Bit Halves
                return string.Format("{0,-10}{1},XAR1", "MOVL", Common.Loc(ucLowByte, false));
            case 0xb3:
                // MOVH loc16,ACC<<1 - Move ACC Left by 1 to Memory High
                return string.Format("{0,-10}{1},ACC<<1", "MOVH", Common.Loc(ucLowByte, true));
            case 0xb6:
                // MOVB XAR7,#8bit - Move 8-bit Unsigned Immediate to XAR7
                return string.Format("{0,-10}XAR7,#{1}", "MOVB", ucLowByte);
            case 0xb7:
                // XOR ACC,loc16 - XOR Memory with ACC
                return string.Format("{0,-10}ACC,{1}", "XOR", Common.Loc(ucLowByte, true));
            case 0xbe:
                // MOVB XAR6,#8bit - Move 8-bit Unsigned Immediate to XAR6
                return string.Format("{0,-10}XAR6,#{1}", "MOVB", ucLowByte);
            case 0xc0:
                // AND loc16,AL - AL Register AND with Memory
                return string.Format("{0,-10}{1},AL", "AND", Common.Loc(ucLowByte, true));
            case 0xc1:
                // AND loc16,AH - AH Register AND With Memory
                return string.Format("{0,-10}{1},AH", "AND", Common.Loc(ucLowByte, true));
            case 0xc2:
                if( ucLowByte==0xbe )
                {
                    // POP XAR6
                    return string.Format("{0,-10}XAR6", "POP");
                }
                if( ucLowByte==0xbd )
                {
                    // PUSH XAR6 
                    return string.Format("{0,-10}XAR6", "PUSH");
                }
                // MOVL loc32,XAR6 - Move Both 16-Bit Halves
                return string.Format("{0,-10}{1},XAR6", "MOVL", Common.Loc(ucLowByte, false));
            case 0xc3:
                if( ucLowByte==0xbe )
                {
                    // POP XAR7
                    return string.Format("{0,-10}XAR7", "POP");
                }
                if( ucLowByte==0xbd )
                {
                    // PUSH XAR7 
                    return string.Format("{0,-10}XAR7", "PUSH");
                }
                // MOVL loc32,XAR7 - Move Both 16-Bit Halves
                return string.Format("{0,-10}{1},XAR7", "MOVL", Common.Loc(ucLowByte, false));
            case 0xc4:
                if( ucLowByte==0xbe )
                {
                    // POP XAR6
                    return string.Format("{0,-10}XAR6", "POP");
                }
                // MOVL XAR6,loc32 - Move Both 16-Bit Halves
                return string.Format("{0,-10}XAR6,{1}", "MOVL", Common.Loc(ucLowByte, false));
            case 0xc5:
                if( ucLowByte==0xbe )
                {
                    // POP XAR7
                    return string.Format("{0,-10}XAR7", "POP");
                }
                // MOVL XAR7,loc32 - Move Both 16-Bit Halves
                return string.Format("{0,-10}XAR7,{1}", "MOVL", Common.Loc(ucLowByte, false));
            case 0xc6:
                // MOVB AL.LSB,loc16 - Move 8-Bit Memory Value to AL LSB
                return string.Format("{0,-10}AL.LSB,{1}", "MOVB", Common.Loc(ucLowByte, true));
            case 0xc7:
                // MOVB AH.LSB,loc16 - Move 8-Bit Memory Value to AH LSB
                return string.Format("{0,-10}AH.LSB,{1}", "MOVB", Common.Loc(ucLowByte, true));
            case 0xc8:
                // MOVB loc16,AL.MSB - Move 8-Bit Memory Value to AL MSB
                return string.Format("{0,-10}{1},AL.MSB", "MOVB", Common.Loc(ucLowByte, true));
            case 0xc9:
                // MOVB loc16,AH.MSB - Move 8-Bit Memory Value to AH MSB
                return string.Format("{0,-10}{1},AH.MSB", "MOVB", Common.Loc(ucLowByte, true));
            case 0xca:
                // OR AL,loc16 - OR Memory With AL Register
                return string.Format("{0,-10}AL,{1}", "OR", Common.Loc(ucLowByte, true));
            case 0xcb:
                // OR AH,loc16 - OR Memory With AH Register
                return string.Format("{0,-10}AH,{1}", "OR", Common.Loc(ucLowByte, true));
            case 0xce:
                // AND AL,loc16 - AL Register AND With Memory
                return string.Format("{0,-10}AL,{1}", "AND", Common.Loc(ucLowByte, true));
            case 0xcf:
                // AND AH,loc16 - AH Register AND With Memory
                return string.Format("{0,-10}AH,{1}", "AND", Common.Loc(ucLowByte, true));
            case 0xd6:
                // MOVB AR6,#8bit - Move 8-bit Unsigned Immediate to AR6
                return string.Format("{0,-10}AR6,#{1}", "MOVB", ucLowByte);
            case 0xd7:
                // MOVB AR7,#8bit - Move 8-bit Unsigned Immediate to AR7
                return string.Format("{0,-10}AR7,#{1}", "MOVB", ucLowByte);
            case 0xe5:
                // All 0xe5 forms are FPU instructions, so the whole block is skipped when the FPU
                // is off.
                if( bFPUEnabled )
                {
                    switch (ucLowHighNibble)
                    {
                    case 6:
                        if (ucLowLowNibble == 0x02)
                        {
                            // FPU Exception ahndling: RESTORE - Restore FPU Context
                            return string.Format("{0,-10}", "RESTORE");
                        }
                        if (ucLowLowNibble == 0x03)
                        {
                            // FPU Exception ahndling): ZEROA - Zero the FPU Accumulator
                            return string.Format("{0,-10}", "ZEROA");
                        }
                        break;
                    case 8:
                        // TESTTF cond - Test Conditional Floating-Point Flags of ST0
                        string sCond = Common.Cond(ucLowLowNibble);
                        return string.Format("{0,-10}{1}", "TESTTF", sCond);
                    case 9:
                        // Bit 3 must be clear, so the nibble passed to GetFPUReg is 0..7.
                        if (BitHelper.GetBit(ucLowByte, 3) == 0)
                        {
                            // ZERO Rif {Rif=R0H...R7H} - Zero the Floating Point Register
                            return string.Format("{0,-10}{1}", "ZERO", Common.GetFPUReg(ucLowLowNibble));
                        }
                        break;
                    case 10:
                        if (BitHelper.GetBit(ucLowByte, 3) == 0)
                        {
                            // CMPF32 Rif,#0.0 - Compare (32 bit) to 0.0
                            return string.Format("{0,-10}{1},#0.0", "CMPF32", Common.GetFPUReg(ucLowLowNibble));
                        }
                        break;
                    }
                }
                break;
            case 0xea:
                // SUBR loc16,AL
                return string.Format("{0,-10}{1},AL", "SUBR", Common.Loc(ucLowByte, true));
            case 0xeb:
                // SUBR loc16,AH
                return string.Format("{0,-10}{1},AH", "SUBR", Common.Loc(ucLowByte, true));
            case 0xec:
                // SBF disp8,EQ - Conditional Short (16-bit) Branch Far
                Int32 iAddr = (Int32)(uiInstructionAddress + (sbyte)ucLowByte * 2);
                return string.Format("{0,-10}#{1},EQ  (0x{2:X8})", "SBF", (sbyte)ucLowByte, iAddr);
            case 0xed:
                // SBF disp8,NEQ - Conditional Short (16-bit) Branch Far
                iAddr = (Int32)(uiInstructionAddress + (sbyte)ucLowByte * 2);
                return string.Format("{0,-10}#{1},NEQ  (0x{2:X8})", "SBF", (sbyte)ucLowByte, iAddr);
            case 0xee:
                // SBF disp8,TC - Conditional Short (16-bit) Branch Far
                iAddr = (Int32)(uiInstructionAddress + (sbyte)ucLowByte * 2);
                return string.Format("{0,-10}#{1},TC  (0x{2:X8})", "SBF", (sbyte)ucLowByte, iAddr);
            case 0xef:
                // SBF disp8,NTC - Conditional Short (16-bit) Branch Far
                iAddr = (Int32)(uiInstructionAddress + (sbyte)ucLowByte * 2);
                return string.Format("{0,-10}#{1},NTC  (0x{2:X8})", "SBF", (sbyte)ucLowByte, iAddr);
            case 0xf0:
                // XORB AL,#8bit - XOR 8-bit Unsigned Immediate with AL
                return string.Format("{0,-10}AL,#{1}", "XORB", ucLowByte);
            case 0xf1:
                // XORB AH,#8bit - XOR 8-bit Unsigned Immediate with AH
                return string.Format("{0,-10}AH,#{1}", "XORB", ucLowByte);
            case 0xf2:
                // XOR loc16,AL - XOR AL With Memory
                return string.Format("{0,-10}{1},AL", "XOR", Common.Loc(ucLowByte, true));
            case 0xf3:
                // XOR loc16,AH - XOR AH With Memory
                return string.Format("{0,-10}{1},AH", "XOR", Common.Loc(ucLowByte, true));
            case 0xf6:
                // RPT #8bit - Unconditionally Repeat Single Instruction
                return string.Format("{0,-10}#{1}", "RPT", ucLowByte);
            case 0xf7:
                // RPT loc16 - Unconditionally Repeat Single Instruction
                return string.Format("{0,-10}{1}", "RPT", Common.Loc(ucLowByte, true));
            case 0xfc:
                // ADRK #8bit - Conditionally Add Unsigned Immediate to AR(ARP)
                return string.Format("{0,-10}#{1}", "ADRK", ucLowByte);
            case 0xfd:
                // SBRK #8bit - Conditionally Subtract Unsigned Immediate From AR(ARP)
                return string.Format("{0,-10}#{1}", "SBRK", ucLowByte);
            case 0xfe:
                // Bit 7 selects subtract, and the low seven bits (0..127) are the amount, e.g.
                // 0x90 gives SUBB SP,#16.
                byte b7 = (byte)BitHelper.GetBits(ucLowByte,0,7);
                if( BitHelper.GetBit(ucLowByte, 7)==1 )
                {
                        // SUBB SP,#7bit
                        return string.Format("{0,-10}SP,#{1}", "SUBB", b7);
                }
                else
                {
                        // ADDB SP,#7bit
                        return string.Format("{0,-10}SP,#{1}", "ADDB", b7);
                }
            case 0xff:
                // 8-bit opcode in high byte and 4-bit in high nibble
                switch( ucLowHighNibble )
                {
                // In this block shift counts are stored minus one, so nibble 0..15 prints as
                // 1..16.
                case 3:
                    // LSL ACC,#0to15shift - ACC Left Shift
                    return string.Format("{0,-10}ACC,#{1}", "LSL", ucLowLowNibble + 1);
                case 4:
                    // SFR ACC,#0to15shift - ACC Shift Fight
                    return string.Format("{0,-10}ACC,#{1}", "SFR", ucLowLowNibble + 1);
                case 6:
                    if( ucLowLowNibble==0 )
                    {
                        // SXTB AL - Sign Extend 8-Bit to 32-Bit and Add
                        return string.Format("{0,-10}AL", "SXTB");
                    }
                    break;
                // The low three bits select XAR0..7, and bit 3 chooses post-increment (set) or
                // post-decrement (clear).
                case 7:
                    // NORM ACC,XAR{n}++  or ACC,XAR{n}-- - Normalize ACC using Next or Previous XAR 
                    byte n = (byte)BitHelper.GetBits(ucLowByte,0,3);
                    if( BitHelper.GetBit(ucLowByte,3)==1 )
                    {
                        return string.Format("{0,-10}ACC,XAR{1}++", "NORM", n);
                    }
                    else
                    {
                        return string.Format("{0,-10}ACC,XAR{1}--", "NORM", n);
                    }
                case 8:
                    // LSL AL,#0to15shift - Low half Left Shift
                    return string.Format("{0,-10}AL,#{1}", "LSL", ucLowLowNibble + 1);
                case 9:
                    // LSL AH,#0to15shift - High half Left Shift
                    return string.Format("{0,-10}AH,#{1}", "LSL", ucLowLowNibble + 1);
                case 10:
                    // ASR AL,#shift1to16 - Age Signed High half Shift Right
                    return string.Format("{0,-10}AL,#{1}", "ASR", ucLowLowNibble + 1);
                case 11:
                    // ASR AH,#shift1to16 - Age Signed High half Shift Right
                    return string.Format("{0,-10}AH,#{1}", "ASR", ucLowLowNibble + 1);
                case 12:
                    // LSR AL,#shift1to16 - Load High half Shift Right
                    return string.Format("{0,-10}AL,#{1}", "LSR", ucLowLowNibble + 1);
                case 13:
                    // LSR AH,#shift1to16 - Load High half Shift Right
                    return string.Format("{0,-10}AH,#{1}", "LSR", ucLowLowNibble + 1);
                case 15:
                    if (bFPUEnabled)
                    {
                        if( ucLowLowNibble==0x1 )
                        {
                            // POP RB - Pop Rounding Mode Register
                            return string.Format("{0,-10}RB", "POP");
                        }
                        else if( ucLowLowNibble==0x0 )
                        {
                            // PUSH RB - Push Rounding Mode Register
                            return string.Format("{0,-10}RB", "PUSH");
                        }
                    }
                    break;
                }
                // Exact low-byte values are checked only after the nibble forms above, so a low
                // byte like 0x50 is looked up here only because nibble 5 has no pattern case.
                switch (ucLowByte)
                {
                case 0x50:
                    // LSL ACC,T - T Register Left-shift ACC
                    return string.Format("{0,-10}ACC,T", "LSL");
                case 0x51:
                    // SFR ACC,T - T Register Right-Shift ACC
                    return string.Format("{0,-10}ACC,T", "SFR");
                case 0x52:
                    // ROR ACC - ACC-and-Carry Shift Right
                    return string.Format("{0,-10}ACC", "ROR");
                case 0x53:
                    // ROL ACC - ACC-and-Carry Shift Left
                    return string.Format("{0,-10}ACC", "ROL");
                case 0x54:
                    // NEG ACC - 32-Bit Negation of ACC
                    return string.Format("{0,-10}ACC", "NEG");
                case 0x55:
                    // NOT ACC - 32-Bit One's Complement of ACC
                    return string.Format("{0,-10}ACC", "NOT");
                case 0x56:
                    // ABX ACC - Add B to ACC
                    return string.Format("{0,-10}ACC", "ABX");
                case 0x57:
                    // SAT ACC - 32-Bit Conditional Saturation
                    return string.Format("{0,-10}ACC", "SAT");
                case 0x58:
                    // TEST ACC - Test ACC(31) for 32-bit Negative Result
                    return string.Format("{0,-10}ACC", "TEST");
                case 0x59:
                    // CMPL ACC,P<<PM - Long (32-bit) Compare
                    return string.Format("{0,-10}ACC,P<<PM", "CMPL");
                case 0x5a:
                    // MOVL P,ACC - Move ACC to P Register
                    return string.Format("{0,-10}P,ACC", "MOVL");
                case 0x5c:
                    // NEG AL - AL Register Two's Complement
                    return string.Format("{0,-10}AL", "NEG");
                case 0x5d:
                    // NEG AH - AH Register Two's Complement
                    return string.Format("{0,-10}AH", "NEG");
                case 0x5e:
                    // NOT AL - AL Register One's Complement
                    return string.Format("{0,-10}AL", "NOT");
                case 0x5f:
                    // NOT AH - AH Register One's Complement
                    return string.Format("{0,-10}AH", "NOT");
                case 0x62:
                    // LSR AL,T - Logical Shift Right for (High half Nibbles)
                    return string.Format("{0,-10}AL,T", "LSR");
                case 0x63:
                    // LSR AH,T - Logical Shift Right for (High half Nibbles)
                    return string.Format("{0,-10}AH,T", "LSR");
                case 0x64: 
                    // ASR AL,T - Arithmetic Shift Right for (High half Nibbles)
                    return string.Format("{0,-10}AL,T", "ASR");
                case 0x65:
                    // ASR AH,T - Arithmetic Shift Right for (High half Nibbles)
                    return string.Format("{0,-10}AH,T", "ASR");
                case 0x66:
                    // LSL AL,T - Logical Shift Left for (High half Nibbles)
                    return string.Format("{0,-10}AL,T", "LSL");
                case 0x67:
                    // LSL AH,T - Logical Shift Left for (High half Nibbles)
                    return string.Format("{0,-10}AH,T", "LSL");
                case 0x68:
                    // SPM +1 - Product Left Shift Mode with Sign Padding
                    return string.Format("{0,-10}+1", "SPM");
                case 0x69:
                    // SPM 0 - Product Left Shift Mode with No Shift
                    return string.Format("{0,-10}0", "SPM");
                case 0x6a:
                    // SPM -1 - Product Right Shift Mode with Sign Extension
                    return string.Format("{0,-10}-1", "SPM");
                case 0x6b:
                    // SPM -2 - Product Right Shift Mode with 0 Padding
                    return string.Format("{0,-10}-2", "SPM");
                case 0x6c:
                    // SPM -3 - Product Right Shift Mode with 0 Padding 
                    return string.Format("{0,-10}-3", "SPM");
                case 0x6d:
                    // SPM -4 - Product Right Shift Mode with 0 Padding 
                    return string.Format("{0,-10}-4", "SPM");
                case 0x6e:
                    // SPM -5 - Product Right Shift Mode with 0 Padding 
                    return string.Format("{0,-10}-5", "SPM");
                case 0x6f:
                    // SPM -6 - Product Right Shift Mode with 0 Padding 
                    return string.Format("{0,-10}-6", "SPM");
                }
                break;
            }

            // The '?' characters are what make DisassembleInstruction return false; any new
            // failure text must keep a '?' for callers to detect it.
            return "???";
        }
	}
}
