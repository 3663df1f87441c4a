/*
 * Declares enums classifying SH code entries (instruction kind, CPU variant, constant width,
 * string entry kind) and the interface that SH entries add to the RISC compiled-code entry.
 */
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSH
{
	public enum InstructionType : byte
	{
		SH_NORMALINSTRUCTION,
		SH_32BITINSTRUCTION,
		SH_MULTIPLEINSTRUCTION,
		SH_JUMPTABLE,
		SH_LOADCONSTANTINSTRUCTION,
		SH_CONSTANTTABLE,
		SH_BRANCHINSTRUCTION,
		SH_STRINGCONSTANT,
		SH_TEXT
	}

	public enum SH_CPU : byte
	{ 
		SH_1 = 1,
		SH_2 = 2,
		SH_3 = 3,
		SH_4 = 4,
		SH_2A = 5,
		SH_2A_Ex = 6
	}
	/// <summary>
	/// Constant values match the width in bytes: 2 for 16-bit, 4 for 32-bit.
	/// </summary>
	public enum SHConstantType : byte
	{
		SH_16Bit = 2,
		SH_32Bit = 4,
		SH_Unknown = 0
	}

	public enum StringEntryType : byte
	{
		Unknown = 0,
		Comment = 1,
		Error = 2
	}

	public interface ISHCompiledCodeEntry : IRiscCompiledCodeEntry
	{
		InstructionType InstrType { get; }
		void SetConstantTableEntry(ConstantTableEntry cte);
		void Align(uint uiOffset);
		bool IsBranch();
		bool NeedsNop { set; }
	}
}
