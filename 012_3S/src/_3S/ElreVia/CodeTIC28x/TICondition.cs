namespace _3S.ElreVia.CodeTIC28x
{
	/// <summary>
	/// The 4-bit condition codes of the C28x branch and conditional instructions, as the
	/// disassembler's condition table names them (MakeLongBranch puts the value in bits 16..19).
	/// VOID is no condition at all.
	/// </summary>
	public enum TICondition
	{
		NEQ = 0,
		EQ = 1,
		GT_SIGNED = 2,
		GEQ_SIGNED = 3,
		LT_SIGNED = 4,
		LEQ_SIGNED = 5,
		GT_UNSIGNED = 6,
		GEQ_UNSIGNED = 7,
		LT_UNSIGNED = 8,
		LEQ_UNSIGNED = 9,
		NOV = 10,
		OV = 11,
		NTC = 12,
		TC = 13,
		NBIO = 14,
		UNC = 15,
		VOID = -1,
	}
}
