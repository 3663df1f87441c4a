namespace PELTELOR.ElreVia.CodeARM
{
    using System;
    using System.IO;
    using System.Text;
    using System.Diagnostics;

    using _3S.ElreVia.Utilities;
	using _3S.ElreVia.Core.LanguageModel;

	/// <summary>
	/// A jump table
	/// </summary>
	public class JumpTable : IRiscCompiledCodeEntry, IRiscJumpTable
	{
		
		/// <summary>
		/// Constructor of Class JumpTable.
		/// </summary>
		/// <param name="tc"></param>
		/// <param name="lStart"></param>
		/// <param name="lEnd"></param>
		public JumpTable(TypeClass tc, long lStart, long lEnd)
		{
			m_tc	  = tc;
			m_lStart = lStart;
			m_lEnd   = lEnd;

			// Both arrays hold one slot per case value from start to end inclusive, so start 3 and
			// end 7 gives 5 slots; index 0 stands for the start value.
			m_arLabels  = new string[m_lEnd - m_lStart + 1];
			m_arOffsets = new int   [m_lEnd - m_lStart + 1];
		}

		/// <summary>
		/// Determines if the entry is an instruction.
		/// </summary>
		/// <returns></returns>
		public bool IsInstruction()
		{
			return false;
		}

		/// <summary>
		/// Writes the code to a binary file.
		/// </summary>
		/// <param name="bw"></param>
		/// <param name="BackEnd"></param>
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			for (int i = 0; i < m_arOffsets.Length; i++)
			{
				// Each offset is written as a 32-bit word, swapped when the back end uses
				// big-endian byte order.
				if (BackEnd.MotorolaByteOrder)
					bw.Write(BitHelper.Swap(m_arOffsets[i]));
				else
					bw.Write(m_arOffsets[i]);
			}
		}

		/// <summary>
		/// Gets the size.
		/// </summary>
		public uint CodeSize
		{
			get
			{
				// One 4-byte word per case value, so 5 cases take 20 bytes.
				return (uint) (this.Length * sizeof(uint));
			}
		}

		/// <summary>
		/// Gets the error message.
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				return null; // no error possible
			}
		}

		/// <summary>
		/// Add relocations to the relocation list.
		/// </summary>
		/// <param name="rl"></param>
		/// <param name="nCurrentOffset"></param>
		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}
		
		/// <summary>
		/// Add successors to the break/coverage line.
		/// </summary>
		/// <param name="nCurrentOffset"></param>
		/// <param name="rcc"></param>
		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
		}
		
		/// <summary>
		/// Gets or sets the breakpoint.
		/// </summary>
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

		/// <summary>
		/// Resolves a label.
		/// </summary>
		/// <param name="nDistance"></param>
		/// <param name="stLabel"></param>
		/// <param name="BackEnd"></param>
		/// <returns></returns>
		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			// The stored offset is measured from the start of the table: the distance given plus
			// the table's own size, which assumes the distance is counted from the table's end.
			uint uiCodeSize = this.CodeSize;
			// Every slot with a matching label is filled, so case values that share one label
			// all get the same offset.
			bool bFound = false;
			for (int i = 0; i < m_arLabels.Length; i++)
				if (m_arLabels[i] == stLabel)
				{
					m_arOffsets[i] = (int) (uiCodeSize + nDistance);
					bFound = true;
				}

			return bFound;
		}

		/// <summary>
		/// Adds a label.
		/// </summary>
		/// <param name="stLabel"></param>
		/// <param name="lValue"></param>
		public void AddLabel(string stLabel, long lValue)
		{
			// Case values outside start..end are checked only in debug builds; in release builds
			// an out-of-range value throws when indexing the array.
			Debug.Assert((lValue >= m_lStart) && (lValue <= m_lEnd));
			int iIndex = (int) (lValue - m_lStart);
			m_arLabels[iIndex] = stLabel;
		}

		/// <summary>
		/// Gets the start.
		/// </summary>
		public long Start
		{
			get
			{
				return m_lStart;
			}
		}

		/// <summary>
		/// Gets the end.
		/// </summary>
		public long End
		{
			get
			{
				return m_lEnd;
			}
		}

		/// <summary>
		/// Gets the type class.
		/// </summary>
		public TypeClass TypeClass
		{
			get
			{
				return m_tc;
			}
		}

		/// <summary>
		/// Gets the length
		/// </summary>
		public long Length
		{
			get
			{
				return m_lEnd - m_lStart + 1;
			}
		}

		/// <summary>
		/// Starts the disassembler.
		/// </summary>
		/// <param name="uiStartAddress"></param>
		/// <param name="sb"></param>
		/// <param name="BackEnd"></param>
		/// <returns></returns>
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			string st = string.Format(";Begin jumptable: {0} - {1}", this.Start, this.End);
			sb.Append(st + Environment.NewLine);
			
			uint uiAddress = uiStartAddress;
			for (int i = 0; i < this.CodeSize / sizeof(uint); i++)
			{
				// 12345678	12345678	(@12345678)
				sb.AppendFormat("{0:X8}\t{1:X8}\t(@{2:X8})\r\n", uiAddress, m_arOffsets[i], uiStartAddress + m_arOffsets[i]);
				uiAddress += 4;
			}

			sb.Append(";End jumptable" + Environment.NewLine);

			return true;
		}
	
		/// <summary>
		/// Every slot's label is announced, including slots never set by AddLabel, which pass null.
		/// </summary>
		public void UseLabels(IRiscCompiledCode cc)
		{
			for (int i = 0; i < m_arLabels.Length; i++)
				cc.UseLabel(m_arLabels[i]);
		}

		private static MemoryStream ms_ms	   = new MemoryStream();
		private static BinaryWriter ms_bw	   = new BinaryWriter(ms_ms);

		private long	m_lStart;
		private long	m_lEnd;
		private string[] m_arLabels;
		private int[]	m_arOffsets;
		private TypeClass m_tc = TypeClass.None;
	}
}
