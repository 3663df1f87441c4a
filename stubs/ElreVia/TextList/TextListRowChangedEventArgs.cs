// Stand-in for the host platform: a cell of a text list changed.
using System;

namespace _3S.ElreVia.TextList
{
    public class TextListRowChangedEventArgs : EventArgs
    {
        public TextListRowChangedEventArgs(int nProjectHandle, Guid objectGuid, int nColumnIndex, string stOldValue, string stNewValue)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            ColumnIndex = nColumnIndex;
            OldValue = stOldValue;
            NewValue = stNewValue;
        }

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        public int ColumnIndex { get; }

        public string OldValue { get; }

        public string NewValue { get; }
    }
}
