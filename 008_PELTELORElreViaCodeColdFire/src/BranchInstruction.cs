/*
 * Emits a conditional or unconditional branch whose encoding length depends on Distance, which the
 * caller sets before calling Code. Code builds the inner Instruction that WriteCode and
 * Disassemble pass through to, so Code must run before either of them. CodeSize applies the same
 * test as Code, so the size used for layout matches the bytes emitted.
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
	public class BranchInstruction : IRiscCompiledCodeEntry
	{
		private IBreakpoint _breakpoint;
		private Operator _opCondition;
		private Instruction _instruction;
		private bool _bSigned;
		/// <summary>
		/// int.MaxValue marks a distance not yet known, and CodeSize then reserves the long 4-byte
		/// form.
		/// </summary>
		private int _nDistance = int.MaxValue;

		public BranchInstruction(Operator opCondition, bool bSigned)
		{ 
			_opCondition = opCondition;
			_bSigned = bSigned;
		}

		public virtual uint CodeSize
		{
			get
			{
				if(_nDistance == int.MaxValue)
					return 4;
				
				// nDistance == 0 ist immer 4 Byte, weil keine conditional branches mit displacement 0 existieren !!!
				if(CodeColdFire.FitsInSigned8((uint)_nDistance) && _nDistance != 0)
					return 2;

				return 4;
			}
		}

		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			_instruction.WriteCode(bw, BackEnd);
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
			// Only checks that the distance fits in 16 bits; the distance itself is stored through
			// Distance, not here.
			BackEnd.Assert(CodeColdFire.FitsInSigned16((uint)nDistance), "Branch distance too large");
			return true;
		}

		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{}

		public virtual void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			// The successor is the address just past this branch, so it moves with the 2- or
			// 4-byte form chosen by CodeSize.
			Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int) CodeSize);
		}

		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			return _instruction.Disassemble(uiStartAddress, sb, BackEnd);
		}
		
		public string ErrorMessage
		{
			get
			{
				return null;
			}
		}

		public void Code(CodeColdFire codegen)
		{
			UInt16 uiIns = 0x6000;
			// A zero operator leaves the opcode word without condition bits.
			if(_opCondition != (Operator) 0)
				codegen.SetCondition(ref uiIns, _opCondition, _bSigned);

            // In the short form the distance is packed into the opcode word, so distance 10 gives
            // a single-word instruction. Otherwise a second word holds the distance plus 2, so
            // distances 0 and 200 give extension words 2 and 202. Anything beyond 16 bits records
            // an error and leaves no instruction built.
            if(CodeColdFire.FitsInSigned8((uint)_nDistance) && _nDistance != 0)
            {
                codegen.SetBits(ref uiIns, 0, 8, (uint)_nDistance);
                _instruction = new Instruction(uiIns);
            }
            else if(CodeColdFire.FitsInSigned16((uint)_nDistance))
            {
                _instruction = new Instruction(uiIns, (ushort) (_nDistance+2));
            }
            else
                codegen.AddError("Branch distance too large");
        }

        public int Distance
        {
            get
            {
                return _nDistance;
            }
            set
            {
                _nDistance = value;
            }
        }
	}
}
