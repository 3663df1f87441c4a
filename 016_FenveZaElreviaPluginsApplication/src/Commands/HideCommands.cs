/*
 * Declares command wrappers that only decide visibility. HideForDupCustomizedStandardCommandBase
 * hides its wrapped command while the active application is a drive user program, and
 * LogoffUserCommand applies that to the log-off command. The other three derive from
 * HideCommandForCtDeviceBase and only supply the GUID of the command they wrap, two of them as
 * GUID literals.
 */
using _3S.ElreVia.Core.Components;
using System;
using _3S.ElreVia.Core;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common;
using Guids = FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    #region base command definitions

    public abstract class HideForDupCustomizedStandardCommandBase : CustomizedStandardCommandBase
    {
        public override bool IsVisible(bool bContextMenu, _3S.ElreVia.Core.Commands.ICommand originalCommand)
        {
            // Both conditions must hold, so the host's own visibility still applies: this can hide
            // a command but never show one the host hides.
            return CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().IsActiveApplicationType(CTProgramImageType.DriveUserProgram) ==
                   false && originalCommand.IsVisible(bContextMenu);
        }
    }

    #endregion

    #region Command implementations

    [TypeGuid("{DBD70B4C-1740-4377-89EF-6D4228AD5CFD}")]
    public class LogoffUserCommand : HideForDupCustomizedStandardCommandBase
    {
        public override Guid OriginalCommandGuid => Guids.CommandGuids.Elrevia.LogoffUserCommand;
    }

    [TypeGuid("{EEDD3C9F-E815-4A49-8925-DBA046CEF277}")]
    public class HideEnableSoftMotionCommand : HideCommandForCtDeviceBase
    {
        public override Guid OriginalCommandGuid => Guids.CommandGuids.Elrevia.EnableSoftMotionCommand;
    }

    [TypeGuid("{D5934147-2322-4617-BABE-1D526539F3B1}")]
    internal class ImportMappingsFromCSVCommand : HideCommandForCtDeviceBase
    {
        public override Guid OriginalCommandGuid => new Guid("{6aa1fb55-612d-4295-af34-77ffd904fa44}");
    }

    [TypeGuid("{EAD0B778-D4A8-4397-AC73-E807CE9EC912}")]
    internal class ExportMappingsFromCSVCommand : HideCommandForCtDeviceBase
    {
        public override Guid OriginalCommandGuid => new Guid("{e898828e-47a5-4e5c-bc0f-4008ff1999eb}");
    }

    #endregion
}
