/*
 * Groups several compiled entries into one entry, so their sizes add up and their bytes and
 * listing lines come out in the order they were added. Label resolution, relocations and
 * breakpoint successors are not passed on to the grouped entries, and the group itself reports no
 * breakpoint.
 */
using System.IO;
using System.Collections.Generic;
using System.Text;
using _3S.ElreVia;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeColdFire
{
	public class MultipleInstructionEntry : IRiscCompiledCodeEntry
	{
		private List<IRiscCompiledCodeEntry> _alInstructions = new List<IRiscCompiledCodeEntry>();
		
		public uint CodeSize
		{
			get
			{
				uint uiSize = 0;
				foreach(IRiscCompiledCodeEntry cce in _alInstructions)
					uiSize += cce.CodeSize;
				return uiSize;
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			foreach(IRiscCompiledCodeEntry cce in _alInstructions)
				cce.WriteCode(bw, BackEnd);
		}

		public bool IsInstruction()
		{
			return true;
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

		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			bool bSuccess = true;
			// Each child is listed at its own address, found by adding the sizes of the entries
			// before it. Because &= does not short-circuit, every child is still listed after a
			// failure, and the result is false if any child fails.
			foreach(IRiscCompiledCodeEntry cce in _alInstructions)
			{
				bSuccess &= cce.Disassemble(uiStartAddress, sb, BackEnd);
				sb.Append("\r\n");
				uiStartAddress += cce.CodeSize;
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
		
		public void Add(IRiscCompiledCodeEntry cce)
		{
			_alInstructions.Add(cce);
		}
		
		public void Clear()
		{
			_alInstructions.Clear();
		}
	}
}
