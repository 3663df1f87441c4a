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
    /// Based on the ScanNetworkCommand in the ELREVIA class libraries, which we intercept and reroute.
    /// </summary>
    [TypeGuid("{6EC68937-54CC-4A41-AF67-7F0EA15B64AC}")]
    public class ScanNetworkCommand : CommunicationPageCommandBase
    {
        public override Guid OriginalCommandGuid => CommandGuids.Elrevia.ScanNetworkCommand;

        #region Execute
        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            if (TryToGetComPage())
            {
                // Scans the network from the page's currently selected node.
                _compage.ScanNetwork();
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
                // Needs a selected node that is not already being scanned, so scans cannot overlap
                // on one node.
                return _compage.SelectedNetworkNode != null && !_compage.IsScanInProgress(_compage.SelectedNetworkNode);
            }
            else
                return originalCommand.Enabled;
        }

        /// <summary>
        /// With the page open, the command is visible only in the communication page's context
        /// menu.
        /// </summary>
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
