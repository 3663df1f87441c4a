using System;
using System.Diagnostics;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core;
using _3S.ElreVia.Utilities;
namespace PELTELOR.ElreVia.CodeSH
{
	public partial class SH : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndMisalignedAccess, IRiscBackEndExceptionInfo, IRiscBackEndDisassembler
	{
		#region IRiscBackEndCompileData members

		public IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit)
		{
			// From V3.58 on, only same-type string pairs return unchanged here. Other equal type
			// pairs go on to the extension logic further down.
			if (bVersionGreaterEqualV35800)
			{
				if (tcFrom == TypeClass.tcString && tcTo == TypeClass.tcString || 
				tcFrom == TypeClass.tcWString && tcTo == TypeClass.tcWString    )
					return RegSrc;
			}
			else if ( tcFrom == tcTo) 
				return RegSrc;

			if (tcFrom == TypeClass.tcBool && tcTo == TypeClass.tcBit)//handled
                return RegSrc;
	
			if (tcFrom == TypeClass.tcBit && tcTo == TypeClass.tcBool)//handled
                return RegSrc;
			if (Adapter.IsLType(tcFrom) && Adapter.IsLType(tcTo))
				return RegSrc;

			// is there a floating point processor?
			if (!FPU)
			{
				if (Adapter.IsReal(tcFrom) || Adapter.IsReal(tcTo))
				{
					Assert(false, "No FPU");
					return RegSrc;
				}
			}
		

			// check conversion type
			Assert(Adapter.IsScalar(tcFrom) && Adapter.IsScalar(tcTo), "Unsupported conversion type");
			Assert( !Adapter.IsString(tcFrom) && !Adapter.IsString(tcTo), "Unsupported conversion type");
			if (FPU && _32BitFPU)
			{
				Assert(!Adapter.IsReal(tcFrom) && !Adapter.IsReal(tcTo), "Unsupported conversion type");
			}

			// convert from smaller data type to 64 bit
			if (Adapter.IsLInteger(tcTo))//handled
			{
				Assert(!Adapter.IsReal(tcFrom), "Invalid conversion from (L)Real");
				// explicit conversion in V358: it is better to have well defined byte order in all registers
				if(bVersionGreaterEqualV35800 && !bImplicit && Adapter.GetTypeSize(tcFrom) < 4)
				{
					if(Adapter.IsSigned(tcFrom))
						CodeConvert(RegSrc, TypeClass.tcDInt, tcFrom, false);
					else
						CodeConvert(RegSrc, TypeClass.tcDWord, tcFrom, false);
				}

				if (Adapter.IsSigned(tcFrom))
				{
					if (bVersionGreaterEqualV35800 || IsExtendedSH2A())
					{
						IRegister RegHi = this.AllocateRegister(TypeClass.tcDWord);
						CodeMove(RegSrc, RegHi);
						// Shift Left Logical => the sign bit is shifted into T
						this.AppendInstruction((ushort)(0x4000 | (ushort)(RegHi.Num << 8)));
						// Subtract with carry from itself => all bits set to 0 or 1 depending on T
						this.AppendInstruction(MakeInstruction(3, RegHi.Num, RegHi.Num, 10));
						// 64-bit values are kept as a low register plus PartnerReg for the high
						// word. Callers must free the partner.
						RegSrc.PartnerReg = RegHi;

						return RegSrc;
					}
					else
					{
						this.Assert(false, "Conversion must be done external");
						return RegSrc;
					}
				}
				else// unsigned to lint: the high part is filled with 0
				{
					var HihgPart = this.AllocateRegister(TypeClass.tcDWord);
					RegSrc.PartnerReg = HihgPart;
					CodeLoadByteConstImmediate(0, HihgPart.Num);
					return RegSrc;
				}
			}

            // convert from 64 bit to smaller data types
			if (Adapter.IsLInteger(tcFrom)) 
			{
				Assert(!Adapter.IsReal(tcTo),"Invalid conversion to (L)Real");

				// Bool and Bit results must reflect the whole 64-bit value, so the low word is
				// combined with the high word before the 32-bit conversion.
				if (tcTo == TypeClass.tcBool || tcTo == TypeClass.tcBit) // shorten the result
					CodeOperator(Operator.Or, TypeClass.tcDWord, RegSrc, RegSrc.PartnerReg, ref RegSrc);
				if (Adapter.IsSigned(tcFrom))
					CodeConvert(RegSrc, TypeClass.tcDInt, tcTo, bImplicit);
				else
					CodeConvert(RegSrc, TypeClass.tcDWord, tcTo, bImplicit);

				// The high word is released here, so the returned register is a plain 32-bit
				// register.
				FreeRegister(RegSrc.PartnerReg);
				RegSrc.PartnerReg = null;
				return RegSrc;
			}

			// if conversion is implicit, do not extend
			if (bImplicit)
				return RegSrc;


			switch( tcTo )
			{
                case TypeClass.tcBool:
                case TypeClass.tcBit:
                    {
                        switch (tcFrom)
                        {
                            case TypeClass.tcByte:
                            case TypeClass.tcWord:
                            case TypeClass.tcDWord:
                            case TypeClass.tcSInt:
                            case TypeClass.tcInt:
                            case TypeClass.tcDInt:
                            case TypeClass.tcUSInt:
                            case TypeClass.tcUInt:
                            case TypeClass.tcUDInt:
                            case TypeClass.tcTime:
                            case TypeClass.tcDate:
                            case TypeClass.tcDateAndTime:
                            case TypeClass.tcTimeOfDay:
                            case TypeClass.tcReference:
                            case TypeClass.tcEnum:
                                {
                                    // load 0 into R0
                                    CodeLoadByteConstImmediate(0, R_0.Num);
                                    // cmp/hi: T is set if the value is not 0
                                    this.AppendInstruction(MakeInstruction(0x3, RegSrc.Num, R_0.Num, 6));
                                    CodeMoveT(RegSrc);
                                    return RegSrc;
                                }
                            default:
                                Assert(false, "Unsupported conversion!");
                                break;

                        }
                    }
                    break;
				case TypeClass.tcReal: 
				case TypeClass.tcLReal:
                    {

                        if (tcTo == TypeClass.tcLReal)
                            Assert(_64BitFPU, "Unsupported conversion!");

                        Assert(!Adapter.IsLInteger(tcFrom), "Unsupported conversion!");
                        // Conversion (L)Real <-> LReal is just a change of precision
                        if (_64BitFPU && Adapter.IsReal(tcFrom))
                            return RegSrc;

                        // Integer to real conversion moves the value into a new FPR. The source
                        // register is freed, so callers must use the returned register.
                        IRegister RegDest = AllocateRegister(tcTo);
                        CodeMoveToFPR(RegSrc, RegDest);
                        FreeRegister(RegSrc);
                        return RegDest;
                    }

				// convert to integer types
				case TypeClass.tcByte:
				case TypeClass.tcWord:
				case TypeClass.tcDWord:
				case TypeClass.tcSInt:
				case TypeClass.tcInt:
				case TypeClass.tcDInt:
				case TypeClass.tcUSInt:
				case TypeClass.tcUInt:
				case TypeClass.tcUDInt:
				case TypeClass.tcTime:
				case TypeClass.tcDate:
				case TypeClass.tcDateAndTime:
				case TypeClass.tcTimeOfDay:
				case TypeClass.tcReference:
				case TypeClass.tcEnum:
					switch (tcFrom)
					{
                        case TypeClass.tcBool:
                        case TypeClass.tcBit:
                            {
                                // load 0 into R0
                                CodeLoadByteConstImmediate(0, R_0.Num);
                                // cmp/hi: T is set if the value is not 0
                                this.AppendInstruction(MakeInstruction(0x3, RegSrc.Num, R_0.Num, 6));
                                CodeMoveT(RegSrc);
                                return RegSrc;
                            }
						case TypeClass.tcByte:
						case TypeClass.tcWord:
						case TypeClass.tcDWord:
						case TypeClass.tcSInt:
						case TypeClass.tcInt:
						case TypeClass.tcDInt:
						case TypeClass.tcUSInt:
						case TypeClass.tcUInt:
						case TypeClass.tcUDInt:
						case TypeClass.tcTime:
						case TypeClass.tcDate:
						case TypeClass.tcDateAndTime:
						case TypeClass.tcTimeOfDay:
						case TypeClass.tcReference:
						case TypeClass.tcEnum:
						{
							int nFromSize = Adapter.GetTypeSize(tcFrom);
							int nToSize = Adapter.GetTypeSize(tcTo);
							bool bFromSigned = Adapter.IsSigned(tcFrom);
							bool bToSigned = Adapter.IsSigned(tcTo);
							// A signed source going to a wider unsigned type is first
							// sign-extended and then zero-extended to the target width, for
							// example SINT -1 becomes UINT 0xFFFF.
							if (nFromSize < nToSize) //convert from smaller integer type to larger
							{
								if (bFromSigned)
								{
									CodeSignExtension(RegSrc, tcFrom); //sign extend
									if (!bToSigned)
										CodeZeroExtension(RegSrc, tcTo); //and zero out the higher bits
								}
								else
									CodeZeroExtension(RegSrc, tcFrom); //zero extend
							}
							else //convert from larger integer type to smaller - is just a truncation of the higher bits, so we can sign/zero extend depending on the target type
							{
								if (bToSigned)
									CodeSignExtension(RegSrc, tcTo);
								else
									CodeZeroExtension(RegSrc, tcTo);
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

			return RegSrc;
		}

		public IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd)
		{
			// 64 bit not supported
			if (Adapter.IsLType(tc))
				return null;

			JumpTable jt = new JumpTable(tc, lStart, lEnd);

			// Limit code size of the jump table.
			// If the jump table gets larger, the compiler can still build an if-else cascade or a binary search
			if (jt.CodeSize > 0xffe)
				return null;	// no appropriate jump table

			return jt;
		}

		public void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable rjt)
		{
			JumpTable jt = rjt as JumpTable;
			TypeClass tc = jt.TypeClass;

			Assert(!Adapter.IsLType(tc), "64 bit data types not support for a jump table");

			String labelEnd = m_adapter.MakeUniqueLabel("END_JT");
			
			// substract the switch start value from the switch expression
			IRegister RegJump = RegSwitch;
			if (jt.Start != 0)
			{
				RegJump = AllocateRegister(tc);
				if (CodeOperatorConst(Operator.Sub, tc, RegSwitch, jt.Start, ref RegJump, false) == false)
				{
					CodeLoadConstant(jt.Start, tc, RegJump);
					CodeOperator(Operator.Sub, tc, RegSwitch, RegJump, ref RegJump);
				}
			}

			// check if the index is in range and jump accordingly
			IRegister RegJTMax = AllocateRegister(tc);
			// The bound is Length - 1 and the compare is unsigned, so an index that went negative
			// after subtracting Start wraps to a large value and also takes the default branch.
			CodeLoadConstant(jt.Length - 1, TypeClass.tcDWord, RegJTMax);

			CodeJump(Operator.Greater, TypeClass.tcDWord, RegJump, RegJTMax, labelEnd); //implement default

            // save PR in R0
            this.AppendInstruction(0x002A);

            // bsr over the jump table, PR then holds the start of the table
            this.AppendInstruction(MakeInstruction(11, jt.CodeSize >> 1), (uint)(jt.CodeSize + 4)).SetAlignment(true);

			this.AppendInstruction(OC_SH_NOP);		// nop in the delay slot

            // Append the jumptable item
            if (this.bVersionGreaterEqualV33010)
            {
			    this.AppendInstruction(jt);
            }
            else
            {
                ((IRiscCompiledCode)m_code).AppendEntry(jt);
            }

			jt.UseLabels(m_code);

			// load the start of the table from PR and restore PR from R0
			this.AppendInstruction(MakeInstruction(0, RegJTMax.Num, 2, 10));
			this.AppendInstruction(0x402A);
			// load the table entry and add it to the table start
			CodeLoad(TypeClass.tcDInt, RegJTMax, RegJump, 0, RegJump, 4);
			CodeOperator(Operator.Add, TypeClass.tcDInt, RegJTMax, RegJump, ref RegJTMax);
			// jmp @Rn
			this.AppendInstruction(MakeInstruction(4, RegJTMax.Num, 2, 11), 4);

            this.AppendInstruction(OC_SH_NOP);

			// mark the end of the table
			DefineLabel(labelEnd);


			// free allocated registers
			if (RegJump != RegSwitch)
				FreeRegister(RegJump);

			FreeRegister(RegJTMax);
		}

		public void CodeLoadAddress(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale)
		{
			if (RegIndex == null && nOffset == 0)
			{
				CodeMove(RegBase, RegDest);
			}
			else
			{
				// The index is scaled in place, so RegIndex is modified.
				CodeShiftIndexRegister(RegIndex, nScale);

				// add index to Base address
				if (RegIndex != null)
				{
					CodeOperator(Operator.Add, TypeClass.tcDInt, RegBase, RegIndex, ref RegDest);
					RegBase = RegDest; //the calculated address now resides in RegDest, so it must be used as base from here on
				}


				// The second test covers a zero offset where the result still has to be copied
				// into RegDest.
				if (nOffset != 0 || RegBase != RegDest)
				{
					// ADD #imm only takes a signed 8-bit value. Larger offsets are loaded into a
					// temporary register first.
					if ( ! FitsInSigned8((uint)nOffset) )
					{						
							IRegister RegCons = AllocateRegister(TypeClass.tcDInt);
							CodeLoad32BitIntegerConstant((uint)nOffset, RegCons.Num, false, -1);

							CodeOperator(Operator.Add, TypeClass.tcDInt, RegBase, RegCons, ref RegDest);
							FreeRegister(RegCons);
					}
					else
					{
						CodeMove(RegBase, RegDest);
						if (nOffset != 0)
							AppendInstruction(MakeInstruction(7, RegDest.Num,  (byte)nOffset));
                        }
                    }
                }
            }

            public void CodeIncrement(IRegister Reg, byte byCount)
            {
                ushort instr = 0x7000;
                // byCount is the 8-bit immediate of ADD #imm,Rn, and the CPU sign-extends it, so
                // 0xFF decrements by one.
                instr += byCount;
                ushort reg = (ushort)(((ushort)Reg.Num) << 8);
                instr |= reg;
                AppendInstruction(instr);
            }

		public void CodeMove(IRegister RegSource, IRegister RegDest)
		{
			if (RegDest == RegSource)
				return;

			if (RegSource.Type == RegisterType.FPR)
			{
				Assert(FPU, "No FPU");
				Assert(RegDest.Type == RegisterType.FPR, "Incompatible register type");
				AppendInstruction(MakeInstruction(0xF, RegDest.Num, RegSource.Num, 12));
			}
			else
			{
				Assert(RegDest.Type == RegisterType.GPR, "Incompatible register type");
				AppendInstruction(MakeInstruction(6, RegDest.Num, RegSource.Num, 3));
			}

			// A 64-bit value moves its high word as well, so both operands must carry a partner
			// register.
			if (RegSource.PartnerReg != null)
			{
				Assert(RegDest.PartnerReg != null, "Incompatible register type");
				CodeMove(RegSource.PartnerReg, RegDest.PartnerReg);
			}
		}

		public void DefineBreakpoint(IExprement expr)
		{
			m_code.DefineBreakpoint(expr);

			if (Code4 != null)
			{
				IBreakpoint2 bp2 = Code4.PendingBreakpoint as IBreakpoint2;

				// Records which data area is currently loaded, so the debugger can restore the
				// global-data register at this breakpoint. An area below zero means none, and the
				// offset stays 0.
				bp2.AreaGPRegister = m_globaldatainfo.CurrentLoadedArea;
				bp2.OffsetGPRegister = 0;
				if (m_globaldatainfo.CurrentLoadedArea >= 0)
					bp2.OffsetGPRegister = m_globaldatainfo.CurrentLoadedAddress;
			}
		}

		public void DefineBeforeCallBreakpoint(ICallExpression call)
		{
			if (Code5 != null)
				Code5.DefineBeforeCallBreakpoint(call);
		}

		public bool HasDirectAccess(TypeClass tc, Access access)
		{
			return true;
		}

		public void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
		{
			Assert(false, "Direct memory access possible");
			return;

		}

		/// <summary>
		/// Maps a little-endian bit number to the bit number inside the byte that holds it under
		/// big-endian order. For a 4-byte value, bit 3 becomes 27 and bit 26 becomes 2. For 8 bytes
		/// the two 32-bit halves also swap, so bit 40 becomes 8. Sizes 0 and 1 are returned
		/// unchanged.
		/// </summary>
		private int GetMotorolaBitNr(int nTypeSize, int nBitNr)
		{

			switch(nTypeSize)
			{
				case 2:
					int nToAdd = 8;
					if (nBitNr >= 8)
						nToAdd = -8;
					nBitNr += nToAdd;
					break;
				case 4:
					int nToAdd2 = 0;
					if (nBitNr >= 24)
						nToAdd2 = -24;
					else if (nBitNr >= 16)
						nToAdd2 = -8;
					else if (nBitNr >= 8)
						nToAdd2 = 8;
					else
						nToAdd2 = 24;
					nBitNr += nToAdd2;
					break;
				case 8:
					if (nBitNr >= 32)
						return GetMotorolaBitNr(4, nBitNr - 32);
					else
						return 32 + GetMotorolaBitNr(4, nBitNr);
				case 0:
				case 1:
					break;
				default:
					Assert(false, "Invalid type size");
					break;
			}

			return nBitNr;



		}

		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)//obsolete, replaced by the overload with tc
		{
			System.Diagnostics.Debug.Assert(false, "Use of obsolete function CodeMemoryBitAccess"); //the overload with tc should be used
		}

		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc)
		{
			if ((m_cpu == SH_CPU.SH_2A) || (m_cpu == SH_CPU.SH_2A_Ex))
			{
				CodeSH2AMemoryBitAccess(RegSrc, RegDest, access, nBitNr, tc);
				return;
			}

			Assert(nBitNr < 64 && nBitNr >= 0, "Bit number > 64");
			// This remap must run before nByteNr is derived, because the byte offset is taken from
			// the mapped bit number.
			if(this.MotorolaByteOrder)
				nBitNr = this.GetMotorolaBitNr(m_adapter.GetTypeSize(tc), nBitNr);


			bool bRestoreGBRNeeded = false;
			IRegister RegTemp = null;
			ushort nWord = 0;

			// Calc byte nr / offset from nBitNr
			byte nByteNr = (byte)(nBitNr / 8);

			byte nMask = 0;
			ushort Instr = 0;
			// Three ways of forming the address. If GBR is known to be zero, R0 holds the address
			// and the byte offset. If GBR may stay clobbered, GBR takes the address and R0 takes
			// the byte offset. Otherwise GBR is saved in RegTemp, set to zero and restored at the
			// end. In every path the @(R0,GBR) byte instructions below reach the target byte.
			if (m_bGBRAlwaysZero)
			{
				// load address to access to R_0
				if (access == Access.Read) // RegSrc is the address register in this case
					CodeMove(RegSrc, R_0);
				else
					CodeMove(RegDest, R_0);
				

				// add byte offset if needed
				if (nByteNr > 0)
				{
					//add #bbb,R0
					Instr = 0x7000;
					ushort RegNum = (ushort) (((ushort)R_0.Num) << 8);
					Instr = (ushort)(Instr | RegNum | nByteNr);

					AppendInstruction(Instr);
				}
			}
			else if (bVersionGreaterEqualV33010 && !m_bRestoreGBR)
			{
				// load address to access into GBR
				if (access == Access.Read) // RegSrc is the address register in this case
					AppendInstruction(MakeInstruction(0x4, RegSrc.Num, 0x1, 14));
				else
					AppendInstruction(MakeInstruction(0x4, RegDest.Num, 0x1, 14));

				// load byte offset into R_0
				AppendInstruction(MakeInstruction(0xE, R_0.Num, nByteNr));
			}
			else
			{
				bRestoreGBRNeeded = true;

				// load 0 into R_0
				CodeLoadByteConstImmediate(0, R_0.Num);

				// store the GBR register which might hold a data area pointer
				RegTemp = AllocateRegister(TypeClass.tcDInt);
				AppendInstruction(MakeInstruction(0, RegTemp.Num, (byte)0x1, 2));

				// set GBR to 0 (R_0 used as an intermediate register)
				AppendInstruction(MakeInstruction(0x4, R_0.Num, 0x1, 14));

				// add byte offset if needed
				if (nByteNr > 0)
				{
					nWord = MakeInstruction(0x7, R_0.Num, 0, 0);
					nWord |= nByteNr;
					
					AppendInstruction(nWord);//add byte offset to R_0				
				}

				// add address to access to R_0
				if (access == Access.Read) // RegSrc is the address register in this case
					AppendInstruction(MakeInstruction(0x3, R_0.Num, RegSrc.Num, 12));
				else
					AppendInstruction(MakeInstruction(0x3, R_0.Num, RegDest.Num, 12));
			}


			switch(access)
			{
				case Access.Read:
					// Example: bit 11 gives byte offset 1 and mask 0x08.
					nMask = (byte) (1 << (nBitNr % 8));

					nWord = MakeInstruction(0xC, 0xC, 0, 0);
					nWord |= nMask;

					AppendInstruction(nWord); // tst.b mask,@(R0,GBR)

					// TST sets T when the masked bit is zero, so the value of T is inverted before
					// it is copied to RegDest.
					CodeMoveT(R_0);

					// invert the result, T is set if the bit is 0
					AppendInstruction(MakeInstruction(0xC, 0xA, R_0.Num, 1));
					CodeMove(R_0, RegDest);
					break;
				case Access.Write:
				case Access.Set:
				case Access.Reset:
				{
					IRegister RegAndTemp = AllocateRegister(TypeClass.tcDWord);
					string bitISset = Adapter.MakeUniqueLabel("__SetResetLabel__");
					// Jumps to the label when RegSrc meets the condition given by the flag. For
					// Set and Reset the jump skips the memory update. For Write it selects the AND
					// path that clears the bit.
					CodeJump(RegSrc, bitISset, true);

					switch (access)
					{
						case Access.Set:
							nMask = (byte) (1 << (nBitNr % 8));
							nWord = MakeInstruction(0xC, 0xF, 0, 0);
							nWord |= nMask;
							AppendInstruction(nWord); // or.b mask,@(R0,GBR)
							DefineLabel(bitISset);
							break;
						case Access.Reset:
							// The inverted mask keeps every bit except the target bit. The byte
							// cast drops the upper bits produced by the complement.
							nMask = (byte) ~(1 << (nBitNr % 8));
							nWord = MakeInstruction(0xC, 0xD, 0, 0);
							nWord |= nMask;
							AppendInstruction(nWord); // and.b mask,@(R0,GBR)
							DefineLabel(bitISset);
							break;
						case Access.Write:
						{
							nMask = (byte) (1 << (nBitNr % 8));
							nWord = MakeInstruction(0xC, 0xF, 0, 0);
							nWord |= nMask;
							AppendInstruction(nWord); // or.b mask,@(R0,GBR)

							string goboth = Adapter.MakeUniqueLabel("__SRBackendLabel2__");
							CodeJump(goboth);

							DefineLabel(bitISset);

							nMask = (byte) ~(1 << (nBitNr % 8));
							nWord = MakeInstruction(0xC, 0xD, 0, 0);
							nWord |= nMask;
							AppendInstruction(nWord); // and.b mask,@(R0,GBR)

							DefineLabel(goboth);
							break;
						}
					}

					FreeRegister(RegAndTemp);
					break;
				}
				default:
					break;
			}

			// Restore GBR register because we may stored a data area pointer in it
			if (bRestoreGBRNeeded)
			{
				AppendInstruction(MakeInstruction(0x4, RegTemp.Num, 0x1, 14));

				FreeRegister(RegTemp);

			}
			return;

		}




