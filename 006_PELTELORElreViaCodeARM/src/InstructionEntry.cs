/*
 * Wraps one 32-bit machine word, together with the address it was created for, as an entry in the
 * compiled code. The entry writes itself to a binary stream and disassembles itself, and it can
 * carry a breakpoint. For the backend's label and relocation passes it reports nothing to resolve
 * or relocate.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeARM
{
   public class InstructionEntry : IRiscCompiledCodeEntry {
        protected UInt32 m_uiInstruction;          //!< The instruction
        protected IBreakpoint m_Breakpoint;           //!< A possible breakpoint
        protected UInt32 m_uiInstructionAddress;

        public InstructionEntry() {}
        public InstructionEntry(UInt32 uiInstruction, UInt32 uiInstructionAddress) {
            m_uiInstruction = uiInstruction;
            m_uiInstructionAddress = uiInstructionAddress;
        }

        #region IRiscCompiledCodeEntry Members

        /// <summary>
        /// Every entry is exactly one word, so each one advances the code offset by 4.
        /// AddBreakpointSuccessors relies on this size.
        /// </summary>
        public UInt32 CodeSize {
            get { return 4; }
        }

        public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd) {
            // BinaryWriter emits the word little-endian, so the word goes through BitHelper.Swap
            // first when the backend's options ask for Motorola byte order.
            if (BackEnd.Options.MotorolaByteOrder) {
                bw.Write(BitHelper.Swap(m_uiInstruction));                
            } else {
                bw.Write(m_uiInstruction);
            }
        }

        public bool IsInstruction() {
            return true;
        }

        public IBreakpoint Breakpoint {
            get {
                return m_Breakpoint;
            }
            set {
                m_Breakpoint = value;
            }
        }

        /// <summary>
        /// A plain entry references no label, so it reports that nothing was resolved. The method
        /// is virtual so that derived entries can patch their own instruction word.
        /// </summary>
        public virtual bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd) {
            return false;
        }

        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset) {
            // Nothing to do
        }

        /// <summary>
        /// The breakpoint must be set before this is called. The successor is the next entry's
        /// offset, for example 0x20 + 4 = 0x24.
        /// </summary>
        public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc) {
            Debug.Assert(Breakpoint != null, "No breakpoint position");
            Breakpoint.AddAssemblySuccessor(nCurrentOffset + (Int32)CodeSize);
        }


        public bool Disassemble(UInt32 uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd) {
            string stBP = "  ";
            if (Breakpoint != null) {
                stBP = "BP";
            }
            // Writes the address, a two-character breakpoint marker and the raw hex word, then the
            // disassembler appends the mnemonic text.
            sb.AppendFormat("{0:X8} {1} {2:X8}:\t", uiStartAddress, stBP, m_uiInstruction);
            return ARMDisassembler.DisassembleInstruction(m_uiInstruction, uiStartAddress, sb);
        }

        public string ErrorMessage {
            get {
                return null;
            }            
        }

        public UInt32 Instruction {
            get {
                return m_uiInstruction;
            }
            set {
                m_uiInstruction = value;
            }
        }

        public UInt32 InstructionAddress {
            get {
                return m_uiInstructionAddress;
            }
        }

        public bool UpToDate
        {
            get 
            {
                return true;
            }
        }

        #endregion
    }

}
