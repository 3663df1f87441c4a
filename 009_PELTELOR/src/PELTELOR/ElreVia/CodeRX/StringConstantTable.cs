/*
 * Collects string constant entries into one contiguous data block. AddConstant appends each entry
 * and returns its offset within the block. CodeSize, WriteCode and Disassemble walk the entries in
 * that same order, so the returned offsets match the emitted layout.
 */
using _3S.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.CodeRX
{
	internal class StringConstantTable : IRiscCompiledCodeEntry
	{
		private List<StringConstantEntry> m_alStringConstants = new List<StringConstantEntry>();

		/// <summary>
		/// Running total of the added entry sizes; it equals CodeSize and is the offset the next
		/// added constant receives.
		/// </summary>
		private int m_nCurrentOffset;

		public uint CodeSize
		{
			get
			{
				uint uiSize = 0u;
				foreach (StringConstantEntry alStringConstant in m_alStringConstants)
				{
					uiSize += alStringConstant.CodeSize;
				}
				return uiSize;
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			foreach (StringConstantEntry alStringConstant in m_alStringConstants)
			{
				alStringConstant.WriteCode(bw, BackEnd);
			}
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
			}
		}

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			foreach (StringConstantEntry alStringConstant in m_alStringConstants)
			{
				alStringConstant.Disassemble(uiStartAddress, sb, BackEnd);
				uiStartAddress += alStringConstant.CodeSize;
			}
			return true;
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		public int AddConstant(StringConstantEntry sce)
		{
			// Returns the offset before adding: a 5-byte then a 3-byte constant get offsets 0 and
			// 5, leaving the total at 8.
			int nCurrentOffset = m_nCurrentOffset;
			m_alStringConstants.Add(sce);
			m_nCurrentOffset += (int)sce.CodeSize;
			return nCurrentOffset;
		}
	}
}
