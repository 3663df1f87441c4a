/*
 * Turns a piece of text into a code entry that adds no bytes to the output and appears only in the
 * disassembly listing. When its type is Error, the same text is also returned as the entry's error
 * message.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeTriCore
{
	internal class StringEntry : IRiscCompiledCodeEntry, ITriCoreCompiledCodeEntry
	{
		StringEntryType m_type;
		String m_stText = string.Empty;

		public StringEntry(StringEntryType type, string st)
		{
			m_type = type;
			m_stText = st;
		}
		public uint CodeSize
		{
			// Zero matches WriteCode writing nothing, so this entry takes up no space in the code.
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
				// Setting a breakpoint here is not expected, and the getter returns null.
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
			// The text is appended as given, and no line ending is added here.
			sb.Append(m_stText);
			return true;
		}

		public string ErrorMessage
		{
			get
			{
				if (m_type == StringEntryType.Error)
					return m_stText;
				else
					return null;
			}
		}
	}
}
