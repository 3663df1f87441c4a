using System;

namespace PELTELOR.ElreVia.CodeColdFire
{
	/// <summary>
	/// The values follow the order of the AdrModeFlag bits, from data register direct to immediate.
	/// </summary>
	public enum AdrMode
	{
		DataRegisterDirect,
		AddressRegisterDirect,
		AddressRegisterIndirect,
		AddressRegisterIndirectWithPostincrement,
		AddressRegisterIndirectWithPredecrement,
		AddressRegisterIndirectWithDisplacement,
		AddressRegisterIndirectWithScaledIndexAnd8BitDisplacement,
		ProgramCounterIndirectWithDisplacement,
		ProgramCounterIndirectWithScaledIndexAnd8BitDisplacement,
		AbsoluteShortAddressing,
		AbsoluteLongAddressing,
		ImmediateData
	}

	[Flags]
	public enum AdrModeFlag
	{
		None	= 0,
		DataReg	= 0x0001,
		AdrReg	= 0x0002,
		Adr		= 0x0004,
		AdrPostInc	= 0x0008,
		AdrPreDec	= 0x0010,
		AdrDispl	= 0x0020,
		AdrIndex	= 0x0040,
		PCDispl	= 0x0080,
		PCIndex	= 0x0100,
		AbsShort	= 0x0200,
		AbsLong	= 0x0400,
		Immediate	= 0x0800,
	}
}
