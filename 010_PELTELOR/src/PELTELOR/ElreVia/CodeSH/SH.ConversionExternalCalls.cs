/*
 * Decides whether converting a value from one type class to another needs a call to a runtime
 * helper routine instead of inline code, and if so picks the helper's name from CGConstants and
 * the type class to pass with the call. Control runs through nested switches: the source class is
 * checked first (STRING, WSTRING or anything else), then the target, then the source again for the
 * numeric cases. The answer is the boolean result, and the helper name and type hint come back
 * through the two ref parameters. Some branches depend on instance state: the FPU flags,
 * m_bReal32Mode, the version flags and IsExtendedSH2A.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Utilities;
using System;
using _3S.ElreVia.Core.LanguageModel;
using System.Xml.XPath;
// using _3S.ElreVia.Core.Files; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.Execution; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.Modules; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.CrossReference; (not in the host stand-in; nothing of it is used)
namespace PELTELOR.ElreVia.CodeSH
{
    public partial class SH : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7,
          IRiscBackEnd6,
          IRiscBackEnd5,
          IRiscBackEnd4,
          IRiscBackEnd3,
          IRiscBackEnd2,
          IRiscBackEnd,
          IRiscBackEndDirectCall,
          IRiscBackEndMisalignedAccess,
          IRiscBackEndExceptionInfo,
          IRiscBackEndDisassembler
    {
        /// <summary>
        /// Returns true when a helper call is needed; stFunctionName then holds its name and
        /// tcWithType holds the type class the call is specialised for. tcWithType stays
        /// TypeClass.None for the fixed-type helpers (STRING/WSTRING to REAL/LREAL, STRING to
        /// WSTRING and back, REAL to LREAL and back). A false result means inline conversion or
        /// none at all.
        /// </summary>
        public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
        {
            // Only these two type classes and the instance flags drive the decision; no other part
            // of the expression is read.
            TypeClass fromTC = conv.From;
            TypeClass toTC = conv.To;

            // An identity conversion returns before the outputs are reset, so the caller's
            // stFunctionName and tcWithType keep whatever values they had.
            if (fromTC == toTC)
            {
                return false;
            }

            // Resetting here means every later path that returns false leaves an empty name and
            // TypeClass.None, while every path that returns true overwrites the name.
            stFunctionName = string.Empty;
            tcWithType = TypeClass.None;

            switch (fromTC)
            {
                // A STRING source always needs a helper, because every inner branch returns true.
                // The only split is between the fixed REAL, LREAL and WSTRING routines and the
                // generic ones keyed by target width.
                case TypeClass.String:
                {
                    switch (toTC)
                    {
                        case TypeClass.Real:
                        {
                            stFunctionName = CGConstants.string_to_real32;
                            return true;
                        }
                        case TypeClass.LReal:
                        {
                            stFunctionName = CGConstants.string_to_real64;
                            return true;
                        }
                        case TypeClass.WString:
                        {
                            stFunctionName = CGConstants.string_to_wstring;
                            return true;
                        }
                        // 64-bit integer and long time/date targets use the generic 64-bit parser
                        // and pass the target class through unchanged. For example, STRING to
                        // LTIME gives string_to_any64 with tcWithType LTime, with no remapping to
                        // LWord here.
                        case TypeClass.LWord:
                        case TypeClass.LInt:
                        case TypeClass.ULInt:
                        case TypeClass.LTime:
                        case TypeClass.LDate:
                        case TypeClass.LDateAndTime:
                        case TypeClass.LTimeOfDay:
                        {
                            tcWithType = toTC;
                            stFunctionName = CGConstants.string_to_any64;
                            return true;
                        }
                        // Every other target, including all 32-bit and smaller integer, bit and
                        // time classes, goes to the 32-bit generic parser with the target class as
                        // the type hint.
                        default:
                        {
                            tcWithType = toTC;
                            stFunctionName = CGConstants.string_to_any32;
                            return true;
                        }
                    }
                }
                case TypeClass.WString:
                {
                    switch (toTC)
                    {
                        case TypeClass.Real:
                        {
                            stFunctionName = CGConstants.wstring_to_real32;
                            return true;
                        }
                        case TypeClass.LReal:
                        {
                            stFunctionName = CGConstants.wstring_to_real64;
                            return true;
                        }
                        case TypeClass.String:
                        {
                            stFunctionName = CGConstants.wstring_to_string;
                            return true;
                        }
                        // As for STRING sources, 64-bit and long time/date targets keep their own
                        // class as tcWithType rather than being mapped to LWord.
                        case TypeClass.LWord:
                        case TypeClass.LInt:
                        case TypeClass.ULInt:
                        case TypeClass.LTime:
                        case TypeClass.LDate:
                        case TypeClass.LDateAndTime:
                        case TypeClass.LTimeOfDay:
                        {
                            tcWithType = toTC;
                            stFunctionName = CGConstants.wstring_to_any64;
                            return true;
                        }
                        default:
                        {
                            tcWithType = toTC;
                            stFunctionName = CGConstants.wstring_to_any32;
                            return true;
                        }
                    }
                }
                // From here the source is neither STRING nor WSTRING. The target is checked first,
                // so that conversions into text are separated from numeric ones.
                default:
                {
                    switch (toTC)
                    {
                        // Converting into STRING always needs a helper. The source class is passed
                        // as tcWithType so the formatter knows what it is printing.
                        case TypeClass.String:
                        {
                            switch (fromTC)
                            {
                                case TypeClass.Real:
                                {
                                    tcWithType = fromTC;
                                    if (bVersionGreaterEqualV35000 || (bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000))
                                    {
                                        stFunctionName = CGConstants.new_real32_to_string;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_to_string;
                                    }
                                    return true;
                                }
                                case TypeClass.LReal:
                                {
                                    tcWithType = fromTC;
                                    stFunctionName = CGConstants.real64_to_string;
                                    return true;
                                }
                                // Unlike the numeric paths further down, long time/date sources
                                // keep their own class here, since text output needs the real type
                                // and not just its 64-bit width. For example, LTIME to STRING
                                // passes LTime, not LWord.
                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                case TypeClass.LDate:
                                case TypeClass.LDateAndTime:
                                case TypeClass.LTimeOfDay:
                                {
                                    tcWithType = fromTC;
                                    stFunctionName = CGConstants.any64_to_string;
                                    return true;
                                }
                                // Every remaining source, such as 32-bit integers, bit strings and
                                // short time/date classes, is formatted by the 32-bit routine.
                                default:
                                {
                                    tcWithType = fromTC;
                                    stFunctionName = CGConstants.any32_to_string;
                                    return true;
                                }
                            }
                        }
                        // Same selection as for STRING targets, but with the *_to_wstring helpers,
                        // including the same version test for REAL.
                        case TypeClass.WString:
                        {                            
                            switch (fromTC)
                            {
                                case TypeClass.Real:
                                {
                                    tcWithType = fromTC;
                                    if (bVersionGreaterEqualV35000 || (bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000))
                                    {
                                        stFunctionName = CGConstants.new_real32_to_wstring;
                                    }
                                    else
                                    {
                                        stFunctionName = CGConstants.real32_to_wstring;
                                    }
                                    return true;
                                }
                                case TypeClass.LReal:
                                {
                                    tcWithType = fromTC;
                                    stFunctionName = CGConstants.real64_to_wstring;
                                    return true;
                                }
                                case TypeClass.LWord:
                                case TypeClass.LInt:
                                case TypeClass.ULInt:
                                case TypeClass.LTime:
                                case TypeClass.LDate:
                                case TypeClass.LDateAndTime:
                                case TypeClass.LTimeOfDay:
                                {
                                    tcWithType = fromTC;
                                    stFunctionName = CGConstants.any64_to_wstring;
                                    return true;
                                }
                                default:
                                {
                                    tcWithType = fromTC;
                                    stFunctionName = CGConstants.any32_to_wstring;
                                    return true;
                                }
                            }
                        }
                        // From here both sides are non-text. The source is checked first because
                        // REAL and LREAL sources have FPU-dependent rules.
                        default:
                        {
                            switch (fromTC)
                            {
                                // A REAL source with a REAL target cannot reach this point,
                                // because the equality test at the top returns false first.
                                case TypeClass.Real:
                                {
                                    switch (toTC)
                                    {
                                        // Widening REAL to LREAL uses software when there is no
                                        // FPU, when the FPU is 32-bit only, or when m_bReal32Mode
                                        // is set. Only a 64-bit-capable FPU outside real32 mode
                                        // gets false here and no helper.
                                        case TypeClass.LReal:
                                        {
                                            if (!FPU || _32BitFPU || m_bReal32Mode)
                                            {
                                                stFunctionName = CGConstants.real32_to_real64;
                                                return true;
                                            }
                                            return false;
                                        }
                                        case TypeClass.LWord:
                                        case TypeClass.LInt:
                                        case TypeClass.ULInt:
                                        case TypeClass.LTime:
                                        case TypeClass.LDate:
                                        case TypeClass.LDateAndTime:
                                        case TypeClass.LTimeOfDay:
                                        {
                                            // For the 64-bit helper, the four long time/date
                                            // classes are passed as LWord, while LWORD, LINT and
                                            // ULINT pass themselves. For example, REAL to LDATE
                                            // gives real32_to_any64 with LWord, and REAL to ULINT
                                            // gives ULInt.
                                            switch (toTC)
                                            {
                                                case TypeClass.LTime:
                                                case TypeClass.LDate:
                                                case TypeClass.LDateAndTime:
                                                case TypeClass.LTimeOfDay:
                                                {
                                                    tcWithType = TypeClass.LWord;
                                                    break;
                                                }
                                                default:
                                                {
                                                    tcWithType = toTC;
                                                    break;
                                                }
                                            }
                                            stFunctionName = CGConstants.real32_to_any64;
                                            return true;
                                        }
                                        // Any other target, mainly 32-bit and smaller integer, bit
                                        // and time classes, is converted by a helper that always
                                        // returns true here. The only choice is which helper is
                                        // used.
                                        default:
                                        {
                                            // Without an FPU the value is still a 32-bit software
                                            // float, so the 32-bit routine applies whatever the
                                            // other flags say.
                                            if (!FPU)
                                            {
                                                tcWithType = toTC;
                                                stFunctionName = CGConstants.real32_to_any32;
                                                return true;
                                            }
                                            // With a 64-bit FPU outside real32 mode, the 64-bit
                                            // routine is chosen for a REAL source. In every other
                                            // FPU case, such as a 32-bit FPU or real32 mode, the
                                            // 32-bit routine is used.
                                            if (_64BitFPU && !m_bReal32Mode)
                                            {
                                                tcWithType = toTC;
                                                stFunctionName = CGConstants.real64_to_any32;
                                            }
                                            else
                                            {
                                                tcWithType = toTC;
                                                stFunctionName = CGConstants.real32_to_any32;
                                            }
                                            return true;
                                        }
                                    }
                                }
                                case TypeClass.LReal:
                                {
                                    switch (toTC)
                                    {
                                        case TypeClass.Real:
                                        {
                                            if (!FPU || _32BitFPU || m_bReal32Mode)
                                            {
                                                stFunctionName = CGConstants.real64_to_real32;
                                                return true;
                                            }
                                            return false;
                                        }
                                        case TypeClass.LWord:
                                        case TypeClass.LInt:
                                        case TypeClass.ULInt:
                                        case TypeClass.LTime:
                                        case TypeClass.LDate:
                                        case TypeClass.LDateAndTime:
                                        case TypeClass.LTimeOfDay:
                                        {
                                            // Long time/date targets again travel as LWord for the
                                            // 64-bit helper, and the remaining 64-bit integers
                                            // keep their own class.
                                            switch (toTC)
                                            {
                                                case TypeClass.LTime:
                                                case TypeClass.LDate:
                                                case TypeClass.LDateAndTime:
                                                case TypeClass.LTimeOfDay:
                                                {
                                                    tcWithType = TypeClass.LWord;
                                                    break;
                                                }
                                                default:
                                                {
                                                    tcWithType = toTC;
                                                    break;
                                                }
                                            }
                                            stFunctionName = CGConstants.real64_to_any64;
                                            return true;
                                        }
                                        // Unlike a REAL source, an LREAL source to any other class
                                        // uses real64_to_any32 without looking at the FPU flags.
                                        default:
                                        {
                                            tcWithType = toTC;
                                            stFunctionName = CGConstants.real64_to_any32;
                                            return true;
                                        }
                                    }
                                }
                                // The source is now an integer, bit or time/date class.
                                // Conversions into REAL or LREAL always need a helper, while
                                // integer-to-integer conversions only need one in a few cases.
                                default:
                                {
                                    switch (toTC)
                                    {
                                        case TypeClass.Real:
                                        {
                                            // A 64-bit source uses any64_to_real32, with long
                                            // time/date sources passed as LWord; every other
                                            // source uses any32_to_real32 with its own class.
                                            switch (fromTC)
                                            {
                                                case TypeClass.LWord:
                                                case TypeClass.LInt:
                                                case TypeClass.ULInt:
                                                case TypeClass.LTime:
                                                case TypeClass.LDate:
                                                case TypeClass.LDateAndTime:
                                                case TypeClass.LTimeOfDay:
                                                {
                                                    // For example, LDATE_AND_TIME to REAL gives
                                                    // tcWithType LWord, and LINT to REAL gives LInt.
                                                    switch (fromTC)
                                                    {
                                                        case TypeClass.LTime:
                                                        case TypeClass.LDate:
                                                        case TypeClass.LDateAndTime:
                                                        case TypeClass.LTimeOfDay:
                                                        {
                                                            tcWithType = TypeClass.LWord;
                                                            break;
                                                        }
                                                        default:
                                                        {
                                                            tcWithType = fromTC;
                                                            break;
                                                        }
                                                    }
                                                    stFunctionName = CGConstants.any64_to_real32;
                                                    return true;
                                                }
                                                default:
                                                {
                                                    tcWithType = fromTC;
                                                    stFunctionName = CGConstants.any32_to_real32;
                                                    return true;
                                                }
                                            }
                                        }
                                        case TypeClass.LReal:
                                        {
                                            // Same split as for REAL targets, but with the
                                            // *_to_real64 helpers and the same LWord remapping for
                                            // long time/date sources.
                                            switch (fromTC)
                                            {
                                                case TypeClass.LWord:
                                                case TypeClass.LInt:
                                                case TypeClass.ULInt:
                                                case TypeClass.LTime:
                                                case TypeClass.LDate:
                                                case TypeClass.LDateAndTime:
                                                case TypeClass.LTimeOfDay:
                                                {
                                                    switch (fromTC)
                                                    {
                                                        case TypeClass.LTime:
                                                        case TypeClass.LDate:
                                                        case TypeClass.LDateAndTime:
                                                        case TypeClass.LTimeOfDay:
                                                        {
                                                            tcWithType = TypeClass.LWord;
                                                            break;
                                                        }
                                                        default:
                                                        {
                                                            tcWithType = fromTC;
                                                            break;
                                                        }
                                                    }
                                                    stFunctionName = CGConstants.any64_to_real64;
                                                    return true;
                                                }
                                                default:
                                                {
                                                    tcWithType = fromTC;
                                                    stFunctionName = CGConstants.any32_to_real64;
                                                    return true;
                                                }
                                            }
                                        }
                                        default:
                                        {
                                            // This first switch catches only LWORD, LINT, ULINT or
                                            // LTIME narrowing to TIME_OF_DAY, which gets
                                            // int64_to_any32 with TimeOfDay. For any other target
                                            // these sources break out and go on to the next
                                            // switch. LDATE, LDATE_AND_TIME and LTIME_OF_DAY
                                            // sources are not listed, so they skip it.
                                            switch (fromTC)
                                            {
                                                case TypeClass.LWord:
                                                case TypeClass.LInt:
                                                case TypeClass.ULInt:
                                                case TypeClass.LTime:
                                                {
                                                    switch (toTC)
                                                    {
                                                        case TypeClass.TimeOfDay:
                                                        {
                                                            tcWithType = toTC;
                                                            stFunctionName = CGConstants.int64_to_any32;
                                                            return true;
                                                        }
                                                    }
                                                    break;
                                                }
                                            }

                                            // Only widening into LWORD, LINT, ULINT or LTIME can
                                            // still need a helper. Any other target falls past
                                            // this switch to the false at the end.
                                            switch (toTC)
                                            {
                                                case TypeClass.LWord:
                                                case TypeClass.LInt:
                                                case TypeClass.ULInt:
                                                case TypeClass.LTime:
                                                {
                                                    switch (fromTC)
                                                    {
                                                        // A 64-bit source moving to another class of this
                                                        // group needs no helper, so it breaks out and
                                                        // returns false.
                                                        case TypeClass.LWord:
                                                        case TypeClass.LInt:
                                                        case TypeClass.ULInt:
                                                        case TypeClass.LTime:
                                                        {
                                                            break;
                                                        }
                                                        default:
                                                        {
                                                            // A source that Adapter.IsSigned does not report as
                                                            // signed is widened without a helper. Only signed
                                                            // sources continue to the version and platform
                                                            // tests.
                                                            if (!Adapter.IsSigned(fromTC))
                                                            {
                                                                return false;
                                                            }

                                                            if (bVersionGreaterEqualV35800 || IsExtendedSH2A())
                                                            {
                                                                return false;
                                                            }

                                                            // Version < 3.5.8.0 or not a SH2A platform:

                                                            tcWithType = fromTC;
                                                            stFunctionName = CGConstants.any32_to_int64;

                                                            return true;
                                                        }
                                                    }
                                                    break;
                                                }
                                            }
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

    }
}
