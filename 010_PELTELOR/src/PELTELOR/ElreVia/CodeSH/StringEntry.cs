/*
 * Places text in the compiled code stream without producing any machine code. The entry has zero
 * size and writes nothing; its text is appended unchanged to the disassembly listing. When the
 * entry type is Error, the same text is also returned as the error message. Every other code entry
 * member does nothing or returns false or null.
 */
using System.Text;
using System.IO;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSH
{
    public class StringEntry : ISHCompiledCodeEntry, IRiscCompiledCodeEntry
    {

        private StringEntryType m_type;
        /// <summary>
        /// Starts empty, but the constructor overwrites it with whatever is passed, including null.
        /// </summary>
        private string m_stText = string.Empty;

        public StringEntry(StringEntryType type, string st)
        {
            m_type = type;
            m_stText = st;
        }
        #region IRiscCompiledCodeEntry Members

        /// <summary>
        /// Zero size lets the entry sit among instructions without shifting any offsets.
        /// </summary>
        public uint CodeSize
        {
            get { return 0; }
        }

        public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
        {
        }

        public bool IsInstruction()
        {
            return false;
        }

        public IBreakpoint Breakpoint
        {
            get
            {
                return null;
            }
            set
            {
                Debug.Assert(false);
            }
        }

        public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            return false;
        }

        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
        }

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
        }

        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            // Appends the text as given; any line breaks must already be in it.
            sb.Append(m_stText);
            return true;
        }

        public string ErrorMessage
        {
            get
            {
                // Only Error entries report their text; every other type returns null, so their
                // text appears only in the listing.
                if (m_type == StringEntryType.Error)
                    return m_stText;
                return null;
            }
        }

        public InstructionType InstrType
        {
            get { return InstructionType.SH_TEXT; }
        }

        public void SetConstantTableEntry(ConstantTableEntry cte)
        {
            Debug.Assert(false);
        }

        public void Align(uint uiOffset)
        {
        }

        public bool IsBranch()
        {
            return false;
        }

        public bool NeedsNop
        {
            set { }
        }
        #endregion
    }
}
