/*
 * Turns one 32-bit TIC28x instruction word into a line of assembler text for a listing.
 * DisassembleInstruction is the only public entry point: it calls Disassemble, then appends the
 * address, a breakpoint marker, the raw word and the decoded text to the caller's StringBuilder,
 * and reports whether decoding succeeded. Disassemble writes the word into the shared static union
 * and copies its halves, bytes and five nibbles into locals. It then walks nested switches keyed
 * first on b3, then mostly on l4 and l3, with further checks on b1, l2 or single bits before it
 * picks a mnemonic. Operand text comes from the Common helpers, FPU opcodes decode only when the
 * caller's FPU flag is set, and any word that no branch accepts yields "???".
 */
using System;
using System.Text;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.CodeTIC28x {
   /// <summary>
   /// Holds no instance state: both methods are static, and the only shared data is s_union.
   /// </summary>
   public class TIC28xDisassembler32 {

      /// <summary>
      /// Scratch union used by every call. Disassemble overwrites m_uint at the start of each
      /// decode and copies every view it needs into locals straight away, so the decoding logic
      /// works only on those locals.
      /// </summary>
      private static Int32Union s_union;

      #region Public Methods

      /// <summary>
      /// Appends one listing entry and returns whether the word decoded. uiInstructionAddress is
      /// used both for display and as the base for PC-relative branch targets. codeGen contributes
      /// only its FPU flag, which gates the 0xB5, 0xBD, 0xBF and 0xE0 to 0xE8 families. The
      /// StringBuilder is appended to, not cleared, and no line break is added, so the caller
      /// decides how entries are separated.
      /// </summary>
      public static bool DisassembleInstruction(uint uiInstruction, uint uiInstructionAddress, bool bBreakpoint, StringBuilder sb, CodeTI codeGen) {
         // Decoding is done before any output so that the '?' test below can inspect the finished
         // text.
         string name = Disassemble(uiInstruction, uiInstructionAddress, codeGen.FPU);
         // Two spaces keep the columns aligned when there is no breakpoint, because they match the
         // width of "BP".
         string bp = "  ";

         if (bBreakpoint) {
            bp = "BP";
         }

         // The address and the raw word are zero-padded to eight hex digits. Example: address
         // 0x3F8000, bBreakpoint true, word 0x12 and decoded text "???" give "003F8000 BP
         // 00000012:  ???".
         sb.AppendFormat("{0:X8} {1} {2:X8}:  {3}", uiInstructionAddress, bp, uiInstruction, name);

         // A '?' anywhere in the text counts as failure. This covers the "???" fallback and the
         // "?????" placeholder mnemonic of the 0xE7 group. Such lines are still appended, so the
         // listing shows the raw word either way.
         if (name.IndexOf('?') >= 0) {
            return false;
         }

         return true;
      }


      #endregion

      #region Privte Methods

      /// <summary>
      /// Decodes by narrowing: b3 picks the opcode family, nibbles of b2 and b1 pick the
      /// instruction, and the remaining bits fill the operands. Every accepted path returns at
      /// once. A break that leaves the outer switch means no pattern matched and ends in "???". The
      /// mnemonic is left-aligned in a 10-character column ({0,-10}), so operands always start at
      /// the same column; for example "AND" is followed by seven spaces. uiInstructionAddress is
      /// used only for branch targets, and bFPUEnabled gates the FPU families.
      /// </summary>
      private static string Disassemble(uint uiInstruction, uint uiInstructionAddress, bool bFPUEnabled) {

         // Writing m_uint and then reading the other members reinterprets the same word. The
         // decode uses us0 and s0 for 16-bit immediates and offsets, b3 as the family selector, b2
         // and b1 for sub-opcodes, and b0 mostly as the loc operand.
         s_union.m_uint = uiInstruction;
         // s0 and s1 are signed views of the same halves as us0 and us1. They feed the signed
         // immediates and the PC-relative offsets of BANZ, BAR, BF and B.
         ushort us0 = s_union.m_ushort0;
         ushort us1 = s_union.m_ushort1;
         short s0 = s_union.m_short0;
         short s1 = s_union.m_short1;
         byte b0 = s_union.m_byte0;
         byte b1 = s_union.m_byte1;
         byte b2 = s_union.m_byte2;
         byte b3 = s_union.m_byte3;

         // Nibble naming: l0 is the upper nibble of b0, l1 and l2 are the lower and upper nibbles
         // of b1, and l3 and l4 are the lower and upper nibbles of b2. The lower nibble of b0 gets
         // no name. Example: b2 = 0x3A gives l4 = 3 and l3 = 0xA.
         byte l0 = (byte) (b0 >> 4);
         byte l1 = (byte) (b1 & 0x0f);
         byte l2 = (byte) ((b1 >> 4) & 0x0f);
         byte l3 = (byte) (b2 & 0x0f);
         byte l4 = (byte) ((b2 >> 4) & 0x0f);

         // Outer dispatch on b3. Each case either returns text or breaks out to the "???" at the
         // end.
         switch (b3) {
         case 0x00: {
               // BANZ is chosen when l4 is zero and bit 3 of us1 is set. Otherwise the same b3
               // value carries a 22-bit immediate whose kind comes from bits 6 and 7 of us1.
               if (l4 == 0 && BitHelper.GetBit(us1, 3) == 1) {
                  // '1111 1100 oooo mmmm'   BANZ *ARn++/--,OFFSET16
                  int nBranchAddress = (int) uiInstructionAddress + s1 * 2;
                  // The target is PC-relative: s1 is signed and doubled before it is added to the
                  // address. Example: address 0x1000 and s1 = -4 give 0x1000 - 8 = 0x0FF8. us0 is
                  // printed as a four-digit hex immediate, and Common.GetAuxReg renders the
                  // auxiliary-register operand from us1.
                  return string.Format("{0,-10}#0x{1:X4}, {2}  (0x{3:X8})", "BANZ", us0, Common.GetAuxReg(us1, 0, true), nBranchAddress);
               } else {
                  // The 22-bit field from bit 0 is the value printed for LB, LC and FFC. It is
                  // extracted before the kind is known because all three forms share it.
                  uint uiProLong = BitHelper.GetBits(uiInstruction, 0, 22);
                  // Kind field: 1 is LB, 2 is LC and 3 is FFC XAR7. A value of 0 matches nothing
                  // and falls through to "???".
                  uint auxReg = BitHelper.GetBits(us1, 6, 2);
                  if (auxReg == 1) {
                     // '1111 1110 01aa aaaa'   LB #0:24 VALUE
                     return string.Format("{0,-10}#0x{1:X8}", "LB", uiProLong);
                  } else if (auxReg == 2) {
                     // '1111 1110 01aa aaaa'   LC #0:24 VALUE
                     return string.Format("{0,-10}#0x{1:X8}", "LC", uiProLong);
                  } else if (auxReg == 3) {
                     // '1111 1110 01aa aaaa'   FFC XAR7,#0:24 VALUE
                     return string.Format("{0,-10}{1}#0x{2:X8}", "FFC", "XAR7", uiProLong);
                  }
               }
            }
            // Reached only when the kind field is 0; leaves the outer switch, which gives the
            // "???" result.
            break;

         // Cases 0x08 to 0x34 share one layout: b2 goes to Common.Loc with the 16-bit flag, and
         // the low half is the immediate. s0 prints it as signed decimal and us0 as unsigned, so
         // 0xFFFF shows as -1 for ADD but as 65535 for MAC.
         case 0x08:
            // '1111 1111 kkkk kkkk kkkk kkkk 1000 1010'   ADD *, #16bit signed
            return string.Format("{0,-10}{1},#{2}", "ADD", Common.Loc(b2, true), s0);

         case 0x14:
            // '1111 1111 kkkk kkkk kkkk kkkk 0001 0100'   MAC Xmem, #16bitSigned
            return string.Format("{0,-10}{1},{2},#{3}", "MAC", "P", Common.Loc(b2, true), us0);

         // MPYA differs from MAC in its printed form only by reading the immediate as signed (s0);
         // both print P as a fixed first operand.
         case 0x15:
            // '1111 1111 kkkk kkkk kkkk kkkk 0001 0101'   MPYA Xmem, #16bitSigned
            return string.Format("{0,-10}{1},{2},#{3}", "MPYA", "P", Common.Loc(b2, true), s0);

         // AND and CMP print s0 while OR and XOR print us0, so an immediate of 0x8000 shows as
         // -32768 for AND but 32768 for OR.
         case 0x18:
            // '1111 1111 kkkk kkkk kkkk kkkk 0001 1000'   AND *, #16bit unsigned, SHIFT
            return string.Format("{0,-10}{1},#{2}", "AND", Common.Loc(b2, true), s0);

         case 0x1a:
            // '1111 1111 kkkk kkkk kkkk kkkk 0001 1010'   OR *, #16bit unsigned, SHIFT
            return string.Format("{0,-10}{1},#{2}", "OR", Common.Loc(b2, true), us0);

         case 0x1b:
            // '1111 1111 kkkk kkkk kkkk kkkk 0001 1011'   CMPL *, #16bitSigned   Same as CMP #16bitSigned.
            return string.Format("{0,-10}{1},#{2}", "CMP", Common.Loc(b2, true), s0);

         case 0x1c:
            // '1111 1111 kkkk kkkk kkkk kkkk 0001 1100'   XOR *, #16bit unsigned, SHIFT
            return string.Format("{0,-10}{1},#{2}", "XOR", Common.Loc(b2, true), us0);

         // MOV, LOOPZ and LOOPNZ print the immediate as unsigned decimal with no hex prefix, with
         // the location from b2 first.
         case 0x28:
            // '1111 1111 kkkk kkkk nnnn pppp 0010 1000'   MOV *, #16bit
            return string.Format("{0,-10}{1},#{2}", "MOV", Common.Loc(b2, true), us0);

         case 0x2c:
            // '1111 1111 kkkk kkkk nnnn pppp 0010 1100'   LOOPZ *, #16bit
            return string.Format("{0,-10}{1},#{2}", "LOOPZ", Common.Loc(b2, true), us0);

         case 0x2e:
            // '1111 1111 kkkk kkkk nnnn pppp 0010 1110'   LOOPNZ *, #16bit
            return string.Format("{0,-10}{1},#{2}", "LOOPNZ", Common.Loc(b2, true), us0);

         case 0x34:
            // '1111 1111 kkkk kkkk kkkk kkkk 0011 0100'   MPY ACC, Xmem, #16bit signed
            return string.Format("{0,-10}{1},{2},#{3}", "MPY", "ACC", Common.Loc(b2, true), us0);

         // The 0x3E family selects on l4, the upper nibble of b2. For AND, OR and XOR on ACC, l1
         // is a left-shift count that is printed only when it is nonzero.
         case 0x3e:
            switch (l4) {
            case 0x00: {
                  // '1111 1111 kkkk kkkk ssss 0011 0000 1110'   AND    ACC, #16bitHex << (0 to 15) 
                  if (l1 > 0) {
                     // Example: us0 = 255 and l1 = 4 give "AND       ACC,#255 << #4". With l1 = 0
                     // the shift part is dropped and the text is "AND       ACC,#255".
                     return string.Format("{0,-10}{1},#{2} << #{3}", "AND", "ACC", us0, l1);
                  } else {
                     return string.Format("{0,-10}{1},#{2}", "AND", "ACC", us0);
                  }
               }

            case 0x01: {
                  // '1111 1111 kkkk kkkk ssss 0011 0010 1110'   OR     ACC, #16bitHex << (0 to 15)
                  if (l1 > 0) {
                     return string.Format("{0,-10}{1},#{2} << #{3}", "OR", "ACC", us0, l1);
                  } else {
                     return string.Format("{0,-10}{1},#{2}", "OR", "ACC", us0);
                  }
               }

            case 0x02: {
                  // '1111 1111 kkkk kkkk ssss 0011 0100 1110'   XOR    ACC, #16bitHex << (0 to 15) 
                  if (l1 > 0) {
                     return string.Format("{0,-10}{1},#{2} << #{3}", "XOR", "ACC", us0, l1);
                  } else {
                     return string.Format("{0,-10}{1},#{2}", "XOR", "ACC", us0);
                  }
               }
            // For XBANZ, the low three bits of b2 give the ARP number and bit 3 picks one of two
            // addressing forms. l4 chooses the pair: 3 gives *++ (bit set) or * (clear), and 4
            // gives *0++ or *--.
            case 0x03: {
                  byte pmem3 = (byte) BitHelper.GetBits(b2, 0, 3);
                  if (BitHelper.GetBit(b2, 3) == 1) {
                     // The address prints as four hex digits. Example: us0 = 0x0123 and b2 = 0x3D
                     // (l4 = 3, bit 3 set, low bits 5) give "XBANZ     0x0123,*++,ARP5".
                     return string.Format("{0,-10}0x{1:X4},*++,ARP{2}", "XBANZ", us0, pmem3);
                  } else {
                     return string.Format("{0,-10}0x{1:X4},*,ARP{2}", "XBANZ", us0, pmem3);
                  }
               }
            case 0x04: {
                  byte pmem3 = (byte) BitHelper.GetBits(b2, 0, 3);
                  if (BitHelper.GetBit(b2, 3) == 1) {
                     return string.Format("{0,-10}0x{1:X4},*0++,ARP{2}", "XBANZ", us0, pmem3);
                  } else {
                     return string.Format("{0,-10}0x{1:X4},*--,ARP{2}", "XBANZ", us0, pmem3);
                  }
               }
            // With l4 = 5, only a clear bit 3 (the *0-- form) is accepted. With bit 3 set, the
            // code breaks to "???".
            case 0x05: {
                  if (BitHelper.GetBit(b2, 3) == 0) {
                     byte pmem3 = (byte) BitHelper.GetBits(b2, 0, 3);
                     return string.Format("{0,-10}0x{1:X4},*0--,ARP{2}", "XBANZ", us0, pmem3);
                  }
               }
               break;

            // XCALL needs bit 3 of b2 set, and XB (l4 = 7) needs it clear. The other setting of
            // each falls through to "???".
            case 0x06: {
                  if (BitHelper.GetBit(b2, 3) == 1) {
                     // '1111 1111 pppp pppp pppp pppp 0011 1100 0arr'   XCALL
                     byte pmem3 = (byte) BitHelper.GetBits(b2, 0, 3);
                     return string.Format("{0,-10}0x{1:X4},*,ARP{2}", "XCALL", us0, pmem3);
                  }
               }
               break;

            case 0x07: {
                  if (BitHelper.GetBit(b2, 3) == 0) {
                     // '1111 1111 pppp pppp pppp pppp 0011 1110 0arr'   XB
                     byte pmem3 = (byte) BitHelper.GetBits(b2, 0, 3);
                     return string.Format("{0,-10}0x{1:X4},*,ARP{2}", "XB", us0, pmem3);
                  }
               }
               break;
            }
            // Reached for l4 values 8 to 15, or when one of the bit-3 checks above rejects the
            // word.
            break;

         // The 0x56 family: l4 and then l3, both from b2, select the instruction. Where a location
         // is printed, it comes from b0. b1 is required to be zero, compared with specific values,
         // or split into l2 and l1 as shift, bit or condition fields.
         case 0x56:
            switch (l4) {
            case 0x00:
               switch (l3) {
               case 0x00: {
                     // l2 must be 0 so that b1 carries only the shift field. The printed shift is
                     // l1 + 1, which ranges from 1 to 16. Example: l1 = 0 prints "<< #1" and l1 =
                     // 15 prints "<< #16".
                     if (l2 == 0) {
                        return string.Format("{0,-10}ACC,{1} << #{2}", "SUB", Common.Loc(b0, true), l1 + 1);
                     }
                  }
                  // Reached when l2 is nonzero.
                  break;

               case 0x01: {
                     // '???? ???? ???? ???? ssss 0101 0001 offs'   ADDL loc32, ACC
                     if (b1 == 0) {
                        // ADDL passes false to Loc, the flag this decoder uses for the 32-bit
                        // location forms.
                        return string.Format("{0,-10}{1},ACC", "ADDL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x02: {
                     //  '???? ???? ???? ???? 0000 0101 0010'   MOV OVC, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}OVC,{1}", "MOV", Common.Loc(b0, true));
                     }
                  }
                  break;

               case 0x03: {
                     // '???? ???? ???? ???? ssss 0101 0011 offs '   MOV ACC, loc16 << #1 with offset bits
                     if (l2 == 0) {
                        // Uses the same l1 + 1 shift rule as SUB above, and likewise requires l2 =
                        // 0.
                        return string.Format("{0,-10}ACC,{1} << #{2}", "MOV", Common.Loc(b0, true), l1 + 1);
                     }
                  }
                  break;

               case 0x04: {
                     if (l2 == 0) {
                        return string.Format("{0,-10}ACC,{1} << #{2}", "ADD", Common.Loc(b0, true), l1 + 1);
                     }
                  }
                  break; // '???? ???? ???? ???? ssss 0101 0100 offs'   ADD    loc16<<#1, ACC with offset bits

               case 0x05: {
                     //  '???? ???? ???? ???? 0000 0101 0101'   IMPYL P, XT, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}P,XT{1}", "IMPYL", Common.Loc(b0, false));
                     }
                  }
                  break;

               // MOV ACC,loc << T requires b1 = 0 and prints the register T as the shift operand
               // instead of a number.
               case 0x06:
                  // '???? ???? ???? ???? ssss 0101 0110 offs'   MOV ACC, loc16<<T with offset bits
                  if (b1 == 0) {
                     return string.Format("{0,-10}ACC,{1} << T", "MOV", Common.Loc(b0, true));
                  }
                  break;

               case 0x07: {
                     //  '???? ???? ???? ???? 1000 0101 0111'   MAC P, loc16, *XAR7++
                     if (b1 == 0x87) {
                        return string.Format("{0,-10}P,{1},*XAR7++", "MAC", Common.Loc(b0, true));
                     } else if (b1 == 0xC7) { // '11000111'
                                              //  '???? ???? ???? ???? 1100 0111 0111'   MAC P, loc16, *XAR7
                        return string.Format("{0,-10}P,{1},*XAR7", "MAC", Common.Loc(b0, true));
                     }
                  }
                  break;

               // No field is checked here. The low half is printed as unsigned decimal with a
               // fixed shift of 16, which the OR and XOR cases at l4 = 4 also do.
               case 0x08: {
                     // '???? ???? ???? ???? ssss 0101 1000 K_16'   AND ACC, K_16 << #16
                     return string.Format("{0,-10}ACC,#{1} << #16", "AND", us0);
                  }

               // TCLR and TSET take the bit number directly from l1 (0 to 15) and require l2 = 0.
               case 0x09:
                  // '???? ???? ???? ???? ssss 0101 1001 bbb '   TCLR loc16, #bit
                  if (l2 == 0) {
                     return string.Format("{0,-10}{1},#{2}", "TCLR", Common.Loc(b0, true), l1);
                  }
                  break;

               // l3 values 0x0A to 0x0C and 0x0E to 0x0F print XBANZ with us0 as a four-digit hex
               // target and a fixed addressing form. No bits beyond the selectors are checked.
               case 0x0A: {
                     //  '???? ???? pppp pppp pppp pppp 0101 1010 0arr'   XBANZ **,**
                     return string.Format("{0,-10}0x{1:X4},*++", "XBANZ", us0);
                  }

               case 0x0B: {
                     //  '???? ???? pppp pppp pppp pppp 0101 1011 0arr'   XBANZ **,**
                     return string.Format("{0,-10}0x{1:X4},*--", "XBANZ", us0);
                  }

               case 0x0C: {
                     //  '???? ???? pppp pppp pppp pppp 0101 1100 0arr'   XBANZ **,**
                     return string.Format("{0,-10}0x{1:X4},*", "XBANZ", us0);
                  }

               case 0x0D:
                  // '???? ???? ???? ???? ssss 0101 1101 bbb '   TSET loc16, #bit
                  if (l2 == 0) {
                     return string.Format("{0,-10}{1},#{2}", "TSET", Common.Loc(b0, true), l1);
                  }
                  break;

               case 0x0E: {
                     //  '???? ???? pppp pppp pppp pppp 0101 1010 0arr'   XBANZ **,**
                     return string.Format("{0,-10}0x{1:X4},*0++", "XBANZ", us0);
                  }

               case 0x0F: {
                     //  '???? ???? pppp pppp pppp pppp 0101 1011 0arr'   XBANZ **,**
                     return string.Format("{0,-10}0x{1:X4},*0--", "XBANZ", us0);
                  }
               }
               // Reached only when the b1 or l2 check of a case fails, because every l3 value from
               // 0 to 15 has a case here.
               break;

            // l4 = 1 decodes only the odd l3 values 1, 3, 5 and 7. Any other l3 breaks to "???".
            case 0x01:
               switch (l3) {

               // SQRS checks neither b1 nor l2, so it accepts any b1.
               case 0x01:
                  // '???? ???? 00?? ???? 0000 0101 1110 offs'   SQRS loc32
                  return string.Format("{0,-10}{1}", "SQRS", Common.Loc(b0, true));

               case 0x03: {
                     // '???? ???? 00ss ???? 0000 0101 1111 offs'   ZALR ACC, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}ACC,{1}", "ZALR", Common.Loc(b0, true));
                     }
                  }
                  break;

               case 0x05: {
                     // '???? ???? 00?? ???? 0000 0101 1111 offs'   SQRA loc32
                     if (b1 == 0) {
                        return string.Format("{0,-10}{1}", "SQRA", Common.Loc(b0, true));
                     }
                  }
                  break;

               // SUBCUL passes the 32-bit Loc flag, while the other cases in this group pass the
               // 16-bit one.
               case 0x07: {
                     // '???? ???? ???? ???? ssss 0101 1111 offs'   SUBCUL ACC, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}ACC,{1}", "SUBCUL", Common.Loc(b0, false));
                     }
                  }
                  break;
               }
               break;

            // l4 = 2 covers l3 values 1, 3, 5, 7 to 0x0B, and 0x0F.
            case 0x02:
               switch (l3) {
               // MOVX TL accepts any b1.
               case 0x01:
                  // '???? ???? ???? ???? 0001 0110 0010 offs   MOVX TL, loc16
                  return string.Format("{0,-10}TL,{1}", "MOVX", Common.Loc(b0, true));

               // ADD ACC,loc << T requires b1 = 0 and, like the MOV form, prints T as the shift
               // operand.
               case 0x03: {
                     // '???? ???? ???? ???? ssss 0110 0000 ssss'   ADD ACC,  loc16 << T
                     if (b1 == 0) {
                        return string.Format("{0,-10}ACC,{1} << T", "ADD", Common.Loc(b0, true));
                     }
                  }
                  break;

               case 0x05: {
                     // '???? ???? ???? ???? 0000 0110 0101 offs'   TBIT  loc16, T
                     if (b1 == 0) {
                        return string.Format("{0,-10}{1},T", "TBIT", Common.Loc(b0, true));
                     }
                  }
                  break;

               case 0x07: {
                     //  '???? ???? ???? ???? ssss 0110 0111 offs'   SUB  ACC, loc16 << T[3:0]
                     if (b1 == 0) {
                        return string.Format("{0,-10}ACC,{1} << T", "SUB", Common.Loc(b0, true));
                     }
                  }
                  break;

               case 0x08: {
                     // '???? ???? ???? ???? 0000 0110 1000 offs'   MOVU loc16, OVC
                     if (b1 == 0) {
                        return string.Format("{0,-10}{1},OVC", "MOVU", Common.Loc(b0, true));
                     }
                  }
                  break;

               case 0x09: {
                     // '???? ???? ???? ???? 0000 0110 1001 offs'   MOV loc16, OVC
                     if (b1 == 0) {
                        return string.Format("{0,-10}{1},OVC", "MOV", Common.Loc(b0, true));
                     }
                  }
                  break;

               // The conditional MOV forms from AL and AH require l2 = 0 and take the condition
               // code from l1 through Common.Cond.
               case 0x0A: {
                     // '???? ???? ???? ???? ssss 0110 1010 offs'   MOV pma, AL, #cond
                     if (l2 == 0) {
                        return string.Format("{0,-10}{1},AL,{2}", "MOV", Common.Loc(b0, true), Common.Cond(l1));
                     }
                  }
                  break;

               case 0x0B: {
                     // '???? ???? ???? ???? ssss 0110 1011 offs'   MOV pma, AH, #cond
                     if (l2 == 0) {
                        return string.Format("{0,-10}{1},AH,{2}", "MOV", Common.Loc(b0, true), Common.Cond(l1));
                     }
                  }
                  break;


               // Requiring l2 = 0 and bit 3 of b1 clear limits b1 to 0 through 7. Its low three
               // bits become the shift count. Example: b1 = 0x05 prints "ACC << 5" after the
               // location.
               case 0x0F: {
                     // '???? ???? ???? ???? ssss 0110 1111 offs'   MOVH loc16, ACC |<< offs5
                     if (l2 == 0 && BitHelper.GetBit(b1, 3) == 0) {
                        byte uOffs = (byte) (b1 & 0x7);
                        return string.Format("{0,-10}{1}, ACC << {2}", "MOVH", Common.Loc(b0, true), uOffs);
                     }
                  }
                  break;
               }
               break;

            // l4 = 3 covers XPREAD and XPWRITE at l3 values 6, 0x0C and 0x0D, and each of them
            // needs b1 = 0.
            case 0x03:
               switch (l3) {
               case 0x06: {
                     // '???? ???? ???? ???? 0001 0110 0110 offs'   XPREAD loc16, *AL
                     if (b1 == 0) {
                        return string.Format("{0,-10}{1},*AL", "XPREAD", Common.Loc(b0, true));
                     }
                  }
                  break;

               case 0x0C: {
                     // '???? ???? ???? ???? ssss 0110 1100 offs'   XPREAD loc16, *(pma)
                     if (b1 == 0) {
                        return string.Format("{0,-10}{1},*(pma)", "XPREAD", Common.Loc(b0, true));
                     }
                  }
                  break;

               case 0x0D: {
                     // '???? ???? ???? ???? ssss 0110 1100 offs'   XPWRITE *AL, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}*AL,{1}", "XPWRITE", Common.Loc(b0, true));
                     }
                  }
                  break;
               }
               break;

            // l4 = 4 holds the 32-bit location forms, so Loc is called with false. Most cases need
            // b1 = 0, but ADDCL (l3 = 0) accepts any b1.
            case 0x04:
               switch (l3) {
               case 0x00:
                  // '???? ???? ???? ???? ssss 0110 0001 offs'   ADDCL ACC, loc16
                  return string.Format("{0,-10}ACC,{1}", "ADDCL", Common.Loc(b0, false));

               case 0x01: {
                     // '???? ???? ???? ???? 0000 0110 0101 offs'   SUBL loc16, ACC
                     if (b1 == 0) {
                        return string.Format("{0,-10}{1},ACC", "SUBL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x02: {
                     // '???? ???? ???? ???? 0000 0110 0101 offs'   QMPYXUL P, XT, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}P,XT,{1}", "QMPYXUL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x03: {
                     // '???? ???? ???? ???? 0000 0110 0101 offs'   IMPYSL P, XT, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}P,XT,{1}", "IMPYSL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x04: {
                     // '???? ???? ???? ???? ssss 0110 0101 offs'   IMPYL ACC, XT, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}ACC,XT,{1}", "IMPYL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x05: {
                     // '???? ???? ???? ???? 0000 0110 0101 offs'   QMPYSL P, XT, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}P,XT,{1}", "QMPYSL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x06: {
                     // '???? ???? ???? ???? 0000 0110 0101 offs'   QMPYAL P, XT, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}P,XT,{1}", "QMPYAL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x07: {
                     // '???? ???? ???? ???? ssss 0110 0101 offs'   QMPYUL P, XT, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}P,XT,{1}", "QMPYUL", Common.Loc(b0, false));
                     }
                  }
                  break;

               // This MOVL needs only l2 = 0, and l1 supplies the condition code.
               case 0x08: {
                     // '???? ???? ???? ???? ssss 0110 0101 offs'   MOVL loc16, ACC,
                     if (l2 == 0) {
                        return string.Format("{0,-10}{1},ACC,{2}", "MOVL", Common.Loc(b0, false), Common.Cond(l1));
                     }
                  }
                  break;

               case 0x09: {
                     // '???? ???? ???? ???? 0000 0110 0101 offs'   SUBRL loc16, ACC
                     if (b1 == 0) {
                        return string.Format("{0,-10}{1},ACC", "SUBRL", Common.Loc(b0, false));
                     }
                  }
                  break;

               // Like AND at l4 = 0, OR here prints the low half shifted by 16 without checking
               // b1. XOR at l3 = 0x0E does the same.
               case 0x0A: {
                     // '???? ???? ???? ???? ssss 0110 1010 offs'   OR   ACC, K_16 << #16
                     return string.Format("{0,-10}ACC,#{1} << #16", "OR", us0);
                  }

               // DMAC, IMACL and QMACL use the same 0x87 and 0xC7 test on b1 as MAC, but with the
               // 32-bit Loc flag.
               case 0x0B: {
                     //  '???? ???? 1111 0100 1000 1000 0110 0111'   DMAC ACC:P, loc32, *XAR7++
                     if (b1 == 0x87) {
                        return string.Format("{0,-10}ACC:P,{1},*XAR7++", "DMAC", Common.Loc(b0, false));
                     } else if (b1 == 0xC7) { // '11000111'
                                              //  '???? ???? 1111 0100 1100 1000 0110 0111'   DMAC ACC:P, loc32, *XAR7
                        return string.Format("{0,-10}ACC:P,{1},*XAR7", "DMAC", Common.Loc(b0, false));

                     }
                  }
                  break;

               case 0x0C: {
                     // '???? ???? ???? ???? 0000 0110 0101 offs'   IMPYAL P, XT, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}P,XT,{1}", "IMPYAL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x0D: {
                     //  '???? ???? 1111 0110 1000 1010 0110 0111'   IMACL P, loc32, *XAR7++
                     if (b1 == 0x87) {
                        return string.Format("{0,-10}P,{1},*XAR7++", "IMACL", Common.Loc(b0, false));
                     } else if (b1 == 0xC7) { // '11000111'
                                              //  '???? ???? 1111 0110 1100 1000 0110 0111'   IMACL P, loc32, *XAR7
                        return string.Format("{0,-10}P,{1},*XAR7", "IMACL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x0E: {
                     // '???? ???? ???? ???? ssss 0110 1110 offs'   XOR  ACC, K_16 << #16
                     return string.Format("{0,-10}ACC,#{1} << #16", "XOR", us0);
                  }

               case 0x0F: {
                     //  '???? ???? 1111 0110 1000 1010 0110 0111'   QMACL P, loc32, *XAR7++
                     if (b1 == 0x87) {
                        return string.Format("{0,-10}P,{1},*XAR7++", "QMACL", Common.Loc(b0, false));

                     } else if (b1 == 0xC7) { // '11000111'
                                              //  '???? ???? 1111 0110 1100 1000 0110 0111'   QMACL P, loc32, *XAR7
                        return string.Format("{0,-10}P,{1},*XAR7", "QMACL", Common.Loc(b0, false));

                     }
                  }
                  break;
               }
               break;

            // l4 = 5: ADDUL ACC (l3 = 3) and MINCUL (l3 = 9) accept any b1, and the other cases
            // need b1 = 0.
            case 0x05:
               switch (l3) {
               case 0x00: {
                     // '???? ???? ???? ???? ssss 0110 1010 offs'   MINL ACC, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}ACC,{1}", "MINL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x01: {
                     // '???? ???? ???? ???? ssss 0110 1010 offs'   MAXCUL P, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}P,{1}", "MAXCUL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x03:
                  // '???? ???? ???? ???? ssss 0110 1010 offs'   ADDUL ACC, loc16
                  return string.Format("{0,-10}ACC,{1}", "ADDUL", Common.Loc(b0, false));

               case 0x04: {
                     // '???? ???? ???? ???? ssss 0110 1010 offs'   SUBBL ACC, loc16 
                     if (b1 == 0) {
                        return string.Format("{0,-10}ACC,{1}", "SUBBL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x05: {
                     // '???? ???? ???? ???? ssss 0110 1010 offs'   SUBUL ACC, loc16 
                     if (b1 == 0) {
                        return string.Format("{0,-10}ACC,{1}", "SUBUL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x07: {
                     // '???? ???? ???? ???? ssss 0110 1010 offs'   ADDUL P, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}P,{1}", "ADDUL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x09:
                  // '???? ???? ???? ???? ssss 0110 1010 offs'   MINCUL P, loc16
                  return string.Format("{0,-10}P,{1}", "MINCUL", Common.Loc(b0, false));

               case 0x0D: {
                     // '???? ???? ???? ???? ssss 0110 1010 offs'   SUBUL P, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}P,{1}", "SUBUL", Common.Loc(b0, false));
                     }
                  }
                  break;
               }
               break;

            // l4 = 6 handles l3 values 1, 2, 3, 5 and 7, all with b1 = 0. MOVU OVC passes the
            // 16-bit Loc flag and the others pass the 32-bit one.
            case 0x06:
               switch (l3) {
               case 0x01: {
                     // '???? ???? ???? ???? ssss 0110 1010 offs'   MAXL ACC, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}ACC,{1}", "MAXL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x02:
                  // '???? ???? ???? ???? 0000 0110 1000 offs'   MOVU OVC, loc16
                  if (b1 == 0) {
                     return string.Format("{0,-10}OVC,{1}", "MOVU", Common.Loc(b0, true));
                  }
                  break;

               case 0x03: {
                     // '???? ???? ???? ???? ssss 0110 1010 offs'   QMPYL ACC, XT, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}ACC,XT,{1}", "QMPYL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x05: {
                     // '???? ???? ???? ???? 0000 0110 1101 offs'   IMPYXUL P, XT, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}P,XT,{1}", "IMPYXUL", Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x07: {
                     // '???? ???? ???? ???? ssss 0110 1111 offs'   QMPYL P, XT, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}P,XT,{1}", "QMPYL", Common.Loc(b0, false));
                     }
                  }
                  break;
               }
               break;

            // l4 = 7 holds MAX and MIN on AL and AH at l3 values 2 to 5, each needing b1 = 0.
            case 0x07:
               switch (l3) {
               case 0x02: {
                     // '???? ???? ???? ???? 0000 0111 0010 offs'   MAX AL, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}AL,{1}", "MAX", Common.Loc(b0, true));
                     }
                  }
                  break;

               case 0x03: {
                     // '???? ???? ???? ???? 0000 0111 0011 offs'   MAX AH, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}AH,{1}", "MAX", Common.Loc(b0, true));
                     }
                  }
                  break;

               case 0x04: {
                     // '???? ???? ???? ???? 0000 0111 0100 offs'   MIN AL, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}AL,{1}", "MIN", Common.Loc(b0, true));
                     }
                  }
                  break;

               case 0x05: {
                     // '???? ???? ???? ???? 0000 0111 0101 offs'   MIN AH, loc16
                     if (b1 == 0) {
                        return string.Format("{0,-10}AH,{1}", "MIN", Common.Loc(b0, true));
                     }
                  }
                  break;
               }
               // Reached for l3 values 0, 1 and 6 to 15, or when b1 is not 0.
               break;

            // From here on l3 is the condition code rather than a sub-opcode. MOVB prints all of
            // b1 as the 8-bit immediate in decimal.
            case 0x0B: {
                  // '???? ???? kkkk kkkk ssss 1111 1011 cond'   MOVB *, #8bit, cond0
                  return string.Format("{0,-10}{1},#{2},{3}", "MOVB", Common.Loc(b0, true), b1, Common.Cond(l3));
               }

            // The BF target is the address plus 2 times the signed low half; (short)us0 equals s0.
            // Example: address 0x2000 and us0 = 0xFFFE (-2) give 0x1FFC. Here the target prints
            // without a 0x prefix.
            case 0x0C: {
                  // '???? ???? kkkk kkkk ssss 1111 1100 cond'   BF(.L/.S/) pc_relative8bit, cond
                  int nBranchAddress = (int) uiInstructionAddress + (short) us0 * 2;
                  return string.Format("{0,-10}0x{1:X4},{2}  ({3:X8})", "BF", us0, Common.Cond(l3), nBranchAddress);
               }

            // XB and XCALL print us0 as a hex target followed by the condition. No PC-relative
            // calculation is done for them.
            case 0x0D:
               // '???? ???? pppp pppp pppp pppp 1101 1101 cond'   XB
               return string.Format("{0,-10}0x{1:X4},{2}", "XB", us0, Common.Cond(l3));

            case 0x0E:
               // '???? ???? pppp pppp pppp pppp 1110 1110 cond'   XCALL
               return string.Format("{0,-10}0x{1:X4},{2}", "XCALL", us0, Common.Cond(l3));
            }
            // Reached for l4 values 8, 9, 0x0A and 0x0F, or when a nested check above fails.
            break;

         case 0x76:
            // The 0x76 family switches on the whole of b2. Every explicit value has bits 6 and 7
            // clear, so none collides with the default branch, which uses those two bits to pick
            // LCR (1), MOVL XAR6 (2) or MOVL XAR7 (3).
            switch (b2) {
            case 0x1F:
               // '???? ???? kkkk kkkk kkkk kkkk 0001 1111 0111'   MOVW DP, #16bit
               return string.Format("{0,-10}DP,#{1}", "MOVW", us0);

            case 0x23:
               // '???? ???? kkkk kkkk kkkk kkkk 0010 0011 0111'   OR IER, #16bit
               return string.Format("{0,-10}IER,#{1}", "OR", us0);

            case 0x26:
               // '???? ???? kkkk kkkk kkkk kkkk 0010 0110 0111'   AND IER, #16bit
               return string.Format("{0,-10}IER,#{1}", "AND", us0);

            case 0x27:
               // '???? ???? kkkk kkkk kkkk kkkk 0010 0111 0111'   OR IFR, #16bit
               return string.Format("{0,-10}IFR,#{1}", "OR", us0);

            case 0x2f:
               // '???? ???? kkkk kkkk kkkk kkkk 0100 0111 0111'   AND IFR, #16bit
               return string.Format("{0,-10}IFR,#{1}", "AND", us0);

            case 0x3f:
               // '???? ???? kkkk kkkk kkkk kkkk 0110 0111 0111'   IACK #16bit
               return string.Format("{0,-10},#{1}", "IACK", us0);

            default: {
                  // '???? ???? 01ss kkkk kkkk kkkk kkkk 0111 0110'   LCR loc22
                  byte oSpace = (byte) BitHelper.GetBits(b2, 6, 2);
                  // The low 22 bits of the word form the target or immediate, printed as eight hex
                  // digits. Example: a field value of 0x3F8000 prints as "#0x003F8000".
                  uint uiPA = uiInstruction & 0x3FFFFF;

                  // An oSpace of 0 matches nothing and breaks to "???".
                  switch (oSpace) {
                  case 0x01:
                     return string.Format("{0,-10},#0x{1:X8}", "LCR", uiPA);

                  case 0x02:
                     return string.Format("{0,-10}XAR6,#0x{1:X8}", "MOVL", uiPA);

                  case 0x03:
                     return string.Format("{0,-10}XAR7,#0x{1:X8}", "MOVL", uiPA);
                  }
               }
               break;
            }
            break;

         // XMAC prints the 16-bit value in hex inside *( ) with no 0x prefix, after the b2
         // location.
         case 0x84:
            // '???? ???? kkkk kkkk kkkk kkkk 1000 0100 1000'   XMAC P, loc16, #16bHex
            return string.Format("{0,-10}P,{1},*({2:X4})", "XMAC", Common.Loc(b2, true), us0);

         case 0x8C: {
               //  '???? ???? kkkk kkkk kkkk kkkk 1000 1100 1000'   MPY P, loc16, #16bit
               return string.Format("{0,-10}P,{1},#{2})", "MPY", Common.Loc(b2, true), us0);
            }

         // This MOVL XARn takes n directly from bits 6 and 7 of b2, so only XAR0 to XAR3 can
         // appear. The 22-bit immediate prints in decimal.
         case 0x8D: {
               // '???? ???? kkkk kkkk kkkk kkkk 1000 1101'   MOVL XARn, #22bit
               uint uiPA = uiInstruction & 0x3FFFFF;
               byte oSpace = (byte) BitHelper.GetBits(b2, 6, 2);
               return string.Format("{0,-10}XAR{1},#{2}", "MOVL", oSpace, uiPA);
            }

         case 0x8F: {
               // '???? ???? kkkk kkkk kkkk kkkk 1000 1111'   MOVL XARn, #22bit
               uint uiPA = uiInstruction & 0x3FFFFF;
               byte oSpace = (byte) BitHelper.GetBits(b2, 6, 2);
               // Bits 6 and 7 of b2 choose the form: 0 and 1 load XAR4 or XAR5 with the 22-bit
               // immediate in decimal, and 2 and 3 are BAR with EQ or NEQ.
               switch (oSpace) {
               case 0x00:
                  return string.Format("{0,-10}XAR4,#{1}", "MOVL", uiPA);

               case 0x01:
                  return string.Format("{0,-10}XAR5,#{1}", "MOVL", uiPA);

               case 0x02: // '????00??'
               case 0x03: {
                     // The BAR target is the address plus 2 times s0, and s0 is also printed raw
                     // as the signed offset. Example: address 0x3000 and s0 = 16 give 0x3020.
                     int nBranchOffset = (int) uiInstructionAddress + s0 * 2;

                     // The source and destination AR numbers are b2 bits 3 to 5 and 0 to 2.
                     // Together with the two selector bits, they use all eight bits of b2.
                     byte arSrc = (byte) BitHelper.GetBits(b2, 3, 3);
                     byte arDst = (byte) BitHelper.GetBits(b2, 0, 3);

                     if (oSpace == 0x02) {
                        // '???? ???? ???? ???? ssss ssss 1000 1110 0010 0SSS 0DDD'   BAR AR5, AR6, EQ
                        return string.Format("{0,-10}#{1},AR{2},AR{3},EQ  (0x{4:X8})", "BAR", s0, arSrc, arDst, nBranchOffset);
                     } else if (oSpace == 0x03) {
                        // '???? ???? ???? ???? ssss ssss 1000 1110 0010 0SSS 0DDD'   BAR AR5, AR6, NEQ
                        return string.Format("{0,-10}#{1},AR{2},AR{3},NEQ  (0x{4:X8})", "BAR", s0, arSrc, arDst, nBranchOffset);
                     }
                  }
                  break;
               }
            }
            break;

         // XMACD, UOUT (0xB0 and 0xBC) and IN print the 16-bit address in decimal inside *(# ),
         // with the location taken from b2.
         case 0xA4:
            // '???? ???? kkkk kkkk kkkk kkkk 1010 0100 1000'   XMACD P, loc16, *(#16bHex)
            return string.Format("{0,-10}P,{1},*(#{2})", "XMACD", Common.Loc(b2, true), us0);

         case 0xB0:
            // '???? ???? kkkk kkkk kkkk kkkk 1011 0000 1000'   UOUT #16bitHex, loc16
            return string.Format("{0,-10}*(#{1}),{2}", "UOUT", us0, Common.Loc(b2, true));

         case 0xB4:
            // '???? ???? kkkk kkkk kkkk kkkk 1011 0100 1000'   IN loc16, #16bitHex
            return string.Format("{0,-10}{1},*(#{2})", "IN", Common.Loc(b2, true), us0);

         case 0xB5:
            // RPTB is decoded only with the FPU flag. With bit 7 of b2 clear, b1 must be 0x09 and
            // b0 gives the location. With bit 7 set, the low half is the immediate. In both forms
            // b2 is printed as a decimal number, including bit 7 when it is set.
            if (bFPUEnabled) {
               if (BitHelper.GetBit(b2, 7) == 0) {
                  // '???? ???? kkkk kkkk cccc 1001 1011 0101'   RPTB local16, loc16
                  if (b1 == 0x09) {
                     return string.Format("{0,-10}{1}, {2}", "RPTB", b2, Common.Loc(b0, true));
                  }
               } else {
                  // '???? ???? kkkk kkkk ccc cccc 1011 0101'   RPTB local16, loc16
                  return string.Format("{0,-10}{1}, #{2}", "RPTB", b2, us0);
               }
            }
            // Reached when the FPU flag is off, or when bit 7 is clear and b1 is not 0x09.
            break;

         case 0xBC:
            // '???? ???? kkkk kkkk kkkk kkkk 1011 1100 1000'   UOUT #16bitHex, loc16
            return string.Format("{0,-10}*(#{1}),{2}", "UOUT", us0, Common.Loc(b2, true));

         case 0xBD:
            // MOV32 between an FPU register and memory: Common.GetFPURegisterMap builds the
            // register name from the whole low half, and Loc gets the 32-bit flag. 0xBD prints the
            // register first, and 0xBF below prints the location first.
            if (bFPUEnabled) {
               // '???? ???? kkkk kkkk kkkk kkkk 1011 1101 0111'   MOV32 REG, loc16
               return string.Format("{0,-10}{1},{2}", "MOV32", Common.GetFPURegisterMap(us0), Common.Loc(b2, false));
            }
            break;

         case 0xBF:
            if (bFPUEnabled) {
               // '???? ???? kkkk kkkk kkkk kkkk 1011 1111 0111'   MOV32 loc16, REG
               return string.Format("{0,-10}{1},{2}", "MOV32", Common.Loc(b2, false), Common.GetFPURegisterMap(us0));
            }
            // Without the FPU flag this opcode yields "???".
            break;

         // AND AL and AND AH (0xCC and 0xCD) print the location first, then the immediate in
         // decimal.
         case 0xCC:
            //  '???? ???? kkkk kkkk kkkk kkkk 1100 1100 1000'   :  AND AL, loc16, #16bHex
            return string.Format("{0,-10}AL,{1},#{2}", "AND", Common.Loc(b2, true), us0);

         case 0xCD:
            //  '???? ???? kkkk kkkk kkkk kkkk 1100 1101 1000'   :  AND AH, loc16, #16bHex
            return string.Format("{0,-10}AH,{1},#{2}", "AND", Common.Loc(b2, true), us0);

         case 0xE0:
            if (bFPUEnabled) {

               // Parallel forms: four 3-bit register fields at word bits 8, 11, 14 and 17 are read
               // before l4 is tested, because all three cases share them. l4 values 0, 1 and 2
               // pick MPYF32, ADDF32 and SUBF32. The paired MOV32 stores regSrc2 to the b0
               // location.
               string regSrc2 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 8, 3));
               string regDst = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 11, 3));
               string regSrc1 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 14, 3));
               string regSrc3 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 17, 3));

               switch (l4) {
               case 0x00: {
                     // '???? ???? 000s sssd ddd0 0110 1110 0000'   MPYF32 REG, REG, REG || MOV32 loc16[15:0], REG
                     string s64001 = string.Format("{0,-10}{1},{2},{3}", "MPYF32", regDst, regSrc1, regSrc3);
                     string s64002 = string.Format("{0,-10}{1},{2}", "MOV32", Common.Loc(b0, false), regSrc2);
                     // The halves are joined by " || ", and each keeps its own 10-character
                     // mnemonic column. The result has the shape "MPYF32    d,a,b || MOV32
                     // loc,r".
                     return s64001 + " || " + s64002;
                  }

               case 0x01: {
                     // '???? ???? 000s sssd ddd0 0110 1110 0000'   ADDF32 REG, REG, REG || MOV32 loc16[15:0], REG
                     string s64003 = string.Format("{0,-10}{1},{2},{3}", "ADDF32", regDst, regSrc1, regSrc3);
                     string s64004 = string.Format("{0,-10}{1},{2}", "MOV32", Common.Loc(b0, false), regSrc2);
                     return s64003 + " || " + s64004;
                  }

               case 0x02: {
                     // '???? ???? 000s sssd ddd0 0110 1110 0000'   SUBF32 REG, REG, REG || MOV32 loc16[15:0], REG
                     string s64005 = string.Format("{0,-10}{1},{2},{3}", "SUBF32", regDst, regSrc1, regSrc3);
                     string s64006 = string.Format("{0,-10}{1},{2}", "MOV32", Common.Loc(b0, false), regSrc2);
                     return s64005 + " || " + s64006;
                  }
               }
            }
            // Reached when the FPU flag is off or l4 is not 0, 1 or 2.
            break;
         case 0xE2:
            if (bFPUEnabled) {
               // 0xE2 holds FPU moves and conversions between memory and registers. They are
               // chosen by l4 and then l3, with b1 or its nibbles as the register field.
               switch (l4) {
               case 0x00:
                  // l3 = 0 stores STF only if b1 is 0. l3 = 3 stores the register numbered by b1
                  // and accepts only b1 values 0 to 7, so the number fits in three bits.
                  if (l3 == 0x00) {
                     if (b1 == 0x00) {
                        // '???? ???? ???? ???? ssss ssss 1110 0010 0000 2000'   MOV32 loc16, STF
                        return string.Format("{0,-10}{1},STF", "MOV32", Common.Loc(b0, false));
                     }
                  } else if (l3 == 0x03) {
                     if (b1 <= 0x07) {
                        // '???? ???? ???? ???? ssss ssss 1110 0010 0ddd 3ddd'   MOV32 loc16, REG
                        return string.Format("{0,-10}{1},{2}", "MOV32", Common.Loc(b0, false), Common.GetFPUReg(b1));

                     }
                  }
                  break;

               case 0x01:
                  if (l3 == 0x03) {
                     if (l2 == 0x00) {
                        // MOV16 and MOVD32 need l3 = 3, l2 = 0 and bit 3 of l1 clear, which
                        // together limit b1 to 0 through 7 as the register number.
                        if (BitHelper.GetBit(l1, 3) == 0x00) {
                           // '???? ???? ???? ???? 0dd0 0000 1110 0010 0001 3ddd'   MOV16 loc16, REG
                           return string.Format("{0,-10}{1},{2}", "MOV16", Common.Loc(b0, true), Common.GetFPUReg(b1));
                        }
                     }
                  }
                  break;

               case 0x02:
                  if (l3 == 0x03) {
                     if (l2 == 0x00) {
                        if (BitHelper.GetBit(l1, 3) == 0x00) {
                           // '???? ???? ???? ???? ssss 0000 1110 0010 0010 ?3ds'   MOVD32 loc32, REG
                           return string.Format("{0,-10}{1},{2}", "MOVD32", Common.Loc(b0, false), Common.GetFPUReg(b1));
                        }
                     }
                  }
                  break;

               case 0x05:
                  if (l3 == 0x00) {
                     // (l2 >> 2) == 0 means the top two bits of b1 are clear. Both registers come
                     // from b0 (bits 3 to 5 and 0 to 2), which is also the byte Loc decodes as the
                     // location.
                     if ((l2 >> 2) == 0x00) {
                        // '???? ???? ???? ???? ssss 0000 1110 0010 0101 0000'   MACF32 REG, REG, loc32, *XAR7++
                        return string.Format("{0,-10}{1},{2},{3},*XAR7++", "MACF32", Common.GetFPUReg((byte) ((b0 >> 3) & 0x07)), Common.GetFPUReg((byte) (b0 & 0x07)), Common.Loc(b0, false));
                     }
                  }
                  break;

               case 0x08:
                  // l4 = 8: l3 = 8 gives I32TOF32, l3 = 0 with b1 = 0 gives MOV32 STF, and l3 = 4
                  // gives UI32TOF32. The conversions print the register first.
                  if (l3 == 0x08) {
                     if (l2 == 0x00) {
                        if (BitHelper.GetBit(l1, 3) == 0x00) {
                           // '???? ???? ???? ???? 0dds 0000 1110 0010 1000 3ss'   I32TOF32 REG, loc32
                           return string.Format("{0,-10}{1},{2}", "I32TOF32", Common.GetFPUReg(b1), Common.Loc(b0, false));
                        }
                     }
                  } else if (l3 == 0x00) {
                     if (l2 == 0x00) {
                        if (l1 == 0x00) {
                           // '???? ???? ???? ???? ssss 0000 1110 0010 1000 0000 0000'   MOV32 STF, loc32
                           return string.Format("{0,-10}{1},{2}", "MOV32", "STF", Common.Loc(b0, false));

                        }
                     }
                  } else if (l3 == 0x04) {
                     if (l2 == 0x00) {
                        // Testing bit 3 of b1 is the same as testing bit 3 of l1, because l1 is
                        // the low nibble of b1. With l2 = 0 this again means b1 is 0 to 7.
                        if (BitHelper.GetBit(b1, 3) == 0x00) {
                           // '???? ???? ???? ???? 0ddd 0000 1110 0010 0100 3ddd'   UI32TOF32 REG, loc32
                           return string.Format("{0,-10}{1},{2}", "UI32TOF32", Common.GetFPUReg(b1), Common.Loc(b0, false));
                        }
                     }
                  }
                  break;

               case 0x0A:
                  if (b1 <= 0x07) {
                     string condStr = string.Empty;
                     // The condition suffix is omitted when l3 is 0x0F and is otherwise appended
                     // after a comma. Example: l3 = 0x0F prints just the register and the
                     // location, while l3 = 0 appends "," followed by the text of Common.Cond(0).
                     if (l3 != 0x0F) {
                        condStr = "," + Common.Cond(l3);
                     }
                     // '???? ???? ???? ???? ssss ssss 1110 0010 1ooo 2ooo'   MOV32 loc32, REG, #cond
                     return string.Format("{0,-10}{1},{2}{3}", "MOV32", Common.GetFPUReg(b1), Common.Loc(b0, false), condStr);
                  }
                  break;

               case 0x0C:
                  // UI16TOF32 passes the 16-bit Loc flag, unlike the 32-bit conversions above.
                  if (l3 == 0x04) {
                     if (l2 == 0x00) {
                        if (BitHelper.GetBit(l1, 3) == 0x00) {
                           // '???? ???? ???? ???? 0000 0000 1110 0010 1100 0ddd'   UI16TOF32 REG, loc16
                           return string.Format("{0,-10}{1},{2}", "UI16TOF32", Common.GetFPUReg(b1), Common.Loc(b0, true));
                        }
                     }
                  }
                  break;
               }
            }
            break;

         case 0xE3:
            if (bFPUEnabled) {

               // Register fields for the 0xE3 parallel forms: regSrc1 and regDst come from b1 bits
               // 3 to 5 and 0 to 2, regSrc2 from word bits 14 to 16, and regSrc3 from bits 1 to 3
               // of b3. Because b3 is 0xE3 on this path (binary 1110 0011), that last field is
               // always 1, so regSrc3 is always GetFPUReg(1).
               string regSrc1 = Common.GetFPUReg((byte) BitHelper.GetBits(b1, 3, 3));
               string regSrc2 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction >> 14, 0, 3));
               string regSrc3 = Common.GetFPUReg((byte) BitHelper.GetBits(b3, 1, 3));
               string regDst = Common.GetFPUReg((byte) BitHelper.GetBits(b1, 0, 3));


               // l4 values 0 to 3 and 0x0C pick the arithmetic half, and each one is paired with a
               // MOV32 that loads regDst from the b0 location. The two MACF32 forms differ only in
               // the fixed accumulator pair, R3H,R2H or R7H,R6H.
               switch (l4) {
               case 0x00: {
                     // '???? ???? ???? ???? ssss ssss 1110 0011 0000 dddd'   MPYF32 REG, REG, REG ||  MOV32 REG, loc16[15:0]
                     string s64013 = string.Format("{0,-10}{1},{2},{3}", "MPYF32", regSrc1, regSrc2, regSrc3);
                     string s64014 = string.Format("{0,-10}{1},{2}", "MOV32", regDst, Common.Loc(b0, false));
                     return s64013 + " || " + s64014;
                  }

               case 0x01: {
                     // '???? ???? ???? ???? ssss ssss 1110 0011 0001 dddd'   ADDF32 REG, REG, REG ||  MOV32 REG, loc16[15:0]
                     string s64015 = string.Format("{0,-10}{1},{2},{3}", "ADDF32", regSrc1, regSrc2, regSrc3);
                     string s64016 = string.Format("{0,-10}{1},{2}", "MOV32", regDst, Common.Loc(b0, false));
                     return s64015 + " || " + s64016;
                  }

               case 0x02: {
                     // '???? ???? ???? ???? ssss ssss 1110 0011 0010 dddd'   SUBF32 REG, REG, REG ||  MOV32 REG, loc16[15:0]
                     string s64017 = string.Format("{0,-10}{1},{2},{3}", "SUBF32", regSrc1, regSrc2, regSrc3);
                     string s64018 = string.Format("{0,-10}{1},{2}", "MOV32", regDst, Common.Loc(b0, false));
                     return s64017 + " || " + s64018;
                  }

               case 0x03: {
                     // '???? ???? ???? ???? ssss ssss 1110 0011 0011 0011'   MACF32 R3H, R2H, REG, REG, REG ||  MOV32 REG, loc16[15:0]
                     string s64019 = string.Format("{0,-10}{1},{2},{3},{4}", "MACF32", "R3H,R2H", regSrc1, regSrc2, regSrc3);
                     string s64020 = string.Format("{0,-10}{1},{2}", "MOV32", regDst, Common.Loc(b0, false));
                     return s64019 + " || " + s64020;
                  }

               case 0x0C: {
                     // '???? ???? ???? ???? ssss ssss 1110 0011 0011 1100'   MACF32 R7H, R6H, REG, REG, REG ||  MOV32 REG, loc16[15:0]
                     string s64021 = string.Format("{0,-10}{1},{2},{3},{4}", "MACF32", "R7H,R6H", regSrc1, regSrc2, regSrc3);
                     string s64022 = string.Format("{0,-10}{1},{2}", "MOV32", regDst, Common.Loc(b0, false));
                     return s64021 + " || " + s64022;
                  }
               }
            }
            break;

         case 0xE6:
            if (bFPUEnabled) {

               // 0xE6 FPU register operations: regDst and regSrc are b0 bits 0 to 2 and 3 to 5.
               // They are read once and shared by most l4 cases.
               string regDst = Common.GetFPUReg((byte) BitHelper.GetBits(b0, 0, 3));
               string regSrc = Common.GetFPUReg((byte) BitHelper.GetBits(b0, 3, 3));

               switch (l4) {
               case 0x00:
               case 0x01:
               case 0x02:
               // For l4 values 0 to 3 and 4 to 7, no other selector bits are checked. Two 11-bit
               // fields, one from bit 11 and one from bit 0 and together covering bits 0 to 21,
               // are printed in decimal for SETFLG or SAVE.
               case 0x03: {
                     // '???? ???? ???? ???? uuuu uuuu uuu0 0000 1110 0110 0100'   SETFLG uimm11, uimm11
                     uint uiFlg = BitHelper.GetBits(uiInstruction, 11, 11);
                     uint uiSzbits0 = BitHelper.GetBits(uiInstruction, 0, 11);
                     return string.Format("{0,-10}#{1},#{2}", "SETFLG", uiFlg, uiSzbits0);
                  }

               case 0x04:
               case 0x05:
               case 0x06:
               case 0x07: {
                     // '???? ???? ???? ???? uuuu uuuu uuu0 0000 1110 0110 0100'   SAVE uimm11, uimm11
                     uint uiFlg = BitHelper.GetBits(uiInstruction, 11, 11);
                     uint uiSzbits0 = BitHelper.GetBits(uiInstruction, 0, 11);
                     return string.Format("{0,-10}#{1},#{2}", "SAVE", uiFlg, uiSzbits0);
                  }

               case 0x08:
                  if (l1 == 0x00) {
                     // l1 = 0 and l0 below 4 (bits 6 and 7 of b0 clear) are required before the
                     // 8-bit opcode field at word bits 12 to 19 is matched. Opcode values with no
                     // case fall through to "???".
                     if ((l0 >> 2) == 0x00) {

                        uint uiOpCode = BitHelper.GetBits(uiInstruction, 12, 8);
                        switch (uiOpCode) {
                        case 0xC0:
                           // '???? ???? ???? ???? 0dds 1100 0000 0110 1110 0110'   F32TOI16 REG, REG
                           return string.Format("{0,-10}{1},{2}", "F32TOI16", regDst, regSrc);

                        case 0xC8:
                           // '???? ???? ???? ???? 0dds 1100 1000 0110 1110 0110'   F32TOI16R REG, REG
                           return string.Format("{0,-10}{1},{2}", "F32TOI16R", regDst, regSrc);

                        case 0x80:
                           // '???? ???? ???? ???? 0dds 1000 0000 0110 1110 0110'   F32TOI32 REG, REG
                           return string.Format("{0,-10}{1},{2}", "F32TOI32", regDst, regSrc);

                        case 0xE0:
                           // '???? ???? ???? ???? 0dds 1110 0000 0110 1110 0110'   F32TOUI16 REG, REG
                           return string.Format("{0,-10}{1},{2}", "F32TOUI16", regDst, regSrc);

                        case 0xE8:
                           // '???? ???? ???? ???? 0dds 1110 1000 0110 1110 0110'   F32TOUI16R REG, REG
                           return string.Format("{0,-10}{1},{2}", "F32TOUI16R", regDst, regSrc);
                        case 0xA0:
                           // '???? ???? ???? ???? 0dds 1010 0000 0110 1110 0110'   F32TOUI32 REG, REG
                           return string.Format("{0,-10}{1},{2}", "F32TOUI32", regDst, regSrc);
                        case 0xD0:
                           // '???? ???? ???? ???? 0dds 1101 0000 0110 1110 0110'   I16TOF32 REG, REG
                           return string.Format("{0,-10}{1},{2}", "I16TOF32", regDst, regSrc);
                        case 0x90:
                           // '???? ???? ???? ???? 0dds 1001 0000 0110 1110 0110'   I32TOF32 REG, REG
                           return string.Format("{0,-10}{1},{2}", "I32TOF32", regDst, regSrc);

                        case 0xF0:
                           // '???? ???? ???? ???? 0dds 1111 0000 0110 1110 0110'   UI16TOF32 REG, REG
                           return string.Format("{0,-10}{1},{2}", "UI16TOF32", regDst, regSrc);
                        case 0xB0:
                           // '???? ???? ???? ???? 0dds 1011 0000 0110 1110 0110'   UI32TOF32 REG, REG
                           return string.Format("{0,-10}{1},{2}", "UI32TOF32", regDst, regSrc);
                        }

                     }
                  }
                  break;

               case 0x09:
                  if (l2 == 0x00) {
                     // With l2 = 0: if l1 is 0 and b0 is below 0x40, l3 selects a single-operation
                     // instruction. Otherwise l3 values 0x0C and 0x0D select MAXF32 or MINF32
                     // paired with a MOV32 whose registers come from word bits 6 to 8 and 9 to 11.
                     if (l1 == 0x00 && (l0 >> 2) == 0x00) {
                        switch (l3) {
                        case 0x05:
                           // '???? ???? ???? ???? 0dds 0101 0000 1110 0110 0110'   ABSF32 REG, REG
                           return string.Format("{0,-10}{1},{2}", "ABSF32", regDst, regSrc);

                        case 0x04:
                           // '???? ???? ???? ???? 0dds 0100 0000 1110 0110 0110'   CMPF32 REG, REG
                           return string.Format("{0,-10}{1},{2}", "CMPF32", regDst, regSrc);

                        case 0x03:
                           // '???? ???? ???? ???? 0dds 0011 0000 1110 0110 0110'   EINVF32 REG, REG
                           return string.Format("{0,-10}{1},{2}", "EINVF32", regDst, regSrc);

                        case 0x02:
                           // '???? ???? ???? ???? 0dds 0010 0000 1110 0110 0110'   EISQRTF32 REG, REG
                           return string.Format("{0,-10}{1},{2}", "EISQRTF32", regDst, regSrc);

                        case 0x06:
                           // '???? ???? ???? ???? 0dds 0110 0000 1110 0110 0110'   MAXF32 REG, REG
                           return string.Format("{0,-10}{1},{2}", "MAXF32", regDst, regSrc);

                        case 0x07:
                           // '???? ???? ???? ???? 0dds 0111 0000 1110 0110 0110'   MINF32 REG, REG
                           return string.Format("{0,-10}{1},{2}", "MINF32", regDst, regSrc);

                        }
                     } else {
                        string regSrc1 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 6, 3));
                        string regSrc2 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 9, 3));


                        switch (l3) {
                        case 0x0C: {
                              // '???? ???? ???? ???? ssss sss0 1100 1110 0110 0110'   MAXF32 REG, REG || MOV32 REG, REG
                              string s6400r = string.Format("{0,-10}{1},{2}", "MAXF32", regDst, regSrc);
                              string s6400b = string.Format("{0,-10}{1},{2}", "MOV32", regSrc1, regSrc2);
                              return s6400r + " || " + s6400b;
                           }

                        case 0x0D: {
                              // '???? ???? ???? ???? ssss sss0 1101 1110 0110 0110'   MINF32 REG, REG || MOV32 REG, REG
                              string s6401r = string.Format("{0,-10}{1},{2}", "MINF32", regDst, regSrc);
                              string s6401b = string.Format("{0,-10}{1},{2}", "MOV32", regSrc1, regSrc2);
                              return s6401r + " || " + s6401b;
                           }
                        }
                     }
                  }
                  break;

               // NEGF32, and SWAPF at l4 = 0x0E, check no further bits and always append a
               // condition from l3, including when l3 is 0x0F.
               case 0x0A: {
                     // '???? ???? 0ddd ???s 1010 ssss 0110 1110 0110'   NEGF32 REG, REG
                     return string.Format("{0,-10}{1},{2},{3}", "NEGF32", regDst, regSrc, Common.Cond(l3));
                  }

               case 0x0C: {
                     // l3 = 8 is taken first as I16TOF32, with all of b1 passed to GetFPUReg as
                     // the register number. Every other l3 is a conditional MOV32 between regDst
                     // and regSrc, and its suffix is dropped for l3 = 0x0F, as in the 0xE2 form.
                     if (l3 == 0x08) {
                        string regDst2 = Common.GetFPUReg(b1);
                        // '???? ???? ???? ???? ssss ssss 1100 1110 0110 0110'   I16TOF32 REG, loc16
                        return string.Format("{0,-10}{1},{2}", "I16TOF32", regDst2, Common.Loc(b0, true));
                     }
                     // '???? ???? ???0 0ddd 1100 ssss 0110 1110 0110'   MOV32 REG, REG{.cond}
                     string condStr = string.Empty;
                     if (l3 != 0x0F) {
                        condStr = "," + Common.Cond(l3);
                     }
                     return string.Format("{0,-10}{1},{2}{3}", "MOV32", regDst, regSrc, condStr);
                  }

               case 0x0E: {
                     // '???? ???? 1ddd ???s 1110 ssss 0110 1110 0110'   SWAPF REG, REG
                     return string.Format("{0,-10}{1},{2},{3}", "SWAPF", regDst, regSrc, Common.Cond(l3));
                  }

               case 0x0F: {
                     // '???? ???? ???0 1ddd 1111 ssss 0110 1110 0110'   FRACF32 REG, REG
                     return string.Format("{0,-10}{1},{2}", "FRACF32", regDst, regSrc);
                  }
               }
            }
            // Reached when the FPU flag is off, when l4 is 0x0B or 0x0D, or when a nested check
            // fails.
            break;

         case 0xE7:
            if (bFPUEnabled) {

               // 0xE7 three-register FPU arithmetic: regDst, regSrc1 and regSrc2 are word bits 0
               // to 2, 3 to 5 and 6 to 8.
               string regDst = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 0, 3));
               string regSrc1 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 3, 3));
               string regSrc2 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 6, 3));

               switch (l4) {
               case 0x00: {
                     if (l3 == 0x00) {
                        // For l4 values 0, 1 and 2, l3 must be 0 and bits 1 to 7 of b1 must be
                        // clear, which leaves b1 as 0 or 1.
                        if (BitHelper.GetBits(b1, 1, 7) == 0x00) {
                           // '???? ???? ?000 ???d 0111 ddd0 0111 1110 0111'   MPYF32 REG, REG, REG
                           return string.Format("{0,-10}{1},{2},{3}", "MPYF32", regDst, regSrc1, regSrc2);
                        }
                     }
                  }
                  break;

               case 0x01: {
                     if (l3 == 0x00) {
                        if (BitHelper.GetBits(b1, 1, 7) == 0x00) {
                           // '???? ???? ?000 ???d 0111 ddd1 0111 1110 0111'   ADDF32 REG, REG, REG
                           return string.Format("{0,-10}{1},{2},{3}", "ADDF32", regDst, regSrc1, regSrc2);
                        }
                     }
                  }
                  break;

               case 0x02: {
                     if (l3 == 0x00) {
                        if (BitHelper.GetBits(b1, 1, 7) == 0x00) {
                           // '???? ???? ?000 ???d 0111 ddd2 0111 1110 0111'   SUBF32 REG, REG, REG
                           return string.Format("{0,-10}{1},{2},{3}", "SUBF32", regDst, regSrc1, regSrc2);
                        }
                     }
                  }
                  break;

               case 0x04:
                  // l4 values 4 and 5 need word bits 18 and 19 clear. l4 = 4 prints the
                  // placeholder mnemonic "?????", which makes DisassembleInstruction return false
                  // while the line still shows the three registers.
                  if (BitHelper.GetBits(uiInstruction, 18, 2) == 0x00) {
                     // '???? ???? ???d ???s 0111 ssssddd4 0111 1110 0111'   ???? REG, REG, REG
                     string regSrc3 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 9, 3));
                     string regSrc4 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 12, 3));
                     string regSrc5 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 15, 3));
                     return string.Format("{0,-10}{1},{2},{3}", "?????", regDst, regSrc1, regSrc2);

                  }
                  break;

               case 0x05:
                  if (BitHelper.GetBits(uiInstruction, 18, 2) == 0x00) {

                     // The second operation's three registers are word bits 9 to 11, 12 to 14 and
                     // 15 to 17. They sit directly above the first operation's nine bits (0 to 8).
                     string regSrc3 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 9, 3));
                     string regSrc4 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 12, 3));
                     string regSrc5 = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 15, 3));

                     // '???? ???? ???d ???s 0111 ssssddd5 0111 1110 0111'   MPYF32 REG, REG, REG || SUBF32 REG, REG, REG
                     string s64031 = string.Format("{0,-10}{1},{2},{3}", "MPYF32", regDst, regSrc1, regSrc2);
                     string s64032 = string.Format("{0,-10}{1},{2},{3}", "SUBF32", regSrc3, regSrc4, regSrc5);
                     return s64031 + " || " + s64032;

                  }
                  break;
               }
            }
            // Reached when the FPU flag is off, when l4 is 3 or 6 to 15, or when a nested check
            // fails.
            break;

         case 0xE8:
            if (bFPUEnabled) {

               // 0xE8 loads an FPU register with a 16-bit immediate or combines it with one, and
               // regDst is word bits 0 to 2.
               string regDst = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 0, 3));

               // Bit 19 selects MOVIZ (0) or MOVXI (1). The immediate is the 16-bit field from bit
               // 3 (bits 3 to 18), printed as four hex digits.
               if (BitHelper.GetBit(uiInstruction, 19) == 0) {
                  // '???? ???? iiii iiii iiii 0ddd 1000 1110 1110 0111'   MOVIZ REG, #16bitHex
                  uint uiLowDat = BitHelper.GetBits(uiInstruction, 3, 16);
                  return string.Format("{0,-10}{1},#0x{2:X4}", "MOVIZ", regDst, uiLowDat);

               } else if (BitHelper.GetBit(uiInstruction, 19) == 1) {
                  // '???? ???? iiii iiii iiii 0ddd 1001 1110 1110 0111'   MOVXI REG, #16bitHex
                  uint uiHighDat = BitHelper.GetBits(uiInstruction, 3, 16);
                  return string.Format("{0,-10}{1},#0x{2:X4}", "MOVXI", regDst, uiHighDat);

               } else {
                  // This block tests l4 for CMPF32, MAXF32 and MINF32 (values 1 to 3). It then
                  // uses the top two bits of l4 for MPYF32, ADDF32 and SUBF32, where a source
                  // register at bits 3 to 5 is printed with regDst and a 16-bit immediate taken
                  // from bit 6.
                  if (l4 == 0x01) {
                     if (BitHelper.GetBit(uiInstruction, 19) == 0) {
                        // '???? ???? iiii iiii iiii 0dds 1100 1110 1110 0111'   CMPF32 REG, #16bitHex
                        uint uiLowDat = BitHelper.GetBits(uiInstruction, 3, 16);
                        return string.Format("{0,-10}{1},#0x{2:X4}", "CMPF32", regDst, uiLowDat);

                     }
                  } else if (l4 == 0x02) {
                     if (BitHelper.GetBit(uiInstruction, 19) == 0) {
                        // '???? ???? 0iii iiii iiii 0ddd 1010 1110 1110 0111'   MAXF32 REG, #16bitHex
                        uint uiLowDat = BitHelper.GetBits(uiInstruction, 3, 16);
                        return string.Format("{0,-10}{1},#0x{2:X4}", "MAXF32", regDst, uiLowDat);

                     }
                  } else if (l4 == 0x03) {
                     if (BitHelper.GetBit(uiInstruction, 19) == 0) {
                        // '???? ???? 0iii iiii iiii 0dds 1101 1110 1110 0111'   MINF32 REG, #16bitHex
                        uint uiLowDat = BitHelper.GetBits(uiInstruction, 3, 16);
                        return string.Format("{0,-10}{1},#0x{2:X4}", "MINF32", regDst, uiLowDat);
                     }
                  } else {
                     if ((l4 >> 2) == 0x01) {
                        string regSrc = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 3, 3));
                        // '???? ???? iiii iiii iiii sssd 0100 1110 1110 0111'   MPYF32 REG, REG, #16bitHex
                        uint uiLowDat = BitHelper.GetBits(uiInstruction, 6, 16);
                        return string.Format("{0,-10}{1},{2},#0x{3:X4}", "MPYF32", regDst, regSrc, uiLowDat);
                     } else if ((l4 >> 2) == 0x02) {
                        string regSrc = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 3, 3));
                        // '???? ???? 0iii iiii iiii 0dds 1000 1110 1110 0111'   ADDF32 REG, REG, #16bitHex
                        uint uiLowDat = BitHelper.GetBits(uiInstruction, 6, 16);
                        return string.Format("{0,-10}{1},{2},#0x{3:X4}", "ADDF32", regDst, regSrc, uiLowDat);
                     } else if ((l4 >> 2) == 0x03) {
                        string regSrc = Common.GetFPUReg((byte) BitHelper.GetBits(uiInstruction, 3, 3));
                        // '???? ???? 0iii iiii iiii 0ddd 1100 1110 1110 0111'   SUBF32 REG, #16bitHex, REG
                        uint uiLowDat = BitHelper.GetBits(uiInstruction, 6, 16);
                        return string.Format("{0,-10}{1},#0x{2:X4},{3}", "SUBF32", regDst, uiLowDat, regSrc);
                     }
                  }
               }
            }
            break;

         // MOV between memory and a 16-bit absolute address, printed as *(0:n) with n in decimal.
         // 0xF4 prints the address as source and 0xF5 prints it as destination.
         case 0xF4: {
               // '???? ???? kkkk kkkk kkkk kkkk 1111 0100 1000'   MOV *,IMM16
               return string.Format("{0,-10}*(0:{1}),{2}", "MOV", us0, Common.Loc(b2, true));
            }

         case 0xF5: {
               // '???? ???? kkkk kkkk kkkk kkkk 1111 0101 1000'   MOV *,#16bit    BigAddr,AR7
               return string.Format("{0,-10}{1},*(0:{2})", "MOV", Common.Loc(b2, true), us0);
            }

         case 0xFF:
            // 0xFF: for l4 values 0 to 2, l3 is a shift count shown only when it is nonzero, and
            // the immediate is unsigned decimal. Example: us0 = 100, l3 = 3 and l4 = 1 give "ADD
            // ACC,#100<<#3".
            switch (l4) {
            case 0x00: {
                  // '???? ???? kkkk kkkk kkkk kkkk ssss 1111 1111 cond'   SUB  ACC   #16bitSign << #16bitSign, cond
                  if (l3 > 0) {
                     return string.Format("{0,-10}ACC,#{1}<<#{2}", "SUB", us0, l3);
                  } else {
                     return string.Format("{0,-10}ACC,#{1}", "SUB", us0);

                  }
               }

            case 0x01: {
                  // '???? ???? kkkk kkkk kkkk kkkk ssss 1111 1111 cond'   ADD  ACC   #16bitSign << #16bitSign, cond
                  if (l3 > 0) {
                     return string.Format("{0,-10}ACC,#{1}<<#{2}", "ADD", us0, l3);
                  } else {
                     return string.Format("{0,-10}ACC,#{1}", "ADD", us0);
                  }
               }

            case 0x02: {
                  // '???? ???? kkkk kkkk kkkk kkkk ssss 1111 1111 cond'   MOV  ACC   #16bitHex << #5bitUnsign, cond
                  if (l3 > 0) {
                     return string.Format("{0,-10}ACC,#{1}<<#{2}", "MOV", us0, l3);
                  } else {
                     return string.Format("{0,-10}ACC,#{1}", "MOV", us0);
                  }
               }

            // The branch target is the address plus 2 times s0, printed after the raw signed
            // offset and the condition from l3. Example: address 0x8000 and s0 = -2 give 0x7FFC.
            case 0x0E: {
                  // '???? ???? kkkk kkkk kkkk kkkk 1110 1110 cond'   B(.L/.S) #16bitSign, cond
                  int nBranchOffset = (int) uiInstructionAddress + s0 * 2;
                  string strCond = Common.Cond(l3);
                  return string.Format("{0,-10}{1},{2}  (0x{3:X8})", "B", s0, strCond, nBranchOffset);
               }
            }
            // Reached for l4 values 3 to 13 and 15.
            break;
         }

         // Shared fallback for every rejected pattern. Its '?' characters are what
         // DisassembleInstruction uses to return false.
         return "???";
      }


      #endregion



   }
}
