using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeTriCore
{
	/// <summary>
	/// The core of the TriCore back end: its place in the host (type guid, setup with the target
	/// settings, initialisation with the front end, the code adapter and the scope), its registers
	/// and its state while a POU is generated.
	/// Registers: A10 is the stack pointer, A11 the return address, A14 the frame pointer; A0 and A1
	/// point at the global data (fixed and floating), A8 holds the debug handler and A9 the
	/// parameters of an external call (the system's global address registers); A2 is the instance
	/// pointer. The register manager hands out D0..D15 and A3..A7, A12, A13, A15.
	/// </summary>
	[TypeGuid("{9A5DBD5E-78FF-4600-8E09-418A69207745}")]
	public partial class TriCore
	{
		/// <summary>The first opcode bytes of the jumps a branch entry codes (J disp24; JZ.A/JNZ.A).</summary>
		public enum mnemonic : uint
		{
			J = 0x1D,
			JNZA_J = 0xBD,
		}

		private static Int64Union ms_Int64Union;
		private static Int32Union ms_Int32Union;

		private IRiscFrontEnd m_FrontEnd;
		private ICodeAdapter m_Adapter;
		private IScope m_scope;
		private IRegisterManager m_RegMan;
		private IRiscCompiledCode2 m_code;
		private MultipleInstructionEntry m_PrologPush;
		private bool m_bInstancePointerUsed;
		private bool m_bParamRegUsed;
		private int m_nCodegenStack;
		private int m_nMaxCodegenStack;

		private IRegister R_SP;
		private IRegister R_RA;
		private IRegister R_FP;
		private IRegister R_IP;
		private IRegister R_BP;
		private IRegister R_PARAM;
		private IRegister R_GP_FIX;
		private IRegister R_GP_FLOATING;

		public ICodeAdapter Adapter
		{
			get { return m_Adapter; }
		}

		private IRiscFrontEnd FrontEnd
		{
			get { return m_FrontEnd; }
		}

		/// <summary>The compiled code of the POU where it takes before-call breakpoints; else null.</summary>
		private IRiscCompiledCode5 Code5
		{
			get { return m_code as IRiscCompiledCode5; }
		}

		public IRiscOptions Options
		{
			get { return m_Options; }
		}

		/// <summary>R_GP_FIX points at the start of the data area.</summary>
		private int GlobalDataPtrStartAddress
		{
			get { return 0; }
		}

		/// <summary>
		/// Reads whether a division by zero traps. The FPU stays as the options have it.
		/// </summary>
		public void Setup(ITargetSettings targetSettings)
		{
			if (targetSettings != null)
			{
				_bGenerateTrapForDivByZero = LocalTargetSettings.GenerateTrapForDivByZero.GetBoolValue(targetSettings);
			}
		}

		/// <summary>
		/// Takes the front end, the adapter and the scope, and builds the registers: the special ones
		/// and the pool of the register manager the front end gives.
		/// </summary>
		public void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope)
		{
			m_FrontEnd = frontend;
			m_Adapter = adapter;
			m_scope = scope;
			m_RegMan = frontend.CreateDefaultRegisterManager();

			R_GP_FIX = m_RegMan.CreateRegister(0, RegisterType.aRegister);
			R_GP_FLOATING = m_RegMan.CreateRegister(1, RegisterType.aRegister);
			R_IP = m_RegMan.CreateRegister(2, RegisterType.aRegister);
			R_BP = m_RegMan.CreateRegister(8, RegisterType.aRegister);
			R_PARAM = m_RegMan.CreateRegister(9, RegisterType.aRegister);
			R_SP = m_RegMan.CreateRegister(10, RegisterType.aRegister);
			R_RA = m_RegMan.CreateRegister(11, RegisterType.aRegister);
			R_FP = m_RegMan.CreateRegister(14, RegisterType.aRegister);

			for (uint ui = 0; ui < TRICORE_NUM_OF_GP_REGISTERS; ui++)
			{
				m_RegMan.AddRegister(m_RegMan.CreateRegister(ui, RegisterType.dRegister));
			}
			foreach (uint ui in new uint[] { 3, 4, 5, 6, 7, 12, 13, 15 })
			{
				m_RegMan.AddRegister(m_RegMan.CreateRegister(ui, RegisterType.aRegister));
			}
		}

		public void AddError(string stError)
		{
			Adapter.AddError(stError);
		}

		/// <summary>
		/// The conversions CodeConvert does not code: those to and from strings, those between REAL
		/// and LREAL, and without an FPU those to and from REAL, with an FPU those to and from LREAL;
		/// before V3.5.8 also a signed value to a 64-bit integer.
		/// </summary>
		public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
		{
			TypeClass tcFrom = conv.From;
			TypeClass tcTo = conv.To;
			if (tcFrom == tcTo)
				return false;

			if (Adapter.IsString(tcFrom) || Adapter.IsString(tcTo))
			{
				string stFrom = Name(tcFrom), stTo = Name(tcTo);
				if (Adapter.IsString(tcFrom) && !Adapter.IsReal(tcTo) && !Adapter.IsString(tcTo))
					tcWithType = tcTo;
				else if (Adapter.IsString(tcTo) && !Adapter.IsString(tcFrom))
					tcWithType = tcFrom;
				// A REAL is written as text by the newer function.
				stFunctionName = (tcFrom == TypeClass.Real && Adapter.IsString(tcTo) ? "new_" : "") + stFrom + "_to_" + stTo;
				return true;
			}
			bool bRealFrom = Adapter.IsReal(tcFrom), bRealTo = Adapter.IsReal(tcTo);
			bool bLRealFrom = tcFrom == TypeClass.LReal, bLRealTo = tcTo == TypeClass.LReal;
			if ((bRealFrom && bRealTo) || (!FPU && (bRealFrom || bRealTo)) || (FPU && (bLRealFrom || bLRealTo)))
			{
				if (!bRealFrom)
					tcWithType = tcFrom;
				else if (!bRealTo)
					tcWithType = tcTo;
				stFunctionName = Name(tcFrom) + "_to_" + Name(tcTo);
				return true;
			}
			if (!bVersionGreaterEqualV35800 && Adapter.IsLType(tcTo) && !Adapter.IsLType(tcFrom) && Adapter.IsSigned(tcFrom))
			{
				tcWithType = tcFrom;
				stFunctionName = CGConstants.any32_to_int64;
				return true;
			}
			return false;
		}

		/// <summary>The name a type has in the names of the runtime's conversion functions (string, real32, any64, …).</summary>
		private string Name(TypeClass tc)
		{
			if (tc == TypeClass.String) return "string";
			if (tc == TypeClass.WString) return "wstring";
			if (tc == TypeClass.Real) return "real32";
			if (tc == TypeClass.LReal) return "real64";
			return Adapter.IsLType(tc) ? "any64" : "any32";
		}

		#region Compiler versions
		private bool bVersionGreaterEqualV3211 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 1); } }
		private bool bVersionGreaterEqualV3213 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 3); } }
		private bool bVersionGreaterEqualV3300 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0); } }
		private bool bVersionGreaterEqualV33010 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 10); } }
		private bool bVersionGreaterEqualV33140 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 40); } }
		private bool bVersionGreaterEqualV3400 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0); } }
		private bool bVersionGreaterEqualV34115 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 15); } }
		private bool bVersionGreaterEqualV3420 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0); } }
		private bool bVersionGreaterEqualV3430 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0); } }
		private bool bVersionGreaterEqualV3500 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0); } }
		private bool bVersionGreaterEqualV3520 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0); } }
		private bool bVersionGreaterEqualV3530 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 0); } }
		private bool bVersionGreaterEqualV3550 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0); } }
		private bool bVersionGreaterEqualV35800 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); } }
		private bool bVersionGreaterEqualV35900 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0); } }
		private bool bVersionGreaterEqualV351100 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0); } }
		private bool bVersionGreaterEqualV351500 { get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0); } }
		#endregion
	}
}
