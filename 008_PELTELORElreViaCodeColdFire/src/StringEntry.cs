/*
 * Carries a comment or error text in the compiled code stream without taking up any bytes, since
 * CodeSize is 0 and WriteCode writes nothing. Disassemble copies the text into the listing, and
 * ErrorMessage exposes it only for the Error type, so comment entries never count as errors.
 */
using System.IO;
using System.Text;
using _3S.ElreVia;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeColdFire
{
	internal class StringEntry : IRiscCompiledCodeEntry
	{
		private StringEntryType _type;
		/// <summary>
		/// The empty start value is always replaced by the constructor with the text passed in,
		/// which may be null.
		/// </summary>
		private string _stText = string.Empty;

		public StringEntry(StringEntryType type, string st)
		{
			_type = type;
			_stText = st;
		}

		public uint CodeSize
		{
			get
			{
				return 0;
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{}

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
			set{}
		}

		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{}
		
		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			sb.Append(_stText);
			return true;
		}

		public string ErrorMessage
		{
			get
			{
				if(_type == StringEntryType.Error)
					return _stText;
				return null;
			}
		}
	}

  //=================================================================================================
 
	internal enum StringEntryType 
	{ Comment, Error }
}
