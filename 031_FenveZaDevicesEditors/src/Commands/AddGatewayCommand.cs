/*
 * Replaces the host's add-gateway command, which OriginalCommandGuid identifies. Every call first
 * asks TryToGetComPage whether a communication page is available, and passes control to the
 * original command only when none is found. When a page is found, the command is always enabled.
 * Its visibility then follows IsComPageVisible, which is true only for a context menu over a
 * device communication editor page.
 */
using System;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace FenveZa.Devices.Editors.Commands
{
    /// <summary>
    /// Based on the AddGatewayCommand in the ELREVIA class libraries, which we intercept and reroute.
    /// </summary>
    [TypeGuid("{B7C2577E-271F-4D85-8E64-9D7792EAC0A5}")]
    public class AddGatewayCommand : CommunicationPageCommandBase
    {
        public override Guid OriginalCommandGuid => FenveZa.MachineControlStudio.Common.Guids.CommandGuids.Elrevia.AddGatewayCommand;

        #region Execute
        public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // When a page is found, the original command is skipped and this method does nothing
            // more.
            if (!TryToGetComPage())
            {
                originalCommand.ExecuteBatch(arguments);
            }
        }
        #endregion
        #region Other implementations methods
        public override bool GetEnabled(ICommand originalCommand)
        {
            return TryToGetComPage() || originalCommand.Enabled;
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
