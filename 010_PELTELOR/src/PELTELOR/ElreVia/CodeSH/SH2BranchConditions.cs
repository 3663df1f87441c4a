namespace PELTELOR.ElreVia.CodeSH
{
	/// <summary>The function field of the SH integer compares CMP/xx Rm,Rn (0011nnnnmmmmxxxx).</summary>
	internal enum SH2BranchConditions : uint
	{
		Equal = 0x0,					// CMP/EQ
		GreaterOrEqualUnsigned = 0x2,	// CMP/HS
		GreaterOrEqualSigned = 0x3,		// CMP/GE
		GreaterThanUnsigned = 0x6,		// CMP/HI
		GreaterThanSigned = 0x7,		// CMP/GT
	}
}
