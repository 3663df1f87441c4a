/*
 * Decides whether a type conversion needs a call to an external helper instead of inline code, and
 * if so which helper. The helper comes back through stFunctionName. For helpers that take a
 * generic 32- or 64-bit operand, the type on the non-string, non-float side comes back through
 * tcWithType. Checks run in a fixed order, and the first match returns: string sources, string
 * targets, float sources, float targets, then 64-bit integer cases. Float cases also depend on
 * bFPU, and a few choices depend on the bVersionGreaterEqual flags.
 */
using System;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeARM
{
	public partial class ARM : IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IAtomicLoadStore64BackEnd
	{
		/// <summary>
		/// Returns true when a helper call is needed. Read stFunctionName and tcWithType only after
		/// a true result; tcWithType stays Void for helpers whose two ends are fixed, such as
		/// string_to_real32.
		/// </summary>
		public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
		{
			TypeClass fromtc = conv.From;
			TypeClass typeClass = conv.To;
			// An identity conversion needs nothing, and both reference parameters are left as the
			// caller passed them.
			if (fromtc == typeClass)
			{
				return false;
			}
			// Reset here so every later path starts from an empty name and Void, and sets only
			// what its helper needs.
			stFunctionName = string.Empty;
			tcWithType = TypeClass.Void;
			// Any conversion out of String or WString returns true here, because each inner switch
			// ends in a default and never falls through to later checks.
			switch (fromtc)
			{
			case TypeClass.String:
				switch (typeClass)
				{
				case TypeClass.Real:
					stFunctionName = CGConstants.string_to_real32;
					return true;
				case TypeClass.LReal:
					stFunctionName = CGConstants.string_to_real64;
					return true;
				case TypeClass.WString:
					stFunctionName = CGConstants.string_to_wstring;
					return true;
				// The 64-bit types listed take the any64 helper; every other target type takes the
				// any32 helper, with the target type passed in tcWithType.
				case TypeClass.LWord:
				case TypeClass.LInt:
				case TypeClass.ULInt:
				case TypeClass.LTime:
				case TypeClass.LDate:
				case TypeClass.LDateAndTime:
				case TypeClass.LTimeOfDay:
					tcWithType = typeClass;
					stFunctionName = CGConstants.string_to_any64;
					return true;
				default:
					tcWithType = typeClass;
					stFunctionName = CGConstants.string_to_any32;
					return true;
				}
			case TypeClass.WString:
				switch (typeClass)
				{
				case TypeClass.Real:
					stFunctionName = CGConstants.wstring_to_real32;
					return true;
				case TypeClass.LReal:
					stFunctionName = CGConstants.wstring_to_real64;
					return true;
				case TypeClass.String:
					stFunctionName = CGConstants.wstring_to_string;
					return true;
				case TypeClass.LWord:
				case TypeClass.LInt:
				case TypeClass.ULInt:
				case TypeClass.LTime:
				case TypeClass.LDate:
				case TypeClass.LDateAndTime:
				case TypeClass.LTimeOfDay:
					tcWithType = typeClass;
					stFunctionName = CGConstants.wstring_to_any64;
					return true;
				default:
					tcWithType = typeClass;
					stFunctionName = CGConstants.wstring_to_any32;
					return true;
				}
			}
			// Mirrors the source-side switch for conversions into a string; here tcWithType holds
			// the source type, including for Real and LReal.
			switch (typeClass)
			{
			case TypeClass.String:
				switch (fromtc)
				{
				case TypeClass.Real:
					tcWithType = fromtc;
					// When bVersionGreaterEqualV3204 is false, a Real source uses the 64-bit real
					// helper; otherwise bVersionGreaterEqualV35000 and bVersionGreaterEqualV34570
					// choose between the new_ and plain real32 helpers.
					if (bVersionGreaterEqualV3204)
					{
						if (bVersionGreaterEqualV35000 || (bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000))
						{
							stFunctionName = CGConstants.new_real32_to_string;
						}
						else
						{
							stFunctionName = CGConstants.real32_to_string;
						}
					}
					else
					{
						stFunctionName = CGConstants.real64_to_string;
					}
					return true;
				case TypeClass.LReal:
					tcWithType = fromtc;
					stFunctionName = CGConstants.real64_to_string;
					return true;
				case TypeClass.LWord:
				case TypeClass.LInt:
				case TypeClass.ULInt:
				case TypeClass.LTime:
				case TypeClass.LDate:
				case TypeClass.LDateAndTime:
				case TypeClass.LTimeOfDay:
					tcWithType = fromtc;
					stFunctionName = CGConstants.any64_to_string;
					return true;
				default:
					tcWithType = fromtc;
					stFunctionName = CGConstants.any32_to_string;
					return true;
				}
			case TypeClass.WString:
				switch (fromtc)
				{
				case TypeClass.Real:
					tcWithType = fromtc;
					if (bVersionGreaterEqualV3204)
					{
						if (bVersionGreaterEqualV35000 || (bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000))
						{
							stFunctionName = CGConstants.new_real32_to_wstring;
						}
						else
						{
							stFunctionName = CGConstants.real32_to_wstring;
						}
					}
					else
					{
						stFunctionName = CGConstants.real64_to_wstring;
					}
					return true;
				case TypeClass.LReal:
					tcWithType = fromtc;
					stFunctionName = CGConstants.real64_to_wstring;
					return true;
				case TypeClass.LWord:
				case TypeClass.LInt:
				case TypeClass.ULInt:
				case TypeClass.LTime:
				case TypeClass.LDate:
				case TypeClass.LDateAndTime:
				case TypeClass.LTimeOfDay:
					tcWithType = fromtc;
					stFunctionName = CGConstants.any64_to_wstring;
					return true;
				default:
					tcWithType = fromtc;
					stFunctionName = CGConstants.any32_to_wstring;
					return true;
				}
			}
			// From here on neither side is a string. A float source always needs a helper for
			// 64-bit integer or time targets; for other targets it needs one only when bFPU
			// returns false.
			if (fromtc == TypeClass.Real)
			{
				switch (typeClass)
				{
				case TypeClass.LWord:
				case TypeClass.LInt:
				case TypeClass.ULInt:
					tcWithType = typeClass;
					stFunctionName = CGConstants.real32_to_any64;
					return true;
				// Time and date targets are passed to the helper as LWord. For example, Real to
				// LTime yields real32_to_any64 with tcWithType set to LWord.
				case TypeClass.LTime:
				case TypeClass.LDate:
				case TypeClass.LDateAndTime:
				case TypeClass.LTimeOfDay:
					tcWithType = TypeClass.LWord;
					stFunctionName = CGConstants.real32_to_any64;
					return true;
				case TypeClass.LReal:
					// Widening to LReal checks bFPU for LReal, the type of the result.
					if (!this.bFPU(TypeClass.LReal))
					{
						stFunctionName = CGConstants.real32_to_real64;
						return true;
					}
					return false;
				default:
					if (!this.bFPU(TypeClass.Real))
					{
						tcWithType = typeClass;
						stFunctionName = CGConstants.real32_to_any32;
						return true;
					}
					return false;
				}
			}
			if (fromtc == TypeClass.LReal)
			{
				switch (typeClass)
				{
				case TypeClass.LWord:
				case TypeClass.LInt:
				case TypeClass.ULInt:
					tcWithType = typeClass;
					stFunctionName = CGConstants.real64_to_any64;
					return true;
				case TypeClass.LTime:
				case TypeClass.LDate:
				case TypeClass.LDateAndTime:
				case TypeClass.LTimeOfDay:
					tcWithType = TypeClass.LWord;
					stFunctionName = CGConstants.real64_to_any64;
					return true;
				// Narrowing also checks LReal, and tcWithType stays Void because both ends are
				// fixed.
				case TypeClass.Real:
					if (!this.bFPU(TypeClass.LReal))
					{
						stFunctionName = CGConstants.real64_to_real32;
						return true;
					}
					return false;
				default:
					if (!this.bFPU(TypeClass.LReal))
					{
						tcWithType = typeClass;
						stFunctionName = CGConstants.real64_to_any32;
						return true;
					}
					return false;
				}
			}
			// Same layout as the float-source checks, but here tcWithType describes the source.
			if (typeClass == TypeClass.Real)
			{
				switch (fromtc)
				{
				case TypeClass.LWord:
				case TypeClass.LInt:
				case TypeClass.ULInt:
					tcWithType = fromtc;
					stFunctionName = CGConstants.any64_to_real32;
					return true;
				case TypeClass.LTime:
				case TypeClass.LDate:
				case TypeClass.LDateAndTime:
				case TypeClass.LTimeOfDay:
					tcWithType = TypeClass.LWord;
					stFunctionName = CGConstants.any64_to_real32;
					return true;
				default:
					if (!this.bFPU(TypeClass.Real))
					{
						tcWithType = fromtc;
						stFunctionName = CGConstants.any32_to_real32;
						return true;
					}
					return false;
				}
			}
			if (typeClass == TypeClass.LReal)
			{
				switch (fromtc)
				{
				case TypeClass.LWord:
				case TypeClass.LInt:
				case TypeClass.ULInt:
					tcWithType = fromtc;
					stFunctionName = CGConstants.any64_to_real64;
					return true;
				case TypeClass.LTime:
				case TypeClass.LDate:
				case TypeClass.LDateAndTime:
				case TypeClass.LTimeOfDay:
					tcWithType = TypeClass.LWord;
					stFunctionName = CGConstants.any64_to_real64;
					return true;
				default:
					if (!this.bFPU(TypeClass.LReal))
					{
						tcWithType = fromtc;
						stFunctionName = CGConstants.any32_to_real64;
						return true;
					}
					return false;
				}
			}
			// Only LWord, LInt, ULInt and LTime count as 64-bit here; LDate, LDateAndTime and
			// LTimeOfDay sources reach the final false.
			bool bFrom64 = fromtc == TypeClass.LWord || fromtc == TypeClass.LInt || fromtc == TypeClass.ULInt || fromtc == TypeClass.LTime;
			// For example, LInt to TimeOfDay yields int64_to_any32 with tcWithType set to
			// TimeOfDay.
			if (bFrom64 && typeClass == TypeClass.TimeOfDay)
			{
				tcWithType = typeClass;
				stFunctionName = CGConstants.int64_to_any32;
				return true;
			}
			bool bTo64 = typeClass == TypeClass.LWord || typeClass == TypeClass.LInt || typeClass == TypeClass.ULInt || typeClass == TypeClass.LTime;
			// When widening into a 64-bit type, unsigned sources need no call. Signed sources need
			// any32_to_int64 only while bVersionGreaterEqualV35800 is false.
			if (bTo64 && !bFrom64)
			{
				if (!((ICodeAdapter)this.Adapter).IsSigned(fromtc))
				{
					return false;
				}
				if (this.bVersionGreaterEqualV35800)
				{
					return false;
				}
				tcWithType = fromtc;
				stFunctionName = CGConstants.any32_to_int64;
				return true;
			}
			// Every remaining pair is left to inline code, including 64-bit to 64-bit and 64-bit
			// to a 32-bit type other than TimeOfDay.
			return false;
		}
	}
}
