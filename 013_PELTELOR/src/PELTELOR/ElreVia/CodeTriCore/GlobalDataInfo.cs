/*
 * Caches which data address and area are currently loaded, with -1 in either field meaning not
 * loaded. SetCurrent records both values, and the Invalidate methods reset one or both.
 * SetOnlyCurrentAddress and IsAreaValid compare a requested area with the cached one.
 */
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core;
using System.Resources;

namespace PELTELOR.ElreVia.CodeTriCore
{
    internal class GlobalDataInfo
    {
        private int m_nArea = -1;
        //AddressOfData
        private int m_nCurrentLoadedAddress = -1;
        //Area of Data
        private int m_nCurrentLoadedArea = -1;

        public int Area
        {
            get { return m_nArea; }
            set { m_nArea = value; }
        }

        public void Invalidate()
        {
            m_nCurrentLoadedAddress = -1;
            m_nCurrentLoadedArea = -1;
        }
        public void InvalidateOnlyAddress()
        {
            m_nCurrentLoadedAddress = -1;
        }

        public void SetCurrent(int nAddress, int nArea)
        {
            m_nCurrentLoadedAddress = nAddress;
            m_nCurrentLoadedArea = nArea;
        }

        /// <summary>
        /// The cached area is never changed here. With loaded area 3, (100, 3) sets the address to
        /// 100, while (100, 4) sets it to -1. After that, IsAreaValid(4) stays false until
        /// SetCurrent.
        /// </summary>
        public void SetOnlyCurrentAddress(int nAddress, int nArea)
        {
            //if AddressArea changes, then InvalidateOnlyAddress();
            if (nArea == m_nCurrentLoadedArea)
            {
                m_nCurrentLoadedAddress = nAddress;
                //AreaBase remains
            }
            else
                m_nCurrentLoadedAddress = -1;
        }

        public bool IsAreaValid(int nArea)
        {
            // A -1 in either field means nothing is loaded, so no area can match.
            if ((m_nCurrentLoadedAddress == -1) || (m_nCurrentLoadedArea == -1))
                return false;
            if (nArea == m_nCurrentLoadedArea)
                return true;
            return false;
        }

        public bool IsLoadedAddressValid()
        {
            return (m_nCurrentLoadedAddress != -1);
        }

        public int CurrentLoadedAddress
        {
            get { return m_nCurrentLoadedAddress; }
        }

        public int CurrentLoadedArea
        {
            get { return m_nCurrentLoadedArea; }
        }

        /// <summary>
        /// Sets the address to 0 and leaves the area as it is. IsLoadedAddressValid becomes true,
        /// but IsAreaValid stays false while the area is -1.
        /// </summary>
        public void Initialize(bool firstCall)
        {
            m_nCurrentLoadedAddress = 0;
        }
    }

}
