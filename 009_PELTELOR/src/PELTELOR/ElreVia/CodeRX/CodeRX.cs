/*
 * Generates byte-encoded machine code for one compiled routine at a time on behalf of a RISC front
 * end. The call order is: Setup, then Initialize once to bind the register manager and the
 * reserved registers, then per routine GeneratePOUProlog, the Code* emitters, GeneratePOUEpilog
 * and GenerateCode. Every emitter appends Instruction or BranchInstruction entries to the shared
 * m_code list. The prolog keeps placeholder instructions that the epilog and GenerateCode later
 * rewrite or clear, once the used registers and the string-table size are known. m_globaldatainfo
 * caches what the reloadable data pointer holds and is invalidated wherever that register may
 * change. Under MotorolaByteOrder, string constants go into a table appended after the code and
 * the code part is byte-swapped word by word; otherwise strings are embedded inline.
 */
#pragma warning disable 1591

namespace PELTELOR.ElreVia.CodeRX
{
	#region namespace imports
	
	using System;
	using System.IO;
	using System.Collections;
	using System.Collections.Generic;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.LanguageModel;
	using _3S.ElreVia.Utilities;
	using _3S.ElreVia.Core.TargetSettings;
	
	#endregion
	
	#region [TypeGuid()] attribute
	
	[TypeGuidAttribute("{6CBEEF4A-08EC-4110-828B-14BE8A10332D}")]
	
	#endregion
	
	
	public class CodeRX : IRiscBackEnd12, IRiscBackEndMisalignedAccess
	{	
		#region local constants / fields
		
		/// <summary>
		/// Scratch unions that split immediates into bytes for the
		/// Make16/Code16/Make24/Code24/Make32/Code32 helpers; each call overwrites them, so they
		/// hold no value from one call to the next.
		/// </summary>
		private Int16Union m_Int16Union = new Int16Union();
		private Int32Union m_Int32Union = new Int32Union();
		
		/// <summary>
		/// Fetched from the register manager on every access rather than cached; the block copy and
		/// the STRING compare use register 3 as their count operand and save it around the
		/// instruction only while it holds a live value.
		/// </summary>
		private IRegister R_3
		{ get { return m_RegMan.GetRegister(3, RegisterType.gp);} }
		/// <summary>
		/// Fixed register roles assigned in Initialize. R_GP_FIX is loaded with the fixed data area
		/// base at system entry. R_GP_FLOAT is a reloadable data pointer tracked by
		/// m_globaldatainfo and also serves as scratch. R_IP, R_FP and R_SP are the instance, frame
		/// and stack pointers. R_BP receives the debug handler value at system entry, and R_PRM
		/// takes SP before external calls and serves as the block-copy destination.
		/// </summary>
		private IRegister R_GP_FIX = null;
		private IRegister R_GP_FLOAT = null;
		private IRegister R_IP = null;
		private IRegister R_FP = null;
		private IRegister R_BP = null;
		private IRegister R_SP = null;
		private IRegister R_PRM = null;
		/// <summary>
		/// Created only under MotorolaByteOrder; holds the address of the string constant table
		/// that GenerateCode appends after the code.
		/// </summary>
		private IRegister R_CONSTANTTABLE = null;
		
		/// <summary>
		/// Supplies the default register manager and compiled-code objects and takes over MIN/MAX,
		/// 64-bit compares and WSTRING compares that this class does not emit inline.
		/// </summary>
		private IRiscFrontEnd m_frontend = null;
		private IRiscFrontEnd FrontEnd
		{
			get { return m_frontend; }
		}
		
