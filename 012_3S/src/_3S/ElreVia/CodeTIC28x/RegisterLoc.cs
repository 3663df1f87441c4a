namespace _3S.ElreVia.CodeTIC28x
{
	/// <summary>
	/// A register as the C28x register addressing mode of a loc16/loc32 operand encodes it
	/// (@XARn = 0xA0 + n, @ACC, @P, @XT, @SP); the low four bits of an auxiliary register's value are
	/// its number (Register.Number). DP has no such mode: it is only pushed and popped.
	/// </summary>
	public enum RegisterLoc : byte
	{
		XAR0 = 0xA0,
		XAR1 = 0xA1,
		XAR2 = 0xA2,
		XAR3 = 0xA3,
		XAR4 = 0xA4,
		XAR5 = 0xA5,
		XAR6 = 0xA6,
		XAR7 = 0xA7,
		ACC = 0xA9,
		P = 0xAB,
		XT = 0xAC,
		SP = 0xAD,
		DP = 0xAF,
	}
}
