/*
 * Holds a table of 32-bit offsets, with one slot for each selector value from Start to End
 * inclusive, emitted as data rather than instructions. AddLabel assigns a label to a slot, and
 * UseLabels reports every slot's label to the compiled code. ResolveLabel later fills in the
 * offset of every slot that carries the resolved label.
 */
using System;
using System.Text;
using System.IO;
using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeColdFire
{
	public class JumpTable: IRiscJumpTable, IRiscCompiledCodeEntry
	{
		private long m_lStart;
		private long m_lEnd;
		private string[] m_arLabels;
		private int[] m_arOffsets;
		private TypeClass m_tc = TypeClass.T_USINT;


		public JumpTable(TypeClass tc, long lStart, long lEnd) 
		{
			m_tc = tc;
			m_lStart = lStart;
			m_lEnd = lEnd;
			m_arLabels = new string[m_lEnd-m_lStart+1];
			// Start 3 and End 5 give three slots and a CodeSize of 12 bytes.
			m_arOffsets = new int[m_lEnd-m_lStart+1];
		}

		public bool IsInstruction()
		{
			return false;
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{		
			for(int i=0; i<m_arOffsets.Length; i++)
			{
				bw.Write(BitHelper.Swap((int)m_arOffsets[i]));
			}
		}

		public uint CodeSize
		{
			get
			{
				return (uint)(Length*4);
			}
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
			
		}

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			return;
		}

		public IBreakpoint Breakpoint
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			// Each offset is the table size plus the given distance, so a 12-byte table and
			// distance 20 put 32 into the slot. Slots that are never matched stay 0.
			uint uiAdr = CodeSize;
			bool bFound = false;
			for(int i=0; i<m_arLabels.Length; i++)
			{
				if(m_arLabels[i] == stLabel)
				{
					// Every slot with this label is filled.
					m_arOffsets[i] = unchecked((int)((long)uiAdr+nDistance));
					bFound = true;
				}
			}
			return bFound;
		}
		
		public void AddLabel(string stLabel, long lValue)
		{
			// Value 4 with Start 3 lands in slot 1; a value outside Start..End gives an index
			// outside the array and throws IndexOutOfRangeException.
			int index=(int)(lValue-m_lStart);
			m_arLabels[index]=stLabel;
		}
		
		public long Start
		{
			get
			{
				return m_lStart;
			}
		}

		public long End
		{
			get
			{
				return m_lEnd;
			}
		}

		public TypeClass TypeClass
		{
			get
			{
				return m_tc;
			}
		}

		public long Length
		{
			get
			{
				return m_lEnd-m_lStart+1;
			}
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			string st = string.Format(";Begin jumptable: {0} - {1}", Start, End);
			sb.Append(st + Environment.NewLine);
			uint uiAdr=uiStartAddress;
			for(int i=0; i<CodeSize/4; i++)
			{
				// The third column adds the offset to the table's own start address to show the
				// jump target.
				sb.AppendFormat("{0:X8}\t{1:X8}\t(@{2:X8})\r\n", uiAdr, unchecked((int)m_arOffsets[i]), uiStartAddress+unchecked((int)m_arOffsets[i]));
				uiAdr+=4;
			}
			sb.Append(";End jumptable" + Environment.NewLine);
			return true;
		}

		public void UseLabels(IRiscCompiledCode cc)
		{
			// Slots that were never given a label pass null.
			for(int i=0; i<m_arLabels.Length; i++)
				cc.UseLabel(m_arLabels[i]);
		}
	}
}
