/*
 * Holds one external function's name, index and function-pointer-table offset, and orders such
 * entries by index alone, so a list of them sorts into ascending index order.
 */
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    internal class ExtFunctionReferenceTableEntry : IComparable
    {
        #region Construction

        public ExtFunctionReferenceTableEntry(string stFuncName, int nIndex, int iOffsetFuncPointerTable)
        {
            this.FuncName = stFuncName;
            this.Index = nIndex;
            this.OffsetFuncPointer = iOffsetFuncPointerTable;
        }

        #endregion

        #region Properties

        public string FuncName
        {
            get;
            set;
        }

        public int Index
        {
            get;
            set;
        }

        public int OffsetFuncPointer
        {
            get;
            set;
        }

        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // obj must be an ExtFunctionReferenceTableEntry or the cast throws; name and offset
            // play no part, so two entries with index 3 compare as 0.
            ExtFunctionReferenceTableEntry functionEntry = (ExtFunctionReferenceTableEntry)obj;
            if (this.Index > functionEntry.Index)
            {
                return 1;
            }

            if (this.Index < functionEntry.Index)
            {
                return -1;
            }

            return 0;
        }

        #endregion
    }
}
