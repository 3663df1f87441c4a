/*
 * Generates TI C28x code for one compiled POU at a time: Generate(ICompiledPOU) emits prolog, body
 * and epilog, and the other Generate overloads each handle one statement or expression kind,
 * emitting instructions through the CPUTIC28x helper and passing child nodes on to
 * Adapter.Generate. Scalar values travel in Accu, 64-bit values in AccuP plus Accu, and REAL
 * values in FPU registers when an FPU is configured, with RegData and RegTemp as scratch registers
 * claimed by Use and released by Free. Parents and children exchange FPU registers and pending
 * jump labels through a stack of attribute frames, and loop statements keep the current EXIT and
 * CONTINUE labels in fields. Byte offsets from the adapter are halved into 16-bit word offsets
 * before addressing. Setup has to run before Initialize, which creates the CPU helper that the
 * generation members rely on.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.CodeTIC28x {
	/// <summary>
	/// Code generator for the TI C28x target.
	/// </summary>
	[_3S.ElreVia.Core.Components.TypeGuid("{1D2A1DF9-0C8C-4f08-98C9-BA61A692CA2A}")]
	public class CodeTI : ICodegenerator8
	{
		/// <summary>
		/// Adapter and scope are set only by Initialize; every Generate overload reaches the
		/// adapter through the Adapter property, so nothing here can generate code before
		/// Initialize has run.
		/// </summary>
		private ICodeAdapter2 _adapter;
		private IScope _scope;
		private CPUTIC28x _cpu;
		/// <summary>
		/// Both flags are filled only by Setup and stay false when Setup gets null target settings;
		/// _bDPRegisterAddressing is handed to the CPUTIC28x constructor in Initialize, so Setup
		/// must run first for it to take effect.
		/// </summary>
		private bool _bFPU;
		private bool _bDPRegisterAddressing;
		/// <summary>
		/// Per-node attribute frames: a parent pushes a frame before generating a child, the child
		/// stores an FPU result register or consumes a jump label in TopOfStack, and the parent
		/// reads the frame back before popping it. Generate(ICompiledPOU) clears the stack on entry
		/// and asserts it is empty at the end.
		/// </summary>
		private System.Collections.Generic.Stack<Attributes> _stackAttributes = new System.Collections.Generic.Stack<Attributes>();
		/// <summary>
		/// Copied from bKeepCompileInformation for each POU; when false, AppendComment drops every
		/// listing comment and the ToString texts for them are not built.
		/// </summary>
		private bool _bKeepCodeList;
		/// <summary>
		/// Byte offset of the scratch area inside the frame, equal to the callee size of the
		/// signature; call sites add their own ScratchOffset to it when a non-scalar return value
		/// must be copied out of the callee's stack slot.
		/// </summary>
		private int _nScratchOffset;

		/// <summary>
		/// Innermost loop targets for EXIT and CONTINUE. Each loop saves the old values, sets its
		/// own around the body and restores them afterwards, so nested loops jump to the right
		/// level; null means there is no enclosing loop.
		/// </summary>
		private string _stExitLabel;
		private string _stContinueLabel;

		private ICodeAdapter2	Adapter					{ get { return _adapter; } }
		private IScope			Scope					{ get { return _scope; } }
		public CPUTIC28x		CPU						{ get { return _cpu; } }
		public bool				FPU						{ get { return _bFPU; } }

		#region Helper functions

		/// <summary>
		/// Stores an access-mode override in the adapter's per-expression attributes, creating the
		/// attribute object on first use; GenerateBitAccess uses it to make the target expression
		/// load its address instead of its value.
		/// </summary>
		private void SetAccessMode(IExprement expr, AccessModeFlags amf)
		{
			ExpressionAttribures attr = Adapter.GetCGAttributes(expr) as ExpressionAttribures;
			if (attr == null)
			{
				attr = new ExpressionAttribures();
				Adapter.SetCGAttributes(expr, attr);
			}
			attr.OverwriteAM = amf;
		}

		/// <summary>
		/// Each version property queries the global compiler version manager on every read, so the
		/// same generator instance emits different code depending on the compiler version currently
		/// selected.
		/// </summary>
		public bool bVersionGreaterEqualV34500 {
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0); }
		}
		public bool bVersionGreaterEqualV35000 {
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0); }
		}
		public bool bVersionGreaterEqualV35100 {
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0); }
		}
		public bool bVersionGreaterEqualV35210 {
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 10); }
		}
		public bool bVersionGreaterEqualV35340 {
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40); }
		}
		public bool bVersionGreaterEqualV35800 {
			get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0); }
		}

		#endregion Helper functions

		#region Stack for expression attributes

		/// <summary>
		/// Returns null when no frame is pushed; callers that write FPURegister or Label through it
		/// rely on a parent having pushed a frame first.
		/// </summary>
		private Attributes TopOfStack { get { return _stackAttributes.Count == 0 ? null : _stackAttributes.Peek(); } }

		private void PushAttributes()
		{
			Attributes attr = new Attributes();
			_stackAttributes.Push(attr);
		}

		/// <summary>
		/// TopLevel marks a frame whose value is not needed afterwards, as pushed for statement
		/// expressions and call parameters; a non-scalar assignment inside such a frame skips
		/// saving Accu around its memory copy.
		/// </summary>
		private void PushAttributes(bool bTopLevel)
		{
			Attributes attr = new Attributes();
			attr.TopLevel = bTopLevel;
			_stackAttributes.Push(attr);
		}

		/// <summary>
		/// Hands an already computed FPU register to a child; the scalar assignment uses it for its
		/// left side so that the store writes that register.
		/// </summary>
		private void PushAttributes(FPURegister fpuReg)
		{
			Attributes attr = new Attributes();
			attr.FPURegister = fpuReg;
			_stackAttributes.Push(attr);
		}

		/// <summary>
		/// Frame used by GenerateConditionalJump: a comparison child that sees OptimizeJump emits
		/// its own compare and branch to Label, negating the condition when JumpIfFalse is set, and
		/// sets Label to null to show the jump is done.
		/// </summary>
		private void PushAttributes(bool bOptimizeJump, string stLabel, bool bJumpIfFalse)
		{
			Attributes attr = new Attributes();
			attr.OptimizeJump = bOptimizeJump;
			attr.Label = stLabel;
			attr.JumpIfFalse = bJumpIfFalse;
			_stackAttributes.Push(attr);
		}

		private void PopAttributes()
		{
			_stackAttributes.Pop();
		}

		#endregion Stack for expression attributes

		#region ICodegenerator Members

		/// <summary>
		/// Reads the FPU and DP addressing options; with null settings both keep their previous
		/// values, which are false on a fresh instance.
		/// </summary>
		public void Setup(ITargetSettings targetSettings)
		{
			if (targetSettings != null)
			{
                _bFPU = LocalTargetSettings.FloatingPointUnit.GetBoolValue(targetSettings);
				_bDPRegisterAddressing = LocalTargetSettings.DpRegisterAddressing.GetBoolValue(targetSettings);
			}
		}

		/// <summary>
		/// Only the three listed properties are reported as supported; every other property yields
		/// false.
		/// </summary>
		public bool GetProperty(CodegeneratorProperties cgpProperty)
		{
			switch (cgpProperty)
			{
				case (CodegeneratorProperties.LangindependentCode):
					return true;
				case (CodegeneratorProperties.NeedsTraceName):
					return true;
                case CodegeneratorProperties.NeedClearStackAfterFunctionCall:
                    return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Creates the CPU helper that owns registers, labels and the emitted code; it captures
		/// _bDPRegisterAddressing at this point, which is why Setup has to come first.
		/// </summary>
		public void Initialize(ICodeAdapter adapter, IScope globalScope)
		{
			_adapter = adapter as ICodeAdapter2;
			_scope = globalScope;
			
			_cpu = new CPUTIC28x(_adapter, this, _bDPRegisterAddressing);
		}

		public void StartGeneration()
		{
		}

		public void EndGeneration()
		{
		}

		/// <summary>
		/// False selects little-endian layout; LoadLiteral passes this value on when it asks the
		/// adapter for string bytes.
		/// </summary>
		public bool MotorolaByteOrder { get { return false; } }

		/// <summary>
		/// Emits one POU as prolog, optional instance-pointer load for methods, body and epilog, in
		/// that order. The frame size is callee size plus scratch size: a callee size of 20 and a
		/// scratch size of 8 give 28, with scratch starting at byte 20. Without a signature both
		/// stay 0.
		/// </summary>
		public void Generate(ICompiledPOU cpou, bool bKeepCompileInformation)
		{
			_bKeepCodeList = bKeepCompileInformation;
			_stackAttributes.Clear();
			
			ISignature sign = Adapter.FindSignature(cpou.SignatureId);
			bool bProlog = cpou.GetFlag(CompiledPOUFlags.EmptyFunctionBlock);
			_nScratchOffset = 0;
			int nSizeCalleeStack = 0;
			if (sign != null)
			{
				nSizeCalleeStack = sign.CalleeSize + cpou.ScratchSize;
				_nScratchOffset = sign.CalleeSize;
			}
			_stExitLabel = null;

			// generate prolog
			_cpu.StartGeneration(_bKeepCodeList, _scope);
			_cpu.GeneratePOUProlog(bProlog, nSizeCalleeStack, cpou);
			// Methods whose parent is not a function block get their instance pointer from an
			// input slot in the frame: the byte offset must be even, is halved to a word offset (6
			// becomes 3), read as a DINT through the frame pointer and loaded into the CPU's
			// instance pointer register before the body runs.
			if (sign != null && sign.POUType == Operator.Method)
			{
				ISignature signParent = Adapter.FindSignature(sign.ParentSignatureId);
				if (signParent != null && signParent.POUType != Operator.FunctionBlock)
				{
					int nOffsetInput = Adapter.GetInstancePtrOffset(sign);
					Assert((nOffsetInput % 2) == 0, "Invalid odd offset");
					nOffsetInput = nOffsetInput >> 1;
					ushort usModifier = 0;
					Register regInput = _cpu.GetFramePointer(TypeClass.DINT, nOffsetInput, out usModifier);
					_cpu.CodeLoadAux(regInput, usModifier, _cpu.InstancePointer);
				}
			}

			// generate body
			Adapter.Generate(cpou.ParseTree);

			// generate epilog
			_cpu.GeneratePOUEpilog(bProlog, nSizeCalleeStack);
			_cpu.EndGeneration(cpou as ICompiledPOU5);
			// Every PushAttributes in the body needs a matching PopAttributes; a frame left over
			// here is reported through Assert.
			Assert(_stackAttributes.Count == 0, "Attributstack not clear!");
		}

		public void GenerateLiteral(ILiteralExpression literalexp)
		{
			LoadLiteral(literalexp.LiteralValue, literalexp.Type.DeRefType.Class);
		}

		public void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal)
		{
			LoadLiteral(literal, varexp.Type.DeRefType.Class);
		}

		/// <summary>
		/// Strings go to CodeLoadConstant as text; numbers are first packed into a 64-bit union and
		/// then loaded by type class: two registers for 64-bit types, a new FPU register for FPU
		/// types, otherwise the accumulator alone.
		/// </summary>
		private void LoadLiteral(ILiteralValue literal, TypeClass tc)
		{
			if (literal.KindOf == KindOfLiteral.String)
			{
                ICodeAdapter5 adapter5 = Adapter as ICodeAdapter5;
                if (adapter5 != null && bVersionGreaterEqualV34500)
                {
                    byte[] literalBuffer = adapter5.GetStringBytes(literal.String, tc, this.MotorolaByteOrder, 2);
                    _cpu.CodeLoadConstant(literal.String, literalBuffer, tc);
                }
                else
                {
                    _cpu.CodeLoadConstant(literal.String, tc);
                }
				return;
			}

            Int64Union int64union = new Int64Union();
            GetNumericLiteral(literal, tc, ref int64union);

			// A 64-bit value is split: m_uint0 goes to AccuP and m_uint1 to Accu, matching
			// LoadStoreVariable, which keeps AccuP at the word offset and Accu two words above it.
			// A zero value uses CodeZAPA instead of two constant loads.
			if (Use2Reg(tc))
			{
				if (int64union.m_ulong == 0)
				{
					_cpu.CodeZAPA();
					return;
				}
				_cpu.CodeLoadConstant(AccuP, int64union.m_uint0);
				_cpu.CodeLoadConstant(Accu, int64union.m_uint1);
			}
			else if (UseFPU(tc))
			{
				// The FPU constant is loaded from m_uint0, which for REAL holds the
				// single-precision bit pattern written by GetNumericLiteral; the register is left
				// in the current frame for the parent to consume or free.
				TopOfStack.FPURegister = _cpu.AllocateFPURegister();
				_cpu.CodeLoadFPUConstant(TopOfStack.FPURegister, int64union.m_uint0);
			}
			else
			{
				_cpu.CodeLoadConstant(Accu, int64union.m_uint0);
			}
		}

		public void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
		{
			// Byte addresses must be even and are halved to 16-bit word addresses, so byte address
			// 100 becomes word 50.
			Assert(nAddress >= 0 && (nAddress % 2) == 0, "Invalid address");
			nAddress = nAddress >> 1;
			ushort usWord = 0;
			Register reg = null;

			// HandleIndexPreLoad leaves the scaled index in Accu, saving a value to be written on
			// the stack first; the base register is then copied into RegTemp and the index added
			// there, so the base pointer register itself is not changed.
			bool bIndex = HandleIndexPreLoad(indexinfo, am);
			
			// With DP addressing the absolute word address is area start plus word offset, for
			// example 4096 plus 16 gives 4112; a non-indexed access then goes through the DP page
			// directly and returns early.
			if (_bDPRegisterAddressing)
			{
				// data assignment section
				int nFixAddress = GetAreaStartAddress(iArea) + nAddress;	
				if (bIndex == false)
				{
					// use DP back-door addressing
					LoadStoreVariableWithDP(am, ctype.Class, nFixAddress);
					return;		// all done
				}
			
				// use DP register to access indexed variable
				reg = _cpu.GetGlobalDataPointer(nFixAddress);
			}
			else
			{
				// Without DP addressing the CPU helper returns a base register plus a word offset
				// in usWord; that offset is later applied to whichever register ends up as the
				// base, while the DP indexed path leaves it at 0.
				reg = _cpu.GetGlobalDataPointer(ctype.Class, nAddress, iArea, out usWord);
			}

			if (bIndex)
			{
				RegTemp.Use();
				_cpu.CodeMove(reg, RegTemp);
				_cpu.CodeOperatorAux(Operator.ADD, RegTemp, TypeClass.DINT);
				HandleIndexPostLoad(indexinfo, am);
				reg = RegTemp;
			}

			// RegTemp is freed only on the indexed path, since only there was it claimed with Use.
			LoadStoreVariable(am, ctype.Class, reg, usWord);
			if (bIndex)
			{
				reg.Free();
			}
		}

		public void GenerateDirectAddress(IAddressExpression addr, int iArea, int nAddress, ICompiledType ctype, int nTypeSize, IAccessMode am)
		{
			GenerateVarAbsolut(null, iArea, nAddress, null, ctype, nTypeSize, am);
		}

		public void GenerateVarRelative(IVariableExpression varexp, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
		{
			Assert((nOffset % 2) == 0, "Invalid odd offset");
			nOffset = nOffset >> 1;

			ushort usWord = 0;
			Register reg = null;

			bool bIndex = HandleIndexPreLoad(indexinfo, am);

			// generate address, look if stack or frame is addressed
			if (am.GetAccessMode(AccessModeFlags.AStack))		// must be inout parameters of function
			{
				// Stack-addressed variables must have an offset of 0 or below. With an index, SP
				// is copied to RegTemp, the index added and then the offset; the negative offset
				// is loaded as an unsigned constant, so -4 becomes 0xFFFFFFFC and the 32-bit add
				// wraps to SP - 4.
				Assert(nOffset <= 0, "Unexpected offset");
				if (bIndex)
				{
					RegTemp.Use();
					_cpu.CodeMoveSPTo(RegTemp);
					_cpu.CodeOperatorAux(Operator.ADD, RegTemp, TypeClass.DINT);
					if (nOffset != 0)
					{
						_cpu.CodeLoadConstant(Accu, (uint)nOffset);
						_cpu.CodeOperatorAux(Operator.ADD, RegTemp, TypeClass.DINT);
					}
					HandleIndexPostLoad(indexinfo, am);
					reg = RegTemp;
				}
				else
				{
					reg = _cpu.GetStackPointer(ctype.Class, nOffset, out usWord);
				}	
			}
			else
			{
				// All other relative variables are addressed from the frame pointer, with the same
				// copy-then-add scheme when an index is present.
				reg = _cpu.GetFramePointer(ctype.Class, nOffset, out usWord);
				if (bIndex)
				{
					RegTemp.Use();
					_cpu.CodeMove(reg, RegTemp);
					_cpu.CodeOperatorAux(Operator.ADD, RegTemp, TypeClass.DINT);
					HandleIndexPostLoad(indexinfo, am);
					reg = RegTemp;
				}
			}

			LoadStoreVariable(am, ctype.Class, reg, usWord);
			if (bIndex)
			{
				reg.Free();
			}
		}

		/// <summary>
		/// Instance members are reached from the instance pointer register; the byte offset is
		/// halved to words first, and the method always reports true.
		/// </summary>
		public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
		{
			Assert((nOffset % 2) == 0, "Invalid odd offset");
			nOffset = nOffset >> 1;

			bool bIndex = HandleIndexPreLoad(indexinfo, am);

			ushort usWord = 0;
			Register reg = _cpu.GetInstancePointer(ctype.Class, nOffset, out usWord);
			if (bIndex)
			{
				RegTemp.Use();
				_cpu.CodeMove(reg, RegTemp);
				_cpu.CodeOperatorAux(Operator.ADD, RegTemp, TypeClass.DINT);
				HandleIndexPostLoad(indexinfo, am);
				reg = RegTemp;
			}

			LoadStoreVariable(am, ctype.Class, reg, usWord);
			if (bIndex)
			{
				reg.Free();
			}

			return true;
		}

		/// <summary>
		/// Pointer dereference: the base expression is generated into Accu, then copied to RegTemp
		/// or added to the saved index, and the member offset is added. Generating the base
		/// overwrites Accu, so a value to be written is saved first, on the stack without an index
		/// or by HandleIndexPreLoad with one, and restored before the store.
		/// </summary>
		public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am)
		{
			bool bIndex = HandleIndexPreLoad(indexinfo, am);
			if (bIndex)
			{
				RegTemp.Use();
				_cpu.CodeMove(Accu, RegTemp);
			}
			else if (am.GetAccessMode(AccessModeFlags.Write) ||
					 am.GetAccessMode(AccessModeFlags.Set)  ||
					 am.GetAccessMode(AccessModeFlags.Reset) )
			{
				_cpu.CodePush(Accu);
			}

			PushAttributes();
			Adapter.Generate(deref.Base);
			PopAttributes();

			if (bIndex)
			{
				_cpu.CodeOperatorAux(Operator.ADD, RegTemp, TypeClass.DINT);
			}
			else
			{
				RegTemp.Use();
				_cpu.CodeMove(Accu, RegTemp);
			}
			
			if (nOffset != 0)
			{
				// nOffset arrives in bytes and is halved here, so 8 bytes add a word offset of 4
				// to the address in RegTemp.
				_cpu.CodeLoadConstant(Accu, (uint)(nOffset >> 1));
				_cpu.CodeOperatorAux(Operator.ADD, RegTemp, TypeClass.DINT);
			}

			if (bIndex)
			{
				HandleIndexPostLoad(indexinfo, am);
			}
			else if (am.GetAccessMode(AccessModeFlags.Write) ||
					 am.GetAccessMode(AccessModeFlags.Set)  ||
					 am.GetAccessMode(AccessModeFlags.Reset) )
			{
				_cpu.CodePop(Accu);
			}
			// The address is complete in RegTemp, so the load or store uses word offset 0.
			LoadStoreVariable(am, ctype.Class, RegTemp, 0);
			RegTemp.Free();
			return true;
		}

		public void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr)
		{
			// For writes the value to store is parked in RegData, because generating the target
			// with the Read|Address override replaces Accu with the address of the word holding
			// the bit; after CodeBitAccess, RegData is moved back into Accu.
			if (IsWriteMode(am))
			{
				RegData.Use();
				_cpu.CodeMove(Accu, RegData);
			}

			SetAccessMode(varexp, AccessModeFlags.Read | AccessModeFlags.Address);

			PushAttributes();
			Adapter.Generate(varexp);
			PopAttributes();

			CodeBitAccess(am, ctype.DeRefType.Class, nBitNr);
			if (IsWriteMode(am))
			{
				_cpu.CodeMove(RegData, Accu);
				RegData.Free();
			}
		}

		private void CodeBitAccess(IAccessMode am, TypeClass tc, int nBitNr)
		{
			// The bit number is wrapped to the type width: the size from GetTypeSize times 8 gives
			// the bit count, so with a size of 2 bit 18 becomes bit 2. Sizes of 1 or less are
			// reported through Assert.
			int nSize = GetTypeSize(tc);
			if (nSize > 1)
			{
				nBitNr = nBitNr % (nSize << 3);
			}
			else
			{
				Assert(false, "Bitoperation on invalid size");
			}

			RegTemp.Use();
			_cpu.CodeMove(Accu, RegTemp);
			if (am.GetAccessMode(AccessModeFlags.Read))
			{
				_cpu.CodeReadBit(RegTemp, nBitNr);
				RegTemp.Free();
			}
			else if (am.GetAccessMode(AccessModeFlags.Set) || 
					 am.GetAccessMode(AccessModeFlags.Reset) ||
					 am.GetAccessMode(AccessModeFlags.Write))
			{
				// All writing modes test the value saved in RegData first, and a zero value jumps
				// to SR_END. Set therefore writes 1 and Reset writes 0 only for a nonzero value,
				// while Write writes 1 on the nonzero path and 0 at SR_END, both paths meeting at
				// WRITE_END.
				string stEndLabel = Adapter.MakeUniqueLabel("SR_END");
				_cpu.CodeMove(RegData, Accu);
				_cpu.CodeTestAcc();
				_cpu.CodeJump(TICondition.EQ, stEndLabel);
				if (am.GetAccessMode(AccessModeFlags.Set))
				{
					_cpu.CodeWriteBit(RegTemp, nBitNr, true);
					_cpu.DefineLabel(stEndLabel);
				}
				else if (am.GetAccessMode(AccessModeFlags.Reset))
				{
					_cpu.CodeWriteBit(RegTemp, nBitNr, false);
					_cpu.DefineLabel(stEndLabel);
				}
				else if (am.GetAccessMode(AccessModeFlags.Write))
				{
					_cpu.CodeWriteBit(RegTemp, nBitNr, true);
					string stWriteEndLabel = Adapter.MakeUniqueLabel("WRITE_END");
					_cpu.CodeJump(stWriteEndLabel);
					_cpu.DefineLabel(stEndLabel);
					_cpu.CodeWriteBit(RegTemp, nBitNr, false);
					_cpu.DefineLabel(stWriteEndLabel);
				}
				else
				{
					Assert(false, "Invalid bit access mode");
				}
				RegTemp.Free();
			}
			else
			{
				Assert(false, "Unknown bit access");
			}
		}

		public int StackDisplacement { get { return -12; } }
		public int ParameterDisplacement { get { return 0; } }
		
		/// <summary>
		/// Answers false when the adapter does not offer ICodeAdapter4, so non-scalar return values
		/// are then always copied through the scratch area.
		/// </summary>
		bool IsLikeScalar(ICompiledType type)
		{
			if (((Adapter as ICodeAdapter4) == null))
			{
				return false;
			}
			else
			{
				return (Adapter as ICodeAdapter4).IsLikeScalar(type);
			}
		}

		/// <summary>
		/// When the instance is written, the address in Accu is moved into RegTemp2 and recorded as
		/// the expression's value location; GenerateCall2 reads that register after generating the
		/// instance assignment and frees it after the call. A read moves the recorded register back
		/// into Accu.
		/// </summary>
		public void GenerateCallInstanceAccess(ICallInstanceExpression callinstexp)
		{
			//Register that contains the address of the instance variable.
			//Save it in a special Register
			if (callinstexp.WriteAccess)
			{
				_cpu.RegTemp2.Use();
				_cpu.CodeMove(_cpu.Accu, _cpu.RegTemp2);
				callinstexp.IntermediateValueLocation.ValueLocation = _cpu.RegTemp2;
			}
			//We can move it into Accu
			else
			{
				Register regInstancePointer = (Register)callinstexp.IntermediateValueLocation.ValueLocation;
				_cpu.CodeMove(regInstancePointer, _cpu.Accu);
			}
		}

		/// <summary>
		/// Calls with an instance assignment generate the assignment first, so the instance address
		/// sits in its register, then follow the same stack sequence as function calls in
		/// GenerateCall. Plain Call kinds, and calls without an assignment, are forwarded to
		/// GenerateCall unchanged.
		/// </summary>
		public void GenerateCall2(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget, IAssignmentExpression expInstanceAssignment)
		{
			//There is no instance assignment needed
			if (expInstanceAssignment == null || calltype == KindOfCall.Call)
			{
				GenerateCall(call, signToCall, calltype, expCallTarget);
			}

			//Generate an instance assignment for method calls
			else
			{
				if (_bKeepCodeList)
				{
					AppendComment(call.ToString());
				}

				//Condition
				string stLabel = null;
				// A conditional call is skipped by jumping to a unique label when the condition is
				// false; that label is defined after all code of the call.
				if (call.Condition != null)
				{
					stLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.RET));
					GenerateConditionalJump(call.Condition, stLabel, true);
				}

				bool bSignedCmp = signToCall.GetFlag(SignatureFlag.CmpSigned);

				//Instance assignment, the return value is the instance's address
				PushAttributes();
				Adapter.Generate(expInstanceAssignment);
				Register regInstancePointer = (Register)(expInstanceAssignment.LValue as ICallInstanceExpression).IntermediateValueLocation.ValueLocation;
				PopAttributes();

				switch (calltype)
				{
						//CALL
						case(KindOfCall.CallFunction): case(KindOfCall.CallNoEnable): case(KindOfCall.Invoke):
						
						List<FPURegister> lstFPURegisters = null;
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
						{
							lstFPURegisters = _cpu.PrepareCall(bSignedCmp);
						}

						//Allocate output parameters on the stack
						_cpu.CodeAllocateStack(signToCall.Size);
						//Process Input arguments
						for (int i=0; i<call.InputAssigns.Length; i++)
						{
							// Each input assignment gets a TopLevel frame, so a non-scalar
							// assignment inside skips saving Accu, and any FPU register it leaves
							// is freed before the next parameter.
							PushAttributes(true);					// Call input assignment parameter
							Adapter.Generate(call.InputAssigns[i]);		// generate call input assignment
							FreeLeftOverRegister();
							PopAttributes();
						}
						
						//Generate the call target
						if (_bKeepCodeList)
						{
							AppendComment(expCallTarget.ToString());
						}
						PushAttributes();					// Call target
						Adapter.Generate(expCallTarget);			// generate call target
						PopAttributes();

						//the address of the POU to call is the value of expCallTarget
						_cpu.CodeCall(Accu, bSignedCmp, signToCall.Size);		// generate call
						_cpu.DefineBreakpoint(call);

						// sp optimizer may have cleared the stack (compiler version >= 3.5.10)
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0)
						 && signToCall.Outputs.Length == 0)
						 {
							_cpu.CodeClearStack(signToCall.Size, false);
							// cleanup FPU (we have no output parameters, so all is fine here)
							_cpu.FinishCall(bSignedCmp, lstFPURegisters);
						}

						//Copy output variables to their locations (not assigns).
						for (int i=0; i<call.OutputAssigns.Length; i++)
						{
							PushAttributes(true);						// Call output assignment parameter
							Adapter.Generate(call.OutputAssigns[i]);	// generate call output assignment
							FreeLeftOverRegister();
							PopAttributes();
						}

						// load return value
						if (signToCall.Outputs.Length >= 1)
						{
							IVariable var = signToCall.Outputs[0];
							TypeClass tcVar = var.CompiledType.Class;
							if (bVersionGreaterEqualV35340 && tcVar != TypeClass.REFERENCE)
							{
								tcVar = var.CompiledType.DeRefType.Class;
							}
							TypeClass tc = var.CompiledType.DeRefType.Class;
							if (Adapter.IsScalar(tcVar) == false && IsLikeScalar(var.CompiledType))
							{
								tcVar = TypeClass.DWORD;
								tc = TypeClass.DWORD;
							}

							int nOffsetOutput = var.DataLocation.Offset;
							Assert((nOffsetOutput % 2) == 0, "Invalid odd offset");
							nOffsetOutput = nOffsetOutput >> 1;

							// Non-scalar results are copied from the callee's stack slot into this
							// POU's scratch area at _nScratchOffset plus the call's ScratchOffset,
							// e.g. 20 + 4 = byte 24, word 12. Accu holds the scratch address when
							// CodeMemcopy starts and is pushed and popped around it, so afterwards
							// the expression's value is that address.
							if (Adapter.IsScalar(tcVar) == false)
							{
								ushort usModifier = 0;
								Register regDest = _cpu.GetStackPointer(TypeClass.DINT, nOffsetOutput, out usModifier);
								_cpu.CodeLoadAddress(regDest, usModifier);
								RegData.Use();
								_cpu.CodeMove(Accu, RegData);		// transfer from address

								usModifier = 0;
								int nOffsetScratch = _nScratchOffset + ((IExpression)call).ScratchOffset;
								Assert((nOffsetScratch % 2) == 0, "Invalid odd offset");
								nOffsetScratch = nOffsetScratch >> 1;
								Register regSource = _cpu.GetFramePointer(TypeClass.DINT, nOffsetScratch, out usModifier);
								_cpu.CodeLoadAddress(regSource, usModifier);
								RegTemp.Use();
								_cpu.CodeMove(Accu, RegTemp);			// transfer to address

								uint nSize = (uint)var.CompiledType.DeRefType.DeRefType.Size(Scope);
								_cpu.CodePush(Accu);
								_cpu.CodeMemcopy(RegData, RegTemp, nSize, tcVar);
								_cpu.CodePop(Accu);
								RegTemp.Free();
								RegData.Free();
							}
							else
							{
								ushort usModifier = 0;
								Register regSource = _cpu.GetStackPointer(tcVar, nOffsetOutput, out usModifier);
								// REFERENCE results are loaded as a DWORD address; 64-bit results
								// need offset 0 and fill AccuP from the slot and Accu from two
								// words above; FPU types get a fresh FPU register left in the
								// current frame for the parent.
								if (tcVar == TypeClass.REFERENCE)
								{
									_cpu.CodeLoadAcc(TypeClass.DWORD, regSource, usModifier);
								}
								else if (Use2Reg(tcVar))
								{
									Assert(usModifier == 0, "Invalid offset for 64 bit data types");
									_cpu.CodeLoadAux(regSource, usModifier, AccuP);
									_cpu.CodeLoadAcc(TypeClass.DWORD, regSource, (ushort)(usModifier + 2));
								}
								else if (UseFPU(tcVar))
								{
									FPURegister fpuSrc = _cpu.AllocateFPURegister();
									_cpu.CodeLoadFPU(tcVar, regSource, usModifier, fpuSrc);
									TopOfStack.FPURegister = fpuSrc;
								}
								else
								{
									_cpu.CodeLoadAcc(tc, regSource, usModifier);
								}
							}
						}

						// deallocate stack only when we used the normal way
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
						{
							// sp optimizer may have cleared the stack (compiler version >= 3.5.10)
							if (signToCall.Outputs.Length >= 1)
							{
								_cpu.CodeClearStack(signToCall.Size, false);
								// cleanup FPU
								_cpu.FinishCall(bSignedCmp, lstFPURegisters);
							}
						}
						else
						{
							_cpu.CodeClearStack(signToCall.Size, false);
							if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
							{
									_cpu.FinishCall(bSignedCmp, lstFPURegisters);
							}
						}
					break;
				}

				//Free allocated resources
				regInstancePointer.Free();

				//Definition of the marker for the jump
				if (stLabel != null)
				{
					_cpu.DefineLabel(stLabel);
				}
			}
		}

		public void GenerateCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget)
		{
			if (_bKeepCodeList)
			{
				AppendComment(call.ToString());
			}
			string stLabel = null;
			if (call.Condition != null)
			{
				stLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.RET));
				GenerateConditionalJump(call.Condition, stLabel, true);
			}

			// The signature's CmpSigned flag is passed unchanged to PrepareCall, CodeCall and
			// FinishCall.
			bool bSignedCmp = signToCall.GetFlag(SignatureFlag.CmpSigned);

			switch (calltype)
			{
				// KindOfCall.Call reserves no stack and passes size 0 to CodeCall; outputs come
				// back only through the output assignments and no return value is loaded.
				case(KindOfCall.Call):
				{
					List<FPURegister> lstFPURegisters = null;
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
					{
						lstFPURegisters = _cpu.PrepareCall(bSignedCmp);
					}

					//Process Input arguments
					for (int i=0; i<call.InputAssigns.Length; i++)
					{
						PushAttributes(true);					// Call input assignment parameter
						Adapter.Generate(call.InputAssigns[i]);		// generate call input assignment
						FreeLeftOverRegister();
						PopAttributes();
					}
		
					//Generate the call target
					if (_bKeepCodeList)
					{
						AppendComment(expCallTarget.ToString());
					}
					PushAttributes();					// Call target
					Adapter.Generate(expCallTarget);			// generate call target
					PopAttributes();
					//the address of the POU to call is the value of expCallTarget
					_cpu.CodeCall(Accu, bSignedCmp, 0);		//generate call
					_cpu.DefineBreakpoint(call);

					//Move the output parameters to their destination.
					for (int i=0; i<call.OutputAssigns.Length; i++)
					{
						PushAttributes(true);					// Call output assignment parameter
						Adapter.Generate(call.OutputAssigns[i]);		// generate call output assignment
						FreeLeftOverRegister();
						PopAttributes();
					}

					// cleanup FPU
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
					{
						_cpu.FinishCall(bSignedCmp, lstFPURegisters);
					}
					break;
				}
				//Functions need to copy data from one stack to another. Therefore, 
				//we put the inputs on the stack and call the call target.
				//After that we copy the output variables back to their locations.
				case(KindOfCall.CallFunction): case(KindOfCall.CallNoEnable): case(KindOfCall.Invoke):
				{
					List<FPURegister> lstFPURegisters = null;
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
					{
						lstFPURegisters = _cpu.PrepareCall(bSignedCmp);
					}

					//Allocate output parameters on the stack
					_cpu.CodeAllocateStack(signToCall.Size);
					//Process Input arguments
					for (int i=0; i<call.InputAssigns.Length; i++)
					{
						PushAttributes(true);					// Call input assignment parameter
						Adapter.Generate(call.InputAssigns[i]);		// generate call input assignment
						FreeLeftOverRegister();
						PopAttributes();
					}
		
					//Generate the call target
					if (_bKeepCodeList)
					{
						AppendComment(expCallTarget.ToString());
					}
					PushAttributes();					// Call target
					Adapter.Generate(expCallTarget);			// generate call target
					PopAttributes();
					//the address of the POU to call is the value of expCallTarget
					_cpu.CodeCall(Accu, bSignedCmp, signToCall.Size);		//generate call
					_cpu.DefineBreakpoint(call);

					//Copy output variables to their locations (not assigns).
					for (int i=0; i<call.OutputAssigns.Length; i++)
					{
						PushAttributes(true);						// Call output assignment parameter
						Adapter.Generate(call.OutputAssigns[i]);	// generate call output assignment
						FreeLeftOverRegister();
						PopAttributes();
					}

					// load return value
					if (signToCall.Outputs.Length >= 1)
					{
						IVariable var = signToCall.Outputs[0];
						TypeClass tcVar = var.CompiledType.Class;
						if (bVersionGreaterEqualV35340 && tcVar != TypeClass.REFERENCE)
						{
							tcVar = var.CompiledType.DeRefType.Class;
						}
						TypeClass tc = var.CompiledType.DeRefType.Class;
						if (Adapter.IsScalar(tcVar) == false && IsLikeScalar(var.CompiledType))
						{
							tcVar = TypeClass.DWORD;
							tc = TypeClass.DWORD;
						}

						int nOffsetOutput = var.DataLocation.Offset;
						Assert((nOffsetOutput % 2) == 0, "Invalid odd offset");
						nOffsetOutput = nOffsetOutput >> 1;

						if (Adapter.IsScalar(tcVar) == false)
						{
							ushort usModifier = 0;
							Register regDest = _cpu.GetStackPointer(TypeClass.DINT, nOffsetOutput, out usModifier);
							_cpu.CodeLoadAddress(regDest, usModifier);
							RegData.Use();
							_cpu.CodeMove(Accu, RegData);		// transfer from address

							usModifier = 0;
							int nOffsetScratch = _nScratchOffset + ((IExpression)call).ScratchOffset;
							Assert((nOffsetScratch % 2) == 0, "Invalid odd offset");
							nOffsetScratch = nOffsetScratch >> 1;
							Register regSource = _cpu.GetFramePointer(TypeClass.DINT, nOffsetScratch, out usModifier);
							_cpu.CodeLoadAddress(regSource, usModifier);
							RegTemp.Use();
							_cpu.CodeMove(Accu, RegTemp);			// transfer to address

							uint nSize = (uint)var.CompiledType.DeRefType.DeRefType.Size(Scope);
							_cpu.CodePush(Accu);
							_cpu.CodeMemcopy(RegData, RegTemp, nSize, tcVar);
							_cpu.CodePop(Accu);
							RegTemp.Free();
							RegData.Free();
						}
						else
						{
							ushort usModifier = 0;
							Register regSource = _cpu.GetStackPointer(tcVar, nOffsetOutput, out usModifier);
							if (tcVar == TypeClass.REFERENCE)
							{
								_cpu.CodeLoadAcc(TypeClass.DWORD, regSource, usModifier);
							}
							else if (Use2Reg(tcVar))
							{
								Assert(usModifier == 0, "Invalid offset for 64 bit data types");
								_cpu.CodeLoadAux(regSource, usModifier, AccuP);
								_cpu.CodeLoadAcc(TypeClass.DWORD, regSource, (ushort)(usModifier + 2));
							}
							else if (UseFPU(tcVar))
							{
								FPURegister fpuSrc = _cpu.AllocateFPURegister();
								_cpu.CodeLoadFPU(tcVar, regSource, usModifier, fpuSrc);
								TopOfStack.FPURegister = fpuSrc;
							}
							else
							{
								_cpu.CodeLoadAcc(tc, regSource, usModifier);
							}
						}
					}

					_cpu.CodeClearStack(signToCall.Size, false);
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
					{
						// cleanup FPU
						_cpu.FinishCall(bSignedCmp, lstFPURegisters);
					}
					break;
				}
			}

			//Definition of the marker for the jump
			if (stLabel != null)
			{
				_cpu.DefineLabel(stLabel);
			}
		}

		public bool Generate(IEmptyStatement empty)
		{
			return false;
		}

		public void Generate(ISequenceStatement seq)
		{
			// Each statement gets its own frame and breakpoint position; CheckRegister runs before
			// and after it, and a leftover FPU register is freed so no statement hands register
			// state on to the next.
			foreach (IStatement stat in seq.Statements)
			{
				_cpu.CheckRegister();
				PushAttributes();							// sequence member
				_cpu.DefineBreakpoint(stat);
				Adapter.Generate(stat);								// generate sequence part
				FreeLeftOverRegister();
				PopAttributes();
				_cpu.CheckRegister();
			}
		}

		/// <summary>
		/// Layout: WHILE label, conditional jump to END_WHILE when the condition is false, body,
		/// jump back to the WHILE label. CONTINUE targets the WHILE label, so the condition is
		/// evaluated again.
		/// </summary>
		public bool Generate(IWhileStatement whilst)
		{
			if (_bKeepCodeList)
			{
				string stWHILE = Adapter.GetOperatorText(Operator.WHILE);
				string str = string.Format("{0} ({1}) DO", stWHILE, whilst.Condition.ToString());
				AppendComment(str);
			}

			string stContinueLabel = _cpu.DefineLabel(Adapter.MakeUniqueLabel("WHILE"));
			string stExitLabel = Adapter.MakeUniqueLabel("END_WHILE");
			GenerateConditionalJump(whilst.Condition, stExitLabel, true);

			string stOldExitLabel = _stExitLabel; _stExitLabel = stExitLabel;
			string stOldContinueLabel = _stContinueLabel; _stContinueLabel = stContinueLabel;
			PushAttributes();										// WHILE Statement
			Adapter.Generate(whilst.Controlled);						// generate WHILE (body)
			PopAttributes();
			_stExitLabel = stOldExitLabel;
			_stContinueLabel = stOldContinueLabel;
			_cpu.CodeJump(stContinueLabel);
			_cpu.DefineLabel(stExitLabel);

			if (_bKeepCodeList)
			{
				string str = Adapter.GetOperatorText(Operator.EndWHILE);
				AppendComment(str);
			}
			return true;			// generate WHILE Statement
		}

		/// <summary>
		/// Layout: REPEAT label, body, REPEAT__COND label, a jump back to REPEAT while the
		/// condition is false, then the exit label. CONTINUE goes to the condition label and EXIT
		/// past it; the body always runs at least once.
		/// </summary>
		public bool Generate(IRepeatStatement repeat)
		{
			if (_bKeepCodeList)
			{
				string stREPEAT = Adapter.GetOperatorText(Operator.Repeat);
				AppendComment(stREPEAT);
			}

			string stRepeatLabel = _cpu.DefineLabel(Adapter.MakeUniqueLabel("REPEAT"));
			string stRepeatCondLabel = Adapter.MakeUniqueLabel("REPEAT__COND");
			string stUntil = Adapter.GetOperatorText(Operator.Until);
			string stExitLabel = Adapter.MakeUniqueLabel(stUntil);

			string stOldExitLabel = _stExitLabel; _stExitLabel = stExitLabel;
			string stOldContinueLabel = _stContinueLabel; _stContinueLabel = stRepeatCondLabel;
			PushAttributes();										// REPEAT Statement
			Adapter.Generate(repeat.Controlled);							// generate REPEAT (body)
			PopAttributes();
			_stExitLabel = stOldExitLabel;
			_stContinueLabel = stOldContinueLabel;

			if (_bKeepCodeList)
			{
				string str = string.Format("{0} ({1})", Adapter.GetOperatorText(Operator.UntilExpr), repeat.Condition.ToString());
				AppendComment(str);
			}

			_cpu.DefineBreakpoint(repeat.Condition);
			_cpu.DefineLabel(stRepeatCondLabel);
			GenerateConditionalJump(repeat.Condition, stRepeatLabel, true);
			if (_bKeepCodeList)
			{
				AppendComment(stUntil);
			}
			_cpu.DefineLabel(stExitLabel);

			return true;			// generate REPEAT Statement
		}

		/// <summary>
		/// Layout: init, FOR label with the condition jumping to the END_FOR label when false,
		/// body, FOR__COUNT label, counter update, jump back to the FOR label. CONTINUE lands at
		/// FOR__COUNT so the counter still advances.
		/// </summary>
		public bool Generate(IForStatement forloop)
		{
			string stFOR = Adapter.GetOperatorText(Operator.FOR);
			string stEndFOR = Adapter.GetOperatorText(Operator.EndFOR);

			if (_bKeepCodeList)
			{
				string str = string.Format("{0} {1} TO {2}{3} DO", stFOR, forloop.CounterStart.ToString(), forloop.UpperBound.ToString(), forloop.By != null ? " BY " + forloop.By.ToString() : "");
				AppendComment(str);
			}

			// The init assignment runs once before the FOR label, in its own frame, and any FPU
			// register it leaves is freed.
			PushAttributes();													// FOR init Statement						
			Adapter.Generate(forloop.CounterStart);									// generate FOR init
			FreeLeftOverRegister();
			PopAttributes();

			string stExitLabel = Adapter.MakeUniqueLabel(stEndFOR);
			string stContinueLabel = Adapter.MakeUniqueLabel(stFOR + "__COUNT");
			string stCondLabel = _cpu.DefineLabel(Adapter.MakeUniqueLabel(stFOR));
			_cpu.DefineBreakpoint(forloop.Condition);
			GenerateConditionalJump(forloop.Condition, stExitLabel, true);

			string stOldExitLabel = _stExitLabel; _stExitLabel = stExitLabel;
			string stOldContinueLabel = _stContinueLabel; _stContinueLabel = stContinueLabel;
			PushAttributes();										// FOR Statement
			Adapter.Generate(forloop.Controlled);						// generate FOR (body)
			PopAttributes();
			_stExitLabel = stOldExitLabel;
			_stContinueLabel = stOldContinueLabel;

			_cpu.DefineLabel(stContinueLabel);
			if (forloop.By != null)
			{
				_cpu.DefineBreakpoint(forloop.By);
			}
			// The counter update is generated as an ordinary expression after the FOR__COUNT
			// label, so EXIT skips it and CONTINUE does not.
			PushAttributes();													// FOR counter Statement
			Adapter.Generate(forloop.Counter);										// generate FOR counter
			FreeLeftOverRegister();
			PopAttributes();
			_cpu.CodeJump(stCondLabel);
			_cpu.DefineLabel(stExitLabel);
			
			if (_bKeepCodeList)
			{
				AppendComment(stEndFOR);
			}
			return true;			// generate FOR Statement
		}

		public bool Generate(IExitStatement exit)
		{
			AppendComment("EXIT");
			// The jump goes to the innermost loop's exit label set by the loop generators; outside
			// a loop the field is null and Assert reports it.
			Assert(_stExitLabel != null, "Exit label not defined!");
			_cpu.CodeJump(_stExitLabel);
			return true;
		}

		public bool Generate(IContinueStatement cont)
		{
			AppendComment("CONTINUE");
			Assert(_stContinueLabel != null, "Continue label not defined!");
			_cpu.CodeJump(_stContinueLabel);
			return true;
		}

		public bool Generate(IAssignmentExpression assign)
		{
			if (_bKeepCodeList)
			{
				string str = assign.ToString();
				AppendComment(str);
			}

			TypeClass tc = assign.LValue.Type.Class;
			// Non-scalar assignment copies memory: the right side's address goes to RegTemp, the
			// left side's to RegData, and only the smaller of the two sizes is copied, so a
			// 10-byte source into an 8-byte destination copies 8 bytes.
			if (Adapter.IsScalar(tc) == false)
			{
				// source
				PushAttributes();													// Right side of assignment
				Adapter.Generate(assign.RValue);										// generate right side
				PopAttributes();
				RegTemp.Use();
				_cpu.CodeMove(Accu, RegTemp);

				// dest var
				PushAttributes();													// Left side of assignment
				Adapter.Generate(assign.LValue);										// generate left side
				PopAttributes();
				RegData.Use();
				_cpu.CodeMove(Accu, RegData);

				// get smaller type size
				uint nSrcSize = (uint)assign.RValue.Type.DeRefType.Size(Scope);
				uint nDestSize = (uint)assign.LValue.Type.DeRefType.Size(Scope);
				if (nSrcSize <= nDestSize) nDestSize = nSrcSize;

				//Copy data
				//RegTemp = Source, RegData = Destination
				bool bPushed = TopOfStack.TopLevel;
				if (!bPushed) _cpu.CodePush(Accu);				// push Destination&
				_cpu.CodeMemcopy(RegTemp, RegData, nDestSize, tc);
				if (!bPushed) _cpu.CodePop(Accu);
				RegData.Free();
				RegTemp.Free();
			}
			else
			{
				// Scalars: the right side's FPU register, if any, is handed to the left side's
				// frame so the store writes it, then re-attached to the caller's frame so the
				// parent or FreeLeftOverRegister releases it. Non-FPU values travel in Accu.
				PushAttributes();													// Right side of assignment
				Adapter.Generate(assign.RValue);										// generate right side
				FPURegister fpu = TopOfStack.FPURegister;
				PopAttributes();
				PushAttributes(fpu);												// Left side of assignment
				Adapter.Generate(assign.LValue);										// generate left side
				PopAttributes();
				if (fpu != null) TopOfStack.FPURegister = fpu;
			}
			return true;
		}

		public int GetStatusCode() { return 99; }

		public bool Generate(IJumpStatement gotost)
		{
			if (_bKeepCodeList)
			{
				AppendComment(gotost.ToString());
			}
			// A GOTO without condition jumps directly; with a condition it jumps when the
			// condition is true, the opposite of the loops, which jump when it is false.
			if (gotost.Condition == null)
			{
				_cpu.CodeJump(gotost.Label);
			}
			else
			{
				GenerateConditionalJump(gotost.Condition, gotost.Label, false);
			}
			return true;
		}

		public bool Generate(ILabelStatement label)
		{
			_cpu.DefineLabel(label.Text);
			return true;
		}

		public bool Generate(ICommentStatement comment)
		{
			// Statement comments are wrapped in (* *) and appear only in kept code lists.
			AppendComment("(*" + comment.Text + "*)");
			return true;
		}

		public bool Generate(IPragmaStatement pragma)
		{
			return true;
		}

		public bool Generate(IExpressionStatement expstat)
		{
			_cpu.CheckRegister();
			int stackUsage = _cpu.GetStackUsage();
			// The expression runs in a TopLevel frame; the CPU stack usage before and after must
			// match, so every push inside the expression needs its pop.
			PushAttributes(true);
			Adapter.Generate(expstat.Expr);
			FreeLeftOverRegister();
			PopAttributes();

			Assert(stackUsage == _cpu.GetStackUsage(), "Stack corrupted");
			_cpu.CheckRegister();
			return true;
		}

		/// <summary>
		/// Special operators are handled first; for the rest, REAL goes to the FPU path when an FPU
		/// is configured, 64-bit integers to GenerateOperatorLInteger, a suitable constant operand
		/// to GenerateOperatorConst, and everything else to the two-register scheme with Accu and
		/// RegData. Operators needing an external function must not reach this method.
		/// </summary>
		public bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type)
		{
			string stName = "";
			TypeClass tc = TypeClass.Unknown;
			Assert(!NeedsExternalFunctionCall(op, op.Type, ref stName, ref tc), "Operator needs external function call");
			TypeClass tcStage2 = op.Operands[0].Type.Class;
			if (bVersionGreaterEqualV35000)
			{
				tcStage2 = op.Operands[0].Type.DeRefType.Class;
			}

			switch (op.Code)
			{
				case(Operator.TEST_AND_SET):
				{
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					PopAttributes();
					_cpu.CodeTestAndSet();
					break;
				}

				case(Operator.Address): case(Operator.BreakPoint):
				{
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					PopAttributes();
					break;
				}

				// The selector stays in Accu across all tests: for each operand but the last, Accu
				// is compared with i-1 and a mismatch jumps to the next test. The last operand is
				// taken without a test, so MUX(K, a, b, c) yields a for 0, b for 1 and c for any
				// other K. FPU results are moved into one shared register.
				case(Operator.MUX):
				{
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					PopAttributes();
					string stEnd = Adapter.MakeUniqueLabel(Operator.MUX.ToString()+"_END");
					string stNext = Operator.MUX.ToString()+"_NEXT";
					string stLabel = "";
					
					// register for intermediate value
					FPURegister regFPU = null;
					if (UseFPU((type as IType).Class))
					{
						regFPU = _cpu.AllocateFPURegister();
					}
					
					for (int i=1, nOps=op.Operands.Length;i<nOps;++i)
					{
						if (i>1)
						{
							_cpu.DefineLabel(stLabel);
						}
						if (i<nOps-1)
						{
							stLabel = Adapter.MakeUniqueLabel(stNext+i.ToString());

							// check case present
							TypeClass tcRight = tcStage2;
							RegData.Use();
							_cpu.CodeLoadConstant(RegData, (uint)(i-1));
							_cpu.CodeCompareAcc(RegData);
							RegData.Free();
							
							// jump to next
							_cpu.CodeJump(_cpu.TranslateCondition(Operator.NE, IsSigned(tcRight)), stLabel);
						}
						
						// go on here
						PushAttributes();
						Adapter.Generate(op.Operands[i]);
						FPURegister regCmp = TopOfStack.FPURegister;
						PopAttributes();
						
						if (UseFPU((type as IType).Class))
						{
							_cpu.CodeMove(regCmp, regFPU);
							_cpu.FreeFPURegister(regCmp);
						}

						// end
						if (i<nOps-1)
						{
							_cpu.CodeJump(stEnd);
						}
					}
					_cpu.DefineLabel(stEnd);
					TopOfStack.FPURegister = regFPU;
					break;
				}
				// A nonzero selector jumps to SEL_NEXT, which produces the third operand;
				// otherwise the second operand is produced and jumps to SEL_END. For FPU results
				// the true-branch register is moved into the false-branch register so both paths
				// end in the same register.
				case(Operator.SEL):
				{
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					PopAttributes();
					string stEnd = Adapter.MakeUniqueLabel(Operator.SEL.ToString()+"_END");
					string stSel = Adapter.MakeUniqueLabel(Operator.SEL.ToString()+"_NEXT");
					_cpu.CodeJump(stSel, false);
					PushAttributes();
					Adapter.Generate(op.Operands[1]);
					FPURegister regFalse = TopOfStack.FPURegister;
					PopAttributes();
					_cpu.CodeJump(stEnd);
					_cpu.DefineLabel(stSel);
					PushAttributes();
					Adapter.Generate(op.Operands[2]);
					FPURegister regTrue = TopOfStack.FPURegister;
					PopAttributes();
					if (regFalse != null)
					{
						Assert(regTrue != null, "Invalid SEL");
						_cpu.CodeMove(regTrue, regFalse);
						_cpu.FreeFPURegister(regTrue);
						TopOfStack.FPURegister = regFalse;
					}
					_cpu.DefineLabel(stEnd);
					break;
				}
				case (Operator.UnaryMinus):
				{
					// Operand 0 leaves an address, kept in RegData. The words at offsets 1 and 3
					// are combined into one 32-bit value with word 3 shifted into the high half,
					// operand 1 is added, and the sum is split back: low half to word 1, high half
					// to word 3. Address and combined value wait on the stack while operand 1 is
					// generated.
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					PopAttributes();
					RegData.Use();
					_cpu.CodeMove(Accu, RegData);
					_cpu.CodeLoadAcc(TypeClass.WORD, RegData, (byte)sizeof(byte));
					_cpu.CodePushAL();
					_cpu.CodeLoadAcc(TypeClass.WORD, RegData, (byte)(3 * sizeof(byte)));
					_cpu.CodeOperatorConstAcc(Operator.SHL, TypeClass.DWORD, 16);
					_cpu.CodePopAL();
					_cpu.CodePush(RegData);
					_cpu.CodePush(Accu);
					PushAttributes();
					Adapter.Generate(op.Operands[1]);
					PopAttributes();
					_cpu.CodePop(RegData);
					_cpu.CodeOperatorAcc(Operator.ADD, TypeClass.DINT, RegData);
					_cpu.CodePop(RegData);
					_cpu.CodeStoreAcc(TypeClass.WORD, RegData, (byte)sizeof(byte));
					_cpu.CodeOperatorConstAcc(Operator.SHR, TypeClass.DINT, 16);
					_cpu.CodeStoreAcc(TypeClass.WORD, RegData, (byte)(3 * sizeof(byte)));
					RegData.Free();

					break;
				}

				case (Operator.AND_THEN): case (Operator.OR_ELSE):
				{
					GenerateShortCircuit(op, type);
					break;
				}

				default:
				{
					TypeClass tc2 = type.Class;
					// With an FPU, any operator whose result or first operand is REAL goes to
					// GenerateOperatorFPU; without one, REAL and LREAL operands must not arrive in
					// the integer code below.
					if (_bFPU)
					{
						if (tc2 == TypeClass.REAL || tcStage2 == TypeClass.REAL)
						{
							GenerateOperatorFPU(op, anNestingDepths, type);
							return true;
						}
					}
					Assert(IsReal(tc2) == false && IsReal(tcStage2) == false, "Invalid REAL/LREAL operation");

					// generate code
					Assert(op.Operands.Length >= 1 && op.Operands.Length <= 3, "Invalid operator");
						
					if (IsLInteger(tcStage2))
					{
						GenerateOperatorLInteger(op, anNestingDepths, type);
					}
					else if (GenerateOperatorConst(op, type))
					{
					}
					else
					{
						IExpression exprLeft = op.Operands[0];
						IExpression exprRight = null;
						if (op.Operands.Length > 1)
						{
							exprRight = op.Operands[1];
						}

						switch (op.Code)
						{
							case(Operator.MIN): case(Operator.MAX): case(Operator.ADD): case(Operator.MUL):
							case(Operator.AND): case(Operator.PAND): case(Operator.OR): case(Operator.POR):
							case(Operator.XOR): case(Operator.PXOR): case(Operator.Plus): case(Operator.Times):
							{
								// For commutative operators the operand with the greater nesting
								// depth is generated first into RegData and the other directly
								// into Accu; swapping them does not change the result.
								if (anNestingDepths[0] < anNestingDepths[1])
								{
									exprLeft = op.Operands[1];
									exprRight = op.Operands[0];
								}
								PushAttributes();
								Adapter.Generate(exprLeft);
								PopAttributes();
								RegData.Use();
								_cpu.CodeMove(Accu, RegData);
								PushAttributes();
								Adapter.Generate(exprRight);
								PopAttributes();
								_cpu.CodeOperatorAcc(op.Code, tc2, RegData);
								RegData.Free();

								break;
							}
							case(Operator.ROL): case(Operator.ROR): case(Operator.SHL): case(Operator.SHR):
							case(Operator.SUB): case(Operator.Minus):
							{
								// For these operators Accu always ends with operand 0 and RegData
								// with operand 1. When operand 0 is deeper it is generated first
								// and kept on the stack, then popped back after operand 1 moved to
								// RegData; otherwise operand 1 is generated first into RegData.
								// SHR of an intermediate result is first widened with
								// CodeExtendAccu.
								bool bPushed = true;								// left operand is saved on stack
								if (anNestingDepths[0] <= anNestingDepths[1])
								{
									exprLeft = op.Operands[1];
									exprRight = op.Operands[0];
									bPushed = false;
								}

								PushAttributes();
								Adapter.Generate(exprLeft);
								PopAttributes();
								if (bPushed)
								{
									_cpu.CodePush(Accu);
								}
								else
								{
									RegData.Use();
									_cpu.CodeMove(Accu, RegData);
								}
								PushAttributes();
								Adapter.Generate(exprRight);
								PopAttributes();
								if (bPushed)
								{
									RegData.Use();
									_cpu.CodeMove(Accu, RegData);
									_cpu.CodePop(Accu);
								}
								if (op.Code == Operator.SHR && IsIntermediateResult(op.Operands[0]))
								{
									_cpu.CodeExtendAccu(tcStage2);
								}
								_cpu.CodeOperatorAcc(op.Code, tcStage2, RegData);
								RegData.Free();
								break;
							}
							case(Operator.NOT):
							{
								PushAttributes();
								Adapter.Generate(exprLeft);
								PopAttributes();
								_cpu.CodeOperatorAcc(op.Code, tc2, null);
								// After the complement, BOOL and BIT keep only bit 0, so NOT of 1
								// gives 0 rather than an all-ones word; other types are
								// zero-extended to their width.
								if ((tc2 == TypeClass.BOOL) || (tc2 == TypeClass.BIT))
								{
									_cpu.CodeOperatorConstAcc(Operator.AND, tc2, 1);
								}
								else
								{
									_cpu.CodeZeroExtend(tc2);
								}
								break;
							}
							case(Operator.EQ): case(Operator.NE): case(Operator.GE):
							case(Operator.GT): case(Operator.LE): case(Operator.LT):
							case(Operator.Less): case(Operator.Greater): case(Operator.LessEqual):
							case(Operator.GreaterEqual): case(Operator.Equal): case(Operator.NotEqual):
							{
								bool bOptimizeJump = TopOfStack.OptimizeJump;

								// Without a swap, operand 0 ends in RegData and operand 1 in Accu,
								// the reverse of the source, so ChangeOperand mirrors the
								// operator: a < b becomes the test b > a. When operand 1 is deeper
								// the operands are swapped and the operator stays as written.
								bool bReversed = true;									// operands are reversed compared to code
								if (anNestingDepths[0] < anNestingDepths[1])
								{
									exprLeft = op.Operands[1];
									exprRight = op.Operands[0];
									bReversed = false;
								}

								PushAttributes();
								Adapter.Generate(exprLeft);
								PopAttributes();
								RegData.Use();
								_cpu.CodeMove(Accu, RegData);
								PushAttributes();
								Adapter.Generate(exprRight);
								PopAttributes();
								
								// check for optimized code
								Operator opOperation = op.Code;
								if (bReversed)
								{
									opOperation = ChangeOperand(op.Code);
								}
								
								// Inside a condition, non-string comparisons emit compare and
								// branch straight to the frame's label, negated when the frame
								// jumps on false, and clear the label so GenerateConditionalJump
								// emits no second jump. Otherwise a boolean result is computed
								// into Accu.
								if (bOptimizeJump && (IsString(tcStage2) == false))
								{
									_cpu.CodeCompareAcc(RegData);
									RegData.Free();

									if (TopOfStack.JumpIfFalse)
									{
										opOperation = Adapter.NegateCondition(opOperation);
									}

									Assert(TopOfStack.Label != null, "Label not known");
									_cpu.CodeJump(_cpu.TranslateCondition(opOperation, IsSigned(tcStage2)), TopOfStack.Label);
									TopOfStack.Label = null;
								}
								else
								{
									_cpu.CodeOperatorAcc(opOperation, tcStage2, RegData);
									RegData.Free();
								}
								break;
							}
							case(Operator.ABS):
							{
								PushAttributes();
								Adapter.Generate(exprLeft);
								PopAttributes();
								// ABS of an unsigned type leaves the loaded operand unchanged.
								if (Adapter.IsSigned(tcStage2))
								{
									_cpu.CodeOperatorAcc(op.Code, tcStage2, null);
								}
								break;
							}
							case(Operator.LIMIT):
							{
								// LIMIT(low, value, high): low goes to RegData, MAX with the value
								// gives the lower clamp, which is moved to RegData, then high is
								// generated into Accu and MIN gives the result. With 5, 12 and 10
								// this yields 12 after MAX, then 10.
								PushAttributes();
								Adapter.Generate(exprLeft);
								PopAttributes();
								RegData.Use();
								_cpu.CodeMove(Accu, RegData);
								PushAttributes();
								Adapter.Generate(exprRight);
								PopAttributes();
								_cpu.CodeOperatorAcc(Operator.MAX, tc2, RegData);					// X = MAX(low, value)
								_cpu.CodeMove(Accu, RegData);
								
								PushAttributes();
								Adapter.Generate(op.Operands[2]);
								PopAttributes();
								_cpu.CodeOperatorAcc(Operator.MIN, tc2, RegData);					// MIN(X, high)
								RegData.Free();
								break;
							}
							default:
							{
								Assert(false, "Unknown operator");
								return false;
							}
						}
					}
					break;
				}
			}

			return true;
		}

		/// <summary>
		/// Generate code for operator using FPU
		/// </summary>
		/// <param name="op"></param>
		/// <param name="anNestingDepths"></param>
		/// <param name="type"></param>
		private void GenerateOperatorFPU(IOperatorExpression op, int[] anNestingDepths, ICompiledType type)
		{
			TypeClass tcActive = op.Operands[0].Type.Class;
			if (bVersionGreaterEqualV35000)
			{
				tcActive = op.Operands[0].Type.DeRefType.Class;
			}
			// Only REAL is accepted as first operand type here; other real widths are reported
			// through Assert.
			Assert(tcActive == TypeClass.REAL, "Invalid FPU operation");

			IExpression exprLeft = op.Operands[0];
			IExpression exprRight = null;
			if (op.Operands.Length > 1)
			{
				exprRight = op.Operands[1];
			}

			switch (op.Code)
			{
				case(Operator.MIN):
				case(Operator.MAX):
				case(Operator.ADD): case(Operator.Plus):
				case(Operator.SUB): case(Operator.Minus):
				case(Operator.MUL): case(Operator.Times):
				{
					// bRightSubstraction decides which generated register is passed first to
					// CodeOperatorFPU: for ADD, MUL, MIN and MAX regLeft always ends with operand
					// 0, for SUB and Minus it always ends with operand 1, whichever is generated
					// first. The result stays in regLeft, left in the frame, and regRight is
					// freed.
					bool bRightSubstraction = false;
					if (op.Code == Operator.SUB || op.Code == Operator.Minus)
						bRightSubstraction = true;
					if (anNestingDepths[0] < anNestingDepths[1])
					{
						exprLeft = op.Operands[1];
						exprRight = op.Operands[0];
						// reverse
						bRightSubstraction = !bRightSubstraction;
					}
					
					FPURegister regLeft = null;
					FPURegister regRight = null;

					PushAttributes();
					Adapter.Generate(exprLeft);
					if (bRightSubstraction)
					{
						regRight = TopOfStack.FPURegister;
					}
					else
					{
						regLeft = TopOfStack.FPURegister;
					}
					PopAttributes();
					PushAttributes();
					Adapter.Generate(exprRight);
					if (bRightSubstraction)
					{
						regLeft = TopOfStack.FPURegister;
					}
					else
					{
						regRight = TopOfStack.FPURegister;
					}
					PopAttributes();

					_cpu.CodeOperatorFPU(op.Code, tcActive, regLeft, regRight, regLeft);
					_cpu.FreeFPURegister(regRight);
					TopOfStack.FPURegister = regLeft;
					break;
				}
				case(Operator.EQ): case(Operator.NE): case(Operator.GE):
				case(Operator.GT): case(Operator.LE): case(Operator.LT):
				case(Operator.Less): case(Operator.Greater): case(Operator.LessEqual):
				case(Operator.GreaterEqual): case(Operator.Equal): case(Operator.NotEqual):
				{
					bool bOptimizeJump = TopOfStack.OptimizeJump;

					// Same mirroring as the integer comparison: without a swap ChangeOperand
					// adjusts the operator for the reversed register order. Branches use signed
					// conditions, and both FPU registers are freed once the compare is emitted.
					bool bReversed = true;									// operands are reversed compared to code
					if (anNestingDepths[0] < anNestingDepths[1])
					{
						exprLeft = op.Operands[1];
						exprRight = op.Operands[0];
						bReversed = false;
					}

					PushAttributes();
					Adapter.Generate(exprLeft);
					FPURegister regLeft = TopOfStack.FPURegister;
					PopAttributes();
					PushAttributes();
					Adapter.Generate(exprRight);
					FPURegister regRight = TopOfStack.FPURegister;
					PopAttributes();
					
					// check for optimized code
					Operator opOperation = op.Code;
					if (bReversed)
					{
						opOperation = ChangeOperand(op.Code);
					}
					
					if (bOptimizeJump)
					{
						_cpu.CodeCompareFPU(regLeft, regRight);
						if (TopOfStack.JumpIfFalse)
						{
							opOperation = Adapter.NegateCondition(opOperation);
						}
						Assert(TopOfStack.Label != null, "Label not known");
						_cpu.CodeJump(_cpu.TranslateCondition(opOperation, true), TopOfStack.Label);
						TopOfStack.Label = null;
					}
					else
					{
						_cpu.CodeOperatorFPU(opOperation, (exprLeft.Type as IType).Class, regLeft, regRight, null);
					}
					_cpu.FreeFPURegister(regLeft);
					_cpu.FreeFPURegister(regRight);
					break;
				}
				case(Operator.LIMIT):
				{
					// LIMIT(low, value, high) = MIN(MAX(low, value), high)
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					// regResult collects the result in place; the value and high registers are
					// freed right after their use.
					FPURegister regResult = TopOfStack.FPURegister;
					PopAttributes();
					PushAttributes();
					Adapter.Generate(op.Operands[1]);
					FPURegister regValue = TopOfStack.FPURegister;
					PopAttributes();
					_cpu.CodeOperatorFPU(Operator.MAX, (type as IType).Class, regResult, regValue, regResult);
					_cpu.FreeFPURegister(regValue);
					PushAttributes();
					Adapter.Generate(op.Operands[2]);
					FPURegister regHigh = TopOfStack.FPURegister;
					PopAttributes();
					_cpu.CodeOperatorFPU(Operator.MIN, (type as IType).Class, regResult, regHigh, regResult);
					_cpu.FreeFPURegister(regHigh);
					TopOfStack.FPURegister = regResult;
					break;
				}
				default:
				{
					Assert(false, "Invalid FPU operator");
					break;
				}
			}
		}

		/// <summary>
		/// Generate code for 64 bit integer operator
		/// </summary>
		/// <param name="op"></param>
		/// <param name="anNestingDepths"></param>
		/// <param name="type"></param>
		private void GenerateOperatorLInteger(IOperatorExpression op, int[] anNestingDepths, ICompiledType type)
		{
			TypeClass tcActive = op.Operands[0].Type.Class;					// type of first operand
			if (bVersionGreaterEqualV35000)
			{
				tcActive = op.Operands[0].Type.DeRefType.Class;				// type of first operand
			}
			Assert(IsLInteger(tcActive), "Invalid 64 bit type");

			IExpression exprLeft = op.Operands[0];							// Operand 1
			IExpression exprRight = null;								 // Operand 2
			if (op.Operands.Length > 1)
			{
				exprRight = op.Operands[1];
			}

			switch (op.Code)
			{
				case(Operator.ABS):											// ABS (64 bit)
				{
					// signed values are handled by an external function
					if (Adapter.IsSigned(tcActive) == false)
					{
						PushAttributes();
						Adapter.Generate(op.Operands[0]);
						PopAttributes();
					 }
					break;
				}

				case(Operator.ADD): case(Operator.SUB): case(Operator.Plus): case(Operator.Minus):
				{
					// The first generated operand is pushed as two halves, Accu then AccuP, and
					// the second stays in the registers for CodeOperatorLInteger. SUB and Minus
					// always swap, so operand 1 is pushed and operand 0 stays in registers; ADD
					// swaps only when operand 1 is deeper.
					if (op.Code == Operator.SUB || op.Code == Operator.Minus		// check order can be switched
						|| anNestingDepths[0] < anNestingDepths[1])				// check nesting depth
					{
						exprLeft = op.Operands[1];
						exprRight = op.Operands[0];
					}

					PushAttributes();												// Operand 1
					Adapter.Generate(exprLeft);											// Generate [Left]	
					PopAttributes();
					_cpu.CodePush(Accu);								// first operand on stack
					_cpu.CodePush(AccuP);									
					PushAttributes();												// Operand 2
					Adapter.Generate(exprRight);									// Generate [Right]
					PopAttributes();
					_cpu.CodeOperatorLInteger(op.Code, tcActive);

					break;
				}

				default:
				{
					Assert(false, "Invalid 64 bit operator");
					break;
				}
			}
		}

		/// <summary>
		/// Special helper function for binary operators with a constant operand
		/// (no 64 bit, no REAL, no STRING).
		/// </summary>
		///            
		/// <param name="op">syntax tree node</param>
		/// <returns>true -> optimization works, false -> stop optimization</returns>
		private bool GenerateOperatorConst(IOperatorExpression op, ICompiledType type)
		{
			//Must be a binary operator
			if (op.Operands.Length != 2)
			{
				return false;
			}

			//Only for scalar data types
			TypeClass tc = type.Class;
			// The result and both operand classes must be neither real, 64-bit nor string;
			// otherwise false sends the operator to the general path.
			if (IsReal(tc) || IsLType(tc) || IsString(tc))
			{
				return false;
			}
			IExpression exprLeft = op.Operands[0];
			IExpression exprRight = op.Operands[1];
			TypeClass tcLeft = exprLeft.Type.Class;
			if (IsReal(tcLeft) || IsLType(tcLeft) || IsString(tcLeft))
			{
				return false;
			}
			TypeClass tcRight = exprRight.Type.Class;
			if (IsReal(tcRight) || IsLType(tcRight) || IsString(tcRight))
			{
				return false;
			}

			// check for constant value
			bool bLeft = false;
			bool bRight = false;

			// Only one constant is used: the left operand is checked first, so with two literals
			// the right one is ignored. A constant outside the Int32 range gives up at once, e.g.
			// 5000000000 returns false.
			Int64Union int64union = new Int64Union();
			
			//One side has to be a constant
			if (exprLeft.IsLiteral && GetNumericLiteral(exprLeft.Literal(Scope), tc, ref int64union))
			{
				if (int64union.m_long > Int32.MaxValue || int64union.m_long < Int32.MinValue)
				{
					return false;
				}
				bLeft = true;
			}
			else if (exprRight.IsLiteral && GetNumericLiteral(exprRight.Literal(Scope), tc, ref int64union))
			{
				if (int64union.m_long > Int32.MaxValue || int64union.m_long < Int32.MinValue)
				{
					return false;
				}
				bRight = true;
			}
			if ((bLeft == false) && (bRight == false))
			{
				return false;
			}

			// Each case emits only the non-constant operand plus an immediate form, and only when
			// the constant fits: ADD with a signed 16-bit constant on either side, SUB only with
			// the constant on the right, shifts by 1 to 16 on the right, logical operators with an
			// unsigned 16-bit constant. SHL by 3 qualifies; SHL by 20 falls through and returns
			// false.
			switch (op.Code)
			{
				case(Operator.ADD): case(Operator.Plus):
				{
					if (bLeft && _cpu.FitsIn16BitsSigned((uint)int64union.m_uint0))
					{
						PushAttributes();
						Adapter.Generate(exprRight);
						PopAttributes();
						_cpu.CodeOperatorConstAcc(op.Code, tc, (int)int64union.m_uint0); 
						return true;
					}
					if (bRight && _cpu.FitsIn16BitsSigned((uint)int64union.m_uint0))
					{
						PushAttributes();
						Adapter.Generate(exprLeft);
						PopAttributes();
						_cpu.CodeOperatorConstAcc(op.Code, tc, (int)int64union.m_uint0); 
						return true;
					}
					break;
				}

				case(Operator.SUB): case(Operator.Minus):
				{
					if (bRight && _cpu.FitsIn16BitsSigned((uint)int64union.m_uint0))
					{
						PushAttributes();
						Adapter.Generate(exprLeft);
						PopAttributes();
						_cpu.CodeOperatorConstAcc(op.Code, tc, (int)int64union.m_uint0);	
						return true;
					}
					break;
				}

				case(Operator.SHL):
				{
					if (bRight && (int64union.m_int0 > 0) && (int64union.m_int0 <= 16))
					{
						PushAttributes();
						Adapter.Generate(exprLeft);
						PopAttributes();
						_cpu.CodeOperatorConstAcc(op.Code, tc, int64union.m_int0);
						return true;
					}
					break;
				}

				case(Operator.SHR):
				{
					// SHR takes this path only for signed types; unsigned SHR goes to the general
					// two-register path.
					if (bRight && IsSigned(tc) && (int64union.m_int0 > 0) && (int64union.m_int0 <= 16))
					{
						PushAttributes();
						Adapter.Generate(exprLeft);
						PopAttributes();
						// sign extension necessary if the left side is an intermediate result
						if (IsIntermediateResult(op.Operands[0]))
						{
							_cpu.CodeExtendAccu(tc);
						}
						_cpu.CodeOperatorConstAcc(op.Code, tc, int64union.m_int0);
						return true;
					}
					break;
				}

				case(Operator.AND): case(Operator.PAND): case(Operator.OR):
				case(Operator.POR): case(Operator.XOR): case(Operator.PXOR):
				{
					if (bLeft && _cpu.FitsIn16BitsUnsigned((uint)int64union.m_uint0))
					{
						PushAttributes();
						Adapter.Generate(exprRight);
						PopAttributes();
						_cpu.CodeOperatorConstAcc(op.Code, tc, int64union.m_int0);	
						return true;
					}
					if (bRight && _cpu.FitsIn16BitsUnsigned((uint)int64union.m_uint0))
					{
						PushAttributes();
						Adapter.Generate(exprLeft);
						PopAttributes();
						_cpu.CodeOperatorConstAcc(op.Code, tc, int64union.m_int0);	
						return true;
					}
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// No frame is pushed, so the inner expression's results land in the caller's frame. Its
		/// per-expression attributes are copied down before generating and back afterwards, so
		/// labels and access overrides set on the conversion reach the inner expression and remain
		/// on the conversion node.
		/// </summary>
		public bool Generate(IConversionExpression conv)
		{
			String stName = "";
			TypeClass tcWith = TypeClass.Unknown;
			Assert(!NeedsExternalFunctionCall(conv, ref stName, ref tcWith), "Conversion needs external function call");

			//preserve attributes through conversion expression
			Adapter.SetCGAttributes(conv.Exp, Adapter.GetCGAttributes(conv));

			Adapter.Generate(conv.Exp);

			FPURegister regLeft = TopOfStack.FPURegister;
			// Implicit conversions between 32-bit non-FPU types emit nothing; explicit ones, any
			// 64-bit side or an FPU type on either side go through CodeConvert, which may return a
			// different FPU register.
			if ((!conv.Implicit) ||			
				Adapter.IsLType(conv.From) || Adapter.IsLType(conv.To) ||
				UseFPU(conv.From) || UseFPU(conv.To))
			{
				regLeft = _cpu.CodeConvert(conv.From, conv.To, regLeft, conv.Implicit);
			}
			TopOfStack.FPURegister = regLeft;

			//restore attributes of conversion
			Adapter.SetCGAttributes(conv, Adapter.GetCGAttributes(conv.Exp));

			return true;
		}

		public bool Generate(IThisExpression thisexp, IExpression expInstead)
		{
			// THIS is generated as the replacement expression handed in by the caller, in its own
			// frame.
			PushAttributes();
			Adapter.Generate(expInstead);
			PopAttributes();
			return true;
		}

		public bool Generate(ICaseRangeExpression caserange)
		{
			// The switch value sits in RegData, plus RegTemp for 64-bit types, during these tests.
			// The low bound jumps past the range on the GT test and the high bound on the LT test;
			// otherwise control jumps to the label that ICaseLabelStatement stored on this range.
			// Clearing it keeps the ICaseStatement body loop from defining that label a second
			// time through this item.
			string stExitLabel = Adapter.MakeUniqueLabel("ENDLABEL");
			
			PushAttributes();
			Adapter.Generate(caserange.Low);
			PopAttributes();
			TypeClass tcLow = caserange.Low.Type.Class;
			_cpu.CodeCaseLabel(Operator.GT, tcLow, stExitLabel);

			PushAttributes();
			Adapter.Generate(caserange.High);
			PopAttributes();
			TypeClass tdHigh = caserange.High.Type.Class;
			_cpu.CodeCaseLabel(Operator.LT, tdHigh, stExitLabel);
			
			string	stMatchLabel = GetLabel(caserange);
			Assert(stMatchLabel != null, "Case range switch label == null");
			_cpu.CodeJump(stMatchLabel);
			SetLabel(caserange, null);
			_cpu.DefineLabel(stExitLabel);
			return true;
		}

		public bool Generate(ICaseLabelStatement caselabel)
		{
			bool bMatch = false;
			// stExitLabel is the target of every match in this label list; it is stored on the
			// list when any entry was emitted and is later defined right before the case body.
			// Literal entries are compared directly with EQ.
			string stExitLabel = Adapter.MakeUniqueLabel("CASE");

			for (int i=0, cases=caselabel.cases.Length; i<cases; ++i)
			{
				string	str = null;
				if (_bKeepCodeList)
				{
					str = caselabel.cases[i].ToString();
				}
				TypeClass tcMatch = caselabel.cases[i].Type.Class;
				
				if (caselabel.cases[i].IsLiteral)
				{
					if (GetLabel(caselabel.cases[i]) == null)
					{
						AppendComment(str);

						PushAttributes();
						Adapter.Generate(caselabel.cases[i]);
						PopAttributes();
						_cpu.CodeCaseLabel(Operator.EQ, tcMatch, stExitLabel);
						bMatch = true;
					}
					else
					{
						Assert(false, "No jump table");
					}
				}
				else
				{
					AppendComment(str);

					SetLabel(caselabel.cases[i], stExitLabel);
					// Non-literal single values are generated and compared with EQ here; ranges
					// emit their own tests in Generate(ICaseRangeExpression) using the label just
					// attached.
					if (!(caselabel.cases[i] is ICaseRangeExpression))
					{
						PushAttributes();
						Adapter.Generate(caselabel.cases[i]);
						PopAttributes();
						_cpu.CodeCaseLabel(Operator.EQ, tcMatch, stExitLabel);
					}
					else
					{
						PushAttributes();
						Adapter.Generate(caselabel.cases[i]);
						PopAttributes();
					}
					bMatch = true;
				}
			}
			if (bMatch)
			{
				SetLabel(caselabel, stExitLabel);
			}
			return true;
		}

		public bool Generate(ICaseStatement casest)
		{
			// Layout: switch value into RegData, plus AccuP into RegTemp for 64-bit types, all
			// label comparisons in order, then the ELSE branch or a direct jump to END_CASE, then
			// each case body preceded by its match labels. Each body but the last jumps to
			// END_CASE; the last falls through to it.
			if (_bKeepCodeList)
			{
				string stCASE = Adapter.GetOperatorText(Operator.CASE);
				string stCASEOF = Adapter.GetOperatorText(Operator.CASEOF);
				string str = string.Format("{0} ({1}) {2}", stCASE, casest.Switch.ToString(), stCASEOF);
				AppendComment(str);
			}
			string stEndLabel = Adapter.MakeUniqueLabel("END_CASE");

			PushAttributes();
			Adapter.Generate(casest.Switch);										// generate CASE
			PopAttributes();
			// RegData and RegTemp must be free here because they hold the switch value for all the
			// comparisons that follow.
			Assert(RegData.Usage == 0 && RegTemp.Usage==0, "Invalid register usage");

			TypeClass tcSwitch = casest.Switch.Type.Class;
			RegData.Use();
			_cpu.CodeMove(Accu, RegData);

			if (IsLInteger(tcSwitch))
			{
				RegTemp.Use();
				_cpu.CodeMove(AccuP, RegTemp);
			}

			/*
			 * generate comparator by value
			 */		
			ICase[] cases = casest.Cases;
			foreach (ICase casecase in cases)
			{
				PushAttributes();
				Adapter.Generate(casecase.Label);											// generate CASE
				PopAttributes();
			}

			if (IsLInteger(tcSwitch))
			{
				RegTemp.Free();
			}

			// The switch registers are released before the ELSE branch and the case bodies, which
			// may use them again.
			RegData.Free();

			/*
			 *   else or no comparator matched
			 */		
			if (casest.Else != null)
			{
				AppendComment(Adapter.GetOperatorText(Operator.ELSE));
				_cpu.DefineBreakpoint(casest.Else);
				PushAttributes();
				Adapter.Generate(casest.Else);												// generate CASE
				PopAttributes();
				_cpu.CodeJump(stEndLabel);
			}
			else
			{
				_cpu.CodeJump(stEndLabel);
			}

			/*
			 *   generate code for matching comparator
			 */
			for (int i=0; i<cases.Length; i++)
			{
				// Each body is preceded by the match label stored on its label list and by any
				// label still stored on its individual entries.
				ICase zaldetor = cases[i];
				string stLabel = GetLabel(zaldetor.Label);					// get marker for first label of a case
				if (stLabel != null)
				{
					_cpu.DefineLabel(stLabel);
				}
				for (int j=0; j<zaldetor.Label.cases.Length; j++)
				{
					stLabel = GetLabel(zaldetor.Label.cases[j]);
					if (stLabel != null)
					{
						_cpu.DefineLabel(stLabel);
					}
				}

				_cpu.DefineBreakpoint(zaldetor.Controlled);
				PushAttributes();
				Adapter.Generate(zaldetor.Controlled);											// generate CASE
				PopAttributes();
				if (i != cases.Length - 1)
				{
					_cpu.CodeJump(stEndLabel);
				}
			}
			AppendComment(Adapter.GetOperatorText(Operator.ENDCASE));
			_cpu.DefineLabel(stEndLabel);

			return true;
		}

		public bool Generate(IBreakPointStatement bpstate)
		{
			_cpu.DefineBreakpoint(bpstate);
			return true;
		}

		#region External Operator/Function Calls
		/// <summary>
		/// Defines which operators must be called as external function
		/// </summary>
		/// <param name="op">Operator</param>
		/// <param name="stFunctionName">Function call name</param>
		/// <returns>true for External Function Calls</returns>
		public bool NeedsExternalFunctionCall(IOperatorExpression op, ICompiledType type, ref string stFunctionName, ref TypeClass tcWithType)
		{
			// Decides from result and operand types whether an operator is done by a runtime
			// helper, and names it. TIME, LTIME, MEMSET, XADD and compare-and-swap always are; SEL
			// never is; 32-bit integer DIV and MOD pick signed or unsigned helpers.
			TypeClass tcActive = type.Class;
			tcWithType = TypeClass.Unknown;

			switch (op.Code)
			{
				case(Operator.TIME):
					stFunctionName = CGConstants.get_time;
					return true;
				case(Operator.LTIME): case(Operator.LTIME2):
					stFunctionName = CGConstants.get_ltime;
					return true;
				case(Operator.SEL):
					return false;
				case(Operator.DIV): case(Operator.MOD): case(Operator.Divide):
				{
					// 32 bit division and modulo
					if (!Adapter.IsLType(tcActive) && !Adapter.IsReal(tcActive))
					{
						bool bSigned32 = Adapter.IsSigned(tcActive);
						if (op.Code == Operator.MOD)
						{
							stFunctionName = CGConstants.uint32_mod;
							if (bSigned32) stFunctionName = CGConstants.int32_mod;
						}
						else
						{
							stFunctionName = CGConstants.uint32_div;
							if (bSigned32) stFunctionName = CGConstants.int32_div;
						}
						return true;
					}
					break;
				}
				case (Operator.MEMSET):
					stFunctionName = "__memset";
					return true;
				case (Operator.XADD):
					stFunctionName = CGConstants.exchange_and_add;
					return true;
				case (Operator.COMPARE_AND_SWAP):
					stFunctionName = CGConstants.compare_and_swap;
					return true;
			}

			int argno = op.Operands.Length;
			// comparison operators have a BOOL result, their operands decide
			bool bBoolResult = (tcActive == TypeClass.BOOL);
			bool bLReal = tcActive == TypeClass.LREAL
				|| op.Operands[0].Type.DeRefType.Class == TypeClass.LREAL
				|| bBoolResult && argno == 2 && (op.Operands[0].Type.DeRefType.Class == TypeClass.LREAL
												|| op.Operands[1].Type.DeRefType.Class == TypeClass.LREAL);

			// Maths functions always use helpers. REAL arithmetic, comparisons, MIN, MAX and LIMIT
			// use helpers only without an FPU; with one they return false and GenerateOperatorFPU
			// emits them inline. LREAL uses the 64-bit helpers in every case listed, and unlisted
			// real operators return false.
			if (Adapter.IsReal(tcActive) 
				|| Adapter.IsReal(op.Operands[0].Type.DeRefType.Class) 
				|| bBoolResult && argno==2 && (Adapter.IsReal(op.Operands[0].Type.DeRefType.Class) 
								|| Adapter.IsReal(op.Operands[1].Type.DeRefType.Class)))
			{
				switch (op.Code)
				{
					case(Operator.TRUNC):
						stFunctionName = bLReal ? CGConstants.real64_trunc : CGConstants.real32_trunc;
						return true;
					case(Operator.TAN):
						stFunctionName = bLReal ? CGConstants.real64_tan : CGConstants.real32_tan;
						return true;
					case(Operator.ATAN):
						stFunctionName = bLReal ? CGConstants.real64_atan : CGConstants.real32_atan;
						return true;
					case(Operator.ASIN):
						stFunctionName = bLReal ? CGConstants.real64_asin : CGConstants.real32_asin;
						return true;
					case(Operator.ACOS):
						stFunctionName = bLReal ? CGConstants.real64_acos : CGConstants.real32_acos;
						return true;
					case(Operator.LN):
						stFunctionName = bLReal ? CGConstants.real64_ln : CGConstants.real32_ln;
						return true;
					case(Operator.LOG):
						stFunctionName = bLReal ? CGConstants.real64_log : CGConstants.real32_log;
						return true;
					case(Operator.EXP):
						stFunctionName = bLReal ? CGConstants.real64_exp : CGConstants.real32_exp;
						return true;
					case(Operator.EXPT):
						stFunctionName = bLReal ? CGConstants.real64_expt : CGConstants.real32_expt;
						return true;
					case (Operator.ABS):
						stFunctionName = bLReal ? CGConstants.real64_abs : CGConstants.real32_abs;
						return true;
					case (Operator.SIN):
						stFunctionName = bLReal ? CGConstants.real64_sin : CGConstants.real32_sin;
						return true;
					case (Operator.COS):
						stFunctionName = bLReal ? CGConstants.real64_cos : CGConstants.real32_cos;
						return true;
					case (Operator.SQRT):
						stFunctionName = bLReal ? CGConstants.real64_sqrt : CGConstants.real32_sqrt;
						return true;
					case (Operator.DIV):
					case (Operator.Divide):
						stFunctionName = bLReal ? CGConstants.real64_div : CGConstants.real32_div;
						return true;

					case (Operator.SUB):
					case (Operator.Minus):
						if (bLReal)
						{
							stFunctionName = CGConstants.real64_sub;
						}
						else
						{
							if (_bFPU) return false;
							stFunctionName = CGConstants.real32_sub;
						}
						return true;

					case (Operator.ADD):
					case (Operator.Plus):
						if (bLReal)
						{
							stFunctionName = CGConstants.real64_add;
						}
						else
						{
							if (_bFPU) return false;
							stFunctionName = CGConstants.real32_add;
						}
						return true;

					case (Operator.MUL):
					case (Operator.Times):
						if (bLReal)
						{
							stFunctionName = CGConstants.real64_mul;
						}
						else
						{
							if (_bFPU) return false;
							stFunctionName = CGConstants.real32_mul;
						}
						return true;

					case (Operator.EQ):
					case (Operator.Equal):
						if (bLReal)
						{
							stFunctionName = CGConstants.real64_eq;
						}
						else
						{
							if (_bFPU) return false;
							stFunctionName = CGConstants.real32_eq;
						}
						return true;

					case (Operator.NE):
					case (Operator.NotEqual):
						if (bLReal)
						{
							stFunctionName = CGConstants.real64_ne;
						}
						else
						{
							if (_bFPU) return false;
							stFunctionName = CGConstants.real32_ne;
						}
						return true;

					case (Operator.LT):
					case (Operator.Less):
						if (bLReal)
						{
							stFunctionName = CGConstants.real64_lt;
						}
						else
						{
							if (_bFPU) return false;
							stFunctionName = CGConstants.real32_lt;
						}
						return true;

					case (Operator.LE):
					case (Operator.LessEqual):
						if (bLReal)
						{
							stFunctionName = CGConstants.real64_le;
						}
						else
						{
							if (_bFPU) return false;
							stFunctionName = CGConstants.real32_le;
						}
						return true;

					case (Operator.GT):
					case (Operator.Greater):
						if (bLReal)
						{
							stFunctionName = CGConstants.real64_gt;
						}
						else
						{
							if (_bFPU) return false;
							stFunctionName = CGConstants.real32_gt;
						}
						return true;

					case (Operator.GE):
					case (Operator.GreaterEqual):
						if (bLReal)
						{
							stFunctionName = CGConstants.real64_ge;
						}
						else
						{
							if (_bFPU) return false;
							stFunctionName = CGConstants.real32_ge;
						}
						return true;

					case (Operator.MIN):
						if (bLReal)
						{
							stFunctionName = CGConstants.real64_min;
						}
						else
						{
							if (_bFPU) return false;
							stFunctionName = CGConstants.real32_min;
						}
						return true;

					case (Operator.MAX):
						if (bLReal)
						{
							stFunctionName = CGConstants.real64_max;
						}
						else
						{
							if (_bFPU) return false;
							stFunctionName = CGConstants.real32_max;
						}
						return true;

					case (Operator.LIMIT):
						if (bLReal)
						{
							stFunctionName = CGConstants.real64_limit;
						}
						else
						{
							if (_bFPU) return false;
							stFunctionName = CGConstants.real32_limit;
						}
						return true;

					default:
						return false;
				}
			}

			if (Adapter.IsLType(tcActive)
				|| Adapter.IsLType(op.Operands[0].Type.DeRefType.Class)
				|| bBoolResult && argno == 2 && (Adapter.IsLType(op.Operands[0].Type.DeRefType.Class) // 64Bit args
												|| Adapter.IsLType(op.Operands[1].Type.DeRefType.Class)))
			{
				// Signedness comes from the result type, for BOOL comparisons from either operand,
				// and for unary operators from the operand; bitwise, rotate and SHL helpers exist
				// only unsigned. ADD and SUB are not listed and stay inline in
				// GenerateOperatorLInteger, as does unsigned ABS.
				bool bSigned = Adapter.IsSigned(tcActive) 
					|| bBoolResult && argno == 2 && (Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class)
										|| Adapter.IsSigned(op.Operands[1].Type.DeRefType.Class))
					|| argno==1 && Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class);
				switch (op.Code)
				{
					case (Operator.EQ):
					case (Operator.Equal):
						stFunctionName =  CGConstants.uint64_eq;
						if (bSigned) stFunctionName =  CGConstants.int64_eq;
						return true;

					case (Operator.NE):
					case (Operator.NotEqual):
						stFunctionName =  CGConstants.uint64_ne;
						if (bSigned) stFunctionName =  CGConstants.int64_ne;
						return true;

					case (Operator.GT):
					case (Operator.Greater):
						stFunctionName =  CGConstants.uint64_gt;
						if (bSigned) stFunctionName =  CGConstants.int64_gt;
						return true;

					case (Operator.GE):
					case (Operator.GreaterEqual):
						stFunctionName =  CGConstants.uint64_ge;
						if (bSigned) stFunctionName =  CGConstants.int64_ge;
						return true;

					case (Operator.LT):
					case (Operator.Less):
						stFunctionName =  CGConstants.uint64_lt;
						if (bSigned) stFunctionName =  CGConstants.int64_lt;
						return true;

					case (Operator.LE):
					case (Operator.LessEqual):
						stFunctionName =  CGConstants.uint64_le;
						if (bSigned) stFunctionName =  CGConstants.int64_le;
						return true;

					case (Operator.NOT):
						stFunctionName =  CGConstants.uint64_not;
						return true;

					case (Operator.AND):
					case (Operator.PAND):
						stFunctionName =  CGConstants.uint64_and;
						return true;

					case (Operator.OR):
					case (Operator.POR):
						stFunctionName =  CGConstants.uint64_or;
						return true;

					case (Operator.XOR):
					case (Operator.PXOR):
						stFunctionName =  CGConstants.uint64_xor;
						return true;

					case (Operator.DIV):
					case (Operator.Divide):
						stFunctionName =  CGConstants.uint64_div;
						if (bSigned) stFunctionName =  CGConstants.int64_div;
						return true;

					case (Operator.MOD):
						stFunctionName =  CGConstants.uint64_mod;
						if (bSigned) stFunctionName =  CGConstants.int64_mod;
						return true;

					case (Operator.MUL):
					case (Operator.Times):
						stFunctionName =  CGConstants.uint64_mul;
						if (bSigned) stFunctionName =  CGConstants.int64_mul;
						return true;

					case (Operator.MIN):
						stFunctionName =  CGConstants.uint64_min;
						if (bSigned) stFunctionName =  CGConstants.int64_min;
						return true;

					case (Operator.MAX):
						stFunctionName =  CGConstants.uint64_max;
						if (bSigned) stFunctionName =  CGConstants.int64_max;
						return true;

					case (Operator.ABS):
						if (bSigned)
						{
							stFunctionName =  CGConstants.int64_abs;
							return true;
						}
						break;

					case (Operator.ROL):
						stFunctionName =  CGConstants.uint64_rol;
						return true;

					case (Operator.ROR):
						stFunctionName =  CGConstants.uint64_ror;
						return true;

					case (Operator.SHL):
						stFunctionName =  CGConstants.uint64_shl;
						return true;

					case (Operator.SHR):
						stFunctionName =  CGConstants.uint64_shr;
						if (bSigned) stFunctionName =  CGConstants.int64_shr;
						return true;

					case (Operator.LIMIT):
						stFunctionName =  CGConstants.uint64_limit;
						if (bSigned) stFunctionName =  CGConstants.int64_limit;
						return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// Defines which conversions must be called as external function
		/// </summary>
		/// <param name="conv">Conversion</param>
		/// <param name="stFunctionName">Function call name</param>
		/// <returns>true for External Function Calls</returns>
		public bool NeedsExternalFunctionCall(IConversionExpression conv, ref String stFunctionName, ref TypeClass tcWithType)
		{
			TypeClass tcFrom = conv.From;
			TypeClass tcTo = conv.To;
			// Only distinct types convert. tcWithType names the side the helper must handle
			// besides its fixed type, and the 64-bit time and date classes are passed as LWORD in
			// conversions with reals. STRING on either side is reported through Assert.
			if (tcFrom == tcTo) return false; // Do not need any conversion

			stFunctionName = String.Empty;
			tcWithType = TypeClass.Unknown;
			switch (tcFrom)
			{
				case (TypeClass.STRING):
				{
					Assert(false, "Type STRING not supported");
					return false;
				}
				case (TypeClass.WSTRING):
				{
					switch (tcTo)
					{
						case (TypeClass.REAL):
							stFunctionName = CGConstants.wstring_to_real32;
							return true;
						case (TypeClass.LREAL):
							stFunctionName = CGConstants.wstring_to_real64;
							return true;
						case (TypeClass.STRING):
							stFunctionName = CGConstants.wstring_to_string;
							return true;
                        case (TypeClass.LWORD):
						case (TypeClass.LINT):
                        case (TypeClass.ULINT):
                        case (TypeClass.LTIME):
                        case (TypeClass.LDATE):
                        case (TypeClass.LDT):
                        case (TypeClass.LTOD):
							tcWithType = tcTo;
							stFunctionName =  CGConstants.wstring_to_any64;
							return true;
						default:
							tcWithType = tcTo;
							stFunctionName =  CGConstants.wstring_to_any32;
							return true;
					}
				}
				default:
				{
					switch (tcTo)
					{
						case (TypeClass.STRING):
						{
							Assert(false, "Type STRING not supported");
							return false;
						}
						case (TypeClass.WSTRING):
						{
							switch (tcFrom)
							{
								case (TypeClass.REAL):
								case (TypeClass.LREAL):
								{
									tcWithType = tcFrom;
									stFunctionName = CGConstants.real64_to_wstring;
									return true;
								}
                                case (TypeClass.LWORD):
								case (TypeClass.LINT):
                                case (TypeClass.ULINT):
                                case (TypeClass.LTIME):
                                case (TypeClass.LDATE):
                                case (TypeClass.LDT):
                                case (TypeClass.LTOD):
								{
									tcWithType = tcFrom;
									stFunctionName = CGConstants.any64_to_wstring;
									return true;
								}
								default:
								{
									tcWithType = tcFrom;
									stFunctionName = CGConstants.any32_to_wstring;
									return true;
								}
							}
						}
						default:
						{
							if (tcFrom == TypeClass.REAL)
							{
								if (tcTo==TypeClass.LWORD || tcTo==TypeClass.LINT || tcTo==TypeClass.ULINT
									|| tcTo==TypeClass.LTIME || tcTo==TypeClass.LDATE || tcTo==TypeClass.LDT || tcTo==TypeClass.LTOD)
								{
									if (tcTo==TypeClass.LTIME || tcTo==TypeClass.LDATE || tcTo==TypeClass.LDT || tcTo==TypeClass.LTOD)
									{
										tcWithType = TypeClass.LWORD;
									}
									else
									{
										tcWithType = tcTo;
									}
									stFunctionName = CGConstants.real32_to_any64;
									return true;
								}
								else if (tcTo==TypeClass.LREAL)
								{
									stFunctionName = CGConstants.real32_to_real64;
									return true;
								}
								tcWithType = tcTo;
								stFunctionName = CGConstants.real32_to_any32;
								return true;
							}
							
							else if (tcFrom == TypeClass.LREAL)
							{
								if (tcTo==TypeClass.LWORD || tcTo==TypeClass.LINT || tcTo==TypeClass.ULINT
									|| tcTo==TypeClass.LTIME || tcTo==TypeClass.LDATE || tcTo==TypeClass.LDT || tcTo==TypeClass.LTOD)
								{
									if (tcTo==TypeClass.LTIME || tcTo==TypeClass.LDATE || tcTo==TypeClass.LDT || tcTo==TypeClass.LTOD)
									{
										tcWithType = TypeClass.LWORD;
									}
									else
									{
										tcWithType = tcTo;
									}
									stFunctionName = CGConstants.real64_to_any64;
									return true;
								}
								else if (tcTo==TypeClass.REAL)
								{
									stFunctionName = CGConstants.real64_to_real32;
									return true;
								}
								tcWithType = tcTo;
								stFunctionName = CGConstants.real64_to_any32;
								return true;
							}

							// Integer to REAL uses a helper only for 64-bit sources or without an
							// FPU; 32-bit sources with an FPU fall through to the final return
							// false and are converted inline by CodeConvert.
							if (tcTo == TypeClass.REAL)
							{
								if (tcFrom==TypeClass.LWORD || tcFrom==TypeClass.LINT || tcFrom==TypeClass.ULINT
									|| tcFrom==TypeClass.LTIME || tcFrom==TypeClass.LDATE || tcFrom==TypeClass.LDT || tcFrom==TypeClass.LTOD)
								{
									if (tcFrom==TypeClass.LTIME || tcFrom==TypeClass.LDATE || tcFrom==TypeClass.LDT || tcFrom==TypeClass.LTOD)
									{
										tcWithType = TypeClass.LWORD;
									}
									else
									{
										tcWithType = tcFrom;
									}
									stFunctionName = CGConstants.any64_to_real32;
									return true;
								}
								if (_bFPU == false)
								{
									tcWithType = tcFrom;
									stFunctionName = CGConstants.any32_to_real32;
									return true;
								}
							}
							
							else if (tcTo == TypeClass.LREAL)
							{
								if (tcFrom==TypeClass.LWORD || tcFrom==TypeClass.LINT || tcFrom==TypeClass.ULINT
									|| tcFrom==TypeClass.LTIME || tcFrom==TypeClass.LDATE || tcFrom==TypeClass.LDT || tcFrom==TypeClass.LTOD)
								{
									if (tcFrom==TypeClass.LTIME || tcFrom==TypeClass.LDATE || tcFrom==TypeClass.LDT || tcFrom==TypeClass.LTOD)
									{
										tcWithType = TypeClass.LWORD;
									}
									else
									{
										tcWithType = tcFrom;
									}
									stFunctionName = CGConstants.any64_to_real64;
									return true;
								}
								tcWithType = tcFrom;
								stFunctionName = CGConstants.any32_to_real64;
								return true;
							}
							// The only conversion between non-real, non-string classes that needs
							// a helper is a 64-bit source to TOD.
							if (tcFrom == TypeClass.LWORD || tcFrom==TypeClass.LINT || tcFrom==TypeClass.ULINT || tcFrom==TypeClass.LTIME)
							{
								if (tcTo == TypeClass.TOD)
								{
									tcWithType = tcTo;
									stFunctionName = CGConstants.int64_to_any32;
									return true;
								}
							}
							return false;
						}
					}
				}
			}
		}
		#endregion External Operator/Function Calls

		#region Library Functions
		public String[] FunctionsToLinkAlways
		{
			get
			{
				List<String> lstFunctions = new List<string>();
				if (bVersionGreaterEqualV35000)
				{
					lstFunctions.Add("SysCpuDebugHandler");
				}
				return  lstFunctions.ToArray();
			}
		}
		#endregion Library Functions

		#endregion ICodegenerator Members

		#region ICodegenerator2 Members

		public bool SupportSetNextStatement	{ get { return false; } }

		#endregion

		#region ICodegenerator3 Members

		private void SetLabel(IExprement expr, string stLabel)
		{
			// Labels live in the adapter's per-expression attributes, created on first write;
			// GetLabel returns null for expressions that never got attributes.
			ExpressionAttribures attr = Adapter.GetCGAttributes(expr) as ExpressionAttribures;
			if (attr == null)
			{
				attr = new ExpressionAttribures();
				Adapter.SetCGAttributes(expr, attr);
			}
			attr.Label = stLabel;
		}

		private string GetLabel(IExprement expr)
		{
			ExpressionAttribures attr = Adapter.GetCGAttributes(expr) as ExpressionAttribures;
			if (attr == null)
			{
				return null;
			}
			return attr.Label;
		}
		#endregion ICodegenerator3 Members

		#region ICodegenerator4 Member

		private void GenerateConditionalJump(IExpression exprCond, string stLabel, bool bJumpIfFalse)
		{
			// The condition runs with OptimizeJump set. A comparison or short-circuit consumes the
			// jump itself and sets Label to null; if Label is still set, the condition left a
			// plain value in Accu and a single test-and-branch on it is emitted here.
			PushAttributes(true, stLabel, bJumpIfFalse);
			Adapter.Generate(exprCond);
			string stLabelGenerated = TopOfStack.Label;
			PopAttributes();
			if (stLabelGenerated != null)
			{
				Assert(stLabelGenerated == stLabel, "Label redefined");
				_cpu.CodeJump(stLabel, bJumpIfFalse);
			}
		}

		#endregion

		#region ICodegenerator5/6 Member
		public int RegisterSize { get { return 4; } }
		#endregion

		#region ICodeAdapter3

		public void GenerateTrySubroutine(ICompiledPOU cpou, ISequenceStatement seq)
		{
		}

		public bool SupportsTryCatch { get { return false; }}

		private void GenerateShortCircuit(IOperatorExpression op, ICompiledType type)
		{
			// All three types must be BOOL or BIT. For AND_THEN a false left value jumps out, to
			// the frame's label when the frame jumps on false, or past the right operand
			// otherwise. Without a condition frame a false left value skips to ShortCircuit with
			// that 0 still in Accu, so Accu holds the right value only when the left one was true.
			TypeClass tcExpression = type.Class;
			TypeClass tcLeft = op.Operands[0].Type.DeRefType.Class;
			TypeClass tcRight = op.Operands[1].Type.DeRefType.Class;
			if ((tcExpression != TypeClass.BOOL && tcExpression != TypeClass.BIT)
				|| (tcLeft != TypeClass.BOOL && tcLeft != TypeClass.BIT)
				|| (tcRight != TypeClass.BOOL && tcRight != TypeClass.BIT))
			{
				Assert(false, "Invalid type for short-circuit evaluation");
				return;
			}
			switch (op.Code)
			{
				case (Operator.AND_THEN):							// AND
				{
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					PopAttributes();
					bool bOptimizeJump = TopOfStack.OptimizeJump;
					string stSC = Adapter.MakeUniqueLabel("ShortCircuit");
					if (bOptimizeJump)
					{
						Assert(string.IsNullOrEmpty(TopOfStack.Label) == false, "Label not known");
						if (TopOfStack.JumpIfFalse == true)
						{
							_cpu.CodeJump(TopOfStack.Label, true);
						}
						else
						{
							_cpu.CodeJump(stSC, true);
						}
					}
					else
					{
						_cpu.CodeJump(stSC, true);
					}
					PushAttributes();
					Adapter.Generate(op.Operands[1]);
					PopAttributes();
					if (bOptimizeJump)
					{
						if (TopOfStack.JumpIfFalse == true)
						{
							_cpu.CodeJump(TopOfStack.Label, true);
						}
						else
						{
							_cpu.CodeJump(TopOfStack.Label, false);
							_cpu.DefineLabel(stSC);
						}
						// Clearing the label tells GenerateConditionalJump that the branch has
						// already been emitted.
						TopOfStack.Label = null;
					}
					else
					{
						_cpu.DefineLabel(stSC);
					}
					break;
				}
				case (Operator.OR_ELSE):						// OR
				{
					// Mirror image of AND_THEN: a true left value jumps out, to the frame's label
					// when the frame jumps on true, otherwise to ShortCircuit past the right
					// operand; in value mode the nonzero value left in Accu is the result.
					PushAttributes();
					Adapter.Generate(op.Operands[0]);
					PopAttributes();
					bool bOptimizeJump = TopOfStack.OptimizeJump;
					string stSC = Adapter.MakeUniqueLabel("ShortCircuit");
					if (bOptimizeJump)
					{
						Assert(string.IsNullOrEmpty(TopOfStack.Label) == false, "Label not known");
						if (TopOfStack.JumpIfFalse == true)
						{
							_cpu.CodeJump(stSC, false);
						}
						else
						{
							_cpu.CodeJump(TopOfStack.Label, false);
						}
					}
					else
					{
						_cpu.CodeJump(stSC, false);
					}
					PushAttributes();
					Adapter.Generate(op.Operands[1]);
					PopAttributes();
					if (bOptimizeJump)
					{
						if (TopOfStack.JumpIfFalse == true)
						{
							_cpu.CodeJump(TopOfStack.Label, true);
							_cpu.DefineLabel(stSC);
						}
						else
						{
							_cpu.CodeJump(TopOfStack.Label, false);
						}
						TopOfStack.Label = null;
					}
					else
					{
						_cpu.DefineLabel(stSC);
					}
					break;
				}
				default:
				{
					Assert(false, "Invalid operator for short-circuit evaluation");
					break;
				}
			}
		}
		#endregion
		#region ICodegenerator7

		private void FreeLeftOverRegister()
		{
			// Frees an FPU register left in the current frame by a child whose value nobody
			// consumed, such as a function result at statement level, and clears the slot so it is
			// not freed twice.
			if (TopOfStack.FPURegister != null)
			{
				Assert(_bFPU, "Invalid FPU register");
				_cpu.FreeFPURegister(TopOfStack.FPURegister);
				TopOfStack.FPURegister = null;
			}
		}

		private bool IsWriteMode(IAccessMode am)
		{
			if (am.GetAccessMode(AccessModeFlags.Write) ||
				am.GetAccessMode(AccessModeFlags.Set)  ||
				am.GetAccessMode(AccessModeFlags.Reset))
			{
				return true;
			}
			return false;
		}

		private bool HandleIndexPreLoad(IIndexInfo indexinfo, IAccessMode am)
		{
			// Returns true when there is an index expression, leaving the index scaled by a left
			// shift: base size 2 shifts by 1, 4 by 2, 8 by 3, so index 3 with base size 4 becomes
			// 12. Other sizes above 1 are reported through Assert and left unscaled. A value to be
			// written is pushed first because generating the index overwrites Accu.
			int nIndexBaseSize = 0;
			IExpression expIndex = null;
			if (indexinfo != null)
			{
				expIndex = indexinfo.IndexExpression;
				nIndexBaseSize = indexinfo.BaseSize;
			}
			if (expIndex != null)
			{
				// save value for write access
				if (IsWriteMode(am))
				{
					_cpu.CodePush(Accu);
				}

				// move index to accu
				Adapter.Generate(expIndex);

				// check need to multiply index
				if (nIndexBaseSize > 1)
				{
					byte bScale = 0;
					switch (nIndexBaseSize)
					{
						case 2: bScale = 1; break;
						case 4:	bScale = 2; break;
						case 8:	bScale = 3; break;
						default:
							Assert(false, "Unknown scale");
							break;
					}
					if (bScale > 0)
					{
						_cpu.CodeOperatorConstAcc(Operator.SHL, TypeClass.DWORD, bScale);
					}
				}
				return true;
			}
			return false;
		}

		private void HandleIndexPostLoad(IIndexInfo indexinfo, IAccessMode am)
		{
			// Pops the value saved by HandleIndexPreLoad; its conditions match the push there
			// exactly, which keeps the CPU stack balanced.
			if ((indexinfo != null)
					&& (indexinfo.IndexExpression != null)
					&& (IsWriteMode(am)))
			{
				_cpu.CodePop(Accu);
			}
		}

		/// <summary>
		/// Load/store variable using DP register
		/// </summary>
		private void LoadStoreVariableWithDP(IAccessMode am, TypeClass tc, int nFixAddress)
		{
			// PrepareDPRegister returns the offset within the DP page for an absolute word
			// address, and the second half of a 64-bit value is prepared separately at nFixAddress
			// + 2. An address read simply loads the absolute word address as a constant.
			if (am.GetAccessMode(AccessModeFlags.Read))
			{
				if (am.GetAccessMode(AccessModeFlags.Address))
				{
					_cpu.CodeLoadConstant(Accu, (uint)nFixAddress);
				}
				else
				{
					// load data
					byte bOffset = _cpu.PrepareDPRegister(nFixAddress);
					if (Use2Reg(tc))
					{
						_cpu.CodeLoadAux(RegDP, bOffset, AccuP);
						bOffset = _cpu.PrepareDPRegister(nFixAddress + 2);
						_cpu.CodeLoadAcc(TypeClass.DWORD, RegDP, bOffset);
					}
					else if (UseFPU(tc))
					{
						// A DP read of an FPU type leaves the new register in the current frame,
						// like LoadStoreVariable.
						TopOfStack.FPURegister = _cpu.AllocateFPURegister();
						_cpu.CodeLoadFPU(tc, RegDP, bOffset, TopOfStack.FPURegister);
					}
					else
					{
						_cpu.CodeLoadAcc(tc, RegDP, bOffset);
					}
				}
				return;
			}
			else if (am.GetAccessMode(AccessModeFlags.Write))
			{
				byte bOffset = _cpu.PrepareDPRegister(nFixAddress);
				if (Use2Reg(tc))
				{
					_cpu.CodeStoreAux(RegDP, bOffset, AccuP);
					bOffset = _cpu.PrepareDPRegister(nFixAddress + 2);
					_cpu.CodeStoreAcc(TypeClass.DWORD, RegDP, bOffset);
				}
				else if (UseFPU(tc))
				{
					_cpu.CodeStoreFPU(tc, RegDP, bOffset, TopOfStack.FPURegister);
				}
				else
				{
					_cpu.CodeStoreAcc(tc, RegDP, bOffset);
				}
				return;
			}
			else if (am.GetAccessMode(AccessModeFlags.Set) ||
					 am.GetAccessMode(AccessModeFlags.Reset) )
			{
				// Set and Reset skip the store when Accu is zero; otherwise Set stores the
				// accumulator itself and Reset stores zero.
				Assert(IsLType(tc) == false, "Invalid type for Set/Reset");
				string stEnd = Adapter.MakeUniqueLabel("SETRESET_END");
				_cpu.CodeJump(stEnd, true);
				byte bOffset = _cpu.PrepareDPRegister(nFixAddress);
				if (am.GetAccessMode(AccessModeFlags.Set))
				{
					_cpu.CodeStoreAcc(tc, RegDP, bOffset);
				}
				else if (am.GetAccessMode(AccessModeFlags.Reset))
				{
					_cpu.CodeStoreZero(tc, RegDP, bOffset);
				}
				_cpu.DefineLabel(stEnd);
				return;
			}

			Assert(false, "AccessMode not defined!");
		}

		
		private void LoadStoreVariable(IAccessMode am, TypeClass tc, Register RegBase, ushort usWordOffset)
		{
			// Read with Address loads the effective address; Read loads the value into Accu, AccuP
			// plus Accu, or a new FPU register; Write stores from the same places; Set and Reset
			// store only for a nonzero Accu. 64-bit values need word offset 0, and their second
			// half lies two words above the first.
			if (IsLType(tc))
			{
				Assert(usWordOffset == 0, "Invalid offset for 64 bit data types");
			}
			if (am.GetAccessMode(AccessModeFlags.Read))			// ANY -> storage
			{
				if (am.GetAccessMode(AccessModeFlags.Address))
				{
					_cpu.CodeLoadAddress(RegBase, usWordOffset);
				}
				else
				{
					if (Use2Reg(tc))
					{
						_cpu.CodeLoadAux(RegBase, usWordOffset, AccuP);
						_cpu.CodeLoadAcc(TypeClass.DWORD, RegBase, (ushort)(usWordOffset + 2));
					}
					else if (UseFPU(tc))
					{
						TopOfStack.FPURegister = _cpu.AllocateFPURegister();
						_cpu.CodeLoadFPU(tc, RegBase, usWordOffset, TopOfStack.FPURegister);
					}
					else
					{
						_cpu.CodeLoadAcc(tc, RegBase, usWordOffset);
					}
				}
				return;
			}
			else if (am.GetAccessMode(AccessModeFlags.Write))
			{
				if (Use2Reg(tc))
				{
					_cpu.CodeStoreAux(RegBase, usWordOffset, AccuP);
					_cpu.CodeStoreAcc(TypeClass.DWORD, RegBase, (ushort)(usWordOffset + 2));
				}
				else if (UseFPU(tc))
				{
					// A write of an FPU type stores the register found in the current frame, which
					// the scalar assignment passes down from its right side.
					_cpu.CodeStoreFPU(tc, RegBase, usWordOffset, TopOfStack.FPURegister);
				}
				else
				{
					_cpu.CodeStoreAcc(tc, RegBase, usWordOffset);
				}
				return;
			}
			else if (am.GetAccessMode(AccessModeFlags.Set) ||
					 am.GetAccessMode(AccessModeFlags.Reset) )
			{
				Assert(IsLType(tc) == false, "Invalid type for Set/Reset");
				string stEnd = Adapter.MakeUniqueLabel("SETRESET_END");
				_cpu.CodeJump(stEnd, true);
				if (am.GetAccessMode(AccessModeFlags.Set))
				{
					_cpu.CodeStoreAcc(tc, RegBase, usWordOffset);
				}
				else if (am.GetAccessMode(AccessModeFlags.Reset))
				{
					_cpu.CodeStoreZero(tc, RegBase, usWordOffset);
				}
				_cpu.DefineLabel(stEnd);
				return;
			}

			Assert(false, "AccessMode not defined!");
		}
		#endregion

		#region helpers

        public static string I18N(string st)
        {
            // Looks up a localized text from the Strings resources through the engine's resource
            // manager.
            return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), st);
        }

		public void Assert (bool bAssert, string stError)
		{
			// Assertions and error messages go through the CPU helper, so they need Initialize to
			// have created it.
			_cpu.Assert(bAssert, stError);
		}

		public void AddErrorMessage(string stError)
		{
			_cpu.AddErrorMessage(stError);
		}

		private void AppendComment(string stComment)
		{
			// Comments are added only while a code list is kept, and null texts are ignored, which
			// lets callers pass a text left unset when listing is off.
			if (_bKeepCodeList && (stComment != null))
			{
				_cpu.AppendComment(stComment);
			}
		}

		private int GetTypeSize(TypeClass tc)
		{
			return _cpu.GetTypeSize(tc);
		}

		private bool IsSigned(TypeClass tc)
		{
			return _cpu.IsSigned(tc);
		}

		private bool IsReal(TypeClass tc)
		{
			return _cpu.IsReal(tc);
		}

		private bool IsLType(TypeClass tc)
		{
			return _cpu.IsLType(tc);
		}

		private bool IsLInteger(TypeClass tc)
		{
			return _cpu.IsLInteger(tc);
		}

		private bool IsString(TypeClass tc)
		{
			return _cpu.IsString(tc);
		}

		private bool Use2Reg(TypeClass tc)
		{
			return _cpu.Use2Reg(tc);
		}

		private bool UseFPU(TypeClass tc)
		{
			return _cpu.UseFPU(tc);
		}

		private Register Accu { get { return _cpu.Accu; } }
		private Register AccuP { get { return _cpu.AccuP; } }
		private Register RegData { get { return _cpu.RegData; } }
		private Register RegTemp { get { return _cpu.RegTemp; } }
		private Register RegXT { get { return _cpu.RegXT; } }
		private Register RegDP	{ get { return _cpu.RegDP;	} }

		private Operator ChangeOperand(Operator op)
		{
			// Mirrors a comparison for swapped operands: a > b equals b < a, while EQ and NE are
			// symmetric. The EQ-family codes are returned even for Less or Greater input; anything
			// else is reported through Assert.
			switch (op)
			{
				case (Operator.EQ): case (Operator.NE):
				case (Operator.Equal): case (Operator.NotEqual):
				{
					return(op);										
				}
				case (Operator.GT): case(Operator.Greater):
				{
					return (Operator.LT);
				}
				case (Operator.LT): case(Operator.Less):
				{
					return (Operator.GT);
				}
				case (Operator.GE): case(Operator.GreaterEqual):
				{
					return (Operator.LE);
				}
				case (Operator.LE): case(Operator.LessEqual):
				{
					return (Operator.GE);
				}
			}
			Assert (false, "Invalid comparison operator");
			return default(Operator);
		}

		private bool GetNumericLiteral(ILiteralValue literal, TypeClass tc, ref Int64Union int64union)
		{
			// Zeroes the union first, then fills it by literal kind: TRUE sets only the lowest
			// byte to 1, signed and unsigned integers fill all 64 bits, and floats are stored as a
			// 32-bit float for REAL and as a double otherwise. Other kinds return false with the
			// union left zero.
			int64union = new Int64Union();

			switch (literal.KindOf)
			{
				case (KindOfLiteral.Bool):
				{
					if (literal.Bool)
					{
						int64union.m_byte0 = 1;
					}
					return true;
				}
				case (KindOfLiteral.Signed):
				{
					int64union.m_long = literal.SignedLong;
					return true;
				}
				case (KindOfLiteral.Unsigned):
				{
					int64union.m_ulong = literal.UnsignedLong;
					return true;
				}
				case (KindOfLiteral.Float):
				{
					if (tc == TypeClass.REAL)
					{
						int64union.m_float = (float)literal.Float;
					}
					else
					{
						int64union.m_double = literal.Float;
					}
					return true;
				}
			}

			return false;
		}

		private bool IsIntermediateResult(IExpression expr)
		{
			if (bVersionGreaterEqualV35100 && Adapter is ICodeAdapter6)
			{
				// the adapter tells whether the expression is an intermediate result of a calculation
				object objAttr = ((ICodeAdapter6)Adapter).GetExpressionProperty(ExpressionProperties.IntermediateResult, expr);
				if ((objAttr != null) && (objAttr is bool))
				{
					return (bool)objAttr;
				}
			}
			return false;
		}

		#region DP Hardware Addressing
		/// <summary>
		/// get absolute start address of area (using ICodeAdapter3 interface)
		/// </summary>
		/// <param name="nAreaIndex">index of the area</param>
		/// <returns>area start address</returns>
		public int GetAreaStartAddress(int nAreaIndex)
		{
			// Searches all areas recursively for the index; an unknown index is reported through
			// Assert and yields 0.
			IArea[] areas = (Adapter as ICodeAdapter3).GetAreasRecursive();
			foreach (IArea area in areas)
			{
				if (area.Index == nAreaIndex)
				{
					return area.StartAddress;
				}
			}
			Assert(false, "Area not defined");
			return 0;
		}
		#endregion DP Hardware Addressing
		#endregion helpers
		#region ICodegenerator8

		public void GenerateProgramCounter()
		{
		}

		public void GenerateFramePointer()
		{
		}

		public bool FPUSupport
		{
			get { return FPU; }
		}

		public int GetExternalInputSize(int iIndexInput, IVariable varInput)
		{
			return -1;
		}

		public bool GenerateInstanceAccess(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned)
		{
			// The misalignment flag is ignored; both overloads forward to the aligned versions.
			return GenerateInstanceAccess(deref, nOffset, indexinfo, ctype, am);
		}

		public bool Generate(IDeRefAccessExpression deref, int nOffset, IIndexInfo indexinfo, ICompiledType ctype, IAccessMode am, bool bMisaligned)
		{
			return Generate(deref, nOffset, indexinfo, ctype, am);
		}

		public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
		{
			return true;
		}
		#endregion
	}
}
