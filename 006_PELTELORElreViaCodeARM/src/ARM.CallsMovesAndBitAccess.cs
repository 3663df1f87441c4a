/*
 * Emits ARM machine code for calls, register moves, increments and single-bit access, and turns an
 * emitted code buffer back into text. CodeCall builds the call sequence. For external calls it
 * saves R_PRM0 and the live caller-saved GP and FP registers, pushes them, branches, then pops
 * them in reverse and restores R_PRM0. It relies on CodeMove for every register copy and on
 * RecordCodegenStack to keep the tracked stack depth balanced. The bit-access methods write to
 * registers directly. To memory they write through a retry loop built from CodeLoadExclusive and
 * CodeStoreExclusive, which HasDirectAccess and CodeMemoryBitAccess both gate on
 * _bLoadStoreRegisterExclusive.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Utilities;
// using _3S.ElreVia.TargetSettings; (not in the host stand-in; nothing of it is used)
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;

using System;
using System.IO;
using System.Text;
using System.Diagnostics;


namespace PELTELOR.ElreVia.CodeARM
{
	public partial class ARM : 
		IRiscBackEnd13,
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
		IRiscBackEndDirectCall,
		IRiscBackEndDisassembler,
		IRiscBackEndExceptionInfo,
		ICPPCompatibleBackEnd,
		IRiscBackEndMisalignedAccess,
        ITryCatchBackEnd,
        IAtomicLoadStore64BackEnd
	{	
        /// <summary>
        /// Generate code for calling external or internal POUs.
        /// </summary>
        /// <param name="RegAddressParam">The register with the target address</param>
        /// <param name="bExternal">true to call external POUs; false to call internal POUs</param>
        public void CodeCall(IRegister RegAddressParam, bool bExternal, bool bGenerateExceptionInfo) 
		{
			// Register-list mask for the stmdb/ldmia pair emitted around the call; it stays 0 when
			// no GP register needs saving, and then neither instruction is emitted.
			ushort spreg = 0;
			
			// 0xffffffff is the "no FP register found" sentinel; the push, the pop and the count
			// below all test for it.
			uint dblfirst = 0xffffffff;
			uint dbllast = 0xffffffff;
			uint numfrpus = 0;
			
			uint numarmregs = 0;
			
			// The register actually branched through; it is switched to the backup register when
			// the target address sits in R_PRM0, because R_PRM0 is overwritten with SP below.
			IRegister paddressparam = RegAddressParam;

			IRegister reg_prm0_backup = null;
			IRegister reg_prm0_partner_backup = null;
										
			if (bExternal) 
			{
				if (bVersionGreaterEqualV35100 && R_PRM0.Usage > 0)
				{
					reg_prm0_backup = AllocateRegister(TypeClass.DWORD); //Backup R_PRM0.

					// The partner is detached before the move, so CodeMove copies only R_PRM0 and
					// does not recurse into a partner. It is reattached after the call.
					if (! (R_PRM0.PartnerReg == null) && bVersionGreaterEqualV35540)
					{
						reg_prm0_partner_backup = R_PRM0.PartnerReg;
						R_PRM0.PartnerReg = null;
					}
					
					CodeMove (R_PRM0, reg_prm0_backup);
					R_PRM0.Free ();

					if (RegAddressParam == R_PRM0)
					{						
						paddressparam = reg_prm0_backup;
					}
				}
				
				if (bVersionGreaterEqualV35600)
				{					
					// R_PRM0 is marked in use only for the duration of the SP copy, and freed
					// again straight after.
					R_PRM0.Use ();
				}

				CodeMove (R_SP, R_PRM0); //save old sp in prm0
				
				if (bVersionGreaterEqualV35600)
				{					
					R_PRM0.Free ();
				}

				foreach (IRegister reggpr in RegMan.GetRegisterList (RegisterType.GP))
				{
					// Only registers that are live and not callee-saved are collected; the callee
					// preserves the callee-saved ones itself.
					if (reggpr.Usage > 0 && ! IsCalleeSavedRegister (reggpr))
					{
						SetRegister (ref spreg, reggpr);
						
						numarmregs++;						
					}
				}

				if (bFPU (TypeClass.REAL) || bFPU (TypeClass.LREAL))
				{
					foreach (IRegister regfpu in RegMan.GetRegisterList (RegisterType.FP))
					{
						if (regfpu.Usage > 0 && ! IsCalleeSavedRegister (regfpu))
						{
							// dblfirst keeps the first matching FP register number and dbllast the
							// last one seen, so the pair describes one range that is pushed as a
							// block.
							if (dblfirst == 0xffffffff)
							{								
								dblfirst = regfpu.Num;
							}
							
							dbllast = regfpu.Num;						
						}						
					}

					//fix avoids issue with missing lower FPURs, see cdsAR00017801.
					if (bVersionGreaterEqualV35120)
					{
						if (dblfirst != 0xffffffff)
						{
							// The count is the span of the range, including both ends. For
							// example, first 8 and last 11 gives 4 registers.
							numfrpus = (dbllast - dblfirst) + 1; //dblast is somehow wrong due to ElreVia optimization, see above.
						}
					}
					else
					{
						numfrpus = (dbllast - dblfirst) + 1; //dbllast is somehow wrong due to ElreVia optimization, see above.
					}

					//check for backup of D15 with S14
					if (bVersionGreaterEqualV34000)
					{
						// If the list produced a first number above the last, the range cannot be
						// used, so all 32 FP registers (0..31) are saved instead.
						if (dblfirst > dbllast)
						{
							dblfirst = 0;
							dbllast = 31;
							numfrpus = 32;
						}
					}
				}				

				//padding
				if (m_nStackAlignment > 4 && ((numarmregs + numfrpus) % 2) != 0)
				{
					// With alignment above 4, an odd word count gets one extra register in the
					// mask. For example, 3 GP and 0 FP makes 3, which is odd, so a fourth register
					// is added and 16 bytes are pushed. numarmregs is incremented so the stack
					// bookkeeping and the pop match.
					if (bVersionGreaterEqualV35100)
					{
						spreg = (ushort)(spreg | (1 << (int)R_GP.Num));
					}
					else
					{
						spreg = (ushort)(spreg | (1 << (int)R_PRM0.Num));
					}

					numarmregs++;
				}

				if (spreg != 0)
				{
					// The register mask goes into the low half of the instruction word.
					uint instruction = BitHelper.MakeLong (spreg, 0xE92D); //stmdb sp! ...
					
					AppendInstruction(instruction);						

					// Each GP register in the list occupies 4 bytes of stack; the same amount is
					// subtracted after the pop.
					RecordCodegenStack(((int)numarmregs) * 4);
				}
				
				if (dblfirst != 0xffffffff)
				{
					// FP registers are pushed after the GP list, so after the call they are popped
					// first.
					AppendInstruction (GetPushPopFPURegs (true, R_SP, dblfirst, numfrpus));					
				}

				if (bGenerateExceptionInfo)
				{
					// With exception info, a two-word frame is pushed: the old R_FP, then
					// STACKMARKER32. The scratch register is then set to 0. The later pops undo
					// these in reverse order.
					if (bVersionGreaterEqualV351400)
					{
						CodePush(R_FP);							
						CodeLoadConstant(CGConstants.STACKMARKER32, TypeClass.DWORD, R_GP);
						CodePush(R_GP);
						CodeLoadConstant(0, TypeClass.DWORD, R_GP);
					}
					else
					{
						CodePush(R_FP);
						CodeLoadConstant(CGConstants.STACKMARKER32, TypeClass.DWORD, R_FP);	
						CodePush(R_FP);
						CodeLoadConstant(0, TypeClass.DWORD, R_FP);	
					}
				}
			}					

			if (bVersionGreaterEqualV351300)
			{
				// Four NOPs are emitted before the return-address setup.
				CodeNops(4);
			}

			uint instrbmx = 0;

			//mov lr, pc
			if (_bCEStack && bVersionGreaterEqualV35700)
			{
				// mov <link>, pc: on ARM, reading PC yields the current instruction address plus
				// 8, so the link register receives the address just past the branch that follows.
				instrbmx = (uint)(0xe1a00000 | R_LRSave.Num << 12 | R_PC.Num);
			}
			else
			{
				instrbmx = (uint)(0xe1a00000 | R_LR.Num << 12 | R_PC.Num);
			}

			if (bExternal && bGenerateExceptionInfo && _bCEStack && bVersionGreaterEqualV35700)
			{
				AppendInstruction(instrbmx, 16);
				// R_LRSave = captured PC + 8 (add immediate). The value is then pushed to the
				// stack and popped again right after the call returns.
				AppendInstruction((uint)(MakeEmptyInstruction(SA_COP_AL) | R_LRSave.Num << 12 | R_LRSave.Num << 16 | 8 | 0x02800000));
				PushGPRRegisters(new IRegister[]{R_LRSave});
			}
			else
			{
				AppendInstruction(instrbmx, 8);
			}			

			// The branch itself is done by moving the target address into PC.
			CodeMove (paddressparam, R_PC);

			m_globaldatainfo.Invalidate(); //might have been changed by the called function; it doesn't matter if it wasn't

			if (_bCEStack && ! bVersionGreaterEqualV35700)
			{
				// Without the CE path for newer versions, the return link is copied from R_LR into
				// R_LRSave after the call.
				CodeMove (R_LRSave, R_LR);				
			}

			if (bExternal && bGenerateExceptionInfo && _bCEStack && bVersionGreaterEqualV35700)
			{
				PopGPRRegisters(new IRegister[]{R_LRSave});							
			}			

			if (bExternal) 
			{
				if (bGenerateExceptionInfo)
				{
					if (bVersionGreaterEqualV351400)
					{
						if (bVersionGreaterEqualV351600)
						{
							CodeStore(TypeClass.DWORD, R_SP, null, 0, R_FP, -1);							
						}
													
						CodePop(R_GP);						
					}
					else
					{
						CodePop(R_FP);
					}

					CodePop(R_FP);
				}
				
				// FP registers come off before the GP list, the reverse of the push order.
				if (dblfirst != 0xffffffff && bVersionGreaterEqualV34000)
				{					
					AppendInstruction (GetPushPopFPURegs(false, R_SP, dblfirst, numfrpus));
				}

				if (spreg != 0)
				{
					uint instruction = BitHelper.MakeLong(spreg, 0xe8bd); //ldmia sp! ...

					AppendInstruction(instruction);						
				
					// The negative amount undoes the stack depth recorded at the push.
					RecordCodegenStack(-((int)numarmregs) * 4);
				}
				
				// R_PRM0 is taken back into use and gets its saved value. When the target address
				// itself was in R_PRM0, nothing is copied back. The partner link is restored, and
				// the temporary is released.
				if (reg_prm0_backup != null)
				{					
					R_PRM0.Use ();

					if (RegAddressParam != R_PRM0) 
					{
						CodeMove (reg_prm0_backup, R_PRM0);
					}

					if (reg_prm0_partner_backup != null)
					{
						R_PRM0.PartnerReg = reg_prm0_partner_backup;
					}
					
					FreeRegister(reg_prm0_backup);					
				}				
			}
		}

        /// <summary>
        /// Reads the buffer as 32-bit words from position 0 and writes one disassembled line per
        /// word, with uiPos counting bytes. Before each word, if a breakpoint is registered at that
        /// byte position and cpou is given, the user expression found at the breakpoint's source
        /// position is printed first. The loop ends when BinaryReader runs out of data, including a
        /// trailing piece shorter than 4 bytes.
        /// </summary>
        public void DisassembleCodeBuffer(Stream stream, IBreakpointList bpTable, ICompiledPOU cpou, TextWriter tw)
        {
			stream.Position = 0L;
			BinaryReader br = new BinaryReader (stream);
			try
			{
				InstructionEntry ie = null;
				uint uiPos = 0;
				IBreakpoint bp;
				StringBuilder sb;
				while (true)
				{
					uint code = br.ReadUInt32();
					bp = bpTable.GetByCodePosition((int)uiPos);
					if (cpou != null && bp != null) 
					{
						ISourcePosition posAfterExpectedToStop = cpou.GetSourcePositionOfBreakpoint(bp);
						IExprement expr = LMServiceProvider.PreCompileSmartCodingService.FindExpressionAtSourcePosition(
							posAfterExpectedToStop, WhatToFind.BenutzerVariable, out _);
						if (expr != null)
						{
							tw.WriteLine(expr.ToString());
						}
					}
					ie = new InstructionEntry(code, uiPos);
					sb = new StringBuilder ();
					ie.Breakpoint = bp;					
					if (ie.Disassemble (uiPos, sb, this)) 
					{						
						// This avoids a blank line when the disassembly text already ends in a
						// line break.
						if (sb.ToString ().EndsWith ("\r\n"))
							tw.Write ("{0}", sb);
						else
							tw.WriteLine ("{0}", sb);
					} 
					else 
					{
						// A word that does not decode is still printed, followed by a marker line.
						tw.WriteLine ("{0}", sb);						
						tw.WriteLine ("{0}", "INVALID INSTRUCTION!");
					}
					uiPos += 4;
				}
			}
			catch (EndOfStreamException) 
			{
				// end of code buffer reached
			}
        }

		/// <summary>
		/// Nothing is emitted when source and destination are the same register object. FP-to-FP
		/// and GP-to-GP moves are the only combinations accepted; mixed register types hit the
		/// assert.
		/// </summary>
		public void CodeMove (byte byCondition, IRegister RegSource, IRegister RegDest)
		{
			if (RegDest == RegSource)
				return;
			if (RegSource.Type == RegisterType.FP && RegDest.Type == RegisterType.FP) 
			{
				uint instr = MakeEmptyInstruction (byCondition);
				BitHelper.SetBits (ref instr, 24, 4, 0xE);
				SetPQRS (ref instr, 15);
				BitHelper.SetBit (ref instr, 7, false);
				BitHelper.SetBits (ref instr, 16, 4, 0);
				// A partner on the FP source marks a double-precision (LREAL) value, so the
				// destination must be paired as well, and a single double-precision move is
				// emitted.
				if (RegSource.PartnerReg != null)
				{
					Assert(RegDest.PartnerReg != null, "Incompatible register type");
					SetPrecision (ref instr, TypeClass.LREAL);
					SetFPUReg (ref instr, RegDest, TypeClass.LREAL, FPURegister.Fd);
					SetFPUReg (ref instr, RegSource, TypeClass.LREAL, FPURegister.Fm);
				}
				else
				{
					SetPrecision (ref instr, TypeClass.REAL);
					SetFPUReg (ref instr, RegDest, TypeClass.REAL, FPURegister.Fd);
					SetFPUReg (ref instr, RegSource, TypeClass.REAL, FPURegister.Fm);
				}
				AppendInstruction (instr);
			}
			else if (RegSource.Type == RegisterType.GP && RegDest.Type == RegisterType.GP)
			{
				// mov Rd, Rm with the source in bits 0-3 and the destination in bits 12-15, under
				// the given condition.
				uint instr = MakeEmptyInstruction (byCondition);
				instr = InsertBits (instr, 0xD, 21, 4); //mov
				instr = InsertBits (instr, RegSource.Num, 0, 4);
				instr = InsertBits (instr, RegDest.Num, 12, 4);
				AppendInstruction (instr);
				// A GP value spread over two registers is copied by repeating the move on the
				// partners, under the same condition.
				if (RegSource.PartnerReg != null)
				{
					Assert(RegDest.PartnerReg != null, "Incompatible register type");
					CodeMove (byCondition, RegSource.PartnerReg, RegDest.PartnerReg);
				}
			}
			else
			{
				Assert(false, "Incompatible register type");
			}
		}

		public void CodeMove (IRegister RegSource, IRegister RegDest)
		{
			CodeMove (SA_COP_AL, RegSource, RegDest);
		}

		/// <summary>
		/// The parity of RegFPU.Num selects between two instruction templates, and Num/2 goes into
		/// bits 16-19. For example, FP register 5 uses the odd template with 2 in that field. A
		/// paired value is moved by recursing on both partners.
		/// </summary>
		private void CodeMoveFPR_to_GPR (IRegister RegFPU, IRegister RegGPR)
		{
			Assert (RegFPU.Type == RegisterType.FP && RegGPR.Type == RegisterType.GP, "Incompatible register type");
			if (RegFPU.Num % 2 == 0)
			{
				uint instr = 0xEE100B10;
				BitHelper.SetBits (ref instr, 16, 4, RegFPU.Num/2);
				BitHelper.SetBits (ref instr, 12, 4, RegGPR.Num);
				AppendInstruction (instr);
			}
			else
			{
				uint instr = 0xEE300B10;
				BitHelper.SetBits (ref instr, 16, 4, RegFPU.Num/2);
				BitHelper.SetBits (ref instr, 12, 4, RegGPR.Num);
				AppendInstruction (instr);
			}
			if (RegFPU.PartnerReg != null)
			{
				Assert(RegGPR.PartnerReg != null, "Invalid register usage");
				CodeMoveFPR_to_GPR (RegFPU.PartnerReg, RegGPR.PartnerReg);
			}
		}

		/// <summary>
		/// This is the mirror of CodeMoveFPR_to_GPR: the same parity split and Num/2 field, the
		/// same partner recursion, and the GPR as the source.
		/// </summary>
		private void CodeMoveGPR_to_FPR (IRegister RegGPR, IRegister RegFPU)
		{
			Assert (RegFPU.Type == RegisterType.FP && RegGPR.Type == RegisterType.GP, "Incompatible register type");
			if (RegFPU.Num % 2 == 0)
			{
				uint instr = 0xEE000B10;
				BitHelper.SetBits (ref instr, 16, 4, RegFPU.Num/2);
				BitHelper.SetBits (ref instr, 12, 4, RegGPR.Num);
				AppendInstruction (instr);
			}
			else
			{
				uint instr = 0xEE200B10;
				BitHelper.SetBits (ref instr, 16, 4, RegFPU.Num/2);
				BitHelper.SetBits (ref instr, 12, 4, RegGPR.Num);
				AppendInstruction (instr);
			}
			if (RegFPU.PartnerReg != null)
			{
				Assert(RegGPR.PartnerReg != null, "Invalid register usage");
				CodeMoveGPR_to_FPR (RegGPR.PartnerReg, RegFPU.PartnerReg);
			}
		}
		
		/// <summary>
		/// Adds an immediate to Reg in place, with Rn and Rd both set to Reg. A byte count of
		/// 0..255 fits the 8-bit immediate with zero rotation, so bits 8-11 stay 0.
		/// </summary>
		public void CodeIncrement (IRegister Reg, byte byCount)
		{
			Assert(Reg.Type == RegisterType.GP, "Invalid register type");
			uint instr = MakeEmptyInstruction (SA_COP_AL);
			instr = InsertBits (instr, 0x28, 20, 8); //add immediate
			instr = InsertBits (instr, Reg.Num, 16, 4);
			instr = InsertBits (instr, Reg.Num, 12, 4);
			instr = InsertBits (instr, byCount, 0, 12);
			AppendInstruction (instr);
		}

		public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc) => 
			FrontEnd.CodeStringCopy(RegSrc, RegDest, uiSize, tc);

		public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count) => 
			FrontEnd.CodeMemcopy(RegSrc, RegDest, count);

		/// <summary>
		/// The answer depends only on whether exclusive load/store is available; tc and access are
		/// not consulted.
		/// </summary>
		public bool HasDirectAccess(TypeClass tc, Access access) 
		{
			if (_bLoadStoreRegisterExclusive)
				return true;
			return false;
		}

		public void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
		{
			// Bits 32..63 of a 64-bit register pair live in the partner register. The partner of
			// the source is used for a read and the partner of the destination for a write, with
			// the bit number rebased. For example, bit 40 becomes bit 8 of the partner.
			Assert(nBitNr < 64 && nBitNr >= 0, "Bit number > 64");
			Assert(RegSrc.Type == RegisterType.GP && RegDest.Type == RegisterType.GP, "Invalid register type");
			if (nBitNr > 31)
			{
				if (access == Access.Read)
				{
					Assert(RegSrc.PartnerReg != null, "Register not allocated");
					RegSrc = RegSrc.PartnerReg;
				}
				else
				{
					Assert(RegDest.PartnerReg != null, "Register not allocated");
					RegDest = RegDest.PartnerReg;
				}
				nBitNr -= 32;
			}
			ushort op2 = GetShifterOperand(nBitNr);
			
			uint instr, instrCount;
			switch (access)
			{
				// direct bit read
				case Access.Read:
					// AND immediate (bit 25 set, opcode 0) of the source with the shifter operand
					// for nBitNr, written to RegDest.
					instr = MakeEmptyInstruction (SA_COP_AL);
					instr = InsertBits(instr, 1, 25, 1);
					instr = InsertBits(instr, RegSrc.Num, 16, 4);
					instr = InsertBits(instr, RegDest.Num, 12, 4);
					instr = InsertBits(instr, op2, 0, 12);
					AppendInstruction (instr);
					if (nBitNr == 0) // Bit 0 -> AND only
						break;

					// Shifts RegDest right by nBitNr (shift type bits 5-6 = 01) so the selected
					// bit ends up in bit 0. For example, bit 5 is AND-ed and then shifted by 5.
					instr = MakeEmptyInstruction (SA_COP_AL);
					instr = InsertBits(instr, 0x1A, 20, 8);
					instr = InsertBits(instr, RegDest.Num, 12, 4);
					instr = InsertBits(instr, 1, 5, 1);
					instr = InsertBits(instr, RegDest.Num, 0, 4);
					instr = InsertBits(instr, (uint)nBitNr, 7, 5);
					AppendInstruction (instr);
					break;

				// direct bit set, reset & setresetaccess
				case Access.Set:
				case Access.Reset:
				case Access.SetResetAccess:
					// The branch on RegSrc's value skips the in-place update of RegDest, and the
					// label is placed right after that update.
					string LHSetResetLabel = Adapter.MakeUniqueLabel("__SetResetLabel__");
					// check if already set/reset
					CodeJump (RegSrc, LHSetResetLabel, true);
	
					switch (access)
					{
						case Access.Set:
							instr = MakeEmptyInstruction (SA_COP_AL);
							instr = InsertBits(instr, 0x38, 20, 8);
							instr = InsertBits(instr, RegDest.Num, 16, 4);
							instr = InsertBits(instr, RegDest.Num, 12, 4);
							instr = InsertBits(instr, op2, 0, 12);
							AppendInstruction (instr);
							DefineLabel (LHSetResetLabel);
							break;
						case Access.Reset:
							instr = MakeEmptyInstruction (SA_COP_AL);
							instr = InsertBits(instr, 0x3C, 20, 8);
							instr = InsertBits(instr, RegDest.Num, 16, 4);
							instr = InsertBits(instr, RegDest.Num, 12, 4);
							instr = InsertBits(instr, op2, 0, 12);
							AppendInstruction (instr);
							DefineLabel (LHSetResetLabel);
							break;

						// direct bit setresetaccess
						case Access.SetResetAccess:
							// Falls through into the Set encoding and then jumps over the Reset
							// encoding. Whichever way RegSrc sends the first branch decides which
							// of the two edits RegDest gets.
							instrCount = MakeEmptyInstruction (SA_COP_AL);
							instrCount = InsertBits (instrCount, 0x38, 20, 8);
							instrCount = InsertBits (instrCount, RegDest.Num, 16, 4);
							instrCount = InsertBits (instrCount, RegDest.Num, 12, 4);
							instrCount = InsertBits (instrCount, op2, 0, 12);
							AppendInstruction (instrCount);

							string LHSetResetLabel2 = Adapter.MakeUniqueLabel("__SRBackendLabel2__");

							CodeJump (LHSetResetLabel2);

							DefineLabel (LHSetResetLabel);

							instrCount = MakeEmptyInstruction (SA_COP_AL);
							instrCount = InsertBits (instrCount, 0x3C, 20, 8);
							instrCount = InsertBits (instrCount, RegDest.Num, 16, 4);
							instrCount = InsertBits (instrCount, RegDest.Num, 12, 4);
							instrCount = InsertBits (instrCount, op2, 0, 12);
							AppendInstruction (instrCount);							

							DefineLabel (LHSetResetLabel2);					
							break;
					}
					break;
			}
		}

		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
		{
			// This overload only asserts and emits no code; the overload that takes a TypeClass
			// does the work.
			System.Diagnostics.Debug.Assert(false, "Use of obsolete function CodeMemoryBitAccess");
		}
		
		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc)
		{
			// Precondition: exclusive load/store must exist, because every write below goes
			// through it.
			Assert(_bLoadStoreRegisterExclusive, "No direct memory access possible");
			int offset = 0;
			int nTypeSize = Adapter.GetTypeSize(tc);
			if (nBitNr > 63)
			{
				Assert(false, "Unexpected bit number!");
			} 
			else if (nBitNr > 31)
			{
				// Bits 32..63 address the other 32-bit half of an 8-byte value. That half is at
				// byte offset 4 in little-endian order and at 0 in Motorola (big-endian) order,
				// and it is then accessed as a DWORD.
				Assert(nTypeSize == 8, "Unexpected type for bit access!");
				nBitNr -= 32;
				tc = TypeClass.DWORD;
				offset = MotorolaByteOrder ? 0 : 4;
			}
			else if (nBitNr > 15)
			{
				// The bit number must fit the type: bits 16-31 need at least 4 bytes, and bits
				// 8-15 at least 2.
				Assert(nTypeSize >= 4, "Unexpected type for bit access!");
			}
			else if (nBitNr > 7) 
			{
				Assert(nTypeSize >= 2, "Unexpected type for bit access!");
			}

			if (Adapter.IsLInteger(tc) && bVersionGreaterEqualV351500)
			{
				//new PS supports LINT, but LDREXx does not.
				tc = TypeClass.DWORD;
			}

			ushort shifter = GetShifterOperand (nBitNr);
			uint instr;
			switch (access)
			{
				// direct bit read
				case Access.Read:
					// RegDest holds the address on entry and is overwritten by the loaded value.
					// The value is then masked and shifted exactly as in CodeRegisterBitAccess.
					CodeLoad(tc, RegDest, null, offset, RegDest, 0);
					instr = MakeEmptyInstruction (SA_COP_AL);
					instr = InsertBits(instr, 1, 25, 1);
					instr = InsertBits(instr, RegDest.Num, 16, 4);
					instr = InsertBits(instr, RegDest.Num, 12, 4);
					instr = InsertBits(instr, shifter, 0, 12);
					AppendInstruction (instr);
					if (nBitNr == 0) // Bit 0 -> AND only
						break;

					instr = MakeEmptyInstruction (SA_COP_AL);
					instr = InsertBits (instr, 0x1A, 20, 8);
					instr = InsertBits (instr, RegDest.Num, 12, 4);
					instr = InsertBits (instr, 1, 5, 1);
					instr = InsertBits (instr, RegDest.Num, 0, 4);
					instr = InsertBits (instr, (uint)nBitNr, 7, 5);
					AppendInstruction (instr);
					break;

				// direct bit set, reset & setresetaccess
				case Access.Set:
				case Access.Reset:
				case Access.SetResetAccess:
					if (offset != 0)
					{
						// The offset is folded into the address register, because the exclusive
						// instructions take a bare base register.
						CodeOperatorConst(Operator.Add, TypeClass.DINT, RegDest, offset, ref RegDest, false);
					}
					IRegister RegOld = AllocateRegister (TypeClass.DWORD);
					switch (access)
					{
						case Access.Set:
						case Access.Reset:
							string LHSetResetLabel = Adapter.MakeUniqueLabel("__SetResetLabel__");
							// check if already set/reset
							CodeJump (RegSrc, LHSetResetLabel, true);
							
							string LHRetryLabel = Adapter.MakeUniqueLabel("__BitaccessRetryLabel__");
							DefineLabel (LHRetryLabel);
							// Retry loop: load-exclusive into RegOld, apply the set or reset
							// encoding, then store-exclusive. The status register is nonzero when
							// the store failed, and the branch sends control back to the retry
							// label, so the read-modify-write repeats until it completes without
							// interference.
							CodeLoadExclusive(tc, RegDest, RegOld);
							uint instrBm = 0;
							if (access == Access.Set) 
							{
								instrBm = MakeEmptyInstruction (SA_COP_AL);
								instrBm = InsertBits (instrBm, 0x38, 20, 8);
								instrBm = InsertBits (instrBm, RegOld.Num, 16, 4);
								instrBm = InsertBits (instrBm, RegOld.Num, 12, 4);
								instrBm = InsertBits (instrBm, shifter, 0, 12);
								AppendInstruction (instrBm);
							}
							else if (access == Access.Reset) 
							{								
								instrBm = MakeEmptyInstruction (SA_COP_AL);
								instrBm = InsertBits (instrBm, 0x3C, 20, 8);
								instrBm = InsertBits (instrBm, RegOld.Num, 16, 4);
								instrBm = InsertBits (instrBm, RegOld.Num, 12, 4);
								instrBm = InsertBits (instrBm, shifter, 0, 12);
								AppendInstruction (instrBm);
							}
							else
							{
								Assert(false, "Invalid bit access");
							}
							IRegister RegStatus = AllocateRegister (TypeClass.DWORD);
							CodeStoreExclusive(tc, RegDest, RegOld, RegStatus);
							CodeJump (RegStatus, LHRetryLabel, false);

							FreeRegister (RegStatus);
							DefineLabel (LHSetResetLabel);
						break;

						// direct bit setresetaccess
						case Access.SetResetAccess:
							string LHRetryLabel2 = Adapter.MakeUniqueLabel("__bitaccessRetryLabel__");
							DefineLabel (LHRetryLabel2);
							CodeLoadExclusive(tc, RegDest, RegOld);

							// Sets the condition flags from RegSrc; the NE-conditioned set and the
							// EQ-conditioned reset that follow then pick the edit without a
							// branch.
							instr = MakeEmptyInstruction (SA_COP_AL);
							instr = InsertBits (instr, RegSrc.Num, 16, 4);
							instr = InsertBits (instr, 0x35, 20, 8);
							AppendInstruction (instr);
							instr = MakeEmptyInstruction (SA_COP_NE);
							instr = InsertBits (instr, 0x38, 20, 8);
							instr = InsertBits (instr, RegOld.Num, 16, 4);
							instr = InsertBits (instr, RegOld.Num, 12, 4);
							instr = InsertBits (instr, shifter, 0, 12);
							AppendInstruction (instr);
							instr = MakeEmptyInstruction (SA_COP_EQ);
							instr = InsertBits (instr, 0x3C, 20, 8);
							instr = InsertBits (instr, RegOld.Num, 16, 4);
							instr = InsertBits (instr, RegOld.Num, 12, 4);
							instr = InsertBits (instr, shifter, 0, 12);
							AppendInstruction (instr);

							IRegister RegStatus2 = AllocateRegister (TypeClass.DWORD);
							CodeStoreExclusive(tc, RegDest, RegOld, RegStatus2);
							CodeJump (RegStatus2, LHRetryLabel2, false);

							FreeRegister (RegStatus2);
							break;
					}
					// RegOld and the status registers are freed only after their last emitted use.
					FreeRegister(RegOld);
					break;
			}
		}
		
		/// <summary>
		/// The base, source and status registers must be distinct. The status register receives the
		/// outcome of the store, and CodeMemoryBitAccess branches on it to retry.
		/// </summary>
		public void CodeStoreExclusive(TypeClass tc, IRegister RegBase, IRegister RegSrc, IRegister RegStatus)
        {
			Assert(RegBase.Num != RegStatus.Num, "Invalid register usage in store exclusive");
			Assert(RegSrc.Num != RegStatus.Num, "Invalid register usage in store exclusive");
			Assert(RegBase.Num != RegSrc.Num, "Invalid register usage in store exclusive");
			
			uint instruction = MakeEmptyInstruction (SA_COP_AL);
			// The type size selects the word, halfword or byte variant. Any other size, such as 8,
			// only triggers the assert and leaves the opcode field empty.
			switch (Adapter.GetTypeSize(tc))
			{
				case 4:
					instruction = InsertBits(instruction, 0x18, 20, 8); //strex
					break;
				case 2:
					instruction = InsertBits(instruction, 0x1E, 20, 8); //strexh
					break;
				case 1:
					instruction = InsertBits(instruction, 0x1C, 20, 8); //strexb
					break;
				default:
					Assert(false, "Invalid type size for load exclusive");
					break;
			}
			instruction = InsertBits(instruction, RegBase.Num, 16, 4);
			instruction = InsertBits(instruction, RegStatus.Num, 12, 4);
			// Bits 8-11 = 15 and bits 4-7 = 9 are fixed fields of the exclusive encodings.
			instruction = InsertBits(instruction, 15, 8, 4);
			instruction = InsertBits(instruction, 9, 4, 4);
			instruction = InsertBits(instruction, RegSrc.Num, 0, 4);
			AppendInstruction (instruction);
			
        }
		
		/// <summary>
		/// This is the counterpart of CodeStoreExclusive, with the same size selection. It has no
		/// status register, and its Rm field is fixed at 15.
		/// </summary>
		public void CodeLoadExclusive(TypeClass tc, IRegister RegBase, IRegister RegDest)
        {
			uint instruction = MakeEmptyInstruction (SA_COP_AL);
			switch (Adapter.GetTypeSize(tc))
			{
				case 4:
					instruction = InsertBits(instruction, 0x19, 20, 8); //ldrex
					break;
				case 2:
					instruction = InsertBits(instruction, 0x1F, 20, 8); //ldrexh
					break;
				case 1:
					instruction = InsertBits(instruction, 0x1D, 20, 8); //ldrexb
					break;
				default:
					Assert(false, "Invalid type size for load exclusive");
					break;
			}
			instruction = InsertBits(instruction, RegBase.Num, 16, 4);
			instruction = InsertBits(instruction, RegDest.Num, 12, 4);
			instruction = InsertBits(instruction, 15, 8, 4);
			instruction = InsertBits(instruction, 9, 4, 4);
			instruction = InsertBits(instruction, 15, 0, 4);
			AppendInstruction (instruction);
        }

		/// <summary>
		/// Forwards to the full overload with null and false as the remaining arguments.
		/// </summary>
		public void CodeAllocateStack (int nSize) 
			=> CodeAllocateStack(nSize, null, false);
	}
}
