using System;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeARM
{
    /// <summary>
    /// Local options data space
    /// </summary>
    public class Options : IRiscOptions
    {

        #region Implementation of IRiscOptions

        /// <summary>
        /// byte order flag
        /// </summary>
        bool m_bMotorolaByteOrder;
        /// <summary>
        /// Byte order for reading multi-byte data from a file
        /// or writing automatically retrieved data to a file:
        /// True... Motorola byte order,
        /// False... Intel byte order
        /// </summary>
        public bool MotorolaByteOrder
        {
            get
            {
                return m_bMotorolaByteOrder;
            }
            set
            {
                m_bMotorolaByteOrder = value;
            }
        }

        /// <summary>
        /// for storing reserved registers
        /// </summary>
        uint[] m_arReservedRegisters;
        /// <summary>
        /// Reference to the array of reserved registers determining
        /// which registers are not available for the dynamic allocation.
        /// </summary>
        public uint[] ReservedRegisters
        {
            set
            {
                // The array is stored by reference, so later changes the caller makes to its
                // elements change what IsReservedRegister reports.
                m_arReservedRegisters = value;
            }
        }
        /// <summary>
        /// determines the availability of a register
        /// </summary>
        /// <param name="uiRegister">register identification</param>
        /// <returns>yes/no</returns>
        public bool IsReservedRegister(uint uiRegister)
        {
            // A null array means no register has been reserved, so every register stays available
            // for dynamic allocation.
            if (m_arReservedRegisters == null)
            {
                return false;
            }
            // Linear scan over the array; duplicate entries are harmless and an empty array
            // reserves nothing.
            foreach (uint RR in m_arReservedRegisters)
            {
                if (RR == uiRegister)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
