/*
 * Models one literal in a constant table: its value, its width (taken from the constant type),
 * whether it needs relocation, an optional area and a special relocation signature. Callers adjust
 * ReferenceCount as code uses the entry, and Size and Disassemble depend on that count: a 32-bit
 * entry whose count has fallen to zero takes no space and prints nothing. IsEqual lets callers
 * spot entries with the same content.
 */
using System.Text;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSH
{
    public class ConstantTableEntry
    {
        public ConstantTableEntry(SHConstantType ct, uint uiConstant, bool bRelocate, int iArea, bool bSingleUsage)
        {
            m_ct = ct;
            m_uiConstant = uiConstant;
            m_bRelocate = bRelocate;
            m_iArea = iArea;
            m_bSingleUsage = bSingleUsage;
        }

        /// <summary>
        /// Same as the first constructor but also sets the special relocation signature id, which
        /// otherwise stays -1.
        /// </summary>
        public ConstantTableEntry(SHConstantType ct, uint uiConstant, bool bRelocate, int iArea, bool bSingleUsage, int nSignatureId)
        {
            m_ct = ct;
            m_uiConstant = uiConstant;
            m_bRelocate = bRelocate;
            m_iArea = iArea;
            m_bSingleUsage = bSingleUsage;
            m_nSignatureId = nSignatureId;
        }

        #region Properties

        public SHConstantType ConstantType
        {
            get
            {
                return m_ct;
            }
            set
            {
                m_ct = value;
            }
        }
        public uint Constant
        {
            get
            {
                return m_uiConstant;
            }
            set
            {
                m_uiConstant = value;
            }
        }
        /// <summary>
        /// The numeric value of the constant type is returned as the size. An entry with no
        /// references gives 0, except 16-bit entries, which keep their size at any count. A
        /// relocated entry or one in an area (Area &gt;= 0) is expected to still be referenced,
        /// which the debug assert checks.
        /// </summary>
        public byte Size
        {
            get
            {
                if (m_bRelocate || m_iArea >= 0)
                    Debug.Assert(m_nRefCount > 0, "Reference count == 0");
                if (m_nRefCount > 0 || ConstantType == SHConstantType.SH_16Bit)
                    return (byte)m_ct;
                return 0;
            }
        }
        public int SpecialRelocSignatureId
        {
            get
            {
                return m_nSignatureId;
            }
            set
            {
                m_nSignatureId = value;
            }
        }
        public bool Relocate
        {
            get
            {
                return m_bRelocate;
            }
            set
            {
                m_bRelocate = value;
            }
        }
        public int Area
        {
            get
            {
                return m_iArea;
            }
            set
            {
                m_iArea = value;
            }
        }
        public int ReferenceCount
        {
            get
            {
                return m_nRefCount;
            }
            set
            {
                m_nRefCount = value;
            }
        }
        public bool SingleEntry
        {
            get
            {
                return m_bSingleUsage;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Compares value, relocation flag, signature id, area and type; reference count and the
        /// single-usage flag are ignored. A null argument throws NullReferenceException.
        /// </summary>
        public bool IsEqual(ConstantTableEntry cte)
        {
            if (cte.Constant == Constant && cte.Relocate == Relocate && cte.SpecialRelocSignatureId == SpecialRelocSignatureId && cte.Area == Area && cte.ConstantType == ConstantType)
                return true;
            return false;
        }

        /// <summary>
        /// Appends one listing line and always returns true. For example, a 16-bit entry at address
        /// 0x100 with value 0x1234 gives "00000100    1234:" followed by a tab and "4660".
        /// </summary>
        public bool Disassemble(uint uiStartAddress, StringBuilder sb, IRiscBackEnd BackEnd)
        {

            switch (m_ct)
            {
                case SHConstantType.SH_16Bit:
                    sb.AppendFormat("{0:X8}    {1:X4}:\t{2}\r\n", uiStartAddress, Constant, Constant.ToString());
                    break;
                case SHConstantType.SH_32Bit:
                    // Unreferenced 32-bit entries are left out, which matches Size being 0 for
                    // them.
                    if (m_nRefCount > 0)
                        sb.AppendFormat("{0:X8}    {1:X8}:\t{2}\r\n", uiStartAddress, Constant, Constant.ToString());
                    break;
                default:
                    // Any other constant type is reported through the back end's assert.
                    BackEnd.Assert(false, "Unknown constant");
                    break;
            }
            return true;
        }

        #endregion
        #region Members
        private SHConstantType m_ct;
        private uint m_uiConstant;
        private bool m_bRelocate;
        /// <summary>
        /// -1 means the entry belongs to no area; Size treats only values &gt;= 0 as an area.
        /// </summary>
        private int m_iArea = -1;
        /// <summary>
        /// Starts at 1, so a new entry counts as used until callers lower the count.
        /// </summary>
        private int m_nRefCount = 1;
        private bool m_bSingleUsage;
        private int m_nSignatureId = -1;
        #endregion
    }
}
