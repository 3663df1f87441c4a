/*
 * Holds a string constant as raw bytes in the code stream. The text is encoded, extra bytes are
 * reserved past it and the size is rounded up to a multiple of four, the unused bytes staying zero
 * from the new array. The second constructor takes its byte array as given. Being data, the entry
 * takes no label, relocation or breakpoint, and its disassembly lists the bytes four per line
 * between marker comments.
 */
using _3S.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.CodeBlackfin
{
    class StringConstantEntry : IBlackfinCompiledCodeEntry
    {
        private byte[] m_byConstant;
        private string m_st;

        public StringConstantEntry(string st, Encoding encoding)
        {
            this.m_st = st;

            byte[] values = encoding.GetBytes(st);
            int size = values.Length;
            // Encoding.Default reserves one extra zero byte past the text; any other encoding
            // reserves two.
            if (encoding ==  System.Text.Encoding.Default)
            {
                size++;
            }
            else
            {
                size += 2;
            }

            // E.g. "abc" in Encoding.Default gives 3+1 = 4 with no padding, while "abcd" gives 5,
            // rounded up to 8.
            if (size % 4 != 0)  // padding
            {
                size += 4 - (size % 4);
            }

            this.m_byConstant = new byte[size];
            // Bytes after the encoded text stay zero.
            values.CopyTo(this.m_byConstant, 0);
        }

        public StringConstantEntry(string st, byte[] bytes)
        {
            this.m_st = st;
            // The array is used as is, with no padding, so CodeSize is simply its length.
            this.m_byConstant = bytes;
        }

        #region IRiscCompiledCodeEntry Members

        public uint CodeSize
        {
            get
            {
                return (uint)this.m_byConstant.Length;
            }
        }

        public void WriteCode(System.IO.BinaryWriter bw, IRiscBackEnd BackEnd)
        {
            bw.Write(this.m_byConstant);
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
                // A breakpoint can't be placed on data; in debug builds setting one asserts, and
                // the value is dropped.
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
            // Data has no branch to patch, so resolution reports failure.
            return false;
        }

        /// <summary>
        /// Add relocations to an external area (external calls)
        /// </summary>
        public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
        {
        }

        public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
        {
        }

        public bool Disassemble(uint uiStartAddress, System.Text.StringBuilder sb, IRiscBackEnd BackEnd)
        {
            sb.Append(";Begin constant:\r\n");
            sb.Append(";" + this.m_st + "\r\n");

            string st;
            uint uiAddress = uiStartAddress;
            string stValues = string.Empty;
            int iCount = 0;
            for (int iLoop = 0; iLoop < this.m_byConstant.Length; iLoop++)
            {
                // Bytes are grouped four per line, e.g. 6 bytes print 8 hex digits at the start
                // address and then 4 digits at start+4 after the loop.
                stValues += string.Format("{0:X2}", this.m_byConstant[iLoop]);
                iCount++;
                if (iCount == 4)
                {
                    st = string.Format("{0:X8}\t{1}\r\n", uiAddress, stValues);
                    sb.Append(st);
                    stValues = string.Empty;
                    uiAddress += 4;
                    iCount = 0;
                }
            }

            if (stValues.Length > 0)
            {
                st = string.Format("{0:X8}\t{1}\r\n", uiAddress, stValues);
                sb.Append(st);
            }

            // No line break follows the end marker.
            sb.Append(";End constant");

            return true;
        }

        public string ErrorMessage
        {
            get
            {
                return null;
            }
        }
        #endregion
    }
}
