using System;
// using _3S.ElreVia.Core.Bars; (not in the repository; nothing of it is used)
// using _3S.ElreVia.Core.Bars.Popup; (not in the repository; nothing of it is used)
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceCommunicationEditor;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia;

using FenveZa.Devices.Editors.Models;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.Devices.Editors.Commands
{
    /// <summary>
    /// Based on the SetActivePathCommand in the ELREVIA class libraries, which we intercept and reroute.
    ///
    /// <p>
    /// Generates the command <see cref="SetActivePathCommand"/> that is used to set the active path
    /// </p>
    /// </summary>
    [TypeGuid("{AD5D67C0-1E3B-4F06-8B84-4E11807829C6}")]
    public class SetActivePathCommand : CommunicationPageCommandBase
    {
        public override Guid OriginalCommandGuid => CommandGuids.Elrevia.SetActivePathCommand;

        #region Implementing commands Execute method
        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            if (TryToGetComPage())
            {
                _compage.SetActivePath();
            }
            else
            {
                originalCommand.ExecuteBatch(arguments);
            }
        }

        #endregion
        #region Other implementations
        public override bool GetEnabled(ICommand originalCommand)
        {
            if (TryToGetComPage())
            {
                // Only a device node can become the active path. Any other selection, including
                // none, disables the command while the page is open.
                if (_compage.SelectedNetworkNode is DeviceNetworkNode)
                {
                    // Enabled only when the page has an online device for the selection and that
                    // device is not already connected.
                    return _compage.GetOnlineDevice() != null && !_compage.GetOnlineDevice().IsConnected;
                }
                return false;
            }
            return originalCommand.Enabled;
        }

        public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            if (TryToGetComPage())
            {
                return IsComPageVisible(bContextMenu);
            }
            return originalCommand.IsVisible(bContextMenu);
        }
        #endregion

    }
}
