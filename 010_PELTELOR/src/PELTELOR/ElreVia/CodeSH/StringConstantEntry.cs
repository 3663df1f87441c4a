/*
 * Emits a string literal into the compiled code stream as raw bytes. It can encode the text
 * itself, adding a zero terminator and padding to a multiple of four bytes, or it can take
 * ready-made bytes. It takes part in the code entry protocol only as data: no labels, relocations,
 * breakpoints or branches. Disassembly prints the source text as a comment and then the bytes in
 * four-byte rows.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.IO;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSH
{
    public class StringConstantEntry : ISHCompiledCodeEntry, IRiscCompiledCodeEntry
    {
        #region IRiscCompiledCodeEntry Members

        private byte[] m_byConstant;
        private string m_st;


        /// <summary>
        /// The new array is zero-filled, so the terminator and the padding bytes are zeros. For
        /// example, "AB" with Encoding.Default gives 2 bytes + 1 = 3, padded to 4. With a
        /// two-byte-terminator encoding such as UTF-16 it gives 4 + 2 = 6, padded to 8.
        /// </summary>
        public StringConstantEntry(string st, Encoding encoding)
        {
            m_st = st;
            byte [] bytes = encoding.GetBytes(st);
            int length = bytes.Length;
            if (encoding == Encoding.Default)
                length += 1;
            else
                length += 2;
            if ((length % 4) != 0)
                length += 4 - (length % 4);
            m_byConstant = new byte[length];
            bytes.CopyTo(m_byConstant, 0);
        }

        /// <summary>
        /// Keeps the caller's array itself, with no terminator or padding added, so CodeSize is
        /// exactly bytes.Length.
        /// </summary>
        public StringConstantEntry(string st, byte[] bytes)
        {
            m_st = st;
            m_byConstant = bytes;
        }

        public uint CodeSize
        {
            get { return (uint)m_byConstant.Length; }
        }

        public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            bw.Write(m_byConstant);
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
                // Data cannot carry a breakpoint; setting one is flagged in debug builds.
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

        /// <summary>
        /// Prints bytes as hex, four per row, with each row's address 4 above the previous one. For
        /// example, 6 bytes at 0x200 give a row at 00000200 with four bytes and a row at 00000204
        /// with the last two. No line break follows the closing marker. Always returns true.
        /// </summary>
        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {
            sb.Append(";Begin constant:\r\n");
            sb.Append(";" + m_st + "\r\n");

            uint addr = uiStartAddress;
            string st = string.Empty;
            String s;
            int n = 0;
            for (int i = 0; i < m_byConstant.Length; i++)
            {
                st += string.Format("{0:X2}", m_byConstant[i]);
                n++;
                if (n == 4)
                {
                    s = string.Format("{0:X8}\t{1}\r\n", addr, st);
                    sb.Append(s);
                    st = string.Empty;
                    addr += 4;
                    n = 0;
                }
            }
            // Prints the trailing partial row when the length is not a multiple of four, as with
            // bytes given directly.
            if (st.Length > 0)
            {
                s = string.Format("{0:X8}\t{1}\r\n", addr, st);
                sb.Append(s);
            }
            sb.Append(";End constant");
            return true;
        }

        public string ErrorMessage
        {
            get { return null; }
        }

        public InstructionType InstrType
        {
            get { return InstructionType.SH_STRINGCONSTANT; }
        }

        public void SetConstantTableEntry(ConstantTableEntry cte)
        {
            // String constants do not use constant table entries, so this call is only flagged in
            // debug builds.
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
