/*
 * Shows the wrapped host command only when the active application's program image type is NC and
 * the host itself would show the command in the same menu context; every other behaviour is
 * inherited from CustomizedStandardCommandBase.
 */
using FenveZa.MachineControlStudio.Common;
using System;
using FenveZa.MachineControlStudio.Common.Helpers;
using Guids = FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    using _3S.ElreVia.Core.Commands;
    using _3S.ElreVia.Core.Components;

    [TypeGuid("{B60FAA6C-563B-4059-9A5E-F1924109DC3B}")]
    public class GenerateExtLibM4 : CustomizedStandardCommandBase
    {
        public override Guid OriginalCommandGuid => Guids.CommandGuids.Elrevia.GenerateExtLibM4Command;

        public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().IsActiveApplicationType(CTProgramImageType.NC)
                && originalCommand.IsVisible(bContextMenu);
        }
    }
}
