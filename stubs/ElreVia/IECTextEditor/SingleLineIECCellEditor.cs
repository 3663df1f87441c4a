// Stand-in for the host platform: edits a tree-table cell as one line of IEC text (with code completion in the host:
// here a text box, which offers none); Initialize names the object whose scope the text is read in.
using System;
using _3S.ElreVia.Controls.Controls;

namespace _3S.ElreVia.IECTextEditor
{
    public class SingleLineIECCellEditor : TextBoxTreeTableViewEditor
    {
        private Guid _objectGuid;
        private int _nProjectHandle = -1;

        public void Initialize(Guid objectGuid, int nProjectHandle)
        {
            _objectGuid = objectGuid;
            _nProjectHandle = nProjectHandle;
        }
    }
}
