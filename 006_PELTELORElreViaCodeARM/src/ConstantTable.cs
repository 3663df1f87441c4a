namespace PELTELOR.ElreVia.CodeARM
{
	using System.IO;
	using System.Text;
	using System.Diagnostics;

	using _3S.ElreVia.Utilities;
	using _3S.ElreVia.Core.LanguageModel;


	#region ConstantTableEntryEqualityComparer class

	/// <summary>
	/// Equality comparer for constant table entries. Used to combine identical constant table entries.
	/// </summary>
	internal class ConstantTableEntryEqualityComparer : System.Collections.Generic.IEqualityComparer<ConstantTableEntry>
	{
		/// <summary>
		/// See <see cref="IEqualityComparer{ConstantTableEntry}.Equals"/>
		/// </summary>
		public bool Equals(ConstantTableEntry x, ConstantTableEntry y)
		{
			// Smart Coding: type class is the first because this is the quickest way to eliminate a lot of others.
			return x.GetTypeClass() == y.GetTypeClass()
				&& x.ConstValue == y.ConstValue
				&& x.Relocate == y.Relocate
				&& x.Area == y.Area
				&& x.SignatureIdReloc == y.SignatureIdReloc;
		}

		/// <summary>
		/// See <see cref="IEqualityComparer{ConstantTableEntry}.GetHashCode"/>
		/// </summary>
		public int GetHashCode(ConstantTableEntry obj)
		{
			// The XOR hash uses the same fields as Equals, keeping equal entries in the same
			// bucket; collisions only slow lookup down.
			return obj.GetTypeClass().GetHashCode()
				^ obj.ConstValue.GetHashCode()
				^ obj.Relocate.GetHashCode()
				^ obj.Area.GetHashCode()
				^ obj.SignatureIdReloc.GetHashCode();
		}
	} // class ConstantTableEntryEqualityComparer

	#endregion


	/// <summary>
	/// The ConstantTable Class.
	/// </summary>
	public class ConstantTable : IRiscCompiledCodeEntry
	{
		private uint					m_uiStartAddress;
		private LList<ConstantTableEntry> m_alConstantTableEntries;
		private ARM						m_arm;
		private ConstantTablePrologEntry m_ctpe;
		private bool					m_bContainsReal;
		private int					   m_iIndexAfterReal;

		/// <summary>
		/// Dictionary to be able to combine identical constants, maps type-value-pairs to table entries.
		/// </summary>
		private LDictionary<ConstantTableEntry, ConstantTableEntry>	m_dictEntries;

		/// <summary>
		/// Constructor of Class ConstantTable.
		/// </summary>
		/// <param name="arm"></param>
		/// <param name="uiMaxSize"></param>
		public ConstantTable(ARM arm, uint uiMaxSize)
		{
			m_arm		  = arm;
			// The start address begins at the maximum size and counts down by each new constant's
			// size, so it tracks the space left for the pool.
			m_uiStartAddress = uiMaxSize;
		}

		/// <summary>
		/// Gets the size of the entry.
		/// </summary>
		public uint CodeSize
		{
			get
			{
				uint uiSize = 0;
				
				if (this.Prolog != null)
					uiSize += this.Prolog.CodeSize;
				
				// The entry list is created only on the first inserted constant, so this loop and
				// the others in this class throw on a table that never received one.
				foreach (ConstantTableEntry cte in m_alConstantTableEntries)
					uiSize += cte.Size;
				
				return uiSize;
			}
		}
		
		/// <summary>
		/// Writes the entry to a binary file.
		/// </summary>
		/// <param name="bw"></param>
		/// <param name="BackEnd"></param>
		public void WriteCode(BinaryWriter bw, IRiscBackEnd BackEnd)
		{
			if (this.Prolog != null)
				this.Prolog.WriteCode(bw, BackEnd);

			foreach (ConstantTableEntry cte in m_alConstantTableEntries)
			{
				// The 64-bit value is loaded into the union so an 8-byte constant is written whole
				// and any other type writes only its low 32 bits.
				ms_union.m_ulong = cte.ConstValue;
				if (cte.GetTypeClass() == TypeClass.LReal)
				{
					if (BackEnd.Options.MotorolaByteOrder)
						bw.Write(BitHelper.Swap(ms_union.m_ulong));
					else
						bw.Write(ms_union.m_ulong);
				}
				else
				{
					if (BackEnd.Options.MotorolaByteOrder)
						bw.Write(BitHelper.Swap(ms_union.m_uint0));
					else
						bw.Write(ms_union.m_uint0);
				}
			}
		}

		/// <summary>
		/// Determines if the entry is an instruction.
		/// </summary>
		/// <returns></returns>
		public bool IsInstruction()
		{
			return false;
		}
		
		/// <summary>
		/// Gets or sets the breakpoint.
		/// </summary>
		public IBreakpoint Breakpoint
		{
			get
			{
				return null;
			}
			set
			{
				Debug.Assert(false, "No breakpoint position");
			}
		}

		/// <summary>
		/// Resolves a label.
		/// </summary>
		/// <param name="nDistance"></param>
		/// <param name="stLabel"></param>
		/// <param name="BackEnd"></param>
		/// <returns></returns>
		public bool ResolveLabel(int nDistance, string stLabel, IRiscBackEnd BackEnd)
		{
			return true;
		}
		
		/// <summary>
		/// Add relocations to the relocation list.
		/// </summary>
		/// <param name="rl"></param>
		/// <param name="nCurrentOffset"></param>
		public void AddRelocations(IRiscRelocationList rl, int nCurrentOffset)
		{
			// Constants follow the prolog, so relocation offsets must skip the prolog bytes first.
			if (this.Prolog != null)
				nCurrentOffset += (int) this.Prolog.CodeSize;

			for (int i = 0; i < m_alConstantTableEntries.Count; i++)
			{
				ConstantTableEntry cte = m_alConstantTableEntries[i];
				// A relocated entry carries either an area or a signature id, never both; the
				// asserts check that split.
				if (cte.Relocate)
				{
					if (cte.Area >= 0)
					{
						Debug.Assert(cte.SignatureIdReloc == -1, "Relocation area?");
						rl.AddRelocation(cte.Area, nCurrentOffset);
					}
					if (cte.SignatureIdReloc >= 0)
					{
						Debug.Assert(cte.Area == -1, "Relocation signature?");
						Debug.Assert(rl is IRiscRelocationList2);
						(rl as IRiscRelocationList2).AddCallRelocation(nCurrentOffset, cte.SignatureIdReloc);
					}
				}

				// Offsets advance by the entry size, 8 for LReal and 4 otherwise, in the same
				// order WriteCode emits them.
				nCurrentOffset += (int) cte.Size;
			}
		}
		
		/// <summary>
		/// Add successors to the break/coverage line.
		/// </summary>
		/// <param name="nCurrentOffset"></param>
		/// <param name="rcc"></param>
		public void AddBreakpointSuccessors(int nCurrentOffset, IRiscCompiledCode rcc)
		{
			Debug.Assert(this.Breakpoint != null, "No breakpoint position");
		}
		
		/// <summary>
		/// Starts the disassembler.
		/// </summary>
		/// <param name="uiStartAddress"></param>
		/// <param name="sb"></param>
		/// <param name="BackEnd"></param>
		/// <returns></returns>
		public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
		{
			sb.Append(";Begin constant table:\r\n");

			if (this.Prolog != null)
			{
				Prolog.Disassemble(uiStartAddress, sb, BackEnd);
				uiStartAddress += this.Prolog.CodeSize;
			}

			foreach (ConstantTableEntry cte in m_alConstantTableEntries)
			{
				TypeClass tc = cte.GetTypeClass();

				ms_union.m_ulong = cte.ConstValue;

				// The value is byte-swapped before listing so the hex column shows the bytes in
				// the order they are written to the binary.
				if (BackEnd.Options.MotorolaByteOrder)
					if (tc == TypeClass.LReal)
						BitHelper.Swap(ref ms_union.m_ulong);
					else
						BitHelper.Swap(ref ms_union.m_uint0);

				if (tc == TypeClass.LReal)
					sb.AppendFormat("{0:X8}    {1:X16}:   {2}\r\n", uiStartAddress, ms_union.m_ulong, ms_union.m_double.ToString());
				else
				if (tc == TypeClass.Real)
					sb.AppendFormat("{0:X8}    {1:X8}:   {2}\r\n", uiStartAddress, ms_union.m_uint0, ms_union.m_float.ToString());
				else
					sb.AppendFormat("{0:X8}    {1:X8}:   {2}\r\n", uiStartAddress, ms_union.m_uint0, ms_union.m_uint0.ToString());

				uiStartAddress += cte.Size;
			}
			
			sb.Append(";End constant table");
			
			return true;
		}
		
		/// <summary>
		/// Gets the error message.
		/// </summary>
		public string ErrorMessage
		{
			get
			{
				return null; // no errors possible n the constant table
			}
		}
		
		/// <summary>
		/// Gets or sets the prolog.
		/// </summary>
		public ConstantTablePrologEntry Prolog
		{
			get
			{
				return m_ctpe;
			}
			set
			{
				m_ctpe = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the start address.
		/// </summary>
		public uint StartAddress
		{
			get
			{
				return m_uiStartAddress;
			}
			set
			{
				m_uiStartAddress = value;
			}
		}
		
		/// <summary>
		/// Insert a constant reference.
		/// </summary>
		/// <param name="ie"></param>
		/// <param name="tc"></param>
		/// <param name="ulConstValue"></param>
		/// <param name="bRelocate"></param>
		/// <param name="iArea"></param>
		/// <param name="nSignatureIdReloc"></param>
		public void InsertConstantReference(InstructionEntry ie, TypeClass tc, ulong ulConstValue, bool bRelocate, int iArea, int nSignatureIdReloc)
		{
			// Only 32-bit words, Real and LReal can go into this pool.
			m_arm.Assert(tc == TypeClass.DWord || tc == TypeClass.Real || tc == TypeClass.LReal, "Invalid constant reference");
			if (bRelocate)
			{
				if (nSignatureIdReloc < 0)
					m_arm.Assert(iArea >= 0, "Unknown area");
				else
					m_arm.Assert(iArea == -1, "Unknown area");
			}
			
			if (m_alConstantTableEntries == null)
			{
				m_alConstantTableEntries = new LList<ConstantTableEntry>();
				m_dictEntries = new LDictionary<ConstantTableEntry, ConstantTableEntry>(new ConstantTableEntryEqualityComparer());
			}
			
			
			ConstantTableEntry cte = new ConstantTableEntry(ie, tc, ulConstValue, bRelocate, iArea, nSignatureIdReloc);
			// An identical constant is shared: the new instruction is added as another reference
			// and no space is used.
			if (m_dictEntries.ContainsKey(cte))
			{
				m_dictEntries[cte].AddReference(ie);
				return;
			}
			
			// The unsigned start address cannot go below zero, so the assert after it never fires;
			// running out of space would wrap to a large value instead.
			m_uiStartAddress -= cte.Size;
			m_arm.Assert(m_uiStartAddress >= 0, "Unable to resolve constant references");
			
			// if the entry is a real constant, we need a distinct offset, also
			// because real constants need different alignment
			if (tc == TypeClass.Real || tc == TypeClass.LReal)
			{
				// insert constant tables entries containing real numbers at the beginning of the list
				// for the following reasons:
				// - Real constants need more space in the distributedconstant instructions
				//   This could result in an invalid instruction because of lack of space
				// - To keep the alignment we would have to insert padding during the
				//   entry's WriteCode phase. This is not possible and even if it would be,
				//   the disassembled code should still be proper (i.e. no gaps)
				m_bContainsReal = true;
				// Real entries are kept at the front and every later non-real entry goes right
				// after them, so the order is reals in reverse insertion order, then the others in
				// reverse too.
				m_iIndexAfterReal++;
				m_alConstantTableEntries.Insert(0, cte);
			}
			else
			{
				m_alConstantTableEntries.Insert(m_iIndexAfterReal, cte);
			}

			m_dictEntries[cte] = cte;
		}
		
		/// <summary>
		/// Returns if the constant table contains real constants or not
		/// </summary>
		public bool bContainsReal
		{
			get
			{
				return m_bContainsReal;
			}
		}
		
		/// <summary>
		/// Resolves the references.
		/// </summary>
		/// <param name="uiCurrentAddress"></param>
		/// <returns></returns>
		public bool ResolveReferences(uint uiCurrentAddress)
		{
			// Reference resolution must use the same layout as WriteCode: prolog first, then
			// entries in list order.
			if (this.Prolog != null)
				uiCurrentAddress += this.Prolog.CodeSize;
			
			foreach (ConstantTableEntry cte in m_alConstantTableEntries)
			{
				// A single out-of-range reference fails the whole table; entries already patched
				// stay patched.
				if (!cte.ResolveReferences(m_arm, uiCurrentAddress))
					return false;
				
				uiCurrentAddress += cte.Size;
			}

			return true;
		}

		private Int64Union ms_union;
	}
}
