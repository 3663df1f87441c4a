// Stand-in for the host platform: a device editor page that knows the online mode.
using System.Collections.Generic;
using System.Windows.Forms;

namespace _3S.ElreVia.DeviceEditor
{
    public interface IEditorPageAppearance2 : IEditorPageAppearance
    {
        bool HasOnlineMode { get; }

        /// <summary>The controls that stay usable while online.</summary>
        IList<Control> OnlineModeExcludeList { get; }

        bool IsOnline { set; }
    }
}
