using _3S.ElreVia;
using _3S.ElreVia.Core;
// using _3S.ElreVia.Core.Bars; (not in the repository; nothing of it is used)
// using _3S.ElreVia.Core.Bars.Popup; (not in the repository; nothing of it is used)
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.DeviceCommunicationEditor;
using _3S.ElreVia.DeviceEditor;

namespace FenveZa.Devices.Editors.Commands
{
    public abstract class CommunicationPageCommandBase : FenveZa.MachineControlStudio.Common.CustomizedStandardCommandBase
    {

        /// <summary>
        /// Refreshed by every TryToGetComPage call, so it may be null or stale outside a successful
        /// call.
        /// </summary>
        protected CommunicationPage _compage;

        #region Protected helper methods
        protected bool IsComPageVisible(bool contextMenu)
        { // Test to see if the context menu we are going to use/have used is for the Communication parameters page
            // Returns true only for a context menu, and only when the front editor's active page
            // is the device communication editor. Toolbar and menu use always return false.
            if ((contextMenu) && (SystemInstances.Engine.Frame.ActiveView is IEditorFrameBase))
            {
                var view = SystemInstances.Engine.Frame.EditorViewInFront;
                if (view != null && view.Editor is IEditorFrameBase)
                {
                    return ((IEditorFrameBase)view.Editor).GetActiveEditorPage() is IDeviceCommunicationEditor;
                }
            }
            return false;
        }

        protected bool TryToGetComPage()
        {
            // Re-queried on every call so that each command check sees the page that is currently
            // open.
            _compage = CommPageHelper.GetComPage();
            return _compage != null;
        }

        #endregion

        #region Implementation
        public override void AddedToUI(ICommand originalCommand)
        {
            if (!TryToGetComPage())
            {
                originalCommand.AddedToUI();
            }
        }

        public override string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            // The page needs no batch arguments, so an empty array is passed.
            return TryToGetComPage() ? new string[0] : base.CreateBatchArguments(bInvokedByContextMenu, originalCommand);
        }

        public override void RemovedFromUI(ICommand originalCommand)
        {
            if (!TryToGetComPage())
            {
                originalCommand.RemovedFromUI();
            }
        }
        #endregion
        
    }
}
