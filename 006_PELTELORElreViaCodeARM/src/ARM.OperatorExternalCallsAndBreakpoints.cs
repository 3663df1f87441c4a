using System;

using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeARM
{
	public partial class ARM : IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IAtomicLoadStore64BackEnd
	{
		#region Optimierungsangebot
		/// <summary>
		/// Examines different variants of operators and decides if the operator should be treated as operator or call by address.
		/// </summary>
		/// <param name="op">The operator in question.</param>
		/// <param name="tcOperator">If all operands have the same type, this type is passed witin <I>tc</I>, otherwise tc is t_None.</param>
		/// <param name="stFunctionName">The CALL by address function name has to be returned here.</param>
		/// <param name="tcWithType">If <I>tcOperator</I> must be of a specific type, return it here.</param>
		/// <returns>true, if the operator should be translated by a CALL instruction, otherwise false.</returns>
		public bool NeedsExternalFunctionCall(IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType)
		{
			// Cleared first so that every return path, including the early ones, leaves no forced
			// operand type behind.
			tcWithType = TypeClass.t_None;
			
			// Optimierungen
			switch (op.Code)
			{
				case Operator.CMPXCHG:	// Compare and Switch
					// With exclusive load/store available the compare-and-swap is emitted inline;
					// otherwise it falls back to the runtime routine.
					if (_bLoadStoreRegisterExclusive)
					{
						return false;
					}
					stFunctionName = CGConstants.compare_and_swap;
					return true;
				case Operator.XADD:	// Exchange and ADD
					// Same rule as CMPXCHG: inline only when exclusive load/store instructions may
					// be used.
					if (_bLoadStoreRegisterExclusive)
					{
						return false;
					}
					stFunctionName = CGConstants.exchange_and_add;
					return true;
				// 64bit-Optimierungen
				case Operator.ADD:
				case Operator.SUB:
				case Operator.MUL:
				case Operator.ADD_ASSIGN:
				case Operator.SUB_ASSIGN:
				case Operator.MUL_ASSIGN:
					// Integer 64-bit add, subtract and multiply stay inline. Real types fall
					// through to the FPU and runtime checks further down.
					if (Adapter.IsLType(tcOperator) && !Adapter.IsReal(tcOperator))
					{
						return false;
					}
					break;
				case Operator.EQUAL:
				case Operator.NOT_EQUAL:
				case Operator.GREATER_EQUAL:
				case Operator.GREATER:
				case Operator.LESS_EQUAL:
				case Operator.LESS:
				case Operator.LESS_BOOL:
				case Operator.GREATER_BOOL:
				case Operator.LESS_EQUAL_BOOL:
				case Operator.GREATER_EQUAL_BOOL:
				case Operator.EQUAL_BOOL:
				case Operator.NOT_EQUAL_BOOL:
					TypeClass tc2 = TypeClass.t_None;
					// From this version on the operand type is dereferenced first, so a comparison
					// through a reference is classified by the referenced type.
					if (bVersionGreaterEqualV3211)
					{
						tc2 = op.Operands[0].Type.DeRefType.Class;
					}
					else
					{
						tc2 = op.Operands[0].Type.Class;
					}
					// 64-bit integer comparisons are generated inline; 64-bit reals continue to
					// the real-number section.
					if (Adapter.IsLType(tc2) && !Adapter.IsReal(tc2))
					{
						return false;
					}
					break;
				case Operator.SETREAD:
				case Operator.SETWRITE:
				case Operator.SETINVOKE:
				case Operator.SETRESTORE:
				case Operator.SETRESTORE_READ:
				case Operator.SETRESTORE_WRITE:
				case Operator.SETINVOKE_READ:
				case Operator.SETINVOKE_WRITE:
					// Property accessor operators are never turned into runtime calls.
					return false;
				case Operator.GET_FIELD_ADDR:
					return false;
				case Operator.PTR_DIF:	// Ausnahme: Fr BYTE-Array liefert es auch bei V3.2.01 kein
					// 64-Bit-Ergebnis, also keine Optimierung
					return false;
				case Operator.DIV:
				case Operator.MOD:
				case Operator.DIV_ASSIGN:
					// Only 32-bit integer division and modulo are handled here. 64-bit and real
					// operands break out and are decided by the sections below.
					if (!Adapter.IsLType(tcOperator) && !Adapter.IsReal(tcOperator))
					{
						bool bSigned32 = Adapter.IsSigned(tcOperator);
						switch (op.Code)
						{
							case Operator.DIV:
							case Operator.DIV_ASSIGN:
								// DIV becomes a call only when the target has no hardware divide.
								// MOD always becomes a call, whatever the value of _bDIV.
								if (!_bDIV)
								{
									stFunctionName = CGConstants.uint32_div;
									if (bSigned32)
									{
										stFunctionName = CGConstants.int32_div;
									}
									return true;
								}
								return false;
							case Operator.MOD:
								stFunctionName = CGConstants.uint32_mod;
								if (bSigned32)
								{
									stFunctionName = CGConstants.int32_mod;
								}
								return true;
							default:
								// Unreachable while the outer case list and this inner one stay in
								// step.
								Assert(false, "");
								return false;
						}
					}
					break;
				case Operator.TIME:
					stFunctionName = CGConstants.get_time;
					return true;
				case Operator.LTIME:
					stFunctionName = CGConstants.get_ltime;
					return true;
			}

			// Operand 0 is read unconditionally from here on, so every operator that reaches this
			// point must have at least one operand.
			int nOp = op.Operands.Length;
			bool
				bIsPredefinedOperator = tcOperator == TypeClass.t_BOOL;
			// Gibt es LREAL in der Variablenliste?
			bool bLREAL = false, bREAL = false;

			if (bVersionGreaterEqualV3211)
			{
				// LREAL is detected from the operator type, the first operand, or for binary
				// comparisons either operand. Example: LREAL < REAL gives bLREAL = true, so the
				// 64-bit routine is chosen.
				bLREAL = tcOperator == TypeClass.t_LREAL || op.Operands[0].Type.DeRefType.Class == TypeClass.t_LREAL
					|| bIsPredefinedOperator &&
					nOp == 2 &&
					(
						op.Operands[0].Type.DeRefType.Class == TypeClass.t_LREAL ||
						op.Operands[1].Type.DeRefType.Class == TypeClass.t_LREAL
					);
				// bREAL covers both REAL and LREAL, so the real section below handles both widths
				// and picks the width from bLREAL.
				bREAL =
					Adapter.IsReal(tcOperator) ||
					Adapter.IsReal(op.Operands[0].Type.DeRefType.Class) ||
					bIsPredefinedOperator &&
					nOp == 2 &&
					(
						Adapter.IsReal(op.Operands[0].Type.DeRefType.Class) ||
						Adapter.IsReal(op.Operands[1].Type.DeRefType.Class)
					);
			}
			else
			{
				bLREAL = tcOperator == TypeClass.t_LREAL || op.Operands[0].Type.Class == TypeClass.t_LREAL
					|| bIsPredefinedOperator &&
					nOp == 2 &&
					(
						op.Operands[0].Type.Class == TypeClass.t_LREAL ||
						op.Operands[1].Type.Class == TypeClass.t_LREAL
					);
				bREAL =
					Adapter.IsReal(tcOperator) ||
					Adapter.IsReal(op.Operands[0].Type.Class) ||
					bIsPredefinedOperator &&
					nOp == 2 &&
					(
						Adapter.IsReal(op.Operands[0].Type.Class) ||
						Adapter.IsReal(op.Operands[1].Type.Class)
					);
			}
			bool bHasFPU = false;
			if (bREAL)
			{
				bHasFPU = bFPU(TypeClass.t_REAL);
			}
			// Checked after REAL so that a mixed REAL/LREAL expression is decided by LREAL FPU
			// support.
			if (bLREAL)
			{
				bHasFPU = bFPU(TypeClass.t_LREAL);
			}

			// LREAL-Operationen
			if (bREAL)
			{
				// Once an operand is real, this switch always returns. Real operators therefore
				// never reach the 64-bit integer section, and anything not listed stays inline.
				switch (op.Code)
				{
					case Operator.TRUNC:
						// Transcendental functions and TRUNC are always called, whether or not an
						// FPU is present.
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_trunc;
						}
						else
						{
							stFunctionName = CGConstants.real32_trunc;
						}
						return true;
					case Operator.TAN:
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_tan;
						}
						else
						{
							stFunctionName = CGConstants.real32_tan;
						}
						return true;
					case Operator.ATAN:
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_atan;
						}
						else
						{
							stFunctionName = CGConstants.real32_atan;
						}
						return true;
					case Operator.ASIN:
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_asin;
						}
						else
						{
							stFunctionName = CGConstants.real32_asin;
						}
						return true;
					case Operator.ACOS:
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_acos;
						}
						else
						{
							stFunctionName = CGConstants.real32_acos;
						}
						return true;
					case Operator.LN:
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_ln;
						}
						else
						{
							stFunctionName = CGConstants.real32_ln;
						}
						return true;
					case Operator.LOG:
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_log;
						}
						else
						{
							stFunctionName = CGConstants.real32_log;
						}
						return true;
					case Operator.EXP:
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_exp;
						}
						else
						{
							stFunctionName = CGConstants.real32_exp;
						}
						return true;
					case Operator.EXPT:
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_expt;
						}
						else
						{
							stFunctionName = CGConstants.real32_expt;
						}
						return true;
					case Operator.ABS:		// ansonsten CRTL-Aufruf, der recht langsam ist aber Eingriffe
						// in die FPU-Stati (z.B. Exception) direkt cachen kann --> langsam,
						// aber bessere Fehlerhandhabung im Programm
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_abs;
						}
						else
						{
							stFunctionName = CGConstants.real32_abs;
						}
						return true;
					case Operator.SIN:
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_sin;
						}
						else
						{
							stFunctionName = CGConstants.real32_sin;
						}
						return true;
					case Operator.COS:
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_cos;
						}
						else
						{
							stFunctionName = CGConstants.real32_cos;
						}
						return true;
					case Operator.SQRT:		// wie abs
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_sqrt;
						}
						else
						{
							stFunctionName = CGConstants.real32_sqrt;
						}
						return true;
					// Subtract needs its own entry because operands of different types cannot use
					// the negate path.
					case Operator.SUB:	// wie NEG, aber muss da sein, falls unterschiedliche Typen
					case Operator.SUB_ASSIGN:	// vorgesehen
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_sub;
						}
						else
						{
							stFunctionName = CGConstants.real32_sub;
						}
						return true;
					case Operator.ADD:	// dito
					case Operator.ADD_ASSIGN:
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_add;
						}
						else
						{
							stFunctionName = CGConstants.real32_add;
						}
						return true;
					case Operator.MUL:	// dito
					case Operator.MUL_ASSIGN:
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_mul;
						}
						else
						{
							stFunctionName = CGConstants.real32_mul;
						}
						return true;
					case Operator.DIV:	// dito
					case Operator.DIV_ASSIGN:
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_div;
						}
						else
						{
							stFunctionName = CGConstants.real32_div;
						}
						return true;
					case Operator.EQUAL:
					case Operator.EQUAL_BOOL:
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_eq;
						}
						else
						{
							stFunctionName = CGConstants.real32_eq;
						}
						return true;
					case Operator.NOT_EQUAL:
					case Operator.NOT_EQUAL_BOOL:
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_ne;
						}
						else
						{
							stFunctionName = CGConstants.real32_ne;
						}
						return true;
					case Operator.LESS:
					case Operator.LESS_BOOL:
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_lt;
						}
						else
						{
							stFunctionName = CGConstants.real32_lt;
						}
						return true;
					case Operator.LESS_EQUAL:
					case Operator.LESS_EQUAL_BOOL:
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_le;
						}
						else
						{
							stFunctionName = CGConstants.real32_le;
						}
						return true;
					case Operator.GREATER:
					case Operator.GREATER_BOOL:
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_gt;
						}
						else
						{
							stFunctionName = CGConstants.real32_gt;
						}
						return true;
					case Operator.GREATER_EQUAL:
					case Operator.GREATER_EQUAL_BOOL:
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_ge;
						}
						else
						{
							stFunctionName = CGConstants.real32_ge;
						}
						return true;
					case Operator.MIN:
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_min;
						}
						else
						{
							stFunctionName = CGConstants.real32_min;
						}
						return true;
					case Operator.MAX:
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_max;
						}
						else
						{
							stFunctionName = CGConstants.real32_max;
						}
						return true;
					case Operator.LIMIT:
						if (bHasFPU)
						{
							return false;
						}
						if (bLREAL)
						{
							stFunctionName = CGConstants.real64_limit;
						}
						else
						{
							stFunctionName = CGConstants.real32_limit;
						}
						return true;
					default:
						return false;
				}
			}

			// Reached only by non-real operands, so bLWORD here means 64-bit integer.
			bool bLWORD = false;
			if (bVersionGreaterEqualV3211)
			{
				bLWORD = Adapter.IsLType(tcOperator)
					|| Adapter.IsLType(op.Operands[0].Type.DeRefType.Class)
					|| bIsPredefinedOperator &&
					nOp == 2 &&
					(Adapter.IsLType(op.Operands[0].Type.DeRefType.Class) || Adapter.IsLType(op.Operands[1].Type.DeRefType.Class));
			}
			else
			{
				bLWORD = Adapter.IsLType(tcOperator)
				   || Adapter.IsLType(op.Operands[0].Type.Class)
				   || bIsPredefinedOperator &&
				   nOp == 2 &&
				   (Adapter.IsLType(op.Operands[0].Type.Class) || Adapter.IsLType(op.Operands[1].Type.Class));
			}

			// LWORD-Operationen
			if (bLWORD)
			{
				bool bSigned = false;
				if (bVersionGreaterEqualV3211)
				{
					// For unary operators the sign is taken from the single operand. Example: ABS
					// on a signed 64-bit value gives bSigned = true and the int64_abs routine.
					bSigned = Adapter.IsSigned(tcOperator) || (bIsPredefinedOperator && nOp == 2 &&
					(Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class) || Adapter.IsSigned(op.Operands[1].Type.DeRefType.Class))
					|| nOp == 1 && Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class));
				}
				else
				{
					bSigned = Adapter.IsSigned(tcOperator) || (bIsPredefinedOperator && nOp == 2 &&
						   (Adapter.IsSigned(op.Operands[0].Type.Class) || Adapter.IsSigned(op.Operands[1].Type.Class))
						   || nOp == 1 && Adapter.IsSigned(op.Operands[0].Type.Class));
				}

				switch (op.Code)
				{
					// All 64-bit integer division and modulo become calls, whatever the hardware
					// divide support.
					case Operator.DIV:
					case Operator.MOD:
					case Operator.DIV_ASSIGN:
						if (op.Code == Operator.DIV || op.Code == Operator.DIV_ASSIGN)
						{
							stFunctionName = CGConstants.uint64_div;
							if (bSigned)
							{
								stFunctionName = CGConstants.int64_div;
							}
						}
						else
						{
							stFunctionName = CGConstants.uint64_mod;
							if (bSigned)
							{
								stFunctionName = CGConstants.int64_mod;
							}
						}
						return true;

					case Operator.MIN:
						stFunctionName = CGConstants.uint64_min;
						if (bSigned)
						{
							stFunctionName = CGConstants.int64_min;
						}
						return true;

					case Operator.MAX:
						stFunctionName = CGConstants.uint64_max;
						if (bSigned)
						{
							stFunctionName = CGConstants.int64_max;
						}
						return true;

					// ABS of an unsigned 64-bit value changes nothing, so no call is generated.
					case Operator.ABS:
						if (bSigned)
						{
							stFunctionName = CGConstants.int64_abs;
						}
						else
						{
							return false;	// Keine Optimierung
						}
						return true;

					// Left shift and rotates are the same for signed and unsigned values, so there
					// is one routine each. Right shift needs an arithmetic variant for signed
					// values.
					case Operator.SHL:
						stFunctionName = CGConstants.uint64_shl;
						return true;

					case Operator.SHR:
						if (bSigned)
						{
							stFunctionName = CGConstants.int64_shr;
						}
						else
						{
							stFunctionName = CGConstants.uint64_shr;
						}
						return true;

					case Operator.ROL:
						stFunctionName = CGConstants.uint64_rol;
						return true;
					case Operator.ROR:
						stFunctionName = CGConstants.uint64_ror;
						return true;

					case Operator.LIMIT:
						stFunctionName = CGConstants.uint64_limit;
						if (bSigned)
						{
							stFunctionName = CGConstants.int64_limit;
						}
						return true;
					// Other 64-bit integer operators, for example the add, subtract, multiply and
					// compare operators that were already returned above, stay inline.
					default:
						return false;
				}
			}

			// 32-bit integer and other operators that reach this point are generated inline.
			return false;
		}
		#endregion

		#region IRiscCodeGenerator-Implementation
		/// <summary>
		/// Returns a list of function names that has to be link to Intrinsic function implementations
		/// </summary>
		public string[] FunctionsToLinkAlways
		{
			get
			{
				// A new empty array on every access; no intrinsic functions are forced into the
				// link.
				return new string[] { };
			}
		}

		/// <summary>
		/// Specifies how far to move the stackpointer before calling a subroutine.
		/// </summary>
		public int StackDisplacement
		{
			get
			{
				// The extra 4 bytes hold the class slot, which is used only with the CE stack
				// layout on the newer runtime: 12 bytes = PC + BP + Class, otherwise 8 bytes = PC
				// + BP.
				if (_bCEStack && bVersionGreaterEqualV35700)
				{
					return 12;	// PC + BP + Class
				}
				else
				{
					return 8;	// PC + BP
				}
			}
		}

		/// <summary>
		/// Specify how far to move the stackpointer after a subroutine call returned that put some arguments on the stack. Only meaningful if bMoveStackPointerAfterCall is specified.
		/// </summary>
		public int ParameterDisplacement
		{
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Format WORDs using BigEndian (or little endian) notation
		/// </summary>
		public bool MotorolaByteOrder
		{
			get
			{
				return Options.MotorolaByteOrder;
			}
		}

		/// <summary>
		/// The expression <I>expr</I> will receive a breakpoint. Its position is given in the
        /// CodeAdapter
		/// </summary>
		/// <param name="expr">The expression to receive the breakpoint.</param>
		public void DefineBreakpoint(IExprement expr)
		{
			m_code.DefineBreakpoint(expr);
			// Code4 is optional. When it is present, the pending breakpoint is assumed to
			// implement IBreakpoint2, because the cast result is used without a null check.
			if (Code4 != null)
			{
				IBreakpoint2 oBP = Code4.PendingBreakpoint as IBreakpoint2;

				// Records which global data area is loaded in the GP register at the breakpoint. A
				// negative area means none is loaded, so the offset stays 0.
				oBP.AreaGPRegister = m_globaldatainfo.CurrentLoadedArea;
				oBP.OffsetGPRegister = 0;
				if (m_globaldatainfo.CurrentLoadedArea >= 0)
				{
					oBP.OffsetGPRegister = m_globaldatainfo.CurrentLoadedAddress;
				}
			}
		}
		
		/// <summary>
		/// Defines a breakpoint that is set directly <B>before</B> a call to the target function.
		/// </summary>
		/// <param name="call">the [<A HREF="cmd_call_exp.htm">CALL</A>] or a [<A HREF="cmd_call_fb_exp.htm">CALL_FB</A>] expression</param>
		/// <remarks>The backend has to take care wether there is already a breakpoint pending (eg. on the corresponding EXPR_LIST) that can be used for the beginning of an instruction sequence necessary to call the target function.</remarks>
		public void DefineBeforeCallBreakpoint(ICallExpression call)
		{
			// Without Code5 no before-call breakpoint is recorded at all.
			if (Code5 != null)
			{
				Code5.DefineBeforeCallBreakpoint(call);
			}
		}

		/// <summary>
		/// When generating a high level language code with the company specific backend, this
		/// function is called on the generator to insert a comment into the high level language
		/// code at the current position
		/// </summary>
		/// <param name="stComment">Comment to be inserted into thehigh language output stream</param>
		public void AppendComment(string stComment)
		{
			// The leading ';' marks the text as an assembler comment line.
			m_code.AppendEntry(new StringEntry(StringEntryType.Comment, ";" + stComment));
		}

		/// <summary>
		/// Joins a error message into the compiled code.
		/// </summary>
		/// <param name="stError">Error message</param>
		public void AppendError(string stError)
		{
			m_code.AppendEntry(new StringEntry(StringEntryType.Error, stError));
		}

		/// <summary>
		/// Joins an error message into the compiled code if an expression evaluates to <CODE>false</CODE>.<BR/>
		/// Errors after the first error are ignored, to avoid nesting errors
		/// </summary>
		/// <param name="bAssert">Assertion expression, evaluates to <CODE>false</CODE> on error</param>
		/// <param name="stError">Error message</param>
		public void Assert(bool bAssert, string stError)
		{
			if (!bAssert)
			{
				// Adapter.AddError returning false appears to mean the error was not taken, so it
				// is written into the code stream instead and is not lost.
				if (!Adapter.AddError("Internal Error (ARM): " + stError))
				{
					m_code.AppendEntry(new StringEntry(
						   StringEntryType.Error, "Internal Error (ARM): " + stError));
				}
			}
		}

		/// <summary>
		/// Determines if a register is suitable for the given type
		/// </summary>
		/// <param name="Reg">The register to check</param>
		/// <param name="tc">The type to check against</param>
		/// <returns><TRUE/> if suitable, else <FALSE/></returns>
		private bool IsSuitableRegister(IRegister Reg, TypeClass tc)
		{
			// FPU registers count only when the FPU is enabled for the type. REAL needs a single
			// register and LREAL needs a register paired with a partner.
			if (Reg.Type == RegisterType.KFloat)
			{
				// Gtigkeit von abschaltbaren FPU-Registern prfen
				if (tc == TypeClass.t_REAL && bFPU(tc) && Reg.PartnerReg == null)
				{
					// REAL, nur 1 Register: gltig
					return true;
				}
				if (tc == TypeClass.t_LREAL && bFPU(tc) && Reg.PartnerReg != null)
				{
					// LREAL, nur 2 Register: gltig
					return true;
				}
			}
			else
			{
				// gilt es als einzelnes 32-Bit-Register
				if (!Adapter.IsLType(tc) && Reg.PartnerReg == null)
				{
					return true;
				}
				// gilt es als Zweier-Register
				if (Adapter.IsLType(tc) && Reg.PartnerReg != null)
				{
					return true;
				}
			}
			return false;
		}
		#endregion
	}
}
