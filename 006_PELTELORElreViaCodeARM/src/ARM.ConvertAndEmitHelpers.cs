namespace PELTELOR.ElreVia.CodeARM {
	using System;
	using System.Diagnostics;

	using _3S.ElreVia.Core.LanguageModel;
	using _3S.ElreVia.Utilities;

	public partial class ARM : IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7,
		IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, IRiscBackEndDisassembler,
		IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, ITryCatchBackEnd, IAtomicLoadStore64BackEnd {

		public bool CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst) {
			if (!Adapter.IsScalar(tc) || Adapter.IsReal(tc) && !bFPU(tc))
				//Only scalars
				return false;

			if (bOp1IsConst && !Adapter.IsCommutative(op))
				return false;

			Int64Union Dest = default(Int64Union);
			Dest.m_long = l;
			if (Adapter.IsReal(tc)) {
				if (CodeFPUOperatorConst(op, tc, Reg1, Dest, RegDest, bOp1IsConst))
					return true;
				else
					//Operation not yet implemented
					return false;
			}

			if (Dest.m_ulong > 127)
				return false;

			bool bLType = Adapter.IsLType(tc);
			byte by0 = Dest.m_byte0;
			switch (op) {
			case Operator.ADD:
			case Operator.SUB:
			case Operator.AND:
			case Operator.AND_EQ:
			case Operator.OR:
			case Operator.OR_EQ:
			case Operator.XOR:
			case Operator.XOR_EQ:
			case Operator.INC_EQ:
			case Operator.DEC_EQ:
				if (bLType) return false;
				uint InstrADD = MakeEmptyInstruction(SA_COP_AL);
				uint uiRd = RegDest.Num << 12;
				uint uiRn = Reg1.Num << 16;
				uint uiOp2 = by0;
				uint uiOpcode = 0;
				switch (op) {
				case Operator.ADD:
				case Operator.INC_EQ:
					uiOpcode = 0x28 << 20;
					break;
				case Operator.SUB:
				case Operator.DEC_EQ:
					uiOpcode = 0x24 << 20;
					break;
				case Operator.OR:
				case Operator.OR_EQ:
					uiOpcode = 0x38 << 20;
					break;
				case Operator.AND:
				case Operator.AND_EQ:
					uiOpcode = 0x20 << 20;
					break;
				case Operator.XOR:
				case Operator.XOR_EQ:
					uiOpcode = 0x22 << 20;
					break;
				default:
					Assert(false, "Unknown operator");
					break;
				}
				AppendInstruction(InstrADD | uiRd | uiRn | uiOp2 | uiOpcode);
				return true;
			case Operator.SHL:
			case Operator.SAR:
				if ((by0 > 31) || bLType)
					return false;

				if (by0 == 0) {
					CodeMove(Reg1, RegDest);
					return true;
				}

				uint InstrLSL = MakeEmptyInstruction(SA_COP_AL);
				uint uiRd1 = RegDest.Num << 12;
				uint uiRm = Reg1.Num;
				uint uiShift = (uint)by0 << 7;
				uint uiShiftOp = 0;
				if (op == Operator.SHL)
					uiShiftOp = 0xD << 21;
				else if (Adapter.IsSigned(tc))
					uiShiftOp = 0xD << 21 | 1 << 6;
				else
					uiShiftOp = 0xD << 21 | 1 << 5;
				AppendInstruction(InstrLSL | uiRd1 | uiRm | uiShift | uiShiftOp);
				if (op == Operator.SHL)
					//Necessary to perform sign extension
					if (tc == TypeClass.INT || tc == TypeClass.SINT)
						CodeSignExtend(RegDest, tc);
				return true;

			case Operator.EQ:
			case Operator.NE:
			case Operator.GE:
			case Operator.GT:
			case Operator.LE:
			case Operator.LT:
			case Operator.CMP_LT:
			case Operator.CMP_GT:
			case Operator.CMP_LE:
			case Operator.CMP_GE:
			case Operator.CMP_EQ:
			case Operator.CMP_NE:
				//First of all set the condition bits
				if (bLType) return false;
				uint Instr = MakeEmptyInstruction(SA_COP_AL);
				uint uiRn1 = Reg1.Num << 16;
				uint op1 = 0x15 << 20 | 1 << 25;
				uint uiLit2 = by0;
				AppendInstruction(Instr | uiRn1 | op1 | uiLit2);
				byte byC1 = 0;
				byte byC0 = 0;
				switch (op) {
				case Operator.EQ:
				case Operator.CMP_EQ:
					byC1 = SA_COP_EQ;
					byC0 = SA_COP_NE;
					break;
				case Operator.NE:
				case Operator.CMP_NE:
					byC1 = SA_COP_NE;
					byC0 = SA_COP_EQ;
					break;
				case Operator.GT:
				case Operator.CMP_GT:
					if (!Adapter.IsSigned(tc)) {
						byC1 = SA_COP_HI;
						byC0 = SA_COP_LS;
					} else {
						byC1 = SA_COP_GT;
						byC0 = SA_COP_LE;
					}

					break;
				case Operator.GE:
				case Operator.CMP_GE:
					if (!Adapter.IsSigned(tc)) {
						byC1 = SA_COP_HS;
						byC0 = SA_COP_LO;
					} else {
						byC1 = SA_COP_GE;
						byC0 = SA_COP_LT;
					}

					break;
				case Operator.LT:
				case Operator.CMP_LT:
					if (!Adapter.IsSigned(tc)) {
						byC1 = SA_COP_LO;
						byC0 = SA_COP_HS;
					} else {
						byC1 = SA_COP_LT;
						byC0 = SA_COP_GE;
					}

					break;
				case Operator.LE:
				case Operator.CMP_LE:
					if (!Adapter.IsSigned(tc)) {
						byC1 = SA_COP_LS;
						byC0 = SA_COP_HI;
					} else {
						byC1 = SA_COP_LE;
						byC0 = SA_COP_GT;
					}

					break;
				}

				Instr = MakeEmptyInstruction(byC1);
				uint uiRd2 = RegDest.Num << 12;
				uint op2 = 0x3A << 20 | 1 << 25 | 1;
				AppendInstruction(Instr | uiRd2 | op2);
				Instr = MakeEmptyInstruction(byC0);
				op2 = 0x3A << 20 | 1 << 25;
				AppendInstruction(Instr | uiRd2 | op2);
				return true;
			default:
				return false;
			}
		}

		public IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit) {
			if (bVersionGreaterEqualV35800) {
				if ((tcFrom == TypeClass.STRING && tcTo == TypeClass.STRING) || (tcFrom == TypeClass.WSTRING && tcTo == TypeClass.WSTRING))
					return RegSrc;
			} else {
				if (tcFrom == tcTo)
					return RegSrc;
			}

			if (tcFrom == TypeClass.BOOL && tcTo == TypeClass.BIT)
				return RegSrc;
			if (tcFrom == TypeClass.BIT && tcTo == TypeClass.BOOL)
				return RegSrc;
			if (Adapter.IsLInteger(tcFrom) && Adapter.IsLInteger(tcTo))
				return RegSrc;
			if (Adapter.IsReal(tcFrom) && bFPU(tcFrom) || Adapter.IsReal(tcTo) && bFPU(tcTo)) {
				return CodeFPUConvert(RegSrc, tcFrom, tcTo, bImplicit);
			}

			Assert(!Adapter.IsReal(tcFrom) && !Adapter.IsReal(tcTo), "Unsupported conversion type");
			Assert(Adapter.IsScalar(tcFrom) && Adapter.IsScalar(tcTo), "Unsupported conversion type");
			Assert(!Adapter.IsString(tcFrom) && !Adapter.IsString(tcTo), "Unsupported conversion type");
			if (Adapter.IsLType(tcTo)) {
				if (bVersionGreaterEqualV35800) {
					if (!bImplicit && Adapter.GetTypeSize(tcFrom) < 4) {
						//These cases we sign or zero extent before conversion - as we could have lazy expressions
						if (Adapter.IsSigned(tcFrom))
							CodeConvert(RegSrc, TypeClass.DINT, tcFrom, false);
						else
							CodeConvert(RegSrc, TypeClass.UDINT, tcFrom, false);
					}
				}

				IRegister RegTarget;
				bool bAllocateTarget;
				if (Adapter.IsSigned(tcFrom)) {
					if (bVersionGreaterEqualV35800) {
						//RegSrc is considered lower, allocate a new higher
						RegTarget = AllocateRegister(TypeClass.WORD);
						bAllocateTarget = RegTarget.Num < RegSrc.Num || MotorolaByteOrder && RegTarget.Num > RegSrc.Num;
						if (bVersionGreaterEqualV351000) {
							bAllocateTarget = RegTarget.Num < RegSrc.Num && !MotorolaByteOrder || MotorolaByteOrder && RegTarget.Num > RegSrc.Num;
						}

						if (bAllocateTarget) {
							RegTarget.PartnerReg = RegSrc;
							CodeMove(RegSrc, RegTarget);
							if (!CodeOperatorConst(Operator.SAR, TypeClass.DINT, RegSrc, 31, ref RegSrc, false))
								Assert(false, "Invalid operator usage");
							return RegTarget;
						} else {
							CodeMove(RegSrc, RegTarget);
							if (!CodeOperatorConst(Operator.SAR, TypeClass.DINT, RegTarget, 31, ref RegTarget, false))
								Assert(false, "Invalid operator usage");

							RegSrc.PartnerReg = RegTarget;
							return RegSrc;
						}
					} else {
						Assert(false, "Conversion must be done external");
						return RegSrc;
					}
				} else {
					//RegSrc is considered lower, allocate a new higher
					RegTarget = AllocateRegister(TypeClass.WORD);
					bAllocateTarget = RegTarget.Num < RegSrc.Num || MotorolaByteOrder && RegTarget.Num > RegSrc.Num;
					if (bVersionGreaterEqualV351000) {
						bAllocateTarget = RegTarget.Num < RegSrc.Num && !MotorolaByteOrder || MotorolaByteOrder && RegTarget.Num > RegSrc.Num;
					}

					if (bAllocateTarget) {
						RegTarget.PartnerReg = RegSrc;
						//Just move target and clear the new higher
						CodeMove(RegSrc, RegTarget);
						CodeLoadConstant(0, RegSrc, false, -1);
						return RegTarget;
					} else {
						CodeLoadConstant(0, RegTarget, false, -1);
						RegSrc.PartnerReg = RegTarget;
						return RegSrc;
					}
				}
			}

			//The target is no L type
			if (Adapter.IsLType(tcFrom)) {
				//Apply an OR to the lower and higher parts
				//(no upconvert required because now done by the actual CAST operation)
				if ((uint)tcTo <= (uint)TypeClass.BIT)
					CodeOperator(Operator.OR, TypeClass.UDINT, RegSrc, RegSrc.PartnerReg, ref RegSrc);

				//Convert the lower part to the target type, includig sign extension
				if (Adapter.IsSigned(tcFrom))
					CodeConvert(RegSrc, TypeClass.DINT, tcTo, bImplicit);
				else
					CodeConvert(RegSrc, TypeClass.UDINT, tcTo, bImplicit);
				//Free the partnerreg, tc doesn't matter
				FreeRegister(RegSrc.PartnerReg);
				RegSrc.PartnerReg = null;
				return RegSrc;
			}

			if (bImplicit)
				return RegSrc;
			switch (tcTo) {
			case TypeClass.BOOL:
			case TypeClass.BIT:
				switch (tcFrom) {
				case TypeClass.USINT:
				case TypeClass.UINT:
				case TypeClass.UDINT:
				case TypeClass.SINT:
				case TypeClass.INT:
				case TypeClass.DINT:
				case TypeClass.BYTE:
				case TypeClass.WORD:
				case TypeClass.DWORD:
				case TypeClass.TIME:
				case TypeClass.DATE:
				case TypeClass.DATETIME:
				case TypeClass.TOD:
				case TypeClass.CHAR:
				case TypeClass.WCHAR:
					//movs rx,rx
					//movne rx,#1
					uint InstrTST = MakeEmptyInstruction(SA_COP_AL);
					InstrTST = InsertBits(InstrTST, 0x1B, 20, 5);
					InstrTST = InsertBits(InstrTST, RegSrc.Num, 0, 4);
					InstrTST = InsertBits(InstrTST, RegSrc.Num, 12, 4);
					AppendInstruction(InstrTST);
					InstrTST = MakeEmptyInstruction(SA_COP_NE);
					uint d = RegSrc.Num << 12;
					uint s = 0x3A << 20 | 1 << 25 | 1;
					AppendInstruction(InstrTST | d | s);
					return RegSrc;
				default:
					Assert(false, "Unsupported conversion!");
					break;
				}

				break;
			case TypeClass.USINT:
			case TypeClass.UINT:
			case TypeClass.UDINT:
			case TypeClass.SINT:
			case TypeClass.INT:
			case TypeClass.DINT:
			case TypeClass.BYTE:
			case TypeClass.WORD:
			case TypeClass.DWORD:
			case TypeClass.TIME:
			case TypeClass.DATE:
			case TypeClass.DATETIME:
			case TypeClass.TOD:
			case TypeClass.CHAR:
			case TypeClass.WCHAR:
				switch (tcFrom) {
				case TypeClass.BOOL:
				case TypeClass.BIT:
					uint Instr = MakeEmptyInstruction(SA_COP_AL);
					Instr = InsertBits(Instr, 0x1B, 20, 5);
					Instr = InsertBits(Instr, RegSrc.Num, 0, 4);
					Instr = InsertBits(Instr, RegSrc.Num, 12, 4);
					AppendInstruction(Instr);
					Instr = MakeEmptyInstruction(SA_COP_NE);
					uint d1 = RegSrc.Num << 12;
					uint s1 = 0x3A << 20 | 1 << 25 | 1;
					AppendInstruction(Instr | d1 | s1);
					return RegSrc;
				case TypeClass.USINT:
				case TypeClass.UINT:
				case TypeClass.UDINT:
				case TypeClass.SINT:
				case TypeClass.INT:
				case TypeClass.DINT:
				case TypeClass.BYTE:
				case TypeClass.WORD:
				case TypeClass.DWORD:
				case TypeClass.TIME:
				case TypeClass.DATE:
				case TypeClass.DATETIME:
				case TypeClass.TOD:
				case TypeClass.CHAR:
				case TypeClass.WCHAR:
					int nFromSize = Adapter.GetTypeSize(tcFrom);
					int nToSize = Adapter.GetTypeSize(tcTo);
					bool bSignedFrom = Adapter.IsSigned(tcFrom);
					bool bSignedTo = Adapter.IsSigned(tcTo);
					if (nFromSize < nToSize) {
						if (bSignedFrom) {
							//Make sign ext
							CodeSignExtend(RegSrc, tcFrom);
							//If the target is defined unsigned, exteded again
							if (!bSignedTo)
								CodeZeroExtend(RegSrc, tcTo); } else
							CodeZeroExtend(RegSrc, tcFrom);
					} else {
						if (bSignedTo)
							CodeSignExtend(RegSrc, tcTo);
						else
							CodeZeroExtend(RegSrc, tcTo);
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

		public IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd) {
			return new JumpTable(tc, lStart, lEnd);
		}

		public void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable rjt) {
			JumpTable JT = rjt as JumpTable;
			TypeClass tcIndex = JT.TypeClass;
			string lEndLabel = m_adapter.MakeUniqueLabel("END_JT");
			IRegister RegIndex = null;

			IRegister RegZero = AllocateRegister(TypeClass.UDINT);

			if (JT.Start != 0) {
				RegIndex = AllocateRegister(tcIndex);
				if (!CodeOperatorConst(Operator.SUB, tcIndex, RegSwitch, JT.Start, ref RegIndex, false)) {
					CodeLoadConstant(JT.Start, tcIndex, RegIndex);
					CodeOperator(Operator.SUB, tcIndex, RegSwitch, RegIndex, ref RegIndex);
				}

				if (m_adapter.IsLType(tcIndex)) {
					CodeLoadConstant(0, TypeClass.UDINT, RegZero);
					CodeJump(Operator.NE, TypeClass.UDINT, RegIndex.PartnerReg, RegZero, lEndLabel);

					FreeRegister(RegIndex.PartnerReg);
					RegIndex.PartnerReg = null;
				}
			} else {
				if (m_adapter.IsLType(tcIndex)) {
					RegIndex = AllocateRegister(TypeClass.UDINT);
					uint InstrReg = MakeEmptyInstruction(SA_COP_AL);
					InstrReg = InsertBits(InstrReg, 0xD, 21, 4);
					InstrReg = InsertBits(InstrReg, RegSwitch.Num, 0, 4);
					InstrReg = InsertBits(InstrReg, RegIndex.Num, 12, 4);
					AppendInstruction(InstrReg);
					CodeLoadConstant(0, TypeClass.UDINT, RegZero);
					CodeJump(Operator.NE, TypeClass.UDINT, RegSwitch.PartnerReg, RegZero, lEndLabel);
				} else {
					RegIndex = RegSwitch;
				}
			}

			CodeLoadConstant(JT.Length - 1, TypeClass.UDINT, RegZero);
			CodeJump(Operator.GT, TypeClass.UDINT, RegIndex, RegZero, lEndLabel);

			//Branch with link over the table, LR then holds the table address
			CodeMove(R_LR, RegZero);
			uint InstrPCAdd = MakeEmptyInstruction(SA_COP_AL);
			InstrPCAdd = InsertBits(InstrPCAdd, 11, 24, 4);
			InstrPCAdd = InsertBits(InstrPCAdd, (uint)JT.Length - 1, 0, 24);
			AppendInstruction(InstrPCAdd, JT.CodeSize);
			m_code.AppendEntry(JT);
			JT.UseLabels(m_code);

			IRegister RegPCIn = AllocateRegister(tcIndex);
			CodeMove(R_LR, RegPCIn);
			CodeMove(RegZero, R_LR);
			CodeLoad(TypeClass.DINT, RegPCIn, RegIndex, 0, RegZero, 4);
			CodeOperator(Operator.ADD, TypeClass.DINT, RegPCIn, RegZero, ref RegPCIn);

			InstrPCAdd = MakeEmptyInstruction(SA_COP_AL);
			InstrPCAdd = InsertBits(InstrPCAdd, 0xD, 21, 4);
			InstrPCAdd = InsertBits(InstrPCAdd, RegPCIn.Num, 0, 4);
			InstrPCAdd = InsertBits(InstrPCAdd, R_PC.Num, 12, 4);
			AppendInstruction(InstrPCAdd, 4);
			if (!bVersionGreaterEqualV3300)
				AppendInstruction(NopCode);

			DefineLabel(lEndLabel);

			if (RegIndex != RegSwitch)
				FreeRegister(RegIndex);
			FreeRegister(RegPCIn);
			FreeRegister(RegZero);
		}

		bool IsCalleeSavedRegister(IRegister Reg) {
			if (Reg.Type == RegisterType.FLOAT) {
				if (Reg.Num >= 16 && Reg.Num <= 31)
					return true;
				else
					return false;
			}

			if (Reg.Num > 3 && Reg.Num != 12)
				return true;
			else
				return false;
		}

		uint NopCode {
			get {
				return OC_SA_NOP;
			}
		}

		public void CodeNops(int nSizeBytes) {
			if (nSizeBytes < 0) {
				AppendInstruction(NopCode);
				return;
			}

			//We only produce arm instructions here
#if DEBUG
			Debug.Assert(nSizeBytes % 4 == 0);
#endif

			int nEntries = nSizeBytes / 4;
			for (int i = 0; i < nEntries; i++)
				AppendInstruction(NopCode);
		}

		void CodePush(IRegister Reg) {
			Assert(Reg.Type == RegisterType.INTEGER, "Invalid register type");
			uint Instr = MakeEmptyInstruction(SA_COP_AL);
			Instr = InsertBits(Instr, 0x52, 20, 8);
			Instr = InsertBits(Instr, R_SP.Num, 16, 4);
			Instr = InsertBits(Instr, Reg.Num, 12, 4);
			Instr = InsertBits(Instr, 4, 0, 12);
			AppendInstruction(Instr);
			RecordCodegenStack(4);
		}

		void CodePop(IRegister Reg) {
			Assert(Reg.Type == RegisterType.INTEGER, "Invalid register type");
			uint Instr = MakeEmptyInstruction(SA_COP_AL);
			Instr = InsertBits(Instr, 0x49, 20, 8);
			Instr = InsertBits(Instr, R_SP.Num, 16, 4);
			Instr = InsertBits(Instr, Reg.Num, 12, 4);
			Instr = InsertBits(Instr, 4, 0, 12);
			AppendInstruction(Instr);
			RecordCodegenStack(-4);
		}

		void RecordCodegenStack(int nStack) {
			m_nCodegenStack += nStack;
			if (m_nCodegenStack > m_nMaxCodegenStack)
				m_nMaxCodegenStack = m_nCodegenStack;
		}

		uint InsertBits(uint uiInput, uint uiToInsert, int nBitNrStart, int nLength) {
			return (uiToInsert << nBitNrStart) | uiInput;
		}

		bool FitsInImmediate(int nValue) {
			return nValue >= -4095 && nValue <= 4095;
		}

		//Create a instruction with the given condition
		uint MakeEmptyInstruction(byte byCondition) {
			return (uint)(byCondition << 28);
		}

		uint MakeBranchInstruction(byte byCondition, bool bLink, uint uiOffset) {
			uint op;

			if (bLink)
				op = 0xB << 24;
			else
				op = 0xA << 24;
			int opC = byCondition << 28;

			//Actually forbidden by the firmware-interface, but we do not want to crash, do we?
			Assert(uiOffset < SA_MAXBRA, "Jump distance too long");

			return (uint)opC | op | uiOffset;
		}

		InstructionEntry AppendInstruction(uint uiInstruction) {
			return AppendInstruction(uiInstruction, 0);
		}

		InstructionEntry AppendInstruction(uint uiInstruction, uint uiSpaceRequired) {
			CheckConstantTable(uiSpaceRequired);
			InstructionEntry IE = new InstructionEntry(uiInstruction, m_code.CurrentOffset);
			m_code.AppendEntry(IE);
			return IE;
		}

		BranchInstructionEntry AppendBranchInstruction(uint uiInstruction, bool bConditional) {
			CheckConstantTable(0);
			BranchInstructionEntry BI = new BranchInstructionEntry(uiInstruction, m_code.CurrentOffset, bConditional);
			m_code.AppendEntry(BI);
			return BI;
		}
	}
}