		public void CodeSH2AMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc)
		{
			Assert(nBitNr < 64 && nBitNr >= 0, "Bit number > 64");
			if(this.MotorolaByteOrder)
				nBitNr = this.GetMotorolaBitNr(m_adapter.GetTypeSize(tc), nBitNr);


			// Calc byte nr / offset from nBitNr
			byte nByteNr = (byte)(nBitNr / 8); //byte-offset
			// Example: bit 19 gives byte offset 2 and bit 3. In this instruction the displacement
			// is a byte offset applied to Rn.
			nBitNr %= 8; //bit-offset

			uint a;

			switch(access)
			{
				case Access.Read:
					// bld.b #3,@(63,Rn)
					a = 0x30093000;
					BitHelper.SetBits(ref a, 24, 4, RegSrc.Num);
					BitHelper.SetBits(ref a, 20, 3, (uint)nBitNr);
					BitHelper.SetBits(ref a, 0, 12, nByteNr);
					AppendInstruction(new Instruction32Entry( a ));
					CodeMoveT(RegDest);
					break;

				case Access.Write:
				case Access.Set:
				case Access.Reset:
				{
					string mbftlabel = Adapter.MakeUniqueLabel("__SetResetLabel__");
					CodeJump(RegSrc, mbftlabel, true);

					switch (access)
					{
						case Access.Set:
						{
							// *Dst bit/flag = 1;
							// bset.b #3,@(63,Rn)
							a = 0x30091000;
							BitHelper.SetBits(ref a, 24, 4, RegDest.Num);
							BitHelper.SetBits(ref a, 20, 3, (uint)nBitNr);
							BitHelper.SetBits(ref a, 0, 12, nByteNr);
							AppendInstruction(new Instruction32Entry( a ));
							DefineLabel(mbftlabel);
							break;
						}
						case Access.Reset:
						{
							// *Dst bit/flag = 0;
							// bclr.b #3,@(63,Rn)
							a = 0x30090000;
							BitHelper.SetBits(ref a, 24, 4, RegDest.Num);
							BitHelper.SetBits(ref a, 20, 3, (uint)nBitNr);
							BitHelper.SetBits(ref a, 0, 12, nByteNr);
							AppendInstruction(new Instruction32Entry( a ));
							DefineLabel(mbftlabel);
							break;
						}
						case Access.Write:
						{
							// *Dst bit/flag = 1;
							// bset.b #3,@(63,Rn)
							a = 0x30091000;
							BitHelper.SetBits(ref a, 24, 4, RegDest.Num);
							BitHelper.SetBits(ref a, 20, 3, (uint)nBitNr);
							BitHelper.SetBits(ref a, 0, 12, nByteNr);
							AppendInstruction(new Instruction32Entry( a ));

							string mbftlabel2 = Adapter.MakeUniqueLabel("__SRBackendLabel2__");
							CodeJump(mbftlabel2);

							DefineLabel(mbftlabel);
							// *Dst bit/flag = 0;
							// bclr.b #3,@(63,Rn)
							a = 0x30090000;
							BitHelper.SetBits(ref a, 24, 4, RegDest.Num);
							BitHelper.SetBits(ref a, 20, 3, (uint)nBitNr);
							BitHelper.SetBits(ref a, 0, 12, nByteNr);
							AppendInstruction(new Instruction32Entry( a ));

							DefineLabel(mbftlabel2);
							break;
						}
					}
					break;
				}
			}

			return;

		}

		#region IRegister Members

		public IRegister FramePointer
		{
			get { return R_FP; }
		}

		#endregion

			#region IRiscBackEndCode Members

		public string DefineLabel(string stLabel)
		{
			// we jumped away or labeled area -> invalidate save info
			m_globaldatainfo.Invalidate();
			return  m_code.DefineLabel(stLabel);
		}

		#region IRiscCallingConvention Members

		public int StackDisplacement
		{
			get { return 8; }
		}

		public int ParameterDisplacement
		{
			get { return 0; }
		}

		public bool MotorolaByteOrder
		{
			get { return m_Options.MotorolaByteOrder; } 
		}

		#endregion

		#region IRiscRegisterConvention Members

		public IRegister StackPointer
		{
			get { return R_SP; }
		}

		public IRegister InstancePointer
		{
			get { m_bInstancePointerUsed = true; return R_IP; }
		}

		#endregion

		#endregion

		#endregion

		#region SH backend

		#region IRegisterManager Members

		public void FreeRegister(IRegister Reg)
		{
			RegMan.FreeRegister(Reg);
		}

		public bool CheckRegisterManager()
		{
			// do some checks and return result. if false, there was an error, and
			// the compiler will throw its hands up in helplessness.
			if (!RegMan.CheckState())
			{
				// pass on an error to user
				Assert(false, "Register not freed");
				return false;
			}
			return true;
		}

		#endregion

			#region IRiscBackEndCompileData Members

		public void AppendComment(string stComment)
		{
			 ((IRiscCompiledCode)m_code).AppendEntry(new StringEntry(StringEntryType.Comment, ";" + stComment));
		}

		public void AppendError(string stError)
		{
			((IRiscCompiledCode)m_code).AppendEntry(new StringEntry(StringEntryType.Error, stError));
		}

		/// <summary>
		/// Does not throw. The error is reported only when m_bAssert is set, and code generation
		/// continues, so every caller returns a fallback value after a failed check.
		/// </summary>
		public void Assert(bool bAssert, string stError)
		{
			if ( !bAssert )
			{
				if (m_bAssert)
				{
					if (!Adapter.AddError("Internal Error (SH): " + stError))
						((IRiscCompiledCode)m_code).AppendEntry(new StringEntry(StringEntryType.Error, "Internal Error (SH): " + stError));
				}
			}
		}

		#endregion

		#endregion

	}

}
