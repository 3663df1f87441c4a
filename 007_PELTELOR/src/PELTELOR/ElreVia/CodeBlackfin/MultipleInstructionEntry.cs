/*
 * Groups several instruction words into one compiled code entry, delegating size, writing and
 * disassembly to one InstructionEntry per word in the order Add received them. It adds no
 * relocations and resolves no labels itself, so words inside a group are never patched. A
 * breakpoint set on the group appears on the first word's disassembly line, and its successor lies
 * just past the whole group.
 */
using System.Text;
using System.Collections;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeBlackfin
{
    public class MultipleInstructionEntry : IBlackfinCompiledCodeEntry
    {
        private IBreakpoint m_Breakpoint = null;
        /// <summary>
        /// Untyped list that receives only InstructionEntry objects through Add; every loop casts
        /// its elements back to that type.
        /// </summary>
        private ArrayList m_alInstructions = new ArrayList();

        public MultipleInstructionEntry()
        {
        }

        #region IRiscCompiledCodeEntry Members

        public uint CodeSize
        {
            get
            {
                // Sum of the word sizes, e.g. 0x2000 plus a 32-bit word gives 6; an empty group
                // gives 0.
                uint uiSize = 0;
                foreach (InstructionEntry ieInstruction in m_alInstructions)
                {
                    uiSize += ieInstruction.CodeSize;
                }
                return uiSize;
            }
        }

        public void WriteCode(System.IO.BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            foreach (InstructionEntry ieInstruction in m_alInstructions)
            {
                ieInstruction.WriteCode(bw, BackEnd);
            }
        }    

        public bool IsInstruction()
        {
            return true;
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
            // Reports success without touching any word.
            return true;
        }

        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
        }

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
            System.Diagnostics.Debug.Assert(Breakpoint != null, "No breakpoint position");
            // The successor follows the whole group, e.g. offset 0x20 with 6 bytes of words gives
            // 0x26.
            Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
        }

        public bool Disassemble(uint uiStartAddress, System.Text.StringBuilder sb, IRiscBackEnd BackEnd)
        {
            bool bSuccess = true;
            bool bFirstEntry = true;
            for (int iIndex = 0; iIndex < m_alInstructions.Count; iIndex++)
            {
                InstructionEntry ieInstruction = m_alInstructions[iIndex] as InstructionEntry;
                if (bFirstEntry)
                {
                    // Copies the group's breakpoint onto the first word so its line carries the BP
                    // marker; the later words keep their own breakpoint, which is null unless set.
                    ieInstruction.Breakpoint = this.Breakpoint;
                    bFirstEntry = false;
                }
                // One failing word makes the result false, but the remaining words are still
                // printed.
                bSuccess &= ieInstruction.Disassemble(uiStartAddress, sb, BackEnd);
                if (iIndex != m_alInstructions.Count - 1)
                {
                    // Words are separated by line breaks, with none after the last one.
                    sb.Append("\r\n");
                }
                // Each word is shown at its own address, e.g. from 0x100 a 2-byte word then a
                // 4-byte word puts the second at 0x102.
                uiStartAddress += ieInstruction.CodeSize;
            }
            return bSuccess;
        }

        public string ErrorMessage
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region public Methods

        public void Add(uint uiInstruction)
        {
            InstructionEntry ie = new InstructionEntry(uiInstruction);
            this.m_alInstructions.Add(ie);
        }
        #endregion
    }
}
