#region Using directives

using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;

using System.Linq;
using System.IO;

#endregion Using directives //-V505

using System.Diagnostics;

namespace PELTELOR.ElreVia.CodeSH
{
	/// <summary>The SH code generator plugin</summary>
	public partial class SH :
		IRiscBackEnd12
	{
		#region ICPUDependent Implementation

		/// <summary>
		/// Schiebt das Indexregister entsprechend der Skalierung nach links.
		/// </summary>
		/// <param name="reg">Indexregister</param>
		/// <param name="nScale">Skalierung der Schiftinstruktion</param>
		private void CodeShiftIndexRegister(IRegister reg, int nScale)
		{
			// Scale 1 or less needs no shift and leaves the register untouched.
			if (nScale > 1)
			{
				Assert(reg != null, "No index register");
				int nShift = 0;

				switch (nScale)
				{
					case 2:
						nShift = 1;
						break;
					case 4:
						nShift = 2;
						break;
					case 8:
						nShift = 3;
						break;
					default:
						Assert(false, "Unknown scale");
						break;
				}
				// A scale of 4 takes one shift of two bits and a scale of 8 adds a one-bit shift,
				// so scale 8 becomes two instructions and scale 2 becomes one.
				if (nShift >= 2)
				{
					AppendInstruction(MakeInstruction((uint)ProcessorInstruction.ShiftLeftImmediate, reg.Num, 0, 8));
				}
				if (nShift % 2 != 0)
				{
					AppendInstruction(MakeInstruction((uint)ProcessorInstruction.ShiftLeftImmediate, reg.Num, 0, 0));
				}
			}
		}

		#endregion ICPUDependent Implementation

		#region IRiscBackend Implementation

		/// <summary>
		/// Stellt den gesicherten FPSCR-Wert vom Stack wieder her.
		/// </summary>
		private void PopPrecisionMode()
		{
			if (!FPU)
			{
				return;
			}
			if (_32BitFPU)
			{
				return;
			}

			if (!m_bSetPrecisionMode)
			{
				return;
			}

			// Must pair with a SetPrecisionMode call made with bPushPrecisionMode set, under the
			// same FPU and mode flags, or the stack gets out of step.
			CodePop(R_0, true);
			AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadControlSR, R_0.Num, 6, 10));
		}

		/// <summary>
		/// Setzt die Genauigkeit der FPU im FPSCR.
		/// </summary>
		/// <param name="bDoublePrecision">Gibt an ob die Double-Precision angewendet wird, also 64Bit</param>
		/// <param name="bPushPrecisionMode">Gibt an ob die PrecisionMode gepusht werden soll</param>
		private void SetPrecisionMode(bool bDoublePrecision, bool bPushPrecisionMode)
		{
			if (!FPU)
			{
				return;
			}
			if (_32BitFPU)
			{
				return;
			}

			if (!m_bSetPrecisionMode)
			{
				return;
			}

			// The FPSCR is read into R_0 and written back from there, so R_0 is overwritten here;
			// RegFPSCR only holds the mask.
			IRegister RegFPSCR = AllocateRegister(TypeClass.DWORD);
			AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreControlSR, R_0.Num, 6, 10));
			// The push must come before the mask changes R_0 so PopPrecisionMode restores the
			// value the caller had.
			if (bPushPrecisionMode)
			{
				CodePush(R_0, null, true);
			}
			if (bDoublePrecision)
			{
				// Setting this bit selects double precision, and the AND mask below clears
				// only this bit.
				CodeLoad32BitIntegerConstant(0x00080000, RegFPSCR.Num, false, -1);
				CodeOperator(Operator.BitOR, TypeClass.DWORD, R_0, RegFPSCR, ref R_0);
			}
			else
			{
				CodeLoad32BitIntegerConstant(0xFFF7FFFF, RegFPSCR.Num, false, -1);
				CodeOperator(Operator.BitAND, TypeClass.DWORD, R_0, RegFPSCR, ref R_0);
			}
			AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadControlSR, R_0.Num, 6, 10));
			FreeRegister(RegFPSCR);
		}

		/// <summary>
		/// Lädt einen Wert des angegebenen Typs aus dem Speicher in ein Register.
		/// </summary>
		/// <param name="tc">Beinhaltet TypeClass</param>
		/// <param name="RegBase">Dieses Register wird benutzt um von einer Adresse (bzw einer aus einer anderen Variablen) zu laden</param>
		/// <param name="bUseR0">Sagt aus welches Register benutzt werden soll</param>
		/// <param name="RegDest">Zielregister</param>
		private void CodeLoad(TypeClass tc, IRegister RegBase, bool bUseR0, IRegister RegDest)
		{
			// Without an FPU, reals are moved as plain 4- or 8-byte integers, so no FPU register
			// is needed.
			if (!FPU)
			{
				if (tc == TypeClass.REAL)
				{
					tc = TypeClass.DWORD;
				}

				if (tc == TypeClass.LREAL)
				{
					tc = TypeClass.LWORD;
				}
			}

			bool bUnSigned = !Adapter.IsSigned(tc);
			int iSize = Adapter.GetTypeSize(tc);
			switch (iSize)
			{
				case 0:		// BOOL
				case 1:		// Bytes
				{
					if (bUseR0)
					{
						AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadByteR0, RegDest.Num, RegBase.Num, 12));
					}
					else
					{
						AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadByte, RegDest.Num, RegBase.Num, 0));
					}

					// Need to zero extend?
					if (bUnSigned)
					{
						AppendInstruction(MakeInstruction((uint)ProcessorInstruction.UnsignedExtendByte, RegDest.Num, RegDest.Num, 12));
					}
					break;
				}

				case 2:		// Words
				{
					if (bUseR0)
					{
						AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadWordR0, RegDest.Num, RegBase.Num, 13));
					}
					else
					{
						AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadWord, RegDest.Num, RegBase.Num, 1));
					}

					// Need to zero extend?
					if (bUnSigned)
					{
						AppendInstruction(MakeInstruction((uint)ProcessorInstruction.UnsignedExtendWord, RegDest.Num, RegDest.Num, 13));
					}
					break;
				}

				case 4:		// Fsingle and Long
				{
					if (Adapter.IsReal(tc))
					{
						Assert(RegDest.Type == RegisterType.Single, "FPU register expected");
						if (bUseR0)
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadSingleR0, RegDest.Num, RegBase.Num, 6));
						}
						else
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadSingle, RegDest.Num, RegBase.Num, 8));
						}

						// Darstellung von Einfachpresition im Doppelpresition Arbeiten
						if (_64BitFPU && !m_bReal32Mode)
						{
							CodeConvertSingleToDouble(RegDest, RegDest);
						}
					}
					else
					{
						if (bUseR0)
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadLongR0, RegDest.Num, RegBase.Num, 14));
						}
						else
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadLong, RegDest.Num, RegBase.Num, 2));
						}
					}
					break;
				}

				case 8:		//FDouble oder Longlong
				{
					if (Adapter.IsReal(tc))
					{
						// The two halves of a double go into the register pair in an order set by
						// the byte order; integer pairs use the opposite order.
						uint t1 = RegDest.PartnerReg.Num;
						uint t2 = RegDest.Num;
						if (MotorolaByteOrder)
						{
							t1 = RegDest.Num;
							t2 = RegDest.PartnerReg.Num;
						}
						if (bUseR0)
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadSingleR0, t1, RegBase.Num, 6));
							// R_0 is the index register in this form, so it is raised by 4 to
							// reach the second word; the caller's R_0 changes.
							CodeAddImmediate(4, R_0);   //Erhöhung/Decrease um die Größe des Registers
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadSingleR0, t2, RegBase.Num, 6));
						}
						else
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadSingle, t1, RegBase.Num, 8));
							// With no indexed-displacement single load, the second half uses R_0
							// as index 4, which overwrites R_0.
							CodeLoadByteConstImmediate(4, R_0.Num);
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadSingleR0, t2, RegBase.Num, 6));
						}
					}
					else
					{
						uint t1 = RegDest.Num;
						uint t2 = RegDest.PartnerReg.Num;
						if (MotorolaByteOrder)
						{
							t1 = RegDest.PartnerReg.Num;
							t2 = RegDest.Num;
						}
						if (bUseR0)
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadLongR0, t1, RegBase.Num, 14));
							CodeAddImmediate(4, R_0);
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadLongR0, t2, RegBase.Num, 14));
						}
						else
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadLong, t1, RegBase.Num, 2));
							// The post-increment form leaves RegBase 4 higher than its value on
							// entry.
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.LoadLongPostIncr4, t2, RegBase.Num, 1));
						}
					}
					break;
				}

				default:
					Assert(false, "Unknown type size");
					break;
			}
		}

		/// <summary>
		/// Speichert ein Register mit dem angegebenen Typ in den Speicher.
		/// </summary>
		/// <param name="tc">Beinhaltet TypeClass</param>
		/// <param name="RegBase">Dieses Register wird benutzt um von einer Adresse (bzw. einer anderen) zu laden</param>
		/// <param name="bUseR0">Sagt aus welches Register genuzt werden soll</param>
		/// <param name="RegSrc">Quellregister</param>
		private void CodeStore(TypeClass tc, IRegister RegBase, bool bUseR0, IRegister RegSrc)
		{
			if (!FPU)
			{
				if (tc == TypeClass.REAL)
				{
					tc = TypeClass.DWORD;
				}

				if (tc == TypeClass.LREAL)
				{
					tc = TypeClass.LWORD;
				}
			}

			bool bUnSigned = !Adapter.IsSigned(tc);
			int iSize = Adapter.GetTypeSize(tc);
			switch (iSize)
			{
				case 0:		// BOOL
				case 1:		// Bytes
				{
					if (bUseR0)
					{
						AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreByteR0, RegBase.Num, RegSrc.Num, 4));
					}
					else
					{
						AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreByte, RegBase.Num, RegSrc.Num, 0));
					}
					break;
				}

				case 2:		// Word
				{
					if (bUseR0)
					{
						AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreWordR0, RegBase.Num, RegSrc.Num, 5));
					}
					else
					{
						AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreWord, RegBase.Num, RegSrc.Num, 1));
					}
					break;
				}

				case 4:		// single
				{
					if (Adapter.IsReal(tc))
					{
						Assert(RegSrc.Type == RegisterType.Single, "FPU register expected");
						IRegister tmpReg = null;
						// A double-form register is narrowed into a temporary so the source
						// register keeps its value.
						if (_64BitFPU && !m_bReal32Mode)
						{
							tmpReg = AllocateRegister(TypeClass.REAL);
							CodeConvertDoubleToSingle(RegSrc, tmpReg);
							RegSrc = tmpReg;
						}
						if (bUseR0)
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreSingleR0, RegBase.Num, RegSrc.Num, 7));
						}
						else
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreSingle, RegBase.Num, RegSrc.Num, 10));
						}
						if (tmpReg != null)
						{
							FreeRegister(tmpReg);
						}
					}
					else
					{
						if (bUseR0)
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreLongR0, RegBase.Num, RegSrc.Num, 6));
						}
						else
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreLong, RegBase.Num, RegSrc.Num, 2));
						}
					}
					break;
				}

				case 8:		// Long oder Fdouble
				{
					if (Adapter.IsReal(tc))
					{
						uint t1 = RegSrc.PartnerReg.Num;
						uint t2 = RegSrc.Num;
						if (MotorolaByteOrder)
						{
							t1 = RegSrc.Num;
							t2 = RegSrc.PartnerReg.Num;
						}
						if (bUseR0)
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreSingleR0, RegBase.Num, t1, 7));
							CodeAddImmediate(4, R_0);
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreSingleR0, RegBase.Num, t2, 7));
						}
						else
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreSingle, RegBase.Num, t1, 10));
							CodeLoadByteConstImmediate(4, R_0.Num);
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreSingleR0, RegBase.Num, t2, 7));
						}
					}
					else
					{
						uint t1 = RegSrc.Num;
						uint t2 = RegSrc.PartnerReg.Num;
						if (MotorolaByteOrder)
						{
							t1 = RegSrc.PartnerReg.Num;
							t2 = RegSrc.Num;
						}
						if (bUseR0)
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreLongR0, RegBase.Num, t1, 6));
							CodeAddImmediate(4, R_0);
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreLongR0, RegBase.Num, t2, 6));
						}
						else
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreLong, RegBase.Num, t1, 2));
							// Like the load, this leaves RegBase raised by 4.
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreLongPostIncr4, RegBase.Num, t2, 1));
						}
					}
					break;
				}

				default:
					Assert(false, "Unknown type size");
					break;
			}
		}

		/// <summary>
		/// Lädt einen nicht ausgerichteten Wert byteweise in ein Register.
		/// </summary>
		/// <param name="tc">Beinhaltet TypeClass</param>
		/// <param name="RegBase">Dieses Register wird benutzt um von einer Adresse (bzw. einer anderen) zu laden</param>
		/// <param name="RegDest">Zielregister</param>
		private void CodeLoadMisaligned32(TypeClass tc, IRegister RegBase, IRegister RegDest)
		{
			// RegBase is moved while reading bytes, so it must not be the destination, and it is
			// left changed on return.
			Assert(!ReferenceEquals(RegBase, RegDest), "Invalid misaligned load");
			Assert(RegDest.Type == RegisterType.Normal, "Invalid register type");

			bool bIsSigned = Adapter.IsSigned(tc);
			int iSize = Adapter.GetTypeSize(tc);
			Assert(iSize > 0 && iSize <= 4, "Invalid misaligned load");
			IRegister regTemp = AllocateRegister(TypeClass.DWORD); // -V3022 // -V3061

			if (MotorolaByteOrder)
			{
				//ADD for Soft-Core since VLIW2 (Version >= V3.5.4.0)
				if ((bVersionGreaterEqualV35400) || (bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000))
				{
					CodeAddImmediate((byte)(iSize - 1), RegBase);
				}
			}
			CodeLoad(TypeClass.BYTE, RegBase, false, RegDest);
			for (int i = 1; i < iSize; i++)
			{
				if (MotorolaByteOrder)
				{
					//uint32 adder
					CodeIncrement(RegBase, 255);
				}
				else
				{
					CodeIncrement(RegBase, 1);
				}
				TypeClass tcLoad = TypeClass.BYTE;
				// Only the top byte is loaded signed, so the sign spreads into the upper bits
				// after its shift.
				if (bIsSigned && i == iSize - 1)
				{
					tcLoad = TypeClass.SINT;
				}
				CodeLoad(tcLoad, RegBase, false, regTemp);
				CodeShiftImmediate(regTemp, i, true);
				CodeOperator(Operator.BitOR, TypeClass.DWORD, regTemp, RegDest, ref RegDest); // -V3061
			}
			FreeRegister(regTemp);
		}

		/// <summary>
		/// Speichert ein Register byteweise an eine nicht ausgerichtete Adresse.
		/// </summary>
		/// <param name="tc">Beinhaltet TypeClass</param>
		/// <param name="RegBase">Dieses Register wird benutzt um von einer Adresse (bzw. einer anderen) zu laden</param>
		/// <param name="RegSrc">Quellregister</param>
		private void CodeStoreMisaligned32(TypeClass tc, IRegister RegBase, IRegister RegSrc)
		{
			Assert(!ReferenceEquals(RegBase, RegSrc), "Invalid misaligned store");
			Assert(RegSrc.Type == RegisterType.Normal, "Invalid register type");

			int iSize = Adapter.GetTypeSize(tc);
			Assert(iSize > 0 && iSize <= 4, "Invalid misaligned load");
			IRegister regTemp = AllocateRegister(TypeClass.DWORD);
			// The value is copied to regTemp and shifted there, so RegSrc keeps its value.
			AppendInstruction(MakeInstruction((uint)ProcessorInstruction.InjectRegisterLow, regTemp.Num, RegSrc.Num, 3));
			if (MotorolaByteOrder)
			{
				//ADD for Soft-Core since VLIW2
				if ((bVersionGreaterEqualV35400) || (bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000))
				{
					CodeAddImmediate((byte)(iSize - 1), RegBase);
				}
			}
			CodeStore(TypeClass.BYTE, RegBase, false, regTemp);
			for (int i = 1; i < iSize; i++)
			{
				CodeShiftImmediate(regTemp, 1, false);
				if (MotorolaByteOrder)
				{
					//uint32 adder
					CodeIncrement(RegBase, 255);
				}
				else
				{
					CodeIncrement(RegBase, 1);
				}
				CodeStore(TypeClass.BYTE, RegBase, false, regTemp);
			}
			FreeRegister(regTemp);
		}

		#endregion IRiscBackEnd Implementation

		#region IRiscBackend2 Implementation

		/// <summary>
		/// Vergleicht zwei Register und setzt das T-Bit.
		/// </summary>
		/// <param name="op">Beinhaltet Operator</param>
		/// <param name="tcOperands">Beinhaltet TypeClass</param>
		/// <param name="Reg1">Operand der Operation "op"</param>
		/// <param name="Reg2">Operand der Operation "op"</param>
		/// <returns>Negation Flag</returns>
		private bool CodeCompareRegister(Operator op, TypeClass tcOperands, IRegister Reg1, IRegister Reg2)
		{
			bool bSwap = false;
			if (Adapter.IsReal(tcOperands))
			{
				Assert(FPU, "No FPU");
				Assert(Reg1.Type == RegisterType.Single && Reg2.Type == RegisterType.Single, "FPU register expected");

				switch (op)
				{
					case Operator.GreaterThan:
					case Operator.LessThan:
					case Operator.CmpLart:
					case Operator.CmpGart:
						{
							if ((op == Operator.LessThan) || (op == Operator.CmpLart))
							{
								//Register vertauschen
								AppendInstruction(MakeInstruction((uint)ProcessorInstruction.FloatingPointCompare, Reg2.Num, Reg1.Num,
									(uint)FloatingPointConditions.GreaterThan));
							}
							else
							{
								AppendInstruction(MakeInstruction((uint)ProcessorInstruction.FloatingPointCompare, Reg1.Num, Reg2.Num,
									(uint)FloatingPointConditions.GreaterThan));
							}
							break;
						}

					case Operator.Equal:
					case Operator.NotEqual:
					case Operator.CmpNotEqual:
					case Operator.CmpEqual:
						{
							// Not-equal emits the equal test and returns true so the caller reads
							// the flag inverted.
							bSwap = (op == Operator.NotEqual) || (op == Operator.CmpNotEqual);
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.FloatingPointCompare, Reg1.Num, Reg2.Num,
								(uint)FloatingPointConditions.Equal));
							break;
						}

					case Operator.GreaterOrEqualThan:
					case Operator.LessOrEqualThan:
					case Operator.CmpLartEqual:
					case Operator.CmpGartEqual:
						{
							if ((op == Operator.GreaterOrEqualThan) || (op == Operator.CmpGartEqual))
							{
								//Register vertauschen
								AppendInstruction(MakeInstruction((uint)ProcessorInstruction.FloatingPointCompare, Reg2.Num, Reg1.Num,
									(uint)FloatingPointConditions.GreaterThan));
							}
							else
							{
								AppendInstruction(MakeInstruction((uint)ProcessorInstruction.FloatingPointCompare, Reg1.Num, Reg2.Num,
									(uint)FloatingPointConditions.GreaterThan));
							}
							// For less-or-equal and greater-or-equal the strict "greater" test is
							// made with swapped operands and the result returned inverted: a <= b
							// is !(a > b).
							bSwap = true;
							break;
						}

					default:
						Assert(false, "Invalid operator!");
						break;
				}
			}
			else
			{
				// Integer compares
				uint uiCondition = 8;
				bool uIntegerType = Adapter.IsSigned(tcOperands);
				switch (op)
				{
					case Operator.GreaterThan:
					case Operator.LessThan:
					case Operator.CmpLart:
					case Operator.CmpGart:
						{
							if (uIntegerType)
							{
								uiCondition = (uint)SH2BranchConditions.GreaterThanSigned;
							}
							else
							{
								uiCondition = (uint)SH2BranchConditions.GreaterThanUnsigned;
							}
							// Less-than is done as greater-than with the operands swapped, so no
							// inversion is passed back.
							bSwap = (op == Operator.LessThan) || (op == Operator.CmpLart);
							break;
						}

					case Operator.Equal:
					case Operator.NotEqual:
					case Operator.CmpNotEqual:
					case Operator.CmpEqual:
						{
							// In SH-2, compare true equals set-T and there is no branch-when-not-equal instruction
							uiCondition = (uint)SH2BranchConditions.Equal;

							bSwap = (op == Operator.NotEqual) || (op == Operator.CmpNotEqual);
							break;
						}

					case Operator.GreaterOrEqualThan:
					case Operator.LessOrEqualThan:
					case Operator.CmpLartEqual:
					case Operator.CmpGartEqual:
						{
							if (uIntegerType)
							{
								uiCondition = (uint)SH2BranchConditions.GreaterOrEqualSigned;
							}
							else
							{
								uiCondition = (uint)SH2BranchConditions.GreaterOrEqualUnsigned;
							}
							bSwap = (op == Operator.LessOrEqualThan) || (op == Operator.CmpLartEqual);
							break;
						}

					default:
						Assert(false, "Invalid operator!");
						break;
				}

				switch (op)
				{
					case Operator.Equal:
					case Operator.NotEqual:
					case Operator.CmpNotEqual:
					case Operator.CmpEqual:
						{
							AppendInstruction(MakeInstruction((uint)ProcessorInstruction.Compare, Reg1.Num, Reg2.Num, uiCondition));
							break;
						}

					default:
						{
							if (bSwap)
							{
								AppendInstruction(MakeInstruction((uint)ProcessorInstruction.Compare, Reg2.Num, Reg1.Num, uiCondition));
							}
							else
							{
								AppendInstruction(MakeInstruction((uint)ProcessorInstruction.Compare, Reg1.Num, Reg2.Num, uiCondition));
							}
							// Integer ordering comparisons handle the swap through operand order,
							// so only equality can return true.
							bSwap = false;
							break;
						}
				}
			}
			return bSwap;
		}

		#endregion IRiscBackEnd2 Implementation

		#region IRiscBackend4 Implementation

		/// <summary>
		/// OptimizeCode - Branch tables and instructions must be set after the last register optimisation!
		/// </summary>
		private void OptimizeCode()
		{
			// Set the variable part of the displacement for jumps
			OptimizeJumpInstructions();

			// Align with NOPs if a target of a jump (branch label) is directly in front of a SH_CONDITIONBRANCHINSTRUCTION
			//Erkennung der Label mit den die Sprünge ziele haben
			//(beim Optimieren einfügen von zusätzlichen bzw. anpassen von Instruktionen)
			AlignCodeAndOptimizeBreakpoints();

			// Fullfill instruction that need a resolved code distance ( e.g. distance of local variables)
			uint uiOffset = 0; // Start of constant tables / direct variables for indirect addressing indexes of indirect variables
			ConstantTable ctTableForDirectAccess = null;
			IList<IRiscCompiledCodeEntry> aList = m_code.InstructionList;
			// Walks the list backwards so uiOffset holds the bytes between each load and the next
			// constant table after it; the table itself resets the count to zero.
			for (int i = aList.Count - 1; i >= 0; i--)
			{
				IRiscCompiledCodeEntry cce = aList[i];
				InstructionType instrType = ((ISHCompiledCodeEntry)cce).InstrType;
				switch (instrType)
				{
					case InstructionType.SH_CONSTANTTABLE:
						// Loads and branches take their constants from the nearest table that
						// follows them, so every such entry needs a table later in the list.
						ctTableForDirectAccess = ((ConstantTable)cce);
						uiOffset = 0;
						break;

					case InstructionType.SH_LOADCONSTANTINSTRUCTION:
						LoadConstantInstructionEntry lce = (LoadConstantInstructionEntry)cce;
						// The PC-relative source is the gap to the table plus the entry's offset
						// in it plus 2; e.g. 6 bytes of code, entry at offset 8, gives 16.
						uint uiSourceLocation = (uint)(uiOffset + ctTableForDirectAccess.GetOffset(lce.GetConstantTableEntry()) + 2);
						lce.Code(uiSourceLocation, this);
						uiOffset += cce.CodeSize;
						break;

					case InstructionType.SH_BRANCHINSTRUCTION:
						BranchInstruction bra = (BranchInstruction)cce;
						if (bra.GetConstantTableEntry() != null)
						{
							uint uiConstantLocation = (uint)(uiOffset + ctTableForDirectAccess.GetOffset(bra.GetConstantTableEntry()) + 2);
							bra.AdaptCodeLoadConstant(uiConstantLocation, this);
						}
						uiOffset += cce.CodeSize;
						break;

					default:
						uiOffset += cce.CodeSize;
						break;
				}
			}
		}

		/// <summary>
		/// Setzt die Sprungdistanzen der Verzweigungsbefehle.
		/// </summary>
		private void OptimizeJumpInstructions()
		{
			IList<IRiscCompiledCodeEntry> aList = m_code.InstructionList;

			// Now Code the local variable part of the displacement for jumps...
			foreach (IRiscLabel label in m_code.LabelTable.Values)
			{
				int[] aUsages = label.Usages;
				int iDestination = label.InstructionIndex;
				// go through all usages of this label
				for (int j = 0; j < aUsages.Length; ++j)
				{
					BranchInstruction brInstr = aList[aUsages[j]] as BranchInstruction;
					if (brInstr != null)
					{
						// branch instruction - oprimize branch AND branch delay slot!
						int nDistance = ((IRiscCompiledCode)m_code).GetDistance(iDestination, aUsages[j]);

						brInstr.Code(nDistance, this);
					}
					else
					{
						// it must be jump table!
						var jt = aList[aUsages[j]] as JumpTable;
						Assert(jt != null, "Invalid branch instruction");
					}
				}
			}
		}

		/// <summary>
		/// Richtet die Codepositionen aus und optimiert die Haltepunkte.
		/// </summary>
		private void AlignCodeAndOptimizeBreakpoints()
		{
			// Align code positions and optimize code
			uint uiCodeSize = 0;
			IList<IRiscCompiledCodeEntry> aList = m_code.InstructionList;
			for (int i = 0; i < aList.Count; ++i)
			{
				ISHCompiledCodeEntry entry = aList[i] as ISHCompiledCodeEntry;

				// Optimise breakpoints
				if (m_bBPWithNOP)
				{
					// Is this a breakpoint ?
					if (entry.Breakpoint != null)
					{
						// Search for the next executable code
						for (int j = i + 1; j < aList.Count - 1; ++j)
						{
							ISHCompiledCodeEntry nextEntry = aList[j] as ISHCompiledCodeEntry;

							if (nextEntry.IsInstruction()
								|| (nextEntry.InstrType == InstructionType.SH_CONSTANTTABLE)
								)
							{
								// A branch or another breakpoint keeps the nop for this breakpoint
								if (!nextEntry.IsBranch()
									&& (nextEntry.Breakpoint == null)
									)
								{
									// No branch, no breakpoint: all OK
									entry.NeedsNop = false;
								}

								// This is the next executable instruction, so abort here!
								break;
							}
						}
					}
				}

				// Code the locations
				entry.Align(uiCodeSize);
				uiCodeSize += entry.CodeSize;
			}
		}

		#endregion IRiscBackend4 Implementation

		#region IRiscBackendDirectCall Members

		/// <summary>
		/// Lädt die Adresse des aufgerufenen POU über einen Eintrag der Konstantentabelle mit Relokation.
		/// </summary>
		/// <param name="RegDest">Dieses Ziel Register wird benutzt um von diesem speicherstelle zu laden</param>
		/// <param name="nSignatureId">ID des aufgerufenen POU</param>
		public void CodeGenerateAbsoluteCallRelocation(IRegister RegDest, int nSignatureId)
		{
			var constantEntry = new ConstantTableEntry(SHConstantType.SH_32Bit, 0, true, -1, true, nSignatureId);
			var entry = new LoadConstantInstructionEntry(MakeInstruction((uint)ProcessorInstruction.LoadLongPCR, RegDest.Num, 0), constantEntry, true);
			AppendInstruction(entry, constantEntry);
		}

		#endregion IRiscBackendDirectCall Members

		#region IRiscBackendStringConstantConversion Implementation

		/// <summary>
		/// Legt eine Stringkonstante im Code ab und lädt ihre Adresse in ein Register.
		/// </summary>
		/// <param name="st">Angesprochener String</param>
		/// <param name="bytes">Byte Representation des angesprochenen Strings</param>
		/// <param name="tc">Typklasse des Strings</param>
		/// <param name="RegDest">Gibt den Speicher Index des Targets</param>
		public void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister RegDest)
		{
			var entry = new StringConstantEntry(st, bytes);

			if (m_ConstantTable != null)
			{
				// Space for the surrounding code as well as the string, which the check needs so
				// the table can still be reached; later cores add 2 more bytes.
				uint uiAdditionalOffset = 10;
				if (bVersionGreaterEqualV35400)
				{
					uiAdditionalOffset = 12;
				}
				if (!m_ConstantTable.CheckCodeSpace(m_uiCurrentOffset, entry.CodeSize + uiAdditionalOffset))
				{
					AppendConstantTable(true);
				}
			}

			// PR is saved in R0 because the skip below changes it and it is put back at the end.
			AppendInstruction((ushort)0x002A);	// sts pr,r0
			if (bVersionGreaterEqualV35400)
			{
				// The skip count is in 16-bit units, so a 12-byte string skips 6.
				AppendAlignedInstruction(MakeInstruction((uint)ProcessorInstruction.SkipImmediate, (uint)(entry.CodeSize >> 1)));
			}
			else
			{
				AppendInstruction(MakeInstruction((uint)ProcessorInstruction.SkipImmediate, (uint)(entry.CodeSize >> 1))).SetAlignment(true);
			}
			AppendInstruction((ushort)ProcessorInstruction.NoOperation);
			AppendInstruction(entry);
			// After the skip PR points at the string, so its address is copied into RegDest.
			AppendInstruction(MakeInstruction((uint)ProcessorInstruction.StoreControlSR, RegDest.Num, 2, 0x0A));
			AppendInstruction((ushort)0x402A);	// lds r0,pr
		}

		/// <summary>
		/// Ausrichtung von Stringkonstanten in Bytes
		/// </summary>
		public int StringConstantAlignment
		{
			get { return 4; }
		}

		#endregion IRiscBackendStringConstantConversion Implementation

		#region IRiscBackend2 Members

		/// <summary>
		/// Liefert die Eigenschaften des Codegenerators. <br />
		/// Array-Bounds-Checking darf nicht vom Codegenerator durchgeführt werden
		/// </summary>
		/// <param name="cgpProperty">Input der Codegeneratoreigenschaft</param>
		/// <returns>bool ob erlaubt das es abgestellt wird</returns>
		public bool GetProperty(CodegeneratorProperties cgpProperty)
		{
			if (cgpProperty == CodegeneratorProperties.DisallowCheckArrayBounds)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#endregion IRiscBackend2 Members

		#region IRiscBackend5 Members

		/// <summary>
		/// Erweitert ein Register je nach Typ mit Vorzeichen oder mit Nullen.
		/// </summary>
		/// <param name="tc">Beihaltet TypeClass</param>
		/// <param name="Reg">Beihaltet das zu erweiternde Register</param>
		public void CodeExtendRegister(TypeClass tc, IRegister Reg)
		{
			if (Adapter.IsSigned(tc))
			{
				CodeSignExtension(Reg, tc);
			}
			else
			{
				CodeZeroExtension(Reg, tc);
			}
		}

		#endregion IRiscBackend5 Members

		#region IRiscBackendDisassembler Members

		/// <summary>
		/// Disassembliert den Codepuffer eines POU.
		/// </summary>
		/// <param name="stream">Streamdaten des Codes</param>
		/// <param name="bpTable">Haltepunkttabelle (Breakpoint) im Code</param>
		/// <param name="cpou">Ein Interface zwischen dem Kernel und dem Codegeneratorteil bzw. den spezifischen Plattformen</param>
		/// <param name="tw">u.U. Ein Textausgabefenster</param>
		public void DisassembleCodeBuffer(Stream stream, IBreakpointList bpTable, ICompiledPOU cpou, TextWriter tw)
		{
			stream.Position = 0;
			var br = new BinaryReader(stream);

			try
			{
				uint uiCodeOffset = 0;
				uint uiInstrOffset = 0;		// Offset of the first instruction

				if (cpou.CompiledCode != null && cpou.CompiledCode.Location != null)
				{
					uiInstrOffset = (uint)cpou.CompiledCode.Location.Offset;
				}

				while (true)
				{
					ushort usCode = br.ReadUInt16();
					if (MotorolaByteOrder)
					{
						usCode = BitHelper.Swap(usCode);
					}

					IBreakpoint bp = bpTable.GetByCodePosition((int)uiCodeOffset);
					if (bp != null)
					{
						ISourcePosition csp = cpou.GetSourcePositionOfBreakpoint(bp);
						IPreCompileContext ctxt;
						IExprement expr = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(csp, WhatToFind.ControlFlow, out ctxt);
						// Output source code for breakpoints found
						if (expr != null)
						{
							string strExpr = expr.ToString();
							int index = strExpr.IndexOf('\r');
							int lastindex = strExpr.LastIndexOf('\r');
							if (index >= 0 && index != lastindex)
							{
								// For text with more than one line, only the first line and its
								// line break are kept.
								strExpr = strExpr.Remove(index + 2);
							}
							tw.WriteLine(strExpr.TrimEnd('\r', '\n'));
						}
					}
					bool Active = true;
					// On these versions the disassembly shows breakpoint NOPs only when
					// breakpoints use NOPs.
					if (bVersionGreaterEqualV35900)
					{
						Active = m_bBPWithNOP;
					}

					InstructionEntry ie = new InstructionEntry(usCode, Active);
					var sb = new System.Text.StringBuilder();
					ie.Breakpoint = bp;
					ie.Disassemble(uiInstrOffset + uiCodeOffset, sb, this);

					//Code Inhalt
					if (sb.ToString().EndsWith("\r\n"))
					{
						tw.Write("{0}", sb.ToString());
					}
					else
					{
						tw.WriteLine("{0}", sb.ToString());
					}
					uiCodeOffset += 2;
				}
			}
			catch (EndOfStreamException)
			{
			}
			catch
			{
				tw.WriteLine("");
				tw.WriteLine("Internal error: An exception occured during creating disassembly!");
				tw.WriteLine("");
			}
		}

		#endregion IRiscBackendDisassembler Members

		#region IRiscBackend7 Members

		/// <summary>
		/// Erzeugt NOPs für die angegebene Größe.
		/// </summary>
		/// <param name="nSizeBytes">Größe in Bytes</param>
		public void CodeNops(int nSizeBytes)
		{
			// Any negative size gives exactly one NOP.
			if (nSizeBytes < 0)
			{
				AppendInstruction((ushort)ProcessorInstruction.NoOperation);
				return;
			}

			// An odd size drops its last byte, since each NOP is 2 bytes.
			Debug.Assert((nSizeBytes % 2) == 0);
			var nCount = nSizeBytes >> 1;
			for (var iCount = 0; iCount < nCount; ++iCount)
			{
				AppendInstruction((ushort)ProcessorInstruction.NoOperation);
			}
		}

		#endregion IRiscBackend7 Members

		#region IRiscBackend10 Members

		/// <summary>
		/// Liefert die Größe eines externen Eingangs.
		/// </summary>
		/// <param name="iIndexInput">Der externe Indexwert</param>
		/// <param name="varInput">Eine Input-Variable</param>
		/// <returns>immer -1</returns>
		public int GetExternalInputSize(int iIndexInput, IVariable varInput)
		{
			return -1;
		}

		#endregion IRiscBackend10 Members

		#region IRiscBackend8 Members

		/// <summary>
		/// 'true', if the FPU is present, 'false' if not.
		/// </summary>
		public bool FPUSupport
		{
			get
			{
				return FPU;
			}
		}

		#endregion IRiscBackend8 Members

		#region IRiscBackend3 Members

		/// <summary>
		/// Gibt an, ob für einen atomaren Zugriff ein Aufruf nötig ist.
		/// </summary>
		/// <param name="tc">Typklasse des Zugriffs</param>
		/// <param name="bWrite">Write-Flag</param>
		/// <returns>immer true</returns>
		public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
		{
			return true;
		}

		#endregion IRiscBackend3 Members

		#region IRiscBackend12 Members

		/// <summary>
		/// Gibt an, ob das Setzen der nächsten Anweisung unterstützt wird.
		/// </summary>
		public bool SupportSetNextStatement
		{
			get
			{
				return m_nRTSGlobalDatapointerArea >= 0;
			}
		}

		/// <summary>
		/// Nummer des GP-Registers
		/// </summary>
		public int FloatingGPRegister
		{
			get
			{
				return (int)R_GP.Num;
			}
		}

		#endregion IRiscBackend12 Members

		#region IRiscRegisterManager

		/// <summary>
		/// Nächstes Register des aktiven Registermanagers
		/// </summary>
		private IRegister NextRegister
		{
			get
			{
				var riscManager = RegMan as IRegisterManager3;
				return riscManager.NextRegister;
			}
			set
			{
				var riscManager = RegMan as IRegisterManager3;
				riscManager.NextRegister = value;
			}
		}

		/// <summary>
		/// Legt eine neue Registerebene mit eigenem Registermanager an.
		/// </summary>
		private void SetupNewRegisterLevel()
		{
			IRegisterManager2 p_regmanNew = null;
			// Managers freed earlier are used again before a new one is made.
			if ((m_regmanListUnused != null) && (m_regmanListUnused.Count > 0))
			{
				p_regmanNew = m_regmanListUnused[0];
				m_regmanListUnused.RemoveAt(0);
			}
			else
			{
				p_regmanNew = CreateRegisterManager();
			}
			((IRegisterManager)p_regmanNew).Reset();
			m_regmanList.Add(p_regmanNew);
			m_alParam.Add(((IRegisterManager)RegMan).CreateRegister(4, RegisterType.Normal));//param //-V3057
		}

		/// <summary>
		/// Stellt die vorherige Registerebene wieder her.
		/// </summary>
		private void RestoreRegisterLevel()
		{
			Assert(m_regmanList.Count >= 2, "Registermanager corrupted");
			// The parent manager takes the state back from the clone before the top level is
			// removed.
			m_regmanList[m_regmanList.Count - 2].RemoveClone((IRegisterManager)m_regmanList[m_regmanList.Count - 1]);
			IRegisterManager2 p_regmanObsolete = m_regmanList[m_regmanList.Count - 1];
			m_regmanList.RemoveAt(m_regmanList.Count - 1);
			if (m_regmanListUnused == null)
			{
				m_regmanListUnused = new List<IRegisterManager2>();
			}
			m_regmanListUnused.Add(p_regmanObsolete);
			// Each level adds one parameter register, so it is removed together with its level.
			m_alParam.RemoveAt(m_alParam.Count - 1);
		}

		#endregion IRiscRegisterManager
	} // class
} // namespace
