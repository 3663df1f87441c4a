/*
 * Generates target machine code for one POU at a time by turning the front end's register-level
 * requests (loads, stores, operators, jumps, calls, conversions) into 16-bit instruction words
 * appended to a compiled-code object. Initialize must run first to build the register pool and the
 * fixed pointer registers. GeneratePOUProlog then starts a fresh code object and the front end
 * issues Code* calls; GeneratePOUEpilog fills the prolog's reserved push slot with saves of the
 * registers the body used and appends the restores; GenerateCode settles branch distances before
 * final generation. The code object, the register manager, the cached global base in R_GP and the
 * instance-pointer flag are shared by all methods and reset per POU. Operands are encoded through
 * SetReg, SetAdr and SetAdrDest, and where no inline form exists CodeOperatorConst or CodeJump
 * return false so the caller falls back, while NeedsExternalFunctionCall names a runtime helper.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Utilities;



namespace PELTELOR.ElreVia.CodeColdFire
{
	/// <summary>
	/// One instance holds the state of the POU being generated: GeneratePOUProlog replaces the code
	/// object and resets registers, so code for two POUs cannot be interleaved on the same
	/// instance.
	/// </summary>
	[TypeGuid("{D606AFCB-1826-4FE0-B6D4-B9E285176C8D}")]
	public class CodeColdFire : IRiscBackEnd12, IRiscBackEndWithMemoryOperands2, IRiscBackEndMisalignedAccess
	{

		#region ColdFire Plugin 
		/// <summary>
		/// Front end passed to Initialize. It creates the register manager and code objects and
		/// emits the sequences this class does not encode itself: string and 64-bit compares,
		/// min/max and the non-inline copy routines.
		/// </summary>
		IRiscFrontEnd m_frontend;
		ICodeAdapter m_adapter;
		IScope m_scope;

		IRiscFrontEnd FrontEnd
		{
			get { return m_frontend; }
		}

		IRiscFrontEnd3 FrontEnd3
		{
			get { return m_frontend as IRiscFrontEnd3; }
		}

		/// <summary>
		/// Register pool for the current POU. Only the registers passed to AddRegister in
		/// Initialize are added here; the five fixed registers below are created but not added.
		/// </summary>
		IRegisterManager m_RegMan;

		/// <summary>
		/// Fixed address registers numbered 3 to 7 by Initialize. Initialize asserts that R_IP,
		/// R_BP, R_GP and R_FP lie in the range that IsCalleeSavedRegister accepts.
		/// </summary>
		IRegister R_IP;
		IRegister R_GP;
		IRegister R_BP;
		IRegister R_FP;
		IRegister R_SP;

		public ICodeAdapter Adapter
		{
			get { return m_adapter; }
		}

		/// <summary>
		/// Compiled code of the current POU. Every Append* helper writes into it, so no Code*
		/// method may run before the first GeneratePOUProlog, which creates it.
		/// </summary>
		IRiscCompiledCode2 m_code;

		/// <summary>
		/// Null when the code object lacks IRiscCompiledCode5; DefineBeforeCallBreakpoint then
		/// emits nothing.
		/// </summary>
		IRiscCompiledCode5 Code5
		{
			get { return m_code as IRiscCompiledCode5; }
		}

		/// <summary>
		/// Remembers which global address and area R_GP currently holds, so nearby globals can be
		/// reached with a 16-bit displacement instead of a new load. It is invalidated at POU
		/// start, at DefineLabel and before each call, because code arriving at a label or coming
		/// back from a callee may have left another value in R_GP.
		/// </summary>
		GlobalDataInfo m_globaldatainfo = new GlobalDataInfo();

		/// <summary>
		/// Set by the InstancePointer getter and cleared in the prolog; when set, the epilog saves
		/// and restores R_IP.
		/// </summary>
		bool m_bInstancePointerUsed;
		/// <summary>
		/// Empty placeholder appended right after the link instruction. It stays empty until
		/// GeneratePOUEpilog knows which registers the body used and fills it with pushes, so the
		/// saves run at entry although they are decided at the end.
		/// </summary>
		MultipleInstructionEntry m_instrPrologPush;

		public bool bVersionGreaterEqualV35800
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0);
			}
		}
		
		/// <summary>
		/// Gates the inline string and memory copy paths of the IRiscFrontEnd3 interface.
		/// </summary>
		public bool bVersionGreaterEqualV35810
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 10);
			}
		}

		/// <summary>
		/// Gates the byte-wise misaligned load/store paths and the misalignment flag of
		/// GetGlobalDataPointer.
		/// </summary>
		public bool bVersionGreaterEqualV351100
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0);
			}
		}
        
        /// <summary>
        /// Gates routing TestAndSet to a runtime helper in NeedsExternalFunctionCall.
        /// </summary>
        public bool bVersionGreaterEqualV351400
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0);
            }
        }

		/// <summary>
		/// Target settings are ignored; all setup happens in Initialize.
		/// </summary>
		public void Setup(ITargetSettings targetSettings)
		{ }

		/// <summary>
		/// Scratch list shared by GeneratePOUEpilog and CodeCall. Each clears it before filling it,
		/// so its contents only have meaning within one of those calls.
		/// </summary>
		private List<IRegister> _regListTemp = new List<IRegister>();
		/// <summary>
		/// Must run before anything else. It fixes the register numbering used by every other
		/// method and builds the allocatable pool: address registers 2, 0 and 1 plus data registers
		/// 0 to 7.
		/// </summary>
		public void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope)
		{
			this.m_frontend = frontend;
			this.m_adapter = adapter;
			this.m_scope = scope;

			m_RegMan = FrontEnd.CreateDefaultRegisterManager();

			R_IP = m_RegMan.CreateRegister(3, RegisterType.Address);	//Instance Pointer
			R_BP = m_RegMan.CreateRegister(4, RegisterType.Address);	
			R_GP = m_RegMan.CreateRegister(5, RegisterType.Address);	//Global Data Area Pointer
			R_FP = m_RegMan.CreateRegister(6, RegisterType.Address);	//Frame Pointer
			R_SP = m_RegMan.CreateRegister(7, RegisterType.Address);	//Stack Pointer

			m_RegMan.AddRegister(m_RegMan.CreateRegister(2, RegisterType.Address));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(0, RegisterType.Address));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(1, RegisterType.Address));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(2, RegisterType.Data));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(3, RegisterType.Data));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(4, RegisterType.Data));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(5, RegisterType.Data));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(6, RegisterType.Data));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(7, RegisterType.Data));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(0, RegisterType.Data));
			m_RegMan.AddRegister(m_RegMan.CreateRegister(1, RegisterType.Data));

			// These checks tie the fixed registers to the 2..7 range of IsCalleeSavedRegister;
			// renumbering one outside that range produces an internal error here, and its value
			// would no longer survive calls under the rules of PrepareCall and CodeCall.
			Assert(IsCalleeSavedRegister(R_FP), "Invalid register usage");
			Assert(IsCalleeSavedRegister(R_IP), "Invalid register usage");
			Assert(IsCalleeSavedRegister(R_BP), "Invalid register usage");
			Assert(IsCalleeSavedRegister(R_GP), "Invalid register usage");
        }

        /// <summary>
        /// Decides by number alone, ignoring the register type, so data register 5 and address
        /// register 5 both count. PrepareCall rejects, and CodeCall saves around external calls,
        /// exactly the in-use registers this test fails, i.e. numbers 0 and 1 of either kind.
        /// </summary>
        private bool IsCalleeSavedRegister(IRegister Reg)
		{
			if (Reg.Num >= 2 && Reg.Num <= 7)
				return true;
			else
				return false;
		}

		/// <summary>
		/// No back-end options are offered; callers get null.
		/// </summary>
		public IRiscOptions Options
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// The debug handler that GeneratePOUProlog loads for system entries is found by signature
		/// lookup, so it has to be linked even where nothing calls it.
		/// </summary>
		public string[] FunctionsToLinkAlways
		{
			get { return new string[] { "SysCpuDebugHandler" }; }
		}

		/// <summary>
		/// Added to non-negative frame-relative offsets in CodeRegisterMemoryOperatorEx. The link
		/// in the prolog stores the old frame pointer at R_FP, above which lies the return address,
		/// together 8 bytes.
		/// </summary>
		public int StackDisplacement
		{
			get { return 8; }
		}

        public int ParameterDisplacement
        {
            get
            {
                return 0;
            }
        }

		public bool MotorolaByteOrder
		{
			get
			{
				return true;
			}
		}


		/// <summary>
		/// Forwarded unchanged to the code object.
		/// </summary>
		public void DefineBreakpoint(IExprement expr)
		{
			m_code.DefineBreakpoint(expr);
		}

		public void DefineBeforeCallBreakpoint(ICallExpression call)
		{
			if (Code5 != null)
				Code5.DefineBeforeCallBreakpoint(call);
		}

		/// <summary>
		/// The text is stored with a leading semicolon as a comment entry in the code.
		/// </summary>
		public void AppendComment(string stComment)
		{
			m_code.AppendEntry(new StringEntry(StringEntryType.Comment, ";" + stComment));
		}

		/// <summary>
		/// Reports instead of throwing, so code generation continues after a failed check and may
		/// emit further instructions. If the adapter refuses the error by returning false, it is
		/// written into the code as an error entry so it is still recorded.
		/// </summary>
		public void Assert(bool bAssert, string stError)
		{
			if (!bAssert)
			{
				if (!Adapter.AddError("Internal Error (ColdFire): " + stError))
				{
					m_code.AppendEntry(new StringEntry(StringEntryType.Error, "Internal Error (ColdFire): " + stError)); // add a error anyway
				}
			}
		}

		public void AddError(string stError)
		{
			if (!Adapter.AddError(stError))
			{
				m_code.AppendEntry(new StringEntry(StringEntryType.Error, stError)); // add a error anyway
			}
		}

		/// <summary>
		/// Picks the register class from the type. 64-bit types get a register pair; pointers,
		/// references and non-scalar types get an address register; all other scalars a data
		/// register. Example: DINT gives a data register, POINTER an address register, LINT a pair
		/// whose partner holds the high 32 bits.
		/// </summary>
		public IRegister AllocateRegister(TypeClass tc)
		{ 
			if (Adapter.IsLType(tc))              // 64 Bit
				return m_RegMan.AllocateRegisterPair(false);
			else if (tc == TypeClass.POINTER ||
					 tc == TypeClass.REFERENCE ||
					 !Adapter.IsScalar(tc))
				return m_RegMan.AllocateRegister(RegisterType.Address);  
			else                                  // 8-32 Bit
				return m_RegMan.AllocateRegister(RegisterType.Data);
		}


		public void FreeRegister(IRegister Reg)
		{
			m_RegMan.FreeRegister(Reg);
		}


		/// <summary>
		/// Called after a POU body; any register still allocated is reported as not freed and the
		/// method returns false.
		/// </summary>
		public bool CheckRegisterManager()
		{
			if (!m_RegMan.CheckState())
			{
				Assert(false, "Register not freed");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reading this property is what marks R_IP as used for the epilog, so code needing R_IP
		/// must fetch it here rather than read the field.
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
            get { return R_SP; }
        }

		public IRegister FramePointer
		{
			get { return R_FP; }
		}

		/// <summary>
		/// Kept for the interface; it only reports an error and returns null with offset -1.
		/// </summary>
		public IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset)
		{
			Assert(false, "Use of obsolte method");
			nOffset = -1;
			return null;
		}

		/// <summary>
		/// Reuses R_GP when it holds an address in the same area and the target lies within a
		/// signed 16-bit displacement of it; otherwise loads the exact address into R_GP and
		/// returns offset 0. Example: R_GP loaded with 0x1000, request 0x1010 gives offset 16 and
		/// no code; request 0x20000 gives a difference of 0x1F000, too large, so a new load is
		/// emitted.
		/// </summary>
		public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset)
		{
			if (m_globaldatainfo.IsAreaValid(iArea))
			{
				int nNewOffset = nAddress - m_globaldatainfo.CurrentLoadedAddress;
				
                // The difference is cast to uint so negative offsets are tested by their
                // sign-extended bit pattern.
                if (FitsInSigned16((uint)nNewOffset))
				{
					nOffset = nNewOffset;
					return R_GP;
				}
			}
			
			nOffset = 0;
			// The cache is updated before the load; the load itself does not read
			// m_globaldatainfo.
			m_globaldatainfo.SetCurrent(nAddress, iArea);

			// bRelocate forces the long move form even for small addresses, so a relocation area
			// can be attached to the immediate.
			CodeLoadConstant((uint)nAddress, R_GP, true, iArea);

			return R_GP;
		}

		public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned)
		{
			bMisaligned = false;

			if (bVersionGreaterEqualV351100)
			{
				switch (Adapter.GetTypeSize(tc))
				{
					case 1:
						bMisaligned = false;
						break;

					case 2:
						bMisaligned = nAddress % 2 != 0;
						break;

					case 4:
					case 8:
						bMisaligned = nAddress % 4 != 0;
						break;
				}
			}

			return GetGlobalDataPointer(tc, nAddress, iArea, out nOffset);
		}

		/// <summary>
		/// Starts a POU: a new compiled code, all registers free, no global data loaded. The frame
		/// is linked with the locals below R_FP; m_instrPrologPush is left empty after it for the
		/// pushes GeneratePOUEpilog adds. A system entry then loads R_BP with the
		/// SysCpuDebugHandler (linked through FunctionsToLinkAlways), except in the relocation
		/// code.
		/// </summary>
		public void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iArea, ICompiledPOU cpou)
		{
			// A new code object per POU; the previous POU's object is dropped here, so
			// GenerateCode must already have been called for it.
			m_code = FrontEnd.CreateDefaultCompiledCode() as IRiscCompiledCode2;
			m_globaldatainfo.Invalidate();
			m_RegMan.Reset();
			m_bInstancePointerUsed = false;

			// Only the low 16 bits of -nStackSize are encoded, so the frame size is limited to
			// what a signed 16-bit displacement holds.
			ushort usInstruction = 0x4E50;		// link
			SetReg(ref usInstruction, R_FP, 0);
			AppendInstruction(usInstruction, (ushort)(-nStackSize));

			// Appended before any body code so the pushes filled in later run directly after the
			// frame is built.
			m_instrPrologPush = new MultipleInstructionEntry();
			AppendInstruction(m_instrPrologPush);

			// The relocation code is excluded, and the lookup must find exactly one signature;
			// otherwise an internal error is reported and R_BP is left unloaded.
			if (bSystemEntry && cpou.Name != "__RELOCATE__CODE")
			{
				ISignature[] sigs = m_scope.FindSignature("SysCpuDebugHandler");
				if (sigs != null && sigs.Length == 1)
				{
					// Loads the relocated address of the handler's data location, then reads
					// through it so R_BP ends up holding the value stored there.
					CodeLoadConstant((uint)sigs[0].FPDataLocation.Offset, R_BP, true, sigs[0].FPDataLocation.Area);
					CodeLoad(TypeClass.POINTER, R_BP, null, 0, R_BP, -1);
				}
				else
				{
					Assert(false, "No debug handler");
				}
			}
		}

		/// <summary>
		/// Builds one register list and uses it twice: pushes go into the prolog placeholder in
		/// list order, pops are appended here in reverse, so the stack unwinds symmetrically. The
		/// list holds every pool register with EverUsed set (data first, then address), R_IP if it
		/// was read, and R_GP and R_BP for system exits. Call once per prolog, after all body code,
		/// because EverUsed is only final then.
		/// </summary>
		public void GeneratePOUEpilog(bool bSystemExit, int nStackSize)
		{
			// restore scratch registers etc
			_regListTemp.Clear();

			foreach (IRegister reg in m_RegMan.GetRegisterList(RegisterType.Data))
			{
				if (reg.EverUsed)
				{
					_regListTemp.Add(reg);
				}
			}

			foreach (IRegister reg in m_RegMan.GetRegisterList(RegisterType.Address))
			{
				if (reg.EverUsed)
				{
					_regListTemp.Add(reg);
				}
			}

			if (m_bInstancePointerUsed)
			{
				_regListTemp.Add(R_IP);
			}

			// Both registers pass IsCalleeSavedRegister under Initialize's numbering, so for
			// system exits they are always added.
			if (bSystemExit)
			{
				if (IsCalleeSavedRegister(R_GP))
				{
					_regListTemp.Add(R_GP);
				}

				if (IsCalleeSavedRegister(R_BP))
				{
					_regListTemp.Add(R_BP);
				}
			}

			// generate push sequence in prolog
			for (int i = 0; i < _regListTemp.Count; i++)
			{
				// Filling the placeholder after the body is generated is what lets the entry
				// sequence depend on registers used later.
				m_instrPrologPush.Add(MakePush(_regListTemp[i]));
			}

			// generate pop sequence in epilog
			for (int i = _regListTemp.Count - 1; i >= 0; i--)
			{
				AppendInstruction(MakePop(_regListTemp[i]));
			}

			// unlk restores SP and the caller's frame pointer from R_FP; it must come after the
			// pops, which use the stack area below the frame.
			ushort usInstruction = 0x4E58;		// unlk
			SetReg(ref usInstruction, R_FP, 0);
			AppendInstruction(usInstruction);

			AppendInstruction(0x4E75);		// rts
		}

		/// <summary>
		/// Branch distances are settled first, because the code object's final layout depends on
		/// the encoded branch forms.
		/// </summary>
		public ICompiledCode GenerateCode(ICompiledPOU cpou)
		{
			OptimizeJumpInstructions();
			m_code.Generate(cpou);
			return m_code;
		}

		/// <summary>
		/// Recomputes every branch distance until a full pass changes none, which covers the case
		/// where updating one branch shifts the distances GetDistance reports for others. A second
		/// pass then encodes each branch. A label usage that is not a branch must be a jump table,
		/// otherwise an internal error is reported.
		/// </summary>
		private void OptimizeJumpInstructions()
		{
			IList<IRiscCompiledCodeEntry> instructions = m_code.InstructionList;
			ICollection<IRiscLabel> labels = m_code.LabelTable.Values;

			bool bChanged;
			do
			{
				bChanged = false;

				foreach (IRiscLabel label in labels)
				{
					int[] ausageIndexes = label.Usages;
					int nTargetIndex = label.InstructionIndex;
					for (int u = 0; u < ausageIndexes.Length; u++)
					{
						BranchInstruction branchInstr = instructions[ausageIndexes[u]] as BranchInstruction;
						if (branchInstr != null)
						{
							// GetDistance is asked for the distance from the branch's own index to
							// the label's index.
							int nDistance = m_code.GetDistance(nTargetIndex, ausageIndexes[u]);
							if (branchInstr.Distance != nDistance)
							{
								branchInstr.Distance = nDistance;
								bChanged = true;
							}
						}
						else
						{
							Assert(instructions[ausageIndexes[u]] is JumpTable, "Invalid branch instruction");
						}
					}
				}
			}
			while (bChanged);

			// Encoding is done only once the distances are stable.
			foreach (IRiscLabel label in labels)
			{
				int[] ausageIndexes = label.Usages;
				for (int u = 0; u < ausageIndexes.Length; u++)
				{
					BranchInstruction branchInstr = instructions[ausageIndexes[u]] as BranchInstruction;
					if (branchInstr != null)
					{
						branchInstr.Code(this);
					}
					else
					{
						Assert(instructions[ausageIndexes[u]] is JumpTable, "Invalid branch instruction");
					}
				}
			}
		}


		private void CodeJump(Operator op, string stLabel, bool bSigned)
		{
			AppendInstruction(new BranchInstruction(op, bSigned));
			m_code.UseLabel(stLabel);
		}


		/// <summary>
		/// Compares RegCond with zero and branches when it is non-zero, or when it is zero if
		/// bJumpIfFalse. Only equality is tested, so signedness does not matter.
		/// </summary>
		public void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse)
		{
			Operator op = Operator.Ne;
			if (bJumpIfFalse)
				op = Operator.Eq;

			CodeCompareConst(RegCond, 0);
            
			AppendInstruction(new BranchInstruction(op, false));
			m_code.UseLabel(stLabel);
		}


		public void CodeJump(string stLabel)
		{
			AppendInstruction(new BranchInstruction(Operator.Jump, false));
			m_code.UseLabel(stLabel);
		}


		/// <summary>
		/// Returns false, with no code, for 64-bit, string and real operands so the caller builds
		/// the comparison another way. Otherwise Reg1 is compared with Reg2 and the branch
		/// condition is signed or unsigned according to the type.
		/// </summary>
		public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, string stLabel) 
		{
			if (Adapter.IsLType(tcOperands) || Adapter.IsString(tcOperands) || Adapter.IsReal(tcOperands))
				return false;

			CodeCompareRegs(Reg1, Reg2);
			AppendInstruction(new BranchInstruction(op, Adapter.IsSigned(tcOperands)));
			m_code.UseLabel(stLabel);
			return true;
		}


		/// <summary>
		/// Same refusals as the register form; the constant is truncated to 32 bits for the compare
		/// immediate.
		/// </summary>
		public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel)
		{
			if (Adapter.IsLType(tcOperands) || Adapter.IsString(tcOperands) || Adapter.IsReal(tcOperands))
				return false;

			CodeCompareConst(Reg, (uint)l);
			AppendInstruction(new BranchInstruction(op, Adapter.IsSigned(tcOperands)));
			m_code.UseLabel(stLabel);
			return true;
		}

		/// <summary>
		/// Keeps the cached R_GP. Used for labels reached only from the jumps this class emits
		/// around its own sequences, where nothing in between reloads R_GP.
		/// </summary>
		public void DefineLabelNoInvalidate(string stLabel)
		{
			m_code.DefineLabel(stLabel);
		}

		/// <summary>
		/// The only label form that drops the R_GP cache, for labels other code can jump to.
		/// </summary>
		public string DefineLabel(string stLabel)
		{
			m_globaldatainfo.Invalidate();
			return m_code.DefineLabel(stLabel);
		}


		/// <summary>
		/// Checks internal calls only: the first in-use register numbered outside 2..7 triggers the
		/// "Expression too complex" error and the scan stops. External calls instead save such
		/// registers in CodeCall. Always returns null, which FinishCall ignores.
		/// </summary>
		public object PrepareCall(bool bExternal)
		{
			if (bExternal)
			{
				return null;
			}
			else
			{
				foreach (IRegister Reg in m_RegMan.GetRegisterList(RegisterType.Data))
				{
					if (Reg.Usage > 0 && !IsCalleeSavedRegister(Reg))
					{
						Assert(false, "Expression too complex: Use temporary results!");																
						return null;
					}
				}

				foreach (IRegister Reg in m_RegMan.GetRegisterList(RegisterType.Address))
				{
					if (Reg.Usage > 0 && !IsCalleeSavedRegister(Reg))
					{
						Assert(false, "Expression too complex: Use temporary results!");								
						return null;
					}
				}

				return null;
			}
		}


		public void FinishCall(bool bExternal, object o)
		{
		}

		/// <summary>
		/// External calls save every in-use register outside 2..7. The current SP is first copied
		/// into a buffer register, the registers are pushed, and the buffer is pushed last so the
		/// pre-save SP is on top; with nothing to save, SP itself is pushed. Example with D0 and A1
		/// in use: buffer = SP, push D0, push A1, push buffer, jsr, pop buffer, pop A1, pop D0.
		/// Internal calls are a plain jsr through RegAddress.
		/// </summary>
		public void CodeCall(IRegister RegAddress, bool bExternal)
		{
			Assert(RegAddress.Type == RegisterType.Address, "Invalid register usage");

			IRegister RegBuffer = null;

			if (bExternal)
			{
                _regListTemp.Clear();

				foreach (IRegister Reg in m_RegMan.GetRegisterList(RegisterType.Data))
				{
					if (Reg != RegBuffer && Reg.Usage > 0 && !IsCalleeSavedRegister(Reg))
					{
						_regListTemp.Add(Reg);
					}
				}

				foreach (IRegister Reg in m_RegMan.GetRegisterList(RegisterType.Address))
				{
					if (Reg != RegBuffer && Reg.Usage > 0 && !IsCalleeSavedRegister(Reg))
					{
						_regListTemp.Add(Reg);
					}
				}
                            
				if (_regListTemp.Count > 0)
				{
					// Allocated after the scans, so the buffer itself is never in the saved list.
					RegBuffer = AllocateRegister(TypeClass.DWORD);

					CodeMove(R_SP, RegBuffer);
					for (int i = 0; i < _regListTemp.Count; i++)
					{
						AppendInstruction(MakePush(_regListTemp[i]));
					}

					AppendInstruction(MakePush(RegBuffer));
				}
				else
				{
					AppendInstruction(MakePush(R_SP));	// copy parameter base
				}
			}

			// A callee may load R_GP differently, so the cached global address is dropped before
			// the jump.
			m_globaldatainfo.Invalidate();

			ushort usInstruction = 0x4E80;		// jsr
			SetAdr(ref usInstruction, AdrMode.AddressRegisterIndirect, RegAddress);
			AppendInstruction(usInstruction);

			if (bExternal)
			{
				if (_regListTemp.Count > 0)
				{
					AppendInstruction(MakePop(RegBuffer));

					FreeRegister(RegBuffer);

					// Restores in reverse push order, undoing the saves above.
					for (int i = _regListTemp.Count - 1; i >= 0; i--)
					{
						AppendInstruction(MakePop(_regListTemp[i]));
					}
				}
				else
				{
					// Drops the single SP copy pushed before the call; 4 is the size of one long
					// push.
					CodeOperatorConst(Operator.Plus, TypeClass.DINT, R_SP, 4);	// cleanup parameter
				}
			}
		}

		/// <summary>
		/// Chooses movea.l for an address destination and move.l for a data destination. A register
		/// pair is only copied into data registers, the partner following by recursion; a pair
		/// source with an address destination fails the CheckRegister assertion. Any other
		/// destination type reports "Invalid register type".
		/// </summary>
		public void CodeMove(IRegister RegSource, IRegister RegDest)
		{
			if (RegSource.PartnerReg != null)
				Assert(CheckRegister(RegisterType.Data, RegSource, RegDest), "Invalid register usage"); 

			if (RegDest.Type == RegisterType.Address)
			{
                ushort effectiveAddress = 0x2040;  //movea.l
                // Destination register number goes into bits 9-11.
                SetReg(ref effectiveAddress, RegDest, 9);

				if (RegSource.Type == RegisterType.Address)
				{
					SetAdr(ref effectiveAddress, AdrMode.AddressRegisterDirect, RegSource);
					AppendInstruction(effectiveAddress);
					return;
				}

				if (RegSource.Type == RegisterType.Data)
				{
					SetAdr(ref effectiveAddress, AdrMode.DataRegisterDirect, RegSource);
					AppendInstruction(effectiveAddress);
					return;
				}
			}
			else if (RegDest.Type == RegisterType.Data)
			{
                ushort effectiveAddress = 0x2000; //move.l

				if (RegSource.Type == RegisterType.Data)
				{
					SetAdr(ref effectiveAddress, AdrMode.DataRegisterDirect, RegSource);
					SetAdrDest(ref effectiveAddress, AdrMode.DataRegisterDirect, RegDest);
					AppendInstruction(effectiveAddress);
				}
				else if (RegSource.Type == RegisterType.Address)
				{
					SetAdr(ref effectiveAddress, AdrMode.AddressRegisterDirect, RegSource);
					SetAdrDest(ref effectiveAddress, AdrMode.DataRegisterDirect, RegDest);
					AppendInstruction(effectiveAddress);
				}

                // Pairs are copied low register first, then partner; the destination must also be
                // a pair.
                if (RegSource.PartnerReg != null)
                {
					Assert(RegDest.PartnerReg != null, "Incompatible register type");
					CodeMove(RegSource.PartnerReg, RegDest.PartnerReg);
				}
				return;
			}

			Assert(false, "Invalid register type"); 
		}

		/// <summary>
		/// Address and data registers both work, since the add goes through CodeOperatorConst with
		/// Reg1 = RegDest.
		/// </summary>
		public void CodeIncrement(IRegister Reg, byte byCount)
		{
			CodeOperatorConst(Operator.Plus, TypeClass.DWORD, Reg, byCount, ref Reg, false);
		}


		public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
		{
			if (bVersionGreaterEqualV35810)
				FrontEnd3.CodeInlineStringCopy(RegSrc, RegDest, uiSize, tc);
			else
				FrontEnd.CodeStringCopy(RegSrc, RegDest, uiSize, tc);
		}
	

		public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count)
		{
			if (bVersionGreaterEqualV35810)
				FrontEnd3.CodeInlineMemcopy(RegSrc, RegDest, count);
			else
				FrontEnd.CodeMemcopy(RegSrc, RegDest, count);
		}




		/// <summary>
		/// Every type and access kind is reported as directly accessible.
		/// </summary>
		public bool HasDirectAccess(TypeClass tc, Access access)
		{
			return true;
		}



		/// <summary>
		/// Bits in registers are not supported; only an internal error is reported.
		/// </summary>
		public void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
		{
			Assert(false, "Register bit access not implemented");
		}

		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
		{
		}


		/// <summary>
		/// Turns the bit number into a byte offset plus a bit within that byte, using
		/// GetMotorolaBitNr to find the byte in memory that holds the bit. Reads use btst and then
		/// Scc to put 0 or 1 in RegDest. Writes test RegSrc: Set sets the bit only when RegSrc is
		/// non-zero, Reset clears it only when non-zero, Write sets it when non-zero and clears it
		/// when zero. Example: bit 9 of a WORD maps to 1, so byte 0, bit 1.
		/// </summary>
		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc)
		{
			Assert(nBitNr < 64 && nBitNr >= 0, "Bit number > 64");
			nBitNr = GetMotorolaBitNr(m_adapter.GetTypeSize(tc), nBitNr);
			byte byteOffset = (byte)(nBitNr / 8);
			uint uibitOffset = (uint)nBitNr % 8;
			if (access == Access.BitAccessRead)
			{
				Assert(RegSrc.Type == RegisterType.Address, "Invalid register type");
				Assert(RegDest.Type == RegisterType.Data, "Invalid register type");
				// The bit number travels in the extension word after the opcode, ahead of any
				// displacement.
				CodeAddressRegisterIndirect(RegSrc, byteOffset, 0x0800, (ushort)uibitOffset /* btst */);
				CodeSetcc(Operator.NotEqual, RegDest, false);
				return;
			}
			else if (access != Access.BitAccessSet && access != Access.BitAccessReset && access != Access.BitAccessWrite)
			{
				// Access kinds other than read and the three write kinds emit nothing.
				return;
			}

			// write-access: if <regSrc> is zero an other operation shall be performed than for non-zero values
			Assert(RegSrc.Type == RegisterType.Data, "Invalid register type");
			// For writes RegDest is the memory address and RegSrc the value, the reverse of the
			// read case.
			Assert(RegDest.Type == RegisterType.Address, "Invalid register type");
			string stSetResetEnd = m_adapter.MakeUniqueLabel("__SetResetLabel__");
			// Jumps to the end label when RegSrc is zero.
			CodeJump(RegSrc, stSetResetEnd, true);

			switch (access)
			{
				case Access.BitAccessSet:
					CodeAddressRegisterIndirect(RegDest, byteOffset, 0x08C0, (ushort)uibitOffset /* bset */);
					DefineLabel(stSetResetEnd);
					return;
				case Access.BitAccessReset:
					CodeAddressRegisterIndirect(RegDest, byteOffset, 0x0880, (ushort)uibitOffset /* bclr */);
					DefineLabel(stSetResetEnd);
					return;
				case Access.BitAccessWrite:
				{
					CodeAddressRegisterIndirect(RegDest, byteOffset, 0x08C0, (ushort)uibitOffset /* bset */);
					string stLabel2 = m_adapter.MakeUniqueLabel("__SRBackendLabel2__");
					CodeJump(stLabel2);
					DefineLabel(stSetResetEnd);
					CodeAddressRegisterIndirect(RegDest, byteOffset, 0x0880, (ushort)uibitOffset /* bclr */);
					DefineLabel(stLabel2);
					return;
				}
				default:
					return;
			}
		}

		/// <summary>
		/// Renumbers a bit counted from the value's least significant bit into byteIndex*8 +
		/// bitInByte, where byte 0 is the lowest memory address and holds the most significant
		/// byte. The bit within its byte is kept. Example for 4 bytes: bit 3 becomes 27 (byte 3),
		/// bit 26 becomes 2 (byte 0). Sizes 0 and 1 are returned unchanged.
		/// </summary>
		private int GetMotorolaBitNr(int nTypeSize, int nBitNr)
		{
			switch (nTypeSize)
			{
				// Two bytes swap: bits 0-7 move up by 8, bits 8-15 down by 8.
				case 2:
					int nDiff = 8;
					if (nBitNr >= 8)
					{
						nDiff = -8;
					}
					nBitNr += nDiff;
					break;
				case 4:
					int nDiff4 = 0;
					if (nBitNr >= 24)
					{
						nDiff4 = -24;
					}
					else if (nBitNr >= 16)
					{
						nDiff4 = -8;
					}
					else if (nBitNr >= 8)
					{
						nDiff4 = +8;
					}
					else
					{
						nDiff4 = +24;
					}
					nBitNr += nDiff4;
					break;
				// Eight bytes: the high word (bits 32-63) lies in bytes 0-3, the low word in bytes
				// 4-7, each mapped like a 4-byte value.
				case 8:
					if (nBitNr >= 32)
					{
						return GetMotorolaBitNr(4, nBitNr - 32);
					}
					else
					{
						return 32 + GetMotorolaBitNr(4, nBitNr);
					}
				case 0:
				case 1:
					break;
				default:
					Assert(false, "Invalid type size");
					break;
			}
			return nBitNr;
		}

		/// <summary>
		/// Lowers SP by nSize through CodeOperatorConst, which picks subq or suba. A size of 0
		/// emits nothing. Otherwise nSize must be a positive multiple of 4, checked after the code
		/// is emitted. Example: 4 gives subq.l #4; 12 gives suba.l #12.
		/// </summary>
		public void CodeAllocateStack(int nSize)
		{
			if (nSize == 0)
				return;
			bool done = CodeOperatorConst(Operator.Minus, TypeClass.DINT, R_SP, nSize, ref R_SP, false);
			Assert(done && nSize > 0 && nSize % 4 == 0, "Invalid stack size");
		}


		/// <summary>
		/// Mirror of CodeAllocateStack with an add; the same size rules apply.
		/// </summary>
		public void CodeFreeStack(int nSize)
		{
			if (nSize == 0)
				return;
			bool done = CodeOperatorConst(Operator.Plus, TypeClass.DINT, R_SP, nSize, ref R_SP, false);
			Assert(done && nSize > 0 && nSize % 4 == 0, "Invalid stack size");
		}


		/// <summary>
		/// The low 32 bits go into RegDest and, for 64-bit types, the high 32 bits into its
		/// partner. Example: 0x100000005 as LINT gives RegDest = 5 and partner = 1.
		/// </summary>
		public void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest)
		{
			Assert(Adapter.IsScalar(tc), "Unknown constant type");

			ulong ul = (ulong)l;
			CodeLoadConstant((uint)ul, RegDest, false, -1);
			if (Adapter.IsLType(tc))
				CodeLoadConstant((uint)(ul >> 32), RegDest.PartnerReg, false, -1);
		}

		/// <summary>
		/// Chooses the shortest form: clr for 0, moveq for values that fit a signed byte, move.l
		/// with a 32-bit immediate otherwise. Address registers get movea.w, whose 16-bit immediate
		/// is sign-extended, or movea.l. bRelocate forces the long form so iArea can be attached as
		/// the relocation area. Example: 0xFFFFFFF0 fits a signed byte and becomes moveq #-16.
		/// </summary>
		private void CodeLoadConstant(uint ui, IRegister RegDest, bool bRelocate, int iArea)
		{
			if (RegDest.Type == RegisterType.Data)
			{
				if (ui == 0 && !bRelocate)
				{
					CodeClearDataRegister(RegDest);
				}
				else if (FitsInSigned8(ui) && !bRelocate)
				{
					// moveq
					ushort usInstruction = 0x7000;
					SetReg(ref usInstruction, RegDest, 9);
					// Only the low byte is stored; moveq sign-extends it back to 32 bits, which is
					// why FitsInSigned8 is required.
					SetBits(ref usInstruction, 0, 8, (byte)ui);

					AppendInstruction(usInstruction);
				}
				else
				{
					ushort usInstruction = 0x2000;	// move.l #imm
					SetAdrDest(ref usInstruction, AdrMode.DataRegisterDirect, RegDest);
					SetAdr(ref usInstruction, AdrMode.ImmediateData, null);
					// The immediate follows the opcode as two words, high half first.
					Instruction i = AppendInstruction(usInstruction, (ushort)((uint)ui >> 16), (ushort)ui);
					if (bRelocate)
					{
						Assert(iArea >= 0, "Invalid area");
						i.Area = iArea;
					}
				}
			}
			else if (RegDest.Type == RegisterType.Address)
			{
				// FitsInSigned16 guarantees that sign-extending the 16-bit word gives back the
				// full value.
				if (FitsInSigned16(ui) && !bRelocate)
				{
                    ushort usInstruction = 0x3040; 					//movea.w
					SetReg(ref usInstruction, RegDest, 9);
					SetAdr(ref usInstruction, AdrMode.ImmediateData, null);

					AppendInstruction(usInstruction, (ushort)ui);
				}
				else
				{
					ushort usInstruction = 0x2040;  // movea.l
					SetReg(ref usInstruction, RegDest, 9);
					SetAdr(ref usInstruction, AdrMode.ImmediateData, null);
					Instruction i = AppendInstruction(usInstruction, (ushort)((uint)ui >> 16), (ushort)ui);
					if (bRelocate)
					{
						Assert(iArea >= 0, "Invalid area");
						i.Area = iArea;
					}
				}
			}
			else
			{
				Assert(false, "Invalid register type");
			}
		}

        public void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest)
		{
		}

        /// <summary>
        /// Places the string bytes inline in the code stream and leaves their address in RegDest,
        /// which must be an address register.
        /// </summary>
        public void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister RegDest)
		{
			Assert(RegDest.Type == RegisterType.Address, "Invalid register usage");

			StringConstantEntry constEntry = new StringConstantEntry(st, bytes);
			// The lea takes a PC-relative displacement of 4, or 6 where the jump that skips the string
			// needs the long form. The string bytes are placed directly after that jump, so execution
			// never runs into the data.
			ushort usInstruction = 0x41C0;               // lea d16(PC)
			SetReg(ref usInstruction, RegDest, 9);
			SetAdr(ref usInstruction, AdrMode.ProgramCounterIndirectWithDisplacement, null);

			// Example: a CodeSize of 10 fits a signed byte and is not zero, so displacement 4 is
			// used; a CodeSize of 200 gives 6.
			AppendInstruction(usInstruction, (ushort)(FitsInSigned8(constEntry.CodeSize) && constEntry.CodeSize != 0 ? 4 : 6));

			string stEnd             = m_adapter.MakeUniqueLabel("EndString");  
			CodeJump(stEnd);

			m_code.AppendEntry(constEntry);
			// Only the jump above reaches this label and nothing in between reloads R_GP, so the
			// cache is kept.
			DefineLabelNoInvalidate(stEnd);
		}

		/// <summary>
		/// Completes an instruction's source operand (bLoad) or destination operand for base +
		/// offset, or base + index*scale + offset, then appends the first word, the optional second
		/// opcode word, and the extension word or displacement. With an index the offset must fit a
		/// signed byte and the index must be a data register; without one it must fit 16 bits, and
		/// offset 0 uses plain indirect mode with no extra word.
		/// </summary>
		private void CodeEffectiveAddress(ushort usInstruction1, ushort? usInstruction2, bool bLoad, IRegister RegBase, IRegister RegIndex, int nOffset, int nScale)
		{
			if (RegIndex != null)
			{
				Assert(RegIndex.Type == RegisterType.Data, "Invalid register type");
				Assert(FitsInSigned8((uint)nOffset), "Invalid offset");
				if (bLoad)
				{
					SetAdr(ref usInstruction1, AdrMode.AddressRegisterIndirectWithScaledIndexAnd8BitDisplacement, RegBase);
				}
				else
				{
					SetAdrDest(ref usInstruction1, AdrMode.AddressRegisterIndirectWithScaledIndexAnd8BitDisplacement, RegBase);
				}

				// Brief extension word: bit 15 selects data or address index, bits 12-14 hold the
				// index register, bit 11 selects a 32-bit index, bits 9-10 the scale, bits 0-7 the
				// displacement.
				ushort usEffectiveAddress = 0; 																				//extension word

				SetBit(ref usEffectiveAddress, 15, RegIndex.Type == RegisterType.Address);
				SetReg(ref usEffectiveAddress, RegIndex, 12);
                SetBit(ref usEffectiveAddress, 11, true);

				SetBits(ref usEffectiveAddress, 0, 8, (byte)nOffset);

				// Scale 2 is encoded as 1 and scale 4 as 2. Scales of 1, 0 or -1 leave the field
				// at zero, meaning no scaling.
				if (nScale > 1)
				{
					if (nScale == 2)
					{
						SetBits(ref usEffectiveAddress, 9, 2, 1);
					}
					else if (nScale == 4)
					{
						SetBits(ref usEffectiveAddress, 9, 2, 2);
					}
					else if (nScale == 8)
					{
					    if (bVersionGreaterEqualV35800)
					    {
					        IRegister multreg = AllocateRegister(TypeClass.DINT);
					        CodeLoadConstant(nScale, TypeClass.DINT, multreg);
					        CodeOperator(Operator.Mul, TypeClass.DINT, multreg, RegIndex);
					        FreeRegister(multreg);
					    }
					    else
					    {
					        Assert(false, "Unknown scale");
					    }
					}
				}

				if (usInstruction2 != null)
					AppendInstruction(usInstruction1, usInstruction2.Value, usEffectiveAddress);
				else
					AppendInstruction(usInstruction1, usEffectiveAddress);

			}
			else
			{
				Assert(FitsInSigned16((uint)nOffset), "Invalid offset");

				AdrMode adrMode = AdrMode.AddressRegisterIndirectWithDisplacement;
				// Offset 0 drops the displacement word entirely, saving two bytes.
				if (nOffset == 0)
				{
					adrMode = AdrMode.AddressRegisterIndirect;
				}
					
				if (bLoad)
                {
					SetAdr(ref usInstruction1, adrMode, RegBase);
				}
				else
				{
					SetAdrDest(ref usInstruction1, adrMode, RegBase);
				}
				if (nOffset == 0)
				{
					if (usInstruction2 != null)
						AppendInstruction(usInstruction1, usInstruction2.Value);
					else
						AppendInstruction(usInstruction1);
				}
				else
				{   
					if (usInstruction2 != null)
						AppendInstruction(usInstruction1, usInstruction2.Value, (ushort)nOffset);
					else
						AppendInstruction(usInstruction1, (ushort)nOffset);
				}
			}
		}

		/// <summary>
		/// Loads a value of type tc from RegBase + RegIndex*nScale + nOffset into RegDest. Offsets
		/// out of displacement range are first folded into a temporary base register; the +4 in the
		/// test keeps it valid for the second word of an 8-byte value. Example: nOffset 32765 plus
		/// 4 is 32769, which does not fit, so a new base of RegBase + 32765 is used with offset 0.
		/// </summary>
		public void CodeLoad(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
		{
			int nSizeBytes = Adapter.GetTypeSize(tc);
			Assert(nSizeBytes <= 8, "Invalid type size");

			bool bRegBaseReplaced = false;

			if (!FitsInSigned16((uint)(nOffset + 4)) || (RegIndex != null && !FitsInSigned8((uint)(nOffset + 4))))
			{
				// neccesary change of regbase to avoid overflow 
				bRegBaseReplaced = true;

				IRegister RegBaseNew = AllocateRegister(TypeClass.POINTER);
				CodeMove(RegBase, RegBaseNew);

				CodeOperatorConst(Operator.Plus, TypeClass.DINT, RegBaseNew, nOffset, ref RegBaseNew, false);
				RegBase = RegBaseNew;
				nOffset = 0;
			}

			// Eight-byte values are two 32-bit loads: the word at offset + 4 into RegDest and the
			// word at offset into the partner, matching CodeLoadConstant, which keeps the high
			// half in the partner.
			if (nSizeBytes == 8) // Load to Register Pair for QWORD
			{
				if (RegIndex != null)
				{
					// The index is shifted left by 3 in place, changing the caller's register, and
					// the recursive loads pass scale -1, so RegIndex already counts bytes.
					CodeOperatorConst(Operator.Shl, TypeClass.DWORD, RegIndex, 3 /* 8=2^3 */, ref RegIndex, false);
				}

				CodeLoad(TypeClass.DWORD, RegBase, RegIndex, nOffset + 4, RegDest, -1);
				CodeLoad(TypeClass.DWORD, RegBase, RegIndex, nOffset, RegDest.PartnerReg, -1);
			}
			else
			{
				ushort usInstruction = 0;

				// Address registers can only receive 32-bit values here; any other size is
				// reported.
				if (RegDest.Type == RegisterType.Address) 
				{
					Assert(nSizeBytes == 4, "Invalid type size");

					usInstruction = 0x2040;  //movea.l
					SetReg(ref usInstruction, RegDest, 9);

					CodeEffectiveAddress(usInstruction, null, true, RegBase, RegIndex, nOffset, nScale);
				}
				else
				{
					switch (nSizeBytes)
					{
						case 1:
							usInstruction = 0x1000;           // move.b
							break;

						case 2:
							usInstruction = 0x3000;           // move.w
							break; 

						case 4:
							usInstruction = 0x2000;           // move.l
							break; 

						default:
							Assert(false, "Invalid type size");
							break;
					}

					bool bSigned = Adapter.IsSigned(tc);
					// A byte or word move replaces only the low part of a data register, so
					// unsigned values need the upper bits cleared first; signed ones are
					// sign-extended afterwards instead.
					if (!bSigned && nSizeBytes < 4)   //Preload data register with 0 for unsigned types smaller 4
					{
						CodeClearDataRegister(RegDest);
					}

					SetAdrDest(ref usInstruction, AdrMode.DataRegisterDirect, RegDest);
					CodeEffectiveAddress(usInstruction, null, true, RegBase, RegIndex, nOffset, nScale);

					if (bSigned && nSizeBytes < 4)
					{
						CodeSignExtend(RegDest, tc);
					}
				}
			}

			// Only the temporary base is freed, never the caller's register.
			if (bRegBaseReplaced)
			{
				FreeRegister(RegBase);
			}
		}

		public void CodeLoadMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
		{
			if (!bVersionGreaterEqualV351100)
			{
				CodeLoad(tc, RegBase, RegIndex, nOffset, RegDest, nScale);
				return;
			}

			IRegister RegAddress = AllocateRegister(TypeClass.POINTER);
			CodeLoadAddress(RegBase, RegIndex, nOffset, RegAddress, nScale);

			if (Adapter.IsLType(tc))
			{
				CodeLoadMisaligned32(TypeClass.DWORD, RegAddress, 0, RegDest);
				CodeLoadMisaligned32(TypeClass.DWORD, RegAddress, 4, RegDest.PartnerReg);
			}
			else
			{
				CodeLoadMisaligned32(tc, RegAddress, 0, RegDest);
			}

			FreeRegister(RegAddress);
		}

		/// <summary>
		/// Builds up to 4 bytes with the byte at the lowest address as least significant. Byte i is
		/// loaded, shifted left by 8*i through a mask register and ORed into RegDest. For signed
		/// types the last byte is loaded as SINT so its sign extension fills the upper bits.
		/// Example: an INT with bytes 0x34, 0xFF gives 0x34 OR (0xFFFFFFFF &lt;&lt; 8) =
		/// 0xFFFFFF34.
		/// </summary>
		private void CodeLoadMisaligned32(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegDest)
		{
			// RegDest is overwritten by the first byte while RegBase is still needed for the
			// following bytes, so the two must differ.
			Assert(RegBase != RegDest, "Invalid misaligned load");
			Assert(RegDest.Type == RegisterType.Data, "Invalid register type");
			Assert(RegBase.Type == RegisterType.Address, "Invalid register type");

			bool bSigned = Adapter.IsSigned(tc);
			int nSize = Adapter.GetTypeSize(tc);
			Assert(nSize > 0 && nSize <= 4, "Invalid misaligned load");

			IRegister RegBuffer = AllocateRegister(TypeClass.DWORD);
			IRegister RegMask = AllocateRegister(TypeClass.DWORD);

			CodeLoad(TypeClass.BYTE, RegBase, null, nOffset, RegDest, -1);

			for (int i = 1; i < nSize; i++)
			{
				nOffset++;

				TypeClass tcLoad = TypeClass.BYTE;
				if (bSigned && i == nSize - 1)
				{
					tcLoad = TypeClass.SINT;
				}

				CodeLoad(tcLoad, RegBase, null, nOffset, RegBuffer, -1);
				// The shift count is loaded into a register because CodeOperatorConst only encodes
				// shifts up to 8.
				CodeLoadConstant(i*8, TypeClass.DWORD,RegMask);
				CodeOperator(Operator.Shl,TypeClass.DWORD, RegBuffer, RegMask, ref RegBuffer);
				CodeOperator(Operator.Or, TypeClass.DWORD, RegBuffer, RegDest, ref RegDest);
			}

			FreeRegister(RegBuffer);
			FreeRegister(RegMask);
		}

		/// <summary>
		/// Mirror of CodeLoad: the same folding of large offsets into a temporary base and the same
		/// 8-byte split, with RegSrc stored at offset + 4 and its partner at offset.
		/// </summary>
		public void CodeStore(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale)
		{
			int nSizeBytes = Adapter.GetTypeSize(tc);
			Assert(nSizeBytes <= 8, "Invalid type size");

			bool bRegBaseReplaced = false;
			if (!FitsInSigned16((uint)(nOffset + 4)) || (RegIndex != null && !FitsInSigned8((uint)(nOffset + 4))))
			{
				// neccesary change of regbase to avoid overflow
				bRegBaseReplaced = true;
				
                IRegister RegBaseNew = AllocateRegister(TypeClass.POINTER);
				CodeMove(RegBase, RegBaseNew);
				
                CodeOperatorConst(Operator.Plus, TypeClass.DINT, RegBaseNew, nOffset, ref RegBaseNew, false);
				RegBase = RegBaseNew;
				nOffset = 0;
			}

			if (nSizeBytes == 8)
			{
				if (RegIndex != null)
				{
					CodeOperatorConst(Operator.Shl, TypeClass.DWORD, RegIndex, 3/*8=2^3*/, ref RegIndex, false);
				}
				CodeStore(TypeClass.DWORD, RegBase, RegIndex, nOffset + 4, RegSrc, -1);
				CodeStore(TypeClass.DWORD, RegBase, RegIndex, nOffset, RegSrc.PartnerReg, -1);
			}
			else if (nSizeBytes < 4 && RegSrc.Type == RegisterType.Address)
			{
				// try to move variable to data-register for sub-register access
				IRegister RegTemp = AllocateRegister(TypeClass.DWORD);
				// Byte and word stores are only built with data-register sources here, so an
				// address register is first copied into a temporary data register and stored from
				// there.
				CodeMove(RegSrc, RegTemp);
				CodeStore(tc, RegBase, RegIndex, nOffset, RegTemp, nScale);
				FreeRegister(RegTemp);
			}
			else
			{                             
				ushort usInstruction = 0;
				switch (nSizeBytes)
				{
					case 1:
						usInstruction = 0x1000; 	 // move.b
						break;

					case 2:
						usInstruction = 0x3000;	     // move.w
						break;

					case 4:
						usInstruction = 0x2000;      // move.l
						break;

					default:
						Assert(false, "Invalid type size");
						break;
				}

				// The size chosen above sets the store width; the source register field is filled
				// the same way for all sizes.
				if (RegSrc.Type == RegisterType.Address)
				{
					SetAdr(ref usInstruction, AdrMode.AddressRegisterDirect, RegSrc);
				}
				else
				{
					SetAdr(ref usInstruction, AdrMode.DataRegisterDirect, RegSrc);
				}

				CodeEffectiveAddress(usInstruction, null, false, RegBase, RegIndex, nOffset, nScale);
			}

			if (bRegBaseReplaced)
			{
				FreeRegister(RegBase);
			}
		}

		public void CodeStoreMisaligned(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale)
		{
			if (!bVersionGreaterEqualV351100)
			{
				CodeStore(tc, RegBase, RegIndex, nOffset, RegSrc, nScale);
				return;
			}

			IRegister RegAddress = AllocateRegister(TypeClass.POINTER);
			CodeLoadAddress(RegBase, RegIndex, nOffset, RegAddress, nScale);

			if (Adapter.IsLType(tc))
			{
				CodeStoreMisaligned32(TypeClass.DWORD, RegAddress, 0, RegSrc);
				CodeStoreMisaligned32(TypeClass.DWORD, RegAddress, 4, RegSrc.PartnerReg);
			}
			else
			{
				CodeStoreMisaligned32(tc, RegAddress, 0, RegSrc);
			}

			FreeRegister(RegAddress);
		}

		/// <summary>
		/// Writes the low byte first at nOffset, then shifts a copy right by 8 for each further
		/// byte, so memory receives the value least significant byte first. Example: DWORD
		/// 0x11223344 is written as 44, 33, 22, 11. RegSrc itself is left unchanged.
		/// </summary>
		private void CodeStoreMisaligned32(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegSrc)
		{
			Assert(RegBase != RegSrc, "Invalid misaligned store");
			Assert(RegSrc.Type == RegisterType.Data, "Invalid register type");
			Assert(RegBase.Type == RegisterType.Address, "Invalid register type");

			int nSize = Adapter.GetTypeSize(tc);
			Assert(nSize > 0 && nSize <= 4, "Invalid misaligned load");

			IRegister RegBuffer = AllocateRegister(TypeClass.DWORD);

			// The partner link is removed for the copy so CodeMove copies only this one register,
			// then put back.
			IRegister RegSavePartner = RegSrc.PartnerReg;
			RegSrc.PartnerReg = null;
			CodeMove(RegSrc, RegBuffer);
			RegSrc.PartnerReg = RegSavePartner;

			CodeStore(TypeClass.BYTE, RegBase, null, nOffset, RegBuffer, -1);

			for (int i = 1; i < nSize; i++)
			{
				nOffset++;

				// Shr on DWORD is a logical shift, so zeros enter from the top; a shift by 8 is
				// the largest CodeOperatorConst accepts.
				if (!CodeOperatorConst(Operator.Shr, TypeClass.DWORD, RegBuffer, 8, ref RegBuffer, false))
				{
					Assert(false, "Invalid operator");
				}
				
                CodeStore(TypeClass.BYTE, RegBase, null, nOffset, RegBuffer, -1);
			}

			FreeRegister(RegBuffer);
		}

		/// <summary>
		/// Computes an address with lea into RegDest. Offsets too large for the chosen mode are
		/// folded into a temporary base first. Scale 8 is handled by shifting RegIndex left by 3 in
		/// place, changing the caller's register, and then using no scale.
		/// </summary>
		public void CodeLoadAddress(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
		{
			Assert(RegDest.Type == RegisterType.Address, "Invalid register type");
			Assert(RegBase.Type == RegisterType.Address, "Invalid register type");

			bool bRegBaseReplaced = false;
			if (!FitsInSigned16((uint)nOffset) || (RegIndex != null && !FitsInSigned8((uint)nOffset)))
			{
				bRegBaseReplaced = true;
				IRegister RegBaseNew = AllocateRegister(TypeClass.POINTER);
				CodeMove(RegBase, RegBaseNew);
				CodeOperatorConst(Operator.Plus, TypeClass.DINT, RegBaseNew, nOffset, ref RegBaseNew, false);
				RegBase = RegBaseNew;
				nOffset = 0;
			}

			if (RegIndex != null && nScale == 8)
			{
				// the cpu instruction only allows scales of 2 and 4
				CodeOperatorConst(Operator.Shl, TypeClass.DWORD, RegIndex, 3 /* 8==2^3 */, ref RegIndex, false);
				nScale = 0;
			}

			ushort usInstruction = 0x41C0;			//lea
			SetReg(ref usInstruction, RegDest, 9);
			CodeEffectiveAddress(usInstruction, null, true, RegBase, RegIndex, nOffset, nScale);

			if (bRegBaseReplaced)
			{
				FreeRegister(RegBase);
			}
		}

		/// <summary>
		/// RegDest = Reg1 op Reg2 for integer types up to 64 bits; reals are rejected. The
		/// arithmetic and logic helpers only take data registers, so address-register operands are
		/// copied into temporary data registers and the result is moved back. Comparisons leave 0
		/// or 1 in RegDest; string and 64-bit compares and min/max are emitted by the front end.
		/// </summary>
		public void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
		{
			Assert(!Adapter.IsReal(tc), "Invalid REAL/LREAL type");    
			if (Adapter.IsLInteger(tc))
				Assert(CheckRegister(RegisterType.Data, Reg1, Reg2, RegDest), "Invalid register usage");

			bool bIsLType = Adapter.IsLInteger(tc);

			switch (op)
			{
				case Operator.TestAndSet:
					Assert(false, "Operator TestAndSet not implemented");
					break;
				// BOOL and BIT flip only bit 0 with an xor by 1, so TRUE (1) becomes 0 rather than
				// 0xFFFFFFFE; other types use not.l and then re-extend to the type's width.
				case Operator.Not:
					if (tc == TypeClass.BOOL || tc == TypeClass.BIT)
					{
						CodeOperatorConst(Operator.Xor, tc, Reg1, 1, ref RegDest, false);
					}
					else
					{
						IRegister insideReg = RegDest;

						if (RegDest.Type == RegisterType.Address)
							insideReg = AllocateRegister(TypeClass.DWORD);

						if (Reg1 != insideReg)
							CodeMove(Reg1, insideReg);

						CodeOperator(Operator.Not, tc, null, insideReg);

						if (RegDest.Type == RegisterType.Address)
						{
							CodeMove(insideReg, RegDest);
							FreeRegister(insideReg);
						}

					}
					break;
				// Copies Reg1 into RegDest and skips the negation when Reg1 > 0, compared signed
				// or unsigned as tc says; otherwise neg.l is applied, through a temporary data
				// register when RegDest is an address register. 64-bit types are rejected.
				case Operator.Abs:
					{
						Assert(!bIsLType, "Invalid operation");
						string stLabelNegEnd = m_adapter.MakeUniqueLabel("AbsEnd");

						if (Reg1 != RegDest)
							CodeMove(Reg1, RegDest);
						CodeJump(Operator.Greater, tc, Reg1, 0, stLabelNegEnd);


						if (RegDest.Type != RegisterType.Data)
						{
							IRegister localReg = AllocateRegister(TypeClass.DWORD);
							CodeMove(Reg1, localReg);
							AppendInstruction(0x890, localReg);		// neg.l
							CodeMove(localReg, RegDest);
							FreeRegister(localReg);
						}
						else
						{
							if (Reg1 != RegDest)
								CodeMove(Reg1, RegDest);

							AppendInstruction(0x890, RegDest);		// neg.l
						}

						DefineLabelNoInvalidate(stLabelNegEnd);

						break;
					}

				// Commutative operations. Whichever of Reg1 and Reg2 is already RegDest
				// accumulates the result; otherwise Reg2 is moved into RegDest first and Reg1
				// becomes the other operand. Example: RegDest = Reg2 needs no move, and Reg2 op=
				// Reg1 is emitted.
				case Operator.Plus:
				case Operator.Mul:
				case Operator.And:
				case Operator.VarBitAnd:
				case Operator.Or:
				case Operator.VarBitOr:
				case Operator.Xor:
				case Operator.VarBitXor:
				case Operator.Add:
				case Operator.Multiplication:
				{
					IRegister RegLeft;	// specifies where the operation result is stored 
					IRegister RegRight;

					bool bRegRightReplaced = false;

					if (Reg2 == RegDest)
					{
						RegRight = Reg1;
						RegLeft = RegDest;
					}
					else if (Reg1 == RegDest)
					{
						RegRight = Reg2;
						RegLeft = RegDest;
					}
					else
					{
						RegRight = Reg1;
						CodeMove(Reg2, RegDest);
						RegLeft = RegDest;
					}

					bool bRegLeftReplaced = false;

					// Add goes through CodeAddSub, which also accepts address registers, so no
					// copies are needed there.
					if (op == Operator.Plus || op == Operator.Add)
					{
						CodeAddSub(op, tc, RegRight, RegLeft);
					}
					else
					{
						if (RegLeft.Type == RegisterType.Address)
						{
							IRegister RegLeftNew = AllocateRegister(TypeClass.DWORD);
							CodeMove(RegLeft, RegLeftNew);
							if (bRegLeftReplaced)
								FreeRegister(RegLeft);
							RegLeft = RegLeftNew;
							bRegLeftReplaced = true;
						}

						if (RegRight.Type == RegisterType.Address)
						{
							IRegister RegRightNew = AllocateRegister(TypeClass.DWORD);
							CodeMove(RegRight, RegRightNew);
							RegRight = RegRightNew;
							bRegRightReplaced = true;
						}

						CodeOperator(op, tc, RegRight, RegLeft);
					}

					if (RegLeft != RegDest)
						CodeMove(RegLeft, RegDest);

					if (bRegLeftReplaced)
						FreeRegister(RegLeft);

					if (bRegRightReplaced)
						FreeRegister(RegRight);

					break;
				}

				// Order matters here: Reg1 is the left operand and receives the result. If Reg1 is
				// not RegDest it is copied into a fresh data register, the operation runs there,
				// and the result is moved to RegDest. Example: Minus with RegDest = Reg2 gives
				// temp = Reg1, temp -= Reg2, RegDest = temp.
				case Operator.Shl:	// RegDest = Reg1 << Reg2
				case Operator.Shr:
				case Operator.Minus:
				case Operator.Div:
				case Operator.Sub:
				case Operator.Divide:
				{
					IRegister RegLeft;
					IRegister RegRight;
					bool bLeftReplaced = false;

					if (Reg1 == RegDest)
					{
						RegRight = Reg2;
						RegLeft = RegDest;
					}
					else
					{
						RegLeft = AllocateRegister(TypeClass.DWORD);
						CodeMove(Reg1, RegLeft);
						RegRight = Reg2;
						bLeftReplaced = true;
					}
					
					bool bRightReplaced = false;

					// Subtraction goes through CodeAddSub, which accepts address registers; shifts
					// and division need data registers and get copies.
					if (op == Operator.Minus || op == Operator.Sub)
					{
						CodeAddSub(op, tc, RegRight, RegLeft);
					}
					else
					{
						if (RegLeft.Type == RegisterType.Address)
						{
							IRegister RegLeftNew = AllocateRegister(TypeClass.DWORD);
							CodeMove(RegLeft, RegLeftNew);
							if (bLeftReplaced)
								FreeRegister(RegLeft);
							RegLeft = RegLeftNew;
							bLeftReplaced = true;
						}

						if (RegRight.Type == RegisterType.Address)
						{
							IRegister RegRightNew = AllocateRegister(TypeClass.DWORD);
							CodeMove(RegRight, RegRightNew);
							RegRight = RegRightNew;
							bRightReplaced = true;
						}

						CodeOperator(op, tc, RegRight, RegLeft);
					}

					if (RegLeft != RegDest)
						CodeMove(RegLeft, RegDest);

					if (bLeftReplaced)
						FreeRegister(RegLeft);

					if (bRightReplaced)
						FreeRegister(RegRight);

					break;
				}

				// Rotates one bit per loop pass, counting RegRight down until it is 0 or less,
				// with CodeRotate working on all 32 bits. For 8- and 16-bit types CodeMaskRegister
				// first repeats the value across the register, so the low part rotates as if it
				// had the type's width; afterwards the result is extended back to the type.
				// Example: BYTE 0x81 becomes 0x81818181, rotated left once gives 0x03030303, and
				// zero extension leaves 0x03.
				case Operator.Rol:
				case Operator.Ror:
				{
					Assert(!bIsLType, "Invalid operation");

					string stRotStart  = m_adapter.MakeUniqueLabel("__ROL_START");
					string stRotateEnd = m_adapter.MakeUniqueLabel("__ROL_END");

					// The value is rotated in place, so Reg1 must already be RegDest.
					Assert(Reg1 == RegDest, "Invalid register usage");
					IRegister RegLeft = RegDest;
					if (RegDest.Type == RegisterType.Address)
					{
						RegLeft = AllocateRegister(TypeClass.DWORD);
						CodeMove(RegDest, RegLeft);
					}

					IRegister RegRight = Reg2;
					if (Reg2.Type == RegisterType.Address)
					{
						RegRight = AllocateRegister(TypeClass.DWORD);
						CodeMove(Reg2, RegRight);
					}

					CodeMaskRegister(RegLeft, tc);		// first step: mask register with type-size

					DefineLabelNoInvalidate(stRotStart);
					CodeJump(Operator.LessEqual, TypeClass.DINT, RegRight, 0, stRotateEnd);

					if (op == Operator.Rol)
					{
						CodeRotate(RegLeft, true);	
					}
					else
					{
						CodeRotate(RegLeft, false);
					}

					// When Reg2 is a data register it is counted down in place, so the caller's
					// count is left at 0 or below.
					CodeOperatorConst(Operator.Minus, TypeClass.DINT, RegRight, 1);
					CodeJump(stRotStart);

					DefineLabelNoInvalidate(stRotateEnd);

					if (Adapter.IsSigned(tc))
					{
						CodeSignExtend(RegLeft, tc);
					}
					else
					{
						CodeZeroExtend(RegLeft, tc);
					}

					if (RegDest.Type == RegisterType.Address)
					{
						CodeMove(RegLeft, RegDest);
						FreeRegister(RegLeft);
					}

					if (Reg2.Type == RegisterType.Address)
					{
						FreeRegister(RegRight);
					}

					break;
				}

				// Inline comparisons use compare plus Scc, leaving 0 or 1 in RegDest.
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.GreaterEqual:
				case Operator.Greater:
				case Operator.LessEqual:
				case Operator.Less:
				case Operator.Lt:
				case Operator.Gt:
				case Operator.Le:
				case Operator.Ge:
				case Operator.Eq:
				case Operator.Ne:
					if (Adapter.IsString(tc))
					{
						FrontEnd.CodeStringCompare(op, tc, Reg1, Reg2, ref RegDest);
					}
					else if (Adapter.IsLInteger(tc))
					{
						FrontEnd.CodeLIntegerCompare(op, tc, Reg1, Reg2, ref RegDest);
					}
					else
					{
						CodeCompareRegs(Reg1, Reg2); 
						CodeSetcc(op, RegDest, Adapter.IsSigned(tc));
					}
					break;
				// The front end emits the code; Reg2 must already be RegDest and is passed first.
				case Operator.Min:
				case Operator.Max:
					Assert(Reg2 == RegDest, "Wrong destination register");
					FrontEnd.CodeMinMax(op, tc, Reg2, Reg1);
					break;
				// Reg1 is treated as an address and moved into an address register; the DINT
				// stored there is loaded, Reg2 is added to it and the sum is stored back. Reg1 and
				// Reg2 keep their values.
				case Operator.Exchange:
				{
					Assert(Reg1.Type == RegisterType.Data, "Invalid register usage"); 
					Assert(Reg2.Type == RegisterType.Address, "Invalid register usage");

					IRegister RegAddress = AllocateRegister(TypeClass.POINTER);	
					CodeMove(Reg1, RegAddress);

					IRegister RegData = AllocateRegister(TypeClass.DWORD);	
					CodeLoad(TypeClass.DINT, RegAddress, null, 0, RegData, -1);

					CodeAddSub(Operator.Plus, TypeClass.DINT, Reg2, RegData);
					CodeStore(TypeClass.DINT, RegAddress, null, 0, RegData, -1);

					FreeRegister(RegData);
					FreeRegister(RegAddress);
					break;
				}

				default:
					Assert(false, "Unknown operator");
					break;
			}
		}

		/// <summary>
		/// Returns false, emitting nothing, whenever it cannot encode RegDest = Reg1 op l directly;
		/// the caller must then load the constant and use CodeOperator. Refused cases are reals and
		/// 64-bit types, a constant left operand of a non-commutative operation (as in 5 - Reg1),
		/// logic operations and shifts into an address register, and shift counts above 8 after
		/// reducing modulo 32. Example: Shl by 3 into a data register succeeds; Shl by 12 returns
		/// false.
		/// </summary>
		public bool CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst)
		{
			if (Adapter.IsReal(tc) || Adapter.IsLType(tc))					// no simple op handling of LINT and LREAL
				return false;

			if (bOp1IsConst && !Adapter.IsCommutative(op))					// e.g. 5 - Reg1
				return false;

			if (Adapter.IsLInteger(tc))									// LINT & ULINT
				Assert(CheckRegister(RegisterType.Data, Reg1, RegDest), "Invalid register usage");

			bool bIsLType = Adapter.IsLInteger(tc);

			
			switch (op)
			{
				case Operator.And:
				case Operator.VarBitAnd:
				case Operator.Or:
				case Operator.VarBitOr:
				case Operator.Xor:
				case Operator.VarBitXor:
					if (RegDest.Type != RegisterType.Data)
						return false;
					if (Reg1 != RegDest)
						CodeMove(Reg1, RegDest);
				    CodeOperatorConst(op, tc, RegDest, l);
					return true;

				case Operator.Plus:
				case Operator.Minus:
				case Operator.Add:
				case Operator.Sub:
					if (bIsLType)
						return false;								
					if (Reg1 != RegDest)
						CodeMove(Reg1, RegDest);
					CodeOperatorConst(op, tc, RegDest, l);					
					return true;

				case Operator.Shl:
				case Operator.Shr:
					if (bIsLType)
						return false;

					// For negative counts the remainder is negative and the uint cast makes it
					// large, so most negative counts are refused: -1 becomes 0xFFFFFFFF.
					if ((uint)(l % 32) > 8)
						return false;

					if (RegDest.Type != RegisterType.Data)
						return false;
					if (Reg1 != RegDest)
						CodeMove(Reg1, RegDest);
					CodeOperatorConst(op, tc, RegDest, l);
					return true;

				// The constant is truncated to 32 bits for the compare immediate; the result is 0
				// or 1 through Scc.
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.GreaterEqual:
				case Operator.Greater:
				case Operator.LessEqual:
				case Operator.Less:
				case Operator.Lt:
				case Operator.Gt:
				case Operator.Le:
				case Operator.Ge:
				case Operator.Eq:
				case Operator.Ne:
					if (bIsLType)
						return false;

					CodeCompareConst(Reg1, (uint)l);
					CodeSetcc(op, RegDest, Adapter.IsSigned(tc));
					return true;

				default:
					return false;
			}
		}



		/// <summary>
		/// Converts in place and returns the register holding the result, usually RegSrc itself.
		/// Widening to 64 bits attaches a newly allocated partner to RegSrc, which the caller then
		/// owns; narrowing from 64 bits frees the partner. Real types are rejected. Implicit
		/// conversions between types of 32 bits or fewer emit nothing.
		/// </summary>
		public IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit) 
		{
			Assert(Adapter.IsScalar(tcFrom) && Adapter.IsScalar(tcTo), "Unsupported conversion type");
			Assert(!Adapter.IsReal(tcFrom) && !Adapter.IsReal(tcTo), "Unsupported conversion type");

			if (bVersionGreaterEqualV35800)
			{
				if (tcFrom == TypeClass.STRING && tcTo == TypeClass.STRING
					|| tcFrom == TypeClass.WSTRING && tcTo == TypeClass.WSTRING)
				{
					return RegSrc;
				}
			}
			else if (tcFrom == tcTo)
			{
				return RegSrc;
			}


			if (tcFrom == TypeClass.BOOL && tcTo == TypeClass.BIT || tcFrom == TypeClass.BIT && tcTo == TypeClass.BOOL)
				return RegSrc;

			// Conversions between 64-bit integer types keep both halves as they are.
			if (Adapter.IsLInteger(tcFrom) && Adapter.IsLInteger(tcTo))
				return RegSrc;

			if (Adapter.IsLInteger(tcTo))							// 8, 16, 32 Bit -> 64 Bit
			{
				// An explicit widening of a sub-32-bit source first converts from the 32-bit type
				// to tcFrom, which extends the low bits across the whole register before the high
				// half is built.
				if (bVersionGreaterEqualV35800 && !bImplicit && Adapter.GetTypeSize(tcFrom) < 4)
				{
					if (Adapter.IsSigned(tcFrom))
					{
						CodeConvert(RegSrc, TypeClass.DINT, tcFrom, false);
					}
					else
					{
						CodeConvert(RegSrc, TypeClass.DWORD, tcFrom, false);
					}
				}

				if (Adapter.IsSigned(tcFrom))
				{
					if (bVersionGreaterEqualV35800)
					{
						Assert(RegSrc.Type == RegisterType.Data, "Invalid register usage");
						IRegister RegSrc2 = AllocateRegister(TypeClass.DWORD);
						CodeMove(RegSrc, RegSrc2);
						IRegister RegBuffer = AllocateRegister(TypeClass.DWORD);
						CodeLoadConstant(31, TypeClass.DWORD, RegBuffer);
						// The arithmetic shift by 31 copies the sign bit into every bit. Example:
						// -5 gives a partner of 0xFFFFFFFF, 7 gives 0.
						CodeOperator(Operator.Shr, TypeClass.DINT, RegSrc2, RegBuffer, ref RegSrc2);	// high part = sign bits
						FreeRegister(RegBuffer);

						RegSrc.PartnerReg = RegSrc2;
						return RegSrc;
					}
					
					Assert(false, "Conversion must be done external");
					return RegSrc;
				}

				// Unsigned sources get a cleared partner as high half.
				Assert(RegSrc.Type == RegisterType.Data, "Invalid register usage");
				IRegister RegSrcPartner = AllocateRegister(TypeClass.DWORD);
				RegSrc.PartnerReg = RegSrcPartner;
				CodeClearDataRegister(RegSrcPartner);
				return RegSrc;
			}
			else if (Adapter.IsLInteger(tcFrom))
			{
				// For BOOL and BIT targets the halves are ORed first, so a value with only high
				// bits set still becomes TRUE; the low register is then converted as if it were
				// DINT or DWORD.
				if (tcTo == TypeClass.BOOL || tcTo == TypeClass.BIT)
				{
                    CodeOperator(Operator.Or, TypeClass.DWORD, RegSrc, RegSrc.PartnerReg, ref RegSrc);
				}

				if (Adapter.IsSigned(tcFrom))
				{
					CodeConvert(RegSrc, TypeClass.DINT, tcTo, bImplicit);
				}
				else
				{
					CodeConvert(RegSrc, TypeClass.DWORD, tcTo, bImplicit);
				}

				FreeRegister(RegSrc.PartnerReg);
				RegSrc.PartnerReg = null;
				return RegSrc;
			}
			else if (bImplicit)
			{
				// Implicit conversions between types of 32 bits or fewer leave the bits unchanged.
				return RegSrc;
			}

			switch (tcTo)
			{
				case TypeClass.BOOL:
				case TypeClass.BIT:
					switch (tcFrom)
					{
						case TypeClass.BYTE:
						case TypeClass.WORD:
						case TypeClass.DWORD:
						case TypeClass.SINT:
						case TypeClass.INT:
						case TypeClass.DINT:
						case TypeClass.USINT:
						case TypeClass.UINT:
						case TypeClass.UDINT:
						case TypeClass.TIME:
						case TypeClass.DATE:
						case TypeClass.DATEANDTIME:
						case TypeClass.TIMEOFDAY:
						case TypeClass.REFERENCE:
						case TypeClass.ENUM:
							// Any non-zero value becomes 1 through a compare with 0 and Scc.
							CodeOperatorConst(Operator.NotEqual, TypeClass.DWORD, RegSrc, 0, ref RegSrc, false);
							return RegSrc;

						default:
							Assert(false, "Unsupported conversion!");
							break;
					}
					break;
				case TypeClass.BYTE:
				case TypeClass.WORD:
				case TypeClass.DWORD:
				case TypeClass.SINT:
				case TypeClass.INT:
				case TypeClass.DINT:
				case TypeClass.USINT:
				case TypeClass.UINT:
				case TypeClass.UDINT:
				case TypeClass.TIME:
				case TypeClass.DATE:
				case TypeClass.DATEANDTIME:
				case TypeClass.TIMEOFDAY:
				case TypeClass.REFERENCE:
				case TypeClass.ENUM:

					switch (tcFrom)   
					{
						case TypeClass.BOOL:
						case TypeClass.BIT:
							// Normalizes the source to 0 or 1 in the full register.
							CodeOperatorConst(Operator.NotEqual, TypeClass.DWORD, RegSrc, 0, ref RegSrc, false);
							return RegSrc;

						case TypeClass.BYTE:
						case TypeClass.WORD:
						case TypeClass.DWORD:
						case TypeClass.SINT:
						case TypeClass.INT:
						case TypeClass.DINT:
						case TypeClass.USINT:
						case TypeClass.UINT:
						case TypeClass.UDINT:
						case TypeClass.TIME:
						case TypeClass.DATE:
						case TypeClass.DATEANDTIME:
						case TypeClass.TIMEOFDAY:
						case TypeClass.REFERENCE:
						case TypeClass.ENUM:

							int sizeFrom = Adapter.GetTypeSize(tcFrom);
							int sizeTo = Adapter.GetTypeSize(tcTo);

							bool bSignedFrom = Adapter.IsSigned(tcFrom);
							bool bSignedTo = Adapter.IsSigned(tcTo);

							// Widening extends by the source's signedness; a signed source widened
							// to an unsigned type is then also masked to the target width.
							// Narrowing and same-size conversions extend from the target width.
							// Example: SINT -1 to UINT gives 0xFFFFFFFF, then AND 0xFFFF gives
							// 0x0000FFFF.
							if (sizeFrom < sizeTo)
							{
								if (bSignedFrom)
								{
									CodeSignExtend(RegSrc, tcFrom);
									if (!bSignedTo)
									{
										CodeZeroExtend(RegSrc, tcTo);
									}
								}
								else
								{
									CodeZeroExtend(RegSrc, tcFrom); 
								}
							}
							else
							{
								if (bSignedTo)
								{
									CodeSignExtend(RegSrc, tcTo);
								}
								else
								{
									CodeZeroExtend(RegSrc, tcTo);
								}
							}
							break;

						default:
							Assert(false, "Unsupported conversion!");
							break;
					}
					break;
				default:
					Assert(false, "Unsupported conversion");
					break;
			}

			return RegSrc;
		}

		public IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd)
		{
			return new JumpTable(tc, lStart, lEnd);
		}

		/// <summary>
		/// Emits a bounds-checked table jump. The selector minus jt.Start is compared unsigned with
		/// Length - 1 and goes to END_JT when larger, which also catches values below Start because
		/// they wrap to large numbers. bsr skips the table while pushing its address; that address
		/// is popped, the 32-bit entry at index*4 is loaded and added to it, and jmp goes to the
		/// sum. Example: Start 10, Length 5, selector 12 uses entry 2; selector 8 gives 0xFFFFFFFE
		/// and exits.
		/// </summary>
		public void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable rjt)
		{
			JumpTable jt = rjt as JumpTable;
			TypeClass tcBase = jt.TypeClass;
			Assert(!Adapter.IsLType(tcBase), "Invalid type for case label");



			string stEnd = m_adapter.MakeUniqueLabel("END_JT");

			IRegister RegCopy = null;
			IRegister RegDest = AllocateRegister(TypeClass.DWORD);

			if (jt.Start != 0)
			{
				RegCopy = AllocateRegister(tcBase); 
				CodeMove(RegSwitch, RegCopy);
				CodeOperatorConst(Operator.Minus, tcBase, RegCopy, jt.Start);

				// For a 64-bit selector a non-zero high half after the subtraction jumps to the
				// end, and only the low half is kept for the index.
				if (m_adapter.IsLType(tcBase))
				{
					CodeJump(Operator.NotEqual, TypeClass.DWORD, RegCopy.PartnerReg, 0, stEnd);
					FreeRegister(RegCopy.PartnerReg);
					RegCopy.PartnerReg = null;
				}
			}
			else if (m_adapter.IsLType(tcBase))
			{
				RegCopy = AllocateRegister(TypeClass.DWORD);
				CodeMove(RegSwitch, RegCopy);
			}
			else
			{
				// With Start 0 the selector is used directly, so no copy is made and none is
				// freed.
				RegCopy = RegSwitch;
			}

			CodeJump(Operator.Greater, TypeClass.DWORD, RegCopy, jt.Length - 1, stEnd);

			// bsr puts the address of the next entry, here the table itself, on the stack; that is
			// how the code finds the table without an absolute address.
			ushort usInstruction = 0x6100;  // bsr over the jump table
			if (FitsInSigned8(jt.CodeSize))
			{
				SetBits(ref usInstruction, 0, 8, jt.CodeSize);
				AppendInstruction(usInstruction);
			}
			else if (FitsInSigned16(jt.CodeSize))
			{
				AppendInstruction(usInstruction, (ushort)jt.CodeSize);
			}

			m_code.AppendEntry(jt);
			jt.UseLabels(m_code);

			IRegister RegSave = AllocateRegister(TypeClass.POINTER);
			AppendInstruction(MakePop(RegSave));   

			// Scale 4 steps over 32-bit entries; the entries are offsets from the table start,
			// since the loaded value is added to the table address.
			CodeLoad(TypeClass.DINT, RegSave, RegCopy, 0, RegDest, 4);                
            CodeOperator(Operator.Plus, TypeClass.DINT, RegDest, RegSave, ref RegSave);
			usInstruction = 0x4EC0;                    // jmp

			SetAdr(ref usInstruction, AdrMode.AddressRegisterIndirect, RegSave);
			AppendInstruction(usInstruction);

			// A label other code reaches by jumping, so the R_GP cache is dropped.
			DefineLabel(stEnd);
			if (RegCopy != RegSwitch)
			{
				FreeRegister(RegCopy);
			}

			FreeRegister(RegSave);
			FreeRegister(RegDest);
		}

		public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType)
		{
			TypeClass tcSource = conv.From;
			TypeClass tcDest = conv.To;

			// keine einzige Konv-Funktion bei Gleichheit
			if (tcSource == tcDest)
				return false;

			stFunctionName = string.Empty;
			tcWithType = TypeClass.VOID;

			// Examples: INT to STRING yields any32_to_string with tcWithType INT; LTIME to REAL
			// yields any64_to_real32 with tcWithType LWORD.
			switch (tcSource)
			{
				case TypeClass.STRING:
					switch (tcDest)
					{
						case TypeClass.REAL:
							stFunctionName = CGConstants.string_to_real32;
							return true;
						case TypeClass.LREAL:
							stFunctionName = CGConstants.string_to_real64;
							return true;
						case TypeClass.WSTRING:
							stFunctionName = CGConstants.string_to_wstring;
							return true;
						case TypeClass.LWORD:
						case TypeClass.LINT:
						case TypeClass.ULINT:
						case TypeClass.LTIME:
						case TypeClass.LDATE:
						case TypeClass.LDATEANDTIME:
						case TypeClass.LTIMEOFDAY:
							tcWithType = tcDest;
							stFunctionName = CGConstants.string_to_any64;
							return true;
						default:
							tcWithType = tcDest;
							stFunctionName = CGConstants.string_to_any32;
							return true;
					}
				case TypeClass.WSTRING:
					switch (tcDest)
					{
						case TypeClass.REAL:
							stFunctionName = CGConstants.wstring_to_real32;
							return true;
						case TypeClass.LREAL:
							stFunctionName = CGConstants.wstring_to_real64;
							return true;
						case TypeClass.STRING:
							stFunctionName = CGConstants.wstring_to_string;
							return true;
						case TypeClass.LWORD:
						case TypeClass.LINT:
						case TypeClass.ULINT:
						case TypeClass.LTIME:
						case TypeClass.LDATE:
						case TypeClass.LDATEANDTIME:
						case TypeClass.LTIMEOFDAY:
							tcWithType = tcDest;
							stFunctionName = CGConstants.wstring_to_any64;
							return true;
						default:
							tcWithType = tcDest;
							stFunctionName = CGConstants.wstring_to_any32;
							return true;
					}
				default:
					switch (tcDest)
					{
						case TypeClass.STRING:
							switch (tcSource)
							{
								case TypeClass.REAL:
									tcWithType = tcSource;
									stFunctionName = CGConstants.new_real32_to_string;
									return true;
								case TypeClass.LREAL:
									tcWithType = tcSource;
									stFunctionName = CGConstants.real64_to_string;
									return true;
								case TypeClass.LWORD:
								case TypeClass.LINT:
								case TypeClass.ULINT:
								case TypeClass.LTIME:
								case TypeClass.LDATE:
								case TypeClass.LDATEANDTIME:
								case TypeClass.LTIMEOFDAY:
									tcWithType = tcSource;
									stFunctionName = CGConstants.any64_to_string;
									return true;
								default:
									tcWithType = tcSource;
									stFunctionName = CGConstants.any32_to_string;
									return true;
							}
						case TypeClass.WSTRING:
							switch (tcSource)
							{
								case TypeClass.REAL:
									tcWithType = tcSource;
									stFunctionName = CGConstants.new_real32_to_wstring;
									return true;
								case TypeClass.LREAL:
									tcWithType = tcSource;
									stFunctionName = CGConstants.real64_to_wstring;
									return true;
								case TypeClass.LWORD:
								case TypeClass.LINT:
								case TypeClass.ULINT:
								case TypeClass.LTIME:
								case TypeClass.LDATE:
								case TypeClass.LDATEANDTIME:
								case TypeClass.LTIMEOFDAY:
									tcWithType = tcSource;
									stFunctionName = CGConstants.any64_to_wstring;
									return true;
								default:
									tcWithType = tcSource;
									stFunctionName = CGConstants.any32_to_wstring;
									return true;
							}
						// Reached only when neither side is a string type; REAL and LREAL sources
						// are handled before REAL and LREAL targets.
						default:
							//von real?
							if (tcSource == TypeClass.REAL)
							{
								switch (tcDest)
								{
									case TypeClass.LREAL:
										stFunctionName = CGConstants.real32_to_real64;
										return true;
									case TypeClass.LWORD:
									case TypeClass.LINT:
									case TypeClass.ULINT:
										tcWithType = tcDest;
										stFunctionName = CGConstants.real32_to_any64;
										return true;
									case TypeClass.LTIME:
									case TypeClass.LDATE:
									case TypeClass.LDATEANDTIME:
									case TypeClass.LTIMEOFDAY:
										tcWithType = TypeClass.LWORD;
										stFunctionName = CGConstants.real32_to_any64;
										return true;
									default:
										tcWithType = tcDest;
										stFunctionName = CGConstants.real32_to_any32;
										return true;
								}
							}

							//von lreal
							if (tcSource == TypeClass.LREAL)
							{
								switch (tcDest)
								{
									case TypeClass.REAL:
										stFunctionName = CGConstants.real64_to_real32;
										return true;
									case TypeClass.LWORD:
									case TypeClass.LINT:
									case TypeClass.ULINT:
										tcWithType = tcDest;
										stFunctionName = CGConstants.real64_to_any64;
										return true;
									case TypeClass.LTIME:
									case TypeClass.LDATE:
									case TypeClass.LDATEANDTIME:
									case TypeClass.LTIMEOFDAY:
										tcWithType = TypeClass.LWORD;
										stFunctionName = CGConstants.real64_to_any64;
										return true;
									default:
										tcWithType = tcDest;
										stFunctionName = CGConstants.real64_to_any32;
										return true;
								}
							}

							//nach real?
							if (tcDest == TypeClass.REAL)
							{
								switch (tcSource)
								{
									case TypeClass.LWORD:
									case TypeClass.LINT:
									case TypeClass.ULINT:
										tcWithType = tcSource;
										stFunctionName = CGConstants.any64_to_real32;
										return true;
									case TypeClass.LTIME:
									case TypeClass.LDATE:
									case TypeClass.LDATEANDTIME:
									case TypeClass.LTIMEOFDAY:
										tcWithType = TypeClass.LWORD;
										stFunctionName = CGConstants.any64_to_real32;
										return true;
									default:
										tcWithType = tcSource;
										stFunctionName = CGConstants.any32_to_real32;
										return true;
								}
							}

							//nach lreal
							if (tcDest == TypeClass.LREAL)
							{
								switch (tcSource)
								{
									case TypeClass.LWORD:
									case TypeClass.LINT:
									case TypeClass.ULINT:
										tcWithType = tcSource;
										stFunctionName = CGConstants.any64_to_real64;
										return true;
									case TypeClass.LTIME:
									case TypeClass.LDATE:
									case TypeClass.LDATEANDTIME:
									case TypeClass.LTIMEOFDAY:
										tcWithType = TypeClass.LWORD;
										stFunctionName = CGConstants.any64_to_real64;
										return true;
									default:
										tcWithType = tcSource;
										stFunctionName = CGConstants.any32_to_real64;
										return true;
								}
							}

							// Only these four types count as 64-bit for the two rules below.
							bool bSource64 = tcSource == TypeClass.LWORD || tcSource == TypeClass.LINT
								|| tcSource == TypeClass.ULINT || tcSource == TypeClass.LTIME;
							bool bDest64 = tcDest == TypeClass.LWORD || tcDest == TypeClass.LINT
								|| tcDest == TypeClass.ULINT || tcDest == TypeClass.LTIME;

							// von 64 Bit
							if (bSource64 && tcDest == TypeClass.TIMEOFDAY)
							{
								tcWithType = tcDest;
								stFunctionName = CGConstants.int64_to_any32;
								return true;
							}

							// nach 64 Bit
							if (bDest64 && !bSource64)
							{
								if (!Adapter.IsSigned(tcSource))
									return false;
								if (bVersionGreaterEqualV35800)
									return false;

								tcWithType = tcSource;
								stFunctionName = CGConstants.any32_to_int64;
								return true;
							}

							return false;
					}
			}
		}


		/// <summary>
		/// Decides per operator from both the operator's type and the first operand's type, so a
		/// comparison whose type is BOOL still sees REAL operands. Real arithmetic, comparisons,
		/// min/max/limit and the math functions go to helpers, as do 64-bit multiply, divide,
		/// modulo, shifts and rotates, and every MOD including 32-bit. Signedness of either type
		/// picks the signed helper. Returning false means the inline CodeOperator path is used.
		/// </summary>
		public bool NeedsExternalFunctionCall(IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType)
		{   
			tcWithType = TypeClass.VOID;
			TypeClass tcOperand = tcOperator;

			// Operators without operands fall back to the operator's own type.
			if (op.Operands.Length > 0)
				tcOperand = ((IType)op.Operands[0].Type.DeRefType).Class;

			bool bIsReal = Adapter.IsReal(tcOperator) || Adapter.IsReal(tcOperand);
			bool bIsLReal = tcOperator == TypeClass.LREAL || tcOperand == TypeClass.LREAL;
			bool bIsLInteger = Adapter.IsLInteger(tcOperator) || Adapter.IsLInteger(tcOperand);
			bool bIsSigned = Adapter.IsSigned(tcOperator) || Adapter.IsSigned(tcOperand);

			switch (op.Code)
			{
				#region Cases
				case Operator.TestAndSet:           
					if (bVersionGreaterEqualV351400)
					{
						stFunctionName = CGConstants.test_and_set;
						return true;
					}
					return false;
				case Operator.ExchangeAndAdd:
					stFunctionName = CGConstants.exchange_and_add;
					return true;
				case Operator.CompareAndSwap:
					stFunctionName = CGConstants.compare_and_swap;
					return true;

				case Operator.GetTime:
					stFunctionName = CGConstants.get_time;
					return true;
				case Operator.GetLTime:
				case Operator.GetLTimeEx:
					stFunctionName = CGConstants.get_ltime;
					return true;
				case Operator.Mul:
				case Operator.Multiplication:
					if (bIsLReal)
					{
						stFunctionName = CGConstants.real64_mul;
						return true;
					}
					if (bIsReal)
					{
						stFunctionName = CGConstants.real32_mul;
						return true;
					}
					// 64-bit integer multiply has no inline form; CodeOperator rejects it.
					if (bIsLInteger)
					{
						stFunctionName = CGConstants.uint64_mul;
						if (bIsSigned)
						{
							stFunctionName = CGConstants.int64_mul;
						}
						return true;
					}
					return false;
				case Operator.Div:
				case Operator.Divide:
					if (bIsLReal)
					{
						stFunctionName = CGConstants.real64_div;
						return true;
					}
					if (bIsReal)
					{
						stFunctionName = CGConstants.real32_div;
						return true;
					}
					if (bIsLInteger)
					{
						stFunctionName = CGConstants.uint64_div;
						if (bIsSigned)
						{
							stFunctionName = CGConstants.int64_div;
						}
						return true;
					}
					return false;
				// Every integer MOD is a helper call, since CodeOperator has no modulo case; REAL
				// operands are an error.
				case Operator.Mod:
					if (bIsReal)
					{
						Assert(false, "Invalid type for operator");
						return false;
					}
					if (bIsLInteger)
					{
						stFunctionName = CGConstants.uint64_mod;
						if (bIsSigned)
						{
							stFunctionName = CGConstants.int64_mod;
						}
						return true;
					}
					stFunctionName = CGConstants.uint32_mod;
					if (bIsSigned)
					{
						stFunctionName = CGConstants.int32_mod;
					}
					return true;
				case Operator.Equal:
				case Operator.Eq:
					if (bIsLReal)
					{
						stFunctionName = CGConstants.real64_eq;
						return true;
					}
					if (bIsReal)
					{
						stFunctionName = CGConstants.real32_eq;
						return true;
					}
					return false;
				case Operator.NotEqual:
				case Operator.Ne:
					if (bIsLReal)
					{
						stFunctionName = CGConstants.real64_ne;
						return true;
					}
					if (bIsReal)
					{
						stFunctionName = CGConstants.real32_ne;
						return true;
					}
					return false;
				case Operator.Greater:
				case Operator.Gt:
					if (bIsLReal)
					{
						stFunctionName = CGConstants.real64_gt;
						return true;
					}
					if (bIsReal)
					{
						stFunctionName = CGConstants.real32_gt;
						return true;
					}
					return false;
				case Operator.GreaterEqual:
				case Operator.Ge:
					if (bIsLReal)
					{
						stFunctionName = CGConstants.real64_ge;
						return true;
					}
					if (bIsReal)
					{
						stFunctionName = CGConstants.real32_ge;
						return true;
					}
					return false;
				case Operator.Less:
				case Operator.Lt:
					if (bIsLReal)
					{
						stFunctionName = CGConstants.real64_lt;
						return true;
					}
					if (bIsReal)
					{
						stFunctionName = CGConstants.real32_lt;
						return true;
					}
					return false;
				case Operator.LessEqual:
				case Operator.Le:
					if (bIsLReal)
					{
						stFunctionName = CGConstants.real64_le;
						return true;
					}
					if (bIsReal)
					{
						stFunctionName = CGConstants.real32_le;
						return true;
					}
					return false;

				case Operator.Minus:
				case Operator.Sub:
					if (bIsLReal)
					{
						stFunctionName = CGConstants.real64_sub;
						return true;
					}
					if (bIsReal)
					{
						stFunctionName = CGConstants.real32_sub;
						return true;
					}
					return false;

				case Operator.Plus:
				case Operator.Add:
					if (bIsLReal)
					{
						stFunctionName = CGConstants.real64_add;
						return true;
					}
					if (bIsReal)
					{
						stFunctionName = CGConstants.real32_add;
						return true;
					}
					return false;
				case Operator.Min:
					if (bIsLReal)
					{
						stFunctionName = CGConstants.real64_min;
						return true;
					}
					if (bIsReal)
					{
						stFunctionName = CGConstants.real32_min;
						return true;
					}
					return false;
				case Operator.Max:
					if (bIsLReal)
					{
						stFunctionName = CGConstants.real64_max;
						return true;
					}
					if (bIsReal)
					{
						stFunctionName = CGConstants.real32_max;
						return true;
					}
					return false;
				case Operator.Limit:
					if (bIsLReal)
					{
						stFunctionName = CGConstants.real64_limit;
						return true;
					}
					if (bIsReal)
					{
						stFunctionName = CGConstants.real32_limit;
						return true;
					}
					return false;
				case Operator.Shr:
					if (bIsReal)
					{
						Assert(false, "Invalid type for operator");
						return false;
					}
					else if (bIsLInteger)
					{
						if (bIsSigned)
							stFunctionName = CGConstants.int64_shr;
						else
							stFunctionName = CGConstants.uint64_shr;
						return true;
					}
					return false;
				// Left shift uses the unsigned helper for signed and unsigned 64-bit types alike.
				case Operator.Shl:
					if (bIsReal)
					{
						Assert(false, "Invalid type for operator");
						return false;
					}
					else if (bIsLInteger)
					{
						stFunctionName = CGConstants.uint64_shl;
						return true;
					}
					return false;
				case Operator.Rol:
					if (bIsReal)
					{
						Assert(false, "Invalid type for operator");
						return false;
					}
					else if (bIsLInteger)
					{
						stFunctionName = CGConstants.uint64_rol;
						return true;
					}
					else
					{
						return false;
					}
				case Operator.Ror:
					if (bIsReal)
					{
						Assert(false, "Invalid type for operator");
						return false;
					}
					else if (bIsLInteger)
					{
						stFunctionName = CGConstants.uint64_ror;
						return true;
					}
					else
					{
						return false;
					}
				// Always a helper call; anything not LREAL uses the REAL helper.
				case Operator.Trunc:
					if (bIsLReal)
						stFunctionName = CGConstants.real64_trunc;
					else
						stFunctionName = CGConstants.real32_trunc;
					return true;
				case Operator.Tan:
					if (bIsReal)
					{
						if (bIsLReal)
							stFunctionName = CGConstants.real64_tan;
						else
							stFunctionName = CGConstants.real32_tan;
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.Atan:
					if (bIsReal)
					{
						if (bIsLReal)
							stFunctionName = CGConstants.real64_atan;
						else
							stFunctionName = CGConstants.real32_atan;
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.Asin:
					if (bIsReal)
					{
						if (bIsLReal)
							stFunctionName = CGConstants.real64_asin;
						else
							stFunctionName = CGConstants.real32_asin;
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.Acos:
					if (bIsReal)
					{
						if (bIsLReal)
							stFunctionName = CGConstants.real64_acos;
						else
							stFunctionName = CGConstants.real32_acos;
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.Ln:
					if (bIsReal)
					{
						if (bIsLReal)
							stFunctionName = CGConstants.real64_ln;
						else
							stFunctionName = CGConstants.real32_ln;
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.Log:
					if (bIsReal)
					{
						if (bIsLReal)
							stFunctionName = CGConstants.real64_log;
						else
							stFunctionName = CGConstants.real32_log;
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.Exp:
					if (bIsReal)
					{
						if (bIsLReal)
							stFunctionName = CGConstants.real64_exp;
						else
							stFunctionName = CGConstants.real32_exp;
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.Expt:
					if (bIsReal)
					{
						if (bIsLReal)
							stFunctionName = CGConstants.real64_expt;
						else
							stFunctionName = CGConstants.real32_expt;
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				// REAL, LREAL and signed 64-bit values use helpers; unsigned 64-bit and 32-bit
				// values stay inline.
				case Operator.Abs:
					if (bIsReal)
					{
						if (bIsLReal)
							stFunctionName = CGConstants.real64_abs;
						else
							stFunctionName = CGConstants.real32_abs;
						return true;
					}
					else if (bIsLInteger)
					{
						if (bIsSigned)
						{
							stFunctionName = CGConstants.int64_abs;
							return true;
						}
					}
					return false;
				case Operator.Sin:
					if (bIsReal)
					{
						if (bIsLReal)
							stFunctionName = CGConstants.real64_sin;
						else
							stFunctionName = CGConstants.real32_sin;
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.Cos:
					if (bIsReal)
					{
						if (bIsLReal)
							stFunctionName = CGConstants.real64_cos;
						else
							stFunctionName = CGConstants.real32_cos;
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;
				case Operator.Sqrt:
					if (bIsReal)
					{
						if (bIsLReal)
							stFunctionName = CGConstants.real64_sqrt;
						else
							stFunctionName = CGConstants.real32_sqrt;
						return true;
					}
					Assert(false, "Invalid type for operator");
					return false;

				default:
					return false;
					#endregion
			}
		}


		/// <summary>
		/// Only MemCopyStringsOnLeftDirective is enabled; every other property is reported as
		/// unsupported.
		/// </summary>
		public bool GetProperty(CodegeneratorProperties cgpProperty)
		{
			switch (cgpProperty)
			{
				case CodegeneratorProperties.MemCopyStringsOnLeftDirective: return true;
				default: return false;
			}
		}



		/// <summary>
		/// String constants placed in the code are aligned to 2 bytes.
		/// </summary>
		public int StringConstantAlignment
		{
			get { return 2; }
		}



		/// <summary>
		/// No input size is reported for external calls.
		/// </summary>
		public int GetExternalInputSize(int iIndexInput, IVariable varInput)
		{
			return -1;
		}



		/// <summary>
		/// External calls are not generated here; calling this reports an error and returns null.
		/// </summary>
		public IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget)
		{
			Assert(false, "Not implemented");
			return null;
		}



		/// <summary>
		/// Extends from the width of tc, by sign or with zeros depending on its signedness.
		/// </summary>
		public void CodeExtendRegister(TypeClass tc, IRegister Reg)           
		{
			if (Adapter.IsSigned(tc))
				CodeSignExtend(Reg, tc);
			else
				CodeZeroExtend(Reg, tc);
		}


		/// <summary>
		/// Emits one 2-byte nop per two bytes; an odd size loses its last byte. Example: 5 gives 2
		/// nops.
		/// </summary>
		public void CodeNops(int nSizeBytes)
		{
			for (int i = 0; i < nSizeBytes / 2; i++)
				AppendInstruction(0x4E71);  //no operation
		}

		#endregion

		#region IRiscBackEnd10

		/// <summary>
		/// Without FPU support, real operations reach runtime helpers via
		/// NeedsExternalFunctionCall.
		/// </summary>
		public bool FPUSupport
		{
			get { return false; }
		}


		#endregion

		#region IRiscBackEnd11
		public bool SupportSetNextStatement
		{
			get { return false; }
		}
		#endregion

		
		public int FloatingGPRegister
		{
			get { return -1; }
		}
		
		#region Helper functions ColdFire

		#region Private functions to add Instructions

		/// <summary>
		/// Builds a one-word, single-register instruction from an opcode given without its low 3
		/// bits: shifted left by 3 and ORed with the register number. Example: 0x890 (neg.l) with
		/// register 2 gives 0x4482.
		/// </summary>
		private void AppendInstruction(uint uiOpCode, IRegister reg)
		{
			ushort usInstruction = (ushort)((uiOpCode << 3) | reg.Num);

			m_code.AppendEntry(new Instruction(usInstruction));
		}

		private Instruction AppendInstruction(params ushort[] arInstruction)
		{
			Instruction i = new Instruction(arInstruction);
			m_code.AppendEntry(i);
			return i;
		}


		private void AppendInstruction(Instruction instr)
		{
			m_code.AppendEntry(instr);
		}

		private void AppendInstruction(BranchInstruction bi)
		{
			m_code.AppendEntry(bi);
		}

		private void AppendInstruction(MultipleInstructionEntry mie)
		{
			m_code.AppendEntry(mie);
		}
		#endregion

		#region Helpers
		/// <summary>
		/// True when bits 15-31 are all equal, i.e. the value survives truncation to 16 bits and
		/// sign extension back. Callers pass negative ints cast to uint. Example: 0xFFFF8000
		/// (-32768) is true, 0x00008000 is false.
		/// </summary>
		public static bool FitsInSigned16(uint uiValue)
		{
			uint uiTest = uiValue & 0xFFFF8000;
			if (uiTest == 0xFFFF8000 || uiTest == 0)
				return true;
			return false;
		}


		/// <summary>
		/// Same test on bits 7-31. Example: 0xFFFFFF80 (-128) is true, 0x00000080 is false.
		/// </summary>
		public static bool FitsInSigned8(uint uiValue)
		{
			uint uiTest = uiValue & 0xFFFFFF80;
			if (uiTest == 0xFFFFFF80 || uiTest == 0)
				return true;
			return false;
		}


		/// <summary>
		/// Returns the instruction without appending it, so the prolog can place it in the
		/// placeholder while CodeCall appends it directly.
		/// </summary>
		private Instruction MakePush(IRegister Reg)
		{ 
			ushort usInstruction = 0x2000;								// move.l Reg,-(SP)

			if (Reg.Type == RegisterType.Address)
			{
				SetAdr(ref usInstruction, AdrMode.AddressRegisterDirect, Reg);
			}
			else
			{
				SetAdr(ref usInstruction, AdrMode.DataRegisterDirect, Reg);
			}

            // The predecrement destination on R_SP is what makes the move a push.
            SetAdrDest(ref usInstruction, AdrMode.AddressRegisterIndirectWithPredecrement, R_SP);

			return new Instruction(usInstruction);
		}



		/// <summary>
		/// Data registers use move.l, address registers movea.l, each with a postincrement source
		/// on R_SP.
		/// </summary>
		private Instruction MakePop(IRegister Reg)
		{
			if (Reg.Type == RegisterType.Data)
			{
				ushort usInstruction = 0x2000;			// move.l (SP)+,Dn
				SetAdr(ref usInstruction, AdrMode.AddressRegisterIndirectWithPostincrement, R_SP);
				SetAdrDest(ref usInstruction, AdrMode.DataRegisterDirect, Reg);
				return new Instruction(usInstruction);
			}

			ushort usInstructionAddress = 0x2040;		// movea.l (SP)+,An
			SetReg(ref usInstructionAddress, Reg, 9);
			SetAdr(ref usInstructionAddress, AdrMode.AddressRegisterIndirectWithPostincrement, R_SP);

			return new Instruction(usInstructionAddress);
		}

		/// <summary>
		/// extb.l for 1-byte and size-0 types, ext.l for 2-byte types; 4-byte types return without
		/// code. Address registers are copied into a temporary data register, extended there and
		/// copied back.
		/// </summary>
		private void CodeSignExtend(IRegister Reg, TypeClass tc)
		{
			ushort usInstruction = 0;

			int size = Adapter.GetTypeSize(tc);
			if (size == 0 || size == 1)
			{
				usInstruction = 0x49C0;			//extb.l
			}
			else if (size == 2)
			{
				usInstruction = 0x48C0;         //ext.l
			}
			else if (size == 4)
			{
				//size == 4: nothing to do
				return;
			}
			
			IRegister Buffer_signextend_Reg = Reg;

			if (Reg.Type == RegisterType.Address)
			{
				Buffer_signextend_Reg = AllocateRegister(TypeClass.DWORD);
				CodeMove(Reg, Buffer_signextend_Reg);
			}

			SetReg(ref usInstruction, Buffer_signextend_Reg, 0);

			AppendInstruction(usInstruction);

			if (Reg.Type == RegisterType.Address)
			{
				FreeRegister(Buffer_signextend_Reg);     
				CodeMove(Buffer_signextend_Reg, Reg);
			}
		}

		/// <summary>
		/// ANDs with 0xFF or 0xFFFF; 4-byte types return without code. Address registers go through
		/// a temporary data register, since the AND only accepts data registers.
		/// </summary>
		private void CodeZeroExtend(IRegister Reg, TypeClass tc)                  
		{
			uint uiInstruction = 0;

			int size = Adapter.GetTypeSize(tc);
			if (size == 0 || size == 1)
			{
				uiInstruction = 255; //0xFF
			}
			else if (size == 2)
			{
				uiInstruction = 65535; //0xFFFF
			}
			else if (size == 4)
			{
				//nothing to do
				return;
			}
			else
			{
				Assert(false, "Invalid type size");
			}
			
			IRegister Buffer_zeroextend_Reg = Reg; 

			if (Reg.Type == RegisterType.Address)
			{
				Buffer_zeroextend_Reg = AllocateRegister(TypeClass.DWORD);
				CodeMove(Reg, Buffer_zeroextend_Reg);
			}

			CodeOperatorConst(Operator.And, TypeClass.DWORD, Buffer_zeroextend_Reg, uiInstruction, ref Buffer_zeroextend_Reg, false);

			if (Reg.Type == RegisterType.Address)
			{
				FreeRegister(Buffer_zeroextend_Reg);
				CodeMove(Buffer_zeroextend_Reg, Reg);
			}
		}


		/// <summary>
		/// Only data registers can be cleared; CodeLoadConstant and CodeLoad check the type before
		/// calling.
		/// </summary>
		private void CodeClearDataRegister(IRegister Reg)
		{
			Assert(Reg.Type == RegisterType.Data, "Invalid register usage");
			ushort usInstruction = 0x4280; //CLR
			SetAdr(ref usInstruction, AdrMode.DataRegisterDirect, Reg);
			AppendInstruction(usInstruction);
		}


		/// <summary>
		/// Sets the first word's operand to (RegBase), or d16(RegBase) when sOffset is non-zero.
		/// The displacement word goes after the words already in arInstruction, such as the bit
		/// number of btst, bset or bclr.
		/// </summary>
		private void CodeAddressRegisterIndirect(IRegister RegBase, short sOffset, params ushort[] arInstruction)
		{
			Assert(RegBase.Type == RegisterType.Address, "Invalid register usage");
			if (sOffset == 0)
			{
				SetAdr(ref arInstruction[0], AdrMode.AddressRegisterIndirect, RegBase);
				AppendInstruction(arInstruction);
			}
			else
			{
				SetAdr(ref arInstruction[0], AdrMode.AddressRegisterIndirectWithDisplacement, RegBase);

				ushort[] arInstructionEx = new ushort[arInstruction.Length + 1];
				arInstruction.CopyTo(arInstructionEx, 0);
				arInstructionEx[arInstructionEx.Length - 1] = (ushort)sOffset;

				AppendInstruction(arInstructionEx);
			}
		}

		/// <summary>
		/// Returns the 6-bit effective-address field. Register modes put the mode in bits 3-5 and
		/// the register number in bits 0-2; PC-relative, absolute and immediate modes take fixed
		/// values and need a null register.
		/// </summary>
		private uint GetEffectiveAddressBits(AdrMode mode, IRegister reg) 
		{
			switch (mode)
			{
				case AdrMode.DataRegisterDirect:
					Assert(reg.Type == RegisterType.Data, "Invalid register type");
					return (uint)mode << 3 | reg.Num;

				case AdrMode.AddressRegisterDirect:
				case AdrMode.AddressRegisterIndirect:
				case AdrMode.AddressRegisterIndirectWithPostincrement:
				case AdrMode.AddressRegisterIndirectWithPredecrement:
				case AdrMode.AddressRegisterIndirectWithDisplacement:
				case AdrMode.AddressRegisterIndirectWithScaledIndexAnd8BitDisplacement:
					Assert(reg.Type == RegisterType.Address, "Invalid register type");
					return (uint)mode << 3 | reg.Num;
				case AdrMode.ProgramCounterIndirectWithDisplacement:
					Assert(reg == null, "Invalid addressing mode");
					return 0x3A;
				case AdrMode.ProgramCounterIndirectWithScaledIndexAnd8BitDisplacement:	
					Assert(reg == null, "Invalid addressing mode");
					return 0x3B;
				case AdrMode.AbsoluteShortAddressing:
					Assert(reg == null, "Invalid addressing mode");
					return 0x38;
				case AdrMode.AbsoluteLongAddressing:
					Assert(reg == null, "Invalid addressing mode");
					return 0x39;
				case AdrMode.ImmediateData:
					Assert(reg == null, "Invalid addressing mode");
					return 0x3C;
				default:
					Assert(false, "Unknown addressinging mode");
					return 0;
			}
		}


		/// <summary>
		/// The destination operand of a move stores register and mode in swapped order at bits
		/// 6-11, so the 6-bit field is split, its halves swapped, and shifted up by 6. A field mmm
		/// rrr becomes rrr mmm.
		/// </summary>
		private void SetAdrDest(ref ushort usInstruction, AdrMode mode, IRegister reg)
		{
			uint uiEffectiveAddressPart = GetEffectiveAddressBits(mode, reg);
			ushort lower3 = (ushort)(uiEffectiveAddressPart >> 3); 
			ushort upper5 = (ushort)((uiEffectiveAddressPart & 7) << 3 | lower3);	// destination: register and mode swapped
			upper5 <<= 6;
			
            usInstruction |= upper5;								
		}

		/// <summary>
		/// ORs the field into bits 0-5, so those bits must still be zero in usInstruction.
		/// </summary>
		private void SetAdr(ref ushort usInstruction, AdrMode mode, IRegister reg)
		{
			uint uiEffectiveAddressPart = GetEffectiveAddressBits(mode, reg);
			usInstruction |= (ushort)uiEffectiveAddressPart;
		}

		private void SetReg(ref ushort usInstruction, IRegister reg, int nBitNumber)
		{
			uint uiInstruction = usInstruction;
			BitHelper.SetBits(ref uiInstruction, nBitNumber, 3, reg.Num);
			usInstruction = (ushort)uiInstruction;
		}

		/// <summary>
		/// Writes a 4-bit condition into bits 8-11. Greater, less and their -or-equal forms have
		/// separate signed and unsigned codes; equality ignores bSigned. Used for both Bcc-style
		/// and Scc instructions.
		/// </summary>
		public void SetCondition(ref ushort usInstruction, Operator op, bool bSigned)
		{
			uint uiInstruction = usInstruction;
			switch (op)
			{
				case Operator.Equal:
				case Operator.Eq:
					BitHelper.SetBits(ref uiInstruction, 8, 4, 7);
					break;
				case Operator.NotEqual:
				case Operator.Ne:
					BitHelper.SetBits(ref uiInstruction, 8, 4, 6);
					break;
				case Operator.Greater:
				case Operator.Gt:
					if (!bSigned)
						BitHelper.SetBits(ref uiInstruction, 8, 4, 2);
					else
						BitHelper.SetBits(ref uiInstruction, 8, 4, 14);
					break;
				case Operator.Less:
				case Operator.Lt:
					if (!bSigned)
						BitHelper.SetBits(ref uiInstruction, 8, 4, 5);
					else
						BitHelper.SetBits(ref uiInstruction, 8, 4, 13);
					break;
				case Operator.GreaterEqual:
				case Operator.Ge:
					if (!bSigned)
						BitHelper.SetBits(ref uiInstruction, 8, 4, 4);
					else
						BitHelper.SetBits(ref uiInstruction, 8, 4, 12);
					break;
				case Operator.LessEqual:
				case Operator.Le:
					if (!bSigned)
						BitHelper.SetBits(ref uiInstruction, 8, 4, 3);
					else
						BitHelper.SetBits(ref uiInstruction, 8, 4, 15);
					break;
				default:
					Assert(false, "Invalid comparison");
					break;
			}
			usInstruction = (ushort)uiInstruction;
		}

		/// <summary>
		/// True when every non-null register, and its partner if present, has type regType; nulls
		/// are skipped.
		/// </summary>
		private bool CheckRegister(RegisterType regType, params IRegister[] regs)
		{
			foreach (IRegister Reg in regs)
			{
				if (Reg != null)
				{
					if (Reg.Type != regType)
					{
						return false;
					}
					if (Reg.PartnerReg != null && Reg.PartnerReg.Type != regType)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// A field may not reach bit 15: nPos + nLen must be at most 15, otherwise an internal
		/// error is reported.
		/// </summary>
		public void SetBits(ref ushort us, int nPos, int nLen, uint uiValue)
		{
			Assert(nPos + nLen <= 15, "Invalid coding");
			uint ui = us;
			BitHelper.SetBits(ref ui, nPos, nLen, uiValue);
			us = (ushort)ui;
		}


		private void SetBit(ref ushort us, int nPos, bool bSet)
		{
			Assert(nPos <= 15, "Invalid coding");
			uint ui = us;
			BitHelper.SetBit(ref ui, nPos, bSet);
			us = (ushort)ui;
		}

		/// <summary>
		/// Every access type is reported as needing an atomic-access call.
		/// </summary>
		public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
		{
			return true;
		}

		/// <summary>
		/// Scc sets only the low byte of a data register to all ones or zero, leaving the upper 24
		/// bits as they were, so the AND with 1 turns the whole register into 0 or 1. Address
		/// destinations go through a temporary data register.
		/// </summary>
		private void CodeSetcc(Operator op, IRegister RegDest, bool bSigned)
		{
			bool replaceDest = false;

			ushort usInstruction = 0x50C0;							//Scc
			SetCondition(ref usInstruction, op, bSigned);

			IRegister replacedRegister = null;

			if (RegDest.Type == RegisterType.Address)
			{
				replacedRegister = AllocateRegister(TypeClass.DWORD);
				SetReg(ref usInstruction, replacedRegister, 0);
				replaceDest = true;
			}
			else
			{
				SetReg(ref usInstruction, RegDest, 0);
			}

			AppendInstruction(usInstruction);

			if (replaceDest)
				CodeOperatorConst(Operator.And, TypeClass.DWORD, replacedRegister, 1, ref replacedRegister, false);
			else
				CodeOperatorConst(Operator.And, TypeClass.DWORD, RegDest, 1, ref RegDest, false);

			if (replaceDest)
			{
				CodeMove(replacedRegister, RegDest);
				FreeRegister(replacedRegister);
			}
		}

		/// <summary>
		/// The first argument goes in the register field and picks cmp.l or cmpa.l; the second goes
		/// in the effective-address field. Callers pass (Reg1, Reg2), so the flags reflect Reg1
		/// minus Reg2, which is what the branch and Scc conditions test.
		/// </summary>
		private void CodeCompareRegs(IRegister Reg2, IRegister Reg1)
		{
			ushort usInstruction = 0;

			if (Reg2.Type == RegisterType.Data)
			{
				usInstruction = 0xB080;								//cmp.l
			}
			else if (Reg2.Type == RegisterType.Address)
			{
				usInstruction = 0xB1C0;								//cmpa.l
			}
			else
			{
				Assert(false, "Invalid register type");
			}

			SetReg(ref usInstruction, Reg2, 9);
			if (Reg1.Type == RegisterType.Data)
			{
				SetAdr(ref usInstruction, AdrMode.DataRegisterDirect, Reg1);
			}
			else if (Reg1.Type == RegisterType.Address)
			{
				SetAdr(ref usInstruction, AdrMode.AddressRegisterDirect, Reg1);
			}
			else
			{
				Assert(false, "Invalid register type");
			}

			AppendInstruction(usInstruction);
		}

		/// <summary>
		/// Always compares with a 32-bit immediate, even for small constants.
		/// </summary>
		private void CodeCompareConst(IRegister Reg, uint uiConst)
		{      
			if (Reg.Type == RegisterType.Data)
			{
				ushort usInstruction = 0x0C80;		//cmpi.l
                SetReg(ref usInstruction, Reg, 0);
				ushort us2 = (ushort)(uiConst >> 16);
				ushort us3 = (ushort)uiConst;

				AppendInstruction(usInstruction, us2, us3);
			}
			else if (Reg.Type == RegisterType.Address)
			{
				ushort usInstruction = 0xB1C0;		//cmpa.l #imm
				SetReg(ref usInstruction, Reg, 9);
				SetAdr(ref usInstruction, AdrMode.ImmediateData, null);

				ushort us2 = (ushort)(uiConst >> 16);
				ushort us3 = (ushort)uiConst;

				AppendInstruction(usInstruction, us2, us3);
			}
			else
			{
				Assert(false, "Invalid register type");
			}
		}

		/// <summary>
		/// 32-bit: add/sub or adda/suba into RegDest. 64-bit: the low registers are combined first,
		/// then the partners with addx or subx, which take in the carry or borrow of the low step
		/// through the extend flag. Both 64-bit operands must be data-register pairs.
		/// </summary>
		private void CodeAddSub(Operator op, TypeClass tc, IRegister RegSrc, IRegister RegDest)
		{
			ushort usInstruction = 0;
			bool bIsLType = Adapter.IsLInteger(tc);

			switch (op)
			{
				case Operator.Plus:
				case Operator.Add:
					if (!bIsLType)
					{
						if (RegDest.Type == RegisterType.Data)
						{
							usInstruction = 0xD080; //add.l
						}
						else if (RegDest.Type == RegisterType.Address)
						{
							usInstruction = 0xD1C0; //adda.l
						}
						else
						{
							Assert(false, "Invalid register type");
						}

						SetReg(ref usInstruction, RegDest, 9);

						if (RegSrc.Type == RegisterType.Address)
						{
							SetAdr(ref usInstruction, AdrMode.AddressRegisterDirect, RegSrc);
						}
						else if (RegSrc.Type == RegisterType.Data)
						{
							SetAdr(ref usInstruction, AdrMode.DataRegisterDirect, RegSrc);
						}
						else
						{
							Assert(false, "Invalid register usage");
						}
						AppendInstruction(usInstruction);
					}
					else
					{
						Assert(CheckRegister(RegisterType.Data, RegSrc, RegDest), "Invalid register usage");
						CodeAddSub(Operator.Plus, TypeClass.DINT, RegSrc, RegDest);
						usInstruction = 0xD180;		//addx.l

						SetReg(ref usInstruction, RegDest.PartnerReg, 9);
						SetReg(ref usInstruction, RegSrc.PartnerReg, 0);

						AppendInstruction(usInstruction);
					}
					break;
				case Operator.Minus:
				case Operator.Sub:
					if (!bIsLType)
					{
						if (RegDest.Type == RegisterType.Data)
						{
							usInstruction = 0x9080; //sub.l
						}
						else if (RegDest.Type == RegisterType.Address)
						{
							usInstruction = 0x91C0; //suba.l
						}
						else
						{
							Assert(false, "Invalid register type");
						}

						SetReg(ref usInstruction, RegDest, 9);

						if (RegSrc.Type == RegisterType.Address)
						{
							SetAdr(ref usInstruction, AdrMode.AddressRegisterDirect, RegSrc);
						}
						else if (RegSrc.Type == RegisterType.Data)
						{
							SetAdr(ref usInstruction, AdrMode.DataRegisterDirect, RegSrc);
						}
						else
						{
							Assert(false, "Invalid register usage");
						}

						AppendInstruction(usInstruction);
					}
					else
					{
						Assert(CheckRegister(RegisterType.Data, RegSrc, RegDest), "Invalid register usage");
						CodeAddSub(Operator.Minus, TypeClass.DINT, RegSrc, RegDest);
						usInstruction = 0x9180;		//subx.l
						SetReg(ref usInstruction, RegDest.PartnerReg, 9);
						SetReg(ref usInstruction, RegSrc.PartnerReg, 0);

						AppendInstruction(usInstruction);
					}
					break;
				default:
					Assert(false, "Invalid operator");
					break;
			}
		}

		/// <summary>
		/// RegDest op= RegSrc on data registers only. For 64-bit types NOT and the logic operations
		/// are applied to each half in turn; other 64-bit operations are rejected.
		/// </summary>
		private void CodeOperator(Operator op, TypeClass tc, IRegister RegSrc, IRegister RegDest)
		{
			Assert(!Adapter.IsReal(tc), "Invalid REAL/LREAL type");
			if (RegSrc != null)
				Assert(RegSrc.Type == RegisterType.Data, "Invalid register usage");
			Assert(RegDest.Type == RegisterType.Data, "Invalid register usage");

			bool bIsLType = Adapter.IsLInteger(tc);

			switch (op)
			{
				case Operator.Not:
					if (!bIsLType)
					{
						// Re-extends to the width of tc so the bits above it agree with its
						// signedness. Example: NOT of BYTE 0x0F gives 0xFFFFFFF0, then AND 0xFF
						// gives 0xF0.
						AppendInstruction(0x8D0, RegDest); 		// not.l
						CodeExtendRegister(tc, RegDest);
					}
					else
					{
						CodeOperator(op, TypeClass.DWORD, null, RegDest);
						CodeOperator(op, TypeClass.DWORD, null, RegDest.PartnerReg);
					}
					break;
				case Operator.And:
				case Operator.VarBitAnd:
				case Operator.Or:
				case Operator.VarBitOr:
				case Operator.Xor:
				case Operator.VarBitXor:
					if (!bIsLType)
					{
						ushort usInstruction = 0;
						switch (op)
						{
							case Operator.And:
							case Operator.VarBitAnd:
								usInstruction = 0xC080;    //and.l
								SetReg(ref usInstruction, RegDest, 9);	
								SetAdr(ref usInstruction, AdrMode.DataRegisterDirect, RegSrc);
								break;
							case Operator.Or:
							case Operator.VarBitOr:
								usInstruction = 0x8080;    //or.l
								SetReg(ref usInstruction, RegDest, 9);
								SetAdr(ref usInstruction, AdrMode.DataRegisterDirect, RegSrc);
								break;
							case Operator.Xor:
							case Operator.VarBitXor:
								// eor.l takes its source in the register field and its destination
								// as the effective address, the reverse of and.l and or.l.
								usInstruction = 0xB180;    //eor.l
								SetReg(ref usInstruction, RegSrc, 9);
								SetAdr(ref usInstruction, AdrMode.DataRegisterDirect, RegDest);
								break;
							default:
								Assert(false, "Invalid operator");
								break;
						}

						AppendInstruction(usInstruction);
					}
					else
					{
						CodeOperator(op, TypeClass.DWORD, RegSrc, RegDest);
						CodeOperator(op, TypeClass.DWORD, RegSrc.PartnerReg, RegDest.PartnerReg);
					}
					break;
				case Operator.Mul:
				case Operator.Multiplication:
					{
						Assert(!bIsLType, "Invalid operation");

						ushort usInstruction1 = 0; 
						ushort usInstruction2 = 0;
						if (Adapter.IsSigned(tc))
						{
							// Both forms share the first word; in the second word bit 11 selects
							// signed and bits 12-14 name the register that receives the 32-bit
							// product.
							usInstruction1 = 0x4C00;						// muls.l
							usInstruction2 = 0x0800;
						}
						else
						{
							usInstruction1 = 0x4C00;						// mulu.l
							usInstruction2 = 0x0000;
						}

						SetAdr(ref usInstruction1, AdrMode.DataRegisterDirect, RegSrc);
						SetReg(ref usInstruction2, RegDest, 12);
						AppendInstruction(usInstruction1, usInstruction2);

						break;
					}
				case Operator.Div:
				case Operator.Divide:
					{
						Assert(!bIsLType, "Invalid operation");

						ushort usInstruction1 = 0;
						ushort usInstruction2 = 0;
						if (Adapter.IsSigned(tc))
						{
							usInstruction1 = 0x4C40;						// divs.l
							usInstruction2 = 0x0800;
						}
						else
						{
							usInstruction1 = 0x4C40;						// divu.l
							usInstruction2 = 0x0000;
						}

						SetAdr(ref usInstruction1, AdrMode.DataRegisterDirect, RegSrc);
						// Both register fields name RegDest, so the quotient overwrites the
						// dividend.
						SetReg(ref usInstruction2, RegDest, 12);
						SetReg(ref usInstruction2, RegDest, 0);

						AppendInstruction(usInstruction1, usInstruction2);
					}
					break;
				case Operator.Shl:
					{
						Assert(!bIsLType, "Invalid operation");
						ushort usInstruction = 0xE1A8;			// lsl.l Dx,Dy
						SetReg(ref usInstruction, RegDest, 0);
						SetReg(ref usInstruction, RegSrc, 9);
						AppendInstruction(usInstruction);
						// For signed types the result is sign-extended from the type's width, so a
						// bit shifted into the type's top bit becomes the sign.
						if (Adapter.IsSigned(tc))
						{
							CodeSignExtend(RegDest, tc);
						}
					}
					break;

				case Operator.Shr:
					{
						Assert(!bIsLType, "Invalid operation");
						ushort usInstruction = 0;
						// Signed types shift arithmetically, keeping the sign; unsigned types
						// shift in zeros.
						if (Adapter.IsSigned(tc))
						{
							usInstruction = 0xE0A0;			// asr.l Dx,Dy
						}
						else
						{
							usInstruction = 0xE0A8;			// lsr.l Dx,Dy
						}
						SetReg(ref usInstruction, RegDest, 0);
						SetReg(ref usInstruction, RegSrc, 9);
						AppendInstruction(usInstruction);
					}
					break;
				default:
					Assert(false, "Unknown operator");
					break;
			}
		}

		/// <summary>
		/// One-bit rotate built from a logical shift plus the carry. After CodeMoveToCCR with a
		/// cleared register, the shift moves the outgoing bit into carry, Scc on unsigned Less
		/// captures it, and the vacated end bit is then set or cleared to match. Example: rotating
		/// 0x80000001 left shifts to 0x00000002 with carry 1, so bit 0 is set, giving 0x00000003.
		/// </summary>
		private void CodeRotate(IRegister Reg, bool bLeft)
		{
			IRegister RegBuffer = AllocateRegister(TypeClass.DWORD);

			CodeClearDataRegister(RegBuffer);
			CodeMoveToCCR(RegBuffer);

			if (bLeft)
			{
				CodeOperatorConst(Operator.Shl, TypeClass.DWORD, Reg, 1);
			}
			else
			{
				CodeOperatorConst(Operator.Shr, TypeClass.DWORD, Reg, 1);
			}

			CodeSetcc(Operator.Less, RegBuffer, false);		// carry set
			String stLabelZero = m_adapter.MakeUniqueLabel("RotateZero");
			String stLabelOne = m_adapter.MakeUniqueLabel("RotateOne");
			// The compare here overwrites the flags, which is why the carry is first saved into
			// RegBuffer.
			CodeJump(Operator.NotEqual, TypeClass.DWORD, RegBuffer, 0, stLabelOne);

			if (bLeft)
			{
				CodeOperatorConst(Operator.And, TypeClass.DWORD, Reg, 0xFFFFFFFE);	//bit clear 0	
			}
			else
			{
				CodeOperatorConst(Operator.And, TypeClass.DWORD, Reg, 0x7FFFFFFF);	//bit clear 31
			}

			CodeJump(stLabelZero);

			DefineLabelNoInvalidate(stLabelOne);
			if (bLeft)
			{
				CodeOperatorConst(Operator.Or, TypeClass.DWORD, Reg, 0x01);
			}
			else
			{
				CodeOperatorConst(Operator.Or, TypeClass.DWORD, Reg, 0x80000000);
			}

			DefineLabelNoInvalidate(stLabelZero);
			FreeRegister(RegBuffer);
		}

		private void CodeMoveToCCR(IRegister RegSrc)
		{
			ushort usInstruction = 0x44C0;
			SetReg(ref usInstruction, RegSrc, 0);
			AppendInstruction(usInstruction);
		}


		private void CodeMoveFromCCR(IRegister RegDest)
		{
			ushort usInstruction = 0x42C0;
			SetReg(ref usInstruction, RegDest, 0);
			AppendInstruction(usInstruction);
		}

		/// <summary>
		/// Repeats an 8- or 16-bit value across all 32 bits so that 32-bit rotates act like rotates
		/// of the smaller width. Example: BYTE 0xAB becomes 0xABAB, then the recursive WORD step
		/// gives 0xABABABAB. 32-bit types are returned unchanged.
		/// </summary>
		private void CodeMaskRegister(IRegister Reg, TypeClass tc)
		{
			int nSize = Adapter.GetTypeSize(tc) * 8;
			if (nSize == 32)
				return;
			Assert(nSize == 8 || nSize == 16, "Unexpected type");
			CodeZeroExtend(Reg, tc);
			IRegister BufferReg = AllocateRegister(TypeClass.DINT);
			CodeMove(Reg, BufferReg);

			// Two shifts by 8 make 16 for words, because CodeOperatorConst encodes at most 8 per
			// shift.
			CodeOperatorConst(Operator.Shl, TypeClass.DWORD, BufferReg, 8);
			if (nSize == 16)
			{
				CodeOperatorConst(Operator.Shl, TypeClass.DWORD, BufferReg, 8);
			}

			CodeOperator(Operator.Or, TypeClass.DWORD, Reg, BufferReg, ref Reg);

			FreeRegister(BufferReg);

			if (nSize == 8)
			{
				CodeMaskRegister(Reg, TypeClass.WORD);
			}
		}



		/// <summary>
		/// Tells the front end whether an operand can be used straight from memory by
		/// CodeRegisterMemoryOperatorEx. It requires a non-bit location that is not relative, a
		/// 32-bit memory type, and an operation type of 4 or 8 bytes. Add, sub and comparisons
		/// refuse 64-bit types; mul and div also refuse POINTER; xor is always refused; and and or
		/// accept 64-bit types.
		/// </summary>
		public bool IsMemoryOperand(IExpression exprOperand, TypeClass tc, Operator op)
		{
			IDataLocation dlOp = exprOperand.DataLocation(m_scope);
			if (dlOp == null || dlOp.IsRelativ || dlOp.IsBitLocation)
				return false;

			// For comparisons the operation type is BOOL, so the memory operand's own type is used
			// for the checks.
			if (tc == TypeClass.BOOL)
				tc = ((IType)exprOperand.Type.DeRefType).Class;

			TypeClass tcMem = ((IType)exprOperand.Type.DeRefType).Class;

			if (Adapter.IsReal(tc) || !Adapter.IsScalar(tc) || 
				(Adapter.GetTypeSize(tc) != 4 && Adapter.GetTypeSize(tc) != 8) || 
				!Adapter.IsScalar(tcMem) || Adapter.GetTypeSize(tcMem) != 4)
			{
				return false;
			}

			bool bIsLType = Adapter.IsLInteger(tc);
			switch (op)
			{
				case Operator.Plus:
				case Operator.Minus:
				case Operator.Add:
				case Operator.Sub:
					if (bIsLType)
						return false;
					return true;
				case Operator.Mul:
				case Operator.Div:
				case Operator.Multiplication:
				case Operator.Divide:
					if (bIsLType || tc == TypeClass.POINTER)
						return false;
					return true;
				case Operator.Xor:
				case Operator.VarBitXor:
					return false;
				case Operator.And:
				case Operator.VarBitAnd:
				case Operator.Or:
				case Operator.VarBitOr:
					return true;
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.GreaterEqual:
				case Operator.Greater:
				case Operator.LessEqual:
				case Operator.Less:
				case Operator.Lt:
				case Operator.Gt:
				case Operator.Le:
				case Operator.Ge:
				case Operator.Eq:
				case Operator.Ne:
					if (bIsLType)
						return false;
					return true;
				default:
					break;
			}
			return false;
		}



		public void CodeRegisterMemoryOperator(Operator op, TypeClass tc, IRegister RegDest, IExpression opMemory)
		{
			Assert(false, "CodeRegisterMemoryOperator obsolete");
		}



		/// <summary>
		/// RegDest = RegDest op memory, with the memory operand as the instruction's source
		/// operand. Absolute locations are reached through the cached R_GP; relative ones through
		/// R_IP or R_FP, folding large offsets into a temporary base. For comparisons into an
		/// address register, RegDest is freed and replaced by a newly allocated BOOL register
		/// holding 0 or 1, which is why it is passed by ref.
		/// </summary>
		public void CodeRegisterMemoryOperatorEx(Operator op, TypeClass tc, ref IRegister RegDest, IExpression opMemory)
		{
			// For comparisons the operation type is BOOL, so the memory operand's own type decides
			// size and signedness.
			if (tc == TypeClass.BOOL)
			{
				tc = ((IType)opMemory.Type.DeRefType).Class;
			}

			Assert(Adapter.GetTypeSize(tc) == 4 || Adapter.GetTypeSize(tc) == 8, "Invalid type size");
			Assert(Adapter.IsScalar(tc) == true && Adapter.IsReal(tc) == false, "Invalid type for operation");

			int nOffset = 0;
			IRegister RegBase = null;

			bool bRegBaseReplaced = false;
			IDataLocation DataLoc = opMemory.DataLocation(m_scope);
			if (!DataLoc.IsRelativ)
			{
				// GetGlobalDataPointer may emit a load of R_GP and returns the remaining
				// displacement in nOffset.
				RegBase = GetGlobalDataPointer(tc, DataLoc.Offset, (int)DataLoc.Area, out nOffset);
			}
			else if (DataLoc is IDataLocation2)
			{
				nOffset = DataLoc.Offset;
				IDataLocation2 DataLoc2 = DataLoc as IDataLocation2;
				// Reading InstancePointer marks R_IP for saving in the epilog.
				if (DataLoc2.GetFlag(DataLocationFlag.InstancePointerRelativ))
				{
					RegBase = InstancePointer;
				}
				else if (DataLoc2.GetFlag(DataLocationFlag.FrameRelativ))
				{
					RegBase = FramePointer;
					// Non-negative frame offsets are moved past StackDisplacement (8); negative
					// ones, below R_FP, are used as given. Example: offset 0 becomes 8(R_FP).
					if (nOffset >= 0)
						nOffset += StackDisplacement;
				}
				else
				{
					Assert(false, "Invalid data location");
				}
				// The +4 keeps the check valid for the second word of an 8-byte operand.
				if (!FitsInSigned16((uint)(nOffset + 4)))
				{
					bRegBaseReplaced = true;
					IRegister RegBaseNew = AllocateRegister(TypeClass.POINTER);
					CodeMove(RegBase, RegBaseNew);
					CodeOperatorConst(Operator.Plus, TypeClass.DINT, RegBaseNew, nOffset, ref RegBaseNew, false);
					RegBase = RegBaseNew;
					nOffset = 0;
				}
			}
			else
			{
				Assert(false, "Invalid register memory operation");
			}

			bool bIsLType = Adapter.IsLInteger(tc);

			switch (op)
			{
				case Operator.Plus:
				case Operator.Add:
				{
					Assert(!bIsLType, "Invalid memory operation");
					ushort usInstruction1 = 0;
					if (RegDest.Type == RegisterType.Data)
					{
						usInstruction1 = 0xD080;							// add.l <ea>,Dn
					}
					else if (RegDest.Type == RegisterType.Address)
					{
						usInstruction1 = 0xD1C0;                            // adda.l <ea>,An
					}
					else
					{
						Assert(false, "Invalid register type");
					}
					SetReg(ref usInstruction1, RegDest, 9);
					CodeEffectiveAddress(usInstruction1, null, true, RegBase, null, nOffset, -1);
					break;
				}
				case Operator.Minus:
				case Operator.Sub:
				{
					Assert(!bIsLType, "Invalid memory operation");
					ushort usInstruction2 = 0;
					if (RegDest.Type == RegisterType.Data)
					{
						usInstruction2 = 0x9080;							// sub.l <ea>,Dn
					}
					else if (RegDest.Type == RegisterType.Address)
					{
						usInstruction2 = 0x91C0;							// suba.l <ea>,An
					}
					else
					{
						Assert(false, "Invalid register type");
					}

					SetReg(ref usInstruction2, RegDest, 9);
					CodeEffectiveAddress(usInstruction2, null, true, RegBase, null, nOffset, -1);
					break;
				}
				case Operator.Mul:
				case Operator.Multiplication:
				{
					Assert(!bIsLType, "Invalid memory operation");
					IRegister RegBuffer1 = RegDest;
					if (RegDest.Type == RegisterType.Address)
					{
						RegBuffer1 = AllocateRegister(TypeClass.DWORD);
						CodeMove(RegDest, RegBuffer1);
					}

					ushort usInstruction3 = 0;
					ushort us5 = 0;
					if (Adapter.IsSigned(tc))
					{
						usInstruction3 = 0x4C00;
						us5 = 0x0800;
					}
					else
					{
						usInstruction3 = 0x4C00;
						us5 = 0;
					}

					// Only the second word names the register, so an address destination has to go
					// through a data register.
					SetReg(ref us5, RegBuffer1, 12);
					CodeEffectiveAddress(usInstruction3, us5, true, RegBase, null, nOffset, -1);

					if (RegDest.Type == RegisterType.Address)
					{
						CodeMove(RegBuffer1, RegDest);
						FreeRegister(RegBuffer1);
					}
					break;
				}
				case Operator.Div:
				case Operator.Divide:
				{
					Assert(!bIsLType, "Invalid memory operation");
					IRegister RegBuffer2 = RegDest;
					if (RegDest.Type == RegisterType.Address)
					{
						RegBuffer2 = AllocateRegister(TypeClass.DWORD);
						CodeMove(RegDest, RegBuffer2);
					}

					ushort usInstruction4 = 0;
					ushort us6 = 0;
					if (Adapter.IsSigned(tc))
					{
						usInstruction4 = 0x4C40;
						us6 = 0x0800;
					}
					else
					{
						usInstruction4 = 0x4C40;
						us6 = 0x0000;
					}

					// Both register fields name the same register, so the quotient replaces the
					// value.
					SetReg(ref us6, RegBuffer2, 12);
					SetReg(ref us6, RegBuffer2, 0);
					CodeEffectiveAddress(usInstruction4, us6, true, RegBase, null, nOffset, -1);

					if (RegDest.Type == RegisterType.Address)
					{
						CodeMove(RegBuffer2, RegDest);
						FreeRegister(RegBuffer2);
					}
					break;
				}
				case Operator.And:
				case Operator.VarBitAnd:
				case Operator.Or:
				case Operator.VarBitOr:
					{
						IRegister RegBuffer3 = RegDest;
						if (RegDest.Type == RegisterType.Address)
						{
							RegBuffer3 = AllocateRegister(TypeClass.DWORD);
							CodeMove(RegDest, RegBuffer3);
						}

						ushort usInstruction5 = 0;
						if (op == Operator.And || op == Operator.VarBitAnd)
						{
							usInstruction5 = 0xC080;	// and.l <ea>,Dn
						}
						else if (op == Operator.Or || op == Operator.VarBitOr)
						{
							usInstruction5 = 0x8080;	// or.l <ea>,Dn
						}
						else
						{
							Assert(false, "Invalid operator");
						}

						// Low half in RegDest pairs with the word at offset + 4 and the partner
						// with the word at offset, the layout CodeLoad uses.
						if (bIsLType)
						{
							SetReg(ref usInstruction5, RegDest, 9);
							CodeEffectiveAddress(usInstruction5, null, true, RegBase, null, nOffset + 4, -1);
							SetReg(ref usInstruction5, RegDest.PartnerReg, 9);
							CodeEffectiveAddress(usInstruction5, null, true, RegBase, null, nOffset, -1);
						}
						else
						{
							SetReg(ref usInstruction5, RegBuffer3, 9);
							CodeEffectiveAddress(usInstruction5, null, true, RegBase, null, nOffset, -1);
						}

						if (RegDest.Type == RegisterType.Address)
						{
							CodeMove(RegBuffer3, RegDest);
							FreeRegister(RegBuffer3);
						}
						break;
					}

				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.GreaterEqual:
				case Operator.Greater:
				case Operator.LessEqual:
				case Operator.Less:
				case Operator.Lt:
				case Operator.Gt:
				case Operator.Le:
				case Operator.Ge:
				case Operator.Eq:
				case Operator.Ne:
				{
					Assert(!bIsLType, "Invalid memory operation");
					ushort usInstruction6 = 0;
					if (RegDest.Type == RegisterType.Data)
					{
						usInstruction6 = 0xB080;	// cmp.l <ea>,Dn
					}
					else if (RegDest.Type == RegisterType.Address)
					{
						usInstruction6 = 0xB1C0;	// cmpa.l <ea>,An
					}
					else
					{
						Assert(false, "Invalid register type");
					}

					SetReg(ref usInstruction6, RegDest, 9);

					CodeEffectiveAddress(usInstruction6, null, true, RegBase, null, nOffset, -1);
					// An address register cannot hold the Scc result, so a data register of type
					// BOOL takes its place.
					if (RegDest.Type == RegisterType.Address)
					{
						FreeRegister(RegDest);
						RegDest = AllocateRegister(TypeClass.BOOL);
					}
					CodeSetcc(op, RegDest, Adapter.IsSigned(tc));

					break;
				}
				default:
					Assert(false, "Invalid memory operation");
					break;
			}

			if (bRegBaseReplaced)
			{
				FreeRegister(RegBase);
			}
		}

		/// <summary>
		/// Emits Reg op= l in place with no fallback; callers must already know the form can be
		/// encoded, which the six-argument overload checks.
		/// </summary>
		public void CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg, long l)
		{
			bool bIsLType = Adapter.IsLInteger(tc);

			switch (op)
			{
				case Operator.And:
				case Operator.VarBitAnd:
				case Operator.Or:
				case Operator.VarBitOr:
				case Operator.Xor:
				case Operator.VarBitXor:
					// The low 32 bits go to Reg and the high 32 bits of l to its partner.
					if (bIsLType)
					{
						CodeOperatorConst(op, TypeClass.DWORD, Reg, l);
						CodeOperatorConst(op, TypeClass.DWORD, Reg.PartnerReg, (uint)(l >> 32));
					}
					else
					{
						ushort usInstruction1 = 0;
						switch (op)
						{
							case Operator.And:
							case Operator.VarBitAnd:
								usInstruction1 = 0x0280;		// andi.l
								break;
							case Operator.Or:
							case Operator.VarBitOr:
								usInstruction1 = 0x0080;		// ori.l
								break;
							case Operator.Xor:
							case Operator.VarBitXor:
								usInstruction1 = 0x0A80;		// eori.l
								break;
							default:
								Assert(false, "Invlaid operator");
								break;
						}
						// The immediate follows as two words, high half first.
						SetReg(ref usInstruction1, Reg, 0);
						ushort highPartConst = (ushort)((uint)l >> 16);
						ushort lowPartConst = (ushort)l;
						AppendInstruction(usInstruction1, highPartConst, lowPartConst);
					}
					break;
				case Operator.Plus:
				case Operator.Minus:
				case Operator.Add:
				case Operator.Sub:
				{
					Assert(!bIsLType, "Invalid operation");
					bool bIsPlus = op == Operator.Plus || op == Operator.Add;
					ushort usInstruction1 = 0;
					// Constants 1 to 8 use addq or subq, with 8 encoded as 0 in the 3-bit field;
					// 0, negative and larger values use the 32-bit immediate form. Example: +8
					// gives addq with field 0; -1 gives addi.l #0xFFFFFFFF.
					bool bQuick = l > 0 && l < 9;
					uint uiQuick = 0;
					if (bQuick)
						uiQuick = (uint)l;
					if (uiQuick == 8)
						uiQuick = 0;

					if (Reg.Type == RegisterType.Data)
					{
						if (bQuick)
						{
							usInstruction1 = bIsPlus ? (ushort)0x5080 : (ushort)0x5180;	// addq.l / subq.l
							SetBits(ref usInstruction1, 9, 3, uiQuick);
							SetAdr(ref usInstruction1, AdrMode.DataRegisterDirect, Reg);
							AppendInstruction(usInstruction1);
							return;
						}

						usInstruction1 = bIsPlus ? (ushort)0x0680 : (ushort)0x0480;		// addi.l / subi.l
						SetReg(ref usInstruction1, Reg, 0);
						ushort highPartConst = (ushort)((uint)l >> 16);
						ushort lowPartConst = (ushort)l;
						AppendInstruction(usInstruction1, highPartConst, lowPartConst);
						return;
					}

					if (Reg.Type == RegisterType.Address)
					{
						if (bQuick)
						{
							usInstruction1 = bIsPlus ? (ushort)0x5080 : (ushort)0x5180;	// addq.l / subq.l
							SetBits(ref usInstruction1, 9, 3, uiQuick);
							SetAdr(ref usInstruction1, AdrMode.AddressRegisterDirect, Reg);
							AppendInstruction(usInstruction1);
							return;
						}

						// Address registers take adda.l or suba.l with an immediate operand
						// instead of addi or subi.
						usInstruction1 = bIsPlus ? (ushort)0xD1C0 : (ushort)0x91C0;		// adda.l / suba.l #imm
						SetReg(ref usInstruction1, Reg, 9);
						SetAdr(ref usInstruction1, AdrMode.ImmediateData, null);
						ushort highPartConst = (ushort)((uint)l >> 16);
						ushort lowPartConst = (ushort)l;
						AppendInstruction(usInstruction1, highPartConst, lowPartConst);
						return;
					}

					Assert(false, "Invalid register type");
					break;
				}
				case Operator.Shl:
				{
					Assert(!bIsLType, "Invalid operation");
					// The count is taken modulo 32 and must then be 0 to 8; 8 is encoded as 0 in
					// the 3-bit count field, and a count of 0 emits no shift.
					uint uiShift = (uint)(l % 32);
					Assert(uiShift < 9, "Invalid shift");
					if (uiShift != 0)
					{
						if (uiShift == 8)
							uiShift = 0;
						ushort usInstruction1 = 0xE188;		// lsl.l #imm
						SetReg(ref usInstruction1, Reg, 0);
						SetBits(ref usInstruction1, 9, 3, uiShift);
						AppendInstruction(usInstruction1);
					}

					// Signed types are re-extended from their width, as in the register-count Shl.
					if (Adapter.IsSigned(tc))
					{
						CodeSignExtend(Reg, tc);
					}
					break;
				}
				case Operator.Shr:
				{
					Assert(!bIsLType, "Invalid operation");
					// Same count rules as Shl; signed types shift arithmetically, unsigned ones
					// logically.
					uint uiShift = (uint)(l % 32);
					Assert(uiShift < 9, "Invalid shift");
					if (uiShift != 0)
					{
						if (uiShift == 8)
							uiShift = 0;
						ushort usInstruction1 = 0;
						if (Adapter.IsSigned(tc))
						{
							usInstruction1 = 0xE080;		// asr.l #imm
						}
						else
						{
							usInstruction1 = 0xE088;		// lsr.l #imm
						}
						SetReg(ref usInstruction1, Reg, 0);
						SetBits(ref usInstruction1, 9, 3, uiShift);
						AppendInstruction(usInstruction1);
					}
					break;
				}
			}
		}
		#endregion
		#endregion
	}
}
