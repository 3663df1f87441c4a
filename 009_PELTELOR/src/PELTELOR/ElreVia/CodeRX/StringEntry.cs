/*
 * Carries text into the listing without producing code. It has zero size and writes no bytes, and
 * Disassemble appends the text as is, without adding a line break.
 */
using _3S.ElreVia.Core.LanguageModel;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.CodeRX
{
	internal class StringEntry : IRiscCompiledCodeEntry
	{
		private StringEntryType _type;

		private string _stText = string.Empty;

		public uint CodeSize
		{
			get
			{
				return 0u;
			}
		}

		public StringEntry(StringEntryType type, string st)
		{
			_type = type;
			_stText = st;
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
			sb.Append(_stText);
			return true;
		}

		public string ErrorMessage
		{
			get
			{
				// Only an entry of the Error type exposes its text as an error message; every
				// other type returns null.
				if (_type == StringEntryType.Error)
				{
					return _stText;
				}
				return null;
			}
		}
	}
}
