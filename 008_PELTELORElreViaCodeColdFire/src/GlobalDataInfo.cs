namespace PELTELOR.ElreVia.CodeColdFire
{
	/// <summary>
	/// Stores information about the currently loaded data area
	/// </summary>
	class GlobalDataInfo
	{
		/// <summary>
		/// Completely invalidate
		/// </summary>
		public void Invalidate()
		{
			// Both fields go back to -1, the same as a new instance, so the next access has to
			// reload.
			m_nCurrentLoadedAddress	= -1;
			m_nCurrentLoadedArea	= -1;
		}

		/// <summary>
		/// Set current data address and area
		/// </summary>
		public void SetCurrent(int nAddress, int nArea)
		{
			m_nCurrentLoadedAddress	= nAddress;
			m_nCurrentLoadedArea	= nArea;
		}

		/// <summary>
		/// Check if an area is valid
		/// </summary>
		public bool IsAreaValid(int nArea)
		{
			// Either field at -1 counts as nothing loaded, so a SetCurrent with -1 for the address
			// makes every area invalid.
			if(m_nCurrentLoadedAddress == -1 || m_nCurrentLoadedArea == -1)
				return false;
			if(nArea == m_nCurrentLoadedArea)
				return true;
			return false;
		}
		/// <summary>
		/// Currently set load address
		/// </summary>
		public int CurrentLoadedAddress { get { return m_nCurrentLoadedAddress; } }

		/// <summary>
		/// Currently active data area
		/// Each data area has a unique status appendix instruction
		/// </summary>
		public int GetStatusAppendInstruction()
		{
			// Returns the stored area minus one, so area 3 gives 2. After Invalidate this yields
			// -2, and nothing here checks validity first; callers should check IsAreaValid before
			// using it.
			return m_nCurrentLoadedArea - 1;
		}

		// private data members

		private int m_nCurrentLoadedAddress	= -1;
		private int m_nCurrentLoadedArea	= -1;
	}
}
