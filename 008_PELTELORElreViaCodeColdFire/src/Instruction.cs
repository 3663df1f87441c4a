/*
 * Holds one machine instruction as a sequence of 16-bit words and supplies its size, its bytes, an
 * optional relocation and a disassembly line. Each word is passed through BitHelper.Swap before it
 * is written, and CodeSize counts two bytes per word.
 */
using System;
using System.IO;
using System.Text;
using _3S.ElreVia;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeColdFire
{
	public class Instruction : IRiscCompiledCodeEntry
	{
		private ushort[] _usInstruction;
		private IBreakpoint _breakpoint;
		/// <summary>
		/// Relocation area index; -1 means the instruction needs no relocation.
		/// </summary>
		private int m_iArea=-1;

		public Instruction(params ushort[] usInstruction)
		{
			_usInstruction = usInstruction;
		}

		public uint CodeSize
		{
			get
			{
				return (uint)(2 * _usInstruction.Length);
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			foreach(ushort u in _usInstruction)
				bw.Write(BitHelper.Swap(u));
		}

		public bool IsInstruction()
		{
			return true;
		}

		public IBreakpoint Breakpoint
		{
			get
			{
				return _breakpoint;
			}
			set
			{
				_breakpoint = value;
			}
		}

		public virtual bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return false;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
			// The relocation points 2 bytes past the instruction start, at the word after the
			// opcode word.
			if(m_iArea>=0)
				rl.AddRelocation(m_iArea, nCurrentOffset+2);
		}

		public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int) CodeSize);
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{

			string stBreak = "    ";
			if(Breakpoint != null)
				stBreak = " BP ";
			
			string stDisasm = Disassembler.DisassembleInstruction(_usInstruction, uiStartAddress);
			
			sb.AppendFormat("{0:X8} {1}", uiStartAddress, stBreak);
			// There are always four columns: unused ones are padded with five spaces so the
			// mnemonic lines up, and words past the fourth are not printed. A two-word instruction
			// shows two hex words and two pads.
			for(int i = 0; i < 4; i++)
			{
				if(i < _usInstruction.Length)
					sb.AppendFormat(" {0:X4}", _usInstruction[i]);
				else
					sb.Append("     ");
			}
			sb.Append(stDisasm);

			// A '?' anywhere in the disassembler text makes the line count as failed.
			if(stDisasm.IndexOf('?') >= 0)
				return false;
			return true;

		}

		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		public int Area
		{
			get
			{
				return m_iArea;
			}
			set
			{
				m_iArea=value;
			}
		}

		public ushort[] InstructionArray
		{
			get
			{
				return _usInstruction;
			}
			set
			{
				_usInstruction=value;
			}
		}

	}
}
