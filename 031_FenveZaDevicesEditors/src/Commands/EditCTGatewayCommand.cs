using System;
using FenveZa.Devices.Editors.Models;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.Devices.Editors.Commands
{
    /// <summary>
    /// <p>
    /// Implements the <see cref="EditCTGatewayCommand"/>  that is created in order to intercept the editing of the
    /// gateway and thus to enable our own editor, which replaces the elrevia one
    /// </p>
    /// </summary>
    [TypeGuid("{9405DB45-2113-4370-B595-E4D1629AF438}")]
    public class EditCTGatewayCommand : CommunicationPageCommandBase
    {
        /// <summary>
        /// The host command whose edit-gateway action this class replaces with the communication
        /// page's own editor.
        /// </summary>
        public override Guid OriginalCommandGuid => CommandGuids.Elrevia.EditGatewayCommand;

        #region Execute
        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            if (TryToGetComPage())
            {
                // Opens the page's editor for the currently selected gateway.
                _compage.EditSelectedGateway();
            }
            else
            {
                originalCommand.ExecuteBatch(arguments);
            }
        }
        #endregion
        #region Implementing interface methods
        public override bool GetEnabled(ICommand originalCommand)
        {
            if (TryToGetComPage())
            {
                // Blocks editing of a gateway while its network scan is running. For any other
                // selection, or when the page is absent, the original command decides.
                if (_compage.SelectedNetworkNode is GatewayNetworkNode)
                {
                    return !((GatewayNetworkNode)_compage.SelectedNetworkNode).NetworkScanInProgress;
                }
            }
            return originalCommand.Enabled;
        }
        #endregion
    }
}
