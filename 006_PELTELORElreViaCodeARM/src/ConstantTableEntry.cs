namespace PELTELOR.ElreVia.CodeARM
{
	using System.Collections;	

	using _3S.ElreVia.Core.LanguageModel;
	
	/// <summary>
	/// A constant table entry.
	/// </summary>
	public class ConstantTableEntry
	{
		private ulong   m_ulConstValue;
		private bool	m_bRelocate;
		private TypeClass m_tc = TypeClass.None;
		/// <summary>
		/// -1 means no area and no signature; ConstantTable uses those checks to pick the
		/// relocation kind.
		/// </summary>
		private int	   m_iArea = -1;
		private int	   m_nSignatureIdReloc = -1;
		ArrayList	m_arInstructionEntries = new ArrayList();
		
		/// <summary>
		/// Constructor of Class ConstantTableEntry.
		/// </summary>
		/// <param name="ie"></param>
		/// <param name="tc"></param>
		/// <param name="ulConstValue"></param>
		/// <param name="bRelocate"></param>
		/// <param name="iArea"></param>
		/// <param name="nSignatureIdReloc"></param>
		public ConstantTableEntry(InstructionEntry ie, TypeClass tc, ulong ulConstValue, bool bRelocate, int iArea, int nSignatureIdReloc)
		{
			m_tc = tc;
			m_ulConstValue = ulConstValue;
			m_bRelocate = bRelocate;
			m_iArea = iArea;
			m_nSignatureIdReloc = nSignatureIdReloc;
			m_arInstructionEntries.Add(ie);
		}

		/// <summary>
		/// Gets the size of the constant table entry.
		/// </summary>
		public uint Size
		{
			get
			{
				if (m_tc == TypeClass.LReal)
					return 8; // constant use 8 bytes
				
				return 4; // all the rest uses 4 bytes
			}
		}

		/// <summary>
		/// Gets the type class of the constant table entry.
		/// </summary>
		/// <returns></returns>
		public TypeClass GetTypeClass()
		{
			return m_tc;
		}

		/// <summary>
		/// Gets the constant value of the constant table entry.
		/// </summary>
		public ulong ConstValue
		{
			get
			{
				return m_ulConstValue;
			}
		}
		
		/// <summary>
		/// Gets if the constant table entry should be relocated.
		/// </summary>
		public bool Relocate
		{
			get
			{
				return m_bRelocate;
			}
		}

		/// <summary>
		/// Gets the area of the constant table.
		/// </summary>
		public int Area
		{
			get
			{
				return m_iArea;
			}
		}
		
		/// <summary>
		/// Gets the signature id for relocation.
		/// </summary>
		public int SignatureIdReloc
		{
			get
			{
				return m_nSignatureIdReloc;
			}
		}
		
		/// <summary>
		/// Adds a reference to the constant table entry.
		/// </summary>
		/// <param name="ie"></param>
		public void AddReference(InstructionEntry ie)
		{
			m_arInstructionEntries.Add(ie);
		}

		/// <summary>
		/// Resolves the references.
		/// </summary>
		/// <param name="arm"></param>
		/// <param name="uiCurrentAddress"></param>
		/// <returns></returns>
		public bool ResolveReferences(ARM arm, uint uiCurrentAddress)
		{
			foreach (InstructionEntry ie in m_arInstructionEntries)
			{
				uint uiInstAddr = ie.InstructionAddress;
				// The constant must lie after the loading instruction; a constant before it wraps
				// the unsigned offset to a large value, which the range checks below reject.
				uint uiOffset   = uiCurrentAddress - uiInstAddr;

				arm.Assert(uiOffset % 4 == 0, "Offset not aligned");

				// ARM reads PC as the instruction address plus 8, so a constant 16 bytes after the
				// load is encoded as offset 8.
				uiOffset -= 8; // PC + 2 instructions ahead

				if (m_tc == TypeClass.Real || m_tc == TypeClass.LReal)
				{
					if (arm.bFPU(m_tc))
					{
						arm.Assert(uiOffset % 4 == 0, "Illegal FPU offset");
						// FPU loads encode a word count in 8 bits, so the offset may be at most
						// 255 * 4 = 1020 bytes; 16 bytes is stored as 4.
						if (uiOffset > 255 * 4)
							return false;

						uint uiInstruction = ie.Instruction;
						uiInstruction = (uiInstruction >> 8) << 8;
						// The low 8 bits of the instruction are replaced by the word count,
						// keeping the opcode and register fields.
						uiInstruction |= (uiOffset >> 2);
						ie.Instruction = uiInstruction;
						continue;
					}
				}

				// Integer loads, and reals without FPU, use a 12-bit byte offset, so at most 4095
				// bytes past PC.
				if (uiOffset > (1 << 12) - 1)
					return false;

				uint ui = ie.Instruction;
				ui = (ui >> 12) << 12;
				ui |= uiOffset;
				ie.Instruction = ui;

				continue;
			}

			return true;
		}
	}
}
