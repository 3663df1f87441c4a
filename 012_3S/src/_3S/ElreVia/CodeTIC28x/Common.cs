namespace _3S.ElreVia.CodeTIC28x
{
	/// <summary>
	/// Operand texts shared by the 16- and 32-bit disassemblers: the loc16/loc32 addressing byte,
	/// the condition codes, auxiliary and FPU registers. A code that names nothing gives a text
	/// with '?', which the disassemblers report as unrecognised.
	/// </summary>
	internal static class Common
	{
		private static readonly string[] s_astConditions =
		{
			"NEQ", "EQ", "GT", "GEQ", "LT", "LEQ", "HI", "HIS", "LO", "LOS", "NOV", "OV", "NTC", "TC", "NBIO", "UNC"
		};

		/// <summary>
		/// The operand of an addressing byte: @6bit (direct, DP), *-SP[6bit], *XARn++, *--XARn,
		/// *+XARn[AR0], *+XARn[AR1], the registers (@ARn/@XARn, @AH, @AL/@ACC, @PH, @PL/@P,
		/// @TH/@XT, @SP), *SP++, *--SP and *+XARn[3bit]; b16Bit chooses the loc16 names.
		/// </summary>
		public static string Loc(byte by, bool b16Bit)
		{
			int n = by & 0x07;
			switch (by >> 6)
			{
				case 0:
					return string.Format("@0x{0:X2}", by & 0x3f);
				case 1:
					return string.Format("*-SP[{0}]", by & 0x3f);
				case 3:
					return string.Format("*+XAR{0}[{1}]", n, (by >> 3) & 0x07);
			}
			switch ((by >> 3) & 0x07)
			{
				case 0:
					return string.Format("*XAR{0}++", n);
				case 1:
					return string.Format("*--XAR{0}", n);
				case 2:
					return string.Format("*+XAR{0}[AR0]", n);
				case 3:
					return string.Format("*+XAR{0}[AR1]", n);
				case 4:
					return b16Bit ? string.Format("@AR{0}", n) : string.Format("@XAR{0}", n);
				case 5:
					switch (n)
					{
						case 0: return b16Bit ? "@AH" : "?";
						case 1: return b16Bit ? "@AL" : "@ACC";
						case 2: return b16Bit ? "@PH" : "?";
						case 3: return b16Bit ? "@PL" : "@P";
						case 4: return b16Bit ? "@TH" : "@XT";
						case 5: return "@SP";
					}
					break;
				case 7:
					if (n == 5)
						return "*SP++";
					if (n == 6)
						return "*--SP";
					break;
			}
			return string.Format("?0x{0:X2}", by);
		}

		/// <summary>The condition code (0..15) as the assembler writes it.</summary>
		public static string Cond(byte byCondition)
		{
			return byCondition < s_astConditions.Length ? s_astConditions[byCondition] : "?";
		}

		/// <summary>The auxiliary register in the three bits from nPos on; bDecrement adds the post-decrement.</summary>
		public static string GetAuxReg(ushort us, int nPos, bool bDecrement)
		{
			return string.Format("AR{0}{1}", (us >> nPos) & 0x07, bDecrement ? "--" : "");
		}

		/// <summary>The FPU register R0H..R7H.</summary>
		public static string GetFPUReg(byte byRegister)
		{
			return byRegister <= 7 ? string.Format("R{0}H", byRegister) : "?";
		}

		/// <summary>
		/// The FPU register whose mapped address (FPURegister.MapAddress) the word holds; any other
		/// address as it is.
		/// </summary>
		public static string GetFPURegisterMap(ushort usAddress)
		{
			int nOffset = usAddress - 0x0F12;
			if (nOffset >= 0 && nOffset % 4 == 0 && nOffset / 4 <= 7)
				return GetFPUReg((byte)(nOffset / 4));
			return string.Format("@0x{0:X4}", usAddress);
		}
	}
}
