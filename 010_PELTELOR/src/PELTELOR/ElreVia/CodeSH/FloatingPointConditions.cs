namespace PELTELOR.ElreVia.CodeSH
{
	/// <summary>The function field of the SH floating-point compares FCMP/xx FRm,FRn (1111nnnnmmmmxxxx).</summary>
	internal enum FloatingPointConditions : uint
	{
		Equal = 0x4,		// FCMP/EQ
		GreaterThan = 0x5,	// FCMP/GT
	}
}
