/*
 * Encodes one branch whose bytes depend on the signed distance to its target. Distance must be set
 * first, which fixes a predicted size. Code then builds one or two instruction byte arrays for
 * that same range. Until Code runs, CodeSize reports the prediction; afterwards it reports the
 * real bytes that WriteCode and Disassemble use.
 */
using _3S.ElreVia.Core.LanguageModel;
using System;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.CodeRX
{
	public class BranchInstruction : IRiscCompiledCodeEntry
	{
		private Operator m_opCondition;

		private bool m_bSigned;

		/// <summary>
		/// int.MaxValue means no distance has been set yet, which CodeSize checks for.
		/// </summary>
		private int m_nDistance = int.MaxValue;

		private byte[] m_byInstruction1;

		private byte[] m_byInstruction2;

		private IBreakpoint m_breakpoint;

		private int m_nCalculatedSize = int.MaxValue;

		public virtual uint CodeSize
		{
			// Gives the real byte count once Code has filled the arrays, and the predicted size
			// once Distance is set. Otherwise it gives 6, the largest size the setter predicts for
			// an encodable distance.
			get
			{
				int nSize = int.MaxValue;
				if (m_byInstruction1 != null)
				{
					nSize = m_byInstruction1.Length;
					if (m_byInstruction2 != null)
					{
						nSize += m_byInstruction2.Length;
					}
				}
				else
				{
					if (m_nDistance != int.MaxValue)
					{
						return (uint)m_nCalculatedSize;
					}
					return 6;
				}
				return (uint)nSize;
			}
		}

		public BranchInstruction(Operator opCondition, bool bSigned)
		{
			m_opCondition = opCondition;
			m_bSigned = bSigned;
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			bw.Write(m_byInstruction1);
			if (m_byInstruction2 != null)
			{
				bw.Write(m_byInstruction2);
			}
		}

		public bool IsInstruction()
		{
			return true;
		}

		public IBreakpoint Breakpoint
		{
			get
			{
				return m_breakpoint;
			}
			set
			{
				m_breakpoint = value;
			}
		}

		/// <summary>
		/// True only when nDistance plus this branch's current CodeSize equals the distance stored
		/// through Distance; nothing is changed here.
		/// </summary>
		public virtual bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			if (nDistance + CodeSize != m_nDistance)
			{
				return false;
			}
			return true;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
		}

		/// <summary>
		/// Records the byte right after this branch as a successor; Breakpoint must be set before
		/// the call.
		/// </summary>
		public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int)CodeSize);
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			bool bSuccess = RxDisassembler.DisassembleInstruction(m_byInstruction1, uiStartAddress, Breakpoint != null, sb);
			// The second instruction is disassembled at the address just past the first, and the
			// result is true only if both parts succeed.
			if (m_byInstruction2 != null)
			{
				sb.Append("\r\n");
				bSuccess = (RxDisassembler.DisassembleInstruction(m_byInstruction2, uiStartAddress + (uint)m_byInstruction1.Length, Breakpoint != null, sb) && bSuccess);
			}
			return bSuccess;
		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		public int Distance
		{
			get
			{
				return m_nDistance;
			}
			// Predicts the size from distance and condition, following the same cases Code uses.
			// For example, 100 gives 2; 1000 with Equal gives 3; 1000 with another condition gives
			// 5 (a short branch plus a long one); 100000 gives 4 unconditional or 6 conditional.
			set
			{
				m_nDistance = value;
				if (m_nDistance >= -128 && m_nDistance <= 127)
				{
					m_nCalculatedSize = 2;
				}
				else if (Math.Abs(m_nDistance) < 32760)
				{
					if (m_opCondition == Operator.none || m_opCondition == Operator.Equal || m_opCondition == Operator.eq_ex || m_opCondition == Operator.NotEqual || m_opCondition == Operator.neq_ex)
					{
						m_nCalculatedSize = 3;
					}
					else
					{
						m_nCalculatedSize = 5;
					}
				}
				else if (Math.Abs(m_nDistance) < 8388000)
				{
					if (m_opCondition == Operator.none)
					{
						m_nCalculatedSize = 4;
					}
					else
					{
						m_nCalculatedSize = 6;
					}
				}
				else
				{
					m_nCalculatedSize = int.MaxValue;
				}
			}
		}

		/// <summary>
		/// Builds the bytes for the distance already set. Calling it before Distance leaves
		/// int.MaxValue, which reaches the too-long assertion.
		/// </summary>
		public void Code(CodeRX codegen)
		{
			if (m_nDistance >= -128 && m_nDistance <= 127)
			{
				m_byInstruction1 = new byte[2];
				if (m_opCondition == Operator.none)
				{
					m_byInstruction1[0] = 46;
				}
				else
				{
					m_byInstruction1[0] = (byte)(32 + CodeRX.TranslateCondition(m_opCondition, m_bSigned));
				}
				m_byInstruction1[1] = (byte)m_nDistance;
			}
			else if (Math.Abs(m_nDistance) < 32760)
			{
				if (m_opCondition == Operator.none)
				{
					m_byInstruction1 = codegen.Make16(56, (ushort)m_nDistance);
				}
				else if (m_opCondition == Operator.Equal || m_opCondition == Operator.eq_ex)
				{
					m_byInstruction1 = codegen.Make16(58, (ushort)m_nDistance);
				}
				else if (m_opCondition == Operator.NotEqual || m_opCondition == Operator.neq_ex)
				{
					m_byInstruction1 = codegen.Make16(59, (ushort)m_nDistance);
				}
				else
				{
					// Conditions other than equality get no single 16-bit form here. Instead, a
					// two-byte branch on the negated condition skips over a second branch that
					// uses the unconditional 16-bit encoding.
					m_byInstruction1 = new byte[2];
					m_byInstruction1[0] = (byte)(32 + CodeRX.TranslateCondition(codegen.NegateCondition(m_opCondition), m_bSigned));
					m_byInstruction1[1] = 5;
					// The second branch starts two bytes later, so its distance is reduced by 2 to
					// reach the same target.
					m_byInstruction2 = codegen.Make16(56, (ushort)(m_nDistance - 2));
				}
			}
			else if (Math.Abs(m_nDistance) < 8388000)
			{
				if (m_opCondition == Operator.none)
				{
					m_byInstruction1 = codegen.Make24(4, (uint)m_nDistance);
				}
				else
				{
					m_byInstruction1 = new byte[2];
					m_byInstruction1[0] = (byte)(32 + CodeRX.TranslateCondition(codegen.NegateCondition(m_opCondition), m_bSigned));
					m_byInstruction1[1] = 6;
					m_byInstruction2 = codegen.Make24(4, (uint)(m_nDistance - 2));
					if (!codegen.bVersionGreaterEqualV35360)
					{
						codegen.Assert(false, "Branch distance too long");
					}
				}
			}
			else
			{
				codegen.Assert(false, "Branch distance too long");
			}
		}
	}
}
