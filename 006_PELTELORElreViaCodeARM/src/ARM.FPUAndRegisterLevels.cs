/*
 * Encodes ARM coprocessor instruction words for conversions between REAL/LREAL and integer-like
 * classes, and provides helpers for saving registers around calls and for nested register levels.
 * CodeFPUConvert builds one word through SetPQRS, SetPrecision and SetFPUReg. It moves values
 * between general and FPU registers and frees each input register it replaces.
 * CodePushAllUsedRegisters and CodePopAllUsedRegisters derive their masks and FPU ranges from
 * current register usage, so usage must be the same when they are paired. SetupNewRegisterLevel
 * and RestoreRegisterLevel treat m_regmanList as a stack of register managers and recycle popped
 * ones through m_regmanListUnused; the other members answer back-end queries on sizes, alignment
 * and features.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeARM
{	
	#region Private Definitionen
	
	public partial class ARM : IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8,
		IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd,
		IRiscBackEndDirectCall, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd,
		IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IAtomicLoadStore64BackEnd
	{	
		#region Conversion
		
		/// <summary>
		/// Emits one FPU conversion for a register-held value and returns the register that holds
		/// the result. Every converting path frees the input and hands back a different register,
		/// so callers must continue with the returned one. Equal classes return the input untouched
		/// with no code.
		/// </summary>
		private IRegister CodeFPUConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit)
		{
			Assert(	Adapter.IsReal(tcFrom) || Adapter.IsReal(tcTo), 
					"Real conversion expected"
			      );
			Assert(	!Adapter.IsLInteger(tcFrom) && !Adapter.IsLInteger(tcTo), "Needs external function call");
			
			if (tcFrom == tcTo)
				return RegSrc;
			
			// The word is built field by field: condition AL, bits 24-27 set to 14 and all four
			// PQRS bits set. Each branch then adds the precision, bits 16-19, bit 7 and the
			// register fields.
			uint uiInstruction = MakeEmptyInstruction(SA_COP_AL);
			
			// Parallel datatype processing
			BitHelper.SetBits(ref uiInstruction, 24, 4, 14);
			
			// FPU operandtype -> PQRS = 15
			SetPQRS(ref uiInstruction, 15);
			
			// REAL->LREAL
			//
			// convert REAL variable to LREAL variable, using
			// hardware FPU (not external library function).
			// 
			// a.) normal conversion, e.g.
			// 		VAR rTest1:REAL END_VAR
			// 		VAR rTest2:LREAL END_VAR
			// 
			// 	rTest2 := rTest1;
			// 
			if ((tcFrom == TypeClass.Real) && (tcTo == TypeClass.LReal))
			{
				// Precision follows the source here (single for REAL->LREAL). Bits 16-19 = 7 with
				// bit 7 set are shared with the LREAL->REAL branch, which differs only in the
				// precision it takes from its source.
				SetPrecision(ref uiInstruction, tcFrom);

				// single to double
				BitHelper.SetBit(ref uiInstruction, 7, true);				
				BitHelper.SetBits(ref uiInstruction, 16, 4, 7);
				
				// setup SOURCE register
				SetFPUReg(ref uiInstruction, RegSrc, TypeClass.Real, FPURegister.Fm);
				
				// working register can be freed after conversion
				FreeRegister(RegSrc);
				
				// allocate the destination-register                
				RegSrc = AllocateRegister(TypeClass.LReal);
				
				// setup DESTINATION register                
				SetFPUReg(ref uiInstruction, RegSrc, TypeClass.LReal, FPURegister.Fd);

				// insert instruction
				AppendInstruction(uiInstruction);
				
				// Fm was encoded before the source was freed, so releasing it first lets the
				// allocator hand out that register again for the destination.
				return RegSrc;
			}
			// b.) conversion with variable size, e.g.
			// 
			// 		VAR_IN_OUT rTest1:REAL END_VAR
			// 		VAR_IN_OUT rTest2:LREAL END_VAR
			// 
			// 	rTest2 := REAL_TO_LREAL(rTest1);
			// 
			else if ((tcFrom == TypeClass.LReal) && (tcTo == TypeClass.Real))
			{
				// Precision comes from the LREAL source, so the instruction reads a double pair
				// and writes one single register allocated afterwards.
				SetPrecision(ref uiInstruction, tcFrom);

				// double to single
				BitHelper.SetBit(ref uiInstruction, 7, true);				
				BitHelper.SetBits(ref uiInstruction, 16, 4, 7);
				
				// setup SOURCE register
				SetFPUReg(ref uiInstruction, RegSrc, TypeClass.LReal, FPURegister.Fm);
				
				// working register can be freed after conversion
				FreeRegister(RegSrc);
				
				// allocate the destination-register                
				RegSrc = AllocateRegister(TypeClass.Real);
				
				// setup DESTINATION register                
				SetFPUReg(ref uiInstruction, RegSrc, TypeClass.Real, FPURegister.Fd);

				// insert instruction
				AppendInstruction(uiInstruction);
				
				return RegSrc;
			}
			else
			{
				// Classes grouped in one case list are handled alike. A pairing not listed reaches
				// an assertion and leaves RegSrc as the untouched input, with no code emitted.
				switch (tcTo)
				{                	
					case TypeClass.Real:
					case TypeClass.LReal:
						switch (tcFrom)
						{
							case TypeClass.SInt:
							case TypeClass.USInt:
							case TypeClass.UInt:
							case TypeClass.Int:
							case TypeClass.DInt:
							case TypeClass.UDInt:
							case TypeClass.Word:
							case TypeClass.DWord:
							case TypeClass.BitAdr:
							case TypeClass.Byte:
							case TypeClass.Bit:
							case TypeClass.Bool:
							case TypeClass.Pointer:
							case TypeClass.Time:
							case TypeClass.Date:
							case TypeClass.Date_And_Time:
							case TypeClass.TOD:
							{
								// copy variable from GP to FPU register
								IRegister regFPUSrc = AllocateRegister(tcTo);
								// The integer is copied bit for bit into the new FPU register and
								// the general register is released; the conversion then runs in
								// place on the FPU side.
								CodeMoveGPRToFPU(RegSrc, regFPUSrc);
								FreeRegister(RegSrc);
                
								RegSrc = regFPUSrc;
               
								// conversion
								SetPrecision(ref uiInstruction, tcTo);
								// Precision comes from the target here. Bits 16-19 = 8, with bit 7
								// following the signedness of the source, select how the copied
								// bits are read: for example all ones as SINT is -1, but as UDINT
								// it is 4294967295.
								BitHelper.SetBits(ref uiInstruction, 16, 4, 8);

								if (Adapter.IsSigned(tcFrom))
								{
									BitHelper.SetBit(ref uiInstruction, 7, true);
								}
								else
								{
									BitHelper.SetBit(ref uiInstruction, 7, false);
								}

								// The copied integer occupies one 32-bit register, but an LREAL
								// target carries a partner. The IRegister overload of SetFPUReg
								// rejects a REAL operand that has a partner, so the partner is
								// detached only while Fm is encoded and restored before Fd is
								// encoded as the full tcTo register.
								IRegister regPartnerReg = RegSrc.PartnerReg;
								RegSrc.PartnerReg = null;

								// set the register first to a single-register
								SetFPUReg(ref uiInstruction, RegSrc, TypeClass.Real, FPURegister.Fm);
								RegSrc.PartnerReg = regPartnerReg;
                
								// set the real register for the destination
								SetFPUReg(ref uiInstruction, RegSrc, tcTo, FPURegister.Fd);

								AppendInstruction(uiInstruction);
								
								break;
							}
							default:
								Assert(false, "Unsupported conversion!");
								break;
						}
						break;
					
					case TypeClass.SInt:
					case TypeClass.USInt:
					case TypeClass.UInt:
					case TypeClass.Int:
					case TypeClass.DInt:
					case TypeClass.UDInt:
					case TypeClass.Word:
					case TypeClass.DWord:
					case TypeClass.BitAdr:
					case TypeClass.Byte:
					case TypeClass.Bit:
					case TypeClass.Bool:
					case TypeClass.Pointer:
					case TypeClass.Time:
					case TypeClass.Date:
					case TypeClass.Date_And_Time:
					case TypeClass.TOD:
						switch(tcFrom)
						{
							case TypeClass.Real:
							case TypeClass.LReal:
							{
								// On versions with bVersionGreaterEqualV35700, a BOOL/BIT target
								// is delegated to CodeFPUOperatorConst with Operator.Conv and an
								// empty constant, writing into a freshly allocated register. Every
								// other integer target takes the instruction path below.
								if (	(tcTo == TypeClass.Bool || tcTo == TypeClass.Bit)
										&& bVersionGreaterEqualV35700)
								{
									IRegister regResult = AllocateRegister(tcTo);
									CodeFPUOperatorConst(Operator.Conv, tcFrom, RegSrc, Int64Union.Empty(), regResult, false);
									FreeRegister(RegSrc);
									RegSrc = regResult;
								}
								else
								{
									// move from FPU to GPU
									SetPrecision(ref uiInstruction, tcFrom);
									// Bit 7 cleared, with bits 16-19 set to 13 for signed or 12
									// for unsigned targets, selects the float-to-integer form. Fm
									// is the source in its own precision.
									BitHelper.SetBit(ref uiInstruction, 7, false);

									if(Adapter.IsSigned(tcTo))
									{
										BitHelper.SetBits(ref uiInstruction, 16, 4, 13);
									}
									else
									{
										BitHelper.SetBits(ref uiInstruction, 16, 4, 12);
									}

									SetFPUReg(ref uiInstruction, RegSrc, tcFrom, FPURegister.Fm);
									
									// move from FPU to FPU
									FreeRegister(RegSrc);
									// The integer result is written into the first 32-bit half of
									// the source register. That register is freed and its partner
									// detached so it encodes as a REAL Fd, then copied to a new
									// general register; for a double pair 4/5 the result lands in
									// single 4.
									RegSrc.PartnerReg = null;
									SetFPUReg(ref uiInstruction, RegSrc, TypeClass.Real, FPURegister.Fd);
									AppendInstruction(uiInstruction);

									// move from FPU to GPU
									IRegister regResultGPR = AllocateRegister(tcTo);
									CodeMoveFPUToGPR(RegSrc, regResultGPR);
									RegSrc = regResultGPR;
									
									// clang conform BOOL conversion
									// r3.5.5.0: WGA+21127: 3.5.5.0: clang conform TRUE conversion
									if(tcTo == TypeClass.Bool || tcTo == TypeClass.Bit)
									{
										// Both words name RegSrc in both register fields. The
										// first has 27 in bits 20-24, and the second is
										// conditional on NE with 0x3A at bit 20 and 1 in its low
										// bits, so any nonzero converted value ends as 1 and zero
										// stays 0.
										uint uiOr = MakeEmptyInstruction(SA_COP_AL);
										uiOr = InsertBits(uiOr, 27, 20, 5);
										uiOr = InsertBits(uiOr, RegSrc.Num, 0, 4);
										uiOr = InsertBits(uiOr, RegSrc.Num, 12, 4);
										
										AppendInstruction(uiOr);
										
										uint uiCmp = MakeEmptyInstruction(SA_COP_NE);
										
										uint uiOp1 = RegSrc.Num;
										uiOp1 <<= 12;
										
										uint uiOp2 = 1;
										uiOp2 |= 0x3A << 20;
										
										uiCmp = uiCmp | uiOp1 | uiOp2;
										
										AppendInstruction(uiCmp);
									}
								}
								break;
							}
							default:
								Assert(false, "Unsupported conversion!");
							break;
						}
						break;
						
					default:
						Assert(false, "Unsupported conversion");
					break;
				}
			}
			
			// Reached by the integer/real paths and after the unsupported-pairing assertions;
			// after the assertions RegSrc is still the untouched input.
			return RegSrc;
		}
		
		/// <summary>
		/// Spreads a 4-bit operand-type code over bits 23, 21, 20 and 6, most significant bit
		/// first; the value 15 used by CodeFPUConvert sets all four.
		/// </summary>
		private void SetPQRS(ref uint uiInstruction, byte byPQRS)
		{
			BitHelper.SetBit(ref uiInstruction, 23, (byPQRS & 8) != 0);	//P
			BitHelper.SetBit(ref uiInstruction, 21, (byPQRS & 4) != 0);	//q
			BitHelper.SetBit(ref uiInstruction, 20, (byPQRS & 2) != 0);	//R
			BitHelper.SetBit(ref uiInstruction, 6, (byPQRS & 1) != 0);	//s
		}
		
		/// <summary>
		/// Writes 10 into bits 8-11 for REAL and 11 for any other type bFPU accepts. When bFPU
		/// rejects the type, the word is left unchanged.
		/// </summary>
		private void SetPrecision(ref uint uiInstruction, TypeClass tc)
		{
			if (!bFPU(tc))
				return;
			
			if (tc == TypeClass.Real)
				BitHelper.SetBits(ref uiInstruction, 8, 4, 10);	// Single Precision
			else
				BitHelper.SetBits(ref uiInstruction, 8, 4, 11);	// Double Precision
		}
		
		/// <summary>
		/// Places an FPU register number into the 4-bit field plus the one extra bit that belong to
		/// the Fd, Fn or Fm slot. Numbers count 32-bit singles, so an LREAL number is halved to its
		/// double index first.
		/// </summary>
		private void SetFPUReg(ref uint uiInstruction, uint uiRegNum, TypeClass tc, FPURegister RegPos)
		{
			if (tc == TypeClass.LReal)
				uiRegNum = uiRegNum / 2;
			
			int nShift = 0;
			int nOffs = 0;
			
			switch (RegPos)
			{
				case FPURegister.Fd:
					nShift = 12;
					nOffs = 22;
				break;

				case FPURegister.Fn:
					nShift = 16;
					nOffs = 7;
				break;

				case FPURegister.Fm:
					nShift = 0;
					nOffs = 5;
				break;

				// An unknown slot asserts and leaves the word unchanged.
				default:
					Assert(false, "Invalid FPU register");
					
				return;
			}

			// For a double, the field takes the halved index and the extra bit is cleared, e.g.
			// Num 6 as Fd gives field 3 and bit 22 = 0. For a single, the field takes Num>>1 and
			// the extra bit takes the low bit, e.g. Num 13 as Fd gives field 6 and bit 22 = 1.
			if (tc == TypeClass.LReal)
			{
				BitHelper.SetBits(ref uiInstruction, nShift, 4, uiRegNum);
				BitHelper.SetBit(ref uiInstruction, nOffs, false);
			}
			else
			{
				BitHelper.SetBits(ref uiInstruction, nShift, 4, uiRegNum >> 1);
				BitHelper.SetBit(ref uiInstruction, nOffs, (uiRegNum & 1) != 0);
			}
		}
		
		/// <summary>
		/// Checks the register before encoding. It must be an FPU register; LREAL needs an even Num
		/// with a partner at Num+1 (such as 4 with 5); REAL needs no partner; and bFPU must accept
		/// the type. Any failure asserts and leaves the word unchanged.
		/// </summary>
		private void SetFPUReg(ref uint uiInstruction, IRegister Reg, TypeClass tc, FPURegister RegPos)
		{
			uint uiRegNum = Reg.Num;
			
			if ((Reg.Type != RegisterType.FPU) ||
				((tc == TypeClass.LReal) && ((uiRegNum % 2) != 0)) ||
				((tc == TypeClass.LReal) && (Reg.PartnerReg == null || Reg.PartnerReg.Num != (uiRegNum + 1))) ||
				((tc == TypeClass.Real) && (Reg.PartnerReg != null)) ||
				(!bFPU(tc)))
			{
				Assert(false, "Invalid FPU operation");
				return;
			}
			
			SetFPUReg(ref uiInstruction, Reg.Num, tc, RegPos);
		}
		
		#endregion Conversion
		#endregion Private Definitionen

		#region CPPCompatibleBackEnd Members
		
		/// <summary>
		/// Loads the address of an inline string constant into RegDest. LR carries that address, so
		/// its previous value is saved in a temp register first and restored at the end.
		/// </summary>
		public void CodeLoadStringByteArray(	string st, byte[] bytes, 
												TypeClass tc, IRegister RegDest)
		{
			// store lr in temp register
			IRegister RegTemp = AllocateRegister(TypeClass.DWord);
			CodeMove(R_LR, RegTemp);
									
			StringConstantEntry esce = new StringConstantEntry(st, bytes, tc);
			// The branch offset counts whole words, so the constant's size must be a multiple of
			// 4, matching StringConstantAlignment.
			Assert(esce.CodeSize % 4 == 0, "Alignment of string constant");
			
			// This is a branch-with-link (0xB in bits 24-27) whose word offset is CodeSize/4 - 1.
			// Because the ARM PC reads 8 bytes ahead, it lands just past the constant and LR gets
			// the constant's start: CodeSize 12 gives offset 2 and a target of instruction + 16 =
			// instruction + 4 + 12.
			uint uiLDR = MakeEmptyInstruction(SA_COP_AL);
			uiLDR = InsertBits(uiLDR, 0xb, 24, 4);
			uiLDR = InsertBits(uiLDR, (esce.CodeSize / 4) - 1, 0, 24);						
			AppendInstruction(uiLDR, (esce.CodeSize / 4 + 3) * 4);
			
			// The entry must directly follow the branch, since both the offset and LR assume the
			// constant bytes begin at the next word.
			m_code.AppendEntry(esce);
			
			CodeMove(R_LR, RegDest);
			CodeMove(RegTemp, R_LR);
			FreeRegister(RegTemp);
		}
		
		#endregion //CPPCompatibleBackEnd Members
		#region IRiscBackEnd10 Members

		/// <summary>
		/// Reports code generator capabilities, several of them gated by version flags; any
		/// property not listed returns false.
		/// </summary>
		public bool GetProperty(CodegeneratorProperties cgpProperty)
		{
			switch (cgpProperty)
			{
				case CodegeneratorProperties.CDeclSupported:
					return m_bCDECL;	// V3.3.15.16: clang conform CC code
				case CodegeneratorProperties.InterfaceSupported:
					return bVersionGreaterEqualV35100;
				case CodegeneratorProperties.LongIntegerInternalSupport:
					// Internal long-integer support is claimed only when LWord has no direct read
					// access.
					return !HasDirectAccess(TypeClass.LWord, Access.Read);
				case CodegeneratorProperties.SizeInputFlexible: //V3.4.0.24: clang conform CC code
					return bVersionGreaterEqualV351700;
				case CodegeneratorProperties.OutputInternalSupport:
					return bVersionGreaterEqualV351700;
			}
			return false;
		}

		/// <summary>
		/// Gives the slot size in bytes for an external-call input. Interface unions take 4, and
		/// other inputs take 4 up to 4 bytes of compiled size and 8 above: a 2-byte INT gives 4, an
		/// 8-byte LREAL gives 8.
		/// </summary>
		public int GetExternalInputSize(int iIndexInput, IVariable varInput)
		{
			if (IsInterfaceUnion(varInput.Type))
				return 4;
			
			if (varInput.CompiledType.Size(m_scope) <= 4)
				return 4;
			else
				return 8;
		}

		/// <summary>
		/// Under Clang, classes Adapter.IsLType accepts sit on 8-byte boundaries; all others, and
		/// everything without Clang, sit on 4-byte boundaries.
		/// </summary>
		public int GetExternalInputGranularity(IType type)
		{
			if (Clang && Adapter.IsLType(type.Class))
				return 8;
			else
				return 4;
		}

		public int StringConstantAlignment
		{
			get
			{
				return 4;
			}
		}
		#endregion
		
		/// <summary>
		/// Widens a value in Reg to full register width, using sign or zero extension according to
		/// the signedness of tc.
		/// </summary>
		public void CodeExtendRegister(TypeClass tc, IRegister Reg)
		{
			if (Adapter.IsSigned(tc))
				CodeSignExtend(Reg, tc);
			else
				CodeZeroExtend(Reg, tc);
		}
		
		public bool FPUSupport
		{
			get
			{
				return _FPUType != FPUType.None;
			}
		}
		
		/// <summary>
		/// Returns false for every class Adapter.IsScalar accepts, so only non-scalar types that
		/// Adapter.IsLikeScalar accepts yield true.
		/// </summary>
		private bool IsLikeScalar(ICompiledType type)
		{
			if ( Adapter.IsScalar(type.Class))
				return false;

			return Adapter.IsLikeScalar(type);
		}
		
		#region Methods modified for .NET 4.0

		/// <summary>
		/// ORs bit reg.Num into a 16-bit register mask, so R4 adds 0x0010. The ushort cast means
		/// only numbers 0-15 can be represented.
		/// </summary>
		private void SetRegister(ref ushort us, IRegister reg)
		{
			us = (ushort)(us | (1 << (int)(reg.Num)));
		}

		private void SetRegister(ref ushort us, uint uiRegNum)
		{
			us = (ushort)(us | (1 << (int)uiRegNum));
		}

		#endregion

		#region IRiscBackEnd14 Members
		/// <summary>
		/// Returns false for every type, for reads and writes alike.
		/// </summary>
		public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
		{			
			return false;
		}
		#endregion
		#region IRiscBackEnd15 Members

		public bool SupportSetNextStatement
		{
			get 
			{
				return true;
			}
		}

		#endregion

		#region IAtomicLoadStore64BackEnd Members
		
		/// <summary>
		/// Exposes the register number of R_GP as an int.
		/// </summary>
		public int FloatingGPRegister
		{
			get
			{
				return (int)R_GP.Num;
			}
		}
		
		#endregion

		#region Pop & Push Register
		
		// V3.5.3.30: ton stack conform pop and push used registers
		private IRegister NextRegister
		{
			// Forwards to RegMan viewed as IRegisterManager3. RegMan must implement that
			// interface, or the as-cast yields null and the access throws.
			get
			{
				return (RegMan as IRegisterManager3).NextRegister;
			}
			set
			{
				(RegMan as IRegisterManager3).NextRegister = value;
			}
		}
		
		/// <summary>
		/// Builds a mask of GP registers with Usage &gt; 0 and returns their count. Under Clang an
		/// odd count is padded with the last unused register in the list, so pushed bytes (count*4)
		/// stay a multiple of 8: 3 used gives 4 registers and 16 bytes. With no unused register,
		/// the assertion fires.
		/// </summary>
		private int GetUsedGPRegisterMask(out ushort us)
		{
			int nRegisterCount = 0;
			us = 0;
			IRegister regUnused = null;
			foreach (IRegister Reg in ((IRegisterManager)RegMan).GetRegisterList(RegisterType.GP))
			{
				if (Reg.Usage > 0)
				{
					SetRegister(ref us, Reg);
					nRegisterCount++;
				}
				else
				{
					regUnused = Reg;
				}
			}

			// V3.5.2.15: ton stack conform align registers
			if (Clang && (nRegisterCount % 2) != 0 && regUnused != null)
			{
				SetRegister(ref us, regUnused);
				nRegisterCount++;
			}

			if (Clang)
				Assert(nRegisterCount % 2 == 0, "Invalid stack alignment");

			return nRegisterCount;
		}

		/// <summary>
		/// Selects GP registers ever used rather than currently used. nRegisterCount is the
		/// caller's running total and grows with each added register, while the return value counts
		/// only this call's additions.
		/// </summary>
		private int GetEverUsedGPRegisterMask(out ushort us, ref int nRegisterCount)
		{
			us = 0;
			ArrayList alist = ((IRegisterManager)RegMan).GetRegisterList(RegisterType.GP);
			int nSizeUsed = 0;

			foreach (IRegister Reg in alist)
			{
				if (Reg.EverUsed)
				{
					SetRegister(ref us, Reg);
					nRegisterCount++;
					nSizeUsed++;
				}
			}

			if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
			{
				if (m_bInstancePointerUsed)
				{
					SetRegister(ref us, R_IP);
					nRegisterCount++;
					nSizeUsed++;
				}

				SetRegister(ref us, R_GP);			// also store R_GP for Precise
				nRegisterCount++;
				nSizeUsed++;

				if (m_nStackAlignment > 4 && nRegisterCount % 2 != 0)
				{
					SetRegister(ref us, R_LR);
					nRegisterCount++;
					nSizeUsed++;
				}
			}
			return nSizeUsed;
		}

		/// <summary>
		/// determine the range of all ever used fpu registers
		/// </summary>
		/// <param name="uiFirstFPUReg">first used FPU-Register</param>
		/// <param name="uiLastFPUReg">last used FPU-Register</param>
		private int GetEverUsedFPURegister(out uint uiFirstFPUReg, out uint uiLastFPUReg)
		{
			// The sentinel (uint)int.MaxValue marks that nothing was found, so with no ever-used
			// register or no FPU both outs keep it and the count is 0. The count spans lowest to
			// highest number inclusive, gaps included: used 2 and 5 give first 2, last 5 and count
			// 4.
			uiFirstFPUReg = (uint)int.MaxValue;
			uiLastFPUReg = (uint)int.MaxValue;

			int nFPUCount = 0;
			if (bFPU(TypeClass.Real) || bFPU(TypeClass.LReal))
			{
				ArrayList alistFPURegister = ((IRegisterManager)RegMan).GetRegisterList(RegisterType.FPU);
				foreach (IRegister Reg in alistFPURegister)
				{
					if (!Reg.EverUsed)
						continue;

					if (uiFirstFPUReg == (uint)int.MaxValue || Reg.Num < uiFirstFPUReg)
						uiFirstFPUReg = Reg.Num;

					if (uiLastFPUReg == (uint)int.MaxValue || Reg.Num > uiLastFPUReg)
						uiLastFPUReg = Reg.Num;
				}

				if (uiFirstFPUReg != (uint)int.MaxValue)
					nFPUCount = (int)((uiLastFPUReg - uiFirstFPUReg) + 1);
			}
			return nFPUCount;
		}

		/// <summary>
		/// determine the range of all currently used fpu registers
		/// </summary>
		/// <param name="uiFirstFPUReg">first used FPU-Register</param>
		/// <param name="uiLastFPUReg">last used FPU-Register</param>
		private int GetUsedFPURegister(out uint uiFirstFPUReg, out uint uiLastFPUReg)
		{
			// Works like GetEverUsedFPURegister but selects registers with Usage != 0, giving the
			// contiguous range to save around a call.
			uiFirstFPUReg = (uint)int.MaxValue;
			uiLastFPUReg = (uint)int.MaxValue;

			int nFPUCount = 0;
			if (bFPU(TypeClass.Real) || bFPU(TypeClass.LReal))
			{
				ArrayList alistFPURegister = ((IRegisterManager)RegMan).GetRegisterList(RegisterType.FPU);
				foreach (IRegister Reg in alistFPURegister)
				{
					if (Reg.Usage == 0)
						continue;

					if (uiFirstFPUReg == (uint)int.MaxValue || Reg.Num < uiFirstFPUReg)
						uiFirstFPUReg = Reg.Num;

					if (uiLastFPUReg == (uint)int.MaxValue || Reg.Num > uiLastFPUReg)
						uiLastFPUReg = Reg.Num;
				}
				
				if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
				{
					if (uiFirstFPUReg != (uint)int.MaxValue)
						nFPUCount = (int)((uiLastFPUReg - uiFirstFPUReg) + 1);
				}
				else
				{
					if (uiFirstFPUReg != uint.MaxValue)
						nFPUCount = (int)((uiLastFPUReg - uiFirstFPUReg) + 1);
				}
			}
			return nFPUCount;
		}

		/// <summary>
		/// store all used registers to stack
		/// </summary>
		/// <param name="usGPRegisterMask">GP-Registers to store</param>
		private void CodeStoreMultiple(ushort usGPRegisterMask)
		{
			// The register mask forms the low 16 bits under 0xE92D in the high half, so each set
			// bit n pushes Rn; mask 0x4010 pushes R4 and R14.
			uint uiMLDB = BitHelper.MakeLong(usGPRegisterMask, 0xE92D);	// PUSH
			AppendInstruction(uiMLDB);
		}

		/// <summary>
		/// store all used registers to stack
		/// </summary>
		/// <remarks>
		/// r3.5.5.0: WGA+20257: external functions gives wrong result if Clang
		/// </remarks>
		private void CodePushAllUsedRegisters()
		{
			// GP registers are pushed first and the FPU range after, and CodePopAllUsedRegisters
			// undoes them in reverse order. Only the GP push is recorded with RecordCodegenStack,
			// as count*4 bytes.
			ushort usGPRegisterMask = 0;
			int nRegisterCount = GetUsedGPRegisterMask(out usGPRegisterMask);
			if (usGPRegisterMask != 0)
			{
				CodeStoreMultiple(usGPRegisterMask);
				RecordCodegenStack(nRegisterCount * 4);
			}
			uint uiFirstFPUReg = uint.MaxValue;
			uint uiLastFPUReg = uint.MaxValue;
			int nFPUCount = GetUsedFPURegister(out uiFirstFPUReg, out uiLastFPUReg);
			if (nFPUCount > 0)
			{
				AppendInstruction(GetPushPopFPURegs(true, R_SP, uiFirstFPUReg, (uint)nFPUCount));
			}
		}

		/// <summary>
		/// restore all used registers from stack
		/// </summary>
		/// <remarks>
		/// r3.5.5.0: WGA+20257: external functions gives wrong result if Clang
		/// </remarks>
		private void CodePopAllUsedRegisters(IRegister RegToIgnore)
		{
			// Masks and ranges are recomputed rather than remembered, so register usage must match
			// its state at CodePushAllUsedRegisters for the pops to mirror the pushes. The FPU
			// range is popped before the GP registers.
			uint uiFirstFPUReg = uint.MaxValue;
			uint uiLastFPUReg = uint.MaxValue;
			int nFPUCount = GetUsedFPURegister(out uiFirstFPUReg, out uiLastFPUReg);
			if (nFPUCount > 0 )
			{
				if (RegToIgnore != null && RegToIgnore.Type == RegisterType.FPU)
				{
					if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0))
					{
						Assert(RegToIgnore.Num < uiFirstFPUReg || RegToIgnore.Num > uiLastFPUReg, "FPU register not used");
						if(RegToIgnore.PartnerReg != null)
							Assert(RegToIgnore.PartnerReg.Num < uiFirstFPUReg || RegToIgnore.PartnerReg.Num > uiLastFPUReg, "FPU register not used");
					}
				}

				AppendInstruction(GetPushPopFPURegs(false, R_SP, uiFirstFPUReg, (uint)nFPUCount));
			}

			ushort usGPRegisterMask = 0;
			int nRegisterCount = GetUsedGPRegisterMask(out usGPRegisterMask);
			if (usGPRegisterMask != 0)
			{
				uint uiMLDA = BitHelper.MakeLong(usGPRegisterMask, 0xE8BD);			// POP
				AppendInstruction(uiMLDA);
				// A negative amount reverses the stack growth recorded by the matching push.
				RecordCodegenStack(-(nRegisterCount * 4));
			}
		}
		#endregion
		
		#region Methods modified for CPU branch feature
		
		/// <summary>
		/// Opens a new register level using a pooled manager when one exists, otherwise a new one,
		/// and resets it either way. Each register in regsLocked is marked used in the new manager
		/// by matching type and number, so this level will not hand it out. The manager is pushed
		/// onto m_regmanList, and RestoreRegisterLevel pops it.
		/// </summary>
		private void SetupNewRegisterLevel(params IRegister[] regsLocked)
		{
			IRegisterManager2 regman = null;
			if (m_regmanListUnused != null && m_regmanListUnused.Count > 0)
			{
				// use unused register manager
				regman = m_regmanListUnused[0];
				if (bVersionGreaterEqualV35800)					// incase of nested parallel jumps the unused register manager is not allways free
					m_regmanListUnused.RemoveAt(0);
			}
			else
			{
				// create a new register manager
				regman = CreateRegisterManager();
			}
			regman.Reset();

				
			if (regsLocked != null && regsLocked.Length > 0)
			{
				foreach (IRegister Reg in regsLocked)
				{
					foreach (IRegister Reg2 in regman.GetRegisterList(Reg.Type))
					{
						if (Reg2.Num == Reg.Num)
						{
							Reg2.Use();							
							break;
						}
					}
				}
			}
			
			m_regmanList.Add(regman);
		}
		
		/// <summary>
		/// Closes the top level, which needs at least two levels. The level below calls RemoveClone
		/// with the top one, then the top is popped and pooled for SetupNewRegisterLevel to reuse.
		/// </summary>
		private void RestoreRegisterLevel()
		{
			Assert(m_regmanList.Count >= 2, "Registermanager corrupted");
			m_regmanList[m_regmanList.Count - 2].RemoveClone(m_regmanList[m_regmanList.Count - 1]);
			IRegisterManager2 regmanOld = m_regmanList[m_regmanList.Count - 1];
			
			m_regmanList.RemoveAt(m_regmanList.Count - 1);
			
			// store old register manager for later use
			if (m_regmanListUnused == null)
				m_regmanListUnused = new List<IRegisterManager2>();
			m_regmanListUnused.Add(regmanOld);
		}

		/// <summary>
		/// Orders variables by data offset in the shared m_alSortedVariables, which is cleared on
		/// every call, so a list returned earlier changes on the next call. Two variables at the
		/// same offset make SortedList.Add throw ArgumentException.
		/// </summary>
		private SortedList<int, IVariable> SortVariables(IVariable[] vars)
		{
			if (m_alSortedVariables == null)
				m_alSortedVariables = new SortedList<int, IVariable>();
			
			m_alSortedVariables.Clear();
			
			foreach (IVariable var in vars)
				m_alSortedVariables.Add(var.DataLocation.Offset, var);
			
			return m_alSortedVariables;
		}
		
		// 465866: Incorrect code if calling methods
		private SortedList<int, IAssignmentExpression> SortInputAssigns(	ISignature signToCall,
										     IAssignmentExpression[] inputAssigns,
										     bool bCPPCompatible)
		{
			// Keys each input assignment so the returned list has a defined order.
			SortedList<int, IAssignmentExpression> alist = new SortedList<int, IAssignmentExpression> ();
			
			// CPP-compatible calls key each assignment by the offset of the variable it writes,
			// either the variable itself or the left side of a component access, so inputs come in
			// memory order.
			if (bCPPCompatible)
			{
				foreach (IAssignmentExpression assignment in inputAssigns)
				{
					IVariable var = null;
					IVariableExpression2 expVar = null;
					if (assignment.LValue is IVariableExpression2)
						expVar = assignment.LValue as IVariableExpression2;
					else if (assignment.LValue is ICompoAccessExpression)
						expVar = (assignment.LValue as ICompoAccessExpression).Left as IVariableExpression2;
					Assert(expVar != null, "Internal error");
					var = expVar.GetVariable(m_scope);
					alist.Add(var.DataLocation.Offset, assignment);
				}
			}
			else
			{
				// V3.4.5.20: Clang compatible METHODS
				int nIndex = 0;
				// Outside CPP-compatible mode the keys are a running index that keeps the given
				// order. For a method named "__MAIN", only the last assignment (the interface
				// pointer) is listed, under key 0; every earlier one is generated at once and its
				// result register freed.
				bool bMethodsClangcompatible = signToCall.POUType == Operator.Methods
					&& signToCall.Name == "__MAIN";
				for (int i = 0; i < inputAssigns.Length; i++)
				{
					IAssignmentExpression assignment = inputAssigns[i];

					if (!bMethodsClangcompatible ||
						(bMethodsClangcompatible && i == inputAssigns.Length - 1)) // last parameter is interface ptr
					{
						IVariableExpression2 expVar = assignment.LValue as IVariableExpression2;
						Assert(expVar != null, "Invalid native call");
#pragma warning disable
						IVariable var = expVar.GetVariable(m_scope);
#pragma warning restore
						alist.Add(nIndex, assignment);
						nIndex++;
					}
					else
					{
						IRegister RegInput = FrontEnd.Generate(inputAssigns[i]);
						FreeRegister(RegInput);
					}
				}
			}
			
			return alist;
		}

		#endregion

		#region Helper
		/// <summary>
		/// Rounds nValue up to the next multiple of nAlignment: Align(10,4) gives 12, and
		/// Align(12,4) stays 12. An alignment of zero throws DivideByZeroException.
		/// </summary>
		int Align(int nValue, int nAlignment)
		{
			if ((nValue % nAlignment) != 0)
			{
				nValue += nAlignment - (nValue % nAlignment);
			}
			return nValue;
		}
		#endregion
	}
}
