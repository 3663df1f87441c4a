namespace PELTELOR.ElreVia.CodeBlackfin
{
  /// <summary>
  /// This class is intended to know which data area is loaded at any time (put in cache).
  /// </summary>
  class GlobalDataInfo
  {
    /// <summary>
    /// -1 in either field means nothing is known to be loaded.
    /// </summary>
    private int m_nCurrentLoadedAddress = -1;	// The currently loaded area address (byte address);
    private int m_nCurrentLoadedArea = -1;    // The currently loaded area used (global flags, retain flags, global data or retain data);

    public void Invalidate()
    {
      m_nCurrentLoadedAddress = -1;
      m_nCurrentLoadedArea = -1;
    }

    /// <summary>
    /// Callers must keep this in step with the emitted load; a stale pair makes IsAreaValid report
    /// an area as loaded when it is not.
    /// </summary>
    public void SetCurrent(int nAddress, int nArea)
    {
      m_nCurrentLoadedAddress = nAddress;
      m_nCurrentLoadedArea = nArea;
    }

    /// <summary>
    /// True only when a load is recorded and nArea matches it; after Invalidate every area reads as
    /// not loaded.
    /// </summary>
    public bool IsAreaValid(int nArea)
    {
      if (m_nCurrentLoadedAddress == -1 || m_nCurrentLoadedArea == -1)
        return false;

      if (nArea == m_nCurrentLoadedArea)
        return true;

      return false;
    }

    public int CurrentLoadedAddress
    {
      get { return m_nCurrentLoadedAddress; }
    }

    public int CurrentLoadedArea
    {
      get { return m_nCurrentLoadedArea; }
    }
  }
}
