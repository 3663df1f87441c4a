// Stand-in for the host platform: the base control of a device editor page.
using System.Windows.Forms;

namespace _3S.ElreVia.DeviceEditor
{
    public class EditorPageBase : UserControl, IEditorPage
    {
        public virtual string PageName => Name;

        public Control Control => this;

        /// <summary>Which kind of page it is, for positions in messages.</summary>
        public virtual byte EditorPageSelectionIdentifier => 0;

        public virtual uint EditorPagePosition { get; set; }

        /// <summary>Selects the place a message position names; false when it is not on this page.</summary>
        public virtual bool TrySelection(long lPosition, short sOffset, int nLength) => false;
    }
}
