/*
 * Generates native SH calls to external functions: arguments are evaluated into a separate
 * parameter register set or onto a reserved stack area, the target is called, and the scalar
 * result is copied into a fresh register. GenerateExternalFunctionCall drives the whole sequence.
 * SortInputAssigns and GetInputTypes first fix the argument order and reduce each argument to
 * DWORD, LWORD or LREAL. GetParameterStackSize dry-runs the same register allocation that the
 * argument loop repeats later. Caller registers are pushed before parameter setup and popped only
 * after the result is read and the stack is released, so the result register is kept out of that
 * pop.
 */
namespace PELTELOR.ElreVia.CodeSH;

using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.IecEditor; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.Compiler.CCReturnCodes; (not in the host stand-in; nothing of it is used)

public partial class SH : IRiscBackEnd12, IRiscBackEndExceptionInfo
{
	#region Fields

	private SH_CPU m_cpu = SH_CPU.SH_3;

	private List<IRegisterManager2> m_regmanList = new List<IRegisterManager2>();
	private List<IRegister> m_alParam = new List<IRegister>();
	private GlobalDataInfo m_globaldatainfo = new GlobalDataInfo();
	private bool m_bBPWithNOP = true;
	private bool m_bFPU = true;
	private int m_nRTSGlobalDatapointerArea = -1;
	/// <summary>
	/// Cleared by AllocateParameterRegister while it allocates, and set again in its finally block.
	/// </summary>
	private bool m_bAssert = true;
	private SHOptions m_Options = new SHOptions();

	#endregion

	public SH()
	{
	}

	#region Additional support interface INativeCodeGenerator

