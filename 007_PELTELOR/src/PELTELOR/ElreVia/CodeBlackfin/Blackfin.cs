/*
 * Generates machine instruction words for a RISC target on behalf of a front end, which drives it
 * through the IRiscBackEnd interfaces. Initialize sets up the register model once. Then, for each
 * POU, GeneratePOUProlog opens a fresh compiled-code object, the Code* calls append instructions,
 * labels and string data to it, GeneratePOUEpilog closes it, and GenerateCode finalizes it.
 * Register use is tracked by a shared register manager, and stack use by a running counter that
 * every push and pop updates. The contents of the global-data base register are tracked by a cache
 * that the prolog, labels, jumps and calls invalidate. Operations the emitted instructions cannot
 * perform are either named as runtime helper calls by NeedsExternalFunctionCall or handed to
 * front-end routines, and many paths switch behaviour on the compiler version.
 */
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.Compiler; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Utilities;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CodeBlackfin
{
	/// <summary>
	/// One instance keeps per-POU state: the current code object, register usage, stack counters
	/// and the global-data cache. All calls for one POU, from GeneratePOUProlog through
	/// GenerateCode, must therefore finish before the next POU starts.
	/// </summary>
	[TypeGuid("{7F1E9CCC-40DA-460b-8FD1-71D896ED3B54}")]
	public class Blackfin : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7,
		IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, ICodeRelocater,
		IRiscBackEndMisalignedAccess
	{	
		#region Private members
		/// <summary>
		/// BLACKFIN_NOP is appended as padding. It is also what the push and pop helpers emit or
		/// return when they are given no register.
		/// </summary>
		public static readonly uint BLACKFIN_NOP = 0;
		public static readonly uint BLACKFIN_RET = 0x10;
		/// <summary>
		/// Appended as the middle word of the fixed return sequence in CodeUnlinkAndReturn.
		/// </summary>
		public static readonly uint BLACKFIN_UNLINK = 0xe8010000;
		/// <summary>
		/// Bytes reserved on the stack around an external call in CodeCall. The same amount is
		/// freed after the call and is added to and then taken from the codegen stack counter, so
		/// the epilog's balance check still holds.
		/// </summary>
		private static readonly int BLACKFIN_PARAMETER_SAVEAREA = 12;
		/// <summary>
		/// Flag values for the CleanUp helpers. MOVE_TO_ORGDEST copies a temporary data register
		/// back into the original register before freeing it; NO_MOVE only frees it.
		/// </summary>
		private static readonly bool MOVE_TO_ORGDEST = true;
		private static readonly bool NO_MOVE = false;
		#endregion
		
		#region Special Registers
		/// <summary>
		/// Fixed-purpose registers. Initialize creates them but, unlike the scratch registers,
		/// never passes them to AddRegister, so code that needs them reads these fields directly.
		/// </summary>
		private IRegister R_PARAM;
		private IRegister R_SP;
		private IRegister R_FP;
		private IRegister R_RA;
		private IRegister R_GP;
		private IRegister R_IP;
		private IRegister R_BP;
		/// <summary>
		/// Staging registers for Add and Sub when the operands are of different register kinds. The
		/// numbers given to CreateRegister (33, 35) are split by Set_regA and Set_regB into a low
		/// field (1, 3) and a group field (4).
		/// </summary>
		private IRegister R_A0;
		private IRegister R_A1;
		/// <summary>
		/// Scratch unions for splitting constants into 16- or 32-bit halves. FitsInImmediate
		/// overwrites ms_Int64Union on every call, so a value staged in it must be read out before
		/// anything runs that may reach FitsInImmediate.
		/// </summary>
		private Int32Union ms_Int32Union;
		private Int64Union ms_Int64Union;
		#endregion
		
		#region attributes
		private IRiscFrontEnd m_frontend;
		private IRiscFrontEnd FrontEnd
		{
			get { return m_frontend; }
		}
		private IScope m_scope;
		private ICodeAdapter m_adapter;
		public ICodeAdapter Adapter
		{
			get { return m_adapter; }
		}
		/// <summary>
		/// Compiled-code object of the POU being generated. GeneratePOUProlog replaces it, and
		/// every instruction, label, comment and breakpoint goes into it.
		/// </summary>
		private IRiscCompiledCode m_code;
		private IRiscCompiledCode5 Code5
		{
			get { return m_code as IRiscCompiledCode5; }
		}
		/// <summary>
		/// Register manager obtained from the front end. Initialize fills it with the scratch
		/// registers, and the prolog and epilog reset it. Its per-register Usage and EverUsed
		/// values drive spilling, call saving and the epilog's save list.
		/// </summary>
		private IRegisterManager m_RegMan;

		/// <summary>
		/// Set as a side effect of reading InstancePointer. The epilog then adds R_IP to the
		/// registers saved at entry and restored at exit.
		/// </summary>
		private bool m_bInstancePointerUsed;
		private Options m_Options = new Options();
		public IRiscOptions Options
		{
			get { return m_Options; }
		}

		/// <summary>
		/// Running byte count of the stack pushed by generated code within the POU, together with
		/// its peak. The epilog asserts the count is back to zero and stores the peak on the POU.
		/// </summary>
		private int m_nCodegenStack;
		private int m_nMaxCodegenStack;
		/// <summary>
		/// Remembers which base address R_GP currently holds and for which data area, so nearby
		/// global accesses can reuse it instead of reloading it.
		/// </summary>
		private GlobalDataInfo m_globaldatainfo = new GlobalDataInfo();

		/// <summary>
		/// Empty entry placed right after the link in the prolog. The epilog adds the register push
		/// to it once it knows which registers the POU used, so the save runs at entry even though
		/// it is decided last.
		/// </summary>
		private MultipleInstructionEntry m_PrologPush;
		#endregion

		#region IRiscBackEnd Members

		/// <summary>
		/// Initialize the back end.
		/// </summary>
		/// <param name="targetSettings">The current target settings for the project.</param>
		public void Setup(ITargetSettings targetSettings) {}
		/// <summary>
		/// Nothing to do here; all setup happens in the three-argument Initialize.
		/// </summary>
		public void Initialize(bool firstCall) {}

		/// <summary>
		/// Must run before any code generation, because it builds the register model. Registers
		/// numbered 0 to 7 are data registers and 8 to 15 address registers. The kind is stored
		/// separately because the 3-bit encoders keep only Num % 8. R0 becomes the parameter
		/// register and 11 to 15 get fixed roles. Only R1 to R7 and 8 to 10 are added to the
		/// manager as allocatable scratch registers.
		/// </summary>
		public void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope)
		{
			m_adapter = adapter;
			m_frontend = frontend;
			m_scope = scope;

			m_RegMan = FrontEnd.CreateDefaultRegisterManager();

			R_PARAM = m_RegMan.CreateRegister(0, RegisterType.Data);

			R_BP = m_RegMan.CreateRegister(11, RegisterType.Address);
			R_IP = m_RegMan.CreateRegister(12, RegisterType.Address);
			R_GP = m_RegMan.CreateRegister(13, RegisterType.Address);
			R_SP = m_RegMan.CreateRegister(14, RegisterType.Address);
			R_FP = m_RegMan.CreateRegister(15, RegisterType.Address);

			// Number 39 lies outside the 0–15 range. Set_regA and Set_regB encode it as low field
			// 7 (39 % 8) and group field 4 (39 >> 3), which is how CodeMove reaches it.
			R_RA = m_RegMan.CreateRegister(39, RegisterType.Address);

			R_A0 = m_RegMan.CreateRegister(33, RegisterType.Data);
			R_A1 = m_RegMan.CreateRegister(35, RegisterType.Data);

			// define data scratch registers R7 - R1
			m_RegMan.AddRegister(m_RegMan.CreateRegister(7, RegisterType.Data));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(6, RegisterType.Data));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(5, RegisterType.Data));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(4, RegisterType.Data));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(3, RegisterType.Data));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(2, RegisterType.Data));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(1, RegisterType.Data));

			// define address scratch regsister P2-P0
			m_RegMan.AddRegister(m_RegMan.CreateRegister(10, RegisterType.Address));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(9, RegisterType.Address));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(8, RegisterType.Address));
		}

		/// <summary>
		/// Each of these properties asks the global compiler-version manager on every read whether
		/// the active version is at least the four-part version given. The code below uses them to
		/// keep the output of older versions unchanged while newer versions take different paths.
		/// </summary>
		public bool bVersionGreaterEqualV3200
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 0, 0);
			}
		}
		public bool bVersionGreaterEqualV3211
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 1);
			}
		}
		public bool bVersionGreaterEqualV3400
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0);
			}
		}
		public bool bVersionGreaterEqualV34120
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 20);
			}
		}
		public bool bVersionGreaterEqualV35000
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
			}
		}
		public bool bVersionGreaterEqualV35030
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 30);
			}
		}
		public bool bVersionGreaterEqualV3520
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0);
			}
		}
		public bool bVersionGreaterEqualV3530
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0);
			}
		}
		public bool bVersionGreaterEqualV35800
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0);
			}
		}
		/// <summary>
		/// Gates misaligned access handling. From this version, misaligned loads and stores are
		/// split into byte accesses, and GetGlobalDataPointer reports misalignment instead of
		/// asserting alignment.
		/// </summary>
		public bool bVersionGreaterEqualV351100
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0);
			}
		}
		public bool bVersionGreaterEqualV351400
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0);
			}
		}
		/// <summary>
		/// Decides whether a type conversion is done by calling a runtime helper. On true,
		/// stFunctionName names the helper and tcWithType is the type that selects its variant;
		/// helpers with a fixed type pair leave it as Void. Cases are tried in this order: string
		/// or wide-string source, string or wide-string destination, real source, real destination,
		/// and finally the 32/64-bit integer cases. False means CodeConvert handles the conversion
		/// inline.
		/// </summary>
		public bool NeedsExternalFunctionCall(IConversionExpression conv,
											  ref string stFunctionName, ref TypeClass tcWithType)
		{
			TypeClass tcSrc = conv.From;
			TypeClass tcDest = conv.To;

			// Identical classes need no conversion. This returns before the ref arguments are
			// touched, so they keep the caller's values.
			if(tcSrc == tcDest)
				return false;

			stFunctionName = String.Empty;
			tcWithType = TypeClass.Void;	// dummy
			switch(tcSrc)
			{
				case TypeClass.String:
					switch(tcDest)
					{
						case TypeClass.Real: stFunctionName = CGConstants.string_to_real32; return true;
						case TypeClass.LReal: stFunctionName = CGConstants.string_to_real64; return true;
						case TypeClass.WString: stFunctionName = CGConstants.string_to_wstring; return true;
						// The 64-bit destinations use the any64 helper. Every other destination,
						// including 8-, 16- and 32-bit types and Bool, falls into the any32 helper
						// in the default branch.
						case TypeClass.LWord:
						case TypeClass.LInt:
						case TypeClass.ULInt:
						case TypeClass.LTime:
						case TypeClass.LDate:
						case TypeClass.LDateAndTime:
						case TypeClass.LTimeOfDay:
							tcWithType = tcDest;
							stFunctionName = CGConstants.string_to_any64;
							return true;
						default:
							tcWithType = tcDest;
							stFunctionName = CGConstants.string_to_any32;
							return true;
					}
				case TypeClass.WString:
					switch(tcDest)
					{
						case TypeClass.Real: stFunctionName = CGConstants.wstring_to_real32; return true;
						case TypeClass.LReal: stFunctionName = CGConstants.wstring_to_real64; return true;
						case TypeClass.String: stFunctionName = CGConstants.wstring_to_string; return true;
						case TypeClass.LWord:
						case TypeClass.LInt:
						case TypeClass.ULInt:
						case TypeClass.LTime:
						case TypeClass.LDate:
						case TypeClass.LDateAndTime:
						case TypeClass.LTimeOfDay:
							tcWithType = tcDest;
							stFunctionName = CGConstants.wstring_to_any64;
							return true;
						default:
							tcWithType = tcDest;
							stFunctionName = CGConstants.wstring_to_any32;
							return true;
					}
				default:
					switch(tcDest)
					{
						case TypeClass.String:
							switch(tcSrc)
							{
								// Both real sizes converting to text go through the 64-bit helper,
								// and tcWithType tells it which size it receives.
								case TypeClass.Real:
								case TypeClass.LReal:
									tcWithType = tcSrc;
									stFunctionName = CGConstants.real64_to_string;
									return true;
								case TypeClass.LWord:
								case TypeClass.LInt:
								case TypeClass.ULInt:
								case TypeClass.LTime:
								case TypeClass.LDate:
								case TypeClass.LDateAndTime:
								case TypeClass.LTimeOfDay:
									tcWithType = tcSrc;
									stFunctionName = CGConstants.any64_to_string;
									return true;
								default:
									tcWithType = tcSrc;
									stFunctionName = CGConstants.any32_to_string;
									return true;
							}
						case TypeClass.WString:
							switch(tcSrc)
							{
								case TypeClass.Real:
								case TypeClass.LReal:
									tcWithType = tcSrc;
									stFunctionName = CGConstants.real64_to_wstring;
									return true;
								case TypeClass.LWord:
								case TypeClass.LInt:
								case TypeClass.ULInt:
								case TypeClass.LTime:
								case TypeClass.LDate:
								case TypeClass.LDateAndTime:
								case TypeClass.LTimeOfDay:
									tcWithType = tcSrc;
									stFunctionName = CGConstants.any64_to_wstring;
									return true;
								default:
									tcWithType = tcSrc;
									stFunctionName = CGConstants.any32_to_wstring;
									return true;
							}
						default:
							switch(tcSrc)
							{
								// Reached only when neither side is a string. For a real source,
								// the 64-bit date and time classes are passed to the helper as
								// LWord, while LWord, LInt and ULInt keep their own class.
								case TypeClass.Real:
									switch(tcDest)
									{
										case TypeClass.LReal:
											stFunctionName = CGConstants.real32_to_real64;
											return true;
										case TypeClass.LWord:
										case TypeClass.LInt:
										case TypeClass.ULInt:
											tcWithType = tcDest;
											stFunctionName = CGConstants.real32_to_any64;
											return true;
										case TypeClass.LTime:
										case TypeClass.LDate:
										case TypeClass.LDateAndTime:
										case TypeClass.LTimeOfDay:
											tcWithType = TypeClass.LWord;
											stFunctionName = CGConstants.real32_to_any64;
											return true;
										default:
											tcWithType = tcDest;
											stFunctionName = CGConstants.real32_to_any32;
											return true;
									}
								case TypeClass.LReal:
									switch(tcDest)
									{
										case TypeClass.Real:
											stFunctionName = CGConstants.real64_to_real32;
											return true;
										case TypeClass.LWord:
										case TypeClass.LInt:
										case TypeClass.ULInt:
											tcWithType = tcDest;
											stFunctionName = CGConstants.real64_to_any64;
											return true;
										case TypeClass.LTime:
										case TypeClass.LDate:
										case TypeClass.LDateAndTime:
										case TypeClass.LTimeOfDay:
											tcWithType = TypeClass.LWord;
											stFunctionName = CGConstants.real64_to_any64;
											return true;
										default:
											tcWithType = tcDest;
											stFunctionName = CGConstants.real64_to_any32;
											return true;
									}
							}
							// Reached only when the source is not a real, and mirrors the block
							// above. The 64-bit integer sources select the any64 helper, date and
							// time sources are described to it as LWord, and the rest use any32.
							switch(tcDest)
							{
								case TypeClass.Real:
									switch(tcSrc)
									{
										case TypeClass.LWord:
										case TypeClass.LInt:
										case TypeClass.ULInt:
											tcWithType = tcSrc;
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
											tcWithType = tcSrc;
											stFunctionName = CGConstants.any32_to_real32;
											return true;
									}
								case TypeClass.LReal:
									switch(tcSrc)
									{
										case TypeClass.LWord:
										case TypeClass.LInt:
										case TypeClass.ULInt:
											tcWithType = tcSrc;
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
											tcWithType = tcSrc;
											stFunctionName = CGConstants.any32_to_real64;
											return true;
									}
							}
							// Only LWord, LInt, ULInt and LTime count as 64-bit here. Example:
							// LInt to TimeOfDay takes the next branch to int64_to_any32. LInt to
							// DInt has bSrcIs64 set and returns false, leaving the narrowing to
							// CodeConvert.
							bool bSrcIs64 = tcSrc == TypeClass.LWord || tcSrc == TypeClass.LInt
								|| tcSrc == TypeClass.ULInt || tcSrc == TypeClass.LTime;
							bool bDestIs64 = tcDest == TypeClass.LWord || tcDest == TypeClass.LInt
								|| tcDest == TypeClass.ULInt || tcDest == TypeClass.LTime;
							if(bSrcIs64 && tcDest == TypeClass.TimeOfDay)
							{
								tcWithType = tcDest;
								stFunctionName = CGConstants.int64_to_any32;
								return true;
							}
							if(!bDestIs64 || bSrcIs64)
								return false;
							// A 32-bit source widening to 64 bits needs a helper only when it is
							// signed and the version is below 3.5.8. Example: on older versions
							// DInt to LInt returns any32_to_int64 with tcWithType DInt; from 3.5.8
							// CodeConvert sign-extends inline. UDInt to LInt is always inline.
							if  (  !Adapter.IsSigned(tcSrc)
								|| bVersionGreaterEqualV35800
								)
								return false;
							tcWithType = tcSrc;
							stFunctionName = CGConstants.any32_to_int64;
							return true;
					}
			}
		}

		public bool NeedsExternalFunctionCall(IOperatorExpression op, TypeClass tcOperator,
											  ref string stFunctionName, ref TypeClass tcWithType)
		{
			tcWithType = TypeClass.Void;	// dummy
			switch(op.Code)
			{
				// CPU tick queries and the atomic exchange and compare operators are always helper
				// calls, whatever the types.
				case Operator.GetCpuTick: stFunctionName = CGConstants.get_time; return true;
				case Operator.GetCpuTickLTime: stFunctionName = CGConstants.get_ltime; return true;
				case Operator.GetASCpuTickLTime: stFunctionName = CGConstants.get_ltime; return true;
				// Selection and the bitwise operators are always emitted inline, even on real or
				// 64-bit types, so they never reach the checks below.
				case Operator.Sel:
				case Operator.And:
				case Operator.And2:
				case Operator.Or:
				case Operator.Or2:
				case Operator.Xor:
				case Operator.Xor2:
				case Operator.Not:
					return false;
				case Operator.Xchg: stFunctionName = CGConstants.exchange_and_add; return true;
				case Operator.ZALDETOR: stFunctionName = CGConstants.compare_and_swap; return true;
			}

			// Comparisons are recognised by the ranges Eq..Less and Less2..Neq2, the same test
			// IsComparison uses. A comparison of 64-bit non-real values returns false here,
			// because CodeOperator passes it to the front end's CodeLIntegerCompare.
			if((op.Code >= Operator.Eq && op.Code <= Operator.Less)
				|| (op.Code >= Operator.Less2 && op.Code <= Operator.Neq2))
			{
				TypeClass tcRefer = TypeClass.Void;
				if(bVersionGreaterEqualV3211)
					tcRefer = ((IType)op.Operands[0].Type.DeRefType).Class;
				else
					tcRefer = ((IType)op.Operands[0].Type).Class;

				if(Adapter.IsLType(tcRefer) & !this.Adapter.IsReal(tcRefer))
					return false;
			}

			int iOperands = op.Operands.Length;
			bool bOperatorIsUnknown = tcOperator == TypeClass.Bool;
			bool bLReal = false;
			bool bReal = false; ;
			if (bVersionGreaterEqualV3211)
			{
				bLReal = tcOperator == TypeClass.LReal || ((IType)op.Operands[0].Type.DeRefType).Class == TypeClass.LReal
					|| (bOperatorIsUnknown && iOperands == 2 &&
					(((IType)op.Operands[0].Type.DeRefType).Class == TypeClass.LReal
					|| ((IType)op.Operands[1].Type.DeRefType).Class == TypeClass.LReal)
					);
				bReal = Adapter.IsReal(tcOperator) || Adapter.IsReal(((IType)op.Operands[0].Type.DeRefType).Class)
					|| (bOperatorIsUnknown && iOperands == 2 &&
					(Adapter.IsReal(((IType)op.Operands[0].Type.DeRefType).Class)
					|| Adapter.IsReal(((IType)op.Operands[1].Type.DeRefType).Class))
					);
			}
			else
			{
				bLReal = tcOperator == TypeClass.LReal || ((IType)op.Operands[0].Type).Class == TypeClass.LReal
					|| (bOperatorIsUnknown && iOperands == 2 &&
					(((IType)op.Operands[0].Type).Class == TypeClass.LReal
					|| ((IType)op.Operands[1].Type).Class == TypeClass.LReal)
					);
				bReal = Adapter.IsReal(tcOperator) || Adapter.IsReal(((IType)op.Operands[0].Type).Class)
					|| (bOperatorIsUnknown && iOperands == 2 &&
					(Adapter.IsReal(((IType)op.Operands[0].Type).Class)
					|| Adapter.IsReal(((IType)op.Operands[1].Type).Class))
					);
			}
			// If any real operator type or operand is involved, every listed operator goes to a
			// helper: real64 if anything is LReal, real32 otherwise. Example: Add with tcOperator
			// Real yields real32_add, and yields real64_add if one operand is LReal. Operators not
			// listed, such as Mod, return false.
			if(bReal)
			{
				switch(op.Code)
				{
					case Operator.Trunc:
						if(bLReal)
							stFunctionName = CGConstants.real64_trunc;
						else
							stFunctionName = CGConstants.real32_trunc;
						return true;
					case Operator.Tan:
						if(bLReal)
							stFunctionName = CGConstants.real64_tan;
						else
							stFunctionName = CGConstants.real32_tan;
						return true;
					case Operator.Atan:
						if(bLReal)
							stFunctionName = CGConstants.real64_atan;
						else
							stFunctionName = CGConstants.real32_atan;
						return true;
					case Operator.Asin:
						if(bLReal)
							stFunctionName = CGConstants.real64_asin;
						else
							stFunctionName = CGConstants.real32_asin;
						return true;
					case Operator.Acos:
						if(bLReal)
							stFunctionName = CGConstants.real64_acos;
						else
							stFunctionName = CGConstants.real32_acos;
						return true;
					case Operator.Ln:
						if(bLReal)
							stFunctionName = CGConstants.real64_ln;
						else
							stFunctionName = CGConstants.real32_ln;
						return true;
					case Operator.Log:
						if(bLReal)
							stFunctionName = CGConstants.real64_log;
						else
							stFunctionName = CGConstants.real32_log;
						return true;
					case Operator.Exp:
						if(bLReal)
							stFunctionName = CGConstants.real64_exp;
						else
							stFunctionName = CGConstants.real32_exp;
						return true;
					case Operator.EXPT:
						if(bLReal)
							stFunctionName = CGConstants.real64_expt;
						else
							stFunctionName = CGConstants.real32_expt;
						return true;
					case Operator.Abs:
						if(bLReal)
							stFunctionName = CGConstants.real64_abs;
						else
							stFunctionName = CGConstants.real32_abs;
						return true;
					case Operator.Sin:
						if(bLReal)
							stFunctionName = CGConstants.real64_sin;
						else
							stFunctionName = CGConstants.real32_sin;
						return true;
					case Operator.Cos:
						if(bLReal)
							stFunctionName = CGConstants.real64_cos;
						else
							stFunctionName = CGConstants.real32_cos;
						return true;
					case Operator.Sqrt:
						if(bLReal)
							stFunctionName = CGConstants.real64_sqrt;
						else
							stFunctionName = CGConstants.real32_sqrt;
						return true;
					case Operator.Sub:
					case Operator.Sub2:
						if(bLReal)
							stFunctionName = CGConstants.real64_sub;
						else
							stFunctionName = CGConstants.real32_sub;
						return true;
					case Operator.Add:
					case Operator.Add2:
						if(bLReal)
							stFunctionName = CGConstants.real64_add;
						else
							stFunctionName = CGConstants.real32_add;
						return true;
					case Operator.Mul:
					case Operator.Mul2:
						if(bLReal)
							stFunctionName = CGConstants.real64_mul;
						else
							stFunctionName = CGConstants.real32_mul;
						return true;
					case Operator.Div:
					case Operator.Div2:
						if(bLReal)
							stFunctionName = CGConstants.real64_div;
						else
							stFunctionName = CGConstants.real32_div;
						return true;
					case Operator.Eq:
					case Operator.Eq2:
						if(bLReal)
							stFunctionName = CGConstants.real64_eq;
						else
							stFunctionName = CGConstants.real32_eq;
						return true;
					case Operator.Neq:
					case Operator.Neq2:
						if(bLReal)
							stFunctionName = CGConstants.real64_ne;
						else
							stFunctionName = CGConstants.real32_ne;
						return true;
					case Operator.Less:
					case Operator.Less2:
						if(bLReal)
							stFunctionName = CGConstants.real64_lt;
						else
							stFunctionName = CGConstants.real32_lt;
						return true;
					case Operator.Min:
						if(bLReal)
							stFunctionName = CGConstants.real64_min;
						else
							stFunctionName = CGConstants.real32_min;
						return true;
					case Operator.Max:
						if(bLReal)
							stFunctionName = CGConstants.real64_max;
						else
							stFunctionName = CGConstants.real32_max;
						return true;
					case Operator.Limit:
						if(bLReal)
							stFunctionName = CGConstants.real64_limit;
						else
							stFunctionName = CGConstants.real32_limit;
						return true;
					case Operator.LessEq:
					case Operator.LessEq2:
						if(bLReal)
							stFunctionName = CGConstants.real64_le;
						else
							stFunctionName = CGConstants.real32_le;
						return true;
					case Operator.Greater:
					case Operator.Greater2:
						if(bLReal)
							stFunctionName = CGConstants.real64_gt;
						else
							stFunctionName = CGConstants.real32_gt;
						return true;
					case Operator.GreaterEq:
					case Operator.GreaterEq2:
						if(bLReal)
							stFunctionName = CGConstants.real64_ge;
						else
							stFunctionName = CGConstants.real32_ge;
						return true;
					default:
						return false;
				}
			}

			// bLIntSigned is true in three cases: the operator type is signed; for an unknown
			// binary operator, either operand is signed; or for a unary operator, its single
			// operand is signed. It also selects the 32-bit division and modulo helpers further
			// down.
			bool bLInt = false;
			bool bLIntSigned = false;
			if (bVersionGreaterEqualV3211)
			{
				bLInt =	this.Adapter.IsLType(tcOperator) || this.Adapter.IsLType(((IType)op.Operands[0].Type.DeRefType).Class)
					|| (bOperatorIsUnknown && iOperands == 2 &&
					(Adapter.IsLType(((IType)op.Operands[0].Type.DeRefType).Class)
					|| Adapter.IsLType(((IType)op.Operands[1].Type.DeRefType).Class))
					);
				bLIntSigned = Adapter.IsSigned(tcOperator) ||
					(bOperatorIsUnknown && iOperands == 2 &&
					(Adapter.IsSigned(((IType)op.Operands[0].Type.DeRefType).Class)
					|| Adapter.IsSigned(((IType)op.Operands[1].Type.DeRefType).Class))
					||
					(iOperands == 1 &&
					Adapter.IsSigned(((IType)op.Operands[0].Type.DeRefType).Class))
					);
			}
			else
			{
				bLInt =	this.Adapter.IsLType(tcOperator) || this.Adapter.IsLType(((IType)op.Operands[0].Type).Class)
					|| (bOperatorIsUnknown && iOperands == 2 &&
					(Adapter.IsLType(((IType)op.Operands[0].Type).Class)
					|| Adapter.IsLType(((IType)op.Operands[1].Type).Class))
					);
				bLIntSigned = Adapter.IsSigned(tcOperator) ||
					(bOperatorIsUnknown && iOperands == 2 &&
					(Adapter.IsSigned(((IType)op.Operands[0].Type).Class)
					|| Adapter.IsSigned(((IType)op.Operands[1].Type).Class))
					||
					(iOperands == 1 &&
					Adapter.IsSigned(((IType)op.Operands[0].Type).Class))
					);
			}


			if(bLInt)
			{
				switch(op.Code)
				{
					case Operator.Div:
					case Operator.Div2:
						stFunctionName = CGConstants.uint64_div;
						if(bLIntSigned)
							stFunctionName = CGConstants.int64_div;
						return true;
					case Operator.Mod:
						stFunctionName = CGConstants.uint64_mod;
						if(bLIntSigned)
							stFunctionName = CGConstants.int64_mod;
						return true;
					case Operator.Add:
					case Operator.Add2:
						stFunctionName = CGConstants.uint64_add;
						if(bLIntSigned)
							stFunctionName = CGConstants.int64_add;
						return true;
					case Operator.Sub:
					case Operator.Sub2:
						stFunctionName = CGConstants.uint64_sub;
						if(bLIntSigned)
							stFunctionName = CGConstants.int64_sub;
						return true;
					case Operator.Mul:
					case Operator.Mul2:
						stFunctionName = CGConstants.uint64_mul;
						if(bLIntSigned)
							stFunctionName = CGConstants.int64_mul;
						return true;
					case Operator.Min:
						stFunctionName = CGConstants.uint64_min;
						if(bLIntSigned)
							stFunctionName = CGConstants.int64_min;
						return true;
					case Operator.Max:
						stFunctionName = CGConstants.uint64_max;
						if(bLIntSigned)
							stFunctionName = CGConstants.int64_max;
						return true;
					// Absolute value of an unsigned 64-bit value has no helper and returns false.
					case Operator.Abs:
						if(bLIntSigned)
						{
							stFunctionName = CGConstants.int64_abs;
							return true;
						}
						return false;
					case Operator.ShiftRight:
						if(bLIntSigned)
							stFunctionName = CGConstants.int64_shr;
						else
							stFunctionName = CGConstants.uint64_shr;
						return true;
					// Left shift and both rotations give the same bit pattern for signed and
					// unsigned values, so one unsigned helper serves both. Right shift differs and
					// picks its helper by sign.
					case Operator.ShiftLeft:
						stFunctionName = CGConstants.uint64_shl;
						return true;
					case Operator.RotateLeft:
						stFunctionName = CGConstants.uint64_rol;
						return true;
					case Operator.RotateRight:
						stFunctionName = CGConstants.uint64_ror;
						return true;
					case Operator.Limit:
						stFunctionName = CGConstants.uint64_limit;
						if(bLIntSigned)
							stFunctionName = CGConstants.int64_limit;
						return true;
					default:
						return false;
				}
			}

			// For 32-bit values only division and modulo need helpers; all other operators are
			// emitted by CodeOperator or CodeOperatorConst.
			switch(op.Code)
			{
				case Operator.Div:
				case Operator.Div2:
					stFunctionName = CGConstants.uint32_div;
					if(bLIntSigned)
						stFunctionName = CGConstants.int32_div;
					return true;
				case Operator.Mod:
					stFunctionName = CGConstants.uint32_mod;
					if(bLIntSigned)
						stFunctionName = CGConstants.int32_mod;
					return true;
				default:
					return false;
			}
		}
		
		/// <summary>
		/// From V3.5.0 this forces linking of the handler that GeneratePOUProlog looks up for
		/// system entries; older versions force nothing.
		/// </summary>
		public string[] FunctionsToLinkAlways
		{
			get
			{
				if(bVersionGreaterEqualV35000)
					return new string[]{ "SysCpuDebugHandler" };
				return new string[0];
			}
		}

		public int StackDisplacement
		{
			get{ return 8; }
		}

		public int ParameterDisplacement
		{
			get { return 0; } // parameters are placed at bottom of stack (in contrast e.g. to C)
		}

		public bool MotorolaByteOrder
		{
			get { return Options.MotorolaByteOrder; }
		}

		public void DefineBreakpoint( IExprement expr )
		{
			m_code.DefineBreakpoint( expr );
		}

		/// <summary>
		/// Before-call breakpoints need the extended compiled-code interface. If the code object
		/// does not implement it, the request is dropped without notice.
		/// </summary>
		public void DefineBeforeCallBreakpoint( ICallExpression call )
		{
			if( Code5 != null )
				Code5.DefineBeforeCallBreakpoint( call );
		}

		/// <summary>
		/// A semicolon is prefixed to the text, so stComment should not carry its own.
		/// </summary>
		public void AppendComment(string stComment)
		{
			m_code.AppendEntry(new StringEntry(StringEntryType.Comment, ";" + stComment));
		}

		/// <summary>
		/// Never throws; a false condition becomes an error. A message about an unresolved label is
		/// classified by UserErrorMessages: for any of the three known kinds it is replaced by the
		/// user-facing resolve text, otherwise it gets an internal-error prefix, and either way it
		/// is written into the code as an error entry. All other messages go to Adapter.AddError
		/// first and are written into the code only if AddError returns false.
		/// </summary>
		public void Assert(bool bAssert, string stError)
		{
			if(!bAssert)
			{
				if(stError.Contains("Unable to resolve label"))
				{
					if(UserErrorMessages.IsConditionalResolveError())
					{
						string stError1 = UserErrorMessages.LoadResolveString();
						m_code.AppendEntry(new StringEntry(StringEntryType.Error, stError1));
					}
					else if(UserErrorMessages.IsUnconditionalLongResolveError())
					{
						string stError1 = UserErrorMessages.LoadResolveString();
						m_code.AppendEntry(new StringEntry(StringEntryType.Error, stError1));
					}
					else if(UserErrorMessages.IsUnconditionalShortResolveError())
					{
						string stError1 = UserErrorMessages.LoadResolveString();
						m_code.AppendEntry(new StringEntry(StringEntryType.Error, stError1));
					}
					else
						m_code.AppendEntry(new StringEntry(StringEntryType.Error, "Internal Error (Blackfin): " + stError));				
				}
				else if (!Adapter.AddError("Internal Error (Blackfin): " + stError))
				{
					m_code.AppendEntry(new StringEntry(StringEntryType.Error, "Internal Error (Blackfin): " + stError));
				}
			}
		}

		/// <summary>
		/// 64-bit types get a register pair. Types for which TypeNeedsAddressRegister is true get
		/// an address register. Everything else gets a data register after an assertion that the
		/// type is scalar. The caller owns the register and must hand it back to FreeRegister.
		/// </summary>
		public IRegister AllocateRegister(TypeClass tc)
		{
			if(this.Adapter.IsLType(tc))
				return m_RegMan.AllocateRegisterPair(true);
			if(TypeNeedsAddressRegister(tc))
				return m_RegMan.AllocateRegister(RegisterType.Address);		
			Assert(Adapter.IsScalar(tc), "a data register for a non scalar type will be allocated (AllocateRegister)");
			return m_RegMan.AllocateRegister(RegisterType.Data);
		}
		/// <summary>
		/// Null is ignored, so paths that may or may not have allocated can free unconditionally.
		/// The usage assertion catches a register freed more often than allocated.
		/// </summary>
		public void FreeRegister(IRegister Reg)
		{
			if(Reg != null)
			{
				Assert(Reg.Usage > 0, "an unused register will get freed again (FreeRegister)");
				m_RegMan.FreeRegister(Reg);
			}
		}

		/// <summary>
		/// Returns a register of the requested kind for short-lived use inside one emission, taking
		/// an idle one and marking it used. If none is idle, the first register not listed in
		/// RegsUsed is spilled: its value is pushed and bPushed is set, and the caller may
		/// overwrite it until FreeTemporaryRegister pops the old value back. The spilled register's
		/// usage count stays unchanged because its owner still holds it. If every register is in
		/// RegsUsed, an ExpressionTooComplex error is recorded and null is returned.
		/// </summary>
		private IRegister AllocateTemporaryRegister(RegisterType RegType, out bool bPushed, params IRegister[] RegsUsed)
		{
			bPushed = false;
			ArrayList alRegs = m_RegMan.GetRegisterList(RegType);

			foreach (IRegister RegUnused in alRegs)
			{
				if (RegUnused.Usage == 0)
				{
					RegUnused.Use();
					return RegUnused;
				}
			}
			IRegister Selected = null;
			foreach (IRegister RegSelect in alRegs)
			{
				bool bUsed = false;
				foreach (IRegister RegAvoid in RegsUsed)
				{
					if (RegSelect == RegAvoid)
					{
						bUsed = true;
						break;
					}
				}
				if (bUsed == false)
				{
					Selected = RegSelect;
					break;
				}
			}
			if (Selected == null)
			{
				Adapter.AddError(UserErrorMessages.LoadString("ExpressionTooComplex", new object[0]));
				return null;
			}
			bPushed = true;
			CodePush(Selected, true);
			return Selected;
		}
		/// <summary>
		/// bPushed must be the value AllocateTemporaryRegister returned. A spilled register is
		/// popped, which restores its owner's value, so spilled temporaries must be released in
		/// reverse order of allocation for the stack to match.
		/// </summary>
		private void FreeTemporaryRegister(IRegister Reg, bool bPushed)
		{
			if (Reg == null)
				return;
			if (bPushed)
			{
				CodePop(Reg);
			}
			else
			{
				Assert(Reg.Usage > 0, "an unused register will get freed again (FreeRegister)");
				m_RegMan.FreeRegister(Reg);
			}
		}
		/// <summary>
		/// Lets the front end verify after an expression that every allocated register was freed. A
		/// mismatch is reported through Assert and returns false.
		/// </summary>
		public bool CheckRegisterManager()
		{
			if(!m_RegMan.CheckState())
			{
				Assert(false, "mismatch in register manager between allocating and freeing a register (CheckRegisterManager)");
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Reading this property marks the instance pointer as used for the current POU, so the
		/// epilog saves and restores R_IP. Reading it only to compare registers still triggers that
		/// save.
		/// </summary>
		public IRegister InstancePointer
		{
			get { m_bInstancePointerUsed = true; return R_IP; }
		}

		public IRegister StackPointer
		{
			get { return R_SP; }
		}

		public IRegister FramePointer
		{
			get { return R_FP; }
		}

		public IRegister ReturnAddress
		{
			get { return R_RA; }
		}	
		/// <summary>
		/// From V3.4 this wraps the base-register lookup with alignment checks. Before 3.5.11, both
		/// the address and the resulting offset must be aligned to the type size: even values for
		/// 2-byte types, multiples of 4 for 4- and 8-byte types. Example: a DWord at address 6
		/// fails the first check since 6 % 4 = 2. From 3.5.11 no check runs here, and the overload
		/// with bMisaligned reports the case instead.
		/// </summary>
		public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset)
		{
			if(bVersionGreaterEqualV3400)
			{
				int size = Adapter.GetTypeSize(tc);
				bool bAligned = false;

				if (!bVersionGreaterEqualV351100)
				{					
					switch (size)
					{
					case 1:
						bAligned = true;
						break;
					case 2:
						bAligned = ((nAddress % 2) == 0);
						break;
					case 4:
					case 8:
						bAligned = ((nAddress % 4) == 0);
						break;
					default:
						bAligned = true;
						break;
					}
					Assert(bAligned, "address isn't aligned to type class (GetGlobalDataPointer)");
				}

				IRegister Reg = GetGlobalDataPointer(nAddress, iArea, out nOffset);

				if (!bVersionGreaterEqualV351100)
				{					
					bAligned = false;
					switch (size)
					{
					case 1:
						bAligned = true;
						break;
					case 2:
						bAligned = ((nOffset % 2) == 0);
						break;
					case 4:
					case 8:
						bAligned = ((nOffset % 4) == 0);
						break;
					default:
						bAligned = true;
						break;
					}
					Assert(bAligned, "offset isn't aligned to type class (GetGlobalDataPointer)");
				}

				return Reg;
			}
			else
			{
				return GetGlobalDataPointer(nAddress, iArea, out nOffset);
			}
        }

        /// <summary>
        /// Gets the base address for global data access.
        /// </summary>
        /// <param name="nAddress">The address within the data area that shall be accessed.</param>
        /// <param name="iArea">Index of the data area.</param>
        /// <param name="nOffset">The resulting offset relative to the returned address register.</param>
        /// <returns>Address register referencing the base address of the data area</returns>
		public IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset)
		{
			// R_GP is reused when its cached base is valid for iArea and the distance to nAddress
			// fits a signed 16-bit offset. Otherwise the address rounded down to a multiple of 4
			// is loaded into R_GP with a relocated constant load and cached. Example: 0x12345
			// loads base 0x12344 and returns offset 1. A later 0x12400 in the same area returns
			// offset 188 (0xBC) without new code, provided no label, jump or call has invalidated
			// the cache in between.
			int nDelta = 0;
			if(m_globaldatainfo.IsAreaValid(iArea))
			{
				nDelta = nAddress - m_globaldatainfo.CurrentLoadedAddress;
				if(FitsInImmediate(nDelta, 16, true))
				{
					nOffset = nDelta;
					return R_GP;
				}
			}
			int nFourByte = (nAddress / 4) * 4;
			m_globaldatainfo.SetCurrent(nFourByte, iArea);
			nOffset = nAddress - nFourByte;
			// A relocated load always uses two half-word moves, which DoRelocation later patches
			// with the data base address.
			CodeLoadConstant((uint)nFourByte, R_GP, true, iArea);
			return R_GP;
		}

		/// <summary>
		/// From V3.5.11 the type size and address decide bMisaligned: 2-byte types on odd
		/// addresses, and 4- or 8-byte types on addresses not divisible by 4. Example: an Int at 5
		/// is misaligned, a DInt at 8 is not. Sizes 1, 3 and any others leave it false, as do older
		/// versions.
		/// </summary>
		public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned)
		{
			bMisaligned = false;

			if (bVersionGreaterEqualV351100)
			{
				switch (Adapter.GetTypeSize(tc))
				{
					case 3:
						break;
					case 1:
						bMisaligned = false;
						break;
					case 2:
						bMisaligned = ((nAddress % 2) != 0);
						break;
					case 4:
					case 8:
						bMisaligned = ((nAddress % 4) != 0);
						break;
				}
			}

			return GetGlobalDataPointer(tc, nAddress, iArea, out nOffset);
		}
		/// <summary>
		/// Starts a POU by dropping the global-data cache, creating a new code object, and
		/// resetting register use, the instance-pointer flag and the stack counters, so nothing
		/// from the previous POU carries over. It then links the frame and appends the empty push
		/// placeholder for the epilog to fill.
		/// </summary>
		public void GeneratePOUProlog(bool bSystemEntry,
									  int nStackSize,
									  int iArea,
									  ICompiledPOU cpou)
		{
			m_globaldatainfo.Invalidate();

			m_code = FrontEnd.CreateDefaultCompiledCode();			

			m_RegMan.Reset();
			m_bInstancePointerUsed = false;
			m_nCodegenStack = 0;
			m_nMaxCodegenStack = 0;

			CodeLink(nStackSize);
			m_PrologPush = new MultipleInstructionEntry();
			m_code.AppendEntry(m_PrologPush);

			// Applies to system entries other than the one named __RELOCATE__CODE, and only if
			// exactly one SysCpuDebugHandler signature exists. R_BP is then loaded with the 32-bit
			// word stored at that signature's data location: the relocated address goes into R_BP
			// first and is replaced by the word it points to.
			if(bSystemEntry && cpou.Name != "__RELOCATE__CODE")
			{
				ISignature[] signDebugger = m_scope.FindSignature("SysCpuDebugHandler");
				if(signDebugger != null && signDebugger.Length == 1)
				{
					CodeLoadConstant((uint)signDebugger[0].FPDataLocation.Offset, R_BP, true, (int)signDebugger[0].FPDataLocation.Area);
					CodeLoad(TypeClass.DWord, R_BP, null, 0, R_BP, 0);
				}
			}
		}

		public void GeneratePOUEpilog(bool bSystemExit, int nStackSize)
		{
			ArrayList alUsedRegs = new ArrayList();
			foreach(IRegister Reg in m_RegMan.GetRegisterList(RegisterType.Address))
			{
				if(!(!this.bVersionGreaterEqualV34120 && bSystemExit) || IsCalleeSavedRegister(Reg))
				{
					if(Reg.EverUsed)
						alUsedRegs.Add(Reg);
				}
			}
			foreach(IRegister Reg in m_RegMan.GetRegisterList(RegisterType.Data))
			{
				if(!(!this.bVersionGreaterEqualV34120 && bSystemExit) || IsCalleeSavedRegister(Reg))
				{
					if(Reg.EverUsed)
						alUsedRegs.Add(Reg);
				}
			}

			if(m_bInstancePointerUsed)
				alUsedRegs.Add(R_IP);
			if(bSystemExit)
			{
				if(IsCalleeSavedRegister(R_GP))
					alUsedRegs.Add(R_GP);
				if(IsCalleeSavedRegister(R_PARAM))
					alUsedRegs.Add(R_PARAM);
			}
			// The push is built without being appended and is added to the prolog placeholder, so
			// the registers are saved at entry. The matching pop is emitted here, before the
			// unlink and return. The push records its stack and the pop removes the same amount,
			// keeping the counter balanced.
			if(alUsedRegs.Count > 0)
				m_PrologPush.Add(CodePush(alUsedRegs, false));
			if(alUsedRegs.Count > 0)
				CodePop(alUsedRegs);

			CodeUnlinkAndReturn();

			m_RegMan.Reset();
			m_bInstancePointerUsed = false;

			// Any push without a matching pop during the POU leaves the counter non-zero and is
			// reported here.
			Assert(m_nCodegenStack == 0, "stack is not fully cleared by the previous code (GeneratePOUEpilog)");

			(Adapter.CurrentPOU as ICompiledPOU5).CodeGeneratorStackSize = m_nMaxCodegenStack;
		}

		#region Machine Code Generation

		/// <summary>
		/// Finalizes the code built since the last prolog; call it only after GeneratePOUEpilog.
		/// </summary>
		public ICompiledCode GenerateCode(ICompiledPOU cpou)
		{
			m_code.Generate(cpou);
			return m_code;
		}

		/// <summary>
		/// When RegCond is given, its value is first moved into the condition flag. bJumpIfFalse
		/// picks which of two conditional instruction words precedes the label jump, and
		/// CodeJump(stLabel) then emits the jump itself.
		/// </summary>
		public void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse)
		{
			uint uiInstruction = 0;

			if(RegCond != null)
				CodeMoveRegister2CC(RegCond);
		
			if(bJumpIfFalse)
				uiInstruction = 0x1803;
			else
				uiInstruction = 0x1003;

			AppendInstruction(uiInstruction);

			CodeJump(stLabel);
		}
		/// <summary>
		/// Appends the 32-bit jump word, registers the label with the code object and follows with
		/// a NOP. The global-data cache is dropped because code after a jump can be reached from
		/// elsewhere with R_GP holding something else.
		/// </summary>
		public void CodeJump(string stLabel)
		{
			uint uiInstruction = 0xe2000000;
			int iIndex = -1;

			AppendInstruction(uiInstruction, out iIndex);

			m_globaldatainfo.Invalidate();
			m_code.UseLabel(stLabel);

			AppendInstruction(Blackfin.BLACKFIN_NOP);
		}

		/// <summary>
		/// Returns false for 64-bit and string operands and for comparisons CodeCompare rejects;
		/// the caller must then compute a boolean result and use the register form. bNotCC says
		/// whether the flag holds the inverse of the requested condition, and the jump polarity
		/// follows it.
		/// </summary>
		public bool CodeJump(Operator opCondition, TypeClass tcOperands,
							 IRegister Reg1, IRegister Reg2, string stLabel)
		{
			if(this.Adapter.IsLType(tcOperands) || this.Adapter.IsString(tcOperands))
				return false;

			bool bNotCC;
			if(!CodeCompare(opCondition, tcOperands, Reg1, Reg2, out bNotCC))
				return false;

			CodeJump(null, stLabel, bNotCC);
			return true;
		}
		/// <summary>
		/// The constant must fit the 3-bit compare field: -4 to 3 for equality and signed
		/// orderings, 0 to 7 for unsigned ones. Example: comparing a DInt with 5 returns false, so
		/// the caller has to load 5 into a register.
		/// </summary>
		public bool CodeJump(Operator opCondition, TypeClass tcOperands,
							 IRegister Reg, long l, string stLabel)
		{
			Int64Union union = new Int64Union();
			union.m_long = l;
			if(Adapter.IsLType(tcOperands) || this.Adapter.IsString(tcOperands))
				return false;

			bool bNotCC;
			if(!CodeCompareImmediate(opCondition, tcOperands, Reg, union, out bNotCC))
				return false;
			CodeJump(null, stLabel, bNotCC);
			return true;
		}
		/// <summary>
		/// The global-data cache is dropped at every label because control can arrive from any
		/// jump, so R_GP's content at the label is unknown.
		/// </summary>
		public string DefineLabel(string stLabel)
		{
			m_globaldatainfo.Invalidate();
			return m_code.DefineLabel(stLabel);
		}

		/// <summary>
		/// For internal calls, a live caller-saved data register is reported as too complex,
		/// because it cannot be kept across the call. The caller-saved data registers are R1 to R3,
		/// since IsCalleeSavedRegister covers 4 to 7. Live caller-saved address registers are
		/// pushed, and the list is returned for FinishCall. External calls return null because
		/// CodeCall saves registers around them itself.
		/// </summary>
		public object PrepareCall(bool bExternal)
		{
			if(bExternal)
				return null;

			ArrayList alDRegs = m_RegMan.GetRegisterList(RegisterType.Data);
			ArrayList alARegs = m_RegMan.GetRegisterList(RegisterType.Address);

			List<IRegister> al_Rd = null;
			foreach(IRegister RegCallerSaveD in alDRegs)
			{
				if(RegCallerSaveD.Usage > 0 && !IsCalleeSavedRegister(RegCallerSaveD))
				{
					Assert(false, "Expression too complex: Use temporary results!");
					return null;
				}
			}
			foreach(IRegister RegCallerSaveA in alARegs)
			{
				if(RegCallerSaveA.Usage > 0 && !IsCalleeSavedRegister(RegCallerSaveA))
				{
					if(al_Rd == null)
						al_Rd = new List<IRegister>();

					CodePush(RegCallerSaveA, true);
					al_Rd.Add(RegCallerSaveA);
				}
			}
			return al_Rd;
		}

		/// <summary>
		/// o must be the object PrepareCall returned. The registers are popped in reverse order of
		/// the pushes, so each gets its own value back.
		/// </summary>
		public void FinishCall(bool bExternal, object o)
		{
			if(o == null)
				return;

			List<IRegister> al_Rd = o as List<IRegister>;
			for(int i = al_Rd.Count - 1; i >= 0; i--)
			{
				CodePop(al_Rd[i]);
			}
		}

		/// <summary>
		/// Emits the call through an address register. For external calls, the stack pointer is
		/// first copied into R_PARAM. Live caller-saved data and address registers are pushed,
		/// along with R_GP and R_FP when those are not callee-saved, and a 12-byte save area is
		/// allocated; afterwards everything is undone in exact reverse order. The global-data cache
		/// is dropped because the callee may change R_GP. Register usage must not change between
		/// the push and pop loops, since both walk the same Usage values.
		/// </summary>
		public void CodeCall(IRegister RegAddress,
							 bool bExternal)
		{
			Assert(IsAddressRegister(RegAddress), "input must be an address register (CodeCall)");

			ArrayList alDRegs = m_RegMan.GetRegisterList(RegisterType.Data);
			ArrayList alARegs = m_RegMan.GetRegisterList(RegisterType.Address);

			if(bExternal)
			{
				CodeMove(this.StackPointer, R_PARAM);
				foreach(IRegister RegCallerSaveD in alDRegs)
				{
					if(RegCallerSaveD.Usage > 0 && !IsCalleeSavedRegister(RegCallerSaveD))
						CodePush(RegCallerSaveD, true);
				}
				foreach(IRegister RegCallerSaveA in alARegs)
				{
					if(RegCallerSaveA.Usage > 0 && !IsCalleeSavedRegister(RegCallerSaveA))
						CodePush(RegCallerSaveA, true);
				}
				if(!IsCalleeSavedRegister(R_GP))
					CodePush(R_GP, true);
				if(!IsCalleeSavedRegister(R_FP))
					CodePush(R_FP, true);
				CodeAllocateStack(BLACKFIN_PARAMETER_SAVEAREA);
				RecordCodegenStack(BLACKFIN_PARAMETER_SAVEAREA);
			}

			uint uiInstruction = 0x60;
			Set_ra(ref uiInstruction, RegAddress);
			AppendInstruction(uiInstruction);

			m_globaldatainfo.Invalidate();

			if(bExternal)
			{
				CodeFreeStack(BLACKFIN_PARAMETER_SAVEAREA);
				RecordCodegenStack(-BLACKFIN_PARAMETER_SAVEAREA);
				if(!IsCalleeSavedRegister(R_FP))
					CodePop(R_FP);
				if(!IsCalleeSavedRegister(R_GP))
					CodePop(R_GP);
				for(int iIndex3 = alARegs.Count - 1; iIndex3 >= 0; iIndex3--)
				{
					IRegister Reg = alARegs[iIndex3] as IRegister;
					if(Reg.Usage > 0 && !IsCalleeSavedRegister(Reg))
					{
						CodePop(Reg);
					}
				}
				for(int iIndex2 = alDRegs.Count - 1; iIndex2 >= 0; iIndex2--)
				{
					IRegister Reg = alDRegs[iIndex2] as IRegister;
					if(Reg.Usage > 0 && !IsCalleeSavedRegister(Reg))
					{
						CodePop(Reg);
					}
				}
			}
		}
		
		/// <summary>
		/// Bool constants are normalised, so any non-zero value loads 1. For other types the low 32
		/// bits go into RegDest and, for 64-bit types, the high 32 bits into its partner. Example:
		/// an LInt of 0x100000002 loads 2 into RegDest and 1 into the partner.
		/// </summary>
		public void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest)
		{
			Assert(Adapter.IsScalar(tc), "non scalar constant type (CodeLoadConstant)");
			Int64Union union = new Int64Union();
			union.m_long = l;
			if(tc == TypeClass.Bool)
			{
				byte ui = 0;
				if(union.m_ulong != 0)
					ui = 0x1;
				CodeLoadConstant(ui, RegDest, false, -1);
				return;
			}
			CodeLoadConstant(union.m_uint0, RegDest, false, -1);
			if(this.Adapter.IsLType(tc))
				CodeLoadConstant(union.m_uint1, RegDest.PartnerReg, false, -1);
		}
		/// <summary>
		/// Embeds the string's bytes in the instruction stream and leaves their address in RegDest,
		/// computed from the return-address register. R_RA is saved in a scratch register first and
		/// restored at the end. Plain strings are encoded with Encoding.Default, wide strings with
		/// Encoding.Unicode.
		/// </summary>
		public void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest)
		{
			IRegister RegSave = this.AllocateRegister(TypeClass.DWord);
			CodeMove(R_RA, RegSave);

			CodeMoveImmediate(2, RegDest, false);

			uint uiInstruction = 0x70;
			Set_ra(ref uiInstruction, RegDest);
			AppendInstruction(uiInstruction);

			StringConstantEntry stringEntry = null;
			if(tc == TypeClass.String)
				stringEntry = new StringConstantEntry(st, Encoding.Default);
			else
				stringEntry = new StringConstantEntry(st, Encoding.Unicode);

			// The short 13-bit PC-relative form is tried first, with the string size plus 2. If
			// that displacement does not fit, a 25-bit form with the size plus 4 is used, and the
			// value added to RegDest (6 or 8) changes with the form. Example: a 100-byte string
			// gives 102 >> 1 = 51, which fits the 12 signed bits left after halving. A 5000-byte
			// string gives 2501, which does not, so the long form is used.
			uiInstruction = 0x2000;
			if(Set_PCrelm2(ref uiInstruction, (int)stringEntry.CodeSize + 2, 13))
			{
				CodeMove(R_RA, RegDest);
				CodeAddImmediate(RegDest, 6, RegDest);
				AppendInstruction(uiInstruction);
			}
			else
			{
				CodeMove(R_RA, RegDest);
				CodeAddImmediate(RegDest, 8, RegDest);
				uiInstruction = 0xe2000000;
				if(!Set_PCrelm2(ref uiInstruction, (int)stringEntry.CodeSize + 4, 25))
				{
					// On failure the error is recorded and the save register is released before
					// returning; no string data is appended.
					Adapter.AddError(UserErrorMessages.LoadString("StringTooBig", new object[0]));
					FreeRegister(RegSave);
					return;
				}
				AppendInstruction(uiInstruction);
			}
			m_code.AppendEntry(stringEntry);

			CodeMove(RegSave, R_RA);
			FreeRegister(RegSave);
		}

		/// <summary>
		/// Loads a value of type tc from ARegBase + RegIndex * nScale + nOffset into RegDest. A
		/// scale above 1 shifts RegIndex in place, so the caller's index register is changed. With
		/// an index, or an offset too large for the instruction, the address is summed into a
		/// temporary address register (possibly spilled) and the offset becomes 0. 8-byte values
		/// are loaded as two 4-byte words at nOffset and nOffset + 4, into RegDest and its partner.
		/// </summary>
		public void CodeLoad(TypeClass tc, IRegister ARegBase, IRegister RegIndex, int nOffset,
							 IRegister RegDest, int nScale)
		{
			Assert(IsAddressRegister(ARegBase), "base must be an address register (CodeLoad)");

			IRegister RegWork = null;
			bool bPushed = false;

			int iTypeSize = Adapter.GetTypeSize(tc);
			if(nScale > 1)
			{
				if(!(ShiftIndexRegisterByScale(RegIndex, nScale)))
				{
					Assert(false, "index register is missed by this addressing mode or unknown scale is used (CodeLoad)");
				}
			}
			// For 8-byte types the second word's offset is checked, so both words fit when it
			// passes. Example: a DWord at offset 0x40000 gives 0x10000 words, above the signed
			// 16-bit limit, so the temporary-register path is taken.
			bool bFitsInImmediate = (iTypeSize < 8) ? FitsInImmediateForCodeLoadOrStore(tc, nOffset) : FitsInImmediateForCodeLoadOrStore(tc, nOffset + 4);
			if(RegIndex != null || (!bFitsInImmediate))
			{
				RegWork = AllocateTemporaryRegister(RegisterType.Address, out bPushed, ARegBase, RegIndex, RegDest);
				if(!bFitsInImmediate)
				{
					// With both an index and a large offset, the offset is added into RegIndex
					// itself before it is copied, which also changes the caller's index register.
					if(RegIndex != null)
					{
						IRegister RegOffset = AllocateRegister(TypeClass.DInt);
						CodeLoadConstant((uint)nOffset, RegOffset, false, -1);
						CodeOperator(Operator.Add, TypeClass.DInt, RegIndex, RegOffset, ref RegIndex);
						FreeRegister(RegOffset);
						CodeMove(RegIndex, RegWork);
					}
					else
					{
						CodeLoadConstant((uint)nOffset, RegWork, false, -1);
					}
					nOffset = 0;
					CodeOperator(Operator.Add, TypeClass.DInt, RegWork, ARegBase, ref RegWork);
				}
				else
				{
					CodeMove(RegIndex, RegWork);
					CodeOperator(Operator.Add, TypeClass.DInt, RegWork, ARegBase, ref RegWork);
				}
				ARegBase = RegWork;
			}

			CodeLoadOrStore(tc, ARegBase, nOffset, RegDest, true);
			if(iTypeSize == 8)
				CodeLoadOrStore(tc, ARegBase, nOffset + 4, RegDest.PartnerReg, true);

			if(RegWork != null)
				FreeTemporaryRegister(RegWork, bPushed);
		}

		/// <summary>
		/// Maps scales 2, 4 and 8 to in-place shifts of RegIndex by 1, 2 and 3; other scales return
		/// false. For an address-register index CodeShiftImmediate accepts only shifts of 1 and 2,
		/// so scale 8 then returns false.
		/// </summary>
		private bool ShiftIndexRegisterByScale(IRegister RegIndex, int nScale)
		{
			int nShift = 0;
			switch(nScale)
			{
				case 2: nShift = 1; break;
				case 4: nShift = 2; break;
				case 8: nShift = 3; break;
				default:
					return false;
			}
			return CodeShiftImmediate(Operator.ShiftLeft, RegIndex, nShift, RegIndex, true);
		}

		/// <summary>
		/// Before V3.5.11 this is an ordinary load. From then on, the full address goes into a
		/// temporary reference register and the value is assembled from single-byte loads, with a
		/// 64-bit value read as two 4-byte halves at offsets 0 and 4.
		/// </summary>
		public void CodeLoadMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex,
									   int nOffset, IRegister RegDest, int nScale)
		{
			if(!bVersionGreaterEqualV351100)
			{
				CodeLoad(tc, RegBase, RegIndex, nOffset, RegDest, nScale);
				return;
			}

			IRegister RegTmp = AllocateRegister(TypeClass.Reference);
			this.CodeLoadAddress(RegBase, RegIndex, nOffset, RegTmp, nScale);

			if(Adapter.IsLType(tc))
			{
				CodeLoadMisaligned32(TypeClass.DWord, RegTmp, 0, RegDest);
				CodeLoadMisaligned32(TypeClass.DWord, RegTmp, 4, RegDest.PartnerReg);
			}
			else
			{
				CodeLoadMisaligned32(tc, RegTmp, 0, RegDest);
			}

			FreeRegister(RegTmp);
		}

		/// <summary>
		/// Assembles a value of up to 4 bytes from single bytes, with the lowest address as the
		/// lowest byte: each further byte is shifted left by 8 times its position and ORed in. For
		/// signed types the last byte is loaded as SInt, so its sign fills the upper bits. Example:
		/// Int bytes 0x34, 0xF2 give 0x34, then 0xFFFFFFF2 &lt;&lt; 8 = 0xFFFFF200, ORed to
		/// 0xFFFFF234, which is -3532.
		/// </summary>
		private void CodeLoadMisaligned32(TypeClass tc, IRegister RegBase, int nOffset,
										  IRegister RegDest)
		{
			Assert(RegBase != RegDest, "Invalid misaligned load");
			Assert(RegDest.Type == RegisterType.Data, "Invalid register type");
			Assert(RegBase.Type == RegisterType.Address, "Invalid register type");

			bool bSigned = Adapter.IsSigned(tc);
			int nSize = Adapter.GetTypeSize(tc);
			Assert(nSize > 0 && nSize <= 4, "Invalid misaligned load");

			IRegister RegTmp = AllocateRegister(TypeClass.DWord);
			CodeLoad(TypeClass.Byte, RegBase, null, nOffset, RegDest, -1);

			for (int i = 1; i < nSize; i++)
			{
				nOffset++;
				TypeClass tcLoad = TypeClass.Byte;
				if (bSigned && i == nSize - 1)
					tcLoad = TypeClass.SInt;

				CodeLoad(tcLoad, RegBase, null, nOffset, RegTmp, -1);
				if (!CodeOperatorConst(Operator.ShiftLeft, TypeClass.DWord, RegTmp, i * 8, ref RegTmp, false))
					Assert(false, "Invalid operator");
				CodeOperator(Operator.Or, TypeClass.DWord, RegTmp, RegDest, ref RegDest);
			}

			FreeRegister(RegTmp);
		}

		/// <summary>
		/// Mirror of CodeLoad for stores. It scales the index in place the same way, handles large
		/// offsets through a temporary address register and splits 8-byte values into two words.
		/// </summary>
		public void CodeStore(TypeClass tc, IRegister ARegBase, IRegister RegIndex, int nOffset,
							  IRegister RegSrc, int nScale)
		{
			Assert(IsAddressRegister(ARegBase), "base must be an address register (CodeStore)");

			IRegister RegWork = null;
			bool bPushed = false;

			int iTypeSize = Adapter.GetTypeSize(tc);
			if(nScale > 1)
			{
				if(!(ShiftIndexRegisterByScale(RegIndex, nScale)))
				{
					Assert(false, "index register is missed by this addressing mode or unknown scale is used (CodeStore)");
				}
			}

			bool bFitsInImmediate = (iTypeSize < 8) ? FitsInImmediateForCodeLoadOrStore(tc, nOffset) : FitsInImmediateForCodeLoadOrStore(tc, nOffset + 4);
			if(RegIndex != null || (!bFitsInImmediate))
			{
				RegWork = AllocateTemporaryRegister(RegisterType.Address, out bPushed, RegIndex, ARegBase, RegSrc);
				if(!bFitsInImmediate)
				{
					if(RegIndex != null)
					{
						IRegister RegOffset = AllocateRegister(TypeClass.DInt);
						CodeLoadConstant((uint)nOffset, RegOffset, false, -1);
						CodeOperator(Operator.Add, TypeClass.DInt, RegIndex, RegOffset, ref RegIndex);
						FreeRegister(RegOffset);
						CodeMove(RegIndex, RegWork);
					}
					else
					{
						CodeLoadConstant((uint)nOffset, RegWork, false, -1);
					}
					nOffset = 0;
					CodeOperator(Operator.Add, TypeClass.DInt, RegWork, ARegBase, ref RegWork);
				}
				else
				{
					CodeMove(RegIndex, RegWork);
					CodeOperator(Operator.Add, TypeClass.DInt, RegWork, ARegBase, ref RegWork);
				}
				ARegBase = RegWork;
			}

			CodeLoadOrStore(tc, ARegBase, nOffset, RegSrc, false);
			if(iTypeSize == 8)
				CodeLoadOrStore(tc, ARegBase, nOffset + 4, RegSrc.PartnerReg, false);

			if(RegWork != null)
				FreeTemporaryRegister(RegWork, bPushed);
		}

		/// <summary>
		/// Mirror of CodeLoadMisaligned: an ordinary store before V3.5.11, otherwise byte-wise
		/// stores through a temporary address register.
		/// </summary>
		public void CodeStoreMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex,
										int nOffset, IRegister RegSrc, int nScale)
		{
			if(!bVersionGreaterEqualV351100)
			{
				CodeStore(tc, RegBase, RegIndex, nOffset, RegSrc, nScale);
				return;
			}

			IRegister RegTmp = AllocateRegister(TypeClass.Reference);
			CodeLoadAddress(RegBase, RegIndex, nOffset, RegTmp, nScale);

			if(Adapter.IsLType(tc))
			{
				CodeStoreMisaligned32(TypeClass.DWord, RegTmp, 0, RegSrc);
				CodeStoreMisaligned32(TypeClass.DWord, RegTmp, 4, RegSrc.PartnerReg);
			}
			else
			{
				CodeStoreMisaligned32(tc, RegTmp, 0, RegSrc);
			}

			FreeRegister(RegTmp);
		}

		/// <summary>
		/// Writes the low nSize bytes of RegSrc one at a time, lowest byte to the lowest address. A
		/// copy is shifted right by 8 between stores, so RegSrc itself is unchanged. Example: a
		/// DWord 0x11223344 writes 0x44, 0x33, 0x22, 0x11 at offsets 0 to 3.
		/// </summary>
		private void CodeStoreMisaligned32(TypeClass tc, IRegister RegBase, int nOffset,
										   IRegister RegSrc)
		{
			Assert(RegBase != RegSrc, "Invalid misaligned store");
			Assert(RegSrc.Type == RegisterType.Data, "Invalid register type");
			Assert(RegBase.Type == RegisterType.Address, "Invalid register type");

			int nSize = Adapter.GetTypeSize(tc);
			Assert(nSize > 0 && nSize <= 4, "Invalid misaligned load");

			IRegister RegTmp = AllocateRegister(TypeClass.DWord);
			IRegister RegSrcPartner = RegSrc.PartnerReg;
			// The partner is detached for the copy because CodeMove also moves a source's partner
			// and asserts that the destination has one, and the single temporary register has
			// none.
			RegSrc.PartnerReg = null;
			CodeMove(RegSrc, RegTmp);
			RegSrc.PartnerReg = RegSrcPartner;
			CodeStore(TypeClass.Byte, RegBase, null, nOffset, RegTmp, -1);

			for (int i = 1; i < nSize; i++)
			{
				nOffset++;
				if(!CodeOperatorConst(Operator.ShiftRight, TypeClass.DWord, RegTmp, 8, ref RegTmp, false))
					Assert(false, "Invalid operator");
				CodeStore(TypeClass.Byte, RegBase, null, nOffset, RegTmp, -1);
			}

			FreeRegister(RegTmp);
		}

		/// <summary>
		/// Computes ARegBase + RegIndex * nScale + nOffset into ARegDest. With no index and a zero
		/// offset it is a plain move, or nothing when the registers match. The index is scaled in
		/// place, copied to a temporary address register and added. The offset is added with the
		/// 7-bit signed add-immediate when possible, otherwise through a constant in a temporary
		/// register. Example: offset 40 fits the -64 to 63 range; offset 100 takes the separate
		/// path.
		/// </summary>
		public void CodeLoadAddress(IRegister ARegBase, IRegister RegIndex,
									int nOffset, IRegister ARegDest, int nScale)
		{
			Assert(IsAddressRegister(ARegBase), "base must be an address register (CodeLoadAddress)");
			Assert(IsAddressRegister(ARegDest), "destination must be an address register (CodeLoadAddress)");

			if(RegIndex == null && nOffset == 0)
			{
				if(ARegBase != ARegDest)
					CodeMove(ARegBase, ARegDest);
				return;
			}
			if(RegIndex != null)
			{
				if(nScale > 1)
				{
					if(!(ShiftIndexRegisterByScale(RegIndex, nScale)))
					{
						Assert(false, "index register is missed by this addressing mode or unknown scale is used (CodeLoadAddress)");
					}
				}
				bool bPushed = false;
				IRegister WorkReg = AllocateTemporaryRegister(RegisterType.Address, out bPushed, ARegBase, RegIndex, ARegDest);
				CodeMove(RegIndex, WorkReg);
				CodeOperator(Operator.Add, TypeClass.DWord, ARegBase, WorkReg, ref ARegDest);
				FreeTemporaryRegister(WorkReg, bPushed);
				ARegBase = ARegDest;
			}

			if(nOffset != 0 || ARegBase != ARegDest)
			{
				bool bDoSeperate = false;

				if (bVersionGreaterEqualV3200)
				{
					bDoSeperate = !CodeAddImmediate(ARegBase, nOffset, ARegDest);
				}
				else
				{
					// Before V3.2 the offset is cast to short first, which keeps only its low 16
					// bits; 0x10004, for instance, becomes 4.
					bDoSeperate = !CodeAddImmediate(ARegBase, (short)nOffset, ARegDest);
				}

				if (bDoSeperate)
				{
					bool bPushed = false;
					IRegister WorkReg = AllocateTemporaryRegister(RegisterType.Address, out bPushed, ARegBase, RegIndex, ARegDest);
					CodeLoadConstant((uint)nOffset, WorkReg, false, -1);
					CodeOperator(Operator.Add, TypeClass.DInt, ARegBase, WorkReg, ref ARegDest);
					FreeTemporaryRegister(WorkReg, bPushed);
				}
			}
		}

		/// <summary>
		/// Emits a two-operand operation into RegDest. The method may replace RegDest through ref,
		/// so callers must use the returned register and treat the old one as freed. Reals, and for
		/// most operators 64-bit types, are reported as unsupported, but emission still continues.
		/// From V3.5.2, operands of the wrong register kind are moved into temporary data
		/// registers; older versions record a pointer/data mismatch error and return.
		/// </summary>
		public void CodeOperator(Operator op, TypeClass tc,
								 IRegister RegOpA, IRegister RegOpB, ref IRegister RegDest)
		{
			if (op != Operator.Sel)
			{
				// Operators between And and Less, or between Less2 and Neq2, reject only reals;
				// all others reject both reals and 64-bit types.
				if (op >= Operator.And && op <= Operator.Less || op >= Operator.Less2 && op <= Operator.Neq2)
				{
					if (this.Adapter.IsReal(tc))
						Adapter.AddError(UserErrorMessages.LoadString("OpNotSupportedForReals", new object[]
						{
							this.Adapter.GetOperatorText(op)
						}));
				}
				else
				{
					if (this.Adapter.IsReal(tc) || this.Adapter.IsLType(tc))
						Adapter.AddError(UserErrorMessages.LoadString("OpNotSupportedForRealsAndLongs", new object[]
						{
							this.Adapter.GetOperatorText(op)
						}));
				}
			}
			
			uint uiInstruction = 0;
			IRegister RegSaveDest = null;

			if(RegDest != null && TypeNeedsAddressRegister(tc) && !IsAddressRegister(RegDest)
				&& !IsComparison(op))
			{
				if(bVersionGreaterEqualV3211)
				{
					RegSaveDest = RegDest;
					RegDest = AllocateRegister(TypeClass.Reference);
				}
				else
				{
					if(IsAddressRegister(RegOpA))
						RegDest = RegOpA;
					else if(IsAddressRegister(RegOpB))
						RegDest = RegOpB;
				}
			}

			switch(op)
			{
				// All-data and all-address operands each have a single-word form. Mixed kinds go
				// through R_A0 and R_A1 with a fixed instruction sequence. A data destination
				// receives the result directly; an address destination gets it moved from R_A0.
				case Operator.Add:
				case Operator.Add2:
					if(IsDataRegister(RegOpA) && IsDataRegister(RegOpB) && IsDataRegister(RegDest))
					{
						uiInstruction = 0x5000;
					}
					else if(IsAddressRegister(RegOpA) && IsAddressRegister(RegOpB) && IsAddressRegister(RegDest))
					{
						uiInstruction = 0x5a00;
					}
					else
					{
						AppendInstruction(0xc4088000);
						CodeMove(RegOpA, R_A0);
						CodeMove(RegOpB, R_A1);
						if(IsDataRegister(RegDest))
						{
							uiInstruction = 0xc40b0000;
							Set_rd(ref uiInstruction, RegDest);
							AppendInstruction(uiInstruction);
						}
						else
						{
							AppendInstruction(0xc40b8000);
							CodeMove(R_A0, RegDest);
						}
						break;
					}
					Set_ra(ref uiInstruction, RegOpA);
					Set_rb(ref uiInstruction, RegOpB);
					Set_rc(ref uiInstruction, RegDest);
					AppendInstruction(uiInstruction);
					break;
				// Only all-data operands have the single-word form. From V3.4, subtracting two
				// address registers into an address register frees the destination and returns the
				// difference in a new DInt data register.
				case Operator.Sub:
				case Operator.Sub2:
					if(IsDataRegister(RegOpA) && IsDataRegister(RegOpB) && IsDataRegister(RegDest))
					{
						uiInstruction = 0x5200;
						Set_ra(ref uiInstruction, RegOpA);
						Set_rb(ref uiInstruction, RegOpB);
						Set_rc(ref uiInstruction, RegDest);
						AppendInstruction(uiInstruction);
					}
					else
					{
						AppendInstruction(0xc4088000);
						CodeMove(RegOpA, R_A0);
						CodeMove(RegOpB, R_A1);
						AppendInstruction(0xc40bc000);
						if (bVersionGreaterEqualV3400)
						{
							if (IsAddressRegister(RegOpA) && IsAddressRegister(RegOpB) && IsAddressRegister(RegDest))
							{
								FreeRegister(RegDest);
								RegDest = AllocateRegister(TypeClass.DInt);
							}
						}
						CodeMove(R_A0, RegDest);
					}
					break;
				// The multiply instruction overwrites one of its operands, so the operand that
				// equals the destination is encoded first; multiplication commutes, so the swap
				// does not change the result. If neither operand equals the destination, operand A
				// is copied into it first.
				case Operator.Mul:
				case Operator.Mul2:
					IRegister MulOpA = RegOpA;
					IRegister MulOpB = RegOpB;
					IRegister MulDest = RegDest;
					
					if(!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
					{
						if(bVersionGreaterEqualV3520)
							ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref MulOpA, ref MulOpB, ref MulDest);
						else
						{
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp",
																		  new object[]{Adapter.GetOperatorText(op)}));										
							if(RegSaveDest != null)
								FreeRegister(RegSaveDest);
							return;
						}
					}
					
					uiInstruction = 0x40c0;
					if(MulDest == MulOpA)
					{
						Set_ra(ref uiInstruction, MulOpA);
						Set_rb(ref uiInstruction, MulOpB);
					}
					else if(MulDest == MulOpB)
					{
						Set_ra(ref uiInstruction, MulOpB);
						Set_rb(ref uiInstruction, MulOpA);
					}
					else
					{
						CodeMove(MulOpA, MulDest);
						Set_ra(ref uiInstruction, MulDest);
						Set_rb(ref uiInstruction, MulOpB);
					}
					AppendInstruction(uiInstruction);					
					CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, MulOpA, MulOpB, MulDest, MOVE_TO_ORGDEST);
					break;
				// For 64-bit types the operation is repeated on the partner registers, since these
				// operations act bit by bit with no carry between halves.
				case Operator.And:
				case Operator.And2:
				case Operator.Or:
				case Operator.Or2:
				case Operator.Xor:
				case Operator.Xor2:
					CodeBoolOpRegister(op, RegOpA, RegOpB, RegDest, true);
					if (Adapter.IsLType(tc))
					{
						CodeBoolOpRegister(op, RegOpA.PartnerReg, RegOpB.PartnerReg, RegDest.PartnerReg, true);
					}
					break;
				case Operator.Eq:
				case Operator.Neq:
				case Operator.GreaterEq:
				case Operator.Greater:
				case Operator.LessEq:
				case Operator.Less:
				case Operator.Eq2:
				case Operator.Neq2:
				case Operator.GreaterEq2:
				case Operator.Greater2:
				case Operator.LessEq2:
				case Operator.Less2:
					// The flag can only be moved into a data register. An address destination is
					// therefore replaced by a new DInt register and freed, and the caller receives
					// the new one through ref. Strings and 64-bit values are compared by front-end
					// routines.
					IRegister RegCompDest = RegDest;
					bool bPushCompDest = false;
					if (IsAddressRegister(RegDest))
					{
						RegCompDest = AllocateRegister(TypeClass.DInt);
						bPushCompDest = true;
					}
					if (Adapter.IsString(tc))
						FrontEnd.CodeStringCompare(op, tc, RegOpA, RegOpB, ref RegCompDest);
					else if (Adapter.IsLType(tc))
						FrontEnd.CodeLIntegerCompare(op, tc, RegOpA, RegOpB, ref RegCompDest);
					else
						CodeSetOnConditionRegister(op, tc, RegOpA, RegOpB, RegCompDest);
					if (bPushCompDest)
						FreeRegister(RegDest);
					if (RegDest != RegCompDest)
						RegDest = RegCompDest;
					break;
				// Bool and Bit are inverted as value < 1, giving 1 for 0 and 0 for 1. Other types
				// get a bitwise complement that is cut back to the type's width; for example, Byte
				// 0x0F complements to 0xFFFFFFF0 and is reduced to 0xF0. For 64-bit types the
				// partner is complemented as well.
				case Operator.Not:
					if (tc == TypeClass.Bool || tc == TypeClass.Bit)
						CodeSetOnConditionImmediate(Operator.Less, tc, RegOpA, 0x1, ref RegDest);
					else {
						CodeBoolOpRegister(op, RegOpA, null, RegDest, false);

						if (!this.Adapter.IsLType(tc))
							CodeExtractType(RegDest, tc, Adapter.IsSigned(tc));
						else
							CodeBoolOpRegister(op, RegOpA.PartnerReg, null, RegDest.PartnerReg, false);
					}
					break;
				// Treats RegOpA as the address of a memory block. The 16-bit words at offsets 6
				// (high) and 2 (low) are joined into one 32-bit value, RegOpB is added, and the
				// halves are written back. Example: 0x0001FFFF plus 1 stores 0x0000 at offset 2
				// and 0x0002 at offset 6. RegDest is not written.
				case Operator.CastOperator:
					IRegister RegDeblocked = RegOpA;

					if(!IsAddressRegister(RegOpA))
					{
						RegDeblocked = AllocateRegister(TypeClass.Reference);
						CodeMove(RegOpA, RegDeblocked);
					}
					IRegister Reg = AllocateRegister(TypeClass.DInt);
					CodeLoad(TypeClass.Word, RegDeblocked, null, 6, Reg, -1);
					CodeShiftImmediate(Operator.ShiftLeft, Reg, 16, Reg, true);
					IRegister RegTmp = AllocateRegister(TypeClass.DInt);
					CodeLoad(TypeClass.Word, RegDeblocked, null, 2, RegTmp, -1);
					CodeOperator(Operator.Or, TypeClass.DWord, Reg, RegTmp, ref Reg);
					FreeRegister(RegTmp);
					CodeOperator(Operator.Add, TypeClass.DInt, RegOpB, Reg, ref Reg);
					CodeStore(TypeClass.Word, RegDeblocked, null, 2, Reg, -1);
					CodeShiftImmediate(Operator.ShiftRight, Reg, 16, Reg, true);
					CodeStore(TypeClass.Word, RegDeblocked, null, 6, Reg, -1);
					FreeRegister(Reg);
					if(!IsAddressRegister(RegOpA))
						FreeRegister(RegDeblocked);
					break;
				// Left shifts are always logical; right shifts are arithmetic only for signed
				// types.
				case Operator.ShiftLeft:
					CodeShiftRegister(op, RegOpA, RegOpB, RegDest, true);
					break;
				case Operator.ShiftRight:
					CodeShiftRegister(op, RegOpA, RegOpB, RegDest, !Adapter.IsSigned(tc));
					break;
				// RegOpA must also be the destination. Strings, 64-bit types and unsigned 4-byte
				// types go to the front end's CodeMinMax, and the method returns at once after
				// releasing any saved destination. The inline instruction handles all remaining
				// types.
				case Operator.Min:
					Assert(RegOpA == RegDest, "destination must be the first operand in operator 'MIN' (CodeOperator)");
					if(this.Adapter.IsString(tc) || this.Adapter.IsLType(tc) || (this.Adapter.GetTypeSize(tc) == 4 && !this.Adapter.IsSigned(tc)))
					{
						FrontEnd.CodeMinMax(op, tc, RegOpA, RegOpB);
						if(RegSaveDest != null)
							FreeRegister(RegSaveDest);
						return;
					}
					IRegister MinOpA = RegOpA;
					IRegister MinOpB = RegOpB;
					IRegister MinDest = RegDest;
					
					if(!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
					{
						if(bVersionGreaterEqualV3520)
							ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref MinOpA, ref MinOpB, ref MinDest);
						else
						{
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp",
																		  new object[]{Adapter.GetOperatorText(op)}));										
							if(RegSaveDest != null)
								FreeRegister(RegSaveDest);
							return;
						}
					}
					
					uiInstruction = 0xc4074000;
					Set_ra(ref uiInstruction, MinOpA);
					Set_rb(ref uiInstruction, MinOpB);
					Set_rd(ref uiInstruction, MinDest);
					AppendInstruction(uiInstruction);
					CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, MinOpA, MinOpB, MinDest, MOVE_TO_ORGDEST);
					break;
				case Operator.Max:
					Assert(RegOpA == RegDest, "destination must be the first operand in operator 'MAX' (CodeOperator)");
					if(this.Adapter.IsString(tc) || this.Adapter.IsLType(tc) || (this.Adapter.GetTypeSize(tc) == 4 && !this.Adapter.IsSigned(tc)))
					{
						FrontEnd.CodeMinMax(op, tc, RegOpA, RegOpB);
						if(RegSaveDest != null)
							FreeRegister(RegSaveDest);
						return;
					}
					IRegister MaxOpA = RegOpA;
					IRegister MaxOpB = RegOpB;
					IRegister MaxDest = RegDest;
					
					if(!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
					{
						if(bVersionGreaterEqualV3520)
							ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref MaxOpA, ref MaxOpB, ref MaxDest);
						else
						{
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp",
																		  new object[]{Adapter.GetOperatorText(op)}));										
							if(RegSaveDest != null)
								FreeRegister(RegSaveDest);
							return;
						}
					}
					
					uiInstruction = 0xc4070000;
					Set_ra(ref uiInstruction, MaxOpA);
					Set_rb(ref uiInstruction, MaxOpB);
					Set_rd(ref uiInstruction, MaxDest);
					AppendInstruction(uiInstruction);
					CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, MaxOpA, MaxOpB, MaxDest, MOVE_TO_ORGDEST);
					break;
				// Uses only operand A. From V3.5.2 address registers are copied into data
				// registers, and the result is moved back.
				case Operator.Abs:
					IRegister AbsDest = RegDest;
					IRegister AbsOpA = RegOpA;
					if(!IsDataRegister(RegOpA) || !IsDataRegister(RegDest))
					{
						if(bVersionGreaterEqualV3520)
							Change1stOperandAndDestToDRegs(RegOpA, RegDest, ref AbsOpA, ref AbsDest);
						else
						{
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp",
																		  new object[]{Adapter.GetOperatorText(op)}));										
							if(RegSaveDest != null)
								FreeRegister(RegSaveDest);
							return;
						}
					}

					uiInstruction = 0xc4078000;
					Set_rb(ref uiInstruction, AbsOpA);
					Set_rd(ref uiInstruction, AbsDest);
					AppendInstruction(uiInstruction);
					CleanUp1stDRegOperandAndDest(RegOpA, RegDest, AbsOpA, AbsDest, MOVE_TO_ORGDEST);
					break;
				// RegOpA and RegDest must have the same number. The value is rotated one bit per
				// loop pass while RegOpB is counted down until it is no longer greater than 0, so
				// RegOpB is consumed and a count of 0 or less leaves the value unchanged. Bits
				// above the type width are cleared only after the loop. Example: ROL of Byte 0x81
				// by 1 leaves 0x103 in the register, which is reduced to 0x03.
				case Operator.RotateLeft:
				case Operator.RotateRight:
					Assert(RegOpA.Num == RegDest.Num, "destination must be the first operand in operator 'ROL/ROR' (CodeOperator)");

					string stRotLoop = Adapter.MakeUniqueLabel("__ROL_START");
					string stRotEnd = Adapter.MakeUniqueLabel("__ROL_END");
					
					this.DefineLabel(stRotLoop);

					IRegister RegCondition = AllocateRegister(tc);

					CodeSetOnConditionImmediate(Operator.LessEq, TypeClass.DInt, RegOpB, 0, ref RegCondition);
					CodeJump(RegCondition, stRotEnd, false);

					this.FreeRegister(RegCondition);

					if(op == Operator.RotateLeft)
						CodeRotateWithShifts(RegOpA, tc, true);
					else
						CodeRotateWithShifts(RegOpA, tc, false);

					this.CodeAddImmediate(RegOpB, -1, RegOpB);
					this.CodeJump(stRotLoop);

					DefineLabel(stRotEnd);

					CodeExtractType(RegOpA, tc, Adapter.IsSigned(tc));

					break;
				case Operator.Sel:
					FrontEnd.CodeSel(tc, RegOpA, RegOpB, RegDest);
					break;
				// Works on an address register; from V3.5.2 a data operand is first copied into a
				// new reference register. The result is read from the condition flag into a data
				// register, and an address destination is replaced by a new Bool register through
				// ref.
				case Operator.GetPointerFromADIMap:
					IRegister RegOpAWork = RegOpA;
					IRegister RegDestWork = RegDest;
					if(!IsAddressRegister(RegOpA))
					{
						if(bVersionGreaterEqualV3520)
						{
							RegOpAWork = AllocateRegister(TypeClass.Reference);
							CodeMove(RegOpA, RegOpAWork);
						}
						else
						{
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp",
																		  new object[]{Adapter.GetOperatorText(op)}));										
							if(RegSaveDest != null)
								FreeRegister(RegSaveDest);
							return;
						}
					}
					uiInstruction = 0x00b0;
					Set_ra(ref uiInstruction, RegOpAWork);
					AppendInstruction(uiInstruction);
					if(IsAddressRegister(RegDest))
					{
						RegDestWork = AllocateRegister(TypeClass.Bool);
					}
					CodeMoveCC2Register(RegDestWork, false);
					if(RegDest != RegDestWork)
					{
						FreeRegister(RegDest);
						RegDest = RegDestWork;
					}
					if(RegOpA != RegOpAWork)
						FreeRegister(RegOpAWork);
					break;
				default:
					Adapter.AddError(UserErrorMessages.LoadString("OpNotSupported", new object[]{Adapter.GetOperatorText(op)}));
					break;
			}
			if(RegSaveDest != null)
				FreeRegister(RegSaveDest);
		}

		/// <summary>
		/// Emits an operation with a constant second operand when a short form exists, and returns
		/// true. False means nothing suitable was emitted, and the caller must load the constant
		/// and use CodeOperator. A constant first operand is accepted only for commutative
		/// operators, and non-scalar, real and 64-bit types always return false. Add and Sub use
		/// the 7-bit add-immediate (-64 to 63, with Sub negated), shifts use the 5-bit count, and
		/// comparisons use the 3-bit compare.
		/// </summary>
		public bool CodeOperatorConst(Operator op, TypeClass tc,
									  IRegister RegOpA, long l, ref IRegister RegDest, bool bOp1IsConst)
		{
			Int64Union union = new Int64Union();
			union.m_long = l;
			if(bOp1IsConst && !Adapter.IsCommutative(op))
				return		false;

			if(!Adapter.IsScalar(tc) || Adapter.IsReal(tc))
			{
				return false;
			}
			if(Adapter.IsLType(tc))
			{
				return false;
			}
			
			long lConst = union.m_long;

			switch(op)
			{
				case Operator.Add:
				case Operator.Add2:
					return this.CodeAddImmediate(RegOpA, lConst, RegDest);
				case Operator.Sub:
				case Operator.Sub2:
					return this.CodeAddImmediate(RegOpA, lConst * -1, RegDest);
				case Operator.ShiftLeft:
					return this.CodeShiftImmediate(op, RegOpA, lConst, RegDest, true);
				case Operator.ShiftRight:
					return this.CodeShiftImmediate(op, RegOpA, lConst, RegDest, !Adapter.IsSigned(tc));
				case Operator.Eq:
				case Operator.Neq:
				case Operator.GreaterEq:
				case Operator.Greater:
				case Operator.LessEq:
				case Operator.Less:
				case Operator.Eq2:
				case Operator.Neq2:
				case Operator.GreaterEq2:
				case Operator.Greater2:
				case Operator.LessEq2:
				case Operator.Less2:
					// An address destination is replaced by a new Bool data register, because the
					// flag can only go into a data register. On failure the new register is freed
					// and the caller's destination is kept.
					IRegister Comp = null;
					bool bPushCompDest = false;
					if(IsAddressRegister(RegDest))
					{
						Comp = AllocateRegister(TypeClass.Bool);
						bPushCompDest = true;
					}
					else
						Comp = RegDest;
					bool bRetVal = this.CodeSetOnConditionImmediate(op, tc, RegOpA, lConst, ref Comp);
					if(bRetVal)
					{
						if(bPushCompDest)
						{
							FreeRegister(RegDest);
						}
						if(RegDest != Comp)
							RegDest = Comp;

						return bRetVal;
					}
					if(bPushCompDest)
						FreeRegister(Comp);
					return bRetVal;
				// Division of an unsigned value by a positive power of two becomes a right shift
				// from V3.5.3. For example, dividing by 8 shifts right by 3. Negative divisors
				// return false.
				case Operator.Div:
				case Operator.Div2:
					if(this.bVersionGreaterEqualV3530)
					{
						if(lConst < 0)
						{
							return false;
						}
						// A zero divisor records an error and returns true, so the caller does not
						// emit a division as well.
						if(lConst == 0)
						{
							Adapter.AddError(UserErrorMessages.LoadString("DivisionByZero", new object[]{}));
							return true;
						}
						if(lConst == 1)
						{
							if(RegOpA != RegDest)
								CodeMove(RegOpA, RegDest);							
							return true;
						}
						// Only unsigned types take the shift path: for a signed -7, an arithmetic
						// shift right by 1 gives -4, whereas division truncates to -3. The result
						// register is handed back through ref rather than copied into the original
						// destination.
						long lShift = 0;
						if(!Adapter.IsSigned(tc) && IsResolvableByShift(lConst, ref lShift))
						{
							IRegister RegDestWork = RegDest;
							IRegister RegOpAWork = RegOpA;
							Change1stOperandAndDestToDRegs(RegOpA, RegDest, ref RegOpAWork, ref RegDestWork);
							if(!CodeShiftImmediate(Operator.ShiftRight, RegOpAWork, lShift, RegDestWork, !Adapter.IsSigned(tc)))
							{
								CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegOpAWork, RegDestWork, NO_MOVE);
								return false;
							}
							CleanUp1stDRegOperandAndChangeToNewDest(RegOpA, ref RegDest, RegOpAWork, RegDestWork);
							return true;
						}
					}
					return false;
				case Operator.Mul:
				case Operator.Mul2:
					if(this.bVersionGreaterEqualV3530)
					{
						// Multiplying by 0 loads 0 and by 1 copies; a power of two becomes a left
						// shift, so 8 shifts by 3. Other constants return false.
						if(lConst == 0)
						{
							CodeMoveImmediate(0, RegDest, false);
							return true;
						}
						if(lConst == 1)
						{
							if(RegOpA != RegDest)
								CodeMove(RegOpA, RegDest);
							return true;
						}
						long lShift = 0;
						if(IsResolvableByShift(lConst, ref lShift))
						{
							IRegister RegDestWork = RegDest;
							IRegister RegOpAWork = RegOpA;
							Change1stOperandAndDestToDRegs(RegOpA, RegDest, ref RegOpAWork, ref RegDestWork);
							if(!CodeShiftImmediate(Operator.ShiftLeft, RegOpAWork, lShift, RegDestWork, true))
							{
								CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegOpAWork, RegDestWork, NO_MOVE);
								return false;
							}
							CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegOpAWork, RegDestWork, MOVE_TO_ORGDEST);
							return true;
						}
					}
					return false;
				default:
                    return false;
			}
		}
		public void CodeNop()
		{
			AppendInstruction(Blackfin.BLACKFIN_NOP);
		}
		/// <summary>
		/// A negative size still appends one NOP; otherwise one NOP is appended per 2 bytes, so 6
		/// bytes give 3. Odd sizes trip the debug assertion.
		/// </summary>
		public void CodeNops(int nSizeBytes)
		{
			if(nSizeBytes < 0)
			{
				AppendInstruction(Blackfin.BLACKFIN_NOP);
				return;
			}
			Debug.Assert((nSizeBytes % 2) == 0);
			int nIter = nSizeBytes / 2;
			for (int i = 0; i < nIter; i++)
				AppendInstruction(Blackfin.BLACKFIN_NOP);
		}
		/// <summary>
		/// Converts RegSrc in place and returns the register holding the result, which is RegSrc;
		/// for 64-bit targets a new partner register holds the high word. Implicit conversions emit
		/// code only in the 64-bit cases. Real and string types only trigger assertions here, since
		/// NeedsExternalFunctionCall names helpers for them.
		/// </summary>
		public IRegister CodeConvert(IRegister RegSrc,
									 TypeClass tcFrom, TypeClass tcTo,
									 bool bImplicit)
		{
			// From V3.5.8 only String to String and WString to WString return at once. Other equal
			// classes continue, so an explicit Int to Int conversion re-truncates the register to
			// 16 bits.
			if (this.bVersionGreaterEqualV35800)
			{
				if (   (tcFrom == TypeClass.String && tcTo == TypeClass.String)
					|| (tcFrom == TypeClass.WString && tcTo == TypeClass.WString)
				)
					return RegSrc;
			}
			else if (tcFrom == tcTo)
				return RegSrc;
		
			// Bool and Bit share a representation, as do any two 64-bit classes here, so no code
			// is needed.
			if(tcFrom == TypeClass.Bool && tcTo == TypeClass.Bit)
				return RegSrc;
			if(tcFrom == TypeClass.Bit && tcTo == TypeClass.Bool)
				return RegSrc;

			if(this.Adapter.IsLType(tcFrom) && this.Adapter.IsLType(tcTo))
				return RegSrc;

			Assert(!Adapter.IsReal(tcFrom) && !Adapter.IsReal(tcTo), "real conversion type is not supported (CodeConvert)");
			Assert(Adapter.IsScalar(tcFrom) && Adapter.IsScalar(tcTo), "only scalar conversion types are supported (CodeConvert)");
			Assert(!Adapter.IsString(tcFrom) && !Adapter.IsString(tcTo), "string conversion type is not supported (CodeConvert)");

			if(this.Adapter.IsLType(tcTo))
			{
				// From V3.5.8, an explicit conversion from a type narrower than 4 bytes first
				// reduces the register to the source width, so the high word is computed from a
				// clean value.
				if(bVersionGreaterEqualV35800 && !bImplicit && this.Adapter.GetTypeSize(tcFrom) < 4)
				{
					if(Adapter.IsSigned(tcFrom))
						CodeConvert(RegSrc, TypeClass.DInt, tcFrom, false);
					else
						CodeConvert(RegSrc, TypeClass.DWord, tcFrom, false);
				}

				// From V3.5.8, the high word for a signed source is a copy shifted right
				// arithmetically by 31: all ones for negative values, zero otherwise. Example: -5
				// gives a high word of 0xFFFFFFFF. Older versions leave this to the runtime helper
				// and only assert.
				if(Adapter.IsSigned(tcFrom))
				{
					if(bVersionGreaterEqualV35800)
					{
						IRegister RegDest = AllocateRegister(TypeClass.DWord);
						CodeMove(RegSrc, RegDest);
						if(!CodeOperatorConst(Operator.ShiftRight, TypeClass.DInt,
											  RegDest, 31, ref RegDest, false))
										Assert(false, "Invalid operator usage");

						RegSrc.PartnerReg = RegDest;
						return RegSrc;
					}
					else
					{
						Assert(false, "conversion must be done externally (CodeConvert)");
						return RegSrc;
					}						
				}

				// Unsigned sources get a zeroed high word.
				IRegister RegDest2 = AllocateRegister(TypeClass.DWord);
				RegSrc.PartnerReg = RegDest2;
				CodeMoveImmediate(0, RegDest2, false);
				return RegSrc;
			}

			// For a 64-bit source and a target whose class is not above Bit, the two halves are
			// ORed so any set bit counts; LWord 0x100000000 becomes 1, for instance. The low word
			// is then converted as DInt or DWord, and the partner is freed and detached.
			if(Adapter.IsLType(tcFrom))
			{
				if((int)tcTo <= (int)TypeClass.Bit)
					CodeOperator(Operator.Or, TypeClass.DWord, RegSrc,
								 RegSrc.PartnerReg, ref RegSrc);
				if(Adapter.IsSigned(tcFrom))
					CodeConvert(RegSrc, TypeClass.DInt, tcTo, bImplicit);
				else
					CodeConvert(RegSrc, TypeClass.DWord, tcTo, bImplicit);

				FreeRegister(RegSrc.PartnerReg);
				RegSrc.PartnerReg = null;
				return RegSrc;
			}

			// Implicit conversions between types of 32 bits or fewer need no code.
			if(bImplicit)
				return RegSrc;

			switch(tcTo)
			{
				// Conversion to Bool or Bit turns any non-zero value into 1 in the same register.
				case TypeClass.Bool:
				case TypeClass.Bit:
					switch(tcFrom)
					{
						case TypeClass.Byte:
						case TypeClass.Word:
						case TypeClass.DWord:
						case TypeClass.SInt:
						case TypeClass.Int:
						case TypeClass.DInt:
						case TypeClass.USInt:
						case TypeClass.UInt:
						case TypeClass.UDInt:
						case TypeClass.Time:
						case TypeClass.Date:
						case TypeClass.DateAndTime:
						case TypeClass.TimeOfDay:
						case TypeClass.Pointer:
						case TypeClass.Enum:
						{
							IRegister RegCond = RegSrc;
							CodeSetOnConditionImmediate(Operator.Neq2, tcTo, RegSrc, 0x0, ref RegCond);
							Assert(RegCond == RegSrc, "register mismatch after call (CodeConvert)");
							return RegCond;
						}
						default:
							Adapter.AddError(UserErrorMessages.LoadString("ConversionNotSupported",
																		  new object[0]));
							break;
					}
					break;
				case TypeClass.Byte:
				case TypeClass.Word:
				case TypeClass.DWord:
				case TypeClass.SInt:
				case TypeClass.Int:
				case TypeClass.DInt:
				case TypeClass.USInt:
				case TypeClass.UInt:
				case TypeClass.UDInt:
				case TypeClass.Time:
				case TypeClass.Date:
				case TypeClass.DateAndTime:
				case TypeClass.TimeOfDay:
				case TypeClass.Pointer:
				case TypeClass.Enum:
					switch(tcFrom)
					{
						// From Bool or Bit, the same != 0 test is applied, which yields 0 or 1 for
						// the integer target.
						case TypeClass.Bool:
						case TypeClass.Bit:
						{
							IRegister RegCond = RegSrc;
							CodeSetOnConditionImmediate(Operator.Neq2, tcFrom, RegSrc, 0x0, ref RegCond);
							Assert(RegCond == RegSrc, "register mismatch after call (CodeConvert)");
							return RegCond;
						}
						case TypeClass.Byte:
						case TypeClass.Word:
						case TypeClass.DWord:
						case TypeClass.SInt:
						case TypeClass.Int:
						case TypeClass.DInt:
						case TypeClass.USInt:
						case TypeClass.UInt:
						case TypeClass.UDInt:
						case TypeClass.Time:
						case TypeClass.Date:
						case TypeClass.DateAndTime:
						case TypeClass.TimeOfDay:
						case TypeClass.Pointer:
						case TypeClass.Enum:
						   {
								int iSizeFrom = Adapter.GetTypeSize(tcFrom);
								int iSizeTo = Adapter.GetTypeSize(tcTo);
								bool bSignedFrom = Adapter.IsSigned(tcFrom);
								bool bSignedTo = Adapter.IsSigned(tcTo);
								// Widening a signed source sign-extends at the source width and,
								// for an unsigned target, then truncates to the target width: SInt
								// -1 to UInt gives 0xFFFFFFFF, then 0xFFFF (65535). Widening an
								// unsigned source zero-extends at the source width. Equal sizes
								// below 4 bytes reinterpret at the target's signedness, so Int -1
								// to UInt gives 65535. Narrowing extracts the target width, and
								// equal 4-byte types need nothing.
								if(iSizeFrom < iSizeTo)
								{
									if(bSignedFrom)
									{
										CodeExtractType(RegSrc, tcFrom, true);
										if(!bSignedTo)
											CodeExtractType(RegSrc, tcTo, false);
									}
									else
										CodeExtractType(RegSrc, tcFrom, false);
								}
								else if(iSizeFrom == iSizeTo && iSizeTo != 4)
									CodeExtractType(RegSrc, tcTo, bSignedTo);
								else if(iSizeFrom > iSizeTo)
									CodeExtractType(RegSrc, tcTo, bSignedTo);
							}
							break;
						default:
							Adapter.AddError(UserErrorMessages.LoadString("ConversionNotSupported",
																		  new object[0]));
							break;
					}
					break;
				default:
					Adapter.AddError(UserErrorMessages.LoadString("ConversionNotSupported",
																  new object[0]));
					break;
			}
			return RegSrc;
		}
		/// <summary>
		/// No jump tables are built: null is returned, and CodeJumpTable emits nothing.
		/// </summary>
		public IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd)
		{
			return null;
		}

		public void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable rjt)
		{
		}

		public void CodeMove(IRegister RegSrc, IRegister RegDest)
		{
			CodeMoveRegister(RegSrc, RegDest, true);
		}

		/// <summary>
		/// The count must fit the signed 7-bit add-immediate, so 1 to 63 work; 64 and above record
		/// a Const7TooBig error.
		/// </summary>
		public void CodeIncrement(IRegister Reg, byte byCount)
		{
			Debug.Assert(Reg.PartnerReg == null);
			if(!CodeAddImmediate(Reg, byCount, Reg))
				Adapter.AddError(UserErrorMessages.LoadString("Const7TooBig",new object[]{"ADD"}));
		}

		public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count)
		{
			FrontEnd.CodeMemcopy(RegSrc, RegDest, count);
		}

		/// <summary>
		/// From V3.5.14 string copies are inlined through the front end's third interface; older
		/// versions use the front end's regular copy routine.
		/// </summary>
		public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
		{
			if(this.bVersionGreaterEqualV351400)
				(FrontEnd as IRiscFrontEnd3).CodeInlineStringCopy(RegSrc, RegDest, uiSize, tc);
			else
				FrontEnd.CodeStringCopy(RegSrc, RegDest, uiSize, tc);
		}

		public bool HasDirectAccess(TypeClass tc, Access access)
		{
			return false; //hardware doesn't support numbitaccess for pointer. Register can be used for that
		}

		/// <summary>
		/// Reads, sets or clears bit nBitNr of a register. Bits 32 to 63 address the partner
		/// register, with the number reduced by 32, and an out-of-range number or a missing partner
		/// records an error. A read shifts the bit to the top and then logically down to bit 0: for
		/// bit 5, 0x20 &lt;&lt; 26 = 0x80000000, and &gt;&gt; 31 gives 1.
		/// </summary>
		public void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access,
										  int nBitNr)
		{
			if(nBitNr >= 64 || nBitNr < 0)
			{
				Adapter.AddError(UserErrorMessages.LoadString("BitNrOutOfRange",new object[0]));
			}

			if(nBitNr > 31)
			{
				if(access == Access.Read) 
				{
					if(RegSrc.PartnerReg == null)
					{
						Adapter.AddError(UserErrorMessages.LoadString("OperationNeeds64BitInt",new object[0]));					
					}
					RegSrc = RegSrc.PartnerReg;
				}
				else 
				{
					if(RegDest.PartnerReg == null)
					{
						Adapter.AddError(UserErrorMessages.LoadString("OperationNeeds64BitInt",new object[0]));					
					}
					RegDest = RegDest.PartnerReg;
				}
				nBitNr -= 32;
			}

			if(access == Access.Read)
			{
				CodeShiftImmediate(Operator.ShiftLeft, RegSrc, 31 - nBitNr, RegDest, true);
				CodeShiftImmediate(Operator.ShiftRight, RegDest, 31, RegDest, true);
				return;
			}
			// For writes, a conditional jump on RegSrc, emitted with bJumpIfFalse set, skips the
			// update to the label. Set ORs in the mask 1 << n, and Reset ANDs with its inverse;
			// for bit 3 these are 0x8 and 0xFFFFFFF7. SetReset sets on one path and clears on the
			// other. Other access kinds return without code.
			if(access != Access.Set && access != Access.Reset && access != Access.SetReset)
				return;

			IRegister RegTmp = AllocateRegister(TypeClass.DWord);
			string stLabel = Adapter.MakeUniqueLabel("__SetResetLabel__");
			CodeJump(RegSrc, stLabel, true);
			switch(access)
			{
				case Access.Set:
					this.ms_Int64Union.m_ulong = 0;
					this.ms_Int64Union.m_uint0 = (uint)0x01 << nBitNr;
					CodeLoadConstant(this.ms_Int64Union.m_long, TypeClass.DWord, RegTmp);
					CodeBoolOpRegister(Operator.Or, RegDest, RegTmp, RegDest, true);
					DefineLabel(stLabel);
					break;
				case Access.Reset:
					this.ms_Int64Union.m_ulong = 0;
					this.ms_Int64Union.m_uint0 = ~((uint)0x01 << nBitNr);
					CodeLoadConstant(this.ms_Int64Union.m_long, TypeClass.DWord, RegTmp);
					CodeBoolOpRegister(Operator.And, RegDest, RegTmp, RegDest, true);
					DefineLabel(stLabel);
					break;
				case Access.SetReset:
					this.ms_Int64Union.m_ulong = 0;
					this.ms_Int64Union.m_uint0 = (uint)0x01 << nBitNr;
					CodeLoadConstant(this.ms_Int64Union.m_long, TypeClass.DWord, RegTmp);
					CodeBoolOpRegister(Operator.Or, RegDest, RegTmp, RegDest, true);
					string stEndLabel = Adapter.MakeUniqueLabel("__SRBackendLabel2__");
					CodeJump(stEndLabel);
					DefineLabel(stLabel);

					this.ms_Int64Union.m_ulong = 0;
					this.ms_Int64Union.m_uint0 = ~((uint)0x01 << nBitNr);
					CodeLoadConstant(this.ms_Int64Union.m_long, TypeClass.DWord, RegTmp);
					CodeBoolOpRegister(Operator.And, RegDest, RegTmp, RegDest, true);
					DefineLabel(stEndLabel);
					break;
			}
			FreeRegister(RegTmp);
		}
		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest,
										Access access, int nBitNr)
		{
			Debug.Assert(false, "use of the function 'CodeMemoryBitAccess' is obsolete");
		}		
		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest,
										Access access, int nBitNr, TypeClass tc)
		{
			Assert(false, "direct memory access is not possible (CodeMemoryBitAccess)");
		}

		/// <summary>
		/// The amount must be a multiple of 4. It is added to the stack pointer with the 7-bit
		/// add-immediate when it fits (up to 60 here), otherwise through a constant in a temporary
		/// address register; freeing 12 uses one add, freeing 200 the temporary path. Neither
		/// method updates the codegen stack counter, so callers record it.
		/// </summary>
		public void CodeFreeStack(int nStackToClear)
		{
			Assert((nStackToClear % 4) == 0, "stack is not aligned (CodeFreeStack)");

			ms_Int64Union.m_int0 = nStackToClear;
			IRegister RegOpB = StackPointer;
			if(!CodeOperatorConst(Operator.Add, TypeClass.Int, StackPointer,
								  ms_Int64Union.m_long, ref RegOpB, false))
			{
				bool bPushed = false;
				IRegister RegTmp = AllocateTemporaryRegister(RegisterType.Address, out bPushed, RegOpB);
				CodeLoadConstant(ms_Int64Union.m_long, TypeClass.DInt, RegTmp);
				CodeOperator(Operator.Add, TypeClass.DInt, StackPointer, RegTmp, ref RegOpB);
				FreeTemporaryRegister(RegTmp, bPushed);
			}
			Assert(RegOpB == StackPointer, "register mismatch after call (CodeFreeStack)");
		}
		/// <summary>
		/// Same as CodeFreeStack with the amount negated: allocating 64 still fits the
		/// add-immediate as -64, while 68 does not.
		/// </summary>
		public void CodeAllocateStack(int nStackToCreate)
		{
			Assert((nStackToCreate % 4) == 0, "stack is not aligned (CodeAllocateStack)");

			ms_Int64Union.m_int0 = -nStackToCreate;
			IRegister RegOpB = StackPointer;
			if(!CodeOperatorConst(Operator.Add, TypeClass.Int, StackPointer,
								  ms_Int64Union.m_long, ref RegOpB, false))
			{
				bool bPushed = false;
				IRegister RegTmp = AllocateTemporaryRegister(RegisterType.Address, out bPushed, RegOpB);
				CodeLoadConstant(ms_Int64Union.m_long, TypeClass.DInt, RegTmp);
				CodeOperator(Operator.Add, TypeClass.DInt, StackPointer, RegTmp, ref RegOpB);
				FreeTemporaryRegister(RegTmp, bPushed);
			}
			Assert(RegOpB == StackPointer, "register mismatch after call (CodeAllocateStack)");
		}
		#endregion
		#endregion

		#region Protected Functions

		/// <summary>
		/// Wraps the word in an entry appended to m_code; the returned entry lets callers attach a
		/// relocation afterwards.
		/// </summary>
		private InstructionEntry AppendInstruction(uint uiInstruction)
		{
			InstructionEntry instr = new InstructionEntry(uiInstruction);
			m_code.AppendEntry(instr);
			return instr;
		}
		/// <summary>
		/// Also returns the entry's position in m_code.
		/// </summary>
		private InstructionEntry AppendInstruction(uint uiInstruction, out int iIndex)
		{
			InstructionEntry instr = new InstructionEntry(uiInstruction);
			iIndex = m_code.AppendEntry(instr);
			return instr;
		}
		/// <summary>
		/// Numbers 4 to 7 (R4–R7), 11 to 13 (R_BP, R_IP, R_GP) and 15 (R_FP) are treated as
		/// preserved across calls; all others must be saved by the caller. A null register asserts
		/// and counts as not preserved.
		/// </summary>
		private bool IsCalleeSavedRegister(IRegister Reg)
		{
			if(Reg == null)
			{
				Assert(false, "a null register will be checked (IsCalleeSavedRegister)");
				return false;
			}

			if((Reg.Num >= 4 && Reg.Num <= 7)
				|| (Reg.Num >= 11 && Reg.Num <= 13)
				||  Reg.Num == 15)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Writes the full register number into the low 6 bits, so data and address registers
		/// encode differently: R3 gives 3, address register 10 gives 10.
		/// </summary>
		private void Set_reg(ref uint uiInstruction, IRegister reg)
		{
			if(reg == null)
			{
				this.Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed", new object[]{}));
				return;
			}
			BitHelper.SetBits(ref uiInstruction, 0, 6, reg.Num);
		}

		/// <summary>
		/// The 3-bit field encoders place Num % 8 at bit 0, 3, 6 or 9, and the register kind is
		/// carried by the opcode, so address register 10 encodes as 2. A null register records an
		/// error and leaves the word unchanged.
		/// </summary>
		private void Set_ra(ref uint uiInstruction, IRegister reg)
		{
			if(reg == null)
			{
				this.Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed", new object[]{}));
				return;
			}
			BitHelper.SetBits(ref uiInstruction, 0, 3, reg.Num % 8);
		}

		private void Set_rb(ref uint uiInstruction, IRegister reg)
		{
			if (reg == null)
			{
				this.Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed", new object[] { }));
				return;
			}
			BitHelper.SetBits(ref uiInstruction, 3, 3, reg.Num % 8);
		}

		private void Set_rc(ref uint uiInstruction, IRegister reg)
		{
			if (reg == null)
			{
				this.Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed", new object[] { }));
				return;
			}
			BitHelper.SetBits(ref uiInstruction, 6, 3, reg.Num % 8);
		}

		private void Set_rd(ref uint uiInstruction, IRegister reg)
		{
			if (reg == null)
			{
				this.Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed", new object[] { }));
				return;
			}
			BitHelper.SetBits(ref uiInstruction, 9, 3, reg.Num % 8);
		}

		/// <summary>
		/// Adds the group Num &gt;&gt; 3 above the 3-bit field, at bit 6 for A and bit 9 for B, so
		/// register moves can reach every kind: data R5 has group 0, address register 10 group 1,
		/// R_RA (39) group 4.
		/// </summary>
		private void Set_regA(ref uint uiInstruction, IRegister reg)
		{
			if(reg == null)
			{
				this.Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed", new object[]{}));
				return;
			}
			Set_ra(ref uiInstruction, reg);
			BitHelper.SetBits(ref uiInstruction, 6, 3, reg.Num >> 3);
		}

		private void Set_regB(ref uint uiInstruction, IRegister reg)
		{
			if(reg == null)
			{
				this.Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed", new object[]{}));
				return;
			}
			Set_rb(ref uiInstruction, reg);
			BitHelper.SetBits(ref uiInstruction, 9, 3, reg.Num >> 3);
		}
		/// <summary>
		/// 32-bit forms: Set_reg32 writes 5 bits of the full number at bit 16, while Set_ra32 and
		/// Set_rb32 write Num % 8 at bits 16 and 19.
		/// </summary>
		private void Set_reg32(ref uint uiInstruction, IRegister reg)
		{
			if(reg == null)
			{
				this.Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed", new object[]{}));
				return;
			}
			BitHelper.SetBits(ref uiInstruction, 16, 5, reg.Num);
		}
		private void Set_ra32(ref uint uiInstruction, IRegister reg)
		{
			if(reg == null)
			{
				this.Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed", new object[]{}));
				return;
			}
			BitHelper.SetBits(ref uiInstruction, 16, 3, reg.Num % 8);
		}

		private void Set_rb32(ref uint uiInstruction, IRegister reg)
		{
			if(reg == null)
			{
				this.Adapter.AddError(UserErrorMessages.LoadString("NullRegisterUsed", new object[]{}));
				return;
			}
			BitHelper.SetBits(ref uiInstruction, 19, 3, reg.Num % 8);
		}

		/// <summary>
		/// Places the value at bit 3 only if it fits the field. On false the word is unchanged, and
		/// the caller must not emit it.
		/// </summary>
		private bool Set_immediate(ref uint uiInstruction, long lImmediate, uint uiSize, bool bSigned)
		{
			if(!FitsInImmediate(lImmediate, uiSize, bSigned))
				return false;
			BitHelper.SetBits(ref uiInstruction, 3, (int)uiSize, (uint)lImmediate);
			return true;
		}

		/// <summary>
		/// uiModulo is the access size in bytes whose alignment is dropped: 4 shifts the value
		/// right by 2, 2 by 1, and 0 not at all, and the field shrinks accordingly. Example: an
		/// offset of 40 with size 6 and modulo 4 becomes 10 in a 4-bit field. The dropped low bits
		/// are lost, so callers assert alignment first.
		/// </summary>
		private bool Set_immMod (ref uint uiInstruction, long lImmediate, uint uiPos, uint uiSize, uint uiModulo, bool bSigned)
		{
			if (uiModulo != 0)
			{
				uiModulo /= 2;
				uiSize -= uiModulo;
				lImmediate = lImmediate >> (int)uiModulo;
			}
			if (!FitsInImmediate(lImmediate, uiSize, bSigned))
				return false;
			BitHelper.SetBits(ref uiInstruction, (int)uiPos, (int)uiSize, (uint)lImmediate);
			return true;			
		}

		/// <summary>
		/// PC-relative displacements are counted in half-words: the value is halved, must fit the
		/// remaining uiSize - 1 signed bits, and is written at bit 0.
		/// </summary>
		public bool Set_PCrelm2(ref uint uiInstruction, long lPCrelm2, uint uiSize)
		{
			lPCrelm2 = lPCrelm2 >> 1;
			uiSize--;
			if(!FitsInImmediate(lPCrelm2, uiSize, true))
				return false;
			BitHelper.SetBits(ref uiInstruction, 0, (int)uiSize, (uint)lPCrelm2);
			return true;
		}

		/// <summary>
		/// From V3.2, a value whose high 32 bits are neither all zeros nor all ones fails at once;
		/// before that only the low 32 bits are tested, so 0x100000005 counts as 5. The low 32 bits
		/// are then tested as a bit pattern. A signed value fits when all bits from size - 1 upward
		/// are equal, so 16 bits allow -32768 to 32767, and the uint 0xFFFFFFF7 counts as -9 and
		/// fits 7 bits. Unsupported sizes assert and return false.
		/// </summary>
		public bool FitsInImmediate(long lImmediate, uint uiSize, bool bSigned)
		{
			ms_Int64Union.m_long = lImmediate;
			if(bVersionGreaterEqualV3200)
			{
				if (ms_Int64Union.m_uint1 != 0 && ms_Int64Union.m_uint1 != 0xFFFFFFFF)
					return false;
			}
			uint uiVal = this.ms_Int64Union.m_uint0;
			if(bSigned)
			{
				uint uiCheckAgainst = 0;
				switch(uiSize)
				{
					case 3: uiCheckAgainst = ~((uint)(1 << 2) - 1); break;
					case 5: uiCheckAgainst = ~((uint)(1 << 4) - 1); break;
					case 6: uiCheckAgainst = ~((uint)(1 << 5) - 1); break;
					case 7: uiCheckAgainst = ~((uint)(1 << 6) - 1); break;
					case 10: uiCheckAgainst = ~((uint)(1 << 9) - 1); break;
					case 12: uiCheckAgainst = ~((uint)(1 << 11) - 1); break;
					case 16: uiCheckAgainst = ~((uint)(1 << 15) - 1); break;
					case 24: uiCheckAgainst = ~((uint)(1 << 23) - 1); break;
					default:
						Assert(false, "bit size is not supported for signed immediate values (FitsInImmediate)");
						return false;
				}
				uint uiAndVal = uiVal & uiCheckAgainst;
				if(uiAndVal == uiCheckAgainst || uiAndVal == 0)
					return true;
				return false;
			}

			// Unsigned sizes 3, 4, 5, 15 and 16 allow 0 to 2^size − 1 (0x7FFF for 15); 5 bits, for
			// example, allow shift counts 0 to 31.
			switch(uiSize)
			{
				case 3:
					if(uiVal > (uint)((1 << 3)-1))
						return false;
					break;
				case 4:
					if(uiVal > (uint)((1 << 4)-1))
						return false;
					break;
				case 5:
					if(uiVal > (uint)((1 << 5)-1))
						return false;
					break;
				case 15:
					if(uiVal > 0x8000-1)
						return false;
					break;
				case 16:
					if(uiVal > (uint)((1 << 16)-1))
						return false;
					break;
				default:
					Assert(false, "bit size is not supported for unsigned immediate values (FitsInImmediate)");
					return false;
			}
			return true;
		}

		private bool FitsInShort(int nOffset)
		{
			if(nOffset > ((1 << 15) - 1))
				return false;
			if(nOffset < -(1 << 15))
				return false;
			return true;			
		}

		/// <summary>
		/// A null register is reported through Assert and yields false; the same holds for
		/// IsDataRegister.
		/// </summary>
		private bool IsAddressRegister(IRegister reg)
		{
			if(reg == null)
			{
				Assert(false, "a null register will be checked (IsAddressRegister)");
				return false;
			}

			if(reg.Type == RegisterType.Address)
				return true;
			return false;
		}

		private bool IsDataRegister(IRegister reg)
		{
			if(reg == null)
			{
				Assert(false, "a null register will be checked (IsDataRegister)");
				return false;
			}

			if(reg.Type == RegisterType.Data)
				return true;
			return false;
		}

		private bool IsDoubleRegister(IRegister reg)
		{
			if(reg == null)
			{
				Assert(false, "a null register will be checked (IsDoubleRegister)");
				return false;
			}

			if(reg.PartnerReg != null && reg.Num % 2 == 0)
				return true;
			return false;
		}

		/// <summary>
		/// A frame fits the link instruction when its size divided by 4 fits 16 unsigned bits, up
		/// to 262140 bytes for aligned sizes; 1000, for example, is encoded as 250. Larger frames
		/// push the return address and frame pointer, copy the stack pointer into the frame pointer
		/// and subtract the size.
		/// </summary>
		private void CodeLink(int nStackSize)
		{
			uint uiInstruction = 0xe8000000;
			if(Set_immMod(ref uiInstruction, nStackSize, 0, 18, 4, false))
			{
				AppendInstruction(uiInstruction);
			}
			else
			{
				this.CodePush(this.ReturnAddress, true);
				AppendComment("stack size is bigger than the maximum of 256 KB for the LINK instruction -> link is done manually (CodeLink)");

				this.CodePush(this.FramePointer, true);
				// The two pushes recorded 8 bytes. Taking them back keeps the frame itself out of
				// the codegen stack count, which must end at zero.
				this.RecordCodegenStack(-8);
				CodeMove(StackPointer, FramePointer);
				
				ms_Int64Union.m_long = nStackSize;
				IRegister Reg = StackPointer;
				IRegister RegTemp = AllocateRegister(TypeClass.DInt);
				this.CodeLoadConstant(ms_Int64Union.m_long, TypeClass.DInt, RegTemp);
				this.CodeOperator(Operator.Sub, TypeClass.DInt, StackPointer, RegTemp, ref Reg);
				this.FreeRegister(RegTemp);
				Assert(Reg == StackPointer, "register mismatch after call (CodeLink)");
			}
		}

		/// <summary>
		/// Fixed three-word exit sequence with the unlink word in the middle; it follows the
		/// epilog's register pop.
		/// </summary>
		private void CodeUnlinkAndReturn()
		{
			AppendInstruction(0xac78);
			AppendInstruction(Blackfin.BLACKFIN_UNLINK);
			AppendInstruction(0x50);
		}

		/// <summary>
		/// Pushes one register, encoded by its full number. With bAppendInstruction false the word
		/// is only returned, yet its 4 bytes are still recorded, so the caller must place the word
		/// in the code itself.
		/// </summary>
		private uint CodePush(IRegister RegSrc, bool bAppendInstruction)
		{
			if(RegSrc == null)
				return Blackfin.BLACKFIN_NOP;

			uint ui = 0x140;
			this.Set_reg(ref ui, RegSrc);
			if(bAppendInstruction)
				this.AppendInstruction(ui);
			this.RecordCodegenStack(4);
			return ui;
		}

		/// <summary>
		/// Reduces the list to its lowest-numbered data register and its lowest-numbered address
		/// register, and builds one multi-register push from those. A list with neither kind
		/// returns a NOP word.
		/// </summary>
		private uint CodePush(ArrayList alToSaveRegs, bool bAppendInstruction)
		{
			IRegister RegPressureA = null;
			IRegister RegPressureB = null;

			foreach(IRegister Reg in alToSaveRegs)
			{
				if(this.IsDataRegister(Reg))
				{
					if (RegPressureB == null || Reg.Num < RegPressureB.Num)
					{
						RegPressureB = Reg;
						continue;
					}
				}
				if(this.IsAddressRegister(Reg))
				{
					if(RegPressureA == null || Reg.Num < RegPressureA.Num)
						RegPressureA = Reg;
				}
			}
			return CodePush(RegPressureB, RegPressureA, bAppendInstruction);
		}

		/// <summary>
		/// Chooses the data-only, address-only or combined form. The stack amount recorded is
		/// derived from the register numbers; a data-only push from R4 records (8 − 4) × 4 = 16
		/// bytes.
		/// </summary>
		private uint CodePush(IRegister DRegEnd, IRegister PRegEnd, bool bAppendInstruction)
		{
			if(DRegEnd == null && PRegEnd == null)
				return Blackfin.BLACKFIN_NOP;

			uint uiInstruction = 0;
			int stack = 0;
			if(PRegEnd == null)
			{
				uiInstruction = 0x540;
				this.Set_rb(ref uiInstruction, DRegEnd);
				stack = (8 - (int)(DRegEnd.Num)) * 4;
			}
			else if(DRegEnd == null)
			{
				uiInstruction = 0x4c0;
				this.Set_ra(ref uiInstruction, PRegEnd);
				stack = (6 - (int)(PRegEnd.Num)) * 4;
			}
			else
			{
				uiInstruction = 0x5C0;
				this.Set_ra(ref uiInstruction, PRegEnd);
				this.Set_rb(ref uiInstruction, DRegEnd);
				stack = (14 - (int)DRegEnd.Num - (int)PRegEnd.Num) * 4;
			}
			if(bAppendInstruction)
				this.AppendInstruction(uiInstruction);
			this.RecordCodegenStack(stack);
			return uiInstruction;
		}

		/// <summary>
		/// Pops one register, with the stack pointer (number 14, field 6) encoded as the base;
		/// address and data registers use different words. A null register emits a NOP and records
		/// nothing.
		/// </summary>
		private void CodePop(IRegister RegDest)
		{
			if(RegDest == null)
			{
				this.AppendInstruction(Blackfin.BLACKFIN_NOP);
				return;
			}
			uint ui;
			if(IsAddressRegister(RegDest))
			{
				ui = 0x9040;
			}
			else
			{
				ui = 0x9000;
			}
			this.Set_ra(ref ui, RegDest);
			this.Set_rb(ref ui, R_SP);
			this.AppendInstruction(ui);
			this.RecordCodegenStack(-4);
		}

		/// <summary>
		/// Must receive the same list as the matching push, so the same lowest registers, and thus
		/// the same stack amount, are used.
		/// </summary>
		private void CodePop(ArrayList alToSaveRegs)
		{
			IRegister RegPopA = null;
			IRegister RegPopB = null;

			foreach(IRegister Reg in alToSaveRegs)
			{
				if(this.IsDataRegister(Reg))
				{
					if (RegPopB == null || Reg.Num < RegPopB.Num)
					{
						RegPopB = Reg;
						continue;
					}
				}
				if(this.IsAddressRegister(Reg))
				{
					if(RegPopA == null || Reg.Num < RegPopA.Num)
						RegPopA = Reg;
				}
			}
			CodePop(RegPopB, RegPopA);
		}

		/// <summary>
		/// Same three forms and amounts as the push, recorded as negative. With neither register
		/// given, a NOP is emitted.
		/// </summary>
		private void CodePop(IRegister DRegEnd, IRegister PRegEnd)
		{
			if(DRegEnd == null && PRegEnd == null)
			{
				this.AppendInstruction(Blackfin.BLACKFIN_NOP);
				return;
			}

			uint uiInstruction = 0;
			int stack = 0;
			if(PRegEnd == null)
			{
				uiInstruction = 0x500;
				this.Set_rb(ref uiInstruction, DRegEnd);
				stack = (8 - (int)(DRegEnd.Num)) * 4;
			}
			else if(DRegEnd == null)
			{
				uiInstruction = 0x480;
				this.Set_ra(ref uiInstruction, PRegEnd);
				stack = (6 - (int)(PRegEnd.Num)) * 4;
			}
			else
			{
				uiInstruction = 0x580;
				this.Set_ra(ref uiInstruction, PRegEnd);
				this.Set_rb(ref uiInstruction, DRegEnd);
				stack = (14 - (int)DRegEnd.Num - (int)PRegEnd.Num) * 4;
			}
			this.AppendInstruction(uiInstruction);
			this.RecordCodegenStack(-stack);
		}

		/// <summary>
		/// Keeps the running total and its peak; the epilog stores the peak as the POU's
		/// CodeGeneratorStackSize.
		/// </summary>
		private void RecordCodegenStack(int nStack)
		{
			m_nCodegenStack += nStack;
			if(m_nCodegenStack > m_nMaxCodegenStack)
				m_nMaxCodegenStack = m_nCodegenStack;
		}

		/// <summary>
		/// generates code for load and store operations with an immediate offset relativ to a base
		///   address register
		/// </summary>
		/// <param name="tc">type class</param>
		/// <param name="ARegBase">base address register</param>
		/// <param name="nOffset">immediate offset in bytes</param>
		/// <param name="RegDest">destination register</param>
		/// <param name="bLoad">true: load, false: store</param>
		private bool CodeLoadOrStore(TypeClass tc, IRegister ARegBase, int nOffset,
									 IRegister RegDest, bool bLoad)
		{
			// Zero offsets use the short register-indirect forms, chosen by size and signedness.
			// For 4- and 8-byte data with a non-zero offset, a frame-pointer form is tried first
			// for offsets -64 to -4, then a short form for positive offsets up to 60, then a
			// 32-bit form with a 16-bit field scaled by 4. 2-byte data uses a short form up to 30,
			// otherwise a 32-bit form scaled by 2. Bytes always use the 32-bit form with an
			// unscaled signed 16-bit offset. False means nothing was appended.
			Assert(IsAddressRegister(ARegBase), "base must be an address register (CodeLoad / -Store)");

			uint uiInstruction = 0;
			bool bRetVal = true;
			int iSize;
			if(nOffset == 0)
			{
				iSize = Adapter.GetTypeSize(tc);

				switch(iSize)
				{
					case 4:
					case 8:
						if(bLoad)
							uiInstruction = IsAddressRegister(RegDest) ? (uint)0x9140 : (uint)0x9100;
						else
							uiInstruction = IsAddressRegister(RegDest) ? (uint)0x9340 : (uint)0x9300;
						break;
					case 2:
						if(bLoad)
							uiInstruction = Adapter.IsSigned(tc) ? (uint)0x9540 : (uint)0x9500;
						else
							uiInstruction = 0x9700;
						break;
					case 1:
						if(bLoad)
							uiInstruction = Adapter.IsSigned(tc) ? (uint)0x9940 : (uint)0x9900;
						else
							uiInstruction = 0x9b00;
						break;
					default:
						Assert(false, "type size is not supported for an immediate load or store (CodeLoad / -Store)");
						return false;
				}
				this.Set_ra(ref uiInstruction, RegDest);
				this.Set_rb(ref uiInstruction, ARegBase);
			}
			else
			{
				iSize = Adapter.GetTypeSize(tc);
				switch(iSize)
				{
					case 4:
					case 8:
						Assert((nOffset % 4) == 0, "offset is not aligned to type size of 4 / 8 bytes (CodeLoad / -Store)");
						if(ARegBase == FramePointer && nOffset < 0 && FitsInImmediate(nOffset / 4, 5, true))
						{
							if(bLoad)
								uiInstruction = IsAddressRegister(RegDest) ? (uint)0xb808 : (uint)0xb800;
							else
								uiInstruction = IsAddressRegister(RegDest) ? (uint)0xba08 : (uint)0xba00;
							// Example: offset -8 from the frame pointer is stored as -2 in a 5-bit
							// field at bit 4.
							if(this.Set_immMod(ref uiInstruction, nOffset, 4, 7, 4, true))
								this.Set_ra(ref uiInstruction, RegDest);
							break;
						}
						if(nOffset > 0 && FitsInImmediate(nOffset / 4, 4, false))
						{
							if(bLoad)
								uiInstruction = IsAddressRegister(RegDest) ? (uint)0xac00 : (uint)0xa000;
							else
								uiInstruction = IsAddressRegister(RegDest) ? (uint)0xbc00 : (uint)0xb000;
							if(this.Set_immMod(ref uiInstruction, nOffset, 6, 6, 4, false))
							{
								this.Set_ra(ref uiInstruction, RegDest);
								this.Set_rb(ref uiInstruction, ARegBase);
							}
						}
						else
						{
							if(nOffset > 0)
							{
								if(bLoad)
									uiInstruction = IsAddressRegister(RegDest) ? (uint)0xe5000000 : (uint)0xe4000000;
								else
									uiInstruction = IsAddressRegister(RegDest) ? (uint)0xe7000000 : (uint)0xe6000000;
							}
							else if(bLoad)
								uiInstruction = IsAddressRegister(RegDest) ? (uint)0xe5008000 : (uint)0xe4008000;
							else
								uiInstruction = IsAddressRegister(RegDest) ? (uint)0xe7008000 : (uint)0xe6008000;

							if(!this.Set_immMod(ref uiInstruction, nOffset, 0, 18, 4, true))
								bRetVal = false;
							else
							{
								this.Set_ra32(ref uiInstruction, RegDest);
								this.Set_rb32(ref uiInstruction, ARegBase);
							}
						}
						break;
					case 2:
						Assert((nOffset % 2) == 0, "offset is not aligned to type size of 2 bytes (CodeLoad / -Store)");
						if(nOffset > 0 && FitsInImmediate(nOffset / 2, 4, false))
						{
							if(bLoad)
								uiInstruction = Adapter.IsSigned(tc) ? (uint)0xa800 : (uint)0xa400;
							else
								uiInstruction = 0xb400;
							if(this.Set_immMod(ref uiInstruction, nOffset, 6, 5, 2, false))
							{
								this.Set_ra(ref uiInstruction, RegDest);
								this.Set_rb(ref uiInstruction, ARegBase);
							}
						}
						else
						{
							if(nOffset > 0)
							{
								if(bLoad)
									uiInstruction = Adapter.IsSigned(tc) ? (uint)0xe5400000 : (uint)0xe4400000;
								else
									uiInstruction = 0xe6400000;
							}
							else if(bLoad)
								uiInstruction = Adapter.IsSigned(tc) ? (uint)0xe5408000 : (uint)0xe4408000;
							else
								uiInstruction = 0xe6408000;

							if(!this.Set_immMod(ref uiInstruction, nOffset, 0, 17, 2, true))
								bRetVal = false;
							else
							{
								this.Set_ra32(ref uiInstruction, RegDest);
								this.Set_rb32(ref uiInstruction, ARegBase);
							}
						}
						break;
					case 1:
						if(nOffset > 0)
						{
							if(bLoad)
								uiInstruction = Adapter.IsSigned(tc) ? (uint)0xe5800000 : (uint)0xe4800000;
							else
								uiInstruction = 0xe6800000;
						}
						else if(bLoad)
							uiInstruction = Adapter.IsSigned(tc) ? (uint)0xe5808000 : (uint)0xe4808000;
						else
							uiInstruction = 0xe6808000;
						if(!this.Set_immMod(ref uiInstruction, nOffset, 0, 16, 0, true))
							bRetVal = false;
						else
						{
							this.Set_ra32(ref uiInstruction, RegDest);
							this.Set_rb32(ref uiInstruction, ARegBase);
						}
						break;
					default:
						Assert(false, "type size is not supported for an immediate load or store (CodeLoad / -Store)");
						return false;
				}
			}

			if(bRetVal)
				AppendInstruction(uiInstruction);

			return bRetVal;
		}

		/// <summary>
		/// Applies the signed 16-bit limit that the long load and store forms have after scaling:
		/// 4- and 8-byte offsets are divided by 4, 2-byte offsets by 2, bytes not at all. Example:
		/// a DWord offset of 0x20000 gives 32768 and fails, so CodeLoad and CodeStore compute the
		/// address in a register instead.
		/// </summary>
		private bool FitsInImmediateForCodeLoadOrStore(TypeClass tc, int nOffset)
		{
			int nType = Adapter.GetTypeSize(tc);
			switch(nType)
			{
				case 4:
				case 8:
					return FitsInImmediate(nOffset / 4, 16, true);
				case 2:
					return FitsInImmediate(nOffset / 2, 16, true);
				case 1:
					return FitsInImmediate(nOffset, 16, true);
				default:
					break;
			}
			Assert(false, "type size is not supported for an immediate load or store (FitsInImmediateForCodeLoadOrStore)");
			return false;
		}

		/// <summary>
		/// A value that fits signed 16 bits, read as a 32-bit pattern, takes one move unless a
		/// relocation is needed; all others load the low half and then the high half. Relocated
		/// constants always use the two-move form, with the relocation on the low-half entry,
		/// because DoRelocation patches exactly these two consecutive instructions. Example:
		/// 0x12345678 loads 0x5678, then 0x1234.
		/// </summary>
		private void CodeLoadConstant(uint ui, IRegister RegDest, bool bRelocate, int iArea)
		{
			if(FitsInImmediate(ui, 16, true) && !bRelocate)
			{
				CodeMoveImmediate(ui, RegDest, true);
				return;
			}
			ms_Int32Union.m_uint = ui;
			InstructionEntry instr = CodeMoveImmediateHalf(ms_Int32Union.m_ushort0, RegDest,
														   true, false);
			CodeMoveImmediateHalf(ms_Int32Union.m_ushort1, RegDest, false, false);
			if(bRelocate)
				instr.SetRelocation(iArea);
		}

		/// <summary>
		/// Sets the condition flag from Reg1 against Reg2, with Reg1 in the A field and Reg2 in B.
		/// Eq and Neq share one compare word, as do Less and GreaterEq, and Greater and LessEq.
		/// bNotCC is set for Neq, GreaterEq and Greater, telling the caller the flag holds the
		/// inverse. tc selects signed or unsigned compares. Mixed register kinds are handled by
		/// copying the address operand into a temporary data register: for equality from V3.4, for
		/// orderings from V3.5.2.
		/// </summary>
		private bool CodeCompare(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2,
								 out bool bNotCC)
		{
			bNotCC = false;
			uint uiInstruction = 0;
			IRegister RegWork = null;

			switch(op)
			{
				case Operator.Eq:
				case Operator.Neq:
				case Operator.Eq2:
				case Operator.Neq2:
					if((IsDataRegister(Reg1) && IsDataRegister(Reg2)))
						uiInstruction = 0x0800;
					else if((IsAddressRegister(Reg1) && IsAddressRegister(Reg2)))
						uiInstruction = 0x0840;
					else if(bVersionGreaterEqualV3400)
					{
						uiInstruction = 0x0800; //Compare data regs
						if(IsDataRegister(Reg1) && IsAddressRegister(Reg2))
						{
							RegWork = this.AllocateRegister(TypeClass.DWord);
							CodeMove(Reg2, RegWork);
							Reg2 = RegWork;
						}
						else if(bVersionGreaterEqualV3520)
						{
							RegWork = this.AllocateRegister(TypeClass.DWord);
							CodeMove(Reg1, RegWork);
							Reg1 = RegWork;
						}
						else
						{
							Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", new object[]{"COMPARE_DATA_REGS"}));
							return false;
						}
					}
					else
					{
						Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", new object[]{"COMPARE_DATA_REGS"}));
						return false;
					}

					if(op == Operator.Neq || op == Operator.Neq2)
						bNotCC = true;
					break;
				case Operator.GreaterEq:
				case Operator.Less:
				case Operator.Less2:
				case Operator.GreaterEq2:
					if((IsDataRegister(Reg1) && IsDataRegister(Reg2)))
						uiInstruction = (uint)(Adapter.IsSigned(tc) ? 0x0880 : 0x0980);
					else if((IsAddressRegister(Reg1) && IsAddressRegister(Reg2)))
						uiInstruction = (uint)(Adapter.IsSigned(tc) ? 0x08c0 : 0x09c0);
					else if(bVersionGreaterEqualV3520)
					{
						uiInstruction = (uint)(Adapter.IsSigned(tc) ? 0x0880 : 0x0980);
						RegWork = this.AllocateRegister(TypeClass.DWord);
						if(IsAddressRegister(Reg2))
						{
							CodeMove(Reg2, RegWork);
							Reg2 = RegWork;
						}
						else
						{
							CodeMove(Reg1, RegWork);
							Reg1 = RegWork;
						}
					}
					else
					{
						Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", new object[]{"COMPARE_DATA_REGS"}));
						return false;
					}
					if(op == Operator.GreaterEq || op == Operator.GreaterEq2)
						bNotCC = true;
					break;
				case Operator.Greater:
				case Operator.LessEq:
				case Operator.Greater2:
				case Operator.LessEq2:
					if((IsDataRegister(Reg1) && IsDataRegister(Reg2)))
						uiInstruction = (uint)(Adapter.IsSigned(tc) ? 0x0900 : 0x0a00);
					else if((IsAddressRegister(Reg1) && IsAddressRegister(Reg2)))
						uiInstruction = (uint)(Adapter.IsSigned(tc) ? 0x0940 : 0x0a40);
					else if(bVersionGreaterEqualV3520)
					{
						uiInstruction = (uint)(Adapter.IsSigned(tc) ? 0x0900 : 0x0a00);
						RegWork = this.AllocateRegister(TypeClass.DWord);
						if(IsAddressRegister(Reg2))
						{
							CodeMove(Reg2, RegWork);
							Reg2 = RegWork;
						}
						else
						{
							CodeMove(Reg1, RegWork);
							Reg1 = RegWork;
						}
					}
					else
					{
						Adapter.AddError(UserErrorMessages.LoadString("PtrDataMismatchInOp", new object[]{"COMPARE_DATA_REGS"}));
						return false;
					}
					if(op == Operator.Greater || op == Operator.Greater2)
						bNotCC = true;
					break;
				default:
					Assert(false, "unsupported CC bit compare function with registers (CodeCompare)");
					return false;
			}

			this.Set_ra(ref uiInstruction, Reg1);
			this.Set_rb(ref uiInstruction, Reg2);
			AppendInstruction(uiInstruction);
			if(bVersionGreaterEqualV3400 && RegWork != null)
				FreeRegister(RegWork);
			return true;
		}

		/// <summary>
		/// The constant must fit the 3-bit field. Equality always tests it as signed (-4 to 3),
		/// while orderings follow tc. A value that does not fit returns false with nothing emitted,
		/// and callers then fall back to a register compare.
		/// </summary>
		private bool CodeCompareImmediate(Operator op, TypeClass tc, IRegister Reg,
										  Int64Union union, out bool bNotCC)
		{
			uint uiInstruction = 0;
			bool bSigned = Adapter.IsSigned(tc);
			bNotCC = false;
			if(Reg == null)
				return false;

			switch(op)
			{
				case Operator.Eq:
				case Operator.Neq:
				case Operator.Eq2:
				case Operator.Neq2:
					if(IsDataRegister(Reg))
						uiInstruction = 0x0c00;
					else if(IsAddressRegister(Reg))
						uiInstruction = 0x0c40;
					else
					{
						Adapter.AddError(UserErrorMessages.LoadString("NoDoubleRegAllowed",new object[]{"COMPARE_DATA_REG_CONST"}));
						return false;
					}
					if(op == Operator.Neq || op == Operator.Neq2)
						bNotCC = true;
					bSigned = true;
					break;
				case Operator.GreaterEq:
				case Operator.Less:
				case Operator.Less2:
				case Operator.GreaterEq2:
					if(IsDataRegister(Reg))
						uiInstruction = (uint)(bSigned ? 0x0c80 : 0x0d80);
					else if(IsAddressRegister(Reg))
						uiInstruction = (uint)(bSigned ? 0x0cc0 : 0x0dc0);
					else
					{
						Adapter.AddError(UserErrorMessages.LoadString("NoDoubleRegAllowed",new object[]{"COMPARE_DATA_REG_CONST"}));
						return false;
					}
					if(op == Operator.GreaterEq || op == Operator.GreaterEq2)
						bNotCC = true;					
					break;
				case Operator.Greater:
				case Operator.LessEq:
				case Operator.Greater2:
				case Operator.LessEq2:
					if(IsDataRegister(Reg))
						uiInstruction = (uint)(bSigned ? 0x0d00 : 0x0e00);
					else if(IsAddressRegister(Reg))
						uiInstruction = (uint)(bSigned ? 0x0d40 : 0x0e40);
					else
					{
						Adapter.AddError(UserErrorMessages.LoadString("NoDoubleRegAllowed",new object[]{"COMPARE_DATA_REG_CONST"}));
						return false;
					}
					if(op == Operator.Greater || op == Operator.Greater2)
						bNotCC = true;					
					break;
				default:
					Assert(false, "unsupported CC bit compare function with immediate (CodeCompareImmediate)");
					return false;
			}
			if(!this.Set_immediate(ref uiInstruction, union.m_long, 3, bSigned))
				return false;
			this.Set_ra(ref uiInstruction, Reg);
			AppendInstruction(uiInstruction);
			return true;
		}

		/// <summary>
		/// Moves RegSrc into RegDest if they differ, then adds the signed 7-bit constant (-64 to
		/// 63), with the opcode following RegDest's kind. The fit check happens before the move, so
		/// a false result leaves no code behind.
		/// </summary>
		private bool CodeAddImmediate(IRegister RegSrc, long lImmediate, IRegister RegDest)
		{
			uint uiInstruction = 0;
			
			uiInstruction = (uint)(IsAddressRegister(RegDest) ? 0x6c00 : 0x6400);
			this.Set_ra(ref uiInstruction, RegDest);
			if(!this.Set_immediate(ref uiInstruction, lImmediate, 7, true))
			{
				return false;
			}

			if(RegSrc != RegDest)
				CodeMove(RegSrc, RegDest);
			AppendInstruction(uiInstruction);
			return true;
		}

		/// <summary>
		/// And, Or and Xor are encoded with operand B in the A field and operand A in the B field;
		/// Not takes only operand A. From V3.5.2, operands that are not data registers go through
		/// temporary data registers; older versions record an error and emit nothing.
		/// </summary>
		private void CodeBoolOpRegister(Operator op, IRegister RegOpA, IRegister RegOpB,
										IRegister RegDest, bool bLogical)
		{
			IRegister RegOpAWork = RegOpA;
			IRegister RegOpBWork = RegOpB;
			IRegister RegDestWork = RegDest;

			if(!IsDataRegister(RegOpA) || !IsDataRegister(RegDest) || (op != Operator.Not && !IsDataRegister(RegOpB)))
			{
				if(bVersionGreaterEqualV3520)
				{
					if(op == Operator.Not)
						Change1stOperandAndDestToDRegs(RegOpA, RegDest, ref RegOpAWork, ref RegDestWork);
					else
						ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref RegOpAWork, ref RegOpBWork, ref RegDestWork);
				}
				else
				{
					Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed",new object[]{Adapter.GetOperatorText(op)}));
					return;
				}
			}
			uint uiInstruction = 0;
			switch(op)
			{
				case Operator.And:
				case Operator.And2:
					uiInstruction = 0x5400;
					break;
				case Operator.Or:
				case Operator.Or2:
					uiInstruction = 0x5600;
					break;
				case Operator.Xor:
				case Operator.Xor2:
					uiInstruction = 0x5800;
					break;
				case Operator.Not: 
					uiInstruction = 0x43c0; 
					Set_ra(ref uiInstruction, RegDestWork);
					Set_rb(ref uiInstruction, RegOpAWork);
					break;
				default:
					Assert(false, "operator is not supported (CodeBoolOpRegister)");
					return;
			}

			if(op != Operator.Not)
			{
				Set_ra(ref uiInstruction, RegOpBWork);
				Set_rb(ref uiInstruction, RegOpAWork);
				Set_rc(ref uiInstruction, RegDestWork);
				AppendInstruction(uiInstruction);					
				CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegOpAWork, RegOpBWork, RegDestWork, MOVE_TO_ORGDEST);
			}
			else
			{
				AppendInstruction(uiInstruction);					
				CleanUp1stDRegOperandAndDest(RegOpA, RegDest, RegOpAWork, RegDestWork, MOVE_TO_ORGDEST);
			}
		}

		/// <summary>
		/// Compares, then copies the flag into RegDest, inverted when CodeCompare reports bNotCC,
		/// so RegDest receives 0 or 1. Example: Greater is emitted as a less-or-equal compare
		/// followed by the inverted flag.
		/// </summary>
		private bool CodeSetOnConditionRegister(Operator op, TypeClass tc,
												IRegister RegOpA, IRegister RegOpB,
												IRegister RegDest)
		{
			bool bNotCC = false;
			if(!CodeCompare(op, tc, RegOpA, RegOpB, out bNotCC)) 
				return false;
			this.CodeMoveCC2Register(RegDest, bNotCC);
			return true;
		}

		/// <summary>
		/// Immediate counterpart of the method above; it returns false with nothing emitted when
		/// the constant does not fit the 3-bit compare.
		/// </summary>
		private bool CodeSetOnConditionImmediate(Operator op, TypeClass tc, IRegister RegOpA, long lImmediate, ref IRegister RegDest)
		{
			ms_Int64Union.m_long = lImmediate;
			bool bNotCC = false;
			if(!CodeCompareImmediate(op, tc, RegOpA, ms_Int64Union, out bNotCC)) 
			{
				return false;
			}
			CodeMoveCC2Register(RegDest, bNotCC);
			return true;
		}

		/// <summary>
		/// The shift count is in RegOpB. A logical left shift into the same register uses the
		/// two-operand form, otherwise a three-operand form. Right shifts copy RegOpA into RegDest
		/// first and shift RegDest, logically or arithmetically depending on bLogical.
		/// </summary>
		private bool CodeShiftRegister(Operator op, IRegister RegOpA, IRegister RegOpB,
									   IRegister RegDest, bool bLogical)
		{
			IRegister RegOpAWork = RegOpA;
			IRegister RegOpBWork = RegOpB;
			IRegister RegDestWork = RegDest;

			if(!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
			{
				if(bVersionGreaterEqualV3520)
					ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref RegOpAWork, ref RegOpBWork, ref RegDestWork);
				else
				{
					Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed",new object[]{Adapter.GetOperatorText(op)}));
					return false;
				}
			}
			uint uiInstruction = 0;
			switch(op)
			{
				case Operator.ShiftLeft:
					if(bLogical)
					{
						if(RegDestWork == RegOpAWork)
						{
							uiInstruction = 0x4080;
							Set_ra(ref uiInstruction, RegDestWork);
							Set_rb(ref uiInstruction, RegOpBWork);
						}
						else
						{
							uiInstruction = 0xc6028000;
							Set_ra(ref uiInstruction, RegOpBWork);
							Set_rb(ref uiInstruction, RegOpAWork);
							Set_rd(ref uiInstruction, RegDestWork);
						}
					}
					else
					{
						uiInstruction = 0xc6024000;
						Set_ra(ref uiInstruction, RegOpBWork);
						Set_rb(ref uiInstruction, RegOpAWork);
						Set_rd(ref uiInstruction, RegDestWork);
					}
					break;
				case Operator.ShiftRight:
					if(bLogical)
					{
						if(RegDestWork != RegOpAWork)
							CodeMove(RegOpAWork, RegDestWork);
						uiInstruction = 0x4040;
						Set_ra(ref uiInstruction, RegDestWork);
						Set_rb(ref uiInstruction, RegOpBWork);
					}
					else
					{
						if(RegDestWork != RegOpAWork)
							CodeMove(RegOpAWork, RegDestWork);
						uiInstruction = 0x4000;
						Set_ra(ref uiInstruction, RegDestWork);
						Set_rb(ref uiInstruction, RegOpBWork);
					}
					break;
				default:
					Assert(false, "operator is not supported (CodeShiftRegister)");
					return false;
			}

			AppendInstruction(uiInstruction);					
			CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegOpAWork, RegOpBWork, RegDestWork, MOVE_TO_ORGDEST);
			return true;
		}

		/// <summary>
		/// Shifts by a constant when an encoding exists, and returns false before anything is
		/// appended otherwise. Address registers allow only counts of 1 and 2; a left shift by 1 is
		/// an add of the register to itself. Data registers allow counts 0 to 31, with separate
		/// forms for shifting in place and into another register. Arithmetic shifts of address
		/// registers return false.
		/// </summary>
		private bool CodeShiftImmediate(Operator op, IRegister RegOpA, long lImmediate,
										IRegister RegDest, bool bLogical)
		{
			uint uiInstruction = 0;

			switch(op)
			{
				case Operator.ShiftLeft:
					if(bLogical)
					{
						if(IsAddressRegister(RegOpA) && IsAddressRegister(RegDest))
						{
							if (lImmediate == 1)
							{
								uiInstruction = 0x5a00;
								Set_ra(ref uiInstruction, RegOpA);
								Set_rb(ref uiInstruction, RegOpA);
								Set_rc(ref uiInstruction, RegDest);
							}
							else if (lImmediate == 2)
							{
								uiInstruction = 0x4440;
								Set_rb(ref uiInstruction, RegOpA);
								Set_ra(ref uiInstruction, RegDest);
							}
							else
							{
								return false;
							}
						}
						else if(IsDataRegister(RegDest) && IsDataRegister(RegOpA))
						{
							if(RegDest == RegOpA)
							{
								uiInstruction = 0x4f00;
								Set_ra(ref uiInstruction, RegOpA);
								if(!Set_immediate(ref uiInstruction, lImmediate, 5, false))
								{
									return false;
								}
							}
							else
							{
								uiInstruction = 0xc6828000;
								Set_ra(ref uiInstruction, RegOpA);
								Set_rd(ref uiInstruction, RegDest);
								if(!Set_immediate(ref uiInstruction, lImmediate, 5, false))
								{
									return false;
								}
							}
						}
						else
						{
							return false;
						}
					}
					else
					{
						if(IsDataRegister(RegDest) && IsDataRegister(RegOpA))
						{
							uiInstruction = 0xc6824000;
							Set_ra(ref uiInstruction, RegOpA);
							Set_rd(ref uiInstruction, RegDest);
							if(!Set_immediate(ref uiInstruction, lImmediate, 5, false))
							{
								return false;
							}
						}
						else
						{
							return false;
						}
					}
					break;
				case Operator.ShiftRight:
					if(bLogical)
					{
						if(IsAddressRegister(RegOpA) && IsAddressRegister(RegDest))
						{
							if (lImmediate == 1)
							{
								uiInstruction = 0x4500;
							}
							else if (lImmediate == 2)
							{
								uiInstruction = 0x44c0;
							}
							else
							{
								return false;
							}
							Set_ra(ref uiInstruction, RegDest);
							Set_rb(ref uiInstruction, RegOpA);
						}
						else if(IsDataRegister(RegDest) && IsDataRegister(RegOpA))
						{
							if(RegDest == RegOpA)
							{
								uiInstruction = 0x4e00;
								Set_ra(ref uiInstruction, RegOpA);
								if(!Set_immediate(ref uiInstruction, lImmediate, 5, false))
								{
									return false;
								}
							}
							else
							{
								uiInstruction = 0xc6828100;
								Set_ra(ref uiInstruction, RegOpA);
								Set_rd(ref uiInstruction, RegDest);
								if(!Set_immediate(ref uiInstruction, lImmediate, 5, false))
								{
									return false;
								}
							}
						}
						else
						{
							return false;
						}
					}
					else
					{
						if(IsDataRegister(RegDest) && IsDataRegister(RegOpA))
						{
							if(RegDest == RegOpA)
							{
								uiInstruction = 0x4d00;
								Set_ra(ref uiInstruction, RegDest);
								if(!Set_immediate(ref uiInstruction, lImmediate, 5, false))
								{
									return false;
								}
							}
							else
							{
								uiInstruction = 0xc6820100;
								Set_ra(ref uiInstruction, RegOpA);
								Set_rd(ref uiInstruction, RegDest);
								if(!Set_immediate(ref uiInstruction, lImmediate, 5, false))
								{
									return false;
								}
							}
						}
						else
						{
							return false;
						}
					}
					break;
				default:
					return false;
			}

			AppendInstruction(uiInstruction);					
			return true;
		}
		
		private bool CodeRotateRegister(Operator op, IRegister RegOpA, IRegister RegOpB, IRegister RegDest)
		{
			IRegister RegOpAWork = RegOpA;
			IRegister RegOpBWork = RegOpB;
			IRegister RegDestWork = RegDest;

			if(!IsDataRegister(RegOpA) || !IsDataRegister(RegOpB) || !IsDataRegister(RegDest))
			{
				if(bVersionGreaterEqualV3520)
					ChangeAllOperandsToDRegs(RegOpA, RegOpB, RegDest, ref RegOpAWork, ref RegOpBWork, ref RegDestWork);
				else
				{
					Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed",new object[]{Adapter.GetOperatorText(op)}));
					return false;
				}
			}

			IRegister RegWork = null;

			if(op == Operator.RotateRight)
			{
				RegWork = AllocateRegister(TypeClass.DInt);
				this.ms_Int64Union.m_long = -1;
				CodeOperatorConst(Operator.Mul, TypeClass.DInt, RegOpBWork, this.ms_Int64Union.m_long,
								  ref RegWork, false);

				RegOpBWork = RegWork;
			}

			uint uiInstruction = 0xc602c000;
			Set_ra(ref uiInstruction, RegOpBWork);
			Set_ra(ref uiInstruction, RegOpAWork);
			Set_rd(ref uiInstruction, RegDestWork);
			AppendInstruction(uiInstruction);					

			if(RegWork != null)
				FreeRegister(RegWork);
			CleanUpAllDRegOperands(RegOpA, RegOpB, RegDest, RegOpAWork, RegOpBWork, RegDestWork, MOVE_TO_ORGDEST);
			return true;
		}

		/// <summary>
		/// Rotates Reg by one bit within the type width. The bit that wraps around is isolated with
		/// a mask, moved to the other end and ORed in after Reg is shifted by one. Example: ROR of
		/// Byte 0x01 masks 1 and shifts it to 0x80, shifts Reg to 0, and ORs to 0x80. Bits above
		/// the width are not cleared here; CodeOperator does that after its loop.
		/// </summary>
		private void CodeRotateWithShifts(IRegister Reg, TypeClass tc, bool bLeft)
		{
			int nBits = Adapter.GetTypeSize(tc) * 8;
			Assert(nBits == 8 || nBits == 16 || nBits == 32, "this type is not supported for rotation (CodeRotateWithShifts)");

			uint uiBitMask = 1;
			if(bLeft) 
				uiBitMask = uiBitMask << (nBits - 1);

			this.ms_Int64Union.m_ulong = 0;
			this.ms_Int64Union.m_uint0 = uiBitMask;
			IRegister RegTmp = AllocateRegister(TypeClass.DWord);
			CodeLoadConstant(this.ms_Int64Union.m_long, TypeClass.DWord, RegTmp);
			CodeOperator(Operator.And, TypeClass.DWord, RegTmp, Reg, ref RegTmp);
			if(bLeft)
			{
				this.CodeShiftImmediate(Operator.ShiftRight, RegTmp, nBits - 1, RegTmp, true);
				this.CodeShiftImmediate(Operator.ShiftLeft, Reg, 1, Reg, true);
			}
			else
			{
				this.CodeShiftImmediate(Operator.ShiftLeft, RegTmp, nBits - 1, RegTmp, true);
				this.CodeShiftImmediate(Operator.ShiftRight, Reg, 1, Reg, true);
			}
			CodeOperator(Operator.Or, TypeClass.DWord, Reg, RegTmp, ref Reg);
			FreeRegister(RegTmp);
		}

		/// <summary>
		/// Reduces RegDest to the type's width; 4-byte and larger types return without code.
		/// </summary>
		private void CodeExtractType(IRegister RegDest, TypeClass tc, bool bSigned)
		{
			uint uiWidth = (uint)(Adapter.GetTypeSize(tc) * 8);
			CodeExtractBitsImmediate(RegDest, 0, uiWidth, RegDest, bSigned);
		}
		
		/// <summary>
		/// Packs the field as (uiPos &lt;&lt; 8) + uiWidth into a temporary register and emits the
		/// extract; position 0 and width 16, for example, give 0x0010. bSigned picks the variant
		/// that CodeConvert uses for sign extension. Widths of 32 or more return at once, and
		/// invalid positions or widths record an error.
		/// </summary>
		private void CodeExtractBitsImmediate(IRegister RegSrc, uint uiPos, uint uiWidth, IRegister RegDest, bool bSigned)
		{
			if(uiWidth >= 32)
				return;

			if(uiPos < 0 || uiWidth <= 0 ||(uiPos + uiWidth) > 32 || uiPos >= 32)
			{
				Adapter.AddError(UserErrorMessages.LoadString("ParamOutOfRangeInBitOp",new object[]{"EXTRACT_BITS"}));
				return;
			}

			IRegister RegDestWork = RegDest;
			IRegister RegOpAWork = RegSrc;

			if(!IsDataRegister(RegSrc) || !IsDataRegister(RegDest))
			{
				if(bVersionGreaterEqualV3520)
					Change1stOperandAndDestToDRegs(RegSrc, RegDest, ref RegOpAWork, ref RegDestWork);
				else
				{
					Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed",new object[]{"EXTRACT_BITS"}));
					return;
				}
			}

			uint uiImm = (uiPos << 8) + uiWidth;
			IRegister RegTmp = AllocateRegister(TypeClass.DInt);
			CodeLoadConstant(uiImm, RegTmp, false, -1);
			
			uint uiInstruction = (uint)(bSigned ? 0xc60a4000 : 0xc60a0000);
			Set_ra(ref uiInstruction, RegOpAWork);
			Set_rb(ref uiInstruction, RegTmp);
			Set_rd(ref uiInstruction, RegDestWork);
			AppendInstruction(uiInstruction);					
			
			FreeRegister(RegTmp);
			CleanUp1stDRegOperandAndDest(RegSrc, RegDest, RegOpAWork, RegDestWork, MOVE_TO_ORGDEST);
		}

		/// <summary>
		/// Loads a constant that fits 16 bits. Signed values from -64 to 63 use the short form
		/// chosen by register kind; others use a 32-bit form with a 16-bit field, signed or
		/// unsigned according to bSigned. Too-large constants assert and return null. Example:
		/// signed 50 uses the short form, 1000 the long one.
		/// </summary>
		private InstructionEntry CodeMoveImmediate(long lImmediate, IRegister RegDest, bool bSigned)
		{
			uint uiInstruction = 0;
			if(bSigned && FitsInImmediate(lImmediate, 7, bSigned)
				&& (IsDataRegister(RegDest) || IsAddressRegister(RegDest)))
			{
				uiInstruction = (uint)(IsDataRegister(RegDest) ? 0x6000 : 0x6800);
				Set_ra(ref uiInstruction, RegDest);
				Set_immediate(ref uiInstruction, lImmediate, 7, bSigned);
			}
			else if(FitsInImmediate(lImmediate, 16, bSigned))
			{
				uiInstruction = (uint)(bSigned ? 0xe1200000 : 0xe1800000);
				Set_reg32(ref uiInstruction, RegDest);
				Set_immMod(ref uiInstruction, lImmediate, 0, 16, 0, bSigned);
			}
			else
			{
				Assert(false, "constant is too big (CodeMoveImmediate)");
				return null;
			}

			return AppendInstruction(uiInstruction);
		}

		/// <summary>
		/// Writes one 16-bit half, low or high according to bLow. The returned entry is what
		/// CodeLoadConstant attaches a relocation to.
		/// </summary>
		private InstructionEntry CodeMoveImmediateHalf(ushort usImmediate, IRegister RegDest,
													   bool bLow, bool bSigned)
		{			
			uint uiInstruction = (uint)(bLow ? 0xe1000000 : 0xe1400000);
			Set_reg32(ref uiInstruction, RegDest);
			if(!Set_immMod(ref uiInstruction, usImmediate, 0, 16, 0, bSigned))
			{
				Assert(false, "constant is too big (CodeMoveImmediateHalf)");
				return null;
			}

			return AppendInstruction(uiInstruction);
		}

		/// <summary>
		/// Uses the group-aware encoders, so any pair of registers can be moved, including R_A0 and
		/// R_RA. With bDoubleMove the partner is moved too, and the destination must then also have
		/// a partner.
		/// </summary>
		private void CodeMoveRegister(IRegister RegSrc, IRegister RegDest, bool bDoubleMove)
		{
			uint uiInstruction = 0x3000;
			Set_regA(ref uiInstruction, RegSrc);
			Set_regB(ref uiInstruction, RegDest);
			AppendInstruction(uiInstruction);

			if(RegSrc.PartnerReg != null & bDoubleMove)
			{
				Assert(RegDest.PartnerReg != null, "should be a double move but is not a double register (CodeMoveRegister)");
				CodeMoveRegister(RegSrc.PartnerReg, RegDest.PartnerReg, bDoubleMove);
			}
		}

		/// <summary>
		/// The condition flag is set from a data register. From V3.5.2, an address register is
		/// copied into a temporary data register first.
		/// </summary>
		private void CodeMoveRegister2CC(IRegister RegSrc)
		{
			IRegister RegSrcWork = RegSrc;
			if(!IsDataRegister(RegSrc))
			{
				if(bVersionGreaterEqualV3520)
					ChangeOperandToDReg(RegSrc, ref RegSrcWork);
				else
				{
					Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed",new object[]{"SET_CC"}));
					return;
				}
			}

			uint uiInstruction = 0x208;
			Set_ra(ref uiInstruction, RegSrcWork);
			AppendInstruction(uiInstruction);

			CleanUpDRegOperand(RegSrc, RegSrcWork, MOVE_TO_ORGDEST);
		}

		/// <summary>
		/// Moves the flag into RegDest, preceded by an inversion word when bNegate is set, so
		/// RegDest ends up 0 or 1. An address destination receives the value through a temporary
		/// data register.
		/// </summary>
		private void CodeMoveCC2Register(IRegister RegDest, bool bNegate)
		{
			IRegister RegDestWork = RegDest;
			if(!IsDataRegister(RegDest))
			{
				if(bVersionGreaterEqualV3520)
					ChangeOperandToDReg(RegDest, ref RegDestWork);
				else
				{
					Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed",new object[]{"GET_CC"}));
					return;
				}
			}

			if(bNegate)
				this.AppendInstruction(0x0218);

			uint uiInstruction = 0x200;
			this.Set_ra(ref uiInstruction, RegDestWork);
			this.AppendInstruction(uiInstruction);

			CleanUpDRegOperand(RegDest, RegDestWork, MOVE_TO_ORGDEST);
		}
		/// <summary>
		/// Extends the register's value from the width of tc to 32 bits, with sign extension or
		/// zero extension according to tc's signedness.
		/// </summary>
		public void CodeExtendRegister(TypeClass tc, IRegister Reg)
		{
			IRegister RegWork = Reg;
			if(!IsDataRegister(Reg))
			{
				if(bVersionGreaterEqualV3520)
					ChangeOperandToDReg(Reg, ref RegWork);
				else
				{
					Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed",new object[]{"ExtendRegister"}));
					return;
				}
			}
			if(Adapter.IsSigned(tc))
				CodeSignExtend(RegWork, tc);
			else
				CodeZeroExtend(RegWork, tc);

			CleanUpDRegOperand(Reg, RegWork, MOVE_TO_ORGDEST);
		}
		/// <summary>
		/// Shifts left and then arithmetically right by 32 minus the width. Example: SInt 0x80
		/// shifts by 24 to 0x80000000 and back to 0xFFFFFF80.
		/// </summary>
		private void CodeSignExtend(IRegister DReg, TypeClass tc)
		{
			int nShift = 32 - (Adapter.GetTypeSize(tc) * 8);
			if(nShift <= 0)
				return;
			if(!IsDataRegister(DReg))
			{
				if(bVersionGreaterEqualV3520)
					Assert(false, "An address register will get sign extended");
				else
				{
					Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed",new object[]{"SignExtend"}));
					return;
				}
			}
			CodeShiftImmediate(Operator.ShiftLeft, DReg, nShift, DReg, true);
			CodeShiftImmediate(Operator.ShiftRight, DReg, nShift, DReg, false);
		}

		/// <summary>
		/// ANDs with 0xFF for 8-bit types and with 0xFFFF for wider types below 32 bits; 32-bit
		/// types need nothing.
		/// </summary>
		private void CodeZeroExtend(IRegister DReg, TypeClass tc)
		{
			int nWidth = (Adapter.GetTypeSize(tc) * 8);
			if(nWidth == 32)
				return;
			Assert((nWidth < 32), "Invalid type for zero extension");

			if(!IsDataRegister(DReg))
			{
				if(bVersionGreaterEqualV3520)
					Assert(false, "An address register will get zero extended");
				else
				{
					Adapter.AddError(UserErrorMessages.LoadString("NoPointersAllowed",new object[]{"ZeroExtend"}));
					return;
				}
			}
			uint uiExtVal = (uint)((1 << 8) - 1);
			if(nWidth > 8)
				uiExtVal = (uint)((1 << 16) - 1);
			IRegister RegTmp = AllocateRegister(TypeClass.DWord);
			CodeLoadConstant(uiExtVal, RegTmp, false, -1);
			CodeOperator(Operator.And, TypeClass.DWord, RegTmp, DReg, ref DReg);
			FreeRegister(RegTmp);
		}

		/// <summary>
		/// From V3.5.3, references, pointers and every non-scalar type need an address register;
		/// before that, references, pointers, strings and Userdef do. AllocateRegister and
		/// CodeOperator use this to choose register kinds.
		/// </summary>
		private bool TypeNeedsAddressRegister(TypeClass tc)
		{
			if(bVersionGreaterEqualV3530)
			{
				if(tc == TypeClass.Reference || tc == TypeClass.Pointer || !this.Adapter.IsScalar(tc))
					return true;
			}
			else
			{
				if(tc == TypeClass.Reference || tc == TypeClass.Pointer || this.Adapter.IsString(tc) || tc == TypeClass.Userdef)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Relies on the comparison operators occupying the ranges Eq..Less and Less2..Neq2 of the
		/// Operator enumeration.
		/// </summary>
		private bool IsComparison(Operator op)
		{
			if((op >= Operator.Eq && op <= Operator.Less)
				||(op >= Operator.Less2 && op <= Operator.Neq2))
				return true;
			return false;
		}
		
		/// <summary>
		/// Tests whether lImmediate is a power of two and returns its exponent in lShift: 8 gives
		/// 3, while 6 gives false. Negative values give NaN, which equals nothing, so they return
		/// false too.
		/// </summary>
		private bool IsResolvableByShift(long lImmediate, ref long lShift)
		{
			double dShift = Math.Log((double)lImmediate, 2);
			lShift = (long)dShift;
			return dShift == (double)lShift;
		}
		#endregion	// Protected Functions

		#region Misc Functions

		#region IRiscBackEnd4 members

		// adapts the address of a call function

		public void DoRelocation(Stream bytestream, int uiCodeOffset, int uiDataBaseAddress)
		{
			// Patches a two-instruction constant load. The 16-bit immediates are the low halves of
			// the two instructions, which the code holds second (a 32-bit instruction is written
			// high half first): the first instruction holds the low half of the address and the
			// second the high half. The base is added to the full 32-bit value so a carry reaches the high
			// half. The stream position is restored afterwards.
			long lPrevPos = bytestream.Position;

			// The same 4-byte buffer is used for both reads and both writes.
			byte[] Bytes = new byte[4];

			Int32Union iuFirstPart = Int32Union.Empty();
			Int32Union iuSecondPart = Int32Union.Empty();

			Int32Union iuModAddr = Int32Union.Empty();

			bytestream.Position = uiCodeOffset;
			bytestream.Read(Bytes, 0, 4);
			iuFirstPart.SetBytes(Bytes);

			bytestream.Position = uiCodeOffset + 4;
			bytestream.Read(Bytes, 0, 4);
			iuSecondPart.SetBytes(Bytes);

			// merge both parts of the instruction to get the 
			// physical address of the function
			iuModAddr.m_ushort0 = iuFirstPart.m_ushort1;
			// Example: halves 0x5678 (first) and 0x1234 (second) form 0x12345678. With 0x1234FFF0
			// and a base of 0x10 the sum is 0x12350000, so the high half changes as well.
			iuModAddr.m_ushort1 = iuSecondPart.m_ushort1;

			// add the databaseaddress to the function address
			iuModAddr.m_uint = iuModAddr.m_uint + (uint) uiDataBaseAddress;

			// split the result in the both parts of the instruction
			iuFirstPart.m_ushort1 = iuModAddr.m_ushort0;
			iuSecondPart.m_ushort1 = iuModAddr.m_ushort1;

			bytestream.Position = uiCodeOffset;
			iuFirstPart.ToArray(0, Bytes);
			bytestream.Write(Bytes, 0, 4);

			bytestream.Position = uiCodeOffset + 4;
			iuSecondPart.ToArray(0, Bytes);
			bytestream.Write(Bytes, 0, 4);


			// set back to underlying original position
			bytestream.Position = lPrevPos;
		}

		/// <summary>
		/// Same sequence as CodeLoadConstant(string), but the string entry is built from the given
		/// bytes, so no encoding is chosen here.
		/// </summary>
		public void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister RegDest)
		{
			IRegister RegSave = this.AllocateRegister(TypeClass.DWord);
			CodeMove(R_RA, RegSave);

			CodeMoveImmediate(2, RegDest, false);

			uint uiInstruction = 0x70;
			Set_ra(ref uiInstruction, RegDest);
			AppendInstruction(uiInstruction);

			StringConstantEntry stringEntry = null;
			stringEntry = new StringConstantEntry(st, bytes);

			uiInstruction = 0x2000;
			if(Set_PCrelm2(ref uiInstruction, (int)stringEntry.CodeSize + 2, 13))
			{
				CodeMove(R_RA, RegDest);
				CodeAddImmediate(RegDest, 6, RegDest);
				AppendInstruction(uiInstruction);
			}
			else
			{
				CodeMove(R_RA, RegDest);
				CodeAddImmediate(RegDest, 8, RegDest);
				uiInstruction = 0xe2000000;
				if(!Set_PCrelm2(ref uiInstruction, (int)stringEntry.CodeSize + 4, 25))
				{
					Adapter.AddError(UserErrorMessages.LoadString("StringTooBig", new object[0]));
					FreeRegister(RegSave);
					return;
				}
				AppendInstruction(uiInstruction);
			}
			m_code.AppendEntry(stringEntry);

			CodeMove(RegSave, R_RA);
			FreeRegister(RegSave);
		}

		#endregion

		#region IRiscBackEnd5 members
		/// <summary>
		/// Compiled ROM code is reported as supported from V3.5.0.30. Debugging is reported as
		/// supported on every version, and every other property as not supported.
		/// </summary>
		public bool GetProperty(CodegeneratorProperties cgpProperty)
		{
			if(bVersionGreaterEqualV35030 && cgpProperty == CodegeneratorProperties.cgpCompiledROM)
				return true;
			if(cgpProperty == CodegeneratorProperties.cgpIsDebuggingSupported)
				return true;
			return false;
		}

		public int StringConstantAlignment
		{
			get{ return 4;}
		}
    #endregion

    #region IRiscBackEnd6 members
    public IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget)
    {
      Assert(false, "Not implemented");
      return null;
    }
    #endregion

		#region IRiscBackEnd7 members
		/// <summary>
		/// With no FPU, real arithmetic reaches the real32 and real64 helpers chosen by
		/// NeedsExternalFunctionCall.
		/// </summary>
		public bool FPUSupport { get { return false; } }
		#endregion

    #region IRiscBackend8 memebr

    public bool SupportSetNextStatement
    {
      get { return false; }
    }

    #endregion

    #region IRiscBackend9 memebr

    public int FloatingGPRegister
    {
      get { return -1; }
    }

    #endregion

		#region PrivateFunctions
		/// <summary>
		/// Only an address register is copied into a new DInt data register; for a data register
		/// DRegOp is left unchanged. A temporary made here must be released with
		/// CleanUpDRegOperand.
		/// </summary>
		private void ChangeOperandToDReg(IRegister RegOp, ref IRegister DRegOp)
		{
			if(IsAddressRegister(RegOp))
			{
				DRegOp = this.AllocateRegister(TypeClass.DInt);				
				CodeMove(RegOp, DRegOp);
			}
		}
		/// <summary>
		/// If RegOpA is an address register, it is copied into a new data register, which also
		/// serves as the destination when RegOpA is the destination. Otherwise an address
		/// destination gets its own new data register, left unloaded because it is only written.
		/// Pair this with CleanUp1stDRegOperandAndDest or CleanUp1stDRegOperandAndChangeToNewDest.
		/// </summary>
		private void Change1stOperandAndDestToDRegs(IRegister RegOpA, IRegister RegDest,
													ref IRegister DRegOpA, ref IRegister DRegDest)
		{
			if(IsAddressRegister(RegOpA))
			{
				DRegOpA = this.AllocateRegister(TypeClass.DInt);
				CodeMove(RegOpA, DRegOpA);
				if(RegOpA == RegDest)
					DRegDest = DRegOpA;
			}
			if(IsAddressRegister(RegDest) && RegOpA != RegDest)
			{
				DRegDest = this.AllocateRegister(TypeClass.DInt);
			}
		}

		private void ChangeAllOperandsToDRegs(IRegister RegOpA, IRegister RegOpB, IRegister RegDest,
													 ref IRegister DRegOpA, ref IRegister DRegOpB,
													 ref IRegister DRegDest)
		{
			Change1stOperandAndDestToDRegs(RegOpA, RegDest, ref DRegOpA, ref DRegDest);
			ChangeOperandToDReg(RegOpB, ref DRegOpB);
		}
		/// <summary>
		/// When a temporary was made, it is optionally copied back into the original register and
		/// then freed.
		/// </summary>
		private void CleanUpDRegOperand(IRegister RegOp, IRegister DRegOp, bool bMove)
		{
			if(RegOp != DRegOp)
			{
				if(bMove == MOVE_TO_ORGDEST)
					CodeMove(DRegOp, RegOp);
				FreeRegister(DRegOp);
			}
		}
		/// <summary>
		/// A separate destination temporary is copied back into RegDest when bMove is
		/// MOVE_TO_ORGDEST, and freed unless it is also operand A's temporary. Operand A's
		/// temporary is freed in every case.
		/// </summary>
		private void CleanUp1stDRegOperandAndDest(IRegister RegOpA, IRegister RegDest,
												  IRegister DRegOpA, IRegister DRegDest,
												  bool bMove)
		{
			if(DRegDest != RegDest)
			{
				if(bMove == MOVE_TO_ORGDEST)
					CodeMove(DRegDest, RegDest);
				if(DRegDest != DRegOpA)
					FreeRegister(DRegDest);
			}
			if(RegOpA != DRegOpA)
				FreeRegister(DRegOpA);
		}
		/// <summary>
		/// Instead of copying back, this frees the caller's destination and hands over the
		/// temporary through ref RegDest. When the destination shared operand A's temporary, that
		/// temporary becomes the result.
		/// </summary>
		private void CleanUp1stDRegOperandAndChangeToNewDest(IRegister RegOpA, ref IRegister RegDest,
															 IRegister DRegOpA, IRegister DRegDest)
		{
			if(DRegDest != RegDest && DRegDest != DRegOpA)
			{
				FreeRegister(RegDest);
				RegDest = DRegDest;
			}
			if(RegOpA != DRegOpA)
			{
				if(DRegDest == DRegOpA)
				{
					FreeRegister(RegDest);
					RegDest = DRegOpA;
				}
				else
					FreeRegister(DRegOpA);
			}
		}
		/// <summary>
		/// Operand B is only read, so its temporary is freed without copying back.
		/// </summary>
		private void CleanUpAllDRegOperands(IRegister RegOpA, IRegister RegOpB, IRegister RegDest,
											IRegister DRegOpA, IRegister DRegOpB, IRegister DRegDest,
										    bool bMove)
		{
			CleanUp1stDRegOperandAndDest(RegOpA, RegDest, DRegOpA, DRegDest, bMove);
			CleanUpDRegOperand(RegOpB, DRegOpB, NO_MOVE);
		}
		#endregion // Private functions
		#endregion

		#region IRiscBackend10 members
		public int GetExternalInputSize(int iIndexInput, IVariable varInput)
		{
			return -1;
		}
		#endregion

		#region IRiscBackend11 members

		/// <summary>
		/// Returns true for every type and direction, so atomic accesses always go through a call.
		/// </summary>
		public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
		{
			return true;
		}

		#endregion
	}
}
