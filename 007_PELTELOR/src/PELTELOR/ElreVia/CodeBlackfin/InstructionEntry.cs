/*
 * Wraps one encoded Blackfin instruction word as a compiled code entry. Its size (2 or 4 bytes)
 * follows from the word's value, and WriteCode emits the word as one or two 16-bit halves.
 * ResolveLabel patches a PC-relative branch offset into the stored word in place, so it has to run
 * before WriteCode for the output to carry the final offset. The entry also keeps an optional
 * relocation area, reported through AddRelocations, and an optional breakpoint used for successor
 * addresses and the disassembly marker.
 */
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;
using System.Text;

namespace PELTELOR.ElreVia.CodeBlackfin
{
    public class InstructionEntry : IBlackfinCompiledCodeEntry
    {
        private uint m_uiInstruction;
        private IBreakpoint m_Breakpoint = null;
        /// <summary>
        /// Stays -1 until SetRelocation assigns an area; while it is negative, AddRelocations adds
        /// nothing.
        /// </summary>
        private int m_iArea = -1;  // relocation area

        public InstructionEntry(uint uiInstruction)
        {
            this.m_uiInstruction = uiInstruction;
        }

        #region IRiscCompiledCodeEntry Members

        public uint CodeSize
        {
            get
            {
                // Words up to and including 0xC000 count as 16-bit, e.g. 0x2000 gives 2 bytes and
                // 0xE2001234 gives 4.
                if (m_uiInstruction <= 0xc000) // 16-bit
                    return 2;
                else
                    return 4;
            }
        }

        public void WriteCode(System.IO.BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            // little-endian
            Int32Union instruction = new Int32Union();
            instruction.m_uint = m_uiInstruction;

            // For a 32-bit word m_ushort1 is written before m_ushort0; BinaryWriter writes each
            // ushort little-endian, and a 16-bit word writes only m_ushort0.
            if (m_uiInstruction > 0xc000)  // is 32-bit instruction?
            {
                bw.Write(instruction.m_ushort1);
                bw.Write(instruction.m_ushort0);
            }
            else
            {
                bw.Write(instruction.m_ushort0);
            }
        }   

        public bool IsInstruction()
        {
            return true;
        }

        public bool IsUpToDate
        {
            get
            {
                return this.IsInstruction();
            }
        }

        /// <summary>
        /// Exchanges the two 16-bit halves, e.g. 0x12345678 becomes 0x56781234.
        /// </summary>
        private uint SwapInstruction()
        {
            return ((m_uiInstruction & 0x0000FFFF) << 16 | (m_uiInstruction & 0xFFFF0000) >> 16);
        }

        #endregion

        #region IBlackfinCompiledCode members

        public IBreakpoint Breakpoint
        {
            get
            {
                return this.m_Breakpoint;
            }

            set
            {
                this.m_Breakpoint = value;
            }
        }
        #endregion

        #region IBlackfinCompiledCodeEntry Members

        /// <summary>
        /// Resolve an internal label (jump target)
        /// </summary>
        public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            Blackfin bf = BackEnd as Blackfin;

            // The distance is widened by this entry's own size before encoding, e.g. -10 for a
            // 4-byte instruction becomes -6.
            nDistance += (int) CodeSize;
            if (CodeSize == 4)  // 32-bit instruction (see "Parallel Instructions" in p. 4-9)
            {
                // On failure the error is reported with the flag true and false is returned,
                // leaving the word only as far as Set_PCrelm2 changed it.
                if (!bf.Set_PCrelm2(ref m_uiInstruction, nDistance, 25))  // call, jump (.L is absolute and must not be resolved this way)
                {
                    UserErrorMessages.SetUnconditionalResolveError(true, bf.Adapter.CurrentPOU.Name, stLabel);
                    return false;
                }
            }
            else if (m_uiInstruction == (uint)0x2000)  // jump unconditional (.S)
            {
                // Only a word exactly equal to 0x2000 gets the 13-bit field; every other 16-bit
                // word is treated as a conditional jump.
                if (!bf.Set_PCrelm2(ref m_uiInstruction, nDistance, 13))
                {
                    UserErrorMessages.SetUnconditionalResolveError(false, bf.Adapter.CurrentPOU.Name, stLabel);
                    return false;
                }
            }
            else  // jump conditional (CC) .S
            {
                if (!bf.Set_PCrelm2(ref m_uiInstruction, nDistance, 11))  // -1024..1022
                {
                    UserErrorMessages.SetConditionalResolveError(bf.Adapter.CurrentPOU.Name, stLabel);
                    return false;
                }

                // Bit 10 is set when the branch must be predicted as taken (physically backwards jumps predicted in HW)
                if (nDistance < 0)
                {
                    // The test uses the already widened distance, so a target -20 bytes away from
                    // a 2-byte jump gives -18 and sets the bit.
                    BitHelper.SetBit(ref m_uiInstruction, 10, true);  
                }
            }

            return true;
        }

        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
            // Only entries given an area through SetRelocation add a relocation, at the entry's
            // current offset.
            if (m_iArea >= 0)
            {
                rl.AddRelocation(m_iArea, nCurrentOffset);
            }
        }

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            System.Diagnostics.Debug.Assert(Breakpoint != null, "No breakpoint position");
            // The successor lies right after this instruction, e.g. offset 8 with a 4-byte word
            // gives 12.
            Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
        }


        public bool Disassemble(uint uiStartAddress, System.Text.StringBuilder sb, IRiscBackEnd BackEnd)
        {
            string stEx = "  ";
            if (null != this.Breakpoint)
            {
                stEx = "BP";
            }

            // Each line starts with the address, a BP marker or two spaces, the raw word as 8 hex
            // digits and a tab.
            sb.AppendFormat("{0:X8} {1} {2:X8}:\t", uiStartAddress, stEx, this.m_uiInstruction);

            // A non-zero result from the disassembler counts as success.
            return BlackfinDisassembler.DisassembleInstruction(this.m_uiInstruction, uiStartAddress, sb) != 0;
        }

        public string ErrorMessage
        {
            get
            {
                return null;
            }
        }

        public uint Instruction
        {
            get
            {
                return m_uiInstruction;
            }

            set
            {
                this.m_uiInstruction = value;
            }
        }

        /// <summary>
        /// Prepare function call from external area
        /// </summary>
        public void SetRelocation(int iArea)
        {
            // The area may be set only once and must be non-negative.
            System.Diagnostics.Debug.Assert(m_iArea == -1 && iArea >= 0, "Relocation area?");
            m_iArea = iArea;
        }

        #endregion
    }
}
