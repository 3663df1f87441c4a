/*
 * Generates ARM code for routine and try-block entry and exit, for jumps and for the register save
 * and restore around calls, and hands registers to the front end. GeneratePOUProlog emits the
 * fixed frame setup and leaves placeholder entries for the register saves. GeneratePOUEpilog runs
 * after the body, when the ever-used registers are known, and overwrites those placeholders with
 * the real push while appending the matching pop, so the two must bracket each routine's code. Try
 * prologs keep their placeholders on a stack, so nested try blocks close innermost first. The
 * address last loaded into R_GP is cached in m_globaldatainfo, and each jump, label and call
 * invalidates it so the next global access reloads R_GP.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.Core.Data; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.Trace; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.XmlSerialization; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.CommandLine; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Device;
// using _3S.ElreVia.Core.Project; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.FileManagement; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.Forcing; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Utilities;
// using _3S.ElreVia.IntelHexFormatFileLib; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.Application; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Commands;



// using _3S.ElreVia.Core.Statechart; (not in the host stand-in; nothing of it is used)


// using _3S.ElreVia.FunctionBlockControl; (not in the host stand-in; nothing of it is used)
// using _3S.ElreVia.Core.Session; (not in the host stand-in; nothing of it is used)




namespace PELTELOR.ElreVia.CodeARM
{
	#region "classes"

	public partial class ARM : IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IAtomicLoadStore64BackEnd
	{
		/// <summary>
		/// Links two separately allocated registers into one 64-bit value: the returned head's
		/// PartnerReg points to the other register, and the partner's own link is cleared. For an
		/// FPU LReal, Reg1 always heads. Otherwise, with MotorolaByteOrder the higher-numbered
		/// register heads; without it the lower one does, e.g. Reg1 = r5 and Reg2 = r4 returns r4
		/// with partner r5.
		/// </summary>
		private IRegister MakeRegisterPair(IRegister Reg1, IRegister Reg2, TypeClass tc)
		{
			Assert(Adapter.IsLType(tc) && Reg1 != null && Reg2 != null, "Invalid register usage");

			// only for double precision
			if (tc == TypeClass.LReal && bFPU(tc))
			{
				Reg1.PartnerReg = Reg2;
				Reg2.PartnerReg = null;
				return Reg1;
			}

			// DLWL swapped for Motorola Byteorder, #2
			if (MotorolaByteOrder)
			{
				// DLWL swapped for Motorola Byteorder, #5
				if (Reg1.Num > Reg2.Num)
				{
					Reg1.PartnerReg = Reg2;
					Reg2.PartnerReg = null;
					return Reg1;
				}
				else
				{
					Reg2.PartnerReg = Reg1;
					Reg1.PartnerReg = null;
					return Reg2;
				}
			}
			else
			{
				if (Reg1.Num > Reg2.Num)
				{
					Reg2.PartnerReg = Reg1;
					Reg1.PartnerReg = null;
					return Reg2;
				}
				else
				{
					Reg1.PartnerReg = Reg2;
					Reg2.PartnerReg = null;
					return Reg1;
				}
			}
		}
		/// <summary>
		/// Finds an even register and the register numbered one above it, both free (for example r2
		/// and r3), marks both used, links them and returns the even one. The general register list
		/// is sorted and cached in _alTemp on the first call, while usage is re-read on every call.
		/// If no pair is free it asserts and returns null.
		/// </summary>
		private IRegister AllocateRegisterPairForAtomicAccess()
		{
			if (_alTemp == null)
			{
				_alTemp = new ArrayList();
				_alTemp.AddRange(RegMan.GetRegisterList(RegisterType.General));
				// ensure that even numbered integer registers come first
				_alTemp.Sort(_registerComparer);
			}
			for (int i = 0; i < _alTemp.Count; i++)
			{
				IRegister2 reg = _alTemp[i] as IRegister2;
				// must be free, an even register number and not the last one
				if (reg.Usage == 0 && i < _alTemp.Count - 1 && reg.Num % 2 == 0)
				{
					// next register must be free and its register number reg.Num + 1
					IRegister2 regNext = _alTemp[i + 1] as IRegister2;
					// Neighbouring entries in the sorted list are not assumed to be consecutive
					// registers, so the number is checked as well as the usage.
					if (regNext.Usage == 0 && reg.Num + 1 == regNext.Num)
					{
						reg.Use();
						regNext.Use();
						reg.PartnerReg = regNext;
						return reg;
					}
				}
			}
			// should not happen
			Assert(false, "Expression too complex: Use temporary results!");
			return null;
		}
		/// <summary>
		/// Takes NextRegister when it is set, free and suitable for tc; otherwise it allocates by
		/// type. Real gets an FPU register and LReal an FPU pair. Other 64-bit types get two
		/// independent general registers joined by MakeRegisterPair when
		/// bVersionGreaterEqualV35000, or else a manager-built pair. All remaining types get one
		/// general register.
		/// </summary>
		public IRegister AllocateRegister(TypeClass tc)
		{
			IRegister reg = NextRegister;
			if (reg != null && IsSuitableRegister(reg, tc) && reg.Usage == 0)
			{
				// The preferred-register path hands out only single registers, so a 64-bit type or
				// a register that already has a partner must not reach it.
				Assert(!Adapter.IsLType(tc) && reg.PartnerReg == null, "Invalid register usage");
				reg.Use();
				return reg;
			}
			// only for reals
			if (tc == TypeClass.Real && bFPU(tc))
				return RegMan.AllocateRegister(RegisterType.FloatingPoint);
			if (tc == TypeClass.LReal && bFPU(tc))
				return RegMan.AllocateRegisterPair(RegisterType.FloatingPoint, true);
			if (Adapter.IsLType(tc))
			{
				if (bVersionGreaterEqualV35000)
				{
					// not in pair since 0035.000
					IRegister reg0 = RegMan.AllocateRegister(RegisterType.General);
					IRegister reg1 = RegMan.AllocateRegister(RegisterType.General);
					return MakeRegisterPair(reg0, reg1, tc);
				}

				return RegMan.AllocateRegisterPair(false);
			}
			return RegMan.AllocateRegister(RegisterType.General);
		}



		public void FreeRegister(IRegister Reg)
		{
			RegMan.FreeRegister(Reg);
		}



		/// <summary>
		/// Asserts and returns false when the register manager reports a register still in use,
		/// e.g. after an unbalanced allocate and free.
		/// </summary>
		public bool CheckRegisterManager()
		{
			if (!RegMan.CheckState())
			{
				Assert(false, "Register not freed");
				return false;
			}
			return true;
		}



		/// <summary>
		/// Every read marks the instance pointer as used, which makes GeneratePOUEpilog add R_IP to
		/// the saved register mask even if the value is only inspected.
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
		/// Reuses R_GP when it already holds an address in the same area and the distance fits an
		/// immediate: with 0x1000 loaded, a request for 0x1010 returns offset 0x10 and emits no
		/// code. Otherwise it loads nAddress into R_GP, returns offset 0 and records the new
		/// address as current.
		/// </summary>
		public IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset)
		{
			if (m_globaldatainfo.IsAreaValid(iArea))
			{
				int nOff = nAddress - m_globaldatainfo.CurrentLoadedAddress;
				if (FitsInImmediate(nOff))
				{
					nOffset = nOff;
					return R_GP;
				}
			}

			// A pending breakpoint's GP area and offset are reset to -1 and 0 before the reload,
			// and the assertion after the load expects CodeLoadConstant to have used up the
			// pending breakpoint.
			IBreakpoint2 bp = Code4.PendingBreakpoint as IBreakpoint2;
			if (bp != null)
			{
				bp.AreaGPRegister = -1;
				bp.OffsetGPRegister = 0;
			}
			nOffset = 0;
			CodeLoadConstant((uint)nAddress, R_GP, true, iArea);
			Assert(Code4.PendingBreakpoint == null, "Invalid breakpoint data");
			m_globaldatainfo.SetCurrent(nAddress, iArea);

			return R_GP;
		}



		/// <summary>
		/// FPU Real accesses reuse R_GP only when the offset is a multiple of 4 and fits
		/// FitsInFPUOffset, so an offset of 6 forces a reload even though it is small. All other
		/// types use the general overload.
		/// </summary>
		public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset)
		{
			if (Adapter.IsReal(tc) && bFPU(tc))
			{
				if (m_globaldatainfo.IsAreaValid(iArea))
				{
					int nOff = nAddress - m_globaldatainfo.CurrentLoadedAddress;

					if ((nOff % 4) == 0 && FitsInFPUOffset(nOff))
					{
						nOffset = nOff;
						return R_GP;
					}
				}

				IBreakpoint2 bp = Code4.PendingBreakpoint as IBreakpoint2;
				if (bp != null)
				{
					bp.AreaGPRegister = -1;
					bp.OffsetGPRegister = 0;
				}
				nOffset = 0;
				CodeLoadConstant((uint)nAddress, R_GP, true, iArea);
				Assert(Code4.PendingBreakpoint == null, "Invalid breakpoint data");
				m_globaldatainfo.SetCurrent(nAddress, iArea);

				return R_GP;
			}

			return GetGlobalDataPointer(nAddress, iArea, out nOffset);
		}



		/// <summary>
		/// Reports misalignment only in the listed version ranges. Size 1 is never misaligned, size
		/// 2 needs an even address and size 4 a multiple of 4. Size 8 needs a multiple of 8 only
		/// for FPU LReal: an LINT at 0x104 is aligned, but an FPU LREAL at 0x104 is not. Any other
		/// size leaves false.
		/// </summary>
		public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned)
		{
			bMisaligned = false;
			if (bVersionGreaterEqualV35400 || (bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000))
			{
				switch (Adapter.GetTypeSize(tc))
				{
					case 1:
						bMisaligned = false;
						break;
					case 2:
						bMisaligned = ((nAddress % 2) != 0);
						break;
					case 4:
						bMisaligned = ((nAddress % 4) != 0);
						break;
					case 8:
						if (tc == TypeClass.LReal && bFPU(tc))
							bMisaligned = ((nAddress % 8) != 0);
						else
							bMisaligned = ((nAddress % 4) != 0);
						break;
				}
			}
			return GetGlobalDataPointer(tc, nAddress, iArea, out nOffset);
		}



		/// <summary>
		/// Resets per-routine state, then emits the C++-compatible prolog if the signature requires
		/// it, counting its size in m_nStack. It next pushes FP and LR (or LR with R_LRSave, then
		/// FP separately, with _bCEStack on newer versions), sets FP from SP and allocates the
		/// locals. The allocation entry is kept so the epilog can adjust it.
		/// </summary>
		public void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iArea, ICompiledPOU cpou)
		{
			#region "init member"
			m_code = FrontEnd.CreateDefaultCompiledCode();
			m_globaldatainfo.Invalidate();
			// Exactly one register manager is expected here, since RegMan is reset for the new
			// routine.
			Assert(m_regmanList.Count == 1, "Invalid register manager");
			RegMan.Reset();
			m_bInstancePointerUsed = false;
			m_iePrologCreateStack = null;

			m_nStack = 0;
			m_nCodegenStack = 0;
			m_nMaxCodegenStack = 0;

			m_nCPPCompatibleStack = 0;
			m_bCPPCompatible = false;
			m_Signature = null;
			#endregion

			m_Signature = m_scope[cpou.SignatureId];
			if (m_Signature != null && CPPCompatible(m_Signature))
			{
				m_nCPPCompatibleStack = GenerateCPPCompatibleProlog(m_Signature);
				m_nStack += m_nCPPCompatibleStack;
				m_bCPPCompatible = true;
			}

			if (_bCEStack && bVersionGreaterEqualV35700)
			{
				PushGPRRegisters(new IRegister[2] { R_LR, R_LRSave });
				PushGPRRegisters(new IRegister[1] { R_FP });
			}
			else
			{
				PushGPRRegisters(new IRegister[2] { R_FP, R_LR });
			}

			// On older versions with _bCEStack, LR is copied into R_LRSave instead of being pushed
			// together with it.
			if (_bCEStack && !bVersionGreaterEqualV35700)
				CodeMove(R_LRSave, R_LR);

			CodeMove(R_SP, R_FP);

			if (nStackSize > 0)
				m_iePrologCreateStack = CodeAllocateStack(nStackSize, R_TEMP, false);

			// Slot 0 is reserved for the integer register push and slot 1, which exists only with
			// an FPU, for the floating-point push; GeneratePOUEpilog addresses them by these
			// positions.
			m_PrologPushInstructions = new MultipleInstructionEntry();
			m_PrologPushInstructions.AddInstruction(NopCode);	// Push GP-Regs
			if (_FPUType != FPUType.None)
				m_PrologPushInstructions.AddInstruction(NopCode);	// Push FP-Regs
			m_code.AppendEntry(m_PrologPushInstructions);
		}



		/// <summary>
		/// Emits the same frame push as the routine prolog, but FP is set through a pointer load
		/// using StackPointer and StackDisplacement rather than a move. Its placeholders go onto
		/// m_mieTryCatchStack so GenerateTryEpilog fills the innermost block first.
		/// </summary>
		public void GenerateTryProlog()
		{
			if (_bCEStack && bVersionGreaterEqualV35700)
			{
				PushGPRRegisters(new IRegister[2] { R_LR, R_LRSave });
				PushGPRRegisters(new IRegister[1] { R_FP });
			}
			else
			{
				PushGPRRegisters(new IRegister[2] { R_FP, R_LR });
			}

			CodeLoad(TypeClass.Pointer, StackPointer, null, StackDisplacement, R_FP, -1);

			if (_bCEStack && !bVersionGreaterEqualV35700)
				CodeMove(R_LRSave, R_LR);

			if (m_mieTryCatchStack == null)
				m_mieTryCatchStack = new Stack<MultipleInstructionEntry>();
			MultipleInstructionEntry mie = new MultipleInstructionEntry();
			m_mieTryCatchStack.Push(mie);

			mie.AddInstruction(NopCode);	// Push GP-Regs
			if (_FPUType != FPUType.None)
				mie.AddInstruction(NopCode);	// Push FP-Regs
			m_code.AppendEntry(mie);
			m_globaldatainfo.Invalidate();
		}



		/// <summary>
		/// nRegisterCount counts the saved registers that decide whether alignment padding is
		/// needed. With _bCEStack on newer versions it starts at 1 to account for the separately
		/// pushed FP.
		/// </summary>
		public void GeneratePOUEpilog(bool bSystemExit, int nStackSize)
		{
			uint nRegisterCount = 0;
			if (_bCEStack && bVersionGreaterEqualV35700)
				nRegisterCount = 1; // 1 FP register is reserved for proper alignment and ordering in epilog

			bool bPopStack = false;

			#region "Push and pop floating point registers"
			if (_FPUType != FPUType.None)
			{
				ArrayList al = RegMan.GetRegisterList(RegisterType.FloatingPoint);
				uint nStart = uint.MaxValue, nEnd = uint.MaxValue, nRegs = 0;
				foreach (IRegister r in al)
				{
					// On versions before bVersionGreaterEqualV34120, a system exit saves only
					// callee-saved registers; in every other case each register ever used is
					// saved.
					if (!(bVersionGreaterEqualV34120 == false && bSystemExit) || IsCalleeSavedRegister(r))
					{
						if (r.EverUsed)
						{
							if (nStart == uint.MaxValue)
								nStart = r.Num;
							nEnd = r.Num;
						}
					}
				}
				if (nStart != uint.MaxValue)
				{
					/* push floating point registers */
					nRegs = nEnd - nStart + 1;
					// If the list is not in ascending number order, nStart can exceed nEnd and the
					// unsigned subtraction wraps; newer versions then save the whole range 0 to 31
					// instead.
					if (bVersionGreaterEqualV34000 && nStart > nEnd) // no valid range!
					{
						nStart = 0;
						nEnd = 31;
						nRegs = 32;
					}
					(m_PrologPushInstructions[1] as InstructionEntry).Instruction = GetPushPopFPURegs(true, R_SP, nStart, nRegs);
					AppendInstruction(GetPushPopFPURegs(false, R_SP, nStart, nRegs));
					nRegisterCount += nRegs;
				}
				else
				{
					// With no floating-point registers to save, slot 1 is dropped; if locals were
					// allocated, bPopStack triggers the stack-allocation adjustment further down.
					m_PrologPushInstructions.Remove(1);
					if (m_iePrologCreateStack != null)
						bPopStack = true;
				}
			}
			#endregion
			#region "Push and pop integer registers"
			ushort nCalleeSaveReg = 0;
			ArrayList ialRegs = RegMan.GetRegisterList(RegisterType.General);

			uint nGPRegisterCount = 0;
			foreach (IRegister r in ialRegs)
			{
				if (!(bVersionGreaterEqualV34120 == false && bSystemExit) || IsCalleeSavedRegister(r))
				{
					if (r.EverUsed)
					{
						// Builds a 16-bit mask with one bit per register number, e.g. r4 and r6
						// give 0x0050.
						nCalleeSaveReg |= (ushort)(1 << (int)r.Num);
						nRegisterCount++;
						nGPRegisterCount++;
					}
				}
			}
			if (m_bInstancePointerUsed)
			{
				nCalleeSaveReg |= (ushort)(1 << (int)(R_IP.Num));
				nRegisterCount++;
				nGPRegisterCount++;
			}

			if (bSystemExit)
			{
				nCalleeSaveReg |= (ushort)(1 << (int)(R_GP.Num));
				nRegisterCount++;
				nGPRegisterCount++;
			}

			// With alignment above 4 bytes, an odd count gets LR added to the mask to make it
			// even: three saved registers become four, i.e. 16 bytes. Only nGPRegisterCount, which
			// drives the stack bookkeeping, is increased.
			if (m_nStackAlignment > 4 && (nRegisterCount % 2) != 0)
			{
				nCalleeSaveReg |= (ushort)(1 << (int)(R_LR.Num));
				nGPRegisterCount++;
			}

			// The mask combined with 0xE92D replaces the slot 0 placeholder, and the mask combined
			// with 0xE8BD is appended as the pop. RecordCodegenStack is called with 4 bytes per
			// register, up and then down, so the peak includes the save area.
			if (nCalleeSaveReg != 0)
			{
				(m_PrologPushInstructions[0] as InstructionEntry).Instruction = BitHelper.MakeLong(nCalleeSaveReg, 0xE92D);
				RecordCodegenStack((int)nGPRegisterCount * 4);
				uint nInstruction = BitHelper.MakeLong(nCalleeSaveReg, 0xE8BD);
				AppendInstruction(nInstruction);
				RecordCodegenStack(-((int)nGPRegisterCount * 4));
			}
			#endregion

			if (m_bCPPCompatible)
				GenerateCPPCompatibleEpilog(m_Signature);
			if (nStackSize > 0)
				CodeFreeStack(nStackSize, R_TEMP, false);

			// C++-compatible routines restore FP and LR, free the extra stack and return by moving
			// LR into PC; the other paths pop the saved return address straight into R_PC.
			if (m_bCPPCompatible)
			{
				if (_bCEStack && bVersionGreaterEqualV35700)
				{
					PopGPRRegisters(new IRegister[1] { R_FP });
					PopGPRRegisters(new IRegister[2] { R_LR, R_LRSave });
				}
				else
					PopGPRRegisters(new IRegister[2] { R_FP, R_LR });
			}
			else if (_bCEStack && bVersionGreaterEqualV35700)
			{
				PopGPRRegisters(new IRegister[1] { R_FP });
				PopGPRRegisters(new IRegister[2] { R_PC, R_LRSave });
			}
			else
				PopGPRRegisters(new IRegister[2] { R_FP, R_PC });

			if (m_nCPPCompatibleStack > 0)
				CodeFreeStack(m_nCPPCompatibleStack);
			if (m_bCPPCompatible)
				CodeMove(R_LR, R_PC);

			//generate constant table
			if (m_ConstantTable != null)
			{
				// The constant table is appended after the return sequence, and its references are
				// resolved against the offset where it starts.
				Assert(m_ConstantTable.ResolveReferences(m_code.CurrentOffset), "Unable to resolve constant references");
				m_code.AppendEntry(m_ConstantTable);
				m_ConstantTable = null;
			}

			//correction 4 stack bytes
			if (bPopStack && m_iePrologCreateStack != null)
			{
				// Reached only when the FP placeholder was removed and locals were allocated; the
				// encoded allocation instruction word itself is decreased by 4.
				m_iePrologCreateStack.Instruction -= 4;
			}
			//reset register manager
			RegMan.Reset();
			m_bInstancePointerUsed = false;
			// Both stack counters must be back at zero, and the peak of the codegen stack is
			// stored on the current POU.
			Assert(m_nCodegenStack == 0, "Stack not clear");
			Assert(m_nStack == 0, "Stack not clear");

			ICompiledPOU5 cpou = Adapter.CurrentPOU as ICompiledPOU5;
			cpou.CodeGeneratorStackSize = m_nMaxCodegenStack;
		}



		/// <summary>
		/// Mirrors GeneratePOUEpilog for the innermost try block, using helper methods to find the
		/// FP register range and the integer mask. Slot 1 is left in place when no FP registers are
		/// used. The constant table, register reset and stack checks run only when
		/// bVersionGreaterEqualV351300.
		/// </summary>
		public void GenerateTryEpilog()
		{
			int nRegCount = 0;
			if (_bCEStack && bVersionGreaterEqualV35700)
				nRegCount = 1;
			MultipleInstructionEntry mie = m_mieTryCatchStack.Pop();
			if (_FPUType != FPUType.None)
			{
				uint nStart = 0, nEnd = 0;
				int size = 0;
				// On newer compiler versions the ever-used FP registers are saved; older ones save
				// only the registers in use at this point.
				if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
				{
					//correction v3.5.7.30
					size = GetEverUsedFPURegister(out nStart, out nEnd);
				}
				else
				{
					size = GetUsedFPURegister(out nStart, out nEnd);
				}
				if (size > 0)
				{
					(mie[1] as InstructionEntry).Instruction = GetPushPopFPURegs(true, R_SP, nStart, (uint)size);
					AppendInstruction(GetPushPopFPURegs(false, R_SP, nStart, (uint)size));
					nRegCount += size;
				}
			}

			ushort nReg = 0;
			// nRegCount is passed by reference, so the helper sees the count including FP
			// registers when it decides on padding.
			int size2 = GetEverUsedGPRegisterMask(out nReg, ref nRegCount);
			if (nReg != 0)
			{
				(mie[0] as InstructionEntry).Instruction = BitHelper.MakeLong(nReg, 0xE92D);
				RecordCodegenStack(size2 * 4);
				uint nInstruction = BitHelper.MakeLong(nReg, 0xE8BD);
				AppendInstruction(nInstruction);
				RecordCodegenStack(-(size2 * 4));
			}
			//predefined by instruction "Try" - prolog
			if (_bCEStack && bVersionGreaterEqualV35700)
			{
				PopGPRRegisters(new IRegister[1] { R_FP });
				PopGPRRegisters(new IRegister[2] { R_PC, R_LRSave });
			}
			else
				PopGPRRegisters(new IRegister[2] { R_FP, R_PC });
			if (bVersionGreaterEqualV351300)
			{
				//generate constant table
				if (m_ConstantTable != null)
				{
					Assert(m_ConstantTable.ResolveReferences(m_code.CurrentOffset), "Unable to resolve constant references");
					m_code.AppendEntry(m_ConstantTable);
					m_ConstantTable = null;
				}
				//reset register manager
				RegMan.Reset();
				m_bInstancePointerUsed = false;
				Assert(m_nCodegenStack == 0, "Stack not clear");
				Assert(m_nStack == 0, "Stack not clear");

				ICompiledPOU5 cpou = Adapter.CurrentPOU as ICompiledPOU5;
				cpou.CodeGeneratorStackSize = m_nMaxCodegenStack;
			}
		}



		public ICompiledCode GenerateCode(ICompiledPOU cpou)
		{
			// m_code stays the buffer for this routine until the next GeneratePOUProlog creates a
			// new one.
			m_code.Generate(cpou);
			return m_code;
		}



		/// <summary>
		/// Compares RegCond with zero, then branches when it is zero (bJumpIfFalse) or nonzero.
		/// UseLabel is called right after the branch is appended, so the label reference belongs to
		/// that branch. Versions before bVersionGreaterEqualV3300 append an extra NOP.
		/// </summary>
		public void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse)
		{
			m_globaldatainfo.Invalidate();

			//cmp Rcond, #0
			uint nInstruction = MakeEmptyInstruction(SA_COP_AL);	// ARM cond = always
			uint nR1 = RegCond.Num << 16;						// Rn       = Condition
			uint nOffset = 0x03500000;							// I=1, Opcode: CMP, rd=0 (ignored anyway), Constant: 0
			AppendInstruction(nInstruction | nR1 | nOffset);

			//b== stLabel oder a!= stLabel
			if (bJumpIfFalse)
				nInstruction = MakeEmptyInstruction(SA_COP_EQ);	// ARM cond =  Zero
			else
				nInstruction = MakeEmptyInstruction(SA_COP_NE);	// ARM cond =  not Zero

			nInstruction |= 0x0A000000;							// Branch instruction
			AppendBranchInstruction(nInstruction, true);
			m_code.UseLabel(stLabel);
			if (!bVersionGreaterEqualV3300)
				AppendInstruction(NopCode);								// CP0 entry
		}



		/// <summary>
		/// Emits an unconditional branch to stLabel, plus the extra NOP on versions before
		/// bVersionGreaterEqualV3300.
		/// </summary>
		public void CodeJump(string stLabel)
		{
			m_globaldatainfo.Invalidate();

			//b== stLabel oder a!= stLabel
			uint nInstruction = MakeEmptyInstruction(SA_COP_AL);	// ARM cond =  always
			nInstruction |= 0x0A000000;							// Branch instruction
			AppendBranchInstruction(nInstruction, false);
			m_code.UseLabel(stLabel);
			if (!bVersionGreaterEqualV3300)
				AppendInstruction(NopCode);								// CP0 entry
		}



		/// <summary>
		/// Returns false, emitting nothing, for 64-bit integers, strings and Real without an FPU,
		/// so the caller must handle those. Reals are compared by an FPU subtraction and integers
		/// by a register CMP. The condition-specific branch comes from the label overload.
		/// </summary>
		public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, string stLabel)
		{
			//we don't want IL long compare support
			if (Adapter.IsLType(tcOperands) && !Adapter.IsReal(tcOperands) ||	//IL long compare
				Adapter.IsString(tcOperands)) //string compare
				return false;

			if (Adapter.IsReal(tcOperands) && bFPU(tcOperands) == false)
				return false;

			m_globaldatainfo.Invalidate();

			//R0 = R0 - R1
			if (Adapter.IsReal(tcOperands))
			{
				CodeFPUOperator(Operator.Sub, tcOperands, Reg1, Reg2, null);
			}
			else
			{
				uint nInstruction = MakeEmptyInstruction(SA_COP_AL);	// ARM cond = always
				uint nR1 = Reg1.Num << 16;
				uint nR2 = Reg2.Num;
				uint nOffset = 0x01500000; // Opcode: CMP
				AppendInstruction(nInstruction | nR1 | nR2 | nOffset);
			}
			CodeJump(op, tcOperands, stLabel);
			return true;
		}



		public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel)
		{
			//we don't want IL long compare support
			if (Adapter.IsLType(tcOperands) && !Adapter.IsReal(tcOperands) || 	//IL long compare
				Adapter.IsString(tcOperands)) //string compare
				return false;

			if (Adapter.IsReal(tcOperands) && bFPU(tcOperands) == false)
				return false;

			//R0 = R0 - l
			Int64Union union = new Int64Union();
			union.m_long = l;

			// cmp r0, immediate
			if (Adapter.IsReal(tcOperands))
			{
				if (!CodeFPUOperatorConst(op, tcOperands, Reg, union, null, false))
					return false;
			}
			else
			{
				// Only immediates up to 127 are accepted and only the low byte is encoded: l = 5
				// gives CMP Reg, #5, while l = 200 returns false.
				if (union.m_ulong > 127)
					return false;
				uint nInstruction = MakeEmptyInstruction(SA_COP_AL);						// ARM cond = always
				uint nR1 = Reg.Num << 16;										// Rn       = Reg
				uint nOffset = 0x03500000;                                          // I=1, Opcode: CMP
				uint nImm = union.m_byte0;
				AppendInstruction(nInstruction | nR1 | nOffset | nImm);
			}
			m_globaldatainfo.Invalidate();
			CodeJump(op, tcOperands, stLabel);
			return true;
		}



		/// <summary>
		/// Code after a label can be reached from jumps that left a different value in R_GP, so the
		/// cache is cleared.
		/// </summary>
		public string DefineLabel(string stLabel)
		{
			m_globaldatainfo.Invalidate();
			return m_code.DefineLabel(stLabel);
		}



		/// <summary>
		/// Makes a subroutine call to the address computed from the passed IExpression.
		/// The return address is stored in the link register before the jump.
		/// </summary>
		/// <param name="expCallTarget">The address where the call should go.</param>
		private void CodeCall(IExpression expCallTarget)
		{
			IRegister regGoto = FrontEnd.Generate(expCallTarget);
			uint nInstruction = 0;
			// ARM reads PC as the current instruction plus 8, so copying it here stores the
			// address just past the following move into PC, which is the return point.
			if (_bCEStack && bVersionGreaterEqualV35700)
				nInstruction = 0xE1A00000 | (R_LRSave.Num << 12) | R_PC.Num;	// r14save = pc; pc = r_temp
			else
				nInstruction = 0xE1A00000 | (R_LR.Num << 12) | R_PC.Num;
			AppendInstruction(nInstruction, 8);
			CodeMove(regGoto, R_PC);
			m_globaldatainfo.Invalidate();
			FreeRegister(regGoto);
			// On older versions with _bCEStack, the return address is copied back from LR into
			// R_LRSave after the call.
			if (_bCEStack && !bVersionGreaterEqualV35700)
				CodeMove(R_LRSave, R_LR);
		}



		/// <summary>
		/// For internal calls, pushes the live caller-saved general registers. With alignment above
		/// 4 and an odd count, R_GP is added as padding. The boxed mask is returned for FinishCall.
		/// External calls return null and save nothing. A live caller-saved FP register triggers an
		/// assertion.
		/// </summary>
		public object PrepareCall(bool bExternal)
		{
			if (bExternal)
				return null;

			ushort nRegs = 0;

			IList registers = RegMan.GetRegisterList(RegisterType.General);
			uint nRegCount = 0;
			foreach (IRegister r in registers)
			{
				if (r.Usage > 0 && !IsCalleeSavedRegister(r))
				{
					SetRegister(ref nRegs, r);
					++nRegCount;
				}
			}
			if (m_nStackAlignment > 4 && (nRegCount % 2) != 0)
			{
				SetRegister(ref nRegs, R_GP);
				++nRegCount;
			}

			if (nRegs != 0)
			{
				uint nInstruction = BitHelper.MakeLong(nRegs, 0xE92D);
				AppendInstruction(nInstruction);
				RecordCodegenStack((int)nRegCount * 4);
			}

			if (bFPU(TypeClass.Real) || bFPU(TypeClass.LReal))
			{
				foreach (IRegister r in RegMan.GetRegisterList(RegisterType.FloatingPoint))
				{
					if (r.Usage > 0 && !IsCalleeSavedRegister(r))
					{
						Assert(false, "Expression too complex: Use temporary results!");
						return null;
					}
				}
			}

			return nRegs;
		}



		public void FinishCall(bool bExternal, object oGPRRegList)
		{
			if (bExternal)
				return;

			// Counts the set bits to know how many bytes the pop releases, e.g. mask 0x000B has
			// three bits, giving 12 bytes.
			ushort nRegs = (ushort)oGPRRegList;
			uint nRegCount = nRegs;
			uint nSupportRegCount = 0;
			uint nRegCountHelper = nRegCount;
			for (; nRegCountHelper != 0; nRegCountHelper >>= 1)
			{
				if ((nRegCountHelper & 1) == 1)
					++nSupportRegCount;
			}
			if (nRegCount != 0)
			{
				uint nInstruction = BitHelper.MakeLong(nRegs, 0xE8BD);
				AppendInstruction(nInstruction);
				RecordCodegenStack(-((int)nSupportRegCount * 4));
			}
		}



		public void CodeCall(IRegister RegAddressParam, bool bExternal)
		{
			// The single-argument form passes false for the third parameter of the three-argument
			// CodeCall.
			CodeCall(RegAddressParam, bExternal, false);
		}
	}
	#endregion
}
