/*
 * Byte-sized enums for string entry kinds, immediate operand widths and displacement sizes; the
 * numbers do not follow width order, for example IMM32 is 0.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.CodeRX
{
	enum StringEntryType : byte
	{
		Unknown = 0,
		Comment = 1,
		Error = 2, 
	}
	
	enum ImmediateType : byte
	{
		UIMM4 = 4,
		UIMM8 = 5,
		SIMM8 = 1,
		SIMM16 = 2,
		SIMM24 = 3,
		IMM32 = 0,
	};
	
	/// <summary>
	/// Same values as ImmediateType for the signed and 32-bit forms, without the unsigned ones.
	/// </summary>
	enum LI : byte
	{
		SIMM8 = 1,
		SIMM16 = 2,
		SIMM24 = 3,
		IMM32 = 0,
	};

    enum Displacement : byte
    {
        Disp0 = 0,
        Disp8 = 1,
        Disp16 = 2,
        Disp5 = 3,
    }
}
