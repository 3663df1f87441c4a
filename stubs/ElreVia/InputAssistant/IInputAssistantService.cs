// Stand-in for the host platform: the host's input assistant dialog.
using System;
using System.Windows.Forms;

namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantService
    {
        /// <summary>Shows the dialog with the categories; the text chosen (null: cancelled).</summary>
        string Invoke(IInputAssistantCategory[] categories, object arg1, object arg2, object arg3, object arg4, object arg5, int nProjectHandle, Guid objectGuid, IWin32Window owner);
    }
}
