namespace _3S.ElreVia.CodeTIC28x
{
	/// <summary>
	/// The 16-bit halves of P and the T register as a loc16 operand encodes them (@PH, @PL, @TH).
	/// </summary>
	public enum SpecialLoc : byte
	{
		PH = 0xAA,
		P = 0xAB,
		XT = 0xAC,
	}
}
