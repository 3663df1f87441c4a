/*
 * Carries text that takes up no code bytes: it has size zero, writes nothing and only adds its
 * text to the disassembly. When its type is Error, the same text is also reported as the entry's
 * error message; for any other type no error is reported.
 */
using _3S.ElreVia.Core.LanguageModel;
using System.Text;

namespace PELTELOR.ElreVia.CodeBlackfin
{
    internal class StringEntry : IBlackfinCompiledCodeEntry
    {
        private StringEntryType m_type;
        private string m_stText = string.Empty;

        public StringEntry(StringEntryType type, string st)
        {
            this.m_type = type;
            this.m_stText = st;
        }

        #region IRiscCompiledCodeEntry Members

        public uint CodeSize
        {
            get
            {
                // Zero size keeps the offsets of the following entries unchanged.
                return 0;
            }
        }

        public void WriteCode(System.IO.BinaryWriter bw, IRiscBackEnd BackEnd)
        {
        }

        public bool IsInstruction()
        {
            return false;
        }
        #endregion

        #region IBlackfinCompiledCode members

        public IBreakpoint Breakpoint
        {
            get
            {
                return null;
            }

            set
            {
                System.Diagnostics.Debug.Assert(false);
            }
        }

        #endregion

        #region IBlackfinCompiledCodeEntry Members

        /// <summary>
        /// Resolve an internal label (jump target)
        /// </summary>
        public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
        {
            // Text has no branch to patch, so resolution reports failure.
            return false;
        }

        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
        }

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
        }

        public bool Disassemble(uint uiStartAddress, System.Text.StringBuilder sb, IRiscBackEnd BackEnd)
        {            
            // The text is appended verbatim, with no address prefix or added line break.
            sb.Append(this.m_stText);
            return true;
        }

        public string ErrorMessage
        {
            get
            {
                // Only Error entries expose their text as an error message; the rest return null.
                if (this.m_type == StringEntryType.Error)
                {
                    return this.m_stText;
                }
                return null;
            }
        }
        #endregion
    }
}
