/*
 * Records the currently loaded address and area, with -1 meaning nothing is loaded. SetCurrent
 * stores a pair, Invalidate clears both, and IsAreaValid checks an area against the stored pair.
 */
namespace PELTELOR.ElreVia.CodeRX
{
	internal class GlobalDataInfo
	{
		public void Invalidate()
		{
			m_nCurrentLoadedAddress		= -1;	// none is loaded or invalid
			m_nCurrentLoadedArea		= -1;	// none is loaded or invalid
		}	

		public void SetCurrent(int nAddress, int nArea)
		{
			m_nCurrentLoadedAddress		= nAddress;
			m_nCurrentLoadedArea		= nArea;
		}

		#region Properties

		/// <summary>
		/// Returns false while either field is -1, so IsAreaValid(-1) is false after Invalidate.
		/// </summary>
		public bool IsAreaValid(int nArea)
		{
			// invalid 
			if(m_nCurrentLoadedAddress == -1
				||	m_nCurrentLoadedArea == -1)
				return false;

			// matching
			if(nArea == m_nCurrentLoadedArea)
				return true;
			else
				return false;
		}

		public int CurrentLoadedAddress
		{
			get
			{
				return m_nCurrentLoadedAddress;
			}
		}

		public int AreaFix
		{
			get
			{
				return _nAreaFix;
			}
			set
			{
				_nAreaFix = value;
			}
		}

		#endregion

		/// <summary>
		/// Independent of Invalidate and SetCurrent, so it keeps its value across them.
		/// </summary>
		private int					_nAreaFix = -1;

		private int					m_nCurrentLoadedAddress = -1;
		private int					m_nCurrentLoadedArea = -1;
	}
}
