/*
 * Part of the TriCore code generator: picks a base register and offset for global data, maps
 * operators on 64-bit integer and real operands to runtime helper names, reports internal errors,
 * and hands out registers by type class. The global-data methods share m_GlobalDataInfo, which
 * tracks the address and area held in R_GP_FLOATING. Reloading that register updates this state
 * before the constant load is emitted, so later calls can reach nearby addresses with an offset.
 * Registers from AllocateRegister must go back through FreeRegister, and CheckRegisterManager
 * reports any imbalance between the two.
 */
using System;
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.Compiler; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.ConversionTools; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.Core.Meta; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.SourceTextBuilder; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.Errors; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.Parser; (not in the host stand-in; nothing of it is used)

namespace PELTELOR.ElreVia.CodeTriCore
{
	/// <summary>
	/// This class implements the IBackEnd interface which is required when writing custom code generators.
	/// </summary>
	public partial class TriCore : 
		IRiscBackEnd12, 
		IRiscBackEnd11,
		IRiscBackEnd10,
		IRiscBackEnd9,
		IRiscBackEnd8,
		IRiscBackEnd7,
		IRiscBackEnd6,
		IRiscBackEnd5,
		IRiscBackEnd4,
		IRiscBackEnd3,
		IRiscBackEnd2,
		IRiscBackEnd,
		ICodeRelocater,
		IRiscBackEndMisalignedAccess
	{
		#region GlobalAddress
		/// <summary>
		/// Used below version 3400. It tries three ways in order: an offset from R_GP_FIX, then an
		/// offset from R_GP_FLOATING, then a reload of R_GP_FLOATING. For example, with
		/// GlobalDataPtrStartAddress 0x1000 and nAddress 0x1010 in the same area, d is 16, and if
		/// that fits the immediate the result is R_GP_FIX with nOffset 16.
		/// </summary>
		private IRegister GetGlobalDataPointerLessThanV3400(int nAddress, int iArea, out int nOffset)
		{
			// Both reuse attempts are guarded only by m_GlobalDataInfo.Area. This version does not
			// compare CurrentLoadedArea, so any address in another area goes straight to a reload.
			if(iArea == m_GlobalDataInfo.Area)
			{
				int d = nAddress-GlobalDataPtrStartAddress;
				if (FitsInImmediateTyped(d, 2))
				{
					nOffset = d;
					return R_GP_FIX;
				}
				// Only reached when the fixed pointer is too far away. The floating register is
				// reused only if it holds a valid loaded address close enough to nAddress.
				if(m_GlobalDataInfo.IsLoadedAddressValid())
				{
					d = nAddress-m_GlobalDataInfo.CurrentLoadedAddress;
					if (FitsInImmediateTyped(d, 2))
					{
						nOffset = d;
						return R_GP_FLOATING;
					}
				}
			}

			// The state is recorded before the load is emitted. Because the register will hold
			// exactly nAddress, the offset returned is 0.
			m_GlobalDataInfo.SetOnlyCurrentAddress(nAddress,iArea);
			nOffset = 0;
			CodeLoadConstant((uint)nAddress, R_GP_FLOATING, true, iArea); 
			return R_GP_FLOATING;
		} 
		
		/// <summary>
		/// From 3400 up to (but not including) 34115, R_GP_FIX and a matching floating register may
		/// be reused. When bVersionGreaterEqualV34115 is set, both checks are skipped and every
		/// call reloads R_GP_FLOATING with nAddress. Older versions delegate to
		/// GetGlobalDataPointerLessThanV3400.
		/// </summary>
		private IRegister GetGlobalDataPointerLessThanV3430(int nAddress, int iArea, out int nOffset)
		{
			if (bVersionGreaterEqualV3400)
			{
				if(!bVersionGreaterEqualV34115)
				{
					if(iArea == m_GlobalDataInfo.Area)
					{
						int d = nAddress-GlobalDataPtrStartAddress;
						if (FitsInImmediateTyped(d, 2))
						{
							nOffset = d;
							return R_GP_FIX;
						}
					}
					// Unlike the older variant, this check does not depend on the fixed-pointer
					// area. It requires instead that the loaded address belongs to the same area
					// as the request.
					if(m_GlobalDataInfo.IsLoadedAddressValid() && m_GlobalDataInfo.CurrentLoadedArea == iArea)
					{
						int d = nAddress-m_GlobalDataInfo.CurrentLoadedAddress;
						if (FitsInImmediateTyped(d, 2))
						{
							nOffset = d;
							return R_GP_FLOATING;
						}
					}
				}
				
				// This variant records the address through SetCurrent rather than
				// SetOnlyCurrentAddress.
				m_GlobalDataInfo.SetCurrent(nAddress,iArea);
				nOffset = 0;
				CodeLoadConstant((uint)nAddress, R_GP_FLOATING, true, iArea); 
				return R_GP_FLOATING;
			}
			else
			{
				return GetGlobalDataPointerLessThanV3400(nAddress, iArea,  out  nOffset);
			}	
		} 
		#endregion
		
		#region	Helper Functions
		#region IRiscBackEnd8
		/// <summary>
		/// Returns true and sets stFunctionName when the operator must become a call to a runtime
		/// helper. Returning false means no helper call is requested, and stFunctionName is left as
		/// it was. tcWithType is set to T_INT64 on every path, including the false ones.
		/// </summary>
		public bool NeedsExternalFunctionCall(IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType)
		{
			//Helper function for operators, to check if we need to use special library functions for 64bit and FP operators.
			tcWithType = TypeClass.T_INT64;
			// Time, LTime, GetLTime, XAdd and CompareAndSwap are always helper calls, whatever the
			// operand types. The bitwise operators return false here before any type check is
			// made.
			switch(op.Code)
			{
				case Operator.Time:
					stFunctionName = CGConstants.get_time;
					return true;
				case Operator.LTime:
				case Operator.GetLTime:
					stFunctionName = CGConstants.get_ltime;
					return true;
				case Operator.XAdd:
					stFunctionName = CGConstants.exchange_and_add;
					return true;
				case Operator.CompareAndSwap:
					stFunctionName = CGConstants.compare_and_swap;
					return true;
				case Operator.And:
				case Operator.AndS:
				case Operator.Or:
				case Operator.OrS:
				case Operator.Xor:
				case Operator.XorS:
					return false;
			}
			int noOps = op.Operands.Length;
			// A None operator type marks the binary-assignment form. Only in that form does the
			// second operand's type take part in the real and 64-bit tests below.
			bool isBinaryAssignment = (tcOperator == TypeClass.None) ? true : false;

			bool LinUint64 = false;
			bool is64Bit = false;
			// From version 3211 on, operands are classified by their DeRefType class rather than
			// their own type class. Before that, the operand's type class is used directly.
			if(bVersionGreaterEqualV3211)
			{
				// Despite its name, LinUint64 is true when an LREAL operand is involved. It selects
				// the real64 helpers over the real32 helpers below.
				LinUint64	= tcOperator == TypeClass.T_LREAL || op.Operands[0].Type.DeRefType.Class == TypeClass.T_LREAL || (isBinaryAssignment && noOps == 2 && (op.Operands[0].Type.DeRefType.Class == TypeClass.T_LREAL || op.Operands[1].Type.DeRefType.Class == TypeClass.T_LREAL));
				// Adapter.IsReal is true for any real class, so REAL operands also enter the
				// branch below. For example, a REAL Add with an FPU returns false and stays
				// inline; without an FPU it maps to real32_add.
				is64Bit		= Adapter.IsReal(tcOperator) || Adapter.IsReal(op.Operands[0].Type.DeRefType.Class) || (isBinaryAssignment && noOps == 2 && (Adapter.IsReal(op.Operands[0].Type.DeRefType.Class) || Adapter.IsReal(op.Operands[1].Type.DeRefType.Class)));
			}
			else
			{
				LinUint64	= tcOperator == TypeClass.T_LREAL || op.Operands[0].Type.Class == TypeClass.T_LREAL || (isBinaryAssignment && noOps == 2 && (op.Operands[0].Type.Class == TypeClass.T_LREAL || op.Operands[1].Type.Class == TypeClass.T_LREAL));
				is64Bit		= Adapter.IsReal(tcOperator) || Adapter.IsReal(op.Operands[0].Type.Class) || (isBinaryAssignment && noOps == 2 && (Adapter.IsReal(op.Operands[0].Type.Class) || Adapter.IsReal(op.Operands[1].Type.Class)));
			}
			
			if (is64Bit)
			{
				// With an FPU and no LREAL involved, basic arithmetic and comparisons are generated
				// inline. Transcendental functions, Trunc, Expt, LimitNoCode and LREAL cases still
				// fall through to the helpers.
				if(FPU && !LinUint64)
				{
					switch(op.Code)
					{
						case Operator.Abs:
						case Operator.Min:
						case Operator.Max:
						case Operator.Add:
						case Operator.Sub:
						case Operator.Mul:
						case Operator.Div:
						case Operator.Gt:
						case Operator.Lt:
						case Operator.Ge:
						case Operator.Le:
						case Operator.Eq:
						case Operator.Ne:
						case Operator.AddS:
						case Operator.SubS:
						case Operator.MulS:
						case Operator.DivS:
						case Operator.GtS	:
						case Operator.LtS	:
						case Operator.GeS	:
						case Operator.LeS	:
						case Operator.EqS	:
						case Operator.NeS	:
							return false;
					}
				}
				// Any operator not listed here, such as Mod or Not, reaches the final return
				// false. Real operands therefore never get to the 64-bit integer checks further
				// down.
				switch(op.Code)
				{
					case Operator.Trunc:
						if(LinUint64)
							stFunctionName = CGConstants.real64_trunc;
						else
							stFunctionName = CGConstants.real32_trunc;
						return true;
					case Operator.Tan:
						if(LinUint64)
							stFunctionName = CGConstants.real64_tan;
						else
							stFunctionName = CGConstants.real32_tan;
						return true;
					case Operator.ATan:
						if(LinUint64)
							stFunctionName = CGConstants.real64_atan;
						else
							stFunctionName = CGConstants.real32_atan;
						return true;
					case Operator.ASin:
						if(LinUint64)
							stFunctionName = CGConstants.real64_asin;
						else
							stFunctionName = CGConstants.real32_asin;
						return true;
					case Operator.ACos:
						if(LinUint64)
							stFunctionName = CGConstants.real64_acos;
						else
							stFunctionName = CGConstants.real32_acos;
						return true;
					case Operator.Ln:
						if(LinUint64)
							stFunctionName = CGConstants.real64_ln;
						else
							stFunctionName = CGConstants.real32_ln;
						return true;
					case Operator.Log:
						if(LinUint64)
							stFunctionName = CGConstants.real64_log;
						else
							stFunctionName = CGConstants.real32_log;
						return true;
					case Operator.Exp:
						if(LinUint64)
							stFunctionName = CGConstants.real64_exp;
						else
							stFunctionName = CGConstants.real32_exp;
						return true;
					case Operator.Expt:
						if(LinUint64)
							stFunctionName = CGConstants.real64_expt;
						else
							stFunctionName = CGConstants.real32_expt;
						return true;
					case Operator.Abs:
						if(LinUint64)
							stFunctionName = CGConstants.real64_abs;
						else
							stFunctionName = CGConstants.real32_abs;
						return true;
					case Operator.Sin:
						if(LinUint64)
							stFunctionName = CGConstants.real64_sin;
						else
							stFunctionName = CGConstants.real32_sin;
						return true;
					case Operator.Cos:
						if(LinUint64)
							stFunctionName = CGConstants.real64_cos;
						else
							stFunctionName = CGConstants.real32_cos;
						return true;
					case Operator.Sqrt:
						if(LinUint64)
							stFunctionName = CGConstants.real64_sqrt;
						else
							stFunctionName = CGConstants.real32_sqrt;
						return true;
					case Operator.Sub:
					case Operator.SubS:
						if(LinUint64)
							stFunctionName = CGConstants.real64_sub;
						else
							stFunctionName = CGConstants.real32_sub;
						return true;
					case Operator.Add:
					case Operator.AddS:
						if(LinUint64)
							stFunctionName = CGConstants.real64_add;
						else
							stFunctionName = CGConstants.real32_add;
						return true;
					case Operator.Mul:
					case Operator.MulS:
						if(LinUint64)
							stFunctionName = CGConstants.real64_mul;
						else
							stFunctionName = CGConstants.real32_mul;
						return true;
					case Operator.Div:
					case Operator.DivS:
						if(LinUint64)
							stFunctionName = CGConstants.real64_div;
						else
							stFunctionName = CGConstants.real32_div;
						return true;
					case Operator.Eq:
					case Operator.EqS:
						if(LinUint64)
							stFunctionName = CGConstants.real64_eq;
						else
							stFunctionName = CGConstants.real32_eq;
						return true;
					case Operator.Ne:
					case Operator.NeS:
						if(LinUint64)
							stFunctionName = CGConstants.real64_ne;
						else
							stFunctionName = CGConstants.real32_ne;
						return true;
					case Operator.Lt:
					case Operator.LtS:
						if(LinUint64)
							stFunctionName = CGConstants.real64_lt;
						else
							stFunctionName = CGConstants.real32_lt;
						return true;
					case Operator.Min:
						if(LinUint64)
							stFunctionName = CGConstants.real64_min;
						else
							stFunctionName = CGConstants.real32_min;
						return true;
					case Operator.Max:
						if(LinUint64)
							stFunctionName = CGConstants.real64_max;
						else
							stFunctionName = CGConstants.real32_max;
						return true;
					case Operator.LimitNoCode:
						if(LinUint64)
							stFunctionName = CGConstants.real64_limit;
						else
							stFunctionName = CGConstants.real32_limit;
						return true;
					case Operator.Le:
					case Operator.LeS:
						if(LinUint64)
							stFunctionName = CGConstants.real64_le;
						else
							stFunctionName = CGConstants.real32_le;
						return true;
					case Operator.GtS:
					case Operator.Gt:
						if(LinUint64)
							stFunctionName = CGConstants.real64_gt;
						else
							stFunctionName = CGConstants.real32_gt;
						return true;
					case Operator.GeS:
					case Operator.Ge:
						if(LinUint64)
							stFunctionName = CGConstants.real64_ge;
						else
							stFunctionName = CGConstants.real32_ge;
						return true;
				}
				return false;
			}
			
			// Reached only for non-real operands. LIntOrUint64 uses the same operand rules as the
			// real test above, but with Adapter.IsLType.
			bool LIntOrUint64 = false;
			if(bVersionGreaterEqualV3211)
			{
				LIntOrUint64= Adapter.IsLType(tcOperator) || Adapter.IsLType(op.Operands[0].Type.DeRefType.Class) || (isBinaryAssignment && noOps == 2 && (Adapter.IsLType(op.Operands[0].Type.DeRefType.Class ) || Adapter.IsLType(op.Operands[1].Type.DeRefType.Class)));
			}
			else
			{
				LIntOrUint64= Adapter.IsLType(tcOperator) || Adapter.IsLType(op.Operands[0].Type.Class) || (isBinaryAssignment && noOps == 2 && (Adapter.IsLType(op.Operands[0].Type.Class ) || Adapter.IsLType(op.Operands[1].Type.Class)));	
			}	
			if (LIntOrUint64)
			{
				// Signedness is true if the operator type is signed, or, in binary assignment, if
				// either operand is signed, or, for one operand, if that operand is signed. For
				// example, a ULINT plus LINT assignment counts as signed and maps to int64_add.
				bool bIsSigned=false;
				if(bVersionGreaterEqualV3211)
				{
					bIsSigned = Adapter.IsSigned(tcOperator) || 
					(isBinaryAssignment && noOps == 2 && (Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class) || Adapter.IsSigned(op.Operands[1].Type.DeRefType.Class))) ||
					(noOps == 1 && Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class));
				}
				else
				{
					bIsSigned = Adapter.IsSigned(tcOperator) || 
					(isBinaryAssignment && noOps == 2 && (Adapter.IsSigned(op.Operands[0].Type.Class) || Adapter.IsSigned(op.Operands[1].Type.Class))) ||
					(noOps == 1 && Adapter.IsSigned(op.Operands[0].Type.Class));
				}
				// Each case first assigns the unsigned helper and overwrites it with the signed
				// helper when bIsSigned is true. The bitwise, Not, Shl, Rol and Ror cases have a
				// single helper name.
				switch(op.Code)
				{
					case Operator.Div:
					case Operator.DivS:
						stFunctionName = CGConstants.uint64_div;
						if(bIsSigned) stFunctionName = CGConstants.int64_div;
						return true;
					case Operator.Mod:
						stFunctionName = CGConstants.uint64_mod;
						if(bIsSigned) stFunctionName = CGConstants.int64_mod;
						return true;
					case Operator.Add:
					case Operator.AddS:
						stFunctionName = CGConstants.uint64_add;
						if(bIsSigned) stFunctionName = CGConstants.int64_add;
						return true;
					case Operator.Sub:
					case Operator.SubS:
						stFunctionName = CGConstants.uint64_sub;
						if(bIsSigned) stFunctionName = CGConstants.int64_sub;
						return true;
					case Operator.Mul:
					case Operator.MulS:
						stFunctionName = CGConstants.uint64_mul;
						if(bIsSigned) stFunctionName = CGConstants.int64_mul;
						return true;
					case Operator.Min:
						stFunctionName = CGConstants.uint64_min;
						if(bIsSigned) stFunctionName = CGConstants.int64_min;
						return true;
					case Operator.Max:
						stFunctionName = CGConstants.uint64_max;
						if(bIsSigned) stFunctionName = CGConstants.int64_max;
						return true;
					case Operator.Xor:
					case Operator.XorS:
						stFunctionName = CGConstants.uint64_xor;
						return true;
					case Operator.And:
					case Operator.AndS:
						stFunctionName = CGConstants.uint64_and;
						return true;
					case Operator.Or:
					case Operator.OrS:
						stFunctionName = CGConstants.uint64_or;
						return true;
					case Operator.Not:
						stFunctionName = CGConstants.uint64_not;
						return true;
					case Operator.Eq:
					case Operator.EqS:
						stFunctionName = CGConstants.uint64_eq;
						if(bIsSigned) stFunctionName = CGConstants.int64_eq;
						return true;
					case Operator.Ne:
					case Operator.NeS:
						stFunctionName = CGConstants.uint64_ne;
						if(bIsSigned) stFunctionName = CGConstants.int64_ne;
						return true;
					case Operator.Lt:
					case Operator.LtS:
						stFunctionName = CGConstants.uint64_lt;
						if(bIsSigned) stFunctionName = CGConstants.int64_lt;
						return true;
					case Operator.Le:
					case Operator.LeS:
						stFunctionName = CGConstants.uint64_le;
						if(bIsSigned) stFunctionName = CGConstants.int64_le;
						return true;
					case Operator.Gt:
					case Operator.GtS:
						stFunctionName = CGConstants.uint64_gt;
						if(bIsSigned) stFunctionName = CGConstants.int64_gt;
						return true;
					case Operator.Ge:
					case Operator.GeS:
						stFunctionName = CGConstants.uint64_ge;
						if(bIsSigned) stFunctionName = CGConstants.int64_ge;
						return true;
					// Abs on an unsigned 64-bit value returns false, so no helper call is
					// requested. Only signed Abs maps to int64_abs.
					case Operator.Abs:
						if(!bIsSigned) return false;
						stFunctionName = CGConstants.int64_abs;
						return true;
					// Shr is the only shift that depends on signedness, choosing int64_shr or
					// uint64_shr. Shl and the rotates use the unsigned helper in every case.
					case Operator.Shr:
						if(bIsSigned) stFunctionName = CGConstants.int64_shr;
						else stFunctionName = CGConstants.uint64_shr;
						return true;
					case Operator.Shl:
						stFunctionName = CGConstants.uint64_shl;
						return true;
					case Operator.Rol:
						stFunctionName = CGConstants.uint64_rol;
						return true;
					case Operator.Ror:
						stFunctionName = CGConstants.uint64_ror;
						return true;
					case Operator.LimitNoCode:
						stFunctionName = CGConstants.uint64_limit;
						if(bIsSigned) stFunctionName = CGConstants.int64_limit;
						return true;
				}
				return false;
			}
			else
				return false;
		}
		#endregion
		#region IRiscBackEnd9
		/// <summary>
		/// Each read returns a new array. From version 3500 on it names SysCpuDebugHandler; below
		/// that the array is empty.
		/// </summary>
		public string[] FunctionsToLinkAlways
		{
			get
			{
				if( bVersionGreaterEqualV3500 )
				{
					return new string[]{"SysCpuDebugHandler"};
				}
				else
					return new string[0];
			}
		}
		#endregion
		
		#region IRiscBackEnd12
		/// <summary>
		/// Always 0, so no stack displacement is applied.
		/// </summary>
		public int StackDisplacement
		{
			get
			{
				return 0;
			}
		}
		#endregion
	
		#region IRiscBackEnd10
		/// <summary>
		/// Always 0, so parameters get no extra displacement.
		/// </summary>
		public int ParameterDisplacement
		{
			get
			{
				return 0;
			}
		}
		#endregion
	
		#region IRiscBackEndMisalignedAccess
		/// <summary>
		/// Reads the current Options on every access, so a change to the option takes effect on the
		/// next read.
		/// </summary>
		public bool MotorolaByteOrder
		{
			get
			{
				return this.Options.MotorolaByteOrder;
			}
		}
		#endregion
		#endregion
			
		#region Breakpoints
		/// <summary>
		/// This method is called for each IExprement which could have a breakpoint.
		/// </summary>
		public void DefineBreakpoint(IExprement expr)
		{
			((IRiscCompiledCode)m_code).DefineBreakpoint(expr);
		}
		/// <summary>
		/// When Code5 is null, no before-call breakpoint is defined and the call does nothing.
		/// </summary>
		public void DefineBeforeCallBreakpoint(ICallExpression call)
		{
			if(Code5 != null)
			{
				Code5.DefineBeforeCallBreakpoint(call);
			}
		}
		#endregion
		#region Logging/Assembling
		/// <summary>
		/// Appends a comment entry to the compiled code.
		/// </summary>
		/// <param name="stComment">The Comment</param>
		public void AppendComment(string stComment)
		{
			((IRiscCompiledCode)m_code).AppendEntry(new StringEntry(StringEntryType.Comment, ";"+stComment));
		}

		/// <summary>
		/// Does nothing when bAssert is true. Unresolved-label failures are written straight into
		/// the compiled code as error entries and never reach Adapter.AddError. All other failures
		/// go to the adapter first.
		/// </summary>
		public void Assert(bool bAssert, string stError)
		{
			if(!bAssert){
				// If UserErrorMessages reports a conditional or an unconditional resolve error,
				// the user-facing string is emitted. Otherwise the internal message is emitted.
				// Each of the three paths returns.
				if(stError.Contains("Unable to resolve label"))
				{
					if(UserErrorMessages.IsConditionalResolveError())
					{
						string userMessage = UserErrorMessages.LoadResolveString();
						((IRiscCompiledCode)m_code).AppendEntry(new StringEntry(StringEntryType.Error, userMessage));
						return;
					}
					else if(UserErrorMessages.IsUnconditionalResolveError())
					{
						string userMessage = UserErrorMessages.LoadResolveString();
						((IRiscCompiledCode)m_code).AppendEntry(new StringEntry(StringEntryType.Error, userMessage));
						return;
					}
					else
					{
						((IRiscCompiledCode)m_code).AppendEntry(new StringEntry(StringEntryType.Error, "Internal Error (TriCore): "+ stError));
						return;
					}
				}
				// The error entry is written into the compiled code only when Adapter.AddError
				// returns false.
				if(!Adapter.AddError("Internal Error (TriCore): "+ stError))
				{
					((IRiscCompiledCode)m_code).AppendEntry(new StringEntry(StringEntryType.Error, "Internal Error (TriCore): "+ stError));
				}
			}
		}

		/// <summary>
		/// The type tests run in order: a 64-bit L-type gets a register pair, then address-register
		/// types get an AR, and everything else gets a DR.
		/// </summary>
		public IRegister AllocateRegister(TypeClass tc)
		{
			if (Adapter.IsLType(tc))
				return m_RegMan.AllocateRegisterPair(true);
			else if (TypeNeedsAddressRegister(tc))
				return m_RegMan.AllocateRegister(RegisterType.AR);
			else
			{
				// A failed assertion only records an error. The data register is still allocated
				// and returned.
				Assert(Adapter.IsScalar(tc), "a data register for a non scalar type will be allocated (AllocateRegister)");
				return m_RegMan.AllocateRegister(RegisterType.DR);
			}
		}
		
		/// <summary>
		/// A null register is ignored. A register with zero usage raises an assertion, but it is
		/// still passed to the register manager.
		/// </summary>
		public void FreeRegister(IRegister Reg)
		{
			if (Reg != null)
			{
				Assert(Reg.Usage > 0, "an unused register will get freed again (FreeRegister)");
				m_RegMan.FreeRegister(Reg);
			}
		}
		
		/// <summary>
		/// On a mismatch it records an internal error through Assert and returns false; otherwise
		/// it returns true.
		/// </summary>
		public bool CheckRegisterManager()
		{
			if (!m_RegMan.CheckState())
			{
				Assert(false, "mismatch in register manager between allocating and freeing a register (CheckRegisterManager)");
				return false;
			}
			return true;
		}
		#endregion
		#region Special Registers
		
		/// <summary>
		/// Reading this property has a side effect: it sets m_bInstancePointerUsed. Any read, even
		/// one that does not emit code, marks the instance pointer as used.
		/// </summary>
		public IRegister InstancePointer
		{
			get
			{
				m_bInstancePointerUsed = true;
				return R_IP;
			}
		}
		
		public IRegister StackPointer
		{
			get
			{
				return R_SP;
			}
		}
		
		public IRegister FramePointer
		{
			get
			{
				return R_FP;
			}
		}
		#endregion
	}
}
