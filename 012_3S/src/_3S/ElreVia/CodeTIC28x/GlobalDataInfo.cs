/*
 * Holds the area and address last given to SetCurrent; -1 in both means there is no current
 * position, which is the state on creation and after Invalidate.
 */
namespace _3S.ElreVia.CodeTIC28x
{
    #region class GlobalDataInfo
    internal class GlobalDataInfo
	{
		public void Invalidate()
		{
			_nCurrentArea	  = -1;
			_nCurrentAddress = -1;
		}
		public void SetCurrent(int nArea, int nAddress)
		{
			_nCurrentArea	  = nArea;
			_nCurrentAddress = nAddress;	
		}

		public int CurrentArea
		{
			get { return _nCurrentArea;	}	
		}
		public int CurrentAddress
		{
			get { return _nCurrentAddress;	}	
		}

		private int _nCurrentArea    = -1;
		private int _nCurrentAddress = -1;
	}
	#endregion
}
