/*
 * Tracks the currently loaded address and area, with -1 in either field meaning nothing is loaded.
 * SetCurrent records a pair, Invalidate resets both to -1, and IsAreaValid returns true only when
 * both are set and the area matches.
 */
namespace PELTELOR.ElreVia.CodeSH
{
    internal class GlobalDataInfo
    {
        private int m_nCurrentLoadedAddress = -1;
        private int m_nCurrentLoadedArea = -1;

        public void Invalidate()
        {
            m_nCurrentLoadedAddress = -1;
            m_nCurrentLoadedArea = -1;
        }

        public void SetCurrent(int nAddress, int nArea)
        {
            m_nCurrentLoadedAddress = nAddress;
            m_nCurrentLoadedArea = nArea;
        }

        public bool IsAreaValid(int nArea)
        {
            if(m_nCurrentLoadedAddress == -1 || m_nCurrentLoadedArea == -1) return false;
      
            if (nArea == m_nCurrentLoadedArea)
            {
                return true;
            }

            return false;
        }

        public int CurrentLoadedAddress { get { return m_nCurrentLoadedAddress; } }

        public int GetStatusCode()
        {
            // The value is derived from the area alone, so area 3 gives 2, and the unloaded area
            // of -1 gives -2.
            return m_nCurrentLoadedArea - 1;
        }

        public int CurrentLoadedArea { get { return m_nCurrentLoadedArea; } }
    }
}
