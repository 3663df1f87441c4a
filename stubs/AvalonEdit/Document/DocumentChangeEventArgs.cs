// Stand-in for the AvalonEdit text editor library: where a change of a document's text took place.
using System;

namespace ICSharpCode.AvalonEdit.Document
{
    public class DocumentChangeEventArgs : EventArgs
    {
        public DocumentChangeEventArgs(int offset, int removalLength, int insertionLength)
        {
            Offset = offset;
            RemovalLength = removalLength;
            InsertionLength = insertionLength;
        }

        public int Offset { get; }

        public int RemovalLength { get; }

        public int InsertionLength { get; }
    }
}