		/// <summary>
		/// Type queries (size, signedness, scalar, 64-bit), unique label names and error reporting
		/// all go through this adapter.
		/// </summary>
		private ICodeAdapter m_adapter = null;
		public ICodeAdapter Adapter {
			get { return m_adapter; }
		}
		
		
		/// <summary>
		/// Used only by the prolog, to look up the SysCpuDebugHandler signature.
		/// </summary>
		private IScope m_scope = null;
		/// <summary>
		/// Instruction list of the routine being generated. GeneratePOUProlog replaces it with a
		/// fresh object, so every emitter depends on the prolog having run first.
		/// </summary>
		private IRiscCompiledCode3 m_code = null;
		/// <summary>
		/// Null when the compiled-code object does not implement IRiscCompiledCode5; before-call
		/// breakpoints are then silently skipped.
		/// </summary>
		private IRiscCompiledCode5 Code5 {
		  get { return (m_code as IRiscCompiledCode5); }
		}
		private IRegisterManager2 m_RegMan = null;
		/// <summary>
		/// Set by Setup. Initialize reads it to decide the role of register 10, so Setup must run
		/// before Initialize.
		/// </summary>
		private bool _bMotorolaByteOrder = false;
		/// <summary>
		/// Running byte count of pushes minus pops emitted by this class (4 per register) and its
		/// peak; both are reset in every prolog.
		/// </summary>
		private int m_nCodegenStack = 0;
		private int m_nMaxCodegenStack = 0;
		/// <summary>
		/// Placeholder for the saved-register push, emitted in the prolog and rewritten or cleared
		/// by GeneratePOUEpilog.
		/// </summary>
		private Instruction m_instrPrologPush;
		/// <summary>
		/// Set only under MotorolaByteOrder; GenerateCode clears it when the routine never created
		/// a string table.
		/// </summary>
		private Instruction m_instrPrologGetPC;
		/// <summary>
		/// 32-bit ADD placeholder that GenerateCode patches with the padded code size to form the
		/// table pointer, or clears when no table exists.
		/// </summary>
		private Instruction m_instrPrologComputeConstantTablePointer;
		/// <summary>
		/// Set by reading InstancePointer; tells the epilog to include R_IP in the save range.
		/// </summary>
		private bool m_bInstancePointerUsed = false;
		/// <summary>
		/// Created lazily by the first string constant under MotorolaByteOrder. When non-null, it
		/// forces R_CONSTANTTABLE into the epilog save range and the table to be appended in
		/// GenerateCode.
		/// </summary>
		private StringConstantTable m_StringConstantTable = null;	 
		#endregion


		
		#region compiler version	
		/// <summary>
		/// Each flag asks the compiler version manager on every read whether the active compiler
		/// version is at least the one in its name; the branches that test them keep the older and
		/// newer behaviour side by side.
		/// </summary>
		public bool bVersionGreaterEqualV35350 {
		  get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 50); }
		}

		public bool bVersionGreaterEqualV35360 {
		  get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 60); }
		}

		public bool bVersionGreaterEqualV35800 {
		  get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); }
		}
		
		public bool bVersionGreaterEqualV351400 {
			get{ return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0); }
		}

		public bool bVersionGreaterEqualV351500 {
			get{ return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0); }
		}
		#endregion



		#region IRiscBackEnd Implementation

		#region public void Setup(ITargetSettings targetSettings)
		/// <summary>
		/// Reads only the byte-order setting; nothing else from the target settings is kept.
		/// </summary>
		public void Setup(ITargetSettings targetSettings)
		{
			_bMotorolaByteOrder = LocalTargetSettings.MotorolaByteOrder.GetBoolValue(targetSettings);
		}
		#endregion

		#region public void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope)
		/// <summary>
		/// Binds the front end, adapter and scope and builds the register layout. Registers created
		/// but not passed to AddRegister (0, 1, 2, 6, 7, 8, 9, and 10 under Motorola order) are
		/// kept out of the allocation list and stay reserved for their fixed roles.
		/// </summary>
		public void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope)
		{
			m_frontend = frontend;
			m_adapter = adapter;
			m_scope = scope;
			
			// register
			m_RegMan = FrontEnd.CreateDefaultRegisterManager() as IRegisterManager2;
			
			R_SP = m_RegMan.CreateRegister(0, RegisterType.gp);
			R_PRM = m_RegMan.CreateRegister(1, RegisterType.gp);
			R_GP_FLOAT = m_RegMan.CreateRegister(2, RegisterType.gp);
			R_FP = m_RegMan.CreateRegister(6, RegisterType.gp);
			R_BP = m_RegMan.CreateRegister(7, RegisterType.gp);
			R_GP_FIX = m_RegMan.CreateRegister(8, RegisterType.gp);
			R_IP = m_RegMan.CreateRegister(9, RegisterType.gp);
			// Register 10 is either the constant-table pointer (Motorola order) or an ordinary
			// allocatable register.
			if (MotorolaByteOrder)
			{
				R_CONSTANTTABLE = m_RegMan.CreateRegister(10, RegisterType.gp);
			}
			if (!MotorolaByteOrder)
			{
				m_RegMan.AddRegister(m_RegMan.CreateRegister(10, RegisterType.gp));
			}
			
			// postfix expression registers
			m_RegMan.AddRegister(m_RegMan.CreateRegister(11, RegisterType.gp));
			// Registers 11 and 12 are also what AllocateRegisterPair creates as a fallback when it
			// cannot find two free registers.
			m_RegMan.AddRegister(m_RegMan.CreateRegister(12, RegisterType.gp));
			
			// for misaligned
			m_RegMan.AddRegister(m_RegMan.CreateRegister(13, RegisterType.gp));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(14, RegisterType.gp));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(15, RegisterType.gp));

			m_RegMan.AddRegister(m_RegMan.CreateRegister(4, RegisterType.gp));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(5, RegisterType.gp));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(3, RegisterType.gp));

			// validate register column not yet used here
			Assert(IsCalleeSavedRegister(R_FP), "Invalid register usage");
			// These checks tie the fixed roles to IsCalleeSavedRegister (registers 0 and 6 to 13).
			// PrepareCall and CodeCall save around calls only the registers outside that set, so
			// the reserved pointers must be inside it and R_GP_FLOAT outside.
			Assert(IsCalleeSavedRegister(R_IP), "Invalid register usage");
			Assert(IsCalleeSavedRegister(R_BP), "Invalid register usage");
			Assert(IsCalleeSavedRegister(R_GP_FIX), "Invalid register usage");
			Assert(!IsCalleeSavedRegister(R_GP_FLOAT), "Invalid register usage");
			if (MotorolaByteOrder)
			{
				Assert(IsCalleeSavedRegister(R_CONSTANTTABLE), "Invalid register usage");
			}
		}
		#endregion 

		#region public IRiscOptions Options {get;}
		public IRiscOptions Options {
			get { return null; }
		}
		#endregion

		#region public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
		/// <summary>
		/// Decides whether a type conversion needs a runtime helper instead of inline code. On
		/// true, stFunctionName names the helper and tcWithType gives the type class paired with
		/// it; users means no type is attached. The cases are tested in order: STRING source,
		/// WSTRING source, STRING/WSTRING target, REAL/LREAL on either side, then the 64-bit
		/// integer rules. Example: LINT to STRING goes through the default branch into the
		/// STRING-target switch and returns any64_to_string with tcWithType = lint.
		/// </summary>
		public bool NeedsExternalFunctionCall(
		  IConversionExpression conv, 
		  ref string stFunctionName, 
		  ref TypeClass tcWithType
		  )
		{
			TypeClass tcFrom = conv.From;
			TypeClass tcTo = conv.To;
			
			// Identical classes return before the out parameters are reset, so they keep the
			// caller's values.
			if (tcFrom == tcTo)
				return false;

			stFunctionName = String.Empty;
			tcWithType = TypeClass.users;
			switch (tcFrom)
			{
			case TypeClass.instanceof_string: switch(tcTo)
					{
					  case TypeClass.real:
						stFunctionName = CGConstants.string_to_real32;
						return true;
					  case TypeClass.lreal:
						stFunctionName = CGConstants.string_to_real64;
						return true;
					  case TypeClass.wstring:
						stFunctionName = CGConstants.string_to_wstring;
						return true;
					  case TypeClass.any64bit:
					  case TypeClass.lint:
					  case TypeClass.ulint:
					  case TypeClass.ltime:
					  case TypeClass.ldate:
					  case TypeClass.ldate_and_time:
					  case TypeClass.ltime_of_day:
						tcWithType = tcTo;
						stFunctionName = CGConstants.string_to_any64;
						return true;
					  default:
						// Any other target, e.g. DINT or TIME, uses the 32-bit helper with the
						// target class attached.
						tcWithType = tcTo;
						stFunctionName = CGConstants.string_to_any32;
						return true;
					}
			 case TypeClass.wstring: switch(tcTo)
					{
					  case TypeClass.real:
						stFunctionName = CGConstants.wstring_to_real32;
						return true;
					  case TypeClass.lreal:
						stFunctionName = CGConstants.wstring_to_real64;
						return true;
					  case TypeClass.instanceof_string:
						stFunctionName = CGConstants.wstring_to_string;
						return true;
					  case TypeClass.any64bit:
					  case TypeClass.lint:
					  case TypeClass.ulint:
					  case TypeClass.ltime:
					  case TypeClass.ldate:
					  case TypeClass.ldate_and_time:
					  case TypeClass.ltime_of_day:
						tcWithType = tcTo;
						stFunctionName = CGConstants.wstring_to_any64;
						return true;
					  default:
						tcWithType = tcTo;
						stFunctionName = CGConstants.wstring_to_any32;
						return true;
					}
			 default: switch(tcTo)
					{
					  case TypeClass.instanceof_string:
						switch(tcFrom)
						{
							case TypeClass.real:
							tcWithType = tcFrom;
							stFunctionName = CGConstants.new_real32_to_string;
							return true;
							case TypeClass.lreal:
							tcWithType = tcFrom;
							stFunctionName = CGConstants.real64_to_string;
							return true;
							case TypeClass.any64bit:
							case TypeClass.lint:
							case TypeClass.ulint:
							case TypeClass.ltime:
							case TypeClass.ldate:
							case TypeClass.ldate_and_time:
							case TypeClass.ltime_of_day:
							tcWithType = tcFrom;
							stFunctionName = CGConstants.any64_to_string;
							return true;
							default:
							tcWithType = tcFrom;
							stFunctionName = CGConstants.any32_to_string;
							return true;
						}
					  case TypeClass.wstring:
						switch(tcFrom)
						{
							case TypeClass.real:
							tcWithType = tcFrom;
							stFunctionName = CGConstants.new_real32_to_wstring;
							return true;
							case TypeClass.lreal:
							tcWithType = tcFrom;
							stFunctionName = CGConstants.real64_to_wstring;
							return true;
							case TypeClass.any64bit:
							case TypeClass.lint:
							case TypeClass.ulint:
							case TypeClass.ltime:
							case TypeClass.ldate:
							case TypeClass.ldate_and_time:
							case TypeClass.ltime_of_day:
							tcWithType = tcFrom;
							stFunctionName = CGConstants.any64_to_wstring;
							return true;
							default:
							tcWithType = tcFrom;
							stFunctionName = CGConstants.any32_to_wstring;
							return true;
						}
					  default: 
						// From here on neither side is STRING or WSTRING.
						if (tcFrom == TypeClass.real) 
						{
							if (tcTo == TypeClass.lreal)
							{
								stFunctionName = CGConstants.real32_to_real64;
								return true;
							}
							if (Is64BitType(tcTo))
							{
								// The LTIME family is passed to the helper as any64bit; LINT,
								// ULINT and any64bit keep their own class.
								if (IsLTimeType(tcTo))
									tcWithType = TypeClass.any64bit;
								else
									tcWithType = tcTo;
								stFunctionName = CGConstants.real32_to_any64;
								return true;
							}
							tcWithType = tcTo;
							stFunctionName = CGConstants.real32_to_any32;
							return true;
						}
						else if (tcFrom == TypeClass.lreal) 
						{
							if (tcTo == TypeClass.real)
							{
								stFunctionName = CGConstants.real64_to_real32;
								return true;
							}
							if (Is64BitType(tcTo))
							{
								if (IsLTimeType(tcTo))
									tcWithType = TypeClass.any64bit;
								else
									tcWithType = tcTo;
								stFunctionName = CGConstants.real64_to_any64;
								return true;
							}
							tcWithType = tcTo;
							stFunctionName = CGConstants.real64_to_any32;
							return true;
						}
						else if (tcTo == TypeClass.real) 
						{
							if (Is64BitType(tcFrom))
							{
								if (IsLTimeType(tcFrom))
									tcWithType = TypeClass.any64bit;
								else
									tcWithType = tcFrom;
								stFunctionName = CGConstants.any64_to_real32;
								return true;
							}
							// A 32-bit non-real source converted to REAL returns false, so
							// CodeConvert emits the inline ITOF instead.
							return false;
						}
						else if (tcTo == TypeClass.lreal)
						{
							if (Is64BitType(tcFrom))
							{
								if (IsLTimeType(tcFrom))
									tcWithType = TypeClass.any64bit;
								else
									tcWithType = tcFrom;
								stFunctionName = CGConstants.any64_to_real64;
								return true;
							}
							tcWithType = tcFrom;
							stFunctionName = CGConstants.any32_to_real64;
							return true;
						}

						// These two flags cover only any64bit, lint, ulint and ltime, a narrower
						// set than Is64BitType.
						bool bFrom64 = tcFrom == TypeClass.any64bit || tcFrom == TypeClass.lint || tcFrom == TypeClass.ulint || tcFrom == TypeClass.ltime;
						bool bTo64 = tcTo == TypeClass.any64bit || tcTo == TypeClass.lint || tcTo == TypeClass.ulint || tcTo == TypeClass.ltime;
						// A 64-bit source converted to TIME_OF_DAY uses the int64_to_any32 helper
						// with the target class attached.
						if (bFrom64 && tcTo == TypeClass.time_of_day)
						{
							tcWithType = tcTo;
							stFunctionName = CGConstants.int64_to_any32;
							return true;
						}
						if (bTo64 && !bFrom64)
						{
							if (!Adapter.IsSigned(tcFrom))
								return false;
							if (bVersionGreaterEqualV35800)
								return false;
							tcWithType = tcFrom;
							stFunctionName = CGConstants.any32_to_int64;
							return true;
						}
						return false;
					}
			}
		}

		/// <summary>
		/// True for LINT, ULINT, any64bit and the four LTIME-family classes.
		/// </summary>
		private static bool Is64BitType(TypeClass tc)
		{
			return tc == TypeClass.any64bit || tc == TypeClass.lint || tc == TypeClass.ulint || IsLTimeType(tc);
		}

		private static bool IsLTimeType(TypeClass tc)
		{
			return tc == TypeClass.ltime || tc == TypeClass.ldate || tc == TypeClass.ldate_and_time || tc == TypeClass.ltime_of_day;
		}
		#endregion


		#region public bool NeedsExternalFunctionCall(IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType)
		/// <summary>
		/// Decides which operators are delegated to runtime helpers. The operand class comes from
		/// the first operand's dereferenced type, and each flag is true if either the operator
		/// class or that operand class matches. A comparison on LREAL operands therefore still
		/// selects real64_eq even though the operator class is a boolean result. Operators that
		/// return false are emitted inline by CodeOperator or CodeOperatorConst.
		/// </summary>
		public bool NeedsExternalFunctionCall(
		  IOperatorExpression op, 
		  TypeClass tcOperator, 
		  ref string stFunctionName, 
		  ref TypeClass tcWithType
		)
		{
			tcWithType = TypeClass.users;
			// With no operands, e.g. for get_time, the operand class falls back to the operator's
			// class.
			TypeClass tcOperand = tcOperator;
			
			if (op.Operands.Length != 0) 
			{
				tcOperand = op.Operands[0].Type.DeRefType.Class;
			}
			
			bool bOpOrOperandIsReal = Adapter.IsReal(tcOperator) || Adapter.IsReal(tcOperand);
			bool bOpOrOperandIsLReal = tcOperator == TypeClass.lreal || tcOperand == TypeClass.lreal;
			bool bOpOrOperandIsLInt = Adapter.IsLInteger(tcOperator) || Adapter.IsLInteger(tcOperand);
			bool bOpOrOperandIsSigned = Adapter.IsSigned(tcOperator) || Adapter.IsSigned(tcOperand);

			switch (op.Code)
			{
				// The atomic and time-reading operators always go to helpers, except test_and_set,
				// which becomes a helper only from 3.5.14.0.
				case Operator.exchange2: 
					stFunctionName = CGConstants.exchange_and_add;
					return true;
				case Operator.test_and_set:
					if (bVersionGreaterEqualV351400) {
						stFunctionName = CGConstants.test_and_set;
						return true;
					}
					return false;
				case Operator.compare_and_swap:
					stFunctionName = CGConstants.compare_and_swap;
					return true;
					
				case Operator.get_time:
					stFunctionName = CGConstants.get_time;
					return true;
				case Operator.get_ltime:
				case Operator.get_ltime2:
					stFunctionName = CGConstants.get_ltime;
					return true;
				case Operator.mul:
				case Operator.mul_ex:
					// LREAL is tested first, then 64-bit integers, which pick the signed helper if
					// either class is signed; 32-bit and REAL forms stay inline.
					if (bOpOrOperandIsLReal)
					{
						stFunctionName = CGConstants.real64_mul;
						return true;
					}
					else if (bOpOrOperandIsLInt)
					{
						stFunctionName = CGConstants.uint64_mul;
						if (bOpOrOperandIsSigned)
							stFunctionName = CGConstants.int64_mul;
						return true;
					}
					return false;
				case Operator.div:
				case Operator.div_ex:
					if (bOpOrOperandIsLReal)
					{
						stFunctionName = CGConstants.real64_div;
						return true;
					}
					else if (bOpOrOperandIsLInt)
					{
						stFunctionName = CGConstants.uint64_div;
						if (bOpOrOperandIsSigned)
							stFunctionName = CGConstants.int64_div;
						return true;
					}
					return false;
				case Operator.mod:
					// Integer MOD is always a helper call, both at 32 and 64 bits, because
					// CodeOperator has no inline MOD case; a real type reports an internal error.
					if (bOpOrOperandIsReal)
					{
						Assert(false, "Invalid type for operator");
						return false;
					}
					else if (bOpOrOperandIsLInt)
					{
						stFunctionName = CGConstants.uint64_mod;
						if (bOpOrOperandIsSigned)
							stFunctionName = CGConstants.int64_mod;
						return true;
					}
					else 
					{
						stFunctionName = CGConstants.uint32_mod;
						if (bOpOrOperandIsSigned)
							stFunctionName = CGConstants.int32_mod;
						return true;
					}
				case Operator.eq:
				case Operator.eq_ex:
					// For comparisons, add, sub, MIN, MAX and LIMIT only LREAL needs a helper.
					// REAL uses the inline FPU instructions, and 64-bit integers are handled by
					// CodeOperatorLInteger or the front end.
					if (bOpOrOperandIsLReal) 
					{
						stFunctionName = CGConstants.real64_eq;
						return true;
					}
					return false;
				case Operator.neq:
				case Operator.neq_ex:
					if (bOpOrOperandIsLReal) 
					{
						stFunctionName = CGConstants.real64_ne;
						return true;
					}
					return false;
				case Operator.gt:
				case Operator.gt_ex:
					if (bOpOrOperandIsLReal) 
					{
						stFunctionName = CGConstants.real64_gt;
						return true;
					}
					return false;
				case Operator.gte:
				case Operator.gte_ex:
					if (bOpOrOperandIsLReal) 
					{
						stFunctionName = CGConstants.real64_ge;
						return true;
					}
					return false;
				case Operator.lt:
				case Operator.lt_ex:
					if (bOpOrOperandIsLReal) 
					{
						stFunctionName = CGConstants.real64_lt;
						return true;
					}
					return false;
				case Operator.lte:
				case Operator.lte_ex:
					if (bOpOrOperandIsLReal) 
					{
						stFunctionName = CGConstants.real64_le;
						return true;
					}
					return false;
				case Operator.sub:
				case Operator.sub_ex:
					if (bOpOrOperandIsLReal) 
					{
						stFunctionName = CGConstants.real64_sub;
						return true;
					}
					return false;
				case Operator.add:
				case Operator.add_ex:
					if (bOpOrOperandIsLReal) 
					{
						stFunctionName = CGConstants.real64_add;
						return true;
					}
					return false;
				case Operator.min:
					if (bOpOrOperandIsLReal) 
					{
						stFunctionName = CGConstants.real64_min;
						return true;
					}
					return false;
				case Operator.max:
					if (bOpOrOperandIsLReal) 
					{
						stFunctionName = CGConstants.real64_max;
						return true;
					}
					return false;
				case Operator.range:
					if (bOpOrOperandIsLReal) 
					{
						stFunctionName = CGConstants.real64_limit;
						return true;
					}
					return false;
				case Operator.shr:
					// Only 64-bit shifts and rotations need helpers; 32-bit ones are emitted
					// inline and real operands report an error.
					if (bOpOrOperandIsReal)
					{
						Assert(false, "Invalid type for operator");
						return false;
					}
					else if (bOpOrOperandIsLInt)
					{
						if (bOpOrOperandIsSigned)
							stFunctionName = CGConstants.int64_shr;
						else
							stFunctionName = CGConstants.uint64_shr;
						return true;
					}
					return false;
				case Operator.shl:
					if (bOpOrOperandIsReal)
					{
						Assert(false, "Invalid type for operator");
						return false;
					}
					else if (bOpOrOperandIsLInt)
					{
						if (bOpOrOperandIsSigned)
							stFunctionName = CGConstants.uint64_shl;
						else
							stFunctionName = CGConstants.uint64_shl;
						return true;
					}
					return false;
				case Operator.rol:
					if (bOpOrOperandIsReal)
					{
						Assert(false, "Invalid type for operator");
						return false;
					}
					else if (bOpOrOperandIsLInt)  
					{
						stFunctionName = CGConstants.uint64_rol;
						return true;
					}
					return false;
				case Operator.ror:
					if (bOpOrOperandIsReal)
					{
						Assert(false, "Invalid type for operator");
						return false;
					}
					else if (bOpOrOperandIsLInt)
					{
						stFunctionName = CGConstants.uint64_ror;
						return true;
					}
					return false;
				case Operator.trunc_real:
					if (bOpOrOperandIsLReal) 
					{
						stFunctionName = CGConstants.real64_trunc;
						return true;
					}
					else if (bOpOrOperandIsReal) 
					{
						stFunctionName = CGConstants.real32_trunc;
						return true;
					}
					else if (bVersionGreaterEqualV35360) 
					{
						stFunctionName = CGConstants.real32_trunc;
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.tan:
					// Transcendental functions are always helper calls; LREAL picks the 64-bit
					// helper and any other real class the 32-bit one.
					if (bOpOrOperandIsReal)
					{
						if (bOpOrOperandIsLReal) 
						{
							stFunctionName = CGConstants.real64_tan;
						}
						else 
						{
							stFunctionName = CGConstants.real32_tan;
						}
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.atan:
					if (bOpOrOperandIsReal)
					{
						if (bOpOrOperandIsLReal) 
						{
							stFunctionName = CGConstants.real64_atan;
						}
						else 
						{
							stFunctionName = CGConstants.real32_atan;
						}
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.asin:
					if (bOpOrOperandIsReal)
					{
						if (bOpOrOperandIsLReal) 
						{
							stFunctionName = CGConstants.real64_asin;
						}
						else 
						{
							stFunctionName = CGConstants.real32_asin;
						}
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.acos:
					if (bOpOrOperandIsReal)
					{
						if (bOpOrOperandIsLReal) 
						{
							stFunctionName = CGConstants.real64_acos;
						}
						else 
						{
							stFunctionName = CGConstants.real32_acos;
						}
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.power_e:
					// The operator names map to helpers as follows: power_e to ln, power_10 to
					// log, exp to exp, expt to expt and power_2 to sqrt.
					if (bOpOrOperandIsReal)
					{
						if (bOpOrOperandIsLReal) 
						{
							stFunctionName = CGConstants.real64_ln;
						}
						else 
						{
							stFunctionName = CGConstants.real32_ln;
						}
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.power_10:
					if (bOpOrOperandIsReal)
					{
						if (bOpOrOperandIsLReal) 
						{
							stFunctionName = CGConstants.real64_log;
						}
						else 
						{
							stFunctionName = CGConstants.real32_log;
						}
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.exp:
					if (bOpOrOperandIsReal)
					{
						if (bOpOrOperandIsLReal) 
						{
							stFunctionName = CGConstants.real64_exp;
						}
						else 
						{
							stFunctionName = CGConstants.real32_exp;
						}
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.expt:
					if (bOpOrOperandIsReal)
					{
						if (bOpOrOperandIsLReal) 
						{
							stFunctionName = CGConstants.real64_expt;
						}
						else 
						{
							stFunctionName = CGConstants.real32_expt;
						}
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.abs:
					// Only signed 64-bit ABS needs a helper; unsigned 64-bit ABS returns false,
					// and 32-bit and REAL ABS are inline in CodeOperator and CodeOperatorReal.
					if (bOpOrOperandIsLInt) 
					{
						if (bOpOrOperandIsSigned) 
						{
							stFunctionName = CGConstants.int64_abs;
							return true;
						}
						return false;
					}
					return false;
				case Operator.sin:
					if (bOpOrOperandIsReal)
					{
						if (bOpOrOperandIsLReal) 
						{
							stFunctionName = CGConstants.real64_sin;
						}
						else 
						{
							stFunctionName = CGConstants.real32_sin;
						}
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.cos:
					if (bOpOrOperandIsReal)
					{
						if (bOpOrOperandIsLReal) 
						{
							stFunctionName = CGConstants.real64_cos;
						}
						else 
						{
							stFunctionName = CGConstants.real32_cos;
						}
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.power_2:
					if (bOpOrOperandIsReal)
					{
						if (bOpOrOperandIsLReal) 
						{
							stFunctionName = CGConstants.real64_sqrt;
						}
						else 
						{
							stFunctionName = CGConstants.real32_sqrt;
						}
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
			}
			return false;
		}
		#endregion

		#region public string[] FunctionsToLinkAlways
		/// <summary>
		/// A new array is built on every read; SysCpuDebugHandler is also the signature the prolog
		/// looks up for system entries.
		/// </summary>
		public string[] FunctionsToLinkAlways
		{
			get
			{ 
				return new string[] {
										"SysCpuDebugHandler",
										"__wstringcompare"
				};
			}
		}
		#endregion

		#region  public int StackDisplacement {get;}
		public int StackDisplacement 
		{ 
			get { return 8; }
		}
		#endregion
		#region  public int ParameterDisplacement {get;}
		public int ParameterDisplacement
		{ 
			get { return 0; }
		}
		#endregion

		#region public bool MotorolaByteOrder {get;}
		public bool MotorolaByteOrder 
		{
			get { return _bMotorolaByteOrder; }
		}
		#endregion

		#region public void DefineBreakpoint (IExprement expr)

		public void DefineBreakpoint(IExprement expr) 
		{
			// Breakpoints go straight to the compiled-code object and so assume GeneratePOUProlog
			// has created it.
			m_code.DefineBreakpoint(expr);
		}
		#endregion



		#region public void DefineBeforeCallBreakpoint (ICallExpression call)
		public void DefineBeforeCallBreakpoint(ICallExpression call) {
			if (Code5 != null) {
				Code5.DefineBeforeCallBreakpoint(call);
			}
		}
		#endregion

		#region public void AppendComment(string stComment)
		/// <summary>
		/// Written as a ';'-prefixed comment entry into the instruction list, not into the machine
		/// code bytes.
		/// </summary>
		public void AppendComment(string stComment) 
		{
			m_code.AppendEntry(new StringEntry(StringEntryType.Comment, ";"+stComment));
		}
		#endregion



		#region public void Assert(bool bAssert, string stError)
		/// <summary>
		/// Reports an internal error through the adapter; only when AddError returns false is the
		/// message written into the code list as an error entry instead. It never throws, so
		/// callers continue after a failed check and usually fall back to a neutral value.
		/// </summary>
		public void Assert(bool bAssert, string stError) 
		{
			if (bAssert == false && !Adapter.AddError("Internal Error (RX): " + stError))
			{
				m_code.AppendEntry(new StringEntry(StringEntryType.Error, "Internal Error (RX): " + stError));
			}
		}
		#endregion


		#region public IRegister AllocateRegister (TypeClass tc)
		public IRegister AllocateRegister(TypeClass tc) 
		{
			if (Adapter.IsLType(tc))
			{
				if (bVersionGreaterEqualV351500)
				{
					return AllocateRegisterPair();
				}
				else
				{
					return m_RegMan.AllocateRegisterPair(false);
				}
			}

			return m_RegMan.AllocateRegister(RegisterType.gp);
		}

		/// <summary>
		/// Takes the first two registers with Usage &lt;= 0 in list order, marks both used and
		/// makes the second the PartnerReg of the first, which holds the low word. When fewer than
		/// two are free it reports 'Expression too complex' and creates register 11 and/or 12 for
		/// the missing slots.
		/// </summary>
		public IRegister AllocateRegisterPair()
		{
			ArrayList regs = m_RegMan.GetRegisterList(RegisterType.gp);
			IRegister regFirst = null;
			IRegister regSecond = null;
			for (int i = 0; i < regs.Count; i++)
			{
				IRegister2 reg = regs[i] as IRegister2;
				if (reg.Usage <= 0)
				{
					if (regFirst == null)
					{
						regFirst = reg;
					}
					else if (regSecond == null)
					{
						regSecond = reg;
						break;
					}
				}
			}
			if (regFirst == null || regSecond == null)
			{
				Assert(false, "Expression too complex: Use temporary results!");
				if (regFirst == null)
				{
					regFirst = m_RegMan.CreateRegister(11, RegisterType.gp);
				}
				if (regSecond == null)
				{
					regSecond = m_RegMan.CreateRegister(12, RegisterType.gp);
				}
			}
			regFirst.Use();
			regSecond.Use();
			regFirst.PartnerReg = regSecond;
			return regFirst;
		}

		/// <summary>
		/// Returns a register for short-lived use. If any register has Usage 0 it allocates
		/// normally. If all are busy, it takes the first register that is neither in RegsToIgnore
		/// nor the partner of one, pushes it and adds a use. Usage then exceeds 1, which tells
		/// FreeTemporaryRegister to pop it back. Null entries in RegsToIgnore are skipped.
		/// </summary>
		private IRegister AllocateTemporaryRegister(params IRegister[] RegsToIgnore)
		{
			// no free register at all
			bool bUsed = true;
			ArrayList list = m_RegMan.GetRegisterList(RegisterType.gp);
			for (int i=0; i<list.Count; i++)
			{
				if ((list[i] as IRegister).Usage == 0)
				{
					bUsed = false;
					break;
				}
			}
			if (bUsed)
			{
				// search an used register and push it to temporary save it
				for (int i=0; i<list.Count; i++)
				{
					IRegister reg = list[i] as IRegister;
					bool bFound = true;
					foreach (IRegister regCur in RegsToIgnore)
					{
						if (regCur == null)
							continue;
						if (reg == regCur)
						{
							bFound = false;
							break;
						}
						if (reg.PartnerReg != null && reg.PartnerReg == regCur)
						{
							bFound = false;
							break;
						}
					}
					if (bFound)
					{
						CodePush(reg);
						reg.Use();
						return reg;
					}
				}
			}
			return AllocateRegister(TypeClass.any32bit);
		}
		#endregion


		#region public void FreeRegister (IRegister Reg)
		public void FreeRegister(IRegister Reg)
		{
			m_RegMan.FreeRegister(Reg);
		}
		
		/// <summary>
		/// Undoes AllocateTemporaryRegister. A register used more than once was a spilled busy
		/// register, so its saved value is popped and one use dropped; otherwise it is freed
		/// normally. Temporaries must be released in reverse order of allocation so that pops match
		/// pushes.
		/// </summary>
		private void FreeTemporaryRegister(IRegister Reg)
		{
			if (Reg.Usage > 1)
			{
				CodePop(Reg);
				Reg.Free();
			}
			else
			{
				FreeRegister(Reg);
			}
		}
		#endregion
		
		#region public bool CheckRegisterManager()
		public bool CheckRegisterManager()
		{
			// Detects registers left allocated at the end of a routine, reported as 'Register not
			// freed'.
			if (!m_RegMan.CheckState())
			{
				Assert(false, "Register not freed");
				return false;
			}
			return true;
		}
		#endregion


		#region public IRegister InstancePointer {get;}
		/// <summary>
		/// Reading this property marks R_IP as used so the epilog saves and restores it; code that
		/// needs the instance pointer must read it through here for the save to happen.
		/// </summary>
		public IRegister InstancePointer
		{
			get
			{
				m_bInstancePointerUsed = true;
				return R_IP;
			}
		}
		#endregion

		#region public IRegister StackPointer {get;}
		public IRegister StackPointer 
		{
			get { return R_SP; }
		}
		#endregion
		#region public IRegister FramePointer {get;}
		public IRegister FramePointer 
		{
			get { return R_FP; }
		}
		#endregion	

		#region public IRegister GetGlobalDataPointer (int nAddress, int iArea, out int nOffset)
		/// <summary>
		/// Superseded overload; it only reports an error and returns null with offset -1.
		/// </summary>
		public IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset)
		{
			Assert(false, "Use of obsolte method");
			nOffset = -1;
			return null;
		}
		#endregion

		#region public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset)
		/// <summary>
		/// Picks a base register and byte offset for a global address. Offsets are compared after
		/// scaling by the access size (ScaleOffset) against 65535, the reach of the 16-bit
		/// displacement in CodeLoad and CodeStore. The order is: R_GP_FIX for the fixed area, then
		/// R_GP_FLOAT if it already points into the same area at or below the address, otherwise
		/// R_GP_FLOAT is reloaded with a relocated constant and m_globaldatainfo records the new
		/// base.
		/// </summary>
		public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset)
		{
			nOffset = Int32.MaxValue;

			Assert(nAddress >= 0, "Invalid global address");
			
			// Ignore Typeclass if its not scalar
			if (!Adapter.IsScalar(tc))
				tc = TypeClass.any8bit;
			
			// check for fix global data pointer
			int iIndex = ScaleOffset(nAddress, tc);
			// Example: a DWORD at byte 0x20000 in the fixed area scales to 0x8000, below 65535, so
			// R_GP_FIX is returned with offset 0x20000 and the later access encodes 0x8000.
			if (iArea == m_globaldatainfo.AreaFix && iIndex < 65535)
			{
				nOffset = nAddress;
				return R_GP_FIX;
			}
			
			// check for floating global data pointer
			if (m_globaldatainfo.IsAreaValid(iArea))
			{
				// Offset relative to the address R_GP_FLOAT currently holds; a negative value lies
				// below that base and cannot be reached with the unsigned displacement.
				int iCurAdr = nAddress - m_globaldatainfo.CurrentLoadedAddress;
				if (iCurAdr >= 0 && ScaleOffset(iCurAdr, tc) < 65535)
				{
					nOffset = iCurAdr;
					return R_GP_FLOAT;					
				}
			}
			
			// no valid pointer found, load a new to R2
			if (iIndex < 65535)
			{
				// The address is reachable from the area start, so R_GP_FLOAT is loaded with the
				// relocated area base (constant 0).
				nOffset = nAddress;
				CodeLoadConstant(0, R_GP_FLOAT, true, iArea);
				m_globaldatainfo.SetCurrent(0, iArea);
			}
			else
			{
				// Too far for one displacement: the base becomes nAddress - 65535 rounded up to a
				// multiple of 4, and the offset shrinks by the same amount. Example for a byte at
				// 70001: the rest is 4466, rounded to 4468, leaving offset 65533.
				nOffset = 65535;
				int iRestAdr = nAddress - nOffset;
				while (iRestAdr % 4 != 0)
				{
					iRestAdr++;
					nOffset = nOffset -1;
				}
				CodeLoadConstant(iRestAdr, R_GP_FLOAT, true, iArea);
				m_globaldatainfo.SetCurrent(iRestAdr, iArea);
			}
			return R_GP_FLOAT;
		}
		#endregion


		#region public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned)
		/// <summary>
		/// Flags misalignment from the type size: 2-byte values need even addresses, 4- and 8-byte
		/// values multiples of 4, and other sizes are never flagged. Example: a DWORD at 0x1006 is
		/// misaligned because 0x1006 % 4 = 2.
		/// </summary>
		public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned) 
		{
			bMisaligned = false;

			switch(Adapter.GetTypeSize(tc))
			{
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
			return GetGlobalDataPointer(tc, nAddress, iArea, out nOffset);
		}
		#endregion
		
		
		#region public void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iArea, ICompiledPOU cpou)
		/// <summary>
		/// Starts a new routine: creates the instruction list, resets all per-routine state and
		/// emits the frame set-up. The emitted order is the Motorola-only first instruction, push
		/// FP, FP = SP, and the local stack allocation. A placeholder push of r1-r15 follows, which
		/// the epilog rewrites to the registers actually used, and then the Motorola-only
		/// table-pointer placeholder.
		/// </summary>
		public void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iArea, ICompiledPOU cpou)
		{
			m_code = FrontEnd.CreateDefaultCompiledCode() as IRiscCompiledCode3;
			m_globaldatainfo.Invalidate();
			// The fixed area is recomputed for every routine as the first data-flagged area.
			m_globaldatainfo.AreaFix = GetAreaForFixGlobalDataPointer();
			
			// The register usage reset comes before any emitter runs, so EverUsed in the epilog
			// reflects only this routine.
			m_RegMan.Reset();
			m_nCodegenStack = 0;
			m_nMaxCodegenStack = 0;
			m_bInstancePointerUsed = false;
			m_StringConstantTable = null;

			//store registers int GPR register list (for push/pop)!!
			if(MotorolaByteOrder)
			{
				// Kept as a handle so GenerateCode can clear it when the routine ends up with no
				// string table.
				m_instrPrologGetPC = Code(new byte[] {
					0xfd, 0x6a, GetRegs((byte)1, (byte)R_PRM.Num)});// 15(I) CAL r1	
			}

			CodePush(R_FP);						// 16 PUSH	r6
			CodeMove(R_SP, R_FP);				// 17 MOV	r0, r6	
			CodeAllocateStack(nStackSize);	
			// The saved registers are pushed below the local frame; the epilog pops them before
			// releasing the frame and popping FP.
			m_instrPrologPush = Code(new byte[] {0x6e, GetRegs((byte)1, (byte)15)});//16+[nStackSize+4](I) PUSHM r1, r15		
			if(MotorolaByteOrder)
			{
				// Emitted with immediate 0 in the 6-byte 32-bit form so GenerateCode can patch in
				// the real value without changing the code size.
				m_instrPrologComputeConstantTablePointer = Code32((byte)0x70, GetRegs(R_PRM,R_CONSTANTTABLE),0);//r1 := pointer to constant table
			}
			// System entries also load the fixed data pointer and, except in the __RELOCATE__CODE
			// routine, fetch the debug handler value into R_BP. The epilog must receive the same
			// flag as bSystemExit so that R_GP_FIX and R_BP are included in the save range.
			if (bSystemEntry)
			{
				CodeLoadConstant(0, R_GP_FIX, true, m_globaldatainfo.AreaFix);	
				if (cpou.Name != "__RELOCATE__CODE")
				{
					ISignature[] sigs = m_scope.FindSignature("SysCpuDebugHandler");
					// Exactly one matching signature is required; none or several report 'No debug
					// handler'.
					if (sigs != null && sigs.Length==1)
					{
						CodeLoadConstant(sigs[0].FPDataLocation.Offset, R_BP, true, (int)sigs[0].FPDataLocation.Area);	// MOV #CpuDebug, r7
						// Second step: R_BP is replaced by the 32-bit word stored at the address
						// just loaded into it.
						CodeLoad(TypeClass.any32bit, R_BP, null, 0, R_BP, 0);	
					}
					else
					{
						Assert(false, "No debug handler");
					}
				}
			}
		}
		#endregion

		#region public void GeneratePOUEpilog(bool bSystemExit, int nStackSizeParam)
		/// <summary>
		/// Completes the routine. It computes the lowest and highest register number that must be
		/// saved and rewrites the prolog placeholder to push that range, then emits the matching
		/// pop. It then frees nStackSizeParam bytes, pops FP and returns. One register uses
		/// PUSH/POP and a range uses PUSHM/POPM; with nothing to save the placeholder is cleared.
		/// </summary>
		public void GeneratePOUEpilog(bool bSystemExit, int nStackSizeParam)
		{
			uint uiFirst = UInt32.MaxValue;
			uint uiLast = UInt32.MaxValue;
			// Any allocatable register used at any point in the routine counts, whether or not it
			// is still allocated now.
			foreach(IRegister reg in m_RegMan.GetRegisterList(RegisterType.gp))
			{
				if(reg.EverUsed)
				{
					if(uiFirst == UInt32.MaxValue)
					{
						uiFirst = reg.Num;
						uiLast = reg.Num;
					}
					else
					{
						// A register below uiFirst is not also tested against uiLast; that loses
						// nothing because uiFirst <= uiLast always holds once set.
						if(reg.Num < uiFirst)
						{
							uiFirst = reg.Num;
						}
						else if(reg.Num > uiLast)
						{
							uiLast = reg.Num;
						}
					}	
				}
			}
			
			// Reserved registers are not in the allocation list, so they are merged into the range
			// explicitly. The extra 'uiLast == MaxValue' test covers the case where no allocatable
			// register was used: uiFirst was just set, but uiLast would still be MaxValue.
			if (m_bInstancePointerUsed)
			{
				if(R_IP.Num < uiFirst)
				{
					uiFirst = R_IP.Num;
				}
				if(R_IP.Num > uiLast || uiLast == UInt32.MaxValue)
				{
					uiLast = R_IP.Num;
				}
			}
			// The constant-table register is saved only when a string table exists, which happens
			// only under MotorolaByteOrder.
			if (m_StringConstantTable != null)
			{
				if (R_CONSTANTTABLE.Num < uiFirst)
				{
					uiFirst = R_CONSTANTTABLE.Num;
				}
				if (R_CONSTANTTABLE.Num > uiLast || uiLast == UInt32.MaxValue)
				{
					uiLast = R_CONSTANTTABLE.Num;
				}
			}
			if(bSystemExit)
			{
				if(R_GP_FIX.Num < uiFirst)
				{
					uiFirst = R_GP_FIX.Num;
				}
				if(R_GP_FIX.Num > uiLast || uiLast == UInt32.MaxValue)
				{
					uiLast = R_GP_FIX.Num;
				}
				if(R_BP.Num < uiFirst)
				{
					uiFirst = R_BP.Num;
				}
				if(R_BP.Num > uiLast || uiLast == UInt32.MaxValue)
				{
					uiLast = R_BP.Num;
				}
			}	
			
			//get machine code for push/pop of registers used!!!!
			if(uiFirst != UInt32.MaxValue)
			{
				// Example: registers 3, 4 and 11 used give uiFirst 3 and uiLast 11, so PUSHM/POPM
				// cover r3 to r11 including the unused ones in between.
				if(uiFirst == uiLast)
				{
					m_instrPrologPush.SetCode(new byte[]{0x7e,((byte)(0xa0 + uiFirst))});// PUSH 
					Code(new byte[]{0x7e,((byte)(0xb0 + uiFirst))});// POP						
				}
				else
				{
					m_instrPrologPush.SetCode(new byte[] {0x6e, GetRegs((byte)uiFirst, (byte)uiLast)});//16+[nStackSize+4](I) PUSHM r1, r15			
					Code(new byte[]{0x6f, GetRegs((byte)uiFirst, (byte)uiLast)});// POP							
				}
			}
			else//no register used-> remove registers from push order
			{
				m_instrPrologPush.ClearCode();// PUSH 
			}
					
			// Stack release and the final FP pop must happen after the register pop.
			// nStackSizeParam must equal the size allocated in the prolog for SP to reach the
			// saved FP.
			CodeFreeStack(nStackSizeParam); 
			CodePop(R_FP);
			Code(new byte[]{0x02});							// RTS
		
		}
		#endregion

		#region public ICompiledCode GenerateCode(ICompiledPOU cpou)
		/// <summary>
		/// Finalizes the routine: branch sizes are settled first. Under MotorolaByteOrder the two
		/// table-related prolog instructions are cleared when there is no table, the code is padded
		/// with NOPs to a multiple of 4, and the table pointer is patched and the table appended.
		/// After m_code.Generate, only the bytes below iFlashBlobSize are byte-swapped word by
		/// word, so the appended table keeps the byte order in which it was built.
		/// </summary>
		public ICompiledCode GenerateCode(ICompiledPOU cpou)
		{
			this.OptimizeJumpInstructions();
			
			int iFlashBlobSize = 0;
			if (MotorolaByteOrder)
			{
				if (m_StringConstantTable == null)
				{
					m_instrPrologGetPC.ClearCode();
					m_instrPrologComputeConstantTablePointer.ClearCode();
				}
				foreach (IRiscCompiledCodeEntry e in m_code.InstructionList)
				{
					iFlashBlobSize += (int)e.CodeSize;
				}
				// Each NOP is one byte and raises the count by one. Example: 30 bytes of code get
				// two NOPs, making iFlashBlobSize 32.
				for (; (iFlashBlobSize % 4) != 0; iFlashBlobSize++)
				{
					Code(new byte[]{0x03});							// NOP
				}
				if (m_StringConstantTable != null)
				{
					// The replacement has the same 6-byte length as the placeholder, so no
					// instruction offset moves.
					m_instrPrologComputeConstantTablePointer.SetCode(Make32(0x70, GetRegs(R_PRM,R_CONSTANTTABLE), (uint)iFlashBlobSize));
					m_code.AppendEntry(m_StringConstantTable);
				}
			}
			
			m_code.Generate(cpou);
			
			if (MotorolaByteOrder)
			{
				Stream strm = m_code.CodeStream;
				BinaryReader r = new BinaryReader(strm);
				BinaryWriter w = new BinaryWriter(strm);
				strm.Position = 0;
				// Each step reads a 32-bit word, swaps its bytes and writes it back at the same
				// position; the multiple-of-4 padding guarantees no partial word at the end.
				while (strm.Position < iFlashBlobSize)
				{
					long l = strm.Position;
					uint ui = r.ReadUInt32();
					ui = BitHelper.Swap(ui);
					strm.Position = l;
					w.Write(ui);
				}
				w.Flush();
				strm.Flush();
			}
			return m_code;
		}
		#endregion


		#region private void OptimizeJumpInstructions()
		/// <summary>
		/// Repeats until stable: each branch's distance to its label is recomputed from the current
		/// layout, and because a changed distance can shift other distances, passes continue until
		/// one changes nothing. Only then does each branch produce its final encoding through
		/// instr.Code(this).
		/// </summary>
		private void OptimizeJumpInstructions()
		{
			IList<IRiscCompiledCodeEntry> entryList = (m_code as IRiscCompiledCode2).InstructionList;
			
			ICollection<IRiscLabel> labels = (m_code as IRiscCompiledCode2).LabelTable.Values;
			
			bool bOptimized = false;
			do
			{
				bOptimized = false;
				foreach (IRiscLabel label in labels)
				{
					int[] usages = label.Usages;
					
					int iAdr = label.InstructionIndex;
					
					for (int j = 0; j < usages.Length; j++)
					{
						int iIndex = usages[j];
						// Every usage index of a label is expected to point at a
						// BranchInstruction; the branches in this class are appended right before
						// UseLabel for that reason.
						BranchInstruction instr = entryList[iIndex] as BranchInstruction;
						// Distance from the entry just before the branch (iIndex - 1) to the
						// label's instruction index, as GetDistance computes it.
						int iDist = m_code.GetDistance(iAdr, iIndex-1);
						if (instr.Distance != iDist)
						{
							instr.Distance = iDist;
							bOptimized = true;
						}
					}
				}
			} while (bOptimized == true);
			
			foreach (IRiscLabel label in labels)
			{
				int[] usages = label.Usages;
				
				int iAdr = label.InstructionIndex;
				
				for (int j = 0; j < usages.Length; j++) 
				{
					int iIndex = usages[j];
					BranchInstruction instr = entryList[iIndex] as BranchInstruction;
					instr.Code(this);
				}
			}
		}
		#endregion
		
		#region public void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse)
		/// <summary>
		/// Compares RegCond with 0 and branches to stLabel when it is non-zero, or when it is zero
		/// if bJumpIfFalse. The branch size is left open and settled later in
		/// OptimizeJumpInstructions.
		/// </summary>
		public void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse)
		{
			Operator opCond = Operator.neq_ex;
			if (bJumpIfFalse)
			{
				opCond = Operator.eq_ex;
			}
			
			Code(new byte[] { 0x61, GetImm4Reg(0, RegCond) });		// CMP #0, Reg
			AppendInstruction(new BranchInstruction(opCond, false));
			m_code.UseLabel(stLabel);
		}
		#endregion

		#region public void CodeJump(string stLabel)
		public void CodeJump(string stLabel) 
		{
			// Operator.none marks an unconditional branch.
			AppendInstruction(new BranchInstruction(Operator.none, false));
			
			m_code.UseLabel(stLabel);
		}
		#endregion

		#region public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, string stLabel)
		/// <summary>
		/// Returns false for 64-bit and string operands so the caller handles those comparisons
		/// another way. REAL uses FCMP, everything else CMP, and the branch uses signed conditions
		/// according to the operand class.
		/// </summary>
		public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, string stLabel)
		{
			if (Adapter.IsLType(tcOperands) || Adapter.IsString(tcOperands))
				return false;

			if(tcOperands == TypeClass.real)
			{
				Code(new byte[]{0xfc,0x87,GetRegs(Reg2, Reg1)});		// FCMP Reg2, Reg1
			}
			else
			{
				Code(new byte[] { 0x47, GetRegs(Reg2, Reg1) });		// CMP Reg2, Reg1
			}
			AppendInstruction(new BranchInstruction(op, Adapter.IsSigned(tcOperands)));
			
			m_code.UseLabel(stLabel);
			return true;
		}
		#endregion

		#region public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel)
		/// <summary>
		/// Picks the shortest CMP form the constant fits: 4-bit unsigned, 8-bit signed, 8-bit
		/// unsigned, 16-bit, 24-bit, then 32-bit. Example: 200 is no signed 8-bit value but fits
		/// the unsigned 8-bit form. A REAL constant is compared through the float compare with its
		/// low 32 bits as immediate.
		/// </summary>
		public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel)
		{
			if (Adapter.IsLType(tcOperands) || Adapter.IsString(tcOperands))
				return false;

			if(tcOperands == TypeClass.real)
			{
				//REAL
				Code32((byte)0xfd, (byte)0x72,(byte)(0x10 + Reg.Num),(uint)l); // CmpF  #Imm32, Reg
			}
			else
			{
				if (FitsIn(ImmediateType.UIMM4, l))
				{
					Code(new byte[] { 0x61, GetImm4Reg((byte)l, Reg)});	// CMP #Imm4, Reg
				}
				else 
				{
					byte reg = (byte)Reg.Num;
					if (FitsIn(ImmediateType.SIMM8, l))
					{
						Code(new byte[] { 0x75, reg, (byte)l });	// CMP #Imm, Reg
					}
					else if (FitsIn(ImmediateType.UIMM8, l))
					{
						Code(new byte[] { 0x75, (byte)(0x50 + Reg.Num), (byte)l });	// CMP #Imm, Reg
					}
					else if (FitsIn(ImmediateType.SIMM16, l))
					{
						Code16(0x76, reg, (ushort)l);				// CMP #Imm, Reg
					}
					else if (FitsIn(ImmediateType.SIMM24, l))
					{
						Code24(0x77, reg, (uint)l);				// CMP #Imm, Reg
					}
					else
					{
						Code32(0x74, reg, (uint)l);				// CMP #Imm, Reg
					}
				}
			}
			AppendInstruction(new BranchInstruction(op, Adapter.IsSigned(tcOperands)));
			
			m_code.UseLabel(stLabel);
			return true;
		}
		#endregion

		#region public string DefineLabel(string stLabel)
		public string DefineLabel(string stLabel) 
		{
			// A label can be reached from other paths, so what R_GP_FLOAT holds can no longer be
			// trusted there.
			m_globaldatainfo.Invalidate();
			return m_code.DefineLabel(stLabel);
		}
		#endregion



		#region public object PrepareCall(bool bExternal)
		public object PrepareCall(bool bExternal)
		{
			if (bExternal)
			{
				return null;
			}

			List<IRegister> usedRegisters = null;
			foreach (IRegister reg in m_RegMan.GetRegisterList(RegisterType.gp))
			{
				if (reg.Usage > 0 && !IsCalleeSavedRegister(reg))
				{
					// save registers to the stack
					if (bVersionGreaterEqualV351400)
					{
						if (usedRegisters == null)
						{
							usedRegisters = new List<IRegister>();
						}
						usedRegisters.Add(reg);
						CodePush(reg);
					}
					else
					{
						Assert(false, "Expression too complex: Use temporary results!");
						return null;
					}
				}
			}
			return usedRegisters;
		}
		#endregion

		#region public void FinishCall(bool bExternal, object o)
		public void FinishCall(bool bExternal, object o)
		{
			if (bVersionGreaterEqualV351400)
			{
				if (o == null)
				{
					return;
				}
				List<IRegister> usedRegisters = o as List<IRegister>;
				for (int i = usedRegisters.Count - 1; i >= 0; i--)
				{
					CodePop(usedRegisters[i]);
				}
			}
		}
		#endregion

		#region public void CodeCall(IRegister RegAddress, bool bExternal)
		/// <summary>
		/// Emits JSR through RegAddress. External calls first copy SP into R_PRM and wrap the call
		/// in one PUSH/PUSHM and POP/POPM spanning the lowest to highest in-use non-callee-saved
		/// register. The data-pointer cache is invalidated because the callee may change
		/// R_GP_FLOAT, register 2, which is outside the callee-saved range.
		/// </summary>
		public void CodeCall(IRegister RegAddress, bool bExternal) 
		{
			uint uiFirst = UInt32.MaxValue;
			uint uiLast = UInt32.MaxValue;

			if(bExternal)
			{
				CodeMove(R_SP, R_PRM); 
				
				foreach(IRegister reg in m_RegMan.GetRegisterList(RegisterType.gp))
				{
					if(reg.Usage > 0 && !IsCalleeSavedRegister(reg))
					{
						if(uiFirst == UInt32.MaxValue)
						{
							uiFirst = reg.Num;
							uiLast = reg.Num;
						}
						else
						{
							if(reg.Num < uiFirst)
							{
								uiFirst = reg.Num;
							}
							else if(reg.Num > uiLast)
							{
								uiLast = reg.Num;
							}
						}	
					}
				}
				
				if(uiFirst != UInt32.MaxValue)
				{
					if(uiFirst == uiLast)
					{
						Code(new byte[]{0x7e,((byte)(0xa0 + uiFirst))});// PUSH 
					}
					else
					{
						//code for push
						Code(new byte[] {0x6e, GetRegs((byte)uiFirst, (byte)uiLast)});//16+[nStackSize+4](I) PUSHM r1, r15			
					}
				}	
			}
			
			m_globaldatainfo.Invalidate();
			Code(new byte[] {0x7f, (byte)(0x10 + RegAddress.Num ) });// JSR Reg
			
			if(bExternal)
			{
				if(uiFirst != UInt32.MaxValue)
				{
					if(uiFirst == uiLast)
					{
						Code(new byte[]{0x7e,((byte)(0xb0 + uiFirst))});// POP
					}
					else
					{
						//code for pop
						Code(new byte[] {0x6f, GetRegs((byte)uiFirst, (byte)uiLast)});// POPM	
					}	
				}
			}
		}
		#endregion

		#region public void CodeMove(IRegister RegSource, IRegister RegDest)
		/// <summary>
		/// Equal registers emit nothing. For 64-bit values the partner registers are moved too, and
		/// the destination must then have a partner.
		/// </summary>
		public void CodeMove(IRegister RegSource, IRegister RegDest) 
		{
			if (RegSource == RegDest)
				return;

			Code(new byte[]{0xef,GetRegs(RegSource, RegDest)});							// MOV
			if(RegSource.PartnerReg != null)
			{
				Assert(RegDest.PartnerReg != null, "Incompatible register type");
				CodeMove(RegSource.PartnerReg, RegDest.PartnerReg);
			}
		}
		#endregion

		#region public void CodeIncrement(IRegister Reg, byte byCount)
		/// <summary>
		/// Goes through the immediate add, so counts up to 15 use the short in-place ADD form.
		/// </summary>
		public void CodeIncrement(IRegister Reg, byte byCount)
		{
			CodeOperatorConst(Operator.add, TypeClass.any32bit, Reg, byCount, ref Reg, false);
		}
		#endregion

		#region public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
		/// <summary>
		/// Copies a string of uiSize bytes minus its terminator (1 byte for STRING, 2 for WSTRING),
		/// then stores a zero terminator of that width through R_PRM at offset 0. This relies on
		/// R_PRM pointing just past the copied bytes after the block move. Example: uiSize 81 for a
		/// STRING copies 80 bytes and stores one zero byte.
		/// </summary>
		public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
		{
			TypeClass tcNew = TypeClass.users;
			if (tc == TypeClass.instanceof_string)
			{ 
				uiSize--;
				tcNew =TypeClass.any8bit;
			}
			else if (tc == TypeClass.wstring)
			{
				uiSize -= 2;
				tcNew = TypeClass.any16bit;
			}
			else
				Assert(false, "String expected");


			CodeMemcopy(RegSrc, RegDest, uiSize);
			m_globaldatainfo.Invalidate(); 
			// R_GP_FLOAT is reused to hold the zero, which is why the data-pointer cache is
			// invalidated just before.
			CodeLoadConstant(0, TypeClass.any32bit, R_GP_FLOAT);
			CodeStore(tcNew, R_PRM, null, 0, R_GP_FLOAT, -1);
		}
		#endregion
		
		#region public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count)
		/// <summary>
		/// Block copy of count bytes with SMOVU on fixed operands: source in R_GP_FLOAT,
		/// destination in R_PRM and count in register 3. Register 3 is saved only when it holds a
		/// live value. R_GP_FLOAT and R_PRM are overwritten without saving, and RegDest must not be
		/// R_GP_FLOAT because that register receives the source first.
		/// </summary>
		public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count) 
		{
			m_globaldatainfo.Invalidate();
			CodeMove(RegSrc, R_GP_FLOAT);
			CodeMove(RegDest, R_PRM);
			bool bPushed = CodePushIfUsed(R_3);
			
			CodeLoadConstant(count, TypeClass.any32bit, R_3);
			Code(new byte[]{0x7f, 0x8f});// SMOVU
			
			if (bPushed)
			{
				CodePop(R_3);
			}
		}
		#endregion


		#region public bool HasDirectAccess (TypeClass tc, Access access)
		public bool HasDirectAccess (TypeClass tc, Access access) 
		{
			return true;
		}
		#endregion

		#region public void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr);
		public void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
		{
			Assert(false, "Direct memory access possible for bit access");
		}
		#endregion

		#region public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc);
		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr) 
		{
			Assert(false, "Use of obsolete function CodeMemoryBitAccess");
		}

		/// <summary>
		/// Maps a bit number of a big-endian value to the bit number counted from its
		/// lowest-addressed byte: the byte position is mirrored and the bit within the byte kept.
		/// Example for 4 bytes: bit 2 becomes 26 and bit 25 becomes 1. 8-byte values map the high
		/// word (bits 32-63) into the first four bytes and the low word into the next four. Sizes 0
		/// and 1 stay unchanged.
		/// </summary>
		private int GetMotorolaBitNr(int nTypeSize, int nBitNr)
		{
			switch(nTypeSize)
			{
				case 2:
				{
					//first modify bitnumber direct into bit<7-15>=0<0-7>!!
					int iDif = 8;	
					
					if(nBitNr >= 8)
					{
						iDif = -8;
					}
					nBitNr = nBitNr + iDif;
					break;
				}
				case 4:
				{
					//first modify bitnumber direct into bit<24-31>=0<0-7> , bit<16-23>=1<0-7>, bit<8-15>=2<0-7>, bit<0-7>=3<0-7>!!
					int iDif = 0;
							
					if(nBitNr >= 24)
					{
						iDif = -24;
					}
					else if(nBitNr >= 16)
					{
						iDif = -8;
					}
					else if(nBitNr >= 8)
					{
						iDif = 8;
					}
					else
					{
						iDif = 24;
					}
					nBitNr = nBitNr + iDif;
					break;
				}
				case 8:
				{
					//first modify bitnumber direct into bit<24-31>=0<0-7> , bit<16-23>=1<0-7>, bit<8-15>=2<0-7>, bit<0-7>=3<0-7>,bit<56-63>=4<0-7>, bit<48-55>=5<0-7>,!!...
					if(nBitNr >= 32)
					{
						return GetMotorolaBitNr(4,  nBitNr -32);
					}
					else
					{
						return 32 + GetMotorolaBitNr(4, nBitNr);
					}
				}
				case 0://special GNUC types
				case 1:
				{
					break;
				}
				default:
				{
					Assert(false, "Invalid type size");
					break;
				}
			}
			return nBitNr;	
		}
		
		/// <summary>
		/// Works on a byte address. The bit number, after byte-order mapping, splits into a byte
		/// displacement d and a bit b. Example: bit 19 of a 4-byte value in Intel order gives d = 2
		/// and b = 3, so bit 3 of the byte at base+2 is used. When d is 0 the form without a
		/// displacement byte is emitted.
		/// </summary>
		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc) 
		{
			Assert(nBitNr < 64 && nBitNr >= 0, "Bit number > 64");
		
			if(MotorolaByteOrder)
			{	
				nBitNr = GetMotorolaBitNr(m_adapter.GetTypeSize(tc), nBitNr);
			}
			byte d = (byte) (nBitNr / 8);
			uint b = (uint) (nBitNr % 8);
			
			switch(access)
			{
				case Access.Get:
				{
					if(d == 0)
					{
						Code(new byte[] {0xf4, (byte) ((RegSrc.Num << 4) + b)});	// BTST
					}
					else
					{
						Code(new byte[] {0xf5, (byte) ((RegSrc.Num << 4) + b), d});	// BTST 
					}
					byte bo = 0x02;
					// SetReg places RegDest in bits 4-7 of the condition byte, the same layout
					// used for the TranslateCondition results elsewhere.
					SetReg(ref bo, RegDest, 4);
					Code(new byte[] {0xfc, 219, bo });				//SCCnd
					break;
				}
				case Access.Reset:
				case Access.Set:
				case Access.SetReset:
				{
					// Set, Reset and SetReset branch on the value in RegSrc and write through
					// RegDest as the address. Set sets the bit only when RegSrc is non-zero and
					// Reset clears it only then. SetReset sets it when non-zero and clears it when
					// zero. Unique labels keep repeated uses apart.
					string stLabel = this.Adapter.MakeUniqueLabel("__SetResetLabel__");

					CodeJump(RegSrc, stLabel, true);

					if(access == Access.Set)
					{
						if(d == 0)
						{
							Code(new byte[] {0xf0, (byte) ((RegDest.Num << 4) + b)});	// BSET
						}
						else
						{
							 Code(new byte[] {0xf1, (byte) ((RegDest.Num << 4) + b), d});	// BSET
						}
						DefineLabel(stLabel);
					}
					else if(access == Access.Reset)
					{
						byte reg = (byte) b;
						// b is 0 to 7, so bit 3 of the bit-number nibble is free to carry the BCLR
						// selection.
						SetBit(ref reg, 3, true);	// change BSET to BCLR
						if(d == 0)
						{
							Code(new byte[] {0xf0, (byte) ((RegDest.Num << 4) + reg)});	// BCLR
						}
						else
						{
							Code(new byte[] {0xf1, (byte) ((RegDest.Num << 4) + reg), d});	// BCLR
						}
						DefineLabel(stLabel);
					}
					else
					{
						if(d == 0)
						{
							Code(new byte[] {0xf0, (byte) ((RegDest.Num << 4) + b)});	// BSET
						}
						else
						{
							Code(new byte[] {0xf1, (byte) ((RegDest.Num << 4) + b), d});// BSET
						}

						string stLabel2 = this.Adapter.MakeUniqueLabel("__SRBackendLabel2__");

						CodeJump( stLabel2);
						DefineLabel(stLabel);

						byte reg = (byte) b;
						SetBit(ref reg, 3, true);	// change BSET to BCLR;
						if(d == 0)
						{
							Code(new byte[] {0xf0, (byte) ((RegDest.Num << 4) + reg)});	// BCLR
						}
						else
						{
							Code(new byte[] {0xf1, (byte) ((RegDest.Num << 4) + reg), d});	// BCLR
						}
						DefineLabel(stLabel2);
					}
					break;
				}
			}
		}
		#endregion

		#region public void CodeAllocateStack(int nSize)
		/// <summary>
		/// Subtracts nSize from SP through CodeOperatorConst, which emits SUB #Imm4 up to 15 and
		/// otherwise adds -nSize. Sizes must be positive multiples of 4, a rule checked after
		/// emitting; zero emits nothing.
		/// </summary>
		public void CodeAllocateStack(int nSize)
		{
			if (nSize == 0)
				return;
			bool bRes = CodeOperatorConst(Operator.sub, TypeClass.nbit32, R_SP, nSize, ref R_SP, false);	// ADD #(+/-)Imm, R0
			Assert(bRes == true && nSize > 0 && (nSize % 4 == 0), "Invalid stack size");
		}
		#endregion

		#region public void CodeFreeStack(int nSize)
		public void CodeFreeStack(int nSize)
		{
			if (nSize == 0)
				return;
			// Example: freeing 16 bytes adds 16, which does not fit 4 bits and so uses the signed
			// 8-bit ADD form.
			bool bRes = CodeOperatorConst(Operator.add, TypeClass.nbit32, R_SP, nSize, ref R_SP, false);	// ADD #(+/-)Imm, R0
			Assert(bRes == true && nSize > 0 && (nSize % 4 == 0), "Invalid stack size");
		}
		#endregion
		
		#region public void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest)
		/// <summary>
		/// Loads the low 32 bits into RegDest and, for 64-bit classes, the high 32 bits into its
		/// partner. Example: 0x100000005 loads 5 into RegDest and 1 into the partner.
		/// </summary>
		public void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest)
		{
			Assert(Adapter.IsScalar(tc), "Unknown constant type");
			
			ulong u = (ulong) l;
			CodeLoadConstant((int)u, RegDest, false, -1);
			
			if (Adapter.IsLType(tc))
			{
				CodeLoadConstant((int)(u >> 32), RegDest.PartnerReg, false, -1);
			}
		}

		/// <summary>
		/// Picks the shortest MOV form for n: 4-bit unsigned, 8-bit unsigned, then 8-, 16- or
		/// 24-bit signed, else 32-bit. Relocated loads always take the 32-bit form and carry their
		/// area on the instruction. Example: -1 fails both unsigned tests and uses the signed 8-bit
		/// form.
		/// </summary>
		private void CodeLoadConstant(int n, IRegister RegDest, bool bRelocate, int iArea)
		{
			if (!bRelocate && FitsIn(ImmediateType.UIMM4, n))			// MOV #Imm4, Ri
			{ 
				Code(new byte[] { 0x66, GetImm4Reg((byte)n, RegDest) });
			}
			else if (!bRelocate && FitsIn(ImmediateType.UIMM8, n))		// MOV #Imm8, Ri
			{ 
				Code(new byte[] { 0x75, (byte)(0x40 + RegDest.Num), (byte)n });
			}
			else
			{
				byte by = 0x02;			//MOV.<size>
				SetReg(ref by, RegDest, 4);
				
				if (!bRelocate && FitsIn(ImmediateType.SIMM8, n))		// MOV #Imm8, Ri
				{ 
					SetLi(ref by, LI.SIMM8, 2);
					Code(new byte[] { 0xfb, by, (byte)n });
				}
				else if (!bRelocate && FitsIn(ImmediateType.SIMM16, n))// MOV #Imm16, Ri
				{
					SetLi(ref by, LI.SIMM16, 2);
					Code16(0xfb, by, (ushort)n);
				}
				else if (!bRelocate && FitsIn(ImmediateType.SIMM24, n))// MOV #Imm24, Ri
				{
					SetLi(ref by, LI.SIMM24, 2);
					Code24(0xfb, by, (uint)n);
				}
				else// MOV #Imm32, Ri
				{
					SetLi(ref by, LI.IMM32, 2);
					Instruction instr = Code32(0xfb, by, (uint)n);
					if (bRelocate)
					{
						Assert(iArea >= 0, "Invalid area");
						instr.Area = iArea;
					}
				}	
			}
		}
		#endregion


		#region public void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister RegDest);
		/// <summary>
		/// Loads the address of a string constant into RegDest. Under Motorola order the bytes go
		/// into the per-routine table and RegDest becomes R_CONSTANTTABLE plus the entry's offset.
		/// Otherwise the bytes are placed inline behind a 16-bit branch over entry size + 3 bytes.
		/// The codegen stack count rises by 4 and a POP into RegDest balances it. The inline size
		/// must stay below 0x7ffc so the distance fits 16 bits.
		/// </summary>
		public void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister RegDest)
		{
			StringConstantEntry entry = new StringConstantEntry(st, bytes);
			
			if (MotorolaByteOrder)
			{
				if (m_StringConstantTable == null)
				{
					m_StringConstantTable = new StringConstantTable();
				}
				int iOffset = m_StringConstantTable.AddConstant(entry);
				if (iOffset == 0)
				{
					CodeMove(R_CONSTANTTABLE, RegDest);
				}
				else
				{
					CodeOperatorConst(Operator.add, TypeClass.nbit32, R_CONSTANTTABLE, iOffset, ref RegDest, false);
				}
			}
			else
			{
				Assert(entry.CodeSize < 0x7ffc, "String constant too long");
				Code16(0x39, (ushort) (entry.CodeSize + 3));				// BRA.W *+Imm16+3
				RecordCodegenStack(4);
				m_code.AppendEntry(entry);
				CodePop(RegDest);						// POP.L Reg (autoinc)
			}
		}
		/// <summary>
		/// Alignment the front end gets for string constants: 4 for table entries under Motorola
		/// order, 2 for inline strings.
		/// </summary>
		public int StringConstantAlignment
		{
			get
			{
				if (MotorolaByteOrder)
				{
					return 4;
				}
				else
				{
					return 2;
				}
			}
		}
		#endregion

		#region public void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest)
		public void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest)
		{
		}
		#endregion		

		#region public IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget)
		public IRegister GenerateExternalFunctionCall(
		  ICallExpression call, 
		  ISignature signToCall, 
		  IExpression expCallTarget
		)
		{
			Assert(false, "Not implemented");
			return null;
		}
		#endregion
	 
		#region public void CodeExtendRegister(TypeClass tc, IRegister Reg)
		public void CodeExtendRegister(TypeClass tc, IRegister Reg)
		{
			// Extends a narrow value in place to 32 bits according to the signedness of tc; 4-byte
			// classes emit nothing.
			if (Adapter.IsSigned(tc))
			{
				CodeSignExtend(Reg, Reg, tc);
			}
			else
			{
				CodeZeroExtend(Reg, Reg, tc);
			}
		}
		#endregion


		#region public void CodeLoad(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
		/// <summary>
		/// Loads a value of class tc from RegBase + RegIndex*nScale + nOffset into RegDest. An
		/// index is folded first: it is shifted in place by log2(nScale), so the caller's RegIndex
		/// changes, and added to RegBase in a temporary register that becomes the new base. 8-byte
		/// values split into two 32-bit loads, with the high word first under MotorolaByteOrder.
		/// Otherwise the scaled offset chooses the short dsp5 form, the dsp0/8/16 form, or an
		/// address computed in a temporary register.
		/// </summary>
		public void CodeLoad(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale) 
		{
			int nTypeSize = Adapter.GetTypeSize(tc);

			Assert(nTypeSize <= 8, "Invalid type size");
			
			bool bSigned = Adapter.IsSigned(tc);
			
			int iOffsetIndex = ScaleOffset(nOffset, tc);
			
			bool bFreeRegBase = false;
			if (RegIndex != null)
			{
				bFreeRegBase = true;
				
				// The operation's own registers are excluded, so a spilled temporary is never one
				// of them.
				IRegister RegTmpIndex = AllocateTemporaryRegister(RegBase, RegIndex, RegDest);
				
				if(nScale > 1)
				{
					int iScaleOperand = 0;
				
					switch(nScale)
					{
						case 2:
						{
							iScaleOperand = 1;
							break;
						}
						case 4:
						{
							iScaleOperand = 2;
							break;
						}
						case 8:
						{
							iScaleOperand = 3;
							break;
						}
						default:
						{
							Assert(false, "Unknown scale");
							break;
						}
					}
					
					// nScale 2, 4 and 8 become shift counts 1, 2 and 3; other values report
					// 'Unknown scale' and shift by 0.
					if(!CodeOperatorConst( Operator.shl,TypeClass.any32bit, RegIndex, iScaleOperand, ref RegIndex, false))
					{
						Assert(false, "Invalid operation");
					}
					
					CodeOperator(Operator.add, TypeClass.nbit32, RegBase, RegIndex, ref RegTmpIndex);
				}
				else
				{
					CodeOperator(Operator.add, TypeClass.nbit32, RegBase, RegIndex, ref RegTmpIndex);
				}
					
				RegIndex = null;
				RegBase = RegTmpIndex;
			}
			
			if(nTypeSize == 8)
			{
				if(MotorolaByteOrder)
				{
					CodeLoad(TypeClass.any32bit, RegBase, null, nOffset, RegDest.PartnerReg, -1);
					CodeLoad(TypeClass.any32bit, RegBase, null, nOffset + 4, RegDest, -1);
				}
				else
				{
					CodeLoad(TypeClass.any32bit, RegBase, null, nOffset, RegDest, -1);
					CodeLoad(TypeClass.any32bit, RegBase, null, nOffset + 4, RegDest.PartnerReg, -1);
				}
			}
			else
			{	
				bool bFits = nOffset >= 0;
				if (bVersionGreaterEqualV35350)
				{
					bFits = (nOffset >= 0 && FitsIn(Displacement.Disp16, iOffsetIndex));	
				}			
				if (bFits)
				{
					byte ld = 0;
					// MOV FF
					if (nOffset > 0 && FitsIn(Displacement.Disp5, iOffsetIndex) && 
						RegBase.Num <= 7 && RegDest.Num <= 7)
					{		// optimized
						// The dsp5 form needs a positive scaled offset below 32 and both registers
						// in r0-r7, because bits 7 and 3 of the register byte carry offset bits.
						// The five offset bits are spread out: bits 2-4 go into the opcode and
						// bits 1 and 0 into register-byte bits 7 and 3. Example: offset 12 for a
						// DWORD scales to 3, setting both register-byte bits. Signed or 4-byte
						// loads use MOV; unsigned 1- and 2-byte loads use MOVU.
						if (bSigned || nTypeSize == 4)
						{
							ld = 0x88;				// MOV.<size> dsp5
							SetSize(ref ld, tc, 4);
						}
						else
						{
							ld = 0xB0;			// MOVU.<size> dsp5
							if (nTypeSize == 2)
								ld = 0xb8;
						}
						SetBits(ref ld, 0, 3, (byte) BitHelper.GetBits((uint)iOffsetIndex, 2, 3));
						byte rd = GetRegs(RegBase, RegDest);				
						SetBit(ref rd, 7, BitHelper.GetBit((uint) iOffsetIndex, 1) == 1);
						SetBit(ref rd, 3, BitHelper.GetBit((uint) iOffsetIndex, 0) == 1);
						Code(new byte[] { ld, rd });

						if (bFreeRegBase && bVersionGreaterEqualV351400)
						{
							FreeTemporaryRegister(RegBase);
						}
						return;
					}
					else
					{		
						// Displacement size: none when the scaled offset is 0, else 8 or 16 bits.
						// The displacement bytes hold the scaled value, not the byte offset.
						Displacement displ = Displacement.Disp0;
						if( iOffsetIndex == 0)
						{
							displ = Displacement.Disp0;
						}
						else if( FitsIn(Displacement.Disp8, iOffsetIndex))
						{
							displ = Displacement.Disp8;
						}
						else if( FitsIn(Displacement.Disp16, iOffsetIndex))
						{
							displ = Displacement.Disp16;
						}
						else if (bVersionGreaterEqualV35350)
						{
							Assert(false, "Unsupported offset");
						}
						
						if (bSigned || nTypeSize == 4)	//SMOV
						{
							ld = 0xcc;				// MOV.<size> dsp:[Ri-Rj], Rj			
							SetSize(ref ld, tc, 4);
						}
						else
						{
							ld = 0x58;			// MOVU.<size> dsp:[Rd], Rj
							if (nTypeSize == 2)
								ld = 0x5C;
						}	
						
						SetId(ref ld, displ, 0);
					
						byte ldd = GetRegs(RegBase, RegDest);
						if ((byte)displ == 0)
						{
							Code(new byte[] { ld, ldd});
						}
						else if (displ == Displacement.Disp8)
						{
							Code(new byte[] { ld, ldd, (byte)iOffsetIndex  });
						}
						else if (displ == Displacement.Disp16)
						{
							Code16(ld, ldd, (ushort)iOffsetIndex);
						}
					}
				}
				else
				{
					// Negative or oversized offsets: the byte offset is loaded into a temporary
					// and added to RegBase, then the load repeats with offset 0. A spilled
					// temporary is restored by FreeTemporaryRegister.
					IRegister regtmp = AllocateTemporaryRegister(RegBase, RegIndex, RegDest); 	// may create push/pop pair
					CodeLoadConstant(nOffset, TypeClass.nbit32, regtmp);
					CodeOperator(Operator.add, TypeClass.nbit32, RegBase, regtmp, ref regtmp);
					CodeLoad(tc, regtmp, null, 0, RegDest, -1);
					FreeTemporaryRegister(regtmp);
				}
			}
			
			if (bFreeRegBase)
			{
				FreeTemporaryRegister(RegBase);
			}
		}
		#endregion
		
		#region public void CodeLoadMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
		public void CodeLoadMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
		{
			Assert(false,"Load/Store misaligned not implemented");
		}
		#endregion

		#region public void CodeStore(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale)
		/// <summary>
		/// Mirror of CodeLoad for stores. It uses the same index folding, 8-byte split, dsp5 rules
		/// and offset forms, with RegSrc as the value. No zero-extending variant is needed, so the
		/// size alone selects the opcode.
		/// </summary>
		public void CodeStore(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale) 
		{
			int nTypeSize = Adapter.GetTypeSize(tc);
			Assert(nTypeSize <= 8, "Invalid type size");
		
			int iOffsetIndex = ScaleOffset(nOffset, tc);
			
			bool bFreeRegBase = false;
			if (RegIndex != null)
			{
				bFreeRegBase = true;
				
				IRegister RegTmpIndex = AllocateTemporaryRegister(RegBase, RegIndex, RegSrc);
				
				if(nScale > 1)
				{
					int iScaleOperand = 0;
				
					switch(nScale)
					{
						case 2:
						{
							iScaleOperand = 1;
							break;
						}
						case 4:
						{
							iScaleOperand = 2;
							break;
						}
						case 8:
						{
							iScaleOperand = 3;
							break;
						}
						default:
						{
							Assert(false, "Unknown scale");
							break;
						}
					}
					
					if(!CodeOperatorConst( Operator.shl,TypeClass.any32bit, RegIndex, iScaleOperand, ref RegIndex, false))
					{
						Assert(false, "Invalid operation");
					}
					
					CodeOperator(Operator.add, TypeClass.nbit32, RegBase, RegIndex, ref RegTmpIndex);
				}
				else
				{
					CodeOperator(Operator.add, TypeClass.nbit32, RegBase, RegIndex, ref RegTmpIndex);
				}
					
				RegIndex = null;
				RegBase = RegTmpIndex;
			}
			
			if(nTypeSize == 8)
			{
				if(MotorolaByteOrder)
				{
					// Under Motorola order the high word goes to the lower address, matching the
					// load order in CodeLoad.
					CodeStore(TypeClass.any32bit, RegBase, null, nOffset, RegSrc.PartnerReg, -1);
					CodeStore(TypeClass.any32bit, RegBase, null, nOffset + 4, RegSrc, -1);
				}
				else
				{
					CodeStore(TypeClass.any32bit, RegBase, null, nOffset, RegSrc, -1);
					CodeStore(TypeClass.any32bit, RegBase, null, nOffset + 4, RegSrc.PartnerReg, -1);
				}
			}
			else
			{
				bool bFits = nOffset >= 0;
				if (bVersionGreaterEqualV35350)
				{
					bFits = (nOffset >= 0 && FitsIn(Displacement.Disp16, iOffsetIndex));	
				}			
				if (bFits)
				{
					byte st = 0;
					
					if (nOffset > 0 && FitsIn(Displacement.Disp5, iOffsetIndex) && 
						RegBase.Num <= 7 && RegSrc.Num <= 7)
					{		// optimized
						st = 0x80;				// MOV.<size> dsp5
						SetSize(ref st, tc, 4);
						SetBits(ref st, 0, 3, (byte) BitHelper.GetBits((uint)iOffsetIndex, 2, 3));
						byte rd = GetRegs(RegBase, RegSrc);				
						SetBit(ref rd, 7, BitHelper.GetBit((uint) iOffsetIndex, 1) == 1);
						SetBit(ref rd, 3, BitHelper.GetBit((uint) iOffsetIndex, 0) == 1);
						Code(new byte[] { st, rd });

						if (bFreeRegBase && bVersionGreaterEqualV351400)
						{
							FreeTemporaryRegister(RegBase);
						}
						return;
					}
					else
					{
						Displacement displ = Displacement.Disp0;
						if( iOffsetIndex == 0)
						{
							displ = Displacement.Disp0;
						}
						else if( FitsIn(Displacement.Disp8, iOffsetIndex))
						{
							displ = Displacement.Disp8;
						}
						else if( FitsIn(Displacement.Disp16, iOffsetIndex))
						{
							displ = Displacement.Disp16;
						}
						else if (bVersionGreaterEqualV35350)
						{
							Assert(false, "Unsupported offset");
						}
						
						st = 0xc3;			//8 bit: 0 00xxxxx= dsp:[Ri-Rj] Rj
											//16bit: 0 01xxxxx= dsp:[Ri-Rj] Rj
											//32bit: 0 11xxxxx= dsp:[Ri-Rj] Rj
						SetSize(ref st, tc, 4);
						SetId(ref st, displ, 2);
						
						byte ba = GetRegs(RegBase, RegSrc);
						if ((byte)displ == 0)
						{
							Code(new byte[] { st, ba});
						}
						else if (displ == Displacement.Disp8)
						{
							Code(new byte[] { st, ba, (byte)iOffsetIndex  });
						}
						else if (displ == Displacement.Disp16)
						{
							Code16(st, ba, (ushort)iOffsetIndex);
						}
					}
				}
				else
				{
					// Same fallback as in CodeLoad: compute the full address in a temporary, then
					// store with offset 0.
					IRegister regtmp = AllocateTemporaryRegister(RegBase, RegIndex, RegSrc); 
					CodeLoadConstant(nOffset, TypeClass.nbit32, regtmp);
					CodeOperator(Operator.add, TypeClass.nbit32, RegBase, regtmp, ref regtmp);
					CodeStore(tc, regtmp, null, 0, RegSrc, -1);
					FreeTemporaryRegister(regtmp);
				}
			}
			
			if (bFreeRegBase)
			{
				FreeTemporaryRegister(RegBase);
			}
		}
		#endregion

		#region public void CodeStoreMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale)
		public void CodeStoreMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale)
		{
			Assert(false,"Load/Store misligned not implemented");
		}
		#endregion
		

		#region public void CodeLoadAddress(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
		/// <summary>
		/// Computes RegBase + nOffset + (RegIndex &lt;&lt; log2 nScale) into RegDest without
		/// touching memory. The index is shifted in place, so the caller's register changes.
		/// RegDest is written before the index is added, so RegDest must not be RegIndex.
		/// </summary>
		public void CodeLoadAddress(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale) 
		{	
			if (nScale > 1) 
			{
				Assert(RegIndex != null, "No index register");
				int iScaleOperand = 0;
				
				switch(nScale)
				{
					case 2:
					{
						iScaleOperand = 1;
						break;
					}
					case 4:
					{
						iScaleOperand = 2;
						break;
					}
					case 8:
					{
						iScaleOperand = 3;
						break;
					}
					default:
					{
						Assert(false, "Unknown scale");
						break;
					}
				}
				
				if(!CodeOperatorConst( Operator.shl, TypeClass.any32bit,RegIndex, iScaleOperand, ref RegIndex, false))
				{
					Assert(false, "Invalid operation");
				}
			}
			if (nOffset != 0) 
			{
				CodeOperatorConst(Operator.add, TypeClass.nbit32, RegBase, nOffset, ref RegDest, false);
			}
			else 
			{
				CodeMove(RegBase, RegDest);
			}
			
			if (RegIndex != null) 
			{
				CodeOperator(Operator.add, TypeClass.nbit32, RegIndex, RegDest, ref RegDest);
			}
		}
		#endregion

		#region public void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
		/// <summary>
		/// Emits RegDest = Reg1 op Reg2 for integer classes up to 32 bits; REAL/LREAL go to
		/// CodeOperatorReal and 64-bit integers to CodeOperatorLInteger. Most forms here are
		/// two-operand, with the destination also an input. Each case uses the form where RegDest
		/// equals an operand, a three-register form where one exists (ADD, SUB, MUL, AND, OR), or a
		/// temporary plus moves.
		/// </summary>
		public void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
		{
			if (tc == TypeClass.real || tc == TypeClass.lreal)
			{
				CodeOperatorReal(op, tc, Reg1, Reg2, ref RegDest);
				return;
			}
			
			Assert(!Adapter.IsReal(tc), "Invalid type for operator");
			
			if (Adapter.IsLInteger(tc))
			{
				CodeOperatorLInteger(op, tc, Reg1, Reg2, ref RegDest);
				return;
			}
				
			Assert(!Adapter.IsLType(tc), "Invalid type for operator");
			
			switch (op)
			{
				
				case Operator.add:	
				case Operator.add_ex:   
				{
					if (Reg1 == RegDest)
					{				
						Code(new byte[] {0x4b, GetRegs(Reg2, RegDest)});		// ADD Reg2, Reg1
					}
					else if (Reg2 == RegDest)
					{
						// Swapping the operands is only done for commutative operators; SUB and
						// DIV have no such branch.
						Code(new byte[] {0x4b, GetRegs(Reg1, RegDest)});		// ADD Reg1, Reg2
					}
					else
					{
						Code(new byte[] {0xff, (byte)(0x20 + RegDest.Num),GetRegs(Reg1, Reg2)});		// ADD Reg1, Reg2
					}
					return;
				}
				case Operator.mul:
				case Operator.mul_ex:
				{
					if (Reg1 == RegDest)
					{
						Code(new byte[] { 0x4f, GetRegs(Reg2, RegDest) });	// MUL Reg2, Reg1
					}
					else if (Reg2 == RegDest)
					{
						Code(new byte[] { 0x4f, GetRegs(Reg1, RegDest) });	// MUL Reg1, Reg2
					}
					else
					{
						Code(new byte[] { 0xff, (byte)(0x30 + RegDest.Num), GetRegs(Reg1, Reg2) });	// MUL Reg1, Reg2
					}
					return;
				}
				case Operator.sub:
				case Operator.sub_ex:
				{
					if (Reg1 == RegDest)
					{
						Code(new byte[] { 0x43, GetRegs(Reg2, RegDest) });	// SUB Reg2, Reg1
					}
					else
					{
						Code(new byte[] { 0xff, (byte)(0x00 + RegDest.Num), GetRegs(Reg1, Reg2) });	// SUB Reg1, Reg2
					}
					return;
				}
				case Operator.div:
				case Operator.div_ex:
				{
					if (Reg1 == RegDest)
					{
						if (Adapter.IsSigned(tc))
						{
							Code(new byte[] { 0xfc, 0x23, GetRegs(Reg2, RegDest) });	// DIV Reg2, Reg1
						}
						else
						{
							Code(new byte[] { 0xfc, 0x27, GetRegs(Reg2, RegDest) });	// DIVU Reg2, Reg1
						}
					}
					else
					{
						// The dividend has to be in the destination, so Reg1 is copied into a
						// temporary that excludes Reg2 and RegDest, divided, and moved out;
						// RegDest may therefore equal Reg2.
						IRegister regTmp = AllocateTemporaryRegister(Reg1, Reg2, RegDest);
						CodeMove(Reg1, regTmp);
						CodeOperator(op, tc, regTmp, Reg2, ref regTmp);
						CodeMove(regTmp, RegDest);
						FreeTemporaryRegister(regTmp);
					}
					return;
				}
				case Operator.and:
				case Operator.and_ex:
				{
					if (Reg1 == RegDest)
					{
						Code(new byte[] { 0x53, GetRegs(Reg2, RegDest) });	// AND Reg2, Reg1
					}
					else if (Reg2 == RegDest)
					{
						Code(new byte[] { 0x53, GetRegs(Reg1, RegDest) });	// AND Reg1, Reg2
					}
					else
					{
						Code(new byte[] { 0xff, (byte)(0x40 + RegDest.Num), GetRegs(Reg1, Reg2) });	// AND Reg1, Reg2
					}
					return;
				}
				case Operator.or:   
				case Operator.or_ex:
				{
					if (Reg1 == RegDest)
					{
						Code(new byte[] { 0x57, GetRegs(Reg2, RegDest) });	// OR Reg2, Reg1
					}
					else if (Reg2 == RegDest)
					{
						Code(new byte[] { 0x57, GetRegs(Reg1, RegDest) });	// OR Reg1, Reg2
					}
					else
					{
						Code(new byte[] { 0xff, (byte)(0x50 + RegDest.Num), GetRegs(Reg1, Reg2) });	// OR Reg1, Reg2
					}
					return;
				}
				case Operator.xor:
				case Operator.xor_ex: 
				{
					
					if (Reg1 == RegDest)
					{
						Code(new byte[] { 0xfc, 0x37, GetRegs(Reg2, RegDest) });	// XOR Reg2, Reg1
					}
					else if (Reg2 == RegDest)
					{
						Code(new byte[] { 0xfc, 0x37, GetRegs(Reg1, RegDest)});	// XOR Reg1, Reg2
					}
					else
					{
						IRegister regTmp = AllocateTemporaryRegister(Reg1, Reg2, RegDest);
						CodeMove(Reg1, regTmp);
						CodeOperator(op, tc, regTmp, Reg2, ref regTmp);
						CodeMove(regTmp, RegDest);
						FreeTemporaryRegister(regTmp);
					}
					return;
				}
				case Operator.min:
				{
					// Signed MIN and MAX are inline; unsigned ones go to the front end, which
					// requires Reg1 to be the destination.
					if (Adapter.IsSigned(tc))
					{
						if (Reg1 == RegDest)
						{
							Code(new byte[] { 0xfc, 0x17, GetRegs(Reg2, RegDest) });	// MIN Reg2, Reg1
						}
						else if (Reg2 == RegDest)
						{
							Code(new byte[] { 0xfc, 0x17, GetRegs(Reg1, RegDest) });	// MIN Reg1, Reg2
						}
						else
						{
							IRegister regTmp = AllocateTemporaryRegister(Reg1, Reg2, RegDest);
							CodeMove(Reg1, regTmp);
							CodeOperator(op, tc, regTmp, Reg2, ref regTmp);
							CodeMove(regTmp, RegDest);
							FreeTemporaryRegister(regTmp);
						}
						return;
					}
					Assert((Reg1 == RegDest), "Wrong destination register");
					FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
					return;
				}
				case Operator.max:
				{
					if (Adapter.IsSigned(tc))
					{
						if (Reg1 == RegDest)
						{
							Code(new byte[] { 0xfc, 0x13, GetRegs(Reg2, RegDest) });	// MAX Reg2, Reg1
						}
						else if (Reg2 == RegDest)
						{
							Code(new byte[] { 0xfc, 0x13, GetRegs(Reg1, RegDest) });	// MAX Reg1, Reg2
						}
						else
						{
							IRegister regTmp = AllocateTemporaryRegister(Reg1, Reg2, RegDest);
							CodeMove(Reg1, regTmp);
							CodeOperator(op, tc, regTmp, Reg2, ref regTmp);
							CodeMove(regTmp, RegDest);
							FreeTemporaryRegister(regTmp);
						}
						return;
					}
					Assert((Reg1 == RegDest), "Wrong destination register");
					FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
					return;
				}
				case Operator.eq:
				case Operator.eq_ex:
				case Operator.neq:
				case Operator.neq_ex:
				case Operator.lt:
				case Operator.lt_ex:
				case Operator.lte:
				case Operator.lte_ex:
				case Operator.gt:
				case Operator.gt_ex:
				case Operator.gte:
				case Operator.gte_ex:
				{
					if (Adapter.IsString(tc))
					{
						// For STRING, SSTR compares the strings addressed by R_PRM and R_GP_FLOAT
						// with register 3 loaded with Int32.MaxValue as count. Register 3 is saved
						// if live, and the result is then read with SCCnd like an integer compare.
						// WSTRING compares go to the front end after every other live register is
						// pushed and released, and those registers are restored afterwards.
						if (tc == TypeClass.instanceof_string)
						{
							m_globaldatainfo.Invalidate();

							CodeMove(Reg1, R_PRM);
							CodeMove(Reg2, R_GP_FLOAT);
							bool bUsed = CodePushIfUsed(R_3);

							CodeLoadConstant(Int32.MaxValue, TypeClass.any32bit, R_3);

							Code(new byte[]{0x7f,0x83});//SSTR

							if (bUsed)
							{
								CodePop(R_3);
							}
						}
						else
						{
							IRegister[] regs = PushAndFreeAllUsedRegister(Reg1, Reg2, RegDest);

							FrontEnd.CodeStringCompare(op, tc, Reg1, Reg2, ref RegDest);

							PopAndUseRegister(regs);
							return;
						}
					}
					else
					{
						Code(new byte[] { 0x47, GetRegs(Reg2, Reg1) });	// CMP Reg2, Reg1
					}
					// Condition codes depend on signedness; for example lt gives 0x09 signed and
					// 0x03 unsigned in TranslateCondition.
					byte by = TranslateCondition(op, Adapter.IsSigned(tc));
					SetReg(ref by, RegDest, 4);
					
					Code(new byte[] { 0xfc, 219, by });			// SCCnd.<bit4-über...>
					return;
				}
				case Operator.not:
				{
					// BOOL and BIT are inverted by XOR with 1, so only bit 0 flips. Other classes
					// use NOT, and unsigned results narrower than 32 bits are zero-extended to
					// drop the flipped upper bits. Example: NOT of BYTE 0x0F gives 0xFFFFFFF0,
					// reduced to 0xF0.
					if (tc == TypeClass.boolean || tc == TypeClass.bit)
					{
						CodeOperatorConst(Operator.xor, tc, Reg1, 1, ref RegDest, false);
						return;
					}
	
					if (Reg1 == RegDest)
					{
						Code(new byte[] { 0x7e, (byte)(RegDest.Num) });	// not with Reg to Reg
					}
					else
					{
						Code(new byte[] { 0xfc, 0x3B, GetRegs(Reg1, RegDest) });	// not with Reg1 into Reg2
					}
					if (!Adapter.IsSigned(tc))
						CodeZeroExtend(RegDest, RegDest, tc);
					return;
				}
				case Operator.test_and_set: 
					Assert(false, "TestAndSet not implemented");
					return;
				case Operator.abs:    
				{
					if (Reg1 == RegDest)
					{
						Code(new byte[] { 0x7e, (byte)(0x20 + RegDest.Num) });	// ABS Reg	
					}
					else
					{
						Code(new byte[] { 0xfc, 0x0f, GetRegs(Reg1, RegDest) });	// ABS Reg1, Reg2
					}
					return;
				}
				case Operator.shl:
				{
					if (Reg1 == RegDest)
					{
						Code(new byte[] { 0xfd, 0x62, GetRegs(Reg2, RegDest)});		// SHLL Reg2, Reg1
					}
					else
					{
						IRegister regTmp = AllocateTemporaryRegister(Reg1, Reg2, RegDest);
						CodeMove(Reg1, regTmp);
						CodeOperator(op, tc, regTmp, Reg2, ref regTmp);
						CodeMove(regTmp, RegDest);
						FreeTemporaryRegister(regTmp);
					}
					// Signed results are sign-extended after a left shift so that a value narrower
					// than 32 bits is again correctly signed in the register.
					if (Adapter.IsSigned(tc))
					{
						CodeSignExtend(RegDest, RegDest, tc);
					}
					return;
				}
				case Operator.shr:
				{
					bool bSigned = Adapter.IsSigned(tc);
					if (Reg1 == RegDest)
					{
						if (bSigned)
						{
							Code(new byte[] { 0xfd, 0x61, GetRegs(Reg2, RegDest)});		// SHAR Reg2, Reg1
						}
						else
						{
							Code(new byte[] { 0xfd, 0x60, GetRegs(Reg2, RegDest)});		// SHLR Reg2, Reg1
						}
					}
					else
					{
						IRegister regTmp = AllocateTemporaryRegister(Reg1, Reg2, RegDest);
						CodeMove(Reg1, regTmp);
						CodeOperator(op, tc, regTmp, Reg2, ref regTmp);
						CodeMove(regTmp, RegDest);
						FreeTemporaryRegister(regTmp);
					}
					return;
				}
				case Operator.ror:
				{
					// Rotations work on 32 bits, so an 8- or 16-bit value is first repeated across
					// the register by CodeMaskRegister and the result is re-extended afterwards.
					// Example: BYTE 0x81 becomes 0x81818181, ROTR by 1 gives 0xC0C0C0C0, and
					// zero-extension leaves 0xC0. Reg1 must be the destination.
					Assert((Reg1 == RegDest), "Invalid destination register");
					if (Adapter.GetTypeSize(tc) < 4)
					{
						CodeMaskRegister(Reg1, tc);
					}
					Code(new byte[] { 0xfd, 0x64, GetRegs(Reg2, RegDest)});		// ROTR Reg2, Reg1
					if (Adapter.IsSigned(tc))
					{
						CodeSignExtend(RegDest, RegDest, tc);
					}
					else
					{
						CodeZeroExtend(RegDest, RegDest, tc);
					}
					return;
				}
				case Operator.rol:
				{
					Assert((Reg1 == RegDest), "Invalid destination register");
					if (Adapter.GetTypeSize(tc) < 4)
					{
						CodeMaskRegister(Reg1, tc);
					}
					Code(new byte[] { 0xfd, 0x66, GetRegs(Reg2, RegDest)});		// ROTL Reg2, Reg1
					if (Adapter.IsSigned(tc))
					{
						CodeSignExtend(RegDest, RegDest, tc);
					}
					else
					{
						CodeZeroExtend(RegDest, RegDest, tc);
					}
					return;
				}
				case Operator.relocate:
				{
					// Adds Reg2 to the 32-bit word at the address in Reg1; without Motorola order
					// the word is read, added to and written back with ordinary word accesses.
					if (!MotorolaByteOrder)
					{
						IRegister regVal = AllocateRegister(TypeClass.nbit32);
						CodeLoad(TypeClass.nbit32, Reg1, null, 0, regVal, -1);
						CodeOperator(Operator.add, TypeClass.nbit32, regVal, Reg2, ref regVal);
						CodeStore(TypeClass.nbit32, Reg1, null, 0, regVal, -1);
						FreeRegister(regVal);
						return;
					}

					// the address may be misaligned: access the bytes in target byte order
					string stLabel1 = Adapter.MakeUniqueLabel("__Reloc_1");
					string stLabel2 = Adapter.MakeUniqueLabel("__Reloc_2");
					string stLabel3 = Adapter.MakeUniqueLabel("__Reloc_3");
					string stLabelEnd = Adapter.MakeUniqueLabel("__Reloc_End");

					// Under Motorola order the low two address bits pick one of four paths.
					// Aligned uses word accesses. For 1, 2 or 3, Reg1 is moved down to the aligned
					// address and the word is assembled from four byte loads at the listed
					// offsets, added to, and stored back byte by byte. Reg1 is modified on those
					// paths.
					IRegister regTmp = AllocateRegister(TypeClass.any32bit);
					CodeMove(Reg1, regTmp);
					if (!CodeOperatorConst(Operator.and, TypeClass.any32bit, regTmp, 3, ref regTmp, false))
					{
						Assert(false, "Invalid relocation");
					}
					CodeJump(Operator.eq, TypeClass.any32bit, regTmp, 1, stLabel1);
					CodeJump(Operator.eq, TypeClass.any32bit, regTmp, 2, stLabel2);
					CodeJump(Operator.eq, TypeClass.any32bit, regTmp, 3, stLabel3);

					// aligned
					CodeLoad(TypeClass.nbit32, Reg1, null, 0, regTmp, -1);
					CodeOperator(Operator.add, TypeClass.nbit32, regTmp, Reg2, ref regTmp);
					CodeStore(TypeClass.nbit32, Reg1, null, 0, regTmp, -1);
					CodeJump(stLabelEnd);

					// offset 1
					DefineLabel(stLabel1);
					if (!CodeOperatorConst(Operator.sub, TypeClass.any32bit, Reg1, 1, ref Reg1, false))
					{
						Assert(false, "Invalid relocation");
					}
					if (!CodeLoadMotorolaReloc(Reg1, 2, 1, 0, 7, regTmp))
					{
						Assert(false, "Invalid relocation");
					}
					CodeOperator(Operator.add, TypeClass.nbit32, regTmp, Reg2, ref regTmp);
					if (!CodeStoreMotorolaReloc(Reg1, 2, 1, 0, 7, regTmp))
					{
						Assert(false, "Invalid relocation");
					}
					CodeJump(stLabelEnd);

					// offset 2
					DefineLabel(stLabel2);
					if (!CodeOperatorConst(Operator.sub, TypeClass.any32bit, Reg1, 2, ref Reg1, false))
					{
						Assert(false, "Invalid relocation");
					}
					if (!CodeLoadMotorolaReloc(Reg1, 1, 0, 7, 6, regTmp))
					{
						Assert(false, "Invalid relocation");
					}
					CodeOperator(Operator.add, TypeClass.nbit32, regTmp, Reg2, ref regTmp);
					if (!CodeStoreMotorolaReloc(Reg1, 1, 0, 7, 6, regTmp))
					{
						Assert(false, "Invalid relocation");
					}
					CodeJump(stLabelEnd);

					// offset 3
					DefineLabel(stLabel3);
					if (!CodeOperatorConst(Operator.sub, TypeClass.any32bit, Reg1, 3, ref Reg1, false))
					{
						Assert(false, "Invalid relocation");
					}
					if (!CodeLoadMotorolaReloc(Reg1, 0, 7, 6, 5, regTmp))
					{
						Assert(false, "Invalid relocation");
					}
					CodeOperator(Operator.add, TypeClass.nbit32, regTmp, Reg2, ref regTmp);
					if (!CodeStoreMotorolaReloc(Reg1, 0, 7, 6, 5, regTmp))
					{
						Assert(false, "Invalid relocation");
					}

					DefineLabel(stLabelEnd);
					FreeRegister(regTmp);
					return;
				}
				default:
				{
					Assert(false, "Operator not defined");
					break;		
				}
			}
			return;
		}
		#endregion

		#region private bool CodeStoreMotorolaReloc(IRegister RegAdr, int nOffsetByte0, int nOffsetByte1, int nOffsetByte2, int nOffsetByte3, IRegister RegSource)
		/// <summary>
		/// Stores RegSource as four bytes, the low byte at nOffsetByte0, shifting right by 8 after
		/// each store. RegSource ends shifted by 24, so its value is consumed. Returns false if a
		/// shift could not be emitted.
		/// </summary>
		private bool CodeStoreMotorolaReloc(IRegister RegAdr, 
			                       int nOffsetByte0,
			                       int nOffsetByte1,
							       int nOffsetByte2,
                                   int nOffsetByte3,
								   IRegister RegSource)
		{
			CodeStore(TypeClass.any8bit,			RegAdr,null, nOffsetByte0, RegSource, -1);
			if (!CodeOperatorConst(Operator.shr, TypeClass.any32bit, RegSource, 0x8, ref RegSource, false))
				return false;
			CodeStore(TypeClass.any8bit,			RegAdr,null, nOffsetByte1, RegSource, -1);
			if (!CodeOperatorConst(Operator.shr, TypeClass.any32bit, RegSource, 0x8, ref RegSource, false))
				return false;
			CodeStore(TypeClass.any8bit,			RegAdr,null, nOffsetByte2, RegSource, -1);
			if (!CodeOperatorConst(Operator.shr, TypeClass.any32bit, RegSource, 0x8, ref RegSource, false))
				return false;
			CodeStore(TypeClass.any8bit,			RegAdr,null, nOffsetByte3, RegSource, -1);
			
			return true;
		}
		#endregion

		#region private bool CodeLoadMotorolaReloc(IRegister RegAdr, int nOffsetByte0, int nOffsetByte1, int nOffsetByte2, int nOffsetByte3, IRegister RegDest)
		/// <summary>
		/// Builds RegDest from four bytes in one extra register: byte3 &lt;&lt; 24, byte2 &lt;&lt;
		/// 16, byte1 &lt;&lt; 8 and byte0 ORed together. Example: bytes 0x11, 0x22, 0x33, 0x44 at
		/// offsets 0 to 3 give 0x44332211. Returns false if a shift could not be emitted.
		/// </summary>
		private bool CodeLoadMotorolaReloc(  IRegister RegAdr, 
			                        int nOffsetByte0,
			                        int nOffsetByte1,
							        int nOffsetByte2,
                                    int nOffsetByte3,
								    IRegister RegDest)
		{
			bool bOK = true;
			
			IRegister regTmp = AllocateRegister(TypeClass.any32bit);
			
			CodeLoad(TypeClass.any8bit,	RegAdr,	null, nOffsetByte3, regTmp,		-1);
			if (!CodeOperatorConst(Operator.shl, TypeClass.any32bit, regTmp,   24, ref regTmp, false))
				bOK = false;
			CodeMove(regTmp, RegDest);
						
			CodeLoad(TypeClass.any8bit,	RegAdr, null, nOffsetByte2, regTmp,		-1);
			if (!CodeOperatorConst(Operator.shl, TypeClass.any32bit, regTmp,	 16, ref regTmp, false))
				bOK = false;
			CodeOperator(Operator.or, TypeClass.any32bit, regTmp, RegDest, ref RegDest);
			
			CodeLoad(TypeClass.any8bit,	RegAdr, null, nOffsetByte1, regTmp,	  -1);
			if (!CodeOperatorConst(Operator.shl, TypeClass.any32bit, regTmp,    8, ref regTmp, false))
				bOK = false;
			CodeOperator(Operator.or, TypeClass.any32bit, regTmp, RegDest, ref RegDest);
			
			CodeLoad(TypeClass.any8bit,	RegAdr,	null, nOffsetByte0, regTmp,		-1);
			CodeOperator(Operator.or, TypeClass.any32bit, regTmp, RegDest, ref RegDest);
			FreeRegister(regTmp);
			
			return bOK;
		}
		#endregion

		#region private void CodeOperatorReal(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
		/// <summary>
		/// Single-precision operators are emitted inline with FPU instructions. Only ABS also
		/// accepts LREAL, clearing the sign bit of the high word held in the partner register.
		/// Other LREAL operators report an error here. Comparisons use FCMP with the signed
		/// condition codes.
		/// </summary>
		private void CodeOperatorReal(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
		{
			if (op != Operator.abs)
				Assert(tc == TypeClass.real, "Invalid datatype for operator");
				
			switch (op)
			{
				case Operator.abs:
				{
					Assert(Adapter.IsReal(tc), "Invalid datatype for operator");
					if (tc == TypeClass.real)
					{
						CodeMove(Reg1, RegDest);
						Code(new byte[] { 0x7b, (byte)(0xf0 + RegDest.Num) });		// BCLR #31, Ri
					}
					else if (tc == TypeClass.lreal)
					{
						CodeMove(Reg1, RegDest);
						Code(new byte[] { 0x7b, (byte)(0xf0 + RegDest.PartnerReg.Num) });// BCLR #31, Ri
					}
					break;
				}	
				case Operator.add:	
				case Operator.add_ex:
				{
					if (Reg1 == RegDest)
					{
						Code(new byte[] { 0xfc, 0x8b, GetRegs(Reg2, RegDest) });	// FADD Reg2, Reg1
					}
					else if (Reg2 == RegDest)
					{
						Code(new byte[] { 0xfc, 0x8b, GetRegs(Reg1, RegDest) });	// FADD Reg1, Reg2
					}
					else
					{
						IRegister regTmp = AllocateTemporaryRegister(Reg1, Reg2, RegDest);
						CodeMove(Reg1, regTmp);
						CodeOperatorReal(op, tc, regTmp, Reg2, ref regTmp);
						CodeMove(regTmp, RegDest);
						FreeTemporaryRegister(regTmp);
					}
					break;
				}
				case Operator.mul:
				case Operator.mul_ex:
				{
					if (Reg1 == RegDest)
					{
						Code(new byte[] { 0xfc, 0x8f, GetRegs(Reg2, RegDest)});	// FMUL Reg2, Reg1
					}
					else if (Reg2 == RegDest)
					{
						Code(new byte[] { 0xfc, 0x8f, GetRegs(Reg1, RegDest) });	// FMUL Reg1, Reg2
					}
					else
					{
						IRegister regTmp = AllocateTemporaryRegister(Reg1, Reg2, RegDest);
						CodeMove(Reg1, regTmp);
						CodeOperatorReal(op, tc, regTmp, Reg2, ref regTmp);
						CodeMove(regTmp, RegDest);
						FreeTemporaryRegister(regTmp);
					}
					break;
				}
				case Operator.sub: 
				case Operator.sub_ex:
				{
					if (Reg1 == RegDest)
					{
						Code(new byte[] { 0xfc, 0x83, GetRegs(Reg2, RegDest) });	// FSUB Reg2, Reg1
					}
					else
					{
						IRegister regTmp = AllocateTemporaryRegister(Reg1, Reg2, RegDest);
						CodeMove(Reg1, regTmp);
						// The temporary path for SUB and DIV goes through CodeOperator, which
						// dispatches REAL straight back here.
						CodeOperator(op, tc, regTmp, Reg2, ref regTmp);
						CodeMove(regTmp, RegDest);
						FreeTemporaryRegister(regTmp);
					}
					break;
				}
				case Operator.div:
				case Operator.div_ex:
				{
					if (Reg1 == RegDest)
					{
						Code(new byte[] { 0xfc, 0x93, GetRegs(Reg2, RegDest)});	// FDIV Reg2, Reg1
					}
					else
					{
						IRegister regTmp = AllocateTemporaryRegister(Reg1, Reg2, RegDest);
						CodeMove(Reg1, regTmp);
						CodeOperator(op, tc, regTmp, Reg2, ref regTmp);
						CodeMove(regTmp, RegDest);
						FreeTemporaryRegister(regTmp);
					}
					break;
				}
				case Operator.min:
				{
					Assert((Reg1 == RegDest), "Wrong destination register");
					FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
					return;
				}
				case Operator.max:
				{
					Assert((Reg1 == RegDest), "Wrong destination register");
					FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
					return;
				}
				case Operator.eq:
				case Operator.eq_ex:
				case Operator.neq:
				case Operator.neq_ex:
				case Operator.lt:
				case Operator.lt_ex:
				case Operator.lte:
				case Operator.lte_ex:
				case Operator.gt:
				case Operator.gt_ex:
				case Operator.gte:
				case Operator.gte_ex:
				{
					Code(new byte[] { 0xfc, 0x87, GetRegs(Reg2, Reg1) });	// FCMP Reg2, Reg1
					byte by = TranslateCondition(op, true);
					SetReg(ref by, RegDest, 4);
					
					Code(new byte[] { 0xfc, 219, by });			// SCCnd.<bit4-über...>
					break;
				}
				default:
				{
					Assert(false, "Invalid REAL operation");
					break;
				}
			}
		}
		#endregion

		#region private bool CodeOperatorRealConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst)
		/// <summary>
		/// Only the in-place form with Reg1 == RegDest is handled; the immediate is the low 32 bits
		/// of l, taken as the float's bit pattern. Operators without a case and a different
		/// destination return false with nothing emitted.
		/// </summary>
		private bool CodeOperatorRealConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst)
		{
			if (Reg1 != RegDest)
				return false;

			switch (op)
			{
				case Operator.add:	
				case Operator.add_ex:
				{
					Code32((byte)0xfd, (byte)0x72,(byte)(0x20 + RegDest.Num),(uint)l); // AddF  #Imm32, Reg
					return true;
				}
				case Operator.mul:
				case Operator.mul_ex:
				{
					Code32((byte)0xfd, (byte)0x72,(byte)(0x30 + RegDest.Num),(uint)l); // MulF  #Imm32, Reg
					return true;
				}
				case Operator.sub: 
				case Operator.sub_ex:
				{
					Code32((byte)0xfd, (byte)0x72,(byte)(0x00 + RegDest.Num),(uint)l); // SubF  #Imm32, Reg
					return true;
				}
				case Operator.div:
				case Operator.div_ex:
				{
					Code32((byte)0xfd, (byte)0x72,(byte)(0x40 + RegDest.Num),(uint)l); // DivF  #Imm32, Reg
					return true;
				}
				case Operator.eq:
				case Operator.eq_ex:
				case Operator.neq:
				case Operator.neq_ex:
				case Operator.lt:
				case Operator.lt_ex:
				case Operator.lte:
				case Operator.lte_ex:
				case Operator.gt:
				case Operator.gt_ex:
				case Operator.gte:
				case Operator.gte_ex:
				{
					Code32((byte)0xfd, (byte)0x72, (byte)(0x10 + RegDest.Num), (uint)l); // CmpF  #Imm32, Reg
					byte by = TranslateCondition(op, true);
					SetReg(ref by, RegDest, 4);

					Code(new byte[] { 0xfc, 219, by });			// SCCnd.<bit4-über...>
					return true;
				}
				default: 
					break;
			}
			return false;
		}
		#endregion

		#region private void CodeOperatorLInteger(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
		/// <summary>
		/// 64-bit operands are register pairs, the low word in the register and the high word in
		/// PartnerReg. ADD and SUB process the low halves first, then ADC and SBB carry into the
		/// high halves, so that order must stay. Bitwise operators and NOT work on each half
		/// separately; comparisons and MIN/MAX go to the front end.
		/// </summary>
		private void CodeOperatorLInteger(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
		{
			Assert(Adapter.IsLInteger(tc), "LOperator not defined for type");

			switch (op)
			{
				case Operator.add:	
				case Operator.add_ex: 
				{
					if (Reg1 == RegDest)
					{
						Code(new byte[] {0x4b, GetRegs(Reg2, RegDest)});		// ADD Reg2, Reg1
						Code(new byte[] {0xfc, 0x0b, GetRegs(Reg2.PartnerReg, RegDest.PartnerReg)});		// ADC Reg2,Reg1	

					}
					else if (Reg2 == RegDest)
					{
						Code(new byte[] {0x4b, GetRegs(Reg1, RegDest)});		// ADD Reg1, Reg2
						Code(new byte[] {0xfc, 0x0b, GetRegs(Reg1.PartnerReg, RegDest.PartnerReg)});	// ADC Reg1, Reg2				
					}
					else
					{
						// A different destination is computed in a newly allocated register pair,
						// not a spilled temporary, and released after the move.
						IRegister regTmp = AllocateRegister(tc);
						CodeMove(Reg1, regTmp);
						Code(new byte[] {0x4b, GetRegs(Reg2, regTmp)});		// ADD Reg1, Reg2
						Code(new byte[] {0xfc, 0x0b, GetRegs(Reg2.PartnerReg, regTmp.PartnerReg)});	// ADC Reg1, Reg2				
						CodeMove(regTmp, RegDest);
						FreeRegister(regTmp);
					}
					break;
				}
				case Operator.sub:
				case Operator.sub_ex:
				{
					if (Reg1 == RegDest)
					{
						Code(new byte[] { 0x43, GetRegs(Reg2, RegDest)});	// SUB Reg2, Reg1
						Code(new byte[] { 0xfc, 0x03, GetRegs(Reg2.PartnerReg, RegDest.PartnerReg)});					// SBB Reg2, Reg1			
					}
					else
					{
						IRegister regTmp = AllocateRegister(tc);
						CodeMove(Reg1, regTmp);
						Code(new byte[] { 0x43, GetRegs(Reg2, regTmp)});	// SUB Reg2, Reg1
						Code(new byte[] { 0xfc, 0x03, GetRegs(Reg2.PartnerReg, regTmp.PartnerReg)});					// SBB Reg2, Reg1	
						CodeMove(regTmp, RegDest);
						FreeRegister(regTmp);
					}
					break;
				}
				case Operator.not:
				{
					CodeOperator(op, TypeClass.any32bit, Reg1, null, ref RegDest);
					IRegister partner = RegDest.PartnerReg;
					CodeOperator(op, TypeClass.any32bit, Reg1.PartnerReg, null, ref partner);
					break;
				}
				case Operator.and:
				case Operator.and_ex:
				case Operator.or:
				case Operator.or_ex:
				case Operator.xor:
				case Operator.xor_ex:
				{
					CodeOperator(op, TypeClass.any32bit, Reg1, Reg2, ref RegDest);
					IRegister partner = RegDest.PartnerReg;
					CodeOperator(op, TypeClass.any32bit, Reg1.PartnerReg, Reg2.PartnerReg, ref partner);
					break;
				}
				case Operator.eq:
				case Operator.eq_ex:
				case Operator.gt:
				case Operator.gt_ex:
				case Operator.gte:
				case Operator.gte_ex:
				case Operator.lt:
				case Operator.lt_ex:
				case Operator.lte:
				case Operator.lte_ex:
				case Operator.neq:
				case Operator.neq_ex:
				{
					FrontEnd.CodeLIntegerCompare(op, tc, Reg1, Reg2, ref RegDest);
					break;
				}
				case Operator.min:
				{
					Assert((Reg1 == RegDest), "Wrong destination register");
					FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
					break;
				}
				case Operator.max:
				{
					Assert((Reg1 == RegDest), "Wrong destination register");
					FrontEnd.CodeMinMax(op, tc, Reg1, Reg2);
					break;
				}
				default:
				{
					Assert(false, "LOperator not defined for type");
					break;
				}
			}
		}
		#endregion
		
		#region private bool CodeOperatorLIntegerConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst)
		/// <summary>
		/// Only bitwise operators are emitted, on each 32-bit half separately. The method returns
		/// true only if both halves were emitted.
		/// </summary>
		private bool CodeOperatorLIntegerConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst)
		{
			Assert(Adapter.IsLInteger(tc), "LOperator not defined for type");			

			switch (op)
			{
				case Operator.and:
				case Operator.and_ex:
				case Operator.or:
				case Operator.or_ex:
				case Operator.xor:
				case Operator.xor_ex:
				{
					bool bLow = CodeOperatorConst(op, TypeClass.any32bit, Reg1, l, ref RegDest, bOp1IsConst);
					IRegister partner = RegDest.PartnerReg;
					// The high half takes l >> 32 as its immediate. Example: AND with
					// 0x000000FF0000000F masks the low word with 0xF and the high word with 0xFF.
					return CodeOperatorConst(op, TypeClass.any32bit, Reg1.PartnerReg, (uint)(l >> 32), ref partner, bOp1IsConst) && bLow;
				}
			}
			
			return false;
		}
		#endregion
		
		#region public bool CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst)
		/// <summary>
		/// Emits RegDest = Reg1 op constant when an immediate form exists and returns false with
		/// nothing emitted otherwise. bOp1IsConst means the constant is the left operand, accepted
		/// only for commutative operators. The immediate size is chosen once: 4-bit unsigned, then
		/// 8-, 16- or 24-bit signed, else 32-bit. Add and sub may target another register; every
		/// other operator needs RegDest == Reg1.
		/// </summary>
		public bool CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst)
		{
			if (!Adapter.IsScalar(tc) || tc == TypeClass.lreal)
				return false;

			if (bOp1IsConst && Adapter.IsCommutative(op) == false)
				return false;	

			if (Adapter.IsLInteger(tc))
			{
				return CodeOperatorLIntegerConst(op, tc, Reg1, l, ref RegDest, bOp1IsConst);
			}

			if (tc == TypeClass.real)
			{
				return CodeOperatorRealConst(op, tc, Reg1, l, ref RegDest, bOp1IsConst);
			}
			
			bool bDestIsReg1 = (Reg1 == RegDest);

			ImmediateType imType = ImmediateType.IMM32;
			if (FitsIn(ImmediateType.UIMM4, l))
			{
				imType = ImmediateType.UIMM4;
			}
			else if (FitsIn(ImmediateType.SIMM8, l))
			{
				imType = ImmediateType.SIMM8;
			}
			else if (FitsIn(ImmediateType.SIMM16, l))
			{
				imType = ImmediateType.SIMM16;
			}
			else if (FitsIn(ImmediateType.SIMM24, l))
			{
				imType = ImmediateType.SIMM24;
			}

			switch (op)
			{
				case Operator.add:
				case Operator.add_ex:
				{
					// ADD #Imm4 needs RegDest == Reg1. A 4-bit constant with another destination
					// keeps imType UIMM4 and so falls through to the 32-bit three-operand form.
					if (imType == ImmediateType.UIMM4 && bDestIsReg1)
					{
						Code(new byte[] { 0x62, GetImm4Reg((byte)l, RegDest) });	// ADD #Imm4, Ri
					}
					else
					{
						byte reg = GetRegs(Reg1, RegDest);
						if (imType == ImmediateType.SIMM8)
						{
							Code(new byte[] { 0x71, reg, (byte)l });	// ADD Imm, Reg1
						}
						else if (imType == ImmediateType.SIMM16)
						{
							Code16(0x72, reg, (ushort)l);								// ADD Imm, Reg1
						}
						else if (imType == ImmediateType.SIMM24)
						{
							Code24(0x73, reg, (uint)l);								// ADD Imm, Reg1
						}
						else
						{
							Code32(0x70, reg, (uint)l);									 // ADD Imm, Reg1
						}
					}
					return true;
				}
				case Operator.sub: 
				case Operator.sub_ex:
				{
					if (FitsIn(ImmediateType.UIMM4, l) && bDestIsReg1)
					{
						Code(new byte[] { 0x60, GetImm4Reg((byte)l, RegDest)});	// SUB #Imm4, Ri
						return true;
					}
					// Anything other than an in-place 4-bit subtraction becomes addition of -l.
					// Example: SP - 16 becomes ADD #-16 in the signed 8-bit form.
					return CodeOperatorConst(Operator.add, tc, Reg1, -l, ref RegDest, bOp1IsConst);
				}
				default :	
					break;
			}
			if (!bDestIsReg1)
				return false;

			switch (op)
			{
				case Operator.mul:
				case Operator.mul_ex:
				{
					if (imType == ImmediateType.UIMM4)
					{
						Code(new byte[] { 0x63, GetImm4Reg((byte)l, RegDest)});	// MUL #Imm4, Ri
					}
					else 
					{
						byte reg = (byte)(0x10 + RegDest.Num);
						if (imType == ImmediateType.SIMM8)
						{
							Code(new byte[] { 0x75, reg, (byte)l });					// MUL Imm, Reg1
						}
						else if (imType == ImmediateType.SIMM16)
						{
							Code16(0x76, reg, (ushort)l);								// MUL Imm, Reg1
						}
						else if (imType == ImmediateType.SIMM24)
						{
							Code24(0x77, reg, (uint)l);								// MUL Imm, Reg1
						}
						else
						{
							Code32(0x74, reg, (uint)l);									 // MUL Imm, Reg1
						}
					}
					return true;
				}	
				case Operator.min:
				case Operator.max:
				case Operator.div:
				case Operator.div_ex:
				case Operator.xor:
				case Operator.xor_ex:
				{
					byte reg = 0;
					
					// DIV, XOR, MIN and MAX share one immediate encoding, told apart by the upper
					// nibble added to the register number. 4-bit constants use the 8-bit form
					// here.
					if (op == Operator.div || op == Operator.div_ex)
					{
						if (Adapter.IsSigned(tc))
						{
							reg = (byte)(0x80 + RegDest.Num);
						}
						else
						{
							reg = (byte)(0x90 + RegDest.Num);
						}
					}
					else if (op == Operator.xor || op == Operator.xor_ex)
					{
						reg = (byte)(0xD0 + RegDest.Num);
					}
					else if (op == Operator.min)
					{
						reg = (byte)(0x50 + RegDest.Num);
					}
					else if (op == Operator.max)
					{
						reg = (byte)(0x40 + RegDest.Num);
					}
					else
					{
						Assert(false, "Invalid operator");
					}

					if (imType == ImmediateType.UIMM4 || imType == ImmediateType.SIMM8)
					{
						Code(new byte[] { 0xfd, 0x74, reg, (byte)l});	// DIV/XOR/MIN/MAX #Imm, Ri
					}
					else if (imType == ImmediateType.SIMM16)
					{
						Code16(0xfd, 0x78, reg, (ushort)l);		// DIV/XOR/MIN/MAX #Imm, Ri
					}
					else if (imType == ImmediateType.SIMM24)
					{
						Code24(0xfd, 0x7c, reg, (uint)l);		// DIV/XOR/MIN/MAX #Imm, Ri
					}
					else
					{
						Code32(0xfd, 0x70, reg, (uint)l);		// DIV/XOR/MIN/MAX #Imm, Ri
					}
					
					return true;
				}
				case Operator.and:
				case Operator.and_ex:
				case Operator.or:
				case Operator.or_ex:
				{
					if (imType == ImmediateType.UIMM4)
					{
						byte by = 0;
						if (op == Operator.and || op == Operator.and_ex)
						{
							by = 0x64;
						}
						else if (op == Operator.or || op == Operator.or_ex)
						{
							if (bVersionGreaterEqualV35360)
							{
								by = 0x65;
							}
							else
							{
								by = 0x64;
							}
						}
						else
						{
							Assert(false, "Invalid operator");
						}
						Code(new byte[] { by, GetImm4Reg((byte)l, RegDest) });		// AND/OR #Imm4, Ri
					}
					else
					{
						byte reg = 0;
						if (op == Operator.and || op == Operator.and_ex)
						{
							reg = (byte)(0x20 + RegDest.Num);
						}
						else if (op == Operator.or || op == Operator.or_ex)
						{
							reg = (byte)(0x30 + RegDest.Num);
						}
						else
						{
							Assert(false, "Invalid operator");
						}

						if (imType == ImmediateType.SIMM8)
						{
							Code(new byte[] { 0x75, reg, (byte)l });		// AND/OR #Imm, Ri
						}
						else if (imType == ImmediateType.SIMM16)
						{
							Code16(0x76, reg, (ushort)l);		// AND/OR #Imm, Ri
						}
						else if (imType == ImmediateType.SIMM24)
						{
							Code24(0x77, reg, (uint)l);		// AND/OR #Imm, Ri
						}
						else
						{
							Code32(0x74, reg, (uint)l);	// AND/OR #Imm, Ri
						}
					}
					return true;
				}
				case Operator.eq:
				case Operator.eq_ex:
				case Operator.neq:
				case Operator.neq_ex:
				case Operator.lt:
				case Operator.lt_ex:
				case Operator.lte:
				case Operator.lte_ex:
				case Operator.gt:
				case Operator.gt_ex:
				case Operator.gte:
				case Operator.gte_ex:
				{
					// Compares RegDest with the constant and writes the condition result back into
					// RegDest, so the compared value is overwritten. Only this case tries an
					// unsigned 8-bit constant after the signed 8-bit one.
					if (imType == ImmediateType.UIMM4)
					{
						Code(new byte[] { 0x61, GetImm4Reg((byte)l, RegDest) });	// CMP #Imm4, Ri
					}
					else
					{
						byte reg = (byte)RegDest.Num;
						if (imType == ImmediateType.SIMM8)
						{
							Code(new byte[] { 0x75, reg, (byte)l });	// CMP #Imm, Reg
						} else if (FitsIn(ImmediateType.UIMM8, l))
						{
							Code(new byte[] { 0x75, (byte)(0x50 + RegDest.Num), (byte)l });	// CMP #Imm, Reg
						}
						else if (imType == ImmediateType.SIMM16)
						{
							Code16(0x76, reg, (ushort)l);								// CMP #Imm, Reg
						}
						else if (imType == ImmediateType.SIMM24)
						{
							Code24(0x77, reg, (uint)l);								// CMP #Imm, Reg
						}
						else
						{
							Code32(0x74, reg, (uint)l);								// CMP #Imm, Reg
						}
					}
					
					byte by = TranslateCondition(op, Adapter.IsSigned(tc));
					SetReg(ref by, RegDest, 4);

					Code(new byte[] { 0xfc, 219, by });			// SCCnd.<bit4-über...>
					return true;
				}
				case Operator.shl: 
				case Operator.shr:
				{
					// Shift counts use 5 bits: bit 4 of l % 32 moves into bit 0 of the opcode, and
					// the low 4 bits go into the immediate nibble. Example: shl by 20 sets bit 4,
					// giving opcode 0x6d and nibble 4. Only signed left shifts are re-extended
					// afterwards.
					uint uiBitMod = (uint)(l % 32);
					bool bSigned = Adapter.IsSigned(tc);
					//SHLL
					byte by = 0x6c;

					if (op == Operator.shl)
					{
						by = 0x6c;					//SHLL
					}
					else if (op == Operator.shr)
					{
						if (bSigned)
						{
							by = 0x6a;				//SHAR
						}
						else
						{
							by = 0x68;				//SHLR
						}
					}
					else
					{
						Assert(false, "Invalid operator");
					}
					
					if (BitHelper.GetBit(uiBitMod, 4) == 1 )
					{
						SetBit(ref by, 0, true);
					}
	
					Code(new byte[] { by, GetImm4Reg((byte)l, RegDest) });
					if (bSigned && op == Operator.shl )
					{
						CodeSignExtend(RegDest, RegDest, tc);
					}
					return true;
				}
				case Operator.rol:
				case Operator.ror:
				{
					// Same narrow-value replication and re-extension as the register rotations in
					// CodeOperator, with the 5-bit count split as for shifts.
					if (Adapter.GetTypeSize(tc) < 4)
					{
						CodeMaskRegister(Reg1, tc);
					}

					uint uiBitMod = (uint)(l % 32);
					byte by = 0;
					if (op == Operator.rol)
					{
						by = 0x6E;
					}
					else if (op == Operator.ror)
					{
						by = 0x6C;
					}
					
					if (BitHelper.GetBit(uiBitMod, 4) == 1)
					{
						SetBit(ref by, 0, true);
					}
					
					Code(new byte[] { 0xFD, by, GetImm4Reg((byte)l, RegDest) });		// ROTL/ROTR #Imm5, Reg1
					
					if (Adapter.IsSigned(tc))
					{
						CodeSignExtend(RegDest, RegDest, tc);
					}
					else
					{
						CodeZeroExtend(RegDest, RegDest, tc);
					}
					return true;	
				}
				default : 
					break;
			}
			return false;
		}
		#endregion

		#region public IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit)
		public IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit)
		{
			if (bVersionGreaterEqualV35800) {
				if (tcFrom == TypeClass.instanceof_string && tcTo == TypeClass.instanceof_string ||
					tcFrom == TypeClass.wstring && tcTo == TypeClass.wstring)
					return RegSrc;
			}
			else if (tcFrom == tcTo)
				return RegSrc;

			if (tcFrom == TypeClass.boolean && tcTo == TypeClass.bit)
				return RegSrc;
			if (tcFrom == TypeClass.bit && tcTo == TypeClass.boolean)
				return RegSrc;

			if (Adapter.IsLInteger(tcFrom) && Adapter.IsLInteger(tcTo))
				return RegSrc;

			Assert( Adapter.IsScalar(tcFrom) && Adapter.IsScalar(tcTo), "Unsupported conversion type");
			Assert( tcFrom != TypeClass.lreal && tcTo != TypeClass.lreal, "Unsupported conversion type");
			Assert(tcFrom != TypeClass.real, "Unsupported conversion type");


			if (tcTo == TypeClass.real)
			{
				Assert(!Adapter.IsLType(tcFrom), "Unsupported conversion type");
				// Integer to REAL converts in the same register with ITOF; 64-bit sources are
				// rejected.
				Code(new byte[] { 0xfc, 0x47, GetRegs(RegSrc, RegSrc) });	// ITOF
				return RegSrc;
			}

			if (Adapter.IsLInteger(tcTo))
			{
				if (bVersionGreaterEqualV35800 && bImplicit == false && Adapter.GetTypeSize(tcFrom) < 4)
				{
					if (Adapter.IsSigned(tcFrom))
					{
						CodeConvert(RegSrc, TypeClass.nbit32, tcFrom, false);
					}
					else
					{
						CodeConvert(RegSrc, TypeClass.any32bit, tcFrom, false);
					}
				}

				if (Adapter.IsSigned(tcFrom))
				{
					if (bVersionGreaterEqualV35800)
					{
						IRegister reg = AllocateRegister(TypeClass.any32bit);
						CodeMove(RegSrc, reg);
						if (!CodeOperatorConst(Operator.shr, TypeClass.nbit32, reg, 31, ref reg, false))
						{
							Assert(false, "Invalid operator usage");
						}
						RegSrc.PartnerReg = reg;
					}
					else
					{
						Assert(false, "Conversion must be done external");
					}
				}
				else
				{
					IRegister regTmp = AllocateRegister(TypeClass.any32bit);
					RegSrc.PartnerReg = regTmp;
					CodeLoadConstant(0, TypeClass.any32bit, regTmp);
				}
				return RegSrc;
			}
			else if (Adapter.IsLInteger(tcFrom))
			{
				// Narrowing from 64 bits: a BOOL or BIT target first ORs the high word into the
				// low word so that any set bit counts. The low word is then converted as a 32-bit
				// value, and the partner is freed and detached.
				if (tcTo == TypeClass.boolean || tcTo == TypeClass.bit)
				{
					CodeOperator(Operator.or, TypeClass.any32bit,RegSrc, RegSrc.PartnerReg, ref RegSrc);
				}
				if (Adapter.IsSigned(tcFrom))
				{
					CodeConvert(RegSrc, TypeClass.nbit32, tcTo, bImplicit);
				}
				else
				{
					CodeConvert(RegSrc, TypeClass.any32bit, tcTo, bImplicit);
				}
				FreeRegister(RegSrc.PartnerReg);
				RegSrc.PartnerReg = null;
				return RegSrc;
			}
			else if (bImplicit)
			{
				// Implicit conversions between classes of 32 bits or less emit no code.
				return RegSrc;
			}

			switch (tcTo)
			{
				case TypeClass.boolean:
				case TypeClass.bit:
				{
					switch (tcFrom)
					{
						case TypeClass.any8bit:
						case TypeClass.any16bit:
						case TypeClass.any32bit:
						case TypeClass.nbit8:
						case TypeClass.nbit16:
						case TypeClass.nbit32:
						case TypeClass.ubit8:
						case TypeClass.ubit16:
						case TypeClass.ubit32:
						case TypeClass.time:
						case TypeClass.date:
						case TypeClass.date_and_time:
						case TypeClass.time_of_day:
						case TypeClass.pointer:
						case TypeClass.enumeration:
						{	// convert to boolean => cmp 0
							// Any non-zero integer becomes 1, through a compare with 0 and a set
							// on not-equal.
							CodeOperatorConst(Operator.neq, TypeClass.any32bit, RegSrc, 0, ref RegSrc, false);
							return RegSrc;
						}
						default:
						{
							Assert(false, "Unsupported conversion!");
							break;
						}
					}
					break;
				}
				case TypeClass.any8bit:
				case TypeClass.any16bit:
				case TypeClass.any32bit:
				case TypeClass.nbit8:
				case TypeClass.nbit16:
				case TypeClass.nbit32:
				case TypeClass.ubit8:
				case TypeClass.ubit16:
				case TypeClass.ubit32:
				case TypeClass.time:
				case TypeClass.date:
				case TypeClass.date_and_time:
				case TypeClass.time_of_day:
				case TypeClass.pointer:
				case TypeClass.enumeration:
				{
					switch (tcFrom)
					{
						case TypeClass.boolean:
						case TypeClass.bit:
						{
							// BOOL and BIT to an integer also go through the != 0 compare, giving
							// 0 or 1.
							CodeOperatorConst(Operator.neq, TypeClass.any32bit, RegSrc, 0, ref RegSrc, false);
							return RegSrc;
						}
						case TypeClass.any8bit:
						case TypeClass.any16bit:
						case TypeClass.any32bit:
						case TypeClass.nbit8:
						case TypeClass.nbit16:
						case TypeClass.nbit32:
						case TypeClass.ubit8:
						case TypeClass.ubit16:
						case TypeClass.ubit32:
						case TypeClass.time:
						case TypeClass.date:
						case TypeClass.date_and_time:
						case TypeClass.time_of_day:
						case TypeClass.pointer:
						case TypeClass.enumeration:
						{
								int iFromSize = Adapter.GetTypeSize(tcFrom);
								int iToSize = Adapter.GetTypeSize(tcTo);
								bool bFromSigned = Adapter.IsSigned(tcFrom);
								bool bToSigned = Adapter.IsSigned(tcTo);
								// Widening extends by the source: a signed source is
								// sign-extended, then zero-extended if the target is unsigned.
								// Equal or narrowing sizes extend by the target. Example: SINT -1
								// to UINT gives 0xFFFFFFFF, then 0x0000FFFF; DINT 300 to USINT
								// gives 44.
								if (iFromSize < iToSize)
								{
									if (bFromSigned)
									{
											CodeSignExtend(RegSrc, RegSrc, tcFrom);

											if (!bToSigned)
											{
												CodeZeroExtend(RegSrc, RegSrc, tcTo);
											}
									}
									else 
									{
											CodeZeroExtend(RegSrc, RegSrc, tcFrom);
									}
								}
								else 
								{
									if (bToSigned)
									{
										CodeSignExtend(RegSrc, RegSrc, tcTo);
									}
									else
									{
										CodeZeroExtend(RegSrc, RegSrc, tcTo);
									}
								}
							break;
						}
						default:
						{
							Assert(false, "Unsupported conversion!");
							break;
						}
					}
					break;
				}
				default:
				{
					Assert(false, "Unsupported conversion");
					break;
				}
			}
			return RegSrc;
		}
		#endregion
		

		#region public IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd)
		public IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd)
		{
			return null;
		}
		#endregion
		
		#region public void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable rjt)
		public void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable rjt)
		{
			Assert(false, "Jump table not supported");
		}
		#endregion
		#region public bool GetProperty(CodegeneratorProperties cgpProperty)
		public bool GetProperty(CodegeneratorProperties cgpProperty)
		{
			return false;
		}	
		#endregion


		
		#region private int GetAreaForFixGlobalDataPointer()
		/// <summary>
		/// Returns the index of the first area, in GetAreasRecursive order, whose flags include
		/// Data; with none it reports an error and returns 0.
		/// </summary>
		private int GetAreaForFixGlobalDataPointer()
		{
			int iGlobalMemArea = -1;
			foreach (IArea area in ((Adapter as ICodeAdapter3).GetAreasRecursive()))
			{
				if((area.Flags & DataSegmentFlags.Data) > 0)
				{
					iGlobalMemArea = area.Index;
					break;
				}
			}
			
			if (iGlobalMemArea < 0)
			{
				this.Assert(false, "No data area defined");
				return 0;
			}
			return iGlobalMemArea;
		}
		#endregion
			
		#region private bool IsCalleeSavedRegister(IRegister Reg)
		//Callee Saved Register
		private bool IsCalleeSavedRegister(IRegister Reg)
		{
			// Register 0 and registers 6 to 13 count as callee-saved; PrepareCall and CodeCall
			// save only the in-use registers outside this set around calls.
			if (Reg.Num == 0 /*Stack*/ || (Reg.Num >= (uint) 6/*FP*/ && Reg.Num <= (uint) 13/*GLOBALDATAPOINTER2*/))
			{
				return true;
			}
			return false;
		}
		#endregion

		#region  private void CodeSignExtend(IRegister RegSrc, IRegister RegDest, TypeClass tc)
		/// <summary>
		/// Sign-extends the low 1 or 2 bytes to 32 bits. Size 0 is treated like 1, 4-byte values
		/// need no code, and other sizes, including 8, report an error.
		/// </summary>
		private void CodeSignExtend(IRegister RegSrc, IRegister RegDest, TypeClass tc)
		{
			int iSize = Adapter.GetTypeSize(tc);
			
			if(iSize == 0 || iSize == 1)
			{
				Code(new byte[] { 0xCF, GetRegs(RegSrc, RegDest) });	// EXTSB8
			}
			else if(iSize == 2)
			{
				Code(new byte[] { 0xDF, GetRegs(RegSrc, RegDest) });	// EXTSB16
			}
			else if (iSize == 4)
			{
			}
			else
			{
				Assert(false, "Invalid type size");
			}
		}

		/// <summary>
		/// Zero-extends with the same size rules as CodeSignExtend.
		/// </summary>
		private void CodeZeroExtend(IRegister RegSrc, IRegister RegDest, TypeClass tc)
		{
			int iSize = Adapter.GetTypeSize(tc);
			
			if(iSize == 0 || iSize == 1)
			{
				Code(new byte[] { 0x5B, GetRegs(RegSrc, RegDest) });	// UTFZ8
			}
			else if(iSize == 2)
			{
				Code(new byte[] { 0x5F, GetRegs(RegSrc, RegDest) });	// UTFZ16
			}
			else if (iSize == 4)
			{
			}
			else
			{
				Assert(false, "Invalid type size");
			}
		}

		/// <summary>
		/// Three-operand shift by an immediate of at most 31: the count stays in bits 0-4 of the
		/// second byte and bits 5-7 are forced to 6.
		/// </summary>
		private void CodeShiftLeft(IRegister RegSrc, IRegister RegDest, byte byShift)
		{
			Assert(byShift <= 31, "Invalid shift");
			
			SetBits(ref byShift, 5, 3, 6);
			Code(new byte[] { 0xFD, byShift, GetRegs(RegSrc, RegDest) } );
		}
	
		/// <summary>
		/// Repeats a narrow value across 32 bits so that 32-bit rotations act like narrow ones. It
		/// zero-extends the value, ORs in a copy shifted left by the width, and for bytes repeats
		/// this once more at 16 bits. Example: BYTE 0xA5 becomes 0xA5A5, then 0xA5A5A5A5; WORD
		/// 0x1234 becomes 0x12341234. The shifted copy uses a possibly spilled temporary register.
		/// </summary>
		private void CodeMaskRegister(IRegister Reg, TypeClass tc)
		{
			int iSize = Adapter.GetTypeSize(tc);
			
			if (iSize == 4) return;
			
			Assert(iSize == 1 || iSize == 2, "Unexpected type");

			CodeZeroExtend(Reg, Reg, tc);
			
			IRegister regTmp = AllocateTemporaryRegister(Reg);
			
			if (iSize == 1)
			{
				CodeShiftLeft(Reg, regTmp, (byte) 8);
			}
			else
			{
				CodeShiftLeft(Reg, regTmp, (byte) 16);
			}
			
			CodeOperator(Operator.or, TypeClass.any32bit, Reg, regTmp, ref Reg); 

			FreeTemporaryRegister(regTmp);

			if (iSize == 1)
			{
				CodeMaskRegister(Reg, TypeClass.any16bit);
			}
		}
		#endregion
		
		#region private void RecordCodegenStack(int nStack)
		/// <summary>
		/// Tracks the running push balance and its peak; callers pass +4 for a push and -4 for a
		/// pop.
		/// </summary>
		private void RecordCodegenStack(int nStack)
		{
			m_nCodegenStack += nStack;
			if (m_nCodegenStack > m_nMaxCodegenStack)
			{
				m_nMaxCodegenStack = m_nCodegenStack;
			}
		}
		#endregion

		#region public void AppendInstruction(BranchInstruction instr)
		public void AppendInstruction(BranchInstruction instr)
		{
			m_code.AppendEntry(instr);
		}
		#endregion
		#region public void AppendInstruction(Instruction instr)
		public void AppendInstruction(Instruction instr)
		{
			m_code.AppendEntry(instr);
		}
		#endregion
		/// <summary>
		/// Every emitter ends up here; the returned Instruction is kept by the prolog so that its
		/// bytes can later be replaced with SetCode or removed with ClearCode.
		/// </summary>
		private Instruction Code(params byte[] by)
		{
			Instruction instr = new Instruction(by);
			m_code.AppendEntry(instr);
			return instr;
		}

		/// <summary>
		/// Each push and pop adjusts the codegen stack count by 4 bytes.
		/// </summary>
		private void CodePush(IRegister reg)
		{
			Code(new byte[]{ 0x7e, (byte) (0xa0 + (byte)reg.Num) });	//PUSH
			RecordCodegenStack(4);
		}

		/// <summary>
		/// Returns whether a push was emitted, so the caller knows to pop afterwards.
		/// </summary>
		private bool CodePushIfUsed(IRegister reg)
		{
			if (reg.Usage > 0)
			{
				CodePush(reg);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Pushes every in-use register except the listed ones and those whose partner is listed,
		/// and releases one use on each so the called code can allocate them. The returned array,
		/// in push order, must go to PopAndUseRegister, which pops in reverse and marks the
		/// registers used again.
		/// </summary>
		private IRegister[] PushAndFreeAllUsedRegister(params IRegister[] RegsToIgnore)
		{
			ArrayList regsPushed = null;
			ArrayList list = m_RegMan.GetRegisterList(RegisterType.gp);
			for (int i = 0; i < list.Count; i++)
			{
				IRegister reg = list[i] as IRegister;
				if (reg.Usage > 0)
				{
					bool bFound = true;
					foreach (IRegister regCur in RegsToIgnore)
					{
						if (reg == regCur)
						{
							bFound = false;
							break;
						}
						if (reg.PartnerReg != null && reg.PartnerReg == regCur)
						{
							bFound = false;
							break;
						}
					}
					if (bFound)
					{
						if (regsPushed == null)
						{
							regsPushed = new ArrayList();
						}
						CodePush(reg);
						reg.Free();
						regsPushed.Add(reg);
					}
				}
			}
			if (regsPushed != null)
			{
				IRegister[] regsResult = new IRegister[regsPushed.Count];
				regsPushed.CopyTo(regsResult);
				return regsResult;
			}
			return new IRegister[0];
		}

		private void PopAndUseRegister(params IRegister[] RegsToPop)
		{
			for (int i = RegsToPop.Length - 1; i >= 0; i--)
			{
				IRegister reg = RegsToPop[i];
				CodePop(reg);
				reg.Use();
			}
		}
		private void CodePop(IRegister reg)
		{
			Code(new byte[]{ 0x7e, (byte) (0xb0 + (byte)reg.Num) });	// POP
			RecordCodegenStack(-4);
		}
		
		private void CodeSImm8(byte by0, byte by1, byte byImm)
		{
			Code(new byte[]{ by0, by1, byImm});
		}

		
		public Operator NegateCondition(Operator op)
		{
			return Adapter.NegateCondition(op);
		}

		/// <summary>
		/// Opcode byte followed by a 16-bit immediate, with the immediate's byte order taken from
		/// Int16Union.ToArray.
		/// </summary>
		public byte[] Make16(byte by0, ushort usImm)
		{
			byte[] by = new byte[3];
			by[0] = by0;
			m_Int16Union.m_ushort = usImm;
			m_Int16Union.ToArray(1, by);
			return by;
		}
		private void Code16(byte by0, ushort usImm)
		{
			Code(Make16(by0, usImm));
		}
		private void Code16(byte by0, byte by1, ushort usImm)
		{
			byte[] by = new byte[4];
			by[0] = by0;
			by[1] = by1;
			m_Int16Union.m_ushort = usImm;
			m_Int16Union.ToArray(2, by);
			Code(by);
		}
		private void Code16(byte by0, byte by1, byte by2, ushort usImm)
		{
			byte[] by = new byte[5];
			by[0] = by0;
			by[1] = by1;
			by[2] = by2;
			m_Int16Union.m_ushort = usImm;
			m_Int16Union.ToArray(3, by);
			Code(by);
		}

		/// <summary>
		/// Keeps only the low three bytes of uiImm; callers first check with FitsIn(SIMM24) that
		/// nothing above bit 23 matters.
		/// </summary>
		public byte[] Make24(byte by0, uint uiImm)
		{
			byte[] by = new byte[4] { by0, 0, 0, 0 };
			m_Int32Union.m_uint = uiImm;
			by[1] = m_Int32Union.m_byte0;
			by[2] = m_Int32Union.m_byte1;
			by[3] = m_Int32Union.m_byte2;
			return by;
		}
		
		private void Code24(byte by0, byte by1, uint uiImm)
		{
			byte[] by = new byte[5];
			by[0] = by0;
			by[1] = by1;
			m_Int32Union.m_uint = uiImm;
			by[2] = m_Int32Union.m_byte0;
			by[3] = m_Int32Union.m_byte1;
			by[4] = m_Int32Union.m_byte2;
			Code(by);
		}

		private void Code24(byte by0, byte by1, byte by2, uint uiImm)
		{
			byte[] by = new byte[6];
			by[0] = by0;
			by[1] = by1;
			by[2] = by2;
			m_Int32Union.m_uint = uiImm;
			by[3] = m_Int32Union.m_byte0;
			by[4] = m_Int32Union.m_byte1;
			by[5] = m_Int32Union.m_byte2;
			Code(by);
		}

		private Instruction Code32(byte by0, byte by1, uint uiImm)
		{
			return Code(Make32(by0, by1, uiImm));
			
		}
		
		/// <summary>
		/// 6-byte form of two opcode bytes plus the 32-bit immediate; it serves both for emitting
		/// and for patching the prolog's table-pointer ADD in place.
		/// </summary>
		private byte[] Make32(byte by0, byte by1, uint uiImm)
		{
			byte[] by = new byte[6];
			by[0] = by0;
			by[1] = by1;
			m_Int32Union.m_uint = uiImm;
			m_Int32Union.ToArray(2, by);
			return by;
		}
		
		private Instruction Code32(byte by0, byte by1, byte by2, uint uiImm)
		{
			byte[] by = new byte[7];
			by[0] = by0;
			by[1] = by1;
			by[2] = by2;
			m_Int32Union.m_uint = uiImm;
			m_Int32Union.ToArray(3, by);
			return Code(by);
		}

		/// <summary>
		/// Packs two register numbers into one byte, the first in bits 4-7 and the second in bits
		/// 0-3, so both must be below 16. Example: r6 and r0 give 0x60.
		/// </summary>
		private byte GetRegs(byte byRegHI, byte byRegLO)
		{
			return (byte) ((byRegHI << 4) + byRegLO);
		}

		private byte GetRegs(IRegister RegHI, IRegister RegLO)
		{
			return GetRegs((byte)RegHI.Num, (byte)RegLO.Num);
		}

		/// <summary>
		/// Same packing with a 4-bit immediate in the upper nibble; larger values lose their upper
		/// bits in the byte cast.
		/// </summary>
		private byte GetImm4Reg(byte by, IRegister RegLO)
		{
			return (byte) ((by << 4) + RegLO.Num);
		}

		private void SetReg(ref byte by, IRegister reg, uint uiPos)
		{
			SetBits(ref by, uiPos, 4, (byte) reg.Num);
		}

		/// <summary>
		/// Converts a byte offset into units of the access size, the unit of the displacement
		/// fields. 4- and 8-byte accesses divide by 4, 2-byte by 2, bytes stay unchanged. Example:
		/// offset 40 for a DWORD gives 10. An offset that is not a multiple of the size reports an
		/// error but is still shifted, e.g. 6 for a DWORD gives 1.
		/// </summary>
		private int ScaleOffset(int nOffset, TypeClass tc) 
		{
			int nTypeSize = Adapter.GetTypeSize(tc);
			if ( nTypeSize == 4 || nTypeSize == 8)
			{
				Assert((nOffset % 4 == 0), "Invalid offset");
				return nOffset >> 2;
			}
			else if (nTypeSize == 2)
			{
				Assert((nOffset % 2 == 0), "Invalid offset");
				return nOffset >> 1;
			}
			else if(nTypeSize == 1)
			{
				return nOffset;
			}
			else
			{
				Assert(false, "Invalid type size");
			}
			return nOffset;			
		}
		
		/// <summary>
		/// Writes the size code (0 for 1 byte, 1 for 2 bytes, 2 for 4 bytes) into two bits at
		/// uiPos; other sizes report an error.
		/// </summary>
		private void SetSize(ref byte by, TypeClass tc, uint uiPos)
		{
			int nSize = Adapter.GetTypeSize(tc);

			byte byRxSize = 255;
			if (nSize == 1)
			{
				byRxSize = 0;
			}
			else if (nSize == 2)
			{
				byRxSize = 1;
			}
			else if (nSize == 4)
			{
				byRxSize = 2;
			}
			else
			{
				Assert(false, "Invalid type size");
			}
			SetBits(ref by, uiPos, 2, byRxSize);
		}

		private void SetLi(ref byte by, LI li, uint uiPos)
		{
			SetBits(ref by, uiPos, 2, (byte) li);
		}

		/// <summary>
		/// Only Disp0, Disp8 and Disp16, with codes below 3, can be encoded in the two-bit field.
		/// </summary>
		private void SetId(ref byte by, Displacement displ, uint uiPos)
		{
			byte byId = (byte) displ;
			Assert(byId < 3, "Invalid displacement");

			SetBits(ref by, uiPos, 2, byId);
		}
		
		/// <summary>
		/// Byte-wide wrapper over BitHelper: the byte is widened to uint, modified and cast back.
		/// </summary>
		private void SetBits(ref byte by, uint uiPos, uint uiLen, byte byValue)
		{
			uint uiByte = (uint) by;
			BitHelper.SetBits(ref uiByte, (int)uiPos, (int)uiLen, (uint)byValue);
			by = (byte) uiByte;
		}

		private void SetBit(ref byte by, uint uiPos, bool bSet)
		{
			uint uiByte = (uint) by;
			BitHelper.SetBit(ref uiByte, (int)uiPos, bSet);
			by = (byte) uiByte;
		}

		/// <summary>
		/// Unsigned range test on an offset that is already scaled: Disp5 0-31, Disp8 0-255, Disp16
		/// 0-65535; negative values never fit.
		/// </summary>
		private bool FitsIn(Displacement displ, int nOffset)
		{
			if (nOffset < 0)
				return false;

			switch (displ)
			{
				case (Displacement.Disp5): return ((nOffset >> 5) == 0);
				case (Displacement.Disp8): return ((nOffset >> 8) == 0);
				case (Displacement.Disp16): return ((nOffset >> 16) == 0);
				default: return false;
			}
		}

		/// <summary>
		/// UIMM4 and UIMM8 accept only 0-15 and 0-255. The signed forms mask away the bits below
		/// the sign bit, and the rest must be all zeros or all ones. Example for SIMM8: 127 masks
		/// to 0 and -128 to 0xFFFFFFFFFFFFFF80, so both fit, while 128 masks to 0x80 and does not.
		/// </summary>
		private bool FitsIn(ImmediateType it, long lValue)
		{
			switch (it)
			{
				case ImmediateType.UIMM4: 
				{
					return (lValue >> 4) == 0;
				}
				case ImmediateType.SIMM8: 
				{
					ulong l2 = (ulong) (lValue & -0x80L);	// if highest bit set all higher bits must be set too
					if (l2 == 0xFFFFFFFFFFFFFF80 || l2 == 0) 
						return true;
					return false;
				}
				case ImmediateType.UIMM8: 
				{
					return (lValue >> 8) == 0;
				}
				case ImmediateType.SIMM16: 
				{
					ulong l2 = (ulong) (lValue & -0x8000L);	// if highest bit set all higher bits must be set too
					if (l2 == 0xFFFFFFFFFFFF8000 || l2 == 0) 
						return true;
					return false;
				}
				case ImmediateType.SIMM24: 
				{
					ulong l2 = (ulong) (lValue & -0x800000L);	// if highest bit set all higher bits must be set too
					if (l2 == 0xFFFFFFFFFF800000 || l2 == 0) 
						return true;
					return false;
				}
				case ImmediateType.IMM32:
				{
					ulong l2 = (ulong) (lValue & -0x80000000L);	// if highest bit set all higher bits must be set too
					if (l2 == 0xffffffff80000000 || l2 == 0) 
						return true;
					return false;
				}
				default:
				{
					Assert(false, "Invalid immediate type");
					return false;
				}
			}
		}
	
		/// <summary>
		/// Maps a comparison to the 4-bit condition code placed into SCCnd, with separate signed
		/// and unsigned codes for ordering; unknown operators get 0, the equal code.
		/// </summary>
		static public byte TranslateCondition(Operator op, bool bSigned)
		{
			switch (op)
			{
				case Operator.eq:
				case Operator.eq_ex:{
					return 0x00;
				}
				case Operator.neq:
				case Operator.neq_ex:
				{
					return 0x01;
				}
				case Operator.lt: 
				case Operator.lt_ex:
				{
					if (bSigned)
						return 0x09;
					else
						return 0x03;
				}
				case Operator.lte: 
				case Operator.lte_ex:
				{
					if (bSigned)
						return (byte) 0x0B;
					else
						return 0x05;
				}
				case Operator.gt:
				case Operator.gt_ex:
				{
					if (bSigned)
						return (byte) 0x0A;
					else
						return 0x04;
				}
				case Operator.gte:
				case Operator.gte_ex:
				{
					if (bSigned)
						return (byte) 0x08;
					else
						return 0x02;
				}	
				default:
				{
					return 0x00;
				}
			}
		}

		/// <summary>
		/// Emits one single-byte NOP per requested byte; a negative size still emits one NOP, zero
		/// emits none.
		/// </summary>
		public void CodeNops(int nSizeBytes)
		{	
			if(nSizeBytes < 0)
			{
				Code(new byte[]{ 0x03});							// NOP
			}
			if(nSizeBytes > 0)
			{
				for(int i = 0; i < nSizeBytes; i++)
				{
					Code(new byte[]{ 0x03});							// NOP
				}
			}
		}
		
		public int GetExternalInputSize(int iIndexInput, IVariable varInput)
		{
			return -1;
		}
		
		public bool FPUSupport
		{
			get
			{
				return true;
			}
		}

		public void Initialize(bool firstCall)
		{
		}

		public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
		{
			return true;
		}

		public bool SupportSetNextStatement
		{
		  get
		  {
			return false;
		  }
		}

		public int FloatingGPRegister
		{
		  get
		  {
			return -1;
		  }
		}

		#endregion

	  /// <summary>
	  /// Records which area and base address R_GP_FLOAT holds and the index of the fixed area.
	  /// GetGlobalDataPointer reads and updates it; labels, calls, block copies and string
	  /// operations invalidate it, and every prolog resets it.
	  /// </summary>
	  private GlobalDataInfo m_globaldatainfo = new GlobalDataInfo();
	}
}