	/// <summary>
	/// Stack space is reserved first, so stacked arguments sit at SP+0 upward. An L-integer result
	/// adds 12 bytes: the word at SP+0 holds the address of the result slot at SP+(nReserve-8).
	/// Example with no stacked arguments: nReserve is 12, SP+0 holds SP+4, the result is read back
	/// from SP+4, and argument stores would start at offset 4.
	/// </summary>
	public IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget)
	{
		Assert(IsExtendedSH2A(), "Native external function calls not implemented");

		SortedList<int, IAssignmentExpression> sortedInputAssigns = SortInputAssigns(signToCall, call.InputAssigns);
		// Copied because GetInputTypes returns the shared m_tcInputs field, which its next call
		// clears.
		List<TypeClass> tcInputs = new List<TypeClass>(GetInputTypes(sortedInputAssigns));

		CodePushUsedRegisters();
		SetupNewRegisterLevel();
		IRegisterManager2 parameterRegMan = CreateParameterRegisterManager(RegMan);

		parameterRegMan.Reset();
		// Without an output, a DWORD is still read as the result; a structured output is reported
		// and also falls back to DWORD.
		TypeClass tcReturn = TypeClass.DWORD;
		Assert(signToCall.Outputs.Length <= 1, "Invalid signature for external call");
		if (signToCall.Outputs.Length >= 1)
		{
			tcReturn = signToCall.Outputs[0].CompiledType.DeRefType.Class;
			if (!Adapter.IsScalar(tcReturn))
			{
				AppendError("Structured return value not allowed in external function calls");
				tcReturn = TypeClass.DWORD;
			}
		}

		int nInputOffset = 0;
		// GetParameterStackSize allocates from this manager and then resets it, so the loop below
		// gets the same registers in the same order.
		int nReserve = GetParameterStackSize(tcInputs, parameterRegMan);


		bool bLReturn = Adapter.IsLInteger(tcReturn);
		if (bLReturn)
			nReserve += 12;

		if (nReserve > 0)
			CodeAllocateStack(nReserve);

		if (bLReturn)
		{
			IRegister addrReg = AllocateRegister(TypeClass.DWORD);
			CodeLoadAddress(R_SP, null, nReserve - 8, addrReg, -1);
			CodeStore(TypeClass.DWORD, R_SP, null, 0, addrReg, -1);
			FreeRegister(addrReg);
			nInputOffset += 4;
		}

		// For a register argument, the register and its partner are freed and offered as
		// NextRegister so FrontEnd.Generate can evaluate straight into it. If the value lands
		// elsewhere, the partner is reattached, the register is marked used and the value is moved
		// in.
		for (int i = 0; i < sortedInputAssigns.Count; i++)
		{
			IAssignmentExpression assExp = sortedInputAssigns.Values[i];
			TypeClass tc = tcInputs[i];
			IRegister reg = AllocateParameterRegister(parameterRegMan, tc);
			IRegister oldNextPartnerReg = null;
			if (reg != null)
			{
				reg.Free();
				if (reg.PartnerReg != null)
				{
					oldNextPartnerReg = reg.PartnerReg;
					reg.PartnerReg.Free();
				}
				NextRegister = reg;
			}

			IRegister resReg = FrontEnd.Generate(assExp.RValue);
			if (reg != null)
			{
				if (reg != resReg)
				{
					if (oldNextPartnerReg != null)
						Assert(reg.PartnerReg != resReg.PartnerReg, "Invalid register usage");
					if (oldNextPartnerReg != null)
						reg.PartnerReg = oldNextPartnerReg;
					if (reg.Usage == 0)
						reg.Use();
					if (reg.PartnerReg != null && reg.PartnerReg.Usage == 0)
						reg.PartnerReg.Use();
					CodeMove(resReg, reg);
					FreeRegister(resReg);
				}
			}
			else
			{
				// Stacked arguments advance 4 bytes, or 8 for L types; LWORD arguments always
				// arrive here because AllocateParameterRegister returns null for them.
				CodeStore(tc, R_SP, null, nInputOffset, resReg, -1);
				nInputOffset += 4;
				if (Adapter.IsLType(tc))
					nInputOffset += 4;
				FreeRegister(resReg);
			}
			NextRegister = null;
		}

		CodeCall(expCallTarget);
		DefineBreakpoint(call);
		// The register level must be restored before the result register is allocated. The pushed
		// registers are restored only after the result is read and the reserved stack is freed.
		RestoreRegisterLevel();

		IRegister retReg = AllocateRegister(tcReturn);

		if (bLReturn)
		{
			CodeLoad(tcReturn, R_SP, null, nReserve - 8, retReg, -1);
		}
		else if (!Adapter.IsReal(tcReturn))
		{
			CodeMove(R_0, retReg);
		}
		else
		{
			// A real result is read from float registers 0 and 1 as a pair.
			IRegister source = RegMan.GetRegister(0, RegisterType.FloatPointRegister);
			source.PartnerReg = RegMan.GetRegister(1, RegisterType.FloatPointRegister);
			CodeMove(source, retReg);
		}


		if (nReserve > 0)
			CodeFreeStack(nReserve);
		// retReg was not pushed, so it is left out of the pop.
		retReg.Free();
		if (retReg.PartnerReg != null)
			retReg.PartnerReg.Free();
		CodePopUsedRegisters();
		// Marked used again after the pop so the caller owns the result.
		retReg.Use();
		if (retReg.PartnerReg != null)
			retReg.PartnerReg.Use();

		return retReg;
	}

	private void CodeCall(IExpression expCallTarget)
	{
		// The target address is evaluated into a register first; without the extended SH2A form,
		// the jsr is followed by a separate nop.
		IRegister codeTargetReg = FrontEnd.Generate(expCallTarget);
		if (IsExtendedSH2A())
		{
			AppendInstruction(MakeInstruction(4, codeTargetReg.Num, 4, 11)); // b jsr @<src>
		}
		else
		{
			ushort us = MakeInstruction(4, codeTargetReg.Num, 0, 11); // jsr @<reg>
			AppendInstruction(us, 4);
			AppendInstruction((ushort)(9)); // nop
		}

		Assert(IsCalleeSavedRegister(R_GP), "Invlaid register usage");
		FreeRegister(codeTargetReg);
	}

	/// <summary>
	/// Sums the stack bytes of arguments that get no parameter register by trying the same
	/// allocation as the argument loop, then resets the manager. Example: a DWORD and an LWORD
	/// argument give only the LWORD's size, because only the DWORD gets a register.
	/// </summary>
	private int GetParameterStackSize(List<TypeClass> tcInputs, IRegisterManager2 regMan)
	{
		int nInputSize = 0;
		for (int i = 0; i < tcInputs.Count; i++)
		{
			TypeClass tc = tcInputs[i];
			if (AllocateParameterRegister(regMan, tc) == null)
			{
				nInputSize += Adapter.GetTypeSize(tc);
			}
		}
		regMan.Reset();
		return nInputSize;
	}

	/// <summary>
	/// Keys are a running counter, so the sorted list keeps the inputs in their given order. For a
	/// Program named __MAIN, every input but the last is generated here and its register is freed;
	/// only the last input is returned as an argument.
	/// </summary>
	private SortedList<int, IAssignmentExpression> SortInputAssigns(ISignature signToCall, IAssignmentExpression[] inputAssigns)
	{
		SortedList<int, IAssignmentExpression> sortedInputAssigns = new SortedList<int, IAssignmentExpression>();
		int nNewKey = 0;

		bool bVarArgs = signToCall.POUType == Operator.Program && signToCall.Name == "__MAIN";

		for (int i = 0; i < inputAssigns.Length; i++)
		{
			IAssignmentExpression assExp = inputAssigns[i];
			if (!bVarArgs || (bVarArgs && i == inputAssigns.Length - 1))
			{
				IVariableExpression2 varExp = assExp.LValue as IVariableExpression2;
				Assert(varExp != null, "Invalid native call");
				varExp.GetVariable(m_scope);
				sortedInputAssigns.Add(nNewKey, assExp);
				nNewKey++;
			}
			else
			{
				IRegister reg = FrontEnd.Generate(inputAssigns[i]);
				FreeRegister(reg);
			}
		}

		return sortedInputAssigns;
	}

	/// <summary>
	/// Reals become LREAL, L types become LWORD and everything else becomes DWORD. A structured
	/// value that is not an interface union reports an error and is treated as DWORD.
	/// </summary>
	private List<TypeClass> GetInputTypes(SortedList<int, IAssignmentExpression> sortedInputAssigns)
	{
		if (m_tcInputs == null)
			m_tcInputs = new List<TypeClass>();
		m_tcInputs.Clear();
		for (int i = 0; i < sortedInputAssigns.Count; i++)
		{
			IAssignmentExpression assExp = sortedInputAssigns.Values[i];
			TypeClass tc = assExp.Type.Class;
			bool bIsInterfaceUnion = false;
			if (assExp.Type.Class == TypeClass.USERDEF)
			{
				IUserdefType ud = assExp.Type as IUserdefType;
				bIsInterfaceUnion = IsInterfaceUnion(ud);
			}
			if (!Adapter.IsScalar(tc) && !bIsInterfaceUnion)
			{
				tc = TypeClass.DWORD;
				AppendError("Structured value types not allowed in external function calls");
			}
			if (Adapter.IsReal(tc))
				tc = TypeClass.LREAL;
			else if (Adapter.IsLType(tc))
				tc = TypeClass.LWORD;
			else
				tc = TypeClass.DWORD;
			m_tcInputs.Add(tc);
		}
		return m_tcInputs;
	}

	private bool IsInterfaceUnion(IType type)
	{
		if (type.Class == TypeClass.USERDEF)
		{
			IUserdefType ud = type as IUserdefType;
			ISignature sign = m_scope[ud.SignatureId];
			if (sign != null && sign.GetFlag(SignatureFlag.INTERFACEUNION))
				return true;
		}
		return false;
	}

	/// <summary>
	/// The candidates are R_PARAM, general registers numbered 5 to 7 and float registers 4 to 7,
	/// all taken from the current manager.
	/// </summary>
	private IRegisterManager2 CreateParameterRegisterManager(IRegisterManager2 regMan)
	{
		IRegisterManager2 parameterRegMan = FrontEnd.CreateDefaultRegisterManager() as IRegisterManager2;
		parameterRegMan.AddRegister(R_PARAM);
		foreach (IRegister reg in regMan.GetRegisterList(RegisterType.GeneralRegister))
		{
			if (reg.Num > 4 && reg.Num < 8)
				parameterRegMan.AddRegister(reg);
		}
		foreach (IRegister reg in regMan.GetRegisterList(RegisterType.FloatPointRegister))
		{
			if (reg.Num >= 4 && reg.Num < 8)
				parameterRegMan.AddRegister(reg);
		}
		return parameterRegMan;
	}

	/// <summary>
	/// With an FPU, REAL uses a float pair on a 64-bit FPU outside 32-bit real mode and a single
	/// float register otherwise, and LREAL always uses a float pair. L types use a general pair;
	/// anything else uses one general register.
	/// </summary>
	private IRegister AllocateRegister(TypeClass tc, IRegisterManager regMan)
	{
		if (FPU && tc == TypeClass.REAL)
		{
			if (_64BitFPU && !m_bReal32Mode)
				return regMan.AllocateRegisterPair(RegisterType.FloatPointRegister, true);
			return regMan.AllocateRegister(RegisterType.FloatPointRegister);
		}
		if (FPU && tc == TypeClass.LREAL)
			return regMan.AllocateRegisterPair(RegisterType.FloatPointRegister, true);
		if (Adapter.IsLType(tc))
			return regMan.AllocateRegisterPair(false);
		return regMan.AllocateRegister(RegisterType.GeneralRegister);
	}

	/// <summary>
	/// Returns null when no register fits, which callers treat as a stack argument; L types always
	/// get null. With an FPU, a REAL outside 64-bit mode hits an Assert after m_bAssert is set back
	/// to true. The finally block restores m_bAssert even if an allocation throws.
	/// </summary>
	private IRegister AllocateParameterRegister(IRegisterManager regMan, TypeClass tc)
	{
		try
		{
			m_bAssert = false;
			if (FPU && tc == TypeClass.REAL)
			{
				if (_64BitFPU && !m_bReal32Mode)
					return regMan.AllocateRegisterPair(RegisterType.FloatPointRegister, true);
				m_bAssert = true;
				Assert(false, "Invalid register usage");
				return null;
			}
			if (FPU && tc == TypeClass.LREAL)
				return regMan.AllocateRegisterPair(RegisterType.FloatPointRegister, true);
			if (Adapter.IsLType(tc))
				return null;
			return regMan.AllocateRegister(RegisterType.GeneralRegister);
		}
		finally
		{
			m_bAssert = true;
		}
	}

	#endregion

}
