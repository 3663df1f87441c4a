/*
 * Packs an embedded-subelement editor position into a 64-bit value and unpacks it again: bits 16
 * to 47 hold a 32-bit row identifier, bits 13 to 15 the subelement offset and bits 8 to 12 the
 * column. The row identifier can carry a 16-bit major and minor index, which the five-output
 * decoder splits and the three-output decoder recombines.
 */
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{F6838BCD-CAE1-4578-823F-8CE0B12BD9C2}")]
    sealed class EditorPositionCalculator : IEditorPositionCalculator2
    {
        private const byte MAX_COLUMNS_PER_ROW = 31;

        #region IEditorPositionCalculator Members

        public EditorPosition CalculateEditorPosition(EmbeddedSubelement offset, int iRowIdentifier, byte byCol)
        {
            if (byCol > MAX_COLUMNS_PER_ROW)
            {
                throw new ArgumentException(string.Format(Strings.InvalidColumnIndex_Error, byCol, MAX_COLUMNS_PER_ROW));
            }

            // The row is cast to UInt32 first so a negative row is not sign-extended above bit 47.
            // Example: row 0x00010002, offset 1, column 5 gives 0x000100020000 | 0x2000 | 0x500 =
            // 0x000100022500.
            return unchecked((EditorPosition)((UInt64)(UInt32)iRowIdentifier << 16 & 0x0000FFFFFFFFFFFF | (UInt64)offset << 13 | (UInt64)byCol << 8));
        }

        /// <summary>
        /// For a zero offset field both indices stay -1 and CombineRows(-1, -1) yields -1, so the
        /// row identifier comes back as -1 and the column as 255.
        /// </summary>
        public bool DetermineEditorPosition(EditorPosition position, out EmbeddedSubelement offset, out int iRowIdentifier, out byte byCol)
        {
            int iIndexMajor = -1;
            int iIndexMinor = -1;
            bool bIsEmbeddedSubelement = this.DetermineEditorPosition(position, out offset, out iIndexMajor, out iIndexMinor, out byCol);
            iRowIdentifier = this.CombineRows(iIndexMajor, iIndexMinor);
            return bIsEmbeddedSubelement;
        }

        #endregion

        #region IEditorPositionCalculator2 Members

        public bool DetermineEditorPosition(EditorPosition position, out EmbeddedSubelement offset, out int iRowIdentifierMajor, out int iRowIdentifierMinor, out byte byCol)
        {
            bool bIsEmbeddedSubelement = false;
            offset = 0;
            iRowIdentifierMajor = -1;
            iRowIdentifierMinor = -1;
            byCol = byte.MaxValue;

            // An offset field of 0 marks a position that is no embedded subelement, and the
            // outputs keep the defaults above. Decoding 0x000100022500 gives offset 1, row
            // 0x00010002 split into major 1 and minor 2, and column 5.
            UInt64 iPosition = (UInt64)position;
            int iOffset = (int)((iPosition & 0x000000000000E000) >> 13);
            if (0 != iOffset)
            {
                bIsEmbeddedSubelement = true;
                offset = (EmbeddedSubelement)(iOffset);
                int iCombinedRow = (int)((iPosition & 0x0000FFFFFFFF0000) >> 16);
                this.SplitRows(iCombinedRow, out iRowIdentifierMajor, out iRowIdentifierMinor);
                byCol = (byte)((iPosition & 0x1F00) >> 8);
            }

            return bIsEmbeddedSubelement;
        }

        /// <summary>
        /// Only the low 16 bits of the minor index are kept; major bits above bit 15 are shifted
        /// out.
        /// </summary>
        public int CombineRows(int iIndexMajor, int iIndexMinor)
        {
            return ((iIndexMajor << 16) | (0x0000FFFF & iIndexMinor));
        }

        /// <summary>
        /// Both parts come out in the range 0 to 65535.
        /// </summary>
        private void SplitRows(int iCombinedRow, out int iIndexMajor, out int iIndexMinor)
        {
            iIndexMinor = 0x0000FFFF & (iCombinedRow);
            iIndexMajor = (int)((iCombinedRow & 0xFFFF0000) >> 16);
        }

        #endregion
    }
}
