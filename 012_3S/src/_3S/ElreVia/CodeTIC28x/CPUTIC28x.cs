/*
 * Generates machine code for one POU at a time. Register objects and an optional FPU register
 * manager track which registers are in use and which constants they already hold, while every
 * emitter appends 16- or 32-bit instruction words, labels, inline data and messages to a
 * CompiledCode buffer. Callers run StartGeneration, GeneratePOUProlog, the body emitters,
 * GeneratePOUEpilog and EndGeneration in that order. The prolog leaves an empty slot that the
 * epilog fills with pushes of the registers the body used. Stack growth is counted in 16-bit
 * words, and _globInfo remembers where the global pointer points; labels, jumps and calls drop
 * these register caches.
 */
using System;
using System.Collections.Generic;
using System.Text;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.CodeTIC28x
{
	public class CPUTIC28x
	{
		/// <summary>
		/// The one word CodeNops appends for every two bytes of padding it is asked for.
		/// </summary>
		static public UInt16 s_usNOP = 0x7700;

		#region members
		/// <summary>
		/// Supplies type sizes and signedness, unique label names and error reporting. Assert and
		/// AddErrorMessage embed a message in the code instead when its AddError returns false.
		/// </summary>
		private ICodeAdapter2 _adapter;
		private ICodeAdapter2 Adapter { get { return _adapter; } }

		/// <summary>
		/// Provides the FPU flag, the version flags that switch some behaviour, and area start
		/// addresses for DP mode. It is handed to every new CompiledCode.
		/// </summary>
		private CodeTI _codegen;

		/// <summary>
		/// Created anew by StartGeneration and given to the compiled POU by EndGeneration. Every
		/// emitter appends to it, so no emitter may run before StartGeneration.
		/// </summary>
		private CompiledCode _code;
		private IScope _scope;
		/// <summary>
		/// Only when this is set does AppendComment add comment entries; it is also passed to
		/// CompiledCode.Generate.
		/// </summary>
		private bool _bKeepCodeList;

		/// <summary>
		/// Picks one of two global data schemes. True means absolute addresses reached through the
		/// DP page register (PrepareDPRegister); false means XAR4 loaded with area-relocated
		/// constants (the four-argument GetGlobalDataPointer). Each path asserts that it runs only
		/// in its own mode, and the prolog's debug handler load follows the same flag.
		/// </summary>
		private bool _bDPRegisterAddressing;

		/// <summary>
		/// Area and word address that the global pointer (XAR4, or DP in DP mode) currently holds,
		/// so repeated accesses can reuse it or step it by a small offset. It must be invalidated
		/// wherever the runtime value can differ from what was last emitted: at StartGeneration,
		/// labels and calls, and at jumps depending on a code generator flag.
		/// </summary>
		GlobalDataInfo _globInfo = new GlobalDataInfo();

		/// <summary>
		/// Registers covered by Reset, InvalidateConstants and CheckRegister. SP and DP are created
		/// but not added, so they are never reset, never checked for leaks and never lose a cached
		/// constant through InvalidateConstants.
		/// </summary>
		private List<Register> _regList = new List<Register>();

		/// <summary>
		/// Each suffix names the register's role in this class. XAR2 is the frame pointer set in
		/// the prolog, XAR3 the instance pointer, XAR4 the global pointer, and XAR1 the debug
		/// handler loaded on system entries. XAR0 is a scratch offset register that CodeLocation
		/// and the pointer helpers overwrite. XAR5, XAR6 and XAR7 are temporaries handed out as
		/// RegTemp2, RegData and RegTemp. ACC and P together hold 64-bit values, ACC the upper 32
		/// bits and P the lower, as CodeConvert's widening paths show.
		/// </summary>
		private Register R_ACC;
		private Register R_XAR0_OFFSET;
		private Register R_XAR1_BREAKPOINT;
		private Register R_XAR2_FRAME;
		private Register R_XAR3_INST;
		private Register R_XAR4_GLOBAL;
		private Register R_XAR5_TEMP;
		private Register R_XAR6_DATA;
		private Register R_XAR7_TEMP;
		private Register R_SP;
		private Register R_P_ACCU2;
		private Register R_XT;
		private Register R_DP;

		/// <summary>
		/// Exists only when the code generator reports an FPU. Every access sits behind the FPU
		/// property, and AllocateFPURegister and FreeFPURegister assert instead of touching it
		/// otherwise.
		/// </summary>
		private FPURegisterManager _fpuRegMan;

		/// <summary>
		/// Stack depths in 16-bit words. _nStack counts everything pushed or allocated,
		/// _nCodegenStack only what RecordCodegenStack records, and _nMaxCodegenStack keeps the
		/// peak of the latter, which EndGeneration reports in bytes. Both depths must be back to
		/// zero at EndGeneration.
		/// </summary>
		private int _nStack;
		private int _nCodegenStack;
		private int _nMaxCodegenStack;
		/// <summary>
		/// Set by the InstancePointer getter. Together with XAR3's EverUsed, it makes the epilog
		/// save and restore XAR3.
		/// </summary>
		private bool _bInstancePointerUsed;


		/// <summary>
		/// Empty instruction group placed right after the frame setup. Which registers need saving
		/// is only known once the body is generated, so GeneratePOUEpilog adds the push words to
		/// this group afterwards, and they still execute at this position.
		/// </summary>
		private MultipleInstruction _miProlog;
		#endregion

		#region constructor

		/// <summary>
		/// Creates one Register per hardware register, each holding a back reference to this CPU.
		/// Eight FPU registers, numbered 0 to 7, are created only when the code generator has an
		/// FPU.
		/// </summary>
		public CPUTIC28x(ICodeAdapter2 adapter, CodeTI codegen, bool bDPRegisterAddressing)
		{
			_adapter = adapter;
			_codegen = codegen;

			_bDPRegisterAddressing = bDPRegisterAddressing;

			R_ACC = new Register(this, RegisterLoc.ACC);
			_regList.Add(R_ACC);
			R_XAR0_OFFSET = new Register(this, RegisterLoc.XAR0);
			_regList.Add(R_XAR0_OFFSET);
			R_XAR1_BREAKPOINT = new Register(this, RegisterLoc.XAR1);
			_regList.Add(R_XAR1_BREAKPOINT);
			R_XAR2_FRAME = new Register(this, RegisterLoc.XAR2);
			_regList.Add(R_XAR2_FRAME);
			R_XAR3_INST = new Register(this, RegisterLoc.XAR3);
			_regList.Add(R_XAR3_INST);
			R_XAR4_GLOBAL = new Register(this, RegisterLoc.XAR4);
			_regList.Add(R_XAR4_GLOBAL);
			R_XAR5_TEMP = new Register(this, RegisterLoc.XAR5);
			_regList.Add(R_XAR5_TEMP);
			R_XAR6_DATA = new Register(this, RegisterLoc.XAR6);
			_regList.Add(R_XAR6_DATA);
			R_XAR7_TEMP = new Register(this, RegisterLoc.XAR7);
			_regList.Add(R_XAR7_TEMP);
			R_P_ACCU2 = new Register(this, RegisterLoc.P);
			_regList.Add(R_P_ACCU2);
			R_XT = new Register(this, RegisterLoc.XT);
			_regList.Add(R_XT);

			// Kept out of _regList; see the note on that list.
			R_SP = new Register(this, RegisterLoc.SP);
			R_DP = new Register(this, RegisterLoc.DP);

			if (codegen.FPU)
			{
				_fpuRegMan = new FPURegisterManager(this);
				_fpuRegMan.AddRegister(new FPURegister(0));
				_fpuRegMan.AddRegister(new FPURegister(1));
				_fpuRegMan.AddRegister(new FPURegister(2));
				_fpuRegMan.AddRegister(new FPURegister(3));
				_fpuRegMan.AddRegister(new FPURegister(4));
				_fpuRegMan.AddRegister(new FPURegister(5));
				_fpuRegMan.AddRegister(new FPURegister(6));
				_fpuRegMan.AddRegister(new FPURegister(7));
			}
		}
		#endregion

		#region code generation
		/// <summary>
		/// Must open every POU. It resets the use counts and cached constants of the listed
		/// registers and FPU registers, forgets the global pointer, zeroes the stack counters and
		/// starts an empty CompiledCode, so register state never carries over from an earlier POU.
		/// </summary>
		public void StartGeneration(bool bKeepCodeList, IScope scope)
		{
			_bKeepCodeList = bKeepCodeList;
			_scope = scope;

			foreach (Register reg in _regList)
			{
				reg.Reset();
			}

			if (FPU)
			{
				_fpuRegMan.Reset();
			}

			_globInfo.Invalidate();

			_bInstancePointerUsed = false;
			_nStack = 0;
			_nCodegenStack = 0;
			_nMaxCodegenStack = 0;

			_code = new CompiledCode(_codegen, _adapter);
		}

		/// <summary>
		/// Closes a POU. Both stack counters must be zero and every register freed; otherwise
		/// internal errors are reported, though the code is still generated. The peak codegen depth
		/// is converted from words to bytes, so a peak of 6 words gives a CodeGeneratorStackSize of
		/// 12.
		/// </summary>
		public void EndGeneration(ICompiledPOU5 cpou)
		{
			Assert(_nStack == 0, "Stack corrupted");
			Assert(_nCodegenStack == 0, "Stack corrupted");

			cpou.CodeGeneratorStackSize = (_nMaxCodegenStack * 2);

			CheckRegister();
			if (FPU)
			{
				_fpuRegMan.CheckState();
			}

			_code.Generate(cpou, _bKeepCodeList);

			cpou.CompiledCode = _code;
		}

		/// <summary>
		/// Every Use of a listed register must have been matched by a Free by now; SP and DP are
		/// not checked.
		/// </summary>
		public void CheckRegister()
		{
			foreach (Register reg in _regList)
			{
				Assert(reg.Usage == 0, "Register not freed");
			}
		}

		public int GetStackUsage() { return _nStack; }
		#endregion

		#region code functions for proc, pou, method
		/// <summary>
		/// Builds the frame in a fixed order: push the return address, push the old frame pointer,
		/// copy SP into the frame pointer, then allocate nStackSize bytes of locals. The register
		/// save slot comes after the allocation. GeneratePOUEpilog pops in exact mirror order, so
		/// both methods must change together.
		/// </summary>
		public void GeneratePOUProlog(bool bSystemEntry, int nStackSize, ICompiledPOU cpou)
		{
			CodePushRPC();
			CodePush(R_XAR2_FRAME, true);
			CodeMoveSPTo(R_XAR2_FRAME);
			CodeAllocateStack(nStackSize);

			_miProlog = new MultipleInstruction();
			_code.AppendEntry(_miProlog);

			// System entries also set the sign extension mode, which CodeCall sets again after
			// every system call.
			if (bSystemEntry)
			{
				SetSignExtensionMode(true);
			}

			// Except in the POU named "__RELOCATE__CODE", a system entry loads XAR1 from the
			// function pointer of the single SysCpuDebugHandler signature. No match, or more than
			// one, gives an internal error.
			if (bSystemEntry && cpou.Name != "__RELOCATE__CODE")
			{
				ISignature[] asDebugHandler = _scope.FindSignature("SysCpuDebugHandler");
				if (asDebugHandler != null && asDebugHandler.Length == 1)
				{
					if (_bDPRegisterAddressing)
					{
						// In DP mode the absolute word address is the area start plus the halved
						// byte offset, so an area start of 0x8000 and an offset of 0x40 give
						// 0x8020. Otherwise the halved offset is loaded as a constant relocated
						// against that area.
						UInt32 ui = (UInt32)_codegen.GetAreaStartAddress(asDebugHandler[0].FPDataLocation.Area);
						ui += (UInt32)(asDebugHandler[0].FPDataLocation.Offset / 2);
						CodeLoadConstant(R_XAR1_BREAKPOINT, ui);
					}
					else
					{
						CodeLoadConstant(R_XAR1_BREAKPOINT, (uint)(asDebugHandler[0].FPDataLocation.Offset / 2), true, (int)asDebugHandler[0].FPDataLocation.Area);
					}

					// XAR1 holds the address of the pointer variable at this point; this load
					// replaces it with the pointer's value.
					CodeLoadAux(R_XAR1_BREAKPOINT, 0, R_XAR1_BREAKPOINT);
				}
				else
				{
					Assert(false, "No debug handler");
				}
			}
		}

		/// <summary>
		/// First completes the prolog slot retroactively, then emits the matching pops in reverse
		/// order. CodePush with false returns the encoded word without appending it but still
		/// records 2 words, which balances the later CodePop. FPU pushes built by MakePush record
		/// their 2 words explicitly for the same reason.
		/// </summary>
		public void GeneratePOUEpilog(bool bSystemExit, int nStackSize)
		{
			// XAR3 is saved if the instance pointer was requested or the register was touched at
			// all; XAR1 is saved only when bSystemExit is set.
			if (_bInstancePointerUsed || R_XAR3_INST.EverUsed)
			{
				_miProlog.Add(new Instruction16(CodePush(R_XAR3_INST, false))); // prolog
			}
			if (bSystemExit)
			{
				_miProlog.Add(new Instruction16(CodePush(R_XAR1_BREAKPOINT, false)));
			}
			if (R_XAR5_TEMP.EverUsed)
			{
				_miProlog.Add(new Instruction16(CodePush(R_XAR5_TEMP, false))); // prolog
			}
			if (R_XAR6_DATA.EverUsed)
			{
				_miProlog.Add(new Instruction16(CodePush(R_XAR6_DATA, false))); // prolog
			}
			if (R_XAR7_TEMP.EverUsed)
			{
				_miProlog.Add(new Instruction16(CodePush(R_XAR7_TEMP, false))); // prolog
			}

			// FPU registers are pushed in index order here and popped from the highest index down
			// below, so the pops undo the pushes exactly.
			if (FPU)
			{
				for (int ii = 0; ii < _fpuRegMan.GetRegisterList().Count; ii++)
				{
					FPURegister reg = _fpuRegMan.GetRegisterList()[ii];
					if (reg.EverUsed)
					{
						_miProlog.Add(MakePush(reg)); // prolog
						RecordCodegenStack(2);
					}
				}
			}


			if (FPU)
			{
				for (int ii = _fpuRegMan.GetRegisterList().Count - 1; ii >= 0; ii--)
				{
					FPURegister reg = _fpuRegMan.GetRegisterList()[ii];
					if (reg.EverUsed)
					{
						CodePop(reg);
					}
				}
			}
			// The pops mirror the pushes above: FPU registers, then XAR7, XAR6, XAR5, XAR1 and
			// XAR3.
			if (R_XAR7_TEMP.EverUsed)
			{
				CodePop(R_XAR7_TEMP);
			}
			if (R_XAR6_DATA.EverUsed)
			{
				CodePop(R_XAR6_DATA);
			}
			if (R_XAR5_TEMP.EverUsed)
			{
				CodePop(R_XAR5_TEMP);
			}
			if (bSystemExit)
			{
				CodePop(R_XAR1_BREAKPOINT);
			}
			if (_bInstancePointerUsed || R_XAR3_INST.EverUsed)
			{
				CodePop(R_XAR3_INST);
			}
			// Locals are freed with bCodeGenStack false because CodeAllocateStack only raised
			// _nStack. The frame pointer and return address are then restored, and the final
			// instruction word ends the POU.
			CodeClearStack(nStackSize, false);
			CodePop(R_XAR2_FRAME);
			CodePopRPC();
			Code(0x00, 0x06);
		}
		#endregion

		#region access functions for global, local and instance data
		/// <summary>
		/// Returns the 6-bit in-page offset for CodeLocation's DP form and, when needed, emits code
		/// that loads DP with the 64-word page of the address. For 0x1234 the page is 0x48 and the
		/// returned offset is 0x34. Addresses must lie in 0..4194302, within 22 bits.
		/// </summary>
		public byte PrepareDPRegister(int nFixAddress)
		{
			Assert(_bDPRegisterAddressing, "Invalid global data access");
			Assert(nFixAddress >= 0 && nFixAddress < 4194303, "Invalid address");
			byte sltAddress = (byte)(nFixAddress & 0x0000003f);
			UInt32 nDP = (UInt32)nFixAddress >> 6;

			// When DP already points into the same page, no code is needed. When only the low ten
			// page bits differ, a one-word form carrying those ten bits suffices.
			if (_globInfo.CurrentArea >= 0)
			{
				UInt32 ui = (UInt32)_globInfo.CurrentAddress >> 6;
				if (ui == nDP)
				{
					return sltAddress;
				}

				if ((ui >> 10) == (nDP >> 10))
				{
					Code16((UInt16)(0xf800 | nDP & 0x3ff));
					_globInfo.SetCurrent(0, nFixAddress);

					return sltAddress;
				}
			}

			// Without a usable cache, pages below 1024 use another one-word form and higher pages
			// use a two-word form carrying the full page number. The cache always records area 0
			// in this mode.
			if ((nDP >> 10) == 0)
			{
				Code16((UInt16)(0xb800 | nDP & 0x3ff));
			}
			else
			{
				Code(0x76, 0x1f, (UInt16)nDP);
			}

			_globInfo.SetCurrent(0, nFixAddress);
			return sltAddress;
		}

		/// <summary>
		/// Loads an absolute address into XAR4 without updating _globInfo. CodeLoadConstant emits
		/// nothing if XAR4 is already known to hold that address.
		/// </summary>
		public Register GetGlobalDataPointer(int nFixAddress)
		{
			CodeLoadConstant(R_XAR4_GLOBAL, (UInt32)nFixAddress);
			return R_XAR4_GLOBAL;
		}

		/// <summary>
		/// Returns XAR4 plus a word offset for CodeLocation to apply. It reuses the current pointer
		/// when it points into the same area and the type is not a 64-bit type. XAR4's cached
		/// constant is dropped first because the steps below move XAR4 without updating that cache.
		/// </summary>
		public Register GetGlobalDataPointer(TypeClass tc, int nWordAddress, int iArea, out UInt16 usWordOffset)
		{
			Assert(!_bDPRegisterAddressing, "Invalid global data access");
			Assert((iArea >= 0), "Invalid memory area");

			R_XAR4_GLOBAL.InvalidateConstant();
			usWordOffset = 0;

			if (_globInfo.CurrentArea == iArea && !IsLType(tc))
			{
				// Worked cases with the pointer at 100: target 100 returns offset 0; 104 returns
				// offset 4; 150 steps XAR4 by 50 and records 150; 95 steps back by 5, with bit 7
				// marking the negative step; 400 returns offset 300, which CodeLocation routes
				// through XAR0. Distances below -127 become huge after the unsigned cast, fail
				// every test and fall through to a full reload.
				int nOffset = nWordAddress - _globInfo.CurrentAddress;
				if (nOffset == 0)
				{
					return R_XAR4_GLOBAL;
				}

				if ((nOffset < 0) && FitsIn7BitsUnsigned((UInt32)Math.Abs(nOffset)))
				{
					Code((byte)(0xd8 + R_XAR4_GLOBAL.Number), (byte)(0x80 | (byte)Math.Abs(nOffset)));
					_globInfo.SetCurrent(iArea, nWordAddress);
					return R_XAR4_GLOBAL;
				}
				else if ((nOffset > 0) && FitsIn7BitsUnsigned((UInt32)nOffset))
				{
					if (nOffset <= 7)
					{
						usWordOffset = (ushort)nOffset;
						return R_XAR4_GLOBAL;
					}
					else
					{
						Code((byte)(0xd8 + R_XAR4_GLOBAL.Number), (byte)nOffset);
						_globInfo.SetCurrent(iArea, nWordAddress);
						return R_XAR4_GLOBAL;
					}
				}
				else if (FitsIn16BitsUnsigned((UInt32)nOffset))
				{
					usWordOffset = (ushort)nOffset;
					return R_XAR4_GLOBAL;
				}
			}

			// Reached on an area change, for 64-bit types, and for distances that cannot be
			// expressed; loads the full relocated address and records it.
			CodeLoadConstant(R_XAR4_GLOBAL, (UInt32)nWordAddress, true, iArea);
			_globInfo.SetCurrent(iArea, nWordAddress);
			return R_XAR4_GLOBAL;
		}

		/// <summary>
		/// Addresses a word nWordOffset away from the frame pointer. Positive offsets for
		/// non-64-bit types return XAR2 with the offset for CodeLocation. Negative offsets and
		/// 64-bit types copy XAR2 into XAR0 and step XAR0: -3 emits the 7-bit step 0x83, and -200
		/// the 16-bit immediate form. XAR0 is overwritten, so callers must keep nothing in it. An
		/// offset outside 16 bits signed reports StackSizeExceeded and returns XAR2 unchanged.
		/// </summary>
		public Register GetFramePointer(TypeClass tc, int nWordOffset, out  ushort usWordOffset)
		{
			usWordOffset =0;
			R_XAR2_FRAME.InvalidateConstant();

			if (!FitsIn16BitsSigned((UInt32)nWordOffset))
			{
				AddErrorMessage(CodeTI.I18N("StackSizeExceeded"));
				return R_XAR2_FRAME;
			}
			else if (nWordOffset == 0)
			{
				return R_XAR2_FRAME;
			}
			else if ((nWordOffset < 0) || IsLType(tc))
			{
				CodeMove(R_XAR2_FRAME, R_XAR0_OFFSET);
				if (nWordOffset > 0 && FitsIn7BitsUnsigned((UInt32)nWordOffset))
				{
					Code((byte)(0xd8 + R_XAR0_OFFSET.Number), (byte)nWordOffset);
				}
				else if (nWordOffset < 0 && FitsIn7BitsUnsigned((UInt32)Math.Abs(nWordOffset)))
				{
					Code((byte)(0xd8 + R_XAR0_OFFSET.Number), (byte)(0x80 | (byte)Math.Abs(nWordOffset)));
				}
				else
				{
					Code(0x08, (byte)R_XAR0_OFFSET.loc, (ushort)(Int16)nWordOffset);
				}
				return R_XAR0_OFFSET;
			}
			else
			{
				usWordOffset = (UInt16)nWordOffset;
				return R_XAR2_FRAME;
			}
		}

		/// <summary>
		/// Same scheme as GetFramePointer but relative to XAR3, for non-negative offsets only. Too
		/// large an offset reports POUTooBig, and only 64-bit types go through an XAR0 copy.
		/// </summary>
		public Register GetInstancePointer(TypeClass tc, int nWordOffset, out  ushort usWordOffset)
		{
			Assert(nWordOffset >= 0, "Negative instance pointer offset");
			usWordOffset = 0;
			R_XAR2_FRAME.InvalidateConstant();

			if (!FitsIn16BitsSigned((UInt32)nWordOffset))
			{
				AddErrorMessage(CodeTI.I18N("POUTooBig"));
				return R_XAR3_INST;
			}
			else if (nWordOffset == 0)
			{
				return R_XAR3_INST;
			}
			else if (IsLType(tc))
			{
				CodeMove(R_XAR3_INST, R_XAR0_OFFSET);
				if (FitsIn7BitsUnsigned((UInt32)nWordOffset))
				{
					Code((byte)(0xd8 + R_XAR0_OFFSET.Number), (byte)nWordOffset);
				}
				else
				{
					Code(0x08, (byte)R_XAR0_OFFSET.loc, (ushort)(Int16)nWordOffset);
				}
				return R_XAR0_OFFSET;
			}
			else
			{
				usWordOffset = (UInt16)nWordOffset;
				return R_XAR3_INST;
			}
		}

		public Register StackPointer { get { return R_SP; } }

		/// <summary>
		/// Addresses a word relative to SP. Negative offsets down to -63 for non-64-bit types
		/// return SP with the offset's magnitude, because CodeLocation's SP form holds a 6-bit
		/// unsigned field. Any other offset copies SP into XAR0, steps XAR0 with the 7-bit or
		/// 16-bit form, and returns XAR0 with offset 0. For example, -70 is past the 6-bit limit
		/// and takes the XAR0 path with step 0xC6.
		/// </summary>
		public Register GetStackPointer(TypeClass tc, Int32 nWordOffset, out UInt16 usWordOffset)
		{
			usWordOffset = 0;
			if (!FitsIn16BitsSigned((UInt32)nWordOffset))
			{
				AddErrorMessage(CodeTI.I18N("StackSizeExceeded"));
				return R_SP;
			}
			else if (nWordOffset == 0)
			{
				return R_SP;
			}
			if ((nWordOffset < 0) && FitsIn6BitsUnsigned((UInt32)Math.Abs(nWordOffset)) && !IsLType(tc))
			{
				usWordOffset = (ushort)(Math.Abs(nWordOffset));
				return R_SP;
			}
			else
			{
				Code(0x58,R_SP.loc);
				if (nWordOffset > 0 && FitsIn7BitsUnsigned((UInt32)nWordOffset))
				{
					Code((byte)(0xd8 + R_XAR0_OFFSET.Number), (byte)nWordOffset);
				}
				else if (nWordOffset < 0 && FitsIn7BitsUnsigned((UInt32)Math.Abs(nWordOffset)))
				{
					Code((byte)(0xd8 + R_XAR0_OFFSET.Number), (byte)(0x80 | (byte)Math.Abs(nWordOffset)));
				}
				else
				{
					Code(0x08, (byte)R_XAR0_OFFSET.loc, (ushort)(Int16)nWordOffset);
				}
				R_XAR0_OFFSET.InvalidateConstant();
				return R_XAR0_OFFSET;
			}
		}

		/// <summary>
		/// Loads a 32-bit register from base plus offset. CodeLocation may emit an XAR0 load before
		/// the load itself, so the order of these calls fixes the instruction order. The
		/// destination's cached constant is dropped because its new value is only known at run
		/// time.
		/// </summary>
		public void CodeLoadAux(Register RegBase, UInt16 usWordOffset, Register RegDest)
		{
			Assert(RegDest.loc != RegisterLoc.ACC && RegDest.loc != RegisterLoc.SP, "Invalid destination register");
			Assert(RegBase.loc != RegisterLoc.ACC && RegBase.loc != RegisterLoc.P && RegBase.loc != RegisterLoc.XT, "Invalid base register");

			byte by = 0;
			switch (RegDest.loc)
			{
				case RegisterLoc.XT: by = 0x87; break;
				case RegisterLoc.P: by = 0xa3; break;
				case RegisterLoc.XAR0: by = 0x8e; break;
				case RegisterLoc.XAR1: by = 0x8b; break;
				case RegisterLoc.XAR2: by = 0x86; break;
				case RegisterLoc.XAR3: by = 0x82; break;
				case RegisterLoc.XAR4: by = 0x8a; break;
				case RegisterLoc.XAR5: by = 0x83; break;
				case RegisterLoc.XAR6: by = 0xc4; break;
				case RegisterLoc.XAR7: by = 0xc5; break;
				default:
					Assert(false, "Invalid register");
					break;
			}
			byte slt = CodeLocation(RegBase, usWordOffset);
			Code(by, slt);
			RegDest.InvalidateConstant();
		}

		/// <summary>
		/// Stores a 32-bit register to base plus offset. The source keeps its cached constant
		/// because a store does not change it.
		/// </summary>
		public void CodeStoreAux(Register RegBase, UInt16 usWordOffset, Register RegSource)
		{
			Assert(RegSource.loc != RegisterLoc.ACC && RegSource.loc != RegisterLoc.SP, "Invalid destination register");
			Assert(RegBase.loc != RegisterLoc.ACC && RegBase.loc != RegisterLoc.P && RegBase.loc != RegisterLoc.XT, "Invalid base register");

			byte by = 0;
			switch (RegSource.loc)
			{
				case RegisterLoc.XT: by = 0xab; break;
				case RegisterLoc.P: by = 0xa9; break;
				case RegisterLoc.XAR0: by = 0x3a; break;
				case RegisterLoc.XAR1: by = 0xb2; break;
				case RegisterLoc.XAR2: by = 0xaa; break;
				case RegisterLoc.XAR3: by = 0xa2; break;
				case RegisterLoc.XAR4: by = 0xa8; break;
				case RegisterLoc.XAR5: by = 0xa0; break;
				case RegisterLoc.XAR6: by = 0xc2; break;
				case RegisterLoc.XAR7: by = 0xc3; break;
				default:
					Assert(false, "Invalid register");
					break;
			}
			byte slt = CodeLocation(RegBase, usWordOffset);
			Code(by, slt);
		}

		/// <summary>
		/// Loads ACC from base plus offset. Two-byte types pick one of two opcodes by signedness,
		/// and four-byte types use a third. Any other size, such as the 8 bytes of 64-bit types,
		/// only reports an internal error. BOOL counts as 2 bytes through GetTypeSize.
		/// </summary>
		public void CodeLoadAcc(TypeClass tc, Register RegBase, UInt16 usWordOffset)
		{
			Assert(RegBase.loc != RegisterLoc.ACC && RegBase.loc != RegisterLoc.P && RegBase.loc != RegisterLoc.XT, "Invalid base register");
			R_ACC.InvalidateConstant();

			byte slt = CodeLocation(RegBase, usWordOffset);
			bool bSigned = IsSigned(tc);
			switch (GetTypeSize(tc))
			{
				case 2:
					if (bSigned)
					{
						Code(0x85, slt);
					}
					else
					{
						Code(0x0e, slt);
					}
					break;
				case 4:
					Code(0x06, slt);
					break;
				default:
					Assert(false, "Invalid type size");
					break;
			}
		}

		/// <summary>
		/// Stores ACC to base plus offset, two bytes or four; signedness plays no part, and other
		/// sizes report an internal error.
		/// </summary>
		public void CodeStoreAcc(TypeClass tc, Register RegBase, UInt16 usWordOffset)
		{
			Assert(RegBase.loc != RegisterLoc.ACC && RegBase.loc != RegisterLoc.P && RegBase.loc != RegisterLoc.XT, "Invalid base register");

			byte slt = CodeLocation(RegBase, usWordOffset);
			switch (GetTypeSize(tc))
			{
				case 2:
					Code(0x96, slt);
					break;
				case 4:
					Code(0x1e, slt);
					break;
				default:
					Assert(false, "Invalid type size");
					break;
			}
		}

		/// <summary>
		/// Stores an FPU register, with its number and the location byte filling the two low bytes.
		/// Like every FPU emitter here, it marks the instruction with bFPUInstruction and a
		/// DelaySlots count, zero for loads and stores.
		/// </summary>
		public void CodeStoreFPU(TypeClass tc, Register RegBase, UInt16 usWordOffset, FPURegister RegSource)
		{
			Assert(RegBase.loc != RegisterLoc.ACC && RegBase.loc != RegisterLoc.P && RegBase.loc != RegisterLoc.XT, "Invalid base register");
			Assert(UseFPU(tc), "Invalid FPU type");

			byte slt = CodeLocation(RegBase, usWordOffset);
			Instruction32 instr = Code(0xe2, 0x03, (byte)(RegSource.Num), (byte)(slt));
			instr.bFPUInstruction = true;
			instr.DelaySlots = 0;
		}

		/// <summary>
		/// Loads an FPU register from base plus offset, mirroring CodeStoreFPU.
		/// </summary>
		public void CodeLoadFPU(TypeClass tc, Register RegBase, UInt16 usWordOffset, FPURegister RegDest)
		{
			Assert(RegBase.loc != RegisterLoc.ACC && RegBase.loc != RegisterLoc.P && RegBase.loc != RegisterLoc.XT, "Invalid base register");
			Assert(UseFPU(tc), "Invalid FPU type");

			byte slt = CodeLocation(RegBase, usWordOffset);
			Instruction32 instr = Code(0xe2, 0xaf, (byte)(RegDest.Num), (byte)(slt));
			instr.bFPUInstruction = true;
			instr.DelaySlots = 0;
		}

		/// <summary>
		/// Computes base plus offset into ACC. For SP, the offset (at most 6 bits) is subtracted
		/// with the same 8-bit form CodeOperatorConstAcc uses for Minus, matching GetStackPointer's
		/// magnitudes of negative SP offsets. Other bases load the offset and add the base
		/// register.
		/// </summary>
		public void CodeLoadAddress(Register RegBase, UInt16 usWordOffset)
		{
			Assert(RegBase.loc != RegisterLoc.ACC && RegBase.loc != RegisterLoc.P && RegBase.loc != RegisterLoc.XT, "Invalid base register");

			if (usWordOffset != 0)
			{
				if (RegBase == R_SP)
				{
					Assert(FitsIn6BitsUnsigned(usWordOffset), "Invalid stack relative offset");
					CodeMoveSPTo(R_ACC);
					Code(0x19, (byte)usWordOffset);
				}
				else
				{
					CodeLoadConstant(R_ACC, (uint)usWordOffset);
					CodeOperatorAcc(Operator.Plus, TypeClass.TYPE_DINT, RegBase);
				}
			}
			else
			{
				if (RegBase == R_SP)
				{
					CodeMoveSPTo(R_ACC);
				}
				else
				{
					CodeMove(RegBase, R_ACC);
				}
			}
			R_ACC.InvalidateConstant();
		}

		/// <summary>
		/// Embeds a WSTRING in the code stream and leaves a value in ACC. ACC first gets the data
		/// size in words plus 4, so a CodeSize of 10 bytes loads 9. The three following
		/// instructions use XAR7 and record one 32-bit push, the string data entry follows
		/// directly, and the final CodePop into ACC takes that push back, balancing the counters.
		/// XAR7 is borrowed only within this call.
		/// </summary>
		public void CodeLoadConstant(string st, TypeClass tc)
		{
			Assert(tc == TypeClass.TYPE_WSTRING, "Type WString expected");
			R_ACC.InvalidateConstant();
			R_XAR7_TEMP.Use();

			StringConstantEntry constantEntry = null;
			constantEntry = new StringConstantEntry(st, Encoding.Unicode);
			CodeLoadConstant(R_ACC, constantEntry.CodeSize / 2 + 4);

			Code(0x3e, (byte)(0x58 + R_XAR7_TEMP.Number));
			Code(0x56, 0x01, 0x00, R_XAR7_TEMP.loc);
			Code(0x76, 0x04);
			RecordCodegenStack(2);

			_code.AppendEntry(constantEntry);

			CodePop(R_ACC);
			R_XAR7_TEMP.Free();
		}

		/// <summary>
		/// Same sequence as the previous overload, but it embeds the caller's bytes instead of the
		/// string encoded as UTF-16.
		/// </summary>
		public void CodeLoadConstant(string st, byte[] bytes, TypeClass tc)
		{
			Assert(tc == TypeClass.TYPE_WSTRING, "Type WString expected");
			R_ACC.InvalidateConstant();
			R_XAR7_TEMP.Use();

			StringConstantEntry constantEntry = new StringConstantEntry(st, bytes);
			CodeLoadConstant(R_ACC, constantEntry.CodeSize / 2 + 4);

			Code(0x3e, (byte)(0x58 + R_XAR7_TEMP.Number));
			Code(0x56, 0x01, 0x00, R_XAR7_TEMP.loc);
			Code(0x76, 0x04);
			RecordCodegenStack(2);

			_code.AppendEntry(constantEntry);

			CodePop(R_ACC);
			R_XAR7_TEMP.Free();
		}

		/// <summary>
		/// Loads a plain, non-relocated constant.
		/// </summary>
		public void CodeLoadConstant(Register RegDest, UInt32 ui)
		{
			CodeLoadConstant(RegDest, ui, false, -1);
		}

		/// <summary>
		/// Zero takes a single one-word instruction. Any other value takes two 32-bit instructions,
		/// upper half first, each half shifted left 3 bits with the register number in the low 3
		/// bits. For example, 0x3F800000 into register 2 gives 0xE801FC02 (0x3F80 shifted is
		/// 0x1FC00), then 0xE8080002.
		/// </summary>
		public void CodeLoadFPUConstant(FPURegister RegDest, uint ui)
		{
			if (ui == 0)
			{
				Instruction16 instr = Code((byte)0xe5, (byte)(0x90 + RegDest.Num));
				instr.bFPUInstruction = true;
				instr.DelaySlots = 0;
			}
			else
			{
				uint uiTemp = 0xe8000000;
				uiTemp |= (ui >> 16) << 3;
				uiTemp += (uint)RegDest.Num;
				Instruction32 instr = AppendInstruction(uiTemp);
				instr.bFPUInstruction = true;
				instr.DelaySlots = 0;

				uiTemp = 0xe8080000;
				uiTemp |= (ui & 0xffff) << 3;
				uiTemp += (uint)RegDest.Num;
				Instruction32 instr2 = AppendInstruction(uiTemp);
				instr2.bFPUInstruction = true;
				instr2.DelaySlots = 0;
			}
		}

		/// <summary>
		/// Clears ACC and P in one word and records both as holding 0, so a following
		/// CodeLoadConstant of 0 into either emits nothing.
		/// </summary>
		public void CodeZAPA()
		{
			Code(0x56, 0x33);
			R_ACC.SetConstantLoaded(0, false, -1);
			R_P_ACCU2.SetConstantLoaded(0, false, -1);
		}

		/// <summary>
		/// Zero uses a one-word form; any other value takes a two-word form carrying the 16-bit
		/// immediate.
		/// </summary>
		private void CodeLoad16BitConstant(SpecialLoc loc, ushort us)
		{
			if (us == 0)
			{
				Code(0x2b, (byte)loc);
			}
			else
			{
				Code(0x28, (byte)loc, us);
			}
		}

		/// <summary>
		/// Central constant loader that picks the shortest encoding and records the loaded value.
		/// Nothing is emitted if the register already holds the same value with the same relocation
		/// and area. DP mode forbids relocated constants, and SP cannot be a destination.
		/// </summary>
		public void CodeLoadConstant(Register RegDest, UInt32 ui, bool bRelocate, int iArea)
		{
			if (_bDPRegisterAddressing)
			{
				Assert(!bRelocate, "Invalid relocated constant");
			}
			Assert(RegDest.loc != RegisterLoc.SP, "Invalid destination register");

			if (RegDest.IsConstantValid(ui, bRelocate, iArea))
			{
				return;
			}

			// P is loaded in two 16-bit halves, low half first, and XT through the stack; neither
			// can carry relocations.
			if (RegDest.loc == RegisterLoc.P)
			{
				Assert(!bRelocate, "Invalid destination register");

				CodeLoad16BitConstant(SpecialLoc.P, (ushort)ui);
				CodeLoad16BitConstant(SpecialLoc.PH, (ushort)(ui >> 16));
				RegDest.SetConstantLoaded(ui, bRelocate, iArea);
				return;
			}
			else if (RegDest.loc == RegisterLoc.XT)
			{
				Assert(!bRelocate, "Invalid destination register");
				CodePushConstant(ui);
				CodePop(RegDest);
				RegDest.SetConstantLoaded(ui, bRelocate, iArea);
				return;
			}

			// Short forms apply only to plain values. Auxiliary registers take a one-word form up
			// to 255 and a single 32-bit word up to 22 bits, where the value simply fills the low
			// bits: 0x12345 into XAR4 gives 0x8F012345.
			if (!bRelocate)
			{
				if (RegDest.loc != RegisterLoc.ACC)
				{
					if (FitsIn8BitsUnsigned(ui))
					{
						byte by = 0;
						switch (RegDest.loc)
						{
							case RegisterLoc.XAR0: by = 0xd0; break;
							case RegisterLoc.XAR1: by = 0xd1; break;
							case RegisterLoc.XAR2: by = 0xd2; break;
							case RegisterLoc.XAR3: by = 0xd3; break;
							case RegisterLoc.XAR4: by = 0xd4; break;
							case RegisterLoc.XAR5: by = 0xd5; break;
							case RegisterLoc.XAR6: by = 0xbe; break;
							case RegisterLoc.XAR7: by = 0xb6; break;
							default:
								Assert(false, "Invalid register");
								break;
						}
						Code(by, (byte)ui);
						RegDest.SetConstantLoaded(ui, false, -1);
						return;
					}
					else if (FitsIn22BitsUnsigned(ui))
					{
						uint uiInstruction = 0;
						switch (RegDest.loc)
						{
							case RegisterLoc.XAR0: uiInstruction = 0x8d000000; break;
							case RegisterLoc.XAR1: uiInstruction = 0x8d400000; break;
							case RegisterLoc.XAR2: uiInstruction = 0x8d800000; break;
							case RegisterLoc.XAR3: uiInstruction = 0x8dc00000; break;
							case RegisterLoc.XAR4: uiInstruction = 0x8f000000; break;
							case RegisterLoc.XAR5: uiInstruction = 0x8f400000; break;
							case RegisterLoc.XAR6: uiInstruction = 0x76800000; break;
							case RegisterLoc.XAR7: uiInstruction = 0x76c00000; break;
							default:
								Assert(false, "Invalid register");
								break;
						}
						uiInstruction |= ui;
						AppendInstruction(uiInstruction);
						RegDest.SetConstantLoaded(ui, false, -1);
						return;
					}
				}
				else //  dest is acc
				{
					if (FitsIn8BitsUnsigned(ui))
					{
						Code(0x02, (byte)(ui & 0xff));
						RegDest.SetConstantLoaded(ui, false, -1);
						return;
					}
					else if (FitsIn15BitsUnsigned(ui))
					{
						Code(0xff, 0x20, (UInt16)(ui & 0xffff));
						RegDest.SetConstantLoaded(ui, false, -1);
						return;
					}
					else if (FitsIn8BitsUnsigned(ui >> 16))
					{
						Code(0x28, 0xa9, (UInt16)(ui & 0xffff));
						Code(0x9b, (byte)(ui >> 16));
						RegDest.SetConstantLoaded(ui, false, -1);
						return;
					};
				}
			}

			// Relocated constants always land here, whatever their value, as do values too big for
			// the short forms. ACC takes the lower half and then the upper half; other registers
			// push the constant and pop it. Only the first emitted instruction, the lower half,
			// carries the relocation.
			ushort usHi = BitHelper.HiWord(ui);
			ushort usLo = BitHelper.LoWord(ui);

			Instruction32 instr = null;
			if (RegDest.loc == RegisterLoc.ACC)
			{
				instr = Code(0x28, 0xa9, usLo);
				Code(0x28, 0xa8, usHi);
			}
			else
			{
				instr = CodePushConstant(ui);
				CodePop(RegDest);
			}

			if (bRelocate)
				instr.SetRelocation(iArea);

			RegDest.SetConstantLoaded(ui, bRelocate, iArea);
		}

		/// <summary>
		/// Pushes and pops the return address, recording 2 words each.
		/// </summary>
		private void CodePushRPC()
		{
			RecordCodegenStack(2);
			Code(0x00, 0x04);
		}

		private void CodePopRPC()
		{
			Code(0x00, 0x07);
			RecordCodegenStack(-2);
		}

		public void CodePush(Register reg)
		{
			CodePush(reg, true);
		}

		/// <summary>
		/// Encodes a push of a 32-bit register. With bAppendInstruction false the word is only
		/// returned, for insertion into the prolog slot, but the 2 words are recorded either way.
		/// </summary>
		private UInt16 CodePush(Register reg, bool bAppendInstruction)
		{
			UInt16 us = 0;
			switch (reg.loc)
			{
				case RegisterLoc.ACC: us = 0x1ebd; break;
				case RegisterLoc.P: us = 0x761d; break;
				case RegisterLoc.SP: us = 0x22ad; break;
				case RegisterLoc.XT: us = 0xabbd; break;
				case RegisterLoc.DP: us = 0x760b; break;
				case RegisterLoc.XAR0: us = 0x3abd; break;
				case RegisterLoc.XAR1: us = 0xb2bd; break;
				case RegisterLoc.XAR2: us = 0xaabd; break;
				case RegisterLoc.XAR3: us = 0xa2bd; break;
				case RegisterLoc.XAR4: us = 0xa8bd; break;
				case RegisterLoc.XAR5: us = 0xa0bd; break;
				case RegisterLoc.XAR6: us = 0xc2bd; break;
				case RegisterLoc.XAR7: us = 0xc3bd; break;
				default:
					Assert(false, "Invalid register");
					break;
			}

			if (bAppendInstruction)
			{
				AppendInstruction(us);
			}
			RecordCodegenStack(2);

			return us;
		}

		/// <summary>
		/// Builds an FPU push without appending or recording it; each caller appends it and records
		/// 2 words itself.
		/// </summary>
		private Instruction32 MakePush(FPURegister Reg)
		{
			Instruction32 Instr = new Instruction32((uint)0xe2030000 | ((uint)Reg.Num << 8) | 0xbd);
			Instr.bFPUInstruction = true;
			Instr.DelaySlots = 0;
			return Instr;
		}

		/// <summary>
		/// Pops an FPU register, removing 2 recorded words.
		/// </summary>
		private void CodePop(FPURegister Reg)
		{
			Instruction32 Instr = Code(0xe2, 0xaf, (byte)Reg.Num, 0xbe); // POP
			Instr.bFPUInstruction = true;
			Instr.DelaySlots = 0;
			RecordCodegenStack(-2);
		}

		/// <summary>
		/// Pops a 32-bit register and drops its cached constant, since the popped value is only
		/// known at run time. Where CodeLoadConstant knows the value, it records the constant again
		/// after this call.
		/// </summary>
		public void CodePop(Register reg)
		{
			UInt16 us = 0;
			switch (reg.loc)
			{
				case RegisterLoc.ACC: us = 0x06be; break;
				case RegisterLoc.P: us = 0x7611; break;
				case RegisterLoc.SP: us = 0x2aad; break;
				case RegisterLoc.XT: us = 0x87be; break;
				case RegisterLoc.DP: us = 0x7603; break;
				case RegisterLoc.XAR0: us = 0x8ebe; break;
				case RegisterLoc.XAR1: us = 0x8bbe; break;
				case RegisterLoc.XAR2: us = 0x86be; break;
				case RegisterLoc.XAR3: us = 0x82be; break;
				case RegisterLoc.XAR4: us = 0x8abe; break;
				case RegisterLoc.XAR5: us = 0x83be; break;
				case RegisterLoc.XAR6: us = 0xc4be; break;
				case RegisterLoc.XAR7: us = 0xc5be; break;
				default:
					Assert(false, "Invalid register");
					break;
			}

			RecordCodegenStack(-2);
			AppendInstruction(us);
			reg.InvalidateConstant();
		}

		/// <summary>
		/// Pushes or pops only the lower 16 bits of ACC, so only 1 word is recorded. Popping drops
		/// ACC's cached constant.
		/// </summary>
		public void CodePushAL()
		{
			Code(0x22, 0xa9);
			RecordCodegenStack(1);
		}

		public void CodePopAL()
		{
			Code(0x2a, 0xa9);
			RecordCodegenStack(-1);
			R_ACC.InvalidateConstant();
		}

		/// <summary>
		/// Adds a signed word count to both depths and keeps the peak. Pushing 2, pushing 2 and
		/// popping 2 gives depths 2, 4, 2 and a peak of 4, reported as 8 bytes.
		/// </summary>
		private void RecordCodegenStack(int nStack)
		{
			_nStack += nStack;

			_nCodegenStack += nStack;
			if (_nCodegenStack > _nMaxCodegenStack)
			{
				_nMaxCodegenStack = _nCodegenStack;
			}
		}

		/// <summary>
		/// Saves live FPU registers before a non-external call. Registers with Usage above zero are
		/// pushed in index order and returned in a list; the result is null when none are live or
		/// the call is external. FinishCall must get this list back to pop them in reverse.
		/// </summary>
		public List<FPURegister> PrepareCall(Boolean bExternal)
		{
			if (bExternal == true)
				return null;

			List<FPURegister> alRegs = null;

			if (FPU)
			{
				for (int ii = 0; ii < _fpuRegMan.GetRegisterList().Count; ii++)
				{
					FPURegister reg = _fpuRegMan.GetRegisterList()[ii];
					if (reg.Usage > 0)
					{
						if (alRegs == null)
						{
							alRegs = new List<FPURegister>();
						}
						alRegs.Add(reg);
						AppendInstruction(MakePush(reg));
						RecordCodegenStack(2);

					}
				}
			}

			return alRegs;
		}

		/// <summary>
		/// Pops the registers saved by PrepareCall, last pushed first. A null list, from an
		/// external call or from no live registers, emits nothing.
		/// </summary>
		public void FinishCall(Boolean bExternal, List<FPURegister> alRegs)
		{
			if (alRegs == null)
				return;

			if (FPU)
			{
				for (int ii = alRegs.Count - 1; ii >= 0; ii--)
				{
					FPURegister reg = alRegs[ii];
					CodePop(reg);
				}
			}
		}

		/// <summary>
		/// Emits a call through a register. The global pointer cache and all cached constants are
		/// dropped first because the callee may change any register. For system calls, XAR4 is set
		/// to SP stepped back by the stack size: 40 bytes become 20 words and the immediate 0xFFEC.
		/// If the negated size does not fit 16 bits signed, StackSizeExceeded is reported and
		/// nothing more is emitted, not even the call.
		/// </summary>
		public void CodeCall(Register RegCall, bool bSystem, int nStackSize)
		{
			_globInfo.Invalidate();
			InvalidateConstants();

			if (bSystem)
			{
				// user defined stack
				CodeMoveSPTo(R_XAR4_GLOBAL); // get new stack pointer			
				if (nStackSize != 0)
				{
					nStackSize = (int)(nStackSize >> 1);

					if (!FitsIn16BitsSigned((UInt32)(-nStackSize)))
					{
						AddErrorMessage(CodeTI.I18N("StackSizeExceeded"));
						return;
					}

					Code(0x08, (byte)R_XAR4_GLOBAL.loc, (UInt16)(-nStackSize));
					R_XAR4_GLOBAL.InvalidateConstant();
				}

				// save registers
				if (RegCall != RegTemp2)
				{
					RegTemp2.Use();
				}

				if (RegCall != R_XAR6_DATA)
				{
					R_XAR6_DATA.Use();
				}

				if (RegCall != R_XT)
				{
					R_XT.Use();
				}

				if (FPU)
				{
					for (int ii = 0; ii < _fpuRegMan.GetRegisterList().Count; ii++)
					{
						FPURegister reg = _fpuRegMan.GetRegisterList()[ii];
						if (reg.Usage > 0)
						{
							AppendInstruction(MakePush(reg));
							RecordCodegenStack(2);
						}
					}
				}
			}

			// The call word is built from a register number, so a target in ACC is first copied to
			// XAR7.
			Register RegCallTmp = RegCall;
			if (RegCall.loc == RegisterLoc.ACC)
			{
				RegTemp.Use();
				CodeMove(R_ACC, RegTemp);
				RegCallTmp = RegTemp;
			}

			Code(0x3e, (byte)(0x60 + RegCallTmp.Number));

			if (RegCall.loc == RegisterLoc.ACC)
			{
				RegTemp.Free();
			}

			// Undoes the setup in reverse: FPU registers are popped from the highest index down,
			// XT, XAR6 and XAR5 are freed, and the sign extension mode is set again as in a system
			// entry prolog.
			if (bSystem)
			{
				// free used registers
				if (FPU)
				{
					for (int ii = _fpuRegMan.GetRegisterList().Count - 1; ii >= 0; ii--)
					{
						FPURegister reg = _fpuRegMan.GetRegisterList()[ii];
						if (reg.Usage > 0)
						{
							CodePop(reg);
						}
					}
				}

				if (RegCall != R_XT)
				{
					R_XT.Free();
				}

				if (RegCall != R_XAR6_DATA)
				{
					R_XAR6_DATA.Free();
				}

				if (RegCall != RegTemp2)
				{
					RegTemp2.Free();
				}

				SetSignExtensionMode(true);

			}
		}

		/// <summary>
		/// Emits one word with the given special location; the same word form carries the count
		/// register in CodeOperatorAcc's shifts.
		/// </summary>
		public void CodeMoveToTH(SpecialLoc loc)
		{
			Code(0x2d, (byte)loc);
		}

		/// <summary>
		/// Copies SP into a register. ACC has its own encoding, and XAR0 to XAR7 take their first
		/// byte from the table with the same second byte. P, XT and SP itself are rejected.
		/// </summary>
		public void CodeMoveSPTo(Register RegTo)
		{
			Assert(RegTo.loc != RegisterLoc.SP, "Invalid destination register");
			Assert(RegTo.loc != RegisterLoc.P, "Invalid destination register");
			Assert(RegTo.loc != RegisterLoc.XT, "Invalid destination register");

			RegTo.InvalidateConstant();
			if (RegTo == R_ACC)
			{
				Code(0x0e, 0xad);
				return;
			}

			byte by = 0;
			switch (RegTo.loc)
			{
				case RegisterLoc.XAR0: by = 0x58; break;
				case RegisterLoc.XAR1: by = 0x59; break;
				case RegisterLoc.XAR2: by = 0x5a; break;
				case RegisterLoc.XAR3: by = 0x5b; break;
				case RegisterLoc.XAR4: by = 0x5c; break;
				case RegisterLoc.XAR5: by = 0x5d; break;
				case RegisterLoc.XAR6: by = 0x88; break;
				case RegisterLoc.XAR7: by = 0x80; break;
				default:
					Assert(false, "Invalid register");
					break;
			}
			Code(by, 0xad);
		}

		/// <summary>
		/// Copies one 32-bit register to another. The destination's cached constant is dropped even
		/// for a move onto itself, which emits nothing. Destinations ACC, P and XT use one word
		/// built from the source location. Auxiliary destinations take an opcode chosen by the
		/// source, combined with the destination location.
		/// </summary>
		public void CodeMove(Register RegFrom, Register RegTo)
		{
			Assert(RegFrom.loc != RegisterLoc.SP && RegTo.loc != RegisterLoc.SP, "Invalid stack pointer access");

			RegTo.InvalidateConstant();
			if (RegTo == RegFrom)
			{
				return;
			}

			if (RegTo.loc == RegisterLoc.ACC)
			{
				Code(0x06, (byte)RegFrom.loc);
			}
			else if (RegTo.loc == RegisterLoc.P)
			{
				if (RegFrom.loc == RegisterLoc.ACC)
				{
					Code(0xff, 0x5a);
				}
				else
				{
					Code(0xa3, (byte)RegFrom.loc);
				}
			}
			else if (RegTo.loc == RegisterLoc.XT)
			{
				Code(0x87, (byte)RegFrom.loc);
			}
			else
			{
				if (RegFrom.loc == RegisterLoc.ACC)
				{
					Code(0x1e, (byte)RegTo.loc);
					return;
				}
				else if (RegFrom.loc == RegisterLoc.P)
				{
					Code(0xa9, (byte)RegTo.loc);
					return;
				}
				else if (RegFrom.loc == RegisterLoc.XT)
				{
					Code(0xab, (byte)RegTo.loc);
					return;
				}

				byte by = 0;
				switch (RegFrom.loc)
				{
					case RegisterLoc.XAR0: by = 0x3a; break;
					case RegisterLoc.XAR1: by = 0xb2; break;
					case RegisterLoc.XAR2: by = 0xaa; break;
					case RegisterLoc.XAR3: by = 0xa2; break;
					case RegisterLoc.XAR4: by = 0xa8; break;
					case RegisterLoc.XAR5: by = 0xa0; break;
					case RegisterLoc.XAR6: by = 0xc2; break;
					case RegisterLoc.XAR7: by = 0xc3; break;
					default:
						Assert(false, "Invalid register");
						break;
				}
				Code(by, (byte)RegTo.loc);
			}
		}

		/// <summary>
		/// The source number goes into bits 3 to 5 and the destination into bits 0 to 2, so moving
		/// R1 to R3 gives 0x0B.
		/// </summary>
		public void CodeMove(FPURegister RegSource, FPURegister RegDest)
		{
			byte Resources = (byte)((RegSource.Num << 3) | RegDest.Num);

			Instruction32 instr = Code(0xe6, 0xcf, 0x00, Resources);
			instr.bFPUInstruction = true;
			instr.DelaySlots = 0;
		}

		/// <summary>
		/// Writes zero to base plus offset. Four-byte types store a zeroed XAR7, whose load may be
		/// skipped if XAR7 is known to hold 0; two-byte types use a single one-word store.
		/// </summary>
		public void CodeStoreZero(TypeClass tc, Register RegBase, UInt16 usOffset)
		{
			Assert(RegBase.loc != RegisterLoc.ACC && RegBase.loc != RegisterLoc.P && RegBase.loc != RegisterLoc.XT, "Invalid base register");
			int nTypeSize = GetTypeSize(tc);

			if (nTypeSize == 4)
			{
				R_XAR7_TEMP.Use();
				CodeLoadConstant(R_XAR7_TEMP, 0);
				CodeStoreAux(RegBase, usOffset, R_XAR7_TEMP);
				R_XAR7_TEMP.Free();
			}
			else if (nTypeSize == 2)
			{
				byte slt = CodeLocation(RegBase, usOffset);
				Code(0x2b, slt);
			}
		}

		/// <summary>
		/// Pushes a 32-bit constant as two 16-bit pushes, lower half first, and records 2 words. It
		/// returns the first instruction, which carries SuccessorDisplacement 4, so
		/// CodeLoadConstant can attach a relocation to it.
		/// </summary>
		public Instruction32 CodePushConstant(UInt32 uiValue)
		{
			UInt16 usHi = BitHelper.HiWord(uiValue);
			UInt16 usLo = BitHelper.LoWord(uiValue);

			Instruction32 instr = Code(0x28, 0xbd, usLo);
			instr.SuccessorDisplacement = 4;
			Code(0x28, 0xbd, usHi);

			RecordCodegenStack(2);
			return instr;
		}

		/// <summary>
		/// Pushes a constant of the type's size: 2 bytes as one 16-bit push (1 word), 4 bytes as
		/// one 32-bit push, 8 bytes as the lower 32 bits followed by the upper 32 bits. One-byte
		/// types report an internal error.
		/// </summary>
		public void CodePushConstant(ulong ulValue, TypeClass tc)
		{
			int nSize = GetTypeSize(tc);
			Assert(nSize > 1, "Invalid byte size");
			if (nSize == 2)
			{
				Code(0x28, 0xbd, (UInt16)(ulValue & 0xffff));
				RecordCodegenStack(1);
			}
			else if (nSize == 4)
			{
				CodePushConstant((uint)ulValue);
			}
			else if (nSize == 8)
			{
				CodePushConstant((uint)ulValue);
				CodePushConstant((uint)(ulValue >> 32));
			}
		}

		/// <summary>
		/// Reserves nStackSize bytes, which must be even, counted in words in _nStack only. Up to
		/// 127 words fit the one-word form: 24 bytes give 12 words and the second byte 0x0C, while
		/// 400 bytes give 200 words and the two-word form.
		/// </summary>
		public void CodeAllocateStack(int nStackSize)
		{
			if (nStackSize == 0)
			{
				return;
			}

			Assert(nStackSize % 2 == 0, "Stack not aligned");
			nStackSize = nStackSize >> 1;

			if (!FitsIn16BitsSigned((UInt32)nStackSize))
			{
				AddErrorMessage(CodeTI.I18N("StackSizeExceeded"));
			}
			if (FitsIn7BitsUnsigned((UInt32)nStackSize))
			{
				Code(0xfe, (byte)(nStackSize & 0x7f));
			}
			else
			{
				Code((byte)0x8, 0xad, (ushort)nStackSize);
			}

			_nStack += nStackSize;
		}

		/// <summary>
		/// Releases what CodeAllocateStack reserved. The one-word form uses the same opcode with
		/// bit 7 set, so 12 words give 0x8C, and the two-word form takes the negated count. With
		/// bCodeGenStack true, the codegen depth drops as well, for space that was recorded through
		/// RecordCodegenStack.
		/// </summary>
		public void CodeClearStack(int nStackSize, bool bCodeGenStack)
		{
			if (nStackSize == 0)
			{
				return;
			}

			Assert(nStackSize % 2 == 0, "Stack not aligned");
			nStackSize = nStackSize >> 1;

			if (!FitsIn16BitsSigned((UInt32)nStackSize))
			{
				AddErrorMessage(CodeTI.I18N("StackSizeExceeded"));
			}
			if (FitsIn7BitsUnsigned((UInt32)nStackSize))
			{
				Code(0xfe, (byte)(nStackSize | 0x80));
			}
			else
			{
				Code((byte)0x8, 0xad, (ushort)(-nStackSize));
			}

			_nStack -= nStackSize;
			if (bCodeGenStack)
			{
				_nCodegenStack -= nStackSize;
			}
		}
		#endregion

		#region operators
		/// <summary>
		/// Applies an immediate operand to ACC and drops ACC's cached constant. Plus and Minus use
		/// an 8-bit unsigned form or a 16-bit signed form, so 5 takes the short form and -3 the
		/// long one with 0xFFFD. AND, OR and XOR need a 16-bit unsigned value. Shifts accept counts
		/// 1 to 16, encoded as count minus 1, so SHL 3 gives 0x32. Any other combination, including
		/// SHR on an unsigned type, reports an internal error.
		/// </summary>
		public void CodeOperatorConstAcc(Operator op, TypeClass tc, Int32 nImmediate)
		{
			if (IsLType(tc) || IsReal(tc) || IsString(tc))
			{
				Assert(false, "Invlaid constant type");
			}

			bool bDone = false;
			switch (op)
			{
				case Operator.Plus:
				case Operator.Plus_ASSIGN:
					if (FitsIn8BitsUnsigned((UInt32)nImmediate))
					{
						Code(0x9, (byte)nImmediate);
						bDone = true;
					}
					else if (FitsIn16BitsSigned((UInt32)nImmediate))
					{
						Code(0xff, 0x10, (ushort)nImmediate);
						bDone = true;
					}
					break;
				case Operator.Minus:
				case Operator.Minus_ASSIGN:
					if (FitsIn8BitsUnsigned((UInt32)nImmediate))
					{
						Code(0x19, (byte)nImmediate);
						bDone = true;
					}
					else if (FitsIn16BitsSigned((UInt32)nImmediate))
					{
						Code(0xff, 0x00, (ushort)nImmediate);
						bDone = true;
					}
					break;
				case Operator.AND:
				case Operator.AND_ASSIGN:
					if (FitsIn16BitsUnsigned((UInt32)nImmediate))
					{
						Code(0x3e, 0x00, (ushort)nImmediate);
						bDone = true;
					}
					break;
				case Operator.OR:
				case Operator.OR_ASSIGN:
					if (FitsIn16BitsUnsigned((UInt32)nImmediate))
					{
						Code(0x3e, 0x10, (ushort)nImmediate);
						bDone = true;
					}
					break;
				case Operator.XOR:
				case Operator.XOR_ASSIGN:
					if (FitsIn16BitsUnsigned((UInt32)nImmediate))
					{
						Code(0x3e, 0x20, (ushort)nImmediate);
						bDone = true;
					}
					break;
				case Operator.SHL:
					// A left shift of a signed type is followed by sign extension from that type's
					// size.
					if ((nImmediate > 0) && (nImmediate <= 16))
					{
						Code(0xff, (byte)(0x30 + (byte)nImmediate - 1));
						if (IsSigned(tc))
						{
							CodeSignExtend(tc);
						}
						bDone = true;
					}
					break;
				case Operator.SHR:
					if (IsSigned(tc) && (nImmediate > 0) && (nImmediate <= 16))
					{
						Code(0xff, (byte)(0x40 + (byte)nImmediate - 1));
						bDone = true;
					}
					break;
			}
			R_ACC.InvalidateConstant();

			if (!bDone)
			{
				Assert(false, "Invalid constant operator");
			}
		}

		/// <summary>
		/// 64-bit Plus and Minus whose second operand is already on the stack. The two 32-bit
		/// instructions are recorded as removing 4 words, so the caller must have pushed the full
		/// 64-bit operand first. Both halves of the ACC:P result drop their cached constants.
		/// </summary>
		public void CodeOperatorLInteger(Operator op, TypeClass tc)
		{
			R_ACC.InvalidateConstant();
			R_P_ACCU2.InvalidateConstant();
			switch (op)
			{
				case Operator.Plus:
				case Operator.Plus_ASSIGN:
					Code(0x56, 0x57, 0x00, 0xbe);
					Code(0x56, 0x40, 0x00, 0xbe);
					RecordCodegenStack(-4);
					break;
				case Operator.Minus:
				case Operator.Minus_ASSIGN:
					Code(0x56, 0x5d, 0x00, 0xbe);
					Code(0x56, 0x54, 0x00, 0xbe);
					RecordCodegenStack(-4);
					break;
				default:
					Assert(false, "Invalid 64 bit operator");
					break;
			}
		}

		/// <summary>
		/// ACC op Reg for types of 32 bits or fewer, with the result left in ACC. Reg must not be
		/// ACC, SP, P or XT. It may be null only for the unary NOT and NEG, since every other case
		/// reads its location.
		/// </summary>
		public void CodeOperatorAcc(Operator op, TypeClass tc, Register Reg)
		{
			if (Reg != null)
			{
				Assert(Reg.loc != RegisterLoc.ACC && Reg.loc != RegisterLoc.SP && Reg.loc != RegisterLoc.P && Reg.loc != RegisterLoc.XT, "Invalid operand register");
			}

			Assert(!IsLType(tc) && !IsReal(tc), "Invalid type for operator");
			R_ACC.InvalidateConstant();

			switch (op)
			{
				case Operator.Plus:
				case Operator.Plus_ASSIGN:
					Code(0x07, (byte)Reg.loc);
					break;
				case Operator.Minus:
				case Operator.Minus_ASSIGN:
					Code(0x03, (byte)Reg.loc);
					break;
				// Multiplication moves ACC into XT first; the unsigned path then copies P back
				// into ACC.
				case Operator.Mul:
				case Operator.Mul_ASSIGN:
					R_XT.Use();
					CodeMove(R_ACC, R_XT);
					if (IsSigned(tc))
					{
						Code(0x56, 0x44, 0x00, (byte)Reg.loc);
					}
					else
					{
						Code(0x56, 0x65, 0x00, (byte)Reg.loc);
						CodeMove(R_P_ACCU2, R_ACC);
					}
					R_XT.Free();
					break;
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.Less:
				case Operator.LessOrEqual:
				case Operator.Greater:
				case Operator.GreaterOrEqual:
				case Operator.ARGEQ:
				case Operator.ARGNE:
				case Operator.ARGGT:
				case Operator.ARGLE:
				case Operator.ARGLT:
				case Operator.ARGGE:
					// Comparisons yield 0 or 1 in ACC through CodeLoadCondition; strings go to
					// CodeStringCompare instead.
					if (IsString(tc))
					{
						CodeStringCompare(op, tc, Reg);
					}
					else
					{
						CodeCompareAcc(Reg);
						CodeLoadCondition(TranslateCondition(op, IsSigned(tc)));
					}
					break;
				case Operator.NOT:
					// BOOL flips only bit 0 with the same XOR immediate form CodeOperatorConstAcc
					// uses. Other types use a full one-word operation followed by zero extension
					// to the type's size.
					if (tc == TypeClass.TYPE_BOOL)
					{
						Code(0x3e, 0x20, 0x0001);
					}
					else
					{
						Code(0xff, 0x55);
						CodeZeroExtend(tc);
					}
					break;
				case Operator.NEG:
					Code(0xff, 0x56);
					break;
				case Operator.AND:
				case Operator.AND_ASSIGN:
				case Operator.OR:
				case Operator.OR_ASSIGN:
				case Operator.XOR:
				case Operator.XOR_ASSIGN:
					// Four-byte or signed types push Reg and apply two one-word instructions.
					// Recording -2 right after the push counts those two instructions as consuming
					// the pushed value. Unsigned types of up to 2 bytes use a single word with
					// Reg's location.
					bool bDWORD = (GetTypeSize(tc) > 2 || IsSigned(tc));
					if (bDWORD)
					{
						CodePush(Reg);
						RecordCodegenStack(-2);
					}
					switch (op)
					{
						case Operator.AND:
						case Operator.AND_ASSIGN:
							if (bDWORD)
							{
								Code(0xcf, 0xbe);
								Code(0xce, 0xbe);
							}
							else
							{
								Code(0x89, (byte)Reg.loc);
							}
							break;
						case Operator.OR:
						case Operator.OR_ASSIGN:
							if (bDWORD)
							{
								Code(0xcb, 0xbe);
								Code(0xca, 0xbe);
							}
							else
							{
								Code(0xaf, (byte)Reg.loc);
							}
							break;
						case Operator.XOR:
						case Operator.XOR_ASSIGN:
							if (bDWORD)
							{
								Code(0x71, 0xbe);
								Code(0x70, 0xbe);
							}
							else
							{
								Code(0xb7, (byte)Reg.loc);
							}
							break;
						default:
							Assert(false, "Invalid Operator");
							break;

					}
					break;
				case Operator.MIN:
				case Operator.MAX:
					{
						// MIN and MAX keep ACC when it compares Greater (for MAX) or Less (for
						// MIN) against Reg, and otherwise take Reg. For an unsigned MAX with ACC 3
						// and Reg 7, 3 > 7 fails, the jump is not taken, and ACC becomes 7. Signed
						// four-byte types use one dedicated instruction per operator.
						string sExit = Adapter.MakeUniqueLabel("__MINMAXLABEL");
						Operator newop = Operator.Greater;
						if (op == Operator.MIN)
						{
							newop = Operator.Less;
						}

						// Both addresses are pushed and compared. When the result is nonzero, the
						// top value, Reg's, is popped into ACC and the other slot cleared. When it
						// is zero, the top slot is cleared and ACC's own pushed value is popped
						// back.
						if (IsString(tc))
						{
							string sExit2 = Adapter.MakeUniqueLabel("__MINMAXNEXTLABEL");
							RecordCodegenStack(4);
							CodePush(R_ACC);
							CodePush(Reg);
							CodeStringCompare(newop, tc, Reg);
							CodeJump(sExit2, false);
							CodePop(R_ACC);
							CodeClearStack(4, true);
							CodeJump(sExit);
							DefineLabel(sExit2);
							CodeClearStack(4, true);
							CodePop(R_ACC);
							DefineLabel(sExit);
						}
						else if (GetTypeSize(tc) == 4 && IsSigned(tc))
						{
							if (op == Operator.MAX)
							{
								Code(0x56, 0x61, 0x00, Reg.loc);
							}
							else
							{
								Code(0x56, 0x50, 0x00, Reg.loc);
							}
						}
						else
						{
							CodeCompareAcc(Reg);
							CodeJump(TranslateCondition(newop, IsSigned(tc)), sExit);
							CodeMove(Reg, R_ACC);
							DefineLabel(sExit);
						}
					}
					break;
				case Operator.SHL:
					// Shifts by a register count. The count goes out in the same word form as
					// CodeMoveToTH, with XT marked in use around the shift. SHL re-extends signed
					// types, and SHR picks its opcode by signedness.
					R_XT.Use();
					Code(0x2d, (byte)Reg.loc);
					Code(0x56, 0x3b);
					if (IsSigned(tc))
					{
						CodeSignExtend(tc);
					}
					R_XT.Free();
					break;
				case Operator.SHR:
					R_XT.Use();
					Code(0x2d, (byte)Reg.loc);
					if (IsSigned(tc))
					{
						Code(0x56, 0x10);
					}
					else
					{
						Code(0x56, 0x22);
					}
					R_XT.Free();
					break;

				case Operator.ROL:
				case Operator.ROR:
					{
						// Rotates one bit per loop pass, using Reg as a counter that runs down to
						// zero, so Reg's content is consumed. Each pass saves ACC in XAR7, exits
						// when Reg is zero, steps Reg by -1 (0x81 is the negative 7-bit step),
						// restores ACC, emits the one-bit step for the direction, and loops. One-
						// and two-byte types get ACC prepared before the loop; afterwards ACC is
						// restored from XAR7 and extended to the type.
						int nSize = GetTypeSize(tc);
						if (nSize == 0 || nSize == 1)
						{
							Code(0x38, 0xa9);
							nSize = 2;
						}
						if (nSize == 2)
						{
							Code(0x93, 0xa9);
						}

						string sLoopStart = Adapter.MakeUniqueLabel("__ROTATE_START__");
						string sLoopEnd = Adapter.MakeUniqueLabel("__ROTATE_END__");

						R_XAR7_TEMP.Use();

						DefineLabel(sLoopStart);
						CodeMove(R_ACC, R_XAR7_TEMP);
						CodeMove(Reg, R_ACC);
						CodeTestAcc();
						CodeJump(TICondition.EQ, sLoopEnd);
						Code((byte)(0xd8 + Reg.Number), 0x81);
						CodeMove(R_XAR7_TEMP, R_ACC);

						if (op == Operator.ROL)
						{
							Code(0x4f, 0xa8);
						}
						else
						{
							Code(0x40, 0xa9);
						}

						byte bD2 = 0x6d;
						byte bD4 = 0x6f;

						Code(bD2, 0x03);
						Code(0x29, 0x08);
						Code(bD4, 0x02);
						Code(0x3b, 0x08);
						if (op == Operator.ROL)
						{
							Code(0xff, 0x53);
						}
						else
						{
							Code(0xff, 0x52);
						}
						CodeJump(TICondition.UNC, sLoopStart);

						DefineLabel(sLoopEnd);
						CodeMove(R_XAR7_TEMP, R_ACC);
						if (IsSigned(tc))
						{
							CodeSignExtend(tc);
						}
						else
						{
							CodeZeroExtend(tc);
						}

						R_XAR7_TEMP.Free();
						break;
					}
				case Operator.LOWZERO:
					{
						// Saves ACC in XAR7, clears ACC, runs one instruction on XAR7's location,
						// and converts the TC condition into 0 or 1 in ACC.
						Register RegTemp = R_XAR7_TEMP;
						RegTemp.Use();
						CodeMove(R_ACC, RegTemp);
						CodeLoadConstant(R_ACC, 0);
						Code(0x56, 0x0d, 0x00, RegTemp.loc);
						CodeLoadCondition(TICondition.TC);
						RegTemp.Free();
						break;
					}
				case Operator.ADR:
					{
						// Builds location bytes in CodeLocation's short form for Reg+2 and Reg+4;
						// for a register numbered 4 they are 0xD4 and 0xE4. The words at those
						// offsets pass through ACC, the saved ACC value in XAR7 is added as a
						// DINT, and the result goes back to the same two words.
						Register RegTemp = R_XAR7_TEMP;
						RegTemp.Use();
						CodeMove(R_ACC, RegTemp);
						UInt32 Instr = 0xc0;
						BitHelper.SetBits(ref Instr, 3, 3, 2);
						Instr += (byte)Reg.Number;
						Code(0x92, (byte)Instr);
						BitHelper.SetBits(ref Instr, 3, 3, 4);
						Code(0x93, (byte)Instr);
						CodeOperatorAcc(Operator.Plus, TypeClass.TYPE_DINT, RegTemp);
						BitHelper.SetBits(ref Instr, 3, 3, 2);
						Code(0x96, (byte)Instr);
						BitHelper.SetBits(ref Instr, 3, 3, 4);
						Code(0x97, (byte)Instr);
						RegTemp.Free();
					}
					break;
				default:
					Assert(false, "Operator not defined");
					break;
			}
		}

		/// <summary>
		/// Adds or subtracts in place on an auxiliary register, for DWORD or DINT only, and drops
		/// the register's cached constant; other operators report an internal error.
		/// </summary>
		public void CodeOperatorAux(Operator op, Register RegDest, TypeClass tc)
		{
			Assert(RegDest.loc != RegisterLoc.ACC && RegDest.loc != RegisterLoc.P && RegDest.loc != RegisterLoc.XT, "Invalid destination register");
			Assert(tc == TypeClass.TYPE_DWORD || tc == TypeClass.TYPE_DINT, "Invalid type class");
			RegDest.InvalidateConstant();

			switch (op)
			{
				case Operator.Plus:
				case Operator.Plus_ASSIGN:
					Code(0x56, 0x01, 0x00, RegDest.loc);
					break;
				case Operator.Minus:
				case Operator.Minus_ASSIGN:
					Code(0x56, 0x41, 0x00, RegDest.loc);
					break;
				default:
					Assert(false, "Operator not defined");
					break;
			}
		}

		/// <summary>
		/// REAL-only FPU arithmetic. Register numbers fill 3-bit fields at bits 6, 3 and 0. Plus
		/// puts Reg1 in the top field, while Minus and Mul put Reg0 there, so Mul of R1 and R2 into
		/// R0 gives 0x50. Delay slot counts are 1 for add, subtract, MIN and MAX, and 2 for
		/// multiply.
		/// </summary>
		public void CodeOperatorFPU(Operator op, TypeClass tc, FPURegister Reg0, FPURegister Reg1, FPURegister RegDest)
		{
			if (tc != TypeClass.TYPE_REAL)
			{
				Assert(false, "Invalid FPU operation");
				return;
			}

			switch (op)
			{
				case Operator.Plus:
				case Operator.Plus_ASSIGN:
					{
						UInt16 MachCode = (UInt16)((Reg1.Num << 6) | ((Reg0.Num) << 3) | RegDest.Num);

						Instruction32 instr = Code(0xe7, 0x10, MachCode); // ADDF32
						instr.bFPUInstruction = true;
						instr.DelaySlots = 1;
					}
					break;

				case Operator.Minus:
				case Operator.Minus_ASSIGN:
					{
						UInt16 MachCode = (UInt16)((Reg0.Num << 6) | ((Reg1.Num) << 3) | RegDest.Num);

						Instruction32 instr = Code(0xe7, 0x20, MachCode); // SUBF32
						instr.bFPUInstruction = true;
						instr.DelaySlots = 1;
					}
					break;

				case Operator.Mul:
				case Operator.Mul_ASSIGN:
					{
						UInt16 MachCode = (UInt16)((Reg0.Num << 6) | ((Reg1.Num) << 3) | RegDest.Num);

						Instruction32 instr = Code(0xe7, 0x00, MachCode); // MPYF32
						instr.bFPUInstruction = true;
						instr.DelaySlots = 2;
					}
					break;

				case Operator.MIN:
					{
						// The two-operand form overwrites Reg0, so Reg0 must also be the
						// destination.
						Assert(Reg0 == RegDest, "Invalid register usage");
						UInt16 MachCode = (UInt16)((Reg1.Num << 3) | Reg0.Num);

						Instruction32 instr = Code(0xe6, 0x97, MachCode);
						instr.bFPUInstruction = true;
						instr.DelaySlots = 1;
					}
					break;

				case Operator.MAX:
					{
						Assert(Reg0 == RegDest, "Invalid register usage");
						UInt16 MachCode = (UInt16)((Reg1.Num << 3) | Reg0.Num);

						Instruction32 instr = Code(0xe6, 0x96, MachCode);
						instr.bFPUInstruction = true;
						instr.DelaySlots = 1;
					}
					break;

				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.Less:
				case Operator.LessOrEqual:
				case Operator.Greater:
				case Operator.GreaterOrEqual:
				case Operator.ARGEQ:
				case Operator.ARGNE:
				case Operator.ARGGT:
				case Operator.ARGLE:
				case Operator.ARGLT:
				case Operator.ARGGE:
					// FPU comparisons always use the signed condition variants.
					CodeCompareFPU(Reg0, Reg1);
					CodeLoadCondition(TranslateCondition(op, true));
					break;

				default:
					Assert(false, "Invalid FPU operation");
					break;
			}
		}
		#endregion

		#region extend
		/// <summary>
		/// Sign-extends ACC from the type's size. It asks the adapter directly, so BOOL and BIT are
		/// not forced to 2 bytes as in GetTypeSize. One-byte and zero-size types get an extra word
		/// first and then continue as two-byte types; four-byte types emit nothing.
		/// </summary>
		private void CodeSignExtend(TypeClass tc)
		{
			R_ACC.InvalidateConstant();
			int nSize = Adapter.GetTypeSize(tc);

			Assert(nSize >= 0 && nSize <= 4, "Invalid type size");

			if (nSize == 0 || nSize == 1)
			{
				Code(0xff, 0x60);
				nSize = 2;
			}
			if (nSize == 2)
			{
				Code(0x85, 0xa9);
			}
		}

		/// <summary>
		/// Same staged scheme as CodeSignExtend but with zero extension: one extra word for
		/// one-byte types, one word for two-byte types, nothing for four bytes.
		/// </summary>
		public void CodeZeroExtend(TypeClass tc)
		{
			R_ACC.InvalidateConstant();
			int nSize = Adapter.GetTypeSize(tc);

			Assert(nSize >= 0 && nSize <= 4, "Invalid type size");

			if (nSize == 0 || nSize == 1)
			{
				Code(0x90, 0xff);
				nSize = 2;
			}
			if (nSize == 2)
			{
				Code(0x9b, (byte)0x00);
			}
		}

		/// <summary>
		/// Chooses sign or zero extension by the type's signedness.
		/// </summary>
		public void CodeExtendAccu(TypeClass tc)
		{
			if (Adapter.IsSigned(tc))
				CodeSignExtend(tc);
			else
				CodeZeroExtend(tc);
		}
		#endregion

		#region code flow
		/// <summary>
		/// Code can reach a label from elsewhere with other register contents, so the global
		/// pointer and all cached constants are forgotten before the label is defined.
		/// </summary>
		public string DefineLabel(string stLabel)
		{
			_globInfo.Invalidate();
			InvalidateConstants();
			return _code.DefineLabel(stLabel);
		}

		/// <summary>
		/// Appends a branch entry and records the label use right after it. Cached constants are
		/// always dropped; the global pointer cache is dropped only when bVersionGreaterEqualV35100
		/// is false.
		/// </summary>
		public void CodeJump(string stLabel)
		{
			if (_codegen.bVersionGreaterEqualV35100 == false)
			{
				_globInfo.Invalidate();
			}
			InvalidateConstants();
			_code.AppendEntry(new BranchInstruction(TICondition.UNC));
			_code.UseLabel(stLabel);
		}

		/// <summary>
		/// Tests ACC, then branches on nonzero, or on zero when bJumpIfFalse is set.
		/// </summary>
		public void CodeJump(string stLabel, bool bJumpIfFalse)
		{
			if (_codegen.bVersionGreaterEqualV35100 == false)
			{
				_globInfo.Invalidate();
			}
			InvalidateConstants();
			CodeTestAcc();

			TICondition code = TICondition.NEQ;
			if (bJumpIfFalse)
			{
				code = TICondition.EQ;
			}

			_code.AppendEntry(new BranchInstruction(code));
			_code.UseLabel(stLabel);
		}

		/// <summary>
		/// Branches on a condition left by a preceding compare or test.
		/// </summary>
		public void CodeJump(TICondition condition, string stLabel)
		{
			if (_codegen.bVersionGreaterEqualV35100 == false)
			{
				_globInfo.Invalidate();
			}
			InvalidateConstants();
			_code.AppendEntry(new BranchInstruction(condition));
			_code.UseLabel(stLabel);
		}
		#endregion

		#region general instructions
		/// <summary>
		/// Emitted ahead of EQ or NEQ branches that depend on ACC, as in CodeJump and the rotate
		/// loop.
		/// </summary>
		public void CodeTestAcc()
		{
			Code(0xff, 0x58);
		}

		/// <summary>
		/// Converts the value in ACC (or ACC:P for 64-bit types) from one type to another. It
		/// returns the FPU register holding a REAL result, or else the register passed in. Sources
		/// of REAL or LREAL, targets of LREAL, REAL targets without an FPU, strings and non-scalars
		/// are rejected.
		/// </summary>
		public FPURegister CodeConvert(TypeClass tcFrom, TypeClass tcTo, FPURegister fpuReg, bool bImplicit)
		{
			if (FPU)
			{
				Assert(!IsReal(tcFrom) && tcTo != TypeClass.TYPE_LREAL, "Unsupported conversion type");
			}
			else
			{
				Assert(!IsReal(tcFrom) && !IsReal(tcTo), "Unsupported conversion type");
			}
			Assert(IsScalar(tcFrom) && IsScalar(tcTo), "Unsupported conversion type");
			Assert(!IsString(tcFrom) && !IsString(tcTo), "Unsupported conversion type");

			// Identity conversions emit nothing. With bVersionGreaterEqualV35800 set, only
			// matching string and real pairs count as identity; without it, any equal pair does.
			// BOOL and BIT convert to each other for free, and so do any two 64-bit types.
			if (_codegen.bVersionGreaterEqualV35800)
			{
				if ((tcFrom == TypeClass.TYPE_STRING && tcTo == TypeClass.TYPE_STRING) ||
					 (tcFrom == TypeClass.TYPE_WSTRING && tcTo == TypeClass.TYPE_WSTRING) ||
					 (tcFrom == TypeClass.TYPE_REAL && tcTo == TypeClass.TYPE_REAL) ||
					 (tcFrom == TypeClass.TYPE_LREAL && tcTo == TypeClass.TYPE_LREAL))
				{
					return fpuReg;
				}
			}
			else if (tcFrom == tcTo)
			{
				return fpuReg;
			}

			if (tcFrom == TypeClass.TYPE_BOOL && tcTo == TypeClass.TYPE_BIT)
			{
				return fpuReg;
			}
			else if (tcFrom == TypeClass.TYPE_BIT && tcTo == TypeClass.TYPE_BOOL)
			{
				return fpuReg;
			}
			else if (IsLType(tcFrom) && IsLType(tcTo))
			{
				return fpuReg;
			}

			R_ACC.InvalidateConstant();
			switch (tcTo)
			{
				case TypeClass.TYPE_REAL:
					switch (tcFrom)
					{
						case TypeClass.TYPE_BOOL:
						case TypeClass.TYPE_BIT:
						case TypeClass.TYPE_BYTE:
						case TypeClass.TYPE_WORD:
						case TypeClass.TYPE_DWORD:
						case TypeClass.TYPE_SINT:
						case TypeClass.TYPE_INT:
						case TypeClass.TYPE_DINT:
						case TypeClass.TYPE_USINT:
						case TypeClass.TYPE_UINT:
						case TypeClass.TYPE_UDINT:
						case TypeClass.TYPE_TIME:
						case TypeClass.TYPE_DATE:
						case TypeClass.TYPE_DATEANDTIME:
						case TypeClass.TYPE_TIMEOFDAY:
						case TypeClass.TYPE_REFERENCE:
						case TypeClass.TYPE_ENUM:
							// Integer to REAL: a new FPU register is allocated, ACC is stored to
							// the memory at its MapAddress, and a signed or unsigned conversion
							// then runs in place on that register.
							fpuReg = AllocateFPURegister();

							Instruction32 instr = Code(0xbd, (byte)R_ACC.loc, fpuReg.MapAddress); // STI to memory
							instr.bFPUInstruction = true;
							instr.DelaySlots = 4;

							byte Resources = (byte)((fpuReg.Num << 3) + fpuReg.Num);
							if (Adapter.IsSigned(tcFrom))
							{
								instr = Code(0xe6, 0x89, 0x00, Resources); // I32TOF32
							}
							else
							{
								instr = Code(0xe6, 0x8b, 0x00, Resources); // UI32TOF32
							}
							instr.DelaySlots = 2;
							instr.bFPUInstruction = true;

							return fpuReg;
						default:
							Assert(false, "Unsupported conversion!");
							break;
					}
					break;
				case TypeClass.TYPE_BOOL:
				case TypeClass.TYPE_BIT:
					switch (tcFrom)
					{
						case TypeClass.TYPE_BYTE:
						case TypeClass.TYPE_WORD:
						case TypeClass.TYPE_DWORD:
						case TypeClass.TYPE_SINT:
						case TypeClass.TYPE_INT:
						case TypeClass.TYPE_DINT:
						case TypeClass.TYPE_USINT:
						case TypeClass.TYPE_UINT:
						case TypeClass.TYPE_UDINT:
						case TypeClass.TYPE_TIME:
						case TypeClass.TYPE_DATE:
						case TypeClass.TYPE_DATEANDTIME:
						case TypeClass.TYPE_TIMEOFDAY:
						case TypeClass.TYPE_REFERENCE:
						case TypeClass.TYPE_ENUM:
							// Integer to BOOL or BIT tests ACC and loads 1 for nonzero, 0
							// otherwise. A 64-bit source first has its P half ORed into ACC
							// through XAR5, so a set bit in either half gives TRUE.
							CodeTestAcc();
							CodeLoadCondition(TICondition.NEQ);
							break;

						case TypeClass.TYPE_REAL:
							fpuReg = CodeConvert(TypeClass.TYPE_REAL, TypeClass.TYPE_DINT, fpuReg, false);
							CodeConvert(TypeClass.TYPE_DWORD, TypeClass.TYPE_BOOL, null, false);
							return null;

						case TypeClass.TYPE_LWORD:
						case TypeClass.TYPE_LINT:
						case TypeClass.TYPE_ULINT:
						case TypeClass.TYPE_LTIME:
						case TypeClass.TYPE_LDATE:
						case TypeClass.TYPE_LDATEANDTIME:
						case TypeClass.TYPE_LTIMEOFDAY:
							{
								Register RegTemp2 = R_XAR5_TEMP;
								RegTemp2.Use();
								CodeMove(AccuP, RegTemp2);
								CodeOperatorAcc(Operator.OR, TypeClass.TYPE_DWORD, RegTemp2);
								RegTemp2.Free();
								CodeConvert(TypeClass.TYPE_DWORD, tcTo, fpuReg, false);
							}
							break;

						default:
							Assert(false, "Unsupported conversion!");
							break;
					}
					break;
				case TypeClass.TYPE_BYTE:
				case TypeClass.TYPE_WORD:
				case TypeClass.TYPE_DWORD:
				case TypeClass.TYPE_SINT:
				case TypeClass.TYPE_INT:
				case TypeClass.TYPE_DINT:
				case TypeClass.TYPE_USINT:
				case TypeClass.TYPE_UINT:
				case TypeClass.TYPE_UDINT:
				case TypeClass.TYPE_TIME:
				case TypeClass.TYPE_DATE:
				case TypeClass.TYPE_DATEANDTIME:
				case TypeClass.TYPE_TIMEOFDAY:
				case TypeClass.TYPE_REFERENCE:
				case TypeClass.TYPE_ENUM:
					switch (tcFrom)
					{
						case TypeClass.TYPE_BOOL:
						case TypeClass.TYPE_BIT:
							CodeOperatorConstAcc(Operator.AND, TypeClass.TYPE_DWORD, 0x1);
							break;

						case TypeClass.TYPE_BYTE:
						case TypeClass.TYPE_WORD:
						case TypeClass.TYPE_DWORD:
						case TypeClass.TYPE_SINT:
						case TypeClass.TYPE_INT:
						case TypeClass.TYPE_DINT:
						case TypeClass.TYPE_USINT:
						case TypeClass.TYPE_UINT:
						case TypeClass.TYPE_UDINT:
						case TypeClass.TYPE_TIME:
						case TypeClass.TYPE_DATE:
						case TypeClass.TYPE_DATEANDTIME:
						case TypeClass.TYPE_TIMEOFDAY:
						case TypeClass.TYPE_REFERENCE:
						case TypeClass.TYPE_ENUM:
							// Widening extends from the source type, and a signed source is
							// extended again as unsigned when the target is unsigned. Narrowing or
							// equal size extends from the target type. INT to UDINT sign-extends
							// from 2 bytes, then the 4-byte zero extension emits nothing; DINT to
							// INT sign-extends from 2 bytes.
							int nTypeSizeFrom = GetTypeSize(tcFrom);
							int nTypeSizeTo = GetTypeSize(tcTo);
							bool bSignedFrom = IsSigned(tcFrom);
							bool bSignedTo = IsSigned(tcTo);
							if (nTypeSizeFrom < nTypeSizeTo)
							{
								if (bSignedFrom)
								{
									CodeSignExtend(tcFrom);
									if (!bSignedTo)
									{
										CodeZeroExtend(tcTo);
									}
								}
								else
								{
									CodeZeroExtend(tcFrom);
								}
							}
							else
							{
								if (bSignedTo)
								{
									CodeSignExtend(tcTo);
								}
								else
								{
									CodeZeroExtend(tcTo);
								}
							}
							break;
						case TypeClass.TYPE_LWORD:
						case TypeClass.TYPE_LINT:
						case TypeClass.TYPE_ULINT:
						case TypeClass.TYPE_LTIME:
						case TypeClass.TYPE_LDATE:
						case TypeClass.TYPE_LDATEANDTIME:
						case TypeClass.TYPE_LTIMEOFDAY:
							// 64-bit to 32-bit or narrower keeps the lower half: P moves into ACC,
							// which is then converted as DINT or DWORD according to the source's
							// signedness.
							CodeMove(R_P_ACCU2, R_ACC);
							if (IsSigned(tcFrom))
							{
								CodeConvert(TypeClass.TYPE_DINT, tcTo, fpuReg, false);
							}
							else
							{
								CodeConvert(TypeClass.TYPE_DWORD, tcTo, fpuReg, false);
							}
							break;
						default:
							Assert(false, "Unsupported conversion!");
							break;
					}
					break;

				case TypeClass.TYPE_LWORD:
				case TypeClass.TYPE_LINT:
				case TypeClass.TYPE_ULINT:
				case TypeClass.TYPE_LTIME:
				case TypeClass.TYPE_LDATE:
				case TypeClass.TYPE_LDATEANDTIME:
				case TypeClass.TYPE_LTIMEOFDAY:
					switch (tcFrom)
					{
						case TypeClass.TYPE_BOOL:
						case TypeClass.TYPE_BIT:
							// Into 64-bit types, P receives the value as the lower half and ACC
							// becomes the upper half: zero for BOOL, BIT and unsigned sources, and
							// the sign instructions below for signed sources.
							CodeOperatorConstAcc(Operator.AND, TypeClass.TYPE_DWORD, 0x1);
							CodeMove(Accu, R_P_ACCU2);
							CodeLoadConstant(Accu, 0);
							break;
						case TypeClass.TYPE_BYTE:
						case TypeClass.TYPE_WORD:
						case TypeClass.TYPE_DWORD:
						case TypeClass.TYPE_SINT:
						case TypeClass.TYPE_INT:
						case TypeClass.TYPE_DINT:
						case TypeClass.TYPE_USINT:
						case TypeClass.TYPE_UINT:
						case TypeClass.TYPE_UDINT:
						case TypeClass.TYPE_TIME:
						case TypeClass.TYPE_DATE:
						case TypeClass.TYPE_DATEANDTIME:
						case TypeClass.TYPE_TIMEOFDAY:
						case TypeClass.TYPE_REFERENCE:
						case TypeClass.TYPE_ENUM:
							// With bVersionGreaterEqualV35800 set, an explicit conversion from a
							// type smaller than 4 bytes first re-truncates ACC to the source type
							// through a recursive conversion from DINT or DWORD.
							if (_codegen.bVersionGreaterEqualV35800 && !bImplicit && Adapter.GetTypeSize(tcFrom) < 4)
							{
								if (Adapter.IsSigned(tcFrom))
								{
									CodeConvert(TypeClass.TYPE_DINT, tcFrom, fpuReg, false);
								}
								else
								{
									CodeConvert(TypeClass.TYPE_DWORD, tcFrom, fpuReg, false);
								}
							}

							if (IsSigned(tcFrom))
							{
								CodeMove(Accu, R_P_ACCU2);
								Code(0x92, 0xa8);
								Code(0xff, 0xbf); // SEXT accu ,P
								Code(0xff, 0xaf); // ABSTC accu 
							}
							else
							{
								CodeMove(Accu, R_P_ACCU2);
								CodeLoadConstant(Accu, 0);
							}
							break;

						default:
							Assert(false, "Unsupported conversion!");
							break;
					}
					break;

				default:
					Assert(false, "Unsupported conversion!");
					break;
			}

			return fpuReg;
		}

		/// <summary>
		/// Adds a small unsigned constant. ACC takes the 8-bit add form and auxiliary registers the
		/// 7-bit step form, so values of 128 or more are rejected for them.
		/// </summary>
		private void CodeIncrement(Register Reg, byte by)
		{
			Assert(Reg.loc != RegisterLoc.SP, "Invalid register");
			Assert(Reg.loc != RegisterLoc.P, "Invalid register");
			Assert(Reg.loc != RegisterLoc.XT, "Invalid register");
			Reg.InvalidateConstant();

			if (Reg.loc == RegisterLoc.ACC)
			{
				Code(0x09, by);
				return;
			}

			Assert(FitsIn7BitsUnsigned(by), "Invalid constant value");

			Code((byte)(0xd8 + Reg.Number), (byte)(by & 0x7f));
		}

		/// <summary>
		/// Copies uiSize bytes, an even non-zero count, word by word from RegSrc to RegDest. XAR0
		/// counts words from 0, and the loop leaves when XAR0 equals the word count in ACC. ACC's
		/// load sits after the loop label, whose constant invalidation ensures it is emitted. ACC
		/// and XAR0 are overwritten.
		/// </summary>
		public void CodeMemcopy(Register RegSrc, Register RegDest, UInt32 uiSize, TypeClass tc)
		{
			Assert(RegSrc.loc != RegisterLoc.ACC && RegSrc.loc != RegisterLoc.SP && RegSrc.loc != RegisterLoc.P && RegSrc.loc != RegisterLoc.XT, "Invalid source register for memcopy");
			Assert(RegDest.loc != RegisterLoc.ACC && RegDest.loc != RegisterLoc.SP && RegSrc.loc != RegisterLoc.P && RegSrc.loc != RegisterLoc.XT, "Invalid source register for memcopy");
			Assert(uiSize != 0, "Invalid size for memcopy");
			Assert(tc != TypeClass.TYPE_STRING, "Invalid type STRING");
			Assert(uiSize % 2 == 0, "Invalid size for memcopy");

			AppendComment("memcopy start");

			// For WSTRING the last two bytes are not copied; a zero word is written after the
			// copied words instead. A 10-byte WSTRING copies 4 words and then writes zero at
			// RegDest plus 4.
			if (tc == TypeClass.TYPE_WSTRING)
			{
				uiSize -= 2;
			}
			uiSize = uiSize >> 1;

			R_XAR0_OFFSET.Use();
			CodeLoadConstant(R_XAR0_OFFSET, 0);
			string sLoopStart = Adapter.MakeUniqueLabel("__MemcopyStart__");
			string sLoopEnd = Adapter.MakeUniqueLabel("__MemcopyEnd__");
			DefineLabel(sLoopStart);

			CodeLoadConstant(R_ACC, uiSize);
			Code(0x0f, R_XAR0_OFFSET.loc);
			CodeJump(TranslateCondition(Operator.Equal, false), sLoopEnd);

			// When the word count plus one fits 16 bits, the copy uses base-plus-XAR0 addressing,
			// CodeLocation's form for offsets above 7. Otherwise it uses zero-offset addressing
			// and steps both pointers on each pass, leaving RegSrc and RegDest advanced past the
			// data.
			bool b16Bit = FitsIn16BitsUnsigned(uiSize + 1);

			byte by = 0;
			if (b16Bit)
			{
				by = (byte)(0x90 + RegSrc.Number);
			}
			else
			{
				by = (byte)(0xc0 + RegSrc.Number);
			}
			Code(0x92, by);
			if (b16Bit)
			{
				by = (byte)(0x90 + RegDest.Number);
			}
			else
			{
				by = (byte)(0xc0 + RegDest.Number);
			}
			Code(0x96, by);

			CodeIncrement(R_XAR0_OFFSET, 1);
			if (!b16Bit)
			{
				CodeIncrement(RegSrc, 1);
				CodeIncrement(RegDest, 1);
			}

			CodeJump(sLoopStart);
			DefineLabel(sLoopEnd);

			if (tc == TypeClass.TYPE_WSTRING)
			{
				Code(0x2b, by);
			}
			R_XAR0_OFFSET.Free();
			AppendComment("memcopy end");
		}

		/// <summary>
		/// Compares two zero-terminated WSTRINGs whose addresses are in ACC and Reg. ACC's address
		/// moves to XAR5. Each pass brings one character from each string into the two halves of
		/// ACC, leaves at a zero character, steps both pointers and repeats while the characters
		/// are equal. A final compare sets ACC to 0 or 1 using an unsigned condition, and Reg is
		/// left advanced.
		/// </summary>
		public void CodeStringCompare(Operator op, TypeClass tc, Register Reg)
		{
			Assert(Reg.loc != RegisterLoc.ACC && Reg.loc != RegisterLoc.SP && Reg.loc != RegisterLoc.P && Reg.loc != RegisterLoc.XT, "Invalid source register for memcopy");
			Assert(tc == TypeClass.TYPE_WSTRING, "Invalid string");

			AppendComment("string compare start");

			RegTemp2.Use();
			CodeMove(Accu, RegTemp2);

			string sLoopStart = Adapter.MakeUniqueLabel("__STRCMPSTART__");
			string sLoopEnd = Adapter.MakeUniqueLabel("__STRCMPEND__");

			DefineLabel(sLoopStart);
			CodeLocation(Reg, 0);
			Code(0x93, CodeLocation(RegTemp2, 0));
			Code(0x92, CodeLocation(Reg, 0));

			//0 test al and ah
			Code(0x1b, 0xa8, 0x0000);
			CodeJump(TICondition.EQ, sLoopEnd);
			Code(0x1b, 0xa9, 0x0000);
			CodeJump(TICondition.EQ, sLoopEnd);

			CodeIncrement(RegTemp2, 1);
			CodeIncrement(Reg, 1);

			Code(0x55, 0xa9);
			CodeJump(TICondition.EQ, sLoopStart);

			DefineLabel(sLoopEnd);

			RegTemp2.Free();

			Code(0x55, 0xa9);
			CodeLoadCondition(TranslateCondition(op, false));
			AppendComment("string compare end");
		}

		/// <summary>
		/// Reads bit 0 to 63 at RegAdr into ACC. The number splits into a word offset and a bit
		/// within that word, so bit 37 is word 2, bit 5. ACC is cleared first, and the bit number
		/// fills the opcode's low four bits.
		/// </summary>
		public void CodeReadBit(Register RegAdr, Int32 nBitNrParam)
		{
			Assert(nBitNrParam >= 0 && nBitNrParam <= 63, "Invalid bit number");
			Assert(!(RegAdr.loc == RegisterLoc.ACC), "Invalid register in bit access");

			UInt16 us = (UInt16)(nBitNrParam / 16);
			Int32 n = nBitNrParam % 16;

			CodeLoadConstant(Accu, 0);

			byte slt = CodeLocation(RegAdr, us);
			Code((byte)(0x40 | n), slt);

			Code(0x56, 0xbd, 0x01, 0xa9);
			R_ACC.InvalidateConstant();
		}

		/// <summary>
		/// Sets or clears one bit at RegAdr, using the same word and bit split, in a single
		/// instruction that carries the bit number in its third byte.
		/// </summary>
		public void CodeWriteBit(Register RegAdr, Int32 nBitNrParam, bool bSet)
		{
			Assert(nBitNrParam >= 0 && nBitNrParam <= 63, "Invalid bit number");
			Assert(!(RegAdr.loc == RegisterLoc.ACC), "Invalid register in bit access");

			UInt16 us = (UInt16)(nBitNrParam / 16);
			Int32 n = nBitNrParam % 16;

			byte slt = CodeLocation(RegAdr, us);
			if (bSet)
			{
				Code(0x56, 0x0d, (byte)n, slt);
			}
			else
			{
				Code(0x56, 0x09, (byte)n, slt);
			}
		}

		/// <summary>
		/// Works on the word whose address is in ACC. The address moves to XAR6, ACC is cleared,
		/// one instruction acts on the addressed word, and the last instruction, the same as in
		/// CodeReadBit, carries its outcome into ACC.
		/// </summary>
		public void CodeTestAndSet()
		{
			RegData.Use();

			CodeMove(R_ACC, R_XAR6_DATA);
			CodeLoadConstant(R_ACC, 0);
			Code(0x2b, 0x0d, 0x00, RegData.loc);
			Code(0x56, 0xbd, 0x01, R_ACC.loc);

			RegData.Free();
		}

		/// <summary>
		/// Compares ACC with Reg, leaving flags for a following conditional jump or
		/// CodeLoadCondition.
		/// </summary>
		public void CodeCompareAcc(Register Reg)
		{
			Assert(Reg.loc != RegisterLoc.ACC, "Invalid register");
			Assert(Reg.loc != RegisterLoc.SP, "Invalid register");

			Code(0x0f, (byte)Reg.loc);
		}

		/// <summary>
		/// Reg0 goes into bits 3 to 5 and Reg1 into bits 0 to 2 of the compare.
		/// </summary>
		public void CodeCompareFPU(FPURegister Reg0, FPURegister Reg1)
		{
			Byte Resources = (byte)((Reg0.Num << 3) + Reg1.Num);

			Instruction32 instr = Code(0xe6, 0x94, 0x00, Resources); // CMPF32
			instr.bFPUInstruction = true;
			instr.DelaySlots = 0;

			Instruction16 instr2 = Code(0xad, 0x14); // NEGTF
			instr2.bFPUInstruction = true;
			instr2.DelaySlots = 0;
		}

		/// <summary>
		/// Jumps to stLabel when ACC, compared with the case value in XAR6, satisfies op. For
		/// 64-bit integers, ACC is compared with XAR6 as the upper half; P is then moved into ACC
		/// and compared with XAR7 as the lower half.
		/// </summary>
		public void CodeCaseLabel(Operator op, TypeClass tc, string stLabel)
		{
			Assert(!IsReal(tc), "Invalid type for case label");
			bool bSigned = IsSigned(tc);

			if (!IsLInteger(tc))
			{
				CodeCompareAcc(RegData);
				CodeJump(TranslateCondition(op, bSigned), stLabel);
			}
			else
			{
				switch (op)
				{
					case Operator.Equal:
					case Operator.NotEqual:
					case Operator.ARGEQ:
					case Operator.ARGNE:
						{
							// Equal jumps to the end as soon as either half differs and reaches
							// stLabel only when both match. NotEqual jumps to stLabel at the first
							// differing half.
							string sEnd = Adapter.MakeUniqueLabel("__LCompareEnd__");
							Operator opLow = Operator.NotEqual;
							bool bEqual = (op == Operator.Equal || op == Operator.ARGEQ);
							string sTarget = bEqual ? sEnd : stLabel;

							CodeCompareAcc(RegData);
							CodeJump(TranslateCondition(opLow, bSigned), sTarget);
							CodeMove(AccuP, Accu);
							CodeCompareAcc(RegTemp);
							CodeJump(TranslateCondition(opLow, bSigned), sTarget);
							if (bEqual)
							{
								CodeJump(stLabel);
							}
							DefineLabel(sEnd);
						}
						break;

					case Operator.Less:
					case Operator.LessOrEqual:
					case Operator.Greater:
					case Operator.GreaterOrEqual:
					case Operator.ARGLT:
					case Operator.ARGLE:
					case Operator.ARGGT:
					case Operator.ARGGE:
						{
							string sEnd = Adapter.MakeUniqueLabel("__LCompareEnd__");
							string sLow = Adapter.MakeUniqueLabel("__LCompareLow__");

							// Equal upper halves fall through to a comparison of the lower halves,
							// which is always unsigned. Otherwise the upper halves decide using
							// the type's signedness; for a signed LINT less-than, upper halves of
							// -1 and 0 decide at once.
							CodeCompareAcc(RegData);
							CodeJump(TranslateCondition(Operator.Equal, bSigned), sLow);
							CodeJump(TranslateCondition(op, bSigned), stLabel);
							CodeJump(sEnd);

							DefineLabel(sLow);
							CodeMove(AccuP, Accu);
							CodeCompareAcc(RegTemp);
							CodeJump(TranslateCondition(op, false), stLabel);
							DefineLabel(sEnd);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Turns the current condition into 0 or 1 in ACC. XAR5 is loaded with 1, a short branch
		/// with distance 2 on the condition jumps over the load of 0, and XAR5 is then moved to
		/// ACC. The distance relies on the zero load being one word, which holds because 0 fits 8
		/// bits and differs from the cached 1. XAR5's cached constant is dropped because its value
		/// is only known at run time.
		/// </summary>
		public void CodeLoadCondition(TICondition cond)
		{
			RegTemp2.Use();
			CodeLoadConstant(RegTemp2, 1);
			AppendInstruction(MakeShortBranch(cond, 2));
			CodeLoadConstant(RegTemp2, 0);
			RegTemp2.InvalidateConstant();
			CodeMove(RegTemp2, R_ACC);
			RegTemp2.Free();
		}

		/// <summary>
		/// Emits one of two one-word instructions; every call in this class passes true.
		/// </summary>
		private void SetSignExtensionMode(bool bSet)
		{
			if (bSet)
			{
				Code(0x3b, 0x01);
			}
			else
			{
				Code(0x29, 0x01);
			}
		}
		#endregion

		#region condition encode / decode
		/// <summary>
		/// Builds the addressing byte for base plus offset. SP gives 0x40 with a 6-bit offset, and
		/// DP returns the offset from PrepareDPRegister unchanged. Other bases with offsets 0 to 7
		/// put the offset in bits 3 to 5 beside the register number, so a register numbered 4 at
		/// offset 5 gives 0xEC. Larger offsets load XAR0 first and use 0x90 plus the number, so
		/// this call may emit code, and XAR0 cannot be the base for such offsets.
		/// </summary>
		public byte CodeLocation(Register RegBase, UInt16 usWordOffset)
		{
			Assert(RegBase.loc != RegisterLoc.ACC, "Invalid base register");
			Assert(RegBase.loc != RegisterLoc.P, "Invalid base register");

			if (RegBase == R_SP)
			{
				Assert(FitsIn6BitsUnsigned(usWordOffset), "Invalid stack offset");
				return (byte)(0x40 | usWordOffset);
			}
			else if (RegBase == R_DP)
			{
				Assert(_bDPRegisterAddressing && (usWordOffset <= 63), "Invalid DP-Register usage");
				return (byte)usWordOffset;
			}

			UInt32 ui = 0;
			if (usWordOffset <= 7)
			{
				ui = 0xc0;
				BitHelper.SetBits(ref ui, 3, 3, usWordOffset);
				ui += RegBase.Number;
			}
			else
			{
				CodeLoadConstant(R_XAR0_OFFSET, (uint)usWordOffset);
				ui = (UInt32)(0x90 + RegBase.Number);
			}

			return (byte)ui;
		}

		/// <summary>
		/// Maps comparison operators to branch conditions, choosing signed or unsigned variants for
		/// ordering. Any other operator reports an error and yields VOID.
		/// </summary>
		public TICondition TranslateCondition(Operator op, bool bSigned)
		{
			TICondition ticondition = TICondition.VOID;
			switch (op)
			{
				case Operator.Equal:
				case Operator.ARGEQ:
					ticondition = TICondition.EQ;
					break;
				case Operator.NotEqual:
				case Operator.ARGNE:
					ticondition = TICondition.NEQ;
					break;
				case Operator.Less:
				case Operator.ARGLT:
					if (bSigned)
					{
						ticondition = TICondition.LT_SIGNED;
					}
					else
					{
						ticondition = TICondition.LT_UNSIGNED;
					}
					break;
				case Operator.LessOrEqual:
				case Operator.ARGLE:
					if (bSigned)
					{
						ticondition = TICondition.LEQ_SIGNED;
					}
					else
					{
						ticondition = TICondition.LEQ_UNSIGNED;
					}
					break;
				case Operator.Greater:
				case Operator.ARGGT:
					if (bSigned)
					{
						ticondition = TICondition.GT_SIGNED;
					}
					else
					{
						ticondition = TICondition.GT_UNSIGNED;
					}
					break;
				case Operator.GreaterOrEqual:
				case Operator.ARGGE:
					if (bSigned)
					{
						ticondition = TICondition.GEQ_SIGNED;
					}
					else
					{
						ticondition = TICondition.GEQ_UNSIGNED;
					}
					break;
				default:
					Assert(false, "Illegal Operator");
					break;
			}
			return ticondition;
		}
		#endregion

		#region properties
		/// <summary>
		/// Reading this property marks the instance pointer as used, which makes the epilog save
		/// and restore XAR3.
		/// </summary>
		public Register InstancePointer
		{
			get
			{
				_bInstancePointerUsed = true;
				return R_XAR3_INST;
			}
		}

		/// <summary>
		/// Role names for the registers. The temporaries are what CodeLoadCondition, CodeCall,
		/// CodeStringCompare and the operators borrow with Use and Free.
		/// </summary>
		public Register Accu { get { return R_ACC; } }
		public Register AccuP { get { return R_P_ACCU2; } }
		public Register RegData { get { return R_XAR6_DATA; } }
		public Register RegTemp { get { return R_XAR7_TEMP; } }
		public Register RegTemp2 { get { return R_XAR5_TEMP; } }
		public Register RegXT { get { return R_XT; } }
		public Register RegDP { get { return R_DP; } }
		#endregion

		#region compiled code overlay functions
		/// <summary>
		/// Reports an internal error through the adapter, or embeds it as a message entry in the
		/// code when the adapter does not take it. It returns normally, so code generation
		/// continues after a failed check.
		/// </summary>
		public void Assert(bool bAssert, string stError)
		{
			if (!bAssert && !Adapter.AddError("Internal Error (C28x): " + stError))
			{
				_code.AppendEntry(new MessageEntry("Internal Error (C28x): " + stError, false));
			}
		}

		/// <summary>
		/// Same fallback for user-facing errors such as StackSizeExceeded.
		/// </summary>
		public void AddErrorMessage(string stError)
		{
			if (!Adapter.AddError(stError))
			{
				_code.AppendEntry(new MessageEntry(stError, false));
			}
		}

		public void DefineBreakpoint(IExprement expr)
		{
			_code.DefineBreakpoint(expr);
		}

		/// <summary>
		/// Comments become entries only when a code listing is kept.
		/// </summary>
		public void AppendComment(string stComment)
		{
			if (_bKeepCodeList)
			{
				_code.AppendEntry(new MessageEntry(stComment, true));
			}
		}
		#endregion

		/// <summary>
		/// Appends one NOP word per two bytes; an odd byte count drops the last byte.
		/// </summary>
		internal void CodeNops(int nSizeBytes)
		{
			for (int ii = 0; ii < nSizeBytes / 2; ii++)
			{
				AppendInstruction(s_usNOP);
			}
		}

		#region add instructions / codes
		private void AppendInstruction(Instruction32 instr)
		{
			_code.AppendEntry(instr);
		}

		private Instruction32 AppendInstruction(UInt32 uiInstruction)
		{
			Instruction32 instr = new Instruction32(uiInstruction);
			_code.AppendEntry(instr);
			return instr;
		}

		private Instruction16 AppendInstruction(UInt16 usInstruction)
		{
			Instruction16 instr = new Instruction16(usInstruction);
			_code.AppendEntry(instr);
			return instr;
		}

		/// <summary>
		/// The Code overloads pack their bytes with the first byte highest and append the result as
		/// a 16- or 32-bit instruction; Code(0x28, 0xa9, 0x1234) gives 0x28A91234. The instruction
		/// is returned so callers can set FPU flags or a relocation.
		/// </summary>
		private Instruction16 Code(byte by1, RegisterLoc regLoc32)
		{
			UInt16 us = (UInt16)((by1 << 8) | ((byte)regLoc32));
			return AppendInstruction(us);
		}

		private Instruction32 Code(byte by1, byte by2, UInt16 us)
		{
			UInt32 ui = ((UInt32)by1 << 24) | ((UInt32)by2 << 16) | us;
			return AppendInstruction(ui);
		}

		private Instruction32 Code(byte by1, byte by2, byte by3, byte by4)
		{
			UInt32 ui = ((UInt32)by1 << 24) | ((UInt32)by2 << 16) | ((UInt32)by3 << 8) | by4;
			return AppendInstruction(ui);
		}

		private Instruction32 Code(byte by1, byte by2, byte by3, RegisterLoc loc32)
		{
			UInt32 ui = ((UInt32)by1 << 24) | ((UInt32)by2 << 16) | ((UInt32)by3 << 8) | (byte)loc32;
			return AppendInstruction(ui);
		}

		private Instruction16 Code(byte by1, byte by2)
		{
			UInt16 us = (UInt16)((by1 << 8) | by2);
			return AppendInstruction(us);
		}


		private Instruction16 Code16(UInt16 us)
		{
			return AppendInstruction(us);
		}

		/// <summary>
		/// The unsigned fit tests only check that no bit outside the field is set.
		/// </summary>
		private bool FitsIn22BitsUnsigned(UInt32 ui)
		{
			return (ui & 0xffc00000) == 0;
		}

		private bool FitsIn7BitsUnsigned(UInt32 ui)
		{
			return (ui & 0xffffff80) == 0;
		}

		public bool FitsIn6BitsUnsigned(UInt32 ui)
		{
			return (ui & 0xffffffc0) == 0;
		}

		private bool FitsIn8BitsUnsigned(UInt32 ui)
		{
			return (ui & 0xffffff00) == 0;
		}

		/// <summary>
		/// Accepts values whose upper 17 bits are all clear or all set, so 0xFFFF8000 (-32768) fits
		/// and 0x00008000 does not.
		/// </summary>
		public bool FitsIn16BitsSigned(UInt32 ui)
		{
			UInt32 ui2 = ui & 0xffff8000;
			if ((ui2 == 0xffff8000) || (ui2 == 0))
			{
				return true;
			}
			return false;
		}

		public bool FitsIn16BitsUnsigned(UInt32 ui)
		{
			return (ui & 0xffff0000) == 0;
		}

		public bool FitsIn15BitsUnsigned(UInt32 ui)
		{
			return (ui & 0xffff8000) == 0;
		}
		#endregion

		#region properties and helpers
		/// <summary>
		/// Type size in bytes. BOOL is always 2, BIT is 2 only when bVersionGreaterEqualV35210 is
		/// set, and every other type's size comes from the adapter. Sizes below 2 report an
		/// internal error but are still returned.
		/// </summary>
		public Int32 GetTypeSize(TypeClass tc)
		{
			int nSize;

			if (tc == TypeClass.TYPE_BOOL)
			{
				return 2;
			}
			else if (tc == TypeClass.TYPE_BIT && _codegen.bVersionGreaterEqualV35210)
			{
				return 2;
			}
			else
			{
				nSize = Adapter.GetTypeSize(tc);
			}
			Assert(nSize > 1, "Invalid type size");
			return nSize;
		}

		public bool IsSigned(TypeClass tc) { return Adapter.IsSigned(tc); }

		/// <summary>
		/// 64-bit types occupy two registers, ACC and P.
		/// </summary>
		public bool Use2Reg(TypeClass tc)
		{
			return IsLType(tc);
		}

		public bool UseFPU(TypeClass tc)
		{
			return FPU && (tc == TypeClass.TYPE_REAL);
		}

		public bool IsLType(TypeClass tc) { return Adapter.IsLType(tc); }
		public bool IsReal(TypeClass tc) { return Adapter.IsReal(tc); }
		public bool IsScalar(TypeClass tc) { return Adapter.IsScalar(tc); }
		public bool IsString(TypeClass tc) { return Adapter.IsString(tc); }

		/// <summary>
		/// True for 64-bit types that are not real.
		/// </summary>
		public bool IsLInteger(TypeClass tc) { return Adapter.IsLType(tc) && !Adapter.IsReal(tc); }

		/// <summary>
		/// SP and DP keep their cached constants because they are not listed.
		/// </summary>
		private void InvalidateConstants()
		{
			foreach (Register reg in _regList)
			{
				reg.InvalidateConstant();
			}
		}

		/// <summary>
		/// Puts the condition into bits 16 to 19 and the distance into the low 16 bits.
		/// </summary>
		static public uint MakeLongBranch(TICondition condition, short sDistance)
		{
			uint instr = 0x56C00000;
			BitHelper.SetBits(ref instr, 16, 4, (uint)condition);
			BitHelper.SetBits(ref instr, 0, 16, (uint)sDistance);
			return instr;
		}

		/// <summary>
		/// EQ, condition value 0, TC and NTC use the 0xE000 base with codes 12 to 15 in bits 8 to
		/// 11. All other conditions use 0x6000 with their own value there. The distance fills the
		/// low 8 bits, so EQ with distance 2 gives 0xEC02.
		/// </summary>
		static public UInt16 MakeShortBranch(TICondition condition, sbyte byDistance)
		{
			uint instr = 0;
			if (condition == TICondition.EQ ||
				 condition == 0 ||
				 condition == TICondition.TC ||
				 condition == TICondition.NTC)
			{
				instr = 0xE000;
				byte byCondition = 0;
				if (condition == TICondition.EQ)
				{
					byCondition = 12;
				}
				else if (condition == 0)
				{
					byCondition = 13;
				}
				else if (condition == TICondition.TC)
				{
					byCondition = 14;
				}
				else if (condition == TICondition.NTC)
				{
					byCondition = 15;
				}
				BitHelper.SetBits(ref instr, 8, 4, byCondition);
			}
			else
			{
				instr = 0x6000;
				BitHelper.SetBits(ref instr, 8, 4, (uint)condition);
			}
			BitHelper.SetBits(ref instr, 0, 8, (uint)byDistance);
			return (ushort)instr;
		}

		private bool FPU { get { return _codegen.FPU; } }

		/// <summary>
		/// Allocation and release go through the FPU register manager. Without an FPU they report
		/// an internal error, and allocation returns null.
		/// </summary>
		public FPURegister AllocateFPURegister()
		{
			if (FPU)
			{
				return _fpuRegMan.AllocateRegister();
			}
			else
			{
				Assert(false, "No floating point unit");
				return null;
			}
		}

		public void FreeFPURegister(FPURegister Reg)
		{
			if (FPU)
			{
				_fpuRegMan.FreeRegister(Reg);
			}
			else
			{
				Assert(false, "No floating point unit");
			}

		}
		#endregion
	}
}
