namespace PELTELOR.ElreVia.CodeARM
{
	using System.Diagnostics;
	
	using _3S.ElreVia.Core.LanguageModel;

	/// <summary>
	/// Summary description for BranchInstructionEntry.
	/// </summary>
	public class BranchInstructionEntry : InstructionEntry
	{
		private int	   m_nDistance;
		private bool   m_bConditional;
		
		/// <summary>
		/// Constructor of Class BranchInstructionEntry.
		/// </summary>
		/// <param name="uiInstruction"></param>
		/// <param name="uiInstructionAddress"></param>
		/// <param name="bConditional"></param>
		public BranchInstructionEntry(uint uiInstruction, uint uiInstructionAddress, bool bConditional)
		{
			m_uiInstruction		  = uiInstruction;
			m_uiInstructionAddress = uiInstructionAddress;
			m_bConditional		  = bConditional;
		}
		
		/// <summary>
		/// Resolves a label.
		/// </summary>
		/// <param name="nDistance"></param>
		/// <param name="stLabel"></param>
		/// <param name="BackEnd"></param>
		/// <returns></returns>
		public override bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			// The range check keeps the byte distance within about 16 MB either way, which is what
			// a 24-bit word offset can reach.
			if ((nDistance > (16 * 1024 * 1024 - 1)) || (nDistance < -(16 * 1024 * 1024 - 1)))
				return false;
			
			m_nDistance = nDistance;
			// Clearing the low 24 bits drops any earlier offset, so resolving the same branch
			// twice overwrites rather than combines.
			m_uiInstruction = (m_uiInstruction >> 24) << 24; // just the condition and branch link bit remain
			// The distance is taken from the branch itself while the encoded offset is relative to
			// the prefetched address; subtracting 4 here and the 4 added back in
			// AddBreakpointSuccessors keep the two in step. For example a distance of 12 becomes
			// (12 - 4) >> 2 = 2.
			nDistance -= 4;
			nDistance >>= 2;
			// Shifting left then right as unsigned masks a negative word offset to its low 24
			// bits, so -1 becomes 0x00FFFFFF instead of carrying sign bits into the condition
			// field.
			nDistance <<= 8; nDistance = (int) ((uint) nDistance >> 8);  // just 24 bits
			m_uiInstruction |= (uint) nDistance;
			
			return true;
		}
		
		/// <summary>
		/// Adds successors to the break/coverage line.
		/// </summary>
		/// <param name="nCurrentOffset"></param>
		/// <param name="rcc"></param>
		public override void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			Debug.Assert(this.Breakpoint != null, "No breakpoint position");
			
			// there are two successors: the instruction after the branch instruction
			// and the jump destination
			
			if (m_bConditional)
				this.Breakpoint.AddAssemblySuccessor(nCurrentOffset + (int) this.CodeSize);
			
			// The jump destination is always a successor; the fall-through is added only for
			// conditional branches.
			this.Breakpoint.AddAssemblySuccessor(nCurrentOffset + m_nDistance + 4);
		}
		
	}
}
