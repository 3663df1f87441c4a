namespace PELTELOR.ElreVia.CodeARM
{
    /// <summary>
    /// Global data accumulates generation relevant information,
    /// which does not assume local status and which never is lost
    /// until the end of the compilation.
    /// </summary>
    class GlobalDataInfo
    {
        /// <summary>
        /// the global data info is invalidated if representation of a variable is sometimes
        /// variable adapted
        /// </summary>
        public void Invalidate()
        {
            // Both fields go back to minus one together, so the next access cannot match any area
            // and the area must be loaded again.
            m_nCurrentLoadedAddress = -1;
            m_nCurrentLoadedArea = -1;
        }

        /// <summary>
        /// sets current address as loaded address
        /// </summary>
        /// <param name="nAddress">address of variable</param>
        /// <param name="nArea">area of variable</param>
        public void SetCurrent(int nAddress, int nArea)
        {
            // The address is stored with the area because IsAreaValid returns false whenever the
            // address is minus one, even when the areas match.
            m_nCurrentLoadedAddress = nAddress;
            m_nCurrentLoadedArea = nArea;
        }

        /// <summary>
        /// is the argument identical to the current area
        /// </summary>
        /// <param name="nArea">area of variable</param>
        /// <returns>yes/no</returns>
        public bool IsAreaValid(int nArea)
        {
            // Minus one in either field means nothing is loaded, so no area counts as valid;
            // passing minus one to SetCurrent therefore acts like Invalidate.
            if (m_nCurrentLoadedAddress == -1 || m_nCurrentLoadedArea == -1)
            {
                return false;
            }
            // Only the area is compared, so a variable at a different address inside the loaded
            // area still counts as valid.
            if (nArea == m_nCurrentLoadedArea)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// region address which is currently valid
        /// </summary>
        public int CurrentLoadedAddress
        {
            get
            {
                return m_nCurrentLoadedAddress;
            }
        }
        /// <summary>
        /// region area which is currently valid
        /// </summary>
        public int CurrentLoadedArea
        {
            get
            {
                return m_nCurrentLoadedArea;
            }
        }
        /// <summary>
        /// region address currently valid
        /// </summary>
        private int m_nCurrentLoadedAddress = -1;
        /// <summary>
        /// region area currently valid
        /// </summary>
        private int m_nCurrentLoadedArea = -1;
    }

}
